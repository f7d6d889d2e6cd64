/*
 * Image formats for shooting. JPG, BMP, PNG and TIF share Book_Format's values 0 to 3.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Shoot_Format
    {   [EnumMember]
        JPG = 0,

        [EnumMember]
        BMP = 1,

        [EnumMember]
        PNG = 2,

        [EnumMember]
        TIF = 3
    }
}
