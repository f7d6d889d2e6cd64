/*
 * Color treatments for document captures, with the same names and values as BarQr_ColorMode and
 * Shoot_ColorMode.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Document_ColorMode
    {
        [EnumMember]
        OriginalColor = 0, //原色

        [EnumMember]
        Gray = 1, //灰度

        [EnumMember]
        Binary = 2,  //二值化

        [EnumMember]
        DocOptimize = 3 //文档优化
    }
}
