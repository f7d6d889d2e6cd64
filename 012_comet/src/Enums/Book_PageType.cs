/*
 * Book page mode, single or multi, numbered the same as Document_PageType.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Book_PageType
    {
        [EnumMember]
        Single = 0,
        [EnumMember]
        Multi = 1,
    }
}
