/*
 * Color treatments for plain shooting, with the same four members and values as
 * Document_ColorMode.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Shoot_ColorMode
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
