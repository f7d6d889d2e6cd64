// Enum held by no folder: the parts of an automatic table format a range takes (XlsRange.SetAutoFormat tests
// each with &); one bit each, All every part, None none. No numbers are read from or written to a file.
using System;

namespace MellaRio
{
    [Flags]
    public enum AutoFormatOptions
    {
        None = 0,
        Number = 0x1,
        Border = 0x2,
        Font = 0x4,
        Patterns = 0x8,
        Alignment = 0x10,
        Width_Height = 0x20,
        All = Number | Border | Font | Patterns | Alignment | Width_Height
    }
}
