/*
 * Region setting for ID documents: China, Hong Kong or Taiwan.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Cert_Region
    {
        [EnumMember]
        China = 0,
        [EnumMember]
        Hongkong = 1,
        [EnumMember]
        Taiwan = 2
    }
}
