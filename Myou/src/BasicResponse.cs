/*
 * Maps the server's JSON reply, whose "message" member is required, and reports success only when
 * that text equals "success" exactly, case included.
 */
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class BasicResponse
    {
        [DataMember(Order = 1, IsRequired = true, Name = "message")]
        public string Message { get; set; }

        public bool Success
        {
            get { return (!string.IsNullOrEmpty(Message) && Message.Equals("success")); }
        }
    }
}
