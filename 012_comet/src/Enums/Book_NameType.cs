/*
 * Book output naming by incrementing number or by date and time.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Book_NameType
    {
        [EnumMember]
        Number = 0,
        [EnumMember]
        DateTime = 1,

    }
}
