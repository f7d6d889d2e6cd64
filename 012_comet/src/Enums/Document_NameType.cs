/*
 * Document naming rule: incrementing number, date and time, or a free-form title.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Document_NameType
    {
        [EnumMember]
        Number = 0,
        [EnumMember]
        DateTime = 1,
        [EnumMember]
        Free = 2   //自由标题
    }
}
