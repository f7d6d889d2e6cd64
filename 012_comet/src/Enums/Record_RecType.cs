/*
 * Container format for recordings: MP4, WMV or AVI, numbered 0 to 2.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Record_RecType
    {
        [EnumMember]
        MP4 = 0,
        [EnumMember]
        WMV = 1,
        [EnumMember]
        AVI = 2
    }
}
