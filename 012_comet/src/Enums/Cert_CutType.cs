/*
 * Cropping choice for ID-document captures: none, automatic or manual.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Cert_CutType
    {
        [EnumMember]
        NoCut = 0, //原图

        [EnumMember]
        AutoCut = 1, //自动剪切

        [EnumMember]
        ManualCut = 2 //手工裁剪

    }
}
