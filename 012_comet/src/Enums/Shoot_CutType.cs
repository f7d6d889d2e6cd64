/*
 * Cropping choice for plain shooting: original image, automatic cut or manual cut. There is no
 * MultiCut member.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Shoot_CutType //参数也就是裁切类型
    {
        [EnumMember]
        NoCut = 0, //原图

        [EnumMember]
        AutoCut = 1, //自动剪切

        [EnumMember]
        ManualCut = 2, //手工裁剪

    }
}
