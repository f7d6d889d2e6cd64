/*
 * Int-based bit flags. Each member is a single distinct bit, and XORENCRYPTDATA sits far above the
 * rest at 0x10000000.
 */
using System;

namespace LanvoDex.General.Paper.Font.Converter
{
    [Flags]
    internal enum EOTFlag : int
    {
        SUBSET = 0x00000001,
        TTCOMPRESSED = 0x00000004,
        FAILIFVARIATIONSIMULATED = 0x00000010,
        EMBEDEUDC = 0x00000020,
        VALIDATIONTESTS = 0x00000040,
        WEBOBJECT = 0x00000080,
        XORENCRYPTDATA = 0x10000000
    }
}
