/*
 * Output formats for ID-document captures. Excel_JPG is 2 here but 3 in BarQr_Format.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Cert_Format
    {
        [EnumMember]
        JPG = 0,
        [EnumMember]
        PNG = 1,
        [EnumMember]
        Excel_JPG = 2, //Excel导出选项
        [EnumMember]
        Excel = 3
    }
}
