/*
 * Lists barcode output formats. The numbering differs from Book_Format (PNG is 1 here and 2
 * there), so map between them by name, not by integer cast.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum BarQr_Format
    {
        [EnumMember]
        JPG = 0,
        [EnumMember]
        PNG = 1,
        [EnumMember]
        PDF = 2,
        [EnumMember]
        Excel_JPG = 3, //Excel导出选项
        [EnumMember]
        Txt_JPG = 4 //Txt导出选项
    }
}
