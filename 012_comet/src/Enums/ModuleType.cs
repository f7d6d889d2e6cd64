/*
 * Identifies the application's functional modules: shooting, documents, books, ID documents,
 * recording, a USB drive helper and barcodes. Values run from 0 to 6 without gaps.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum ModuleType
    {
        [EnumMember]
        Shoot = 0,
        [EnumMember]
        Document = 1,
        [EnumMember]
        Book = 2,
        [EnumMember]
        Cert = 3,
        [EnumMember]
        Record = 4,
        [EnumMember]
        Udisk = 5,      //U盘助手
        [EnumMember]
        Barcode = 6     //条形码
    }
}
