/*
 * Recording source, either the screen (0) or a camera (1).
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Record_RecSrc
    {
        [EnumMember]
        Screen = 0,
        [EnumMember]
        Camera = 1,

    }
}
