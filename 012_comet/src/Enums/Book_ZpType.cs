/*
 * Deskew setting for book pages: none, single-page or double-page correction.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Book_ZpType
    {
        [EnumMember]
        ZpNone = 0, //不纠偏

        [EnumMember]
        ZpSingle = 1, //单页纠偏

        [EnumMember]
        ZpDouble = 2 //双页纠偏
    }
}
