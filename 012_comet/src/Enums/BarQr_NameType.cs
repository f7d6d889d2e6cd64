/*
 * Naming rule for barcode output. Number is 1 here but 0 in the other NameType enums.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum BarQr_NameType
    {
        [EnumMember]
        Barcode = 0, //二维码名
        [EnumMember]
        Number = 1, //数字自增长
        [EnumMember]
        DateTime = 2  //日期时间
    }
}
