/*
 * Adds a serialized "event_value" string to the base event, so one event id can carry a value
 * along with its time and session.
 */
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class BodyEventWithValue : BodyEvent
    {
        [DataMember(Name = "event_value")]
        public string EventValue;
        public BodyEventWithValue(string eventId, string eventValue) : base(eventId)
        {
            EventValue = eventValue;
        }
    }
}
