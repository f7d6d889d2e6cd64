/*
 * Color treatments for ID-document captures; unlike the other color enums, this one stops at
 * Binary.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Cert_ColorMode
    {
        [EnumMember]
        OriginalColor = 0, //原色

        [EnumMember]
        Gray = 1, //灰度

        [EnumMember]
        Binary = 2,  //二值化
    }
}
