/*
 * Selects the cropping applied to a barcode capture, with fixed numeric values.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum BarQr_CutType
    {
        [EnumMember]
        NoCut = 0, //原图

        [EnumMember]
        AutoCut = 1, //自动剪切

        [EnumMember]
        ManualCut = 2, //手工裁剪

        /// <summary>
        /// Value 3 matches Document_CutType.MultiCut.
        /// </summary>
        [EnumMember]
        MultiCut = 3
    }
}
