/*
 * Color treatments for book captures. Values 0 to 3 are the same as in the barcode, document and
 * shoot color enums, and BackEnhance at 4 adds background brightening.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Book_ColorMode
    {
        [EnumMember]
        OriginalColor = 0, //原色

        [EnumMember]
        Gray = 1, //灰度

        [EnumMember]
        Binary = 2,  //二值化

        [EnumMember]
        DocOptimize = 3, //文档优化

        [EnumMember]
        BackEnhance = 4  //背景增亮
    }
}
