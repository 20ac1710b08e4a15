/*
 * Holds the errors and events sent in one payload; the event list passed in is used as is, and
 * errors start empty unless the two-argument constructor adds one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class Body<T> where T : BodyEvent
    {
        [DataMember(Name = "error")]
        public IList<Error> Errors = new List<Error>(); 

        [DataMember(Name = "event")]
        public IList<T> Events = new List<T>();

        public Body(IList<T> events)
        {
            Events = events;
        }

        public Body(Error error, IList<T> events)
        {
            Errors.Add(error);
            Events = events;
        }
    }
}
