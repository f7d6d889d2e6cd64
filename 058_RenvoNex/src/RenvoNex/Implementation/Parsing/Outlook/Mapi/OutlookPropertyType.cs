/*
 * Outlook property type codes, each a small base number, with multi-valued codes formed by adding
 * a shared high bit to a base code.
 */
namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    //
    // Summary:
    //     Outlook property type.
    //http://msdn.microsoft.com/en-us/library/office/cc765947.aspx
    /// <summary>
    /// Outlook property type
    /// </summary>
    internal enum OutlookPropertyType
    {
        PT_SHORT = 0x0002,
        PT_LONG = 0x0003,
        PT_ERROR = 0x000A,
        PT_BOOLEAN = 0x000B,
        PT_OBJECT = 0x000D,
        PT_LONGLONG = 0x0014,
        PT_STRING8 = 0x001E,
        PT_UNICODE = (PT_STRING8 + 1),//0x001F
        PT_SYSTIME = 0x0040,
        PT_CLSID = 0x0048,
        PT_SRESTRICTION = 0x00FD,
        PT_ACTIONS = 0x00FE,
        PT_BINARY = 0x0102,
        /// <summary>
        /// PT_MV_xxx is 0x1000; each PT_MV member adds it to a base code, so PT_MV_BINARY is 0x1000
        /// + 0x0102 = 0x1102, and masking with 0x1000 separates multi-valued codes from the rest.
        /// </summary>
        PT_MV_xxx = 0x1000,
        PT_MV_STRING8 = (PT_MV_xxx + PT_STRING8),//0x101E
        PT_MV_UNICODE = (PT_MV_xxx + PT_UNICODE),//0x101F
        PT_MV_BINARY = (PT_MV_xxx + PT_BINARY),//0x1102
        PT_DOUBLE = 0x0005
    }
}
