/*
 * Book cropping choice: none, automatic or manual, matching the first three values of
 * BarQr_CutType.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Book_CutType
    {
        [EnumMember]
        NoCut = 0, //原图

        [EnumMember]
        AutoCut = 1, //自动剪切

        [EnumMember]
        ManualCut = 2 //手工裁剪

    }
}
