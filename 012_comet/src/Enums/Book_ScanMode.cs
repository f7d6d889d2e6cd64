/*
 * Book processing mode: everyday manual handling or high-efficiency automatic.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Book_ScanMode
    {
        [EnumMember]
        Manual = 0, //日常处理

        [EnumMember]
        AutoWise = 1 //高效处理
    }
}
