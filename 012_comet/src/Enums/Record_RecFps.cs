/*
 * Recording frame rate choices. The stored value is an index, not the rate: fps5 is 0 and fps30 is
 * 5, so the rate is (value + 1) × 5.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Record_RecFps
    {
        [EnumMember]
        fps5 = 0, //5,10,15,20,25,30帧数可选 

        [EnumMember]
        fps10 = 1,

        [EnumMember]
        fps15 = 2,

        [EnumMember]
        fps20 = 3,

        [EnumMember]
        fps25 = 4,

        [EnumMember]
        fps30 = 5
    }
}
