/*
 * Base event record: the constructor stamps local time as yyyy-MM-dd HH:mm:ss in invariant
 * culture, and MyouAnalytics.PostEvent fills in the session id later.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class BodyEvent
    {
        [DataMember(Name = "session_id")]
        public string SessionId;

        [DataMember(Name = "datetime")]
        public string Time;

        [DataMember(Name = "event_id")]
        public string EventId;

        public BodyEvent(string eventId)
        {
            EventId = eventId;
            Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
