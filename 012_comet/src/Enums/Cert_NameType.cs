/*
 * Naming rule for ID-document output: incrementing number, date and time, or the document number.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Cert_NameType
    {
        [EnumMember]
        Number = 0, //数字自增长
        [EnumMember]
        DateTime = 1,//日期时间
        [EnumMember]
        CertNumber = 2  //证件编号
    }
}
