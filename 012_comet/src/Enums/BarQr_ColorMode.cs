/*
 * Names the color treatments for barcode captures as a data contract enum serialized by member
 * name.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum BarQr_ColorMode
    {

        [EnumMember]
        OriginalColor = 0, //原色

        [EnumMember]
        Gray = 1, //灰度

        [EnumMember]
        Binary = 2,  //二值化

        [EnumMember]
        DocOptimize = 3  //文档优化

    }
}
