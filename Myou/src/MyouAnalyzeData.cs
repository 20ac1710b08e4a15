/*
 * Serializes a name and version pair as "name" then "version", nested inside a holder class that
 * has no other members.
 */
using System.Runtime.Serialization;

namespace Myou
{
    class MyouAnalyzeData
    {
        [DataContract]
        public class CompetitorsEventKeyValue
        {
            [DataMember(Order = 0, Name = "name")]
            public string Name;

            [DataMember(Order = 1, Name = "version")]
            public string Version;

            public CompetitorsEventKeyValue(string name,string version)
            {
                Name = name;
                Version = version;
            }
        }
    }
}
