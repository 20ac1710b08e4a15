/*
 * Base for messages that carry their fields as an ordered list of strings, where each subclass
 * property maps to a fixed index. The list is held in a private data-contract class and converted
 * to and from JSON bytes with DataContractJsonSerializer under the member name "Paras".
 */
#region

using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Sytazo.Pipe.Protocol;

#endregion

namespace CyriDex.Pipe.Messages
{
    public class ParametersMessage : IMessage
    {
        // ReSharper disable ClassWithVirtualMembersNeverInherited.Local
        [DataContract]
        private sealed class ParameterList
        {
            public ParameterList()
            {
                Parameters = new List<string>();
            }

            [DataMember(Name = "Paras")]
            public List<string> Parameters { get; set; }
        }

        // ReSharper restore ClassWithVirtualMembersNeverInherited.Local

        #region Private

        private ParameterList Parameter { set; get; }

        #endregion

        #region Protected

        /// <summary>
        /// Reading an index past the end of the list, or before anything has been set, returns an
        /// empty string instead of throwing.
        /// </summary>
        protected string GetParameter(int index)
        {
            if (Parameter == null ||
                Parameter.Parameters == null ||
                Parameter.Parameters.Count <= index)
            {
                return string.Empty;
            }
            return Parameter.Parameters[index];
        }

        protected void SetParameter(string value, int index)
        {
            if (Parameter == null)
            {
                Parameter = new ParameterList();
            }
            if (Parameter.Parameters == null)
            {
                Parameter.Parameters = new List<string>();
            }
            if (Parameter.Parameters.Count > index)
            {
                Parameter.Parameters[index] = value;
            }
            else
            {
                // Gaps are padded with empty strings so the value lands at its index: with one
                // item stored, setting index 3 adds "" at 1 and 2, then the value at 3.
                for (var i = Parameter.Parameters.Count; i < index; i++)
                {
                    Parameter.Parameters.Add(string.Empty);
                }
                Parameter.Parameters.Add(value);
            }
        }
        

        #endregion

        #region Public

        public byte[] ToBinary()
        {
            using (var ms = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof (ParameterList)).WriteObject(ms, Parameter);
                return ms.ToArray();
            }
        }

        public void FromBinary(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                // Replaces the whole list with what was read; values set earlier are not merged.
                Parameter = (ParameterList) new DataContractJsonSerializer(typeof (ParameterList)).ReadObject(ms);
            }
        }

        #endregion
    }
}
