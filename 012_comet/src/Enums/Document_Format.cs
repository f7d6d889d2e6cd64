/*
 * Output formats for document scans: images, PDF, plain text, Word, Excel and WordPDF. They are
 * numbered exactly as in Book_Format, with no gaps from 0 to 8.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Document_Format
    {
        [EnumMember]
        JPG = 0,
        [EnumMember]
        BMP = 1,
        [EnumMember]
        PNG = 2,
        [EnumMember]
        TIF = 3,
        [EnumMember]
        PDF = 4,
        [EnumMember]
        Txt = 5,    //Txt存文本,
        [EnumMember]
        Word = 6, 
        [EnumMember]
        Excel = 7,
        [EnumMember]
        WordPDF = 8
    }
}
