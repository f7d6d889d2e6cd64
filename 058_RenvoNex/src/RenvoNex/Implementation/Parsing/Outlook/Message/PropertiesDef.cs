/*
 * Property type codes for Outlook messages, with multi-valued codes formed by adding 0x1000 to a
 * base code, and property attribute flags.
 */
using System;

namespace RenvoNex.Implementation.Parsing.Outlook.Message
{
    internal enum OutlookType
    {
        PT_SHORT = 0x0002,
        PT_LONG = 0x0003,
        PT_FLOAT = 0x0004,
        PT_DOUBLE = 0x0005,
        PT_CURRENCY = 0x0006,
        PT_APPTIME = 0x0007,
        PT_ERROR = 0x000A,
        PT_BOOLEAN = 0x000B,
        PT_OBJECT = 0x000D,
        PT_LONGLONG = 0x0014,
        /// <summary>
        /// PT_UNICODE refers to PT_STRING8, which is declared below it; C# allows this forward
        /// reference inside an enum, and the value is 0x001E + 1.
        /// </summary>
        PT_UNICODE = (PT_STRING8 + 1),//0x001F
        PT_STRING8 = 0x001E,
        PT_SYSTIME = 0x0040,
        PT_CLSID = 0x0048,
        PT_BINARY = 0x0102,
        PT_MV_SHORT = (0x1000 + PT_SHORT),//0x1002
        PT_MV_LONG = (0x1000 + PT_LONG),//0x1003
        PT_MV_FLOAT = (0x1000 + PT_FLOAT),//0x1004
        PT_MV_DOUBLE = (0x1000 + PT_DOUBLE),//0x1005
        PT_MV_CURRENCY = (0x1000 + PT_CURRENCY),//0x1006
        PT_MV_APPTIME = (0x1000 + PT_APPTIME),//0x1007
        PT_MV_LONGLONG = (0x1000 + PT_LONGLONG),//0x1014
        PT_MV_UNICODE = (0x1000 + PT_UNICODE),//0x101F
        PT_MV_STRING8 = (0x1000 + PT_STRING8),//0x101E
        PT_MV_SYSTIME = (0x1000 + PT_SYSTIME),//0x1040
        PT_MV_CLSID = (0x1000 + PT_CLSID),//0x1048
        PT_MV_BINARY = (0x1000 + PT_BINARY),//0x1102
        /// <summary>
        /// The multi-valued flag itself (MV_FLAG 0x1000), which OutlookProperty.IsMultiValued tests.
        /// </summary>
        Multivalue = 0x1000
    }

    /// <summary>
    /// The three attributes are separate bits 1, 2 and 4, so a property that is both readable and
    /// writable is PROPATTR_READABLE | PROPATTR_WRITABLE = 6.
    /// </summary>
    [Flags]
    internal enum OutlookPropertyFlags
    {
        PROPATTR_MANDATORY = 0x0000001,
        PROPATTR_READABLE = 0x0000002,
        PROPATTR_WRITABLE = 0x0000004
    }
}
