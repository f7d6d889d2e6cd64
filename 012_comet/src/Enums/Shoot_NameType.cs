/*
 * Shooting output naming: incrementing number (0) or date and time (1).
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Shoot_NameType
    {
        [EnumMember]
        Number = 0,
        [EnumMember]
        DateTime = 1,

    }
}
