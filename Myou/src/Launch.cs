/*
 * Marks one run of the app by holding the session id and the local time at creation; MyouAnalytics
 * shares one instance across all payloads.
 */
using System;
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class Launch
    {
        [DataMember(Order = 0, Name = "session_id")]
        public string SessionId;

        [DataMember(Order = 2, Name = "datetime")]
        public string Time;

        public Launch(string sessionId)
        {
            SessionId = sessionId;
            Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
