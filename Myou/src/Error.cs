/*
 * Error entry with the message text under "context" and the local time of creation, formatted
 * yyyy-MM-dd HH:mm:ss in invariant culture.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class Error
    {
        [DataMember(Order=0, Name = "context")]
        public string Context;

        [DataMember(Order=1, Name = "datetime")]
        public string Datetime;

        public Error(string ex)
        {
            Context = ex;
            Datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
