/*
 * Cropping choice for documents. The values match BarQr_CutType, including MultiCut at 3 for
 * multi-side cropping.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Document_CutType
    {
        [EnumMember]
        NoCut = 0, //原图

        [EnumMember]
        AutoCut = 1, //自动剪切

        [EnumMember]
        ManualCut = 2, //手工裁剪

        [EnumMember]
        MultiCut = 3 //多面裁剪
    }
}
