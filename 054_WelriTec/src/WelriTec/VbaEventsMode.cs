/*
 * Flag bits from 1 to 32 and from 256 to 16384 are named, but 64 and 128 are not, so a value
 * holding either of them prints as a plain number from ToString.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum VbaEventsMode : int
    {
        Keep = 1,
        KeepNext = 2,
        Widow = 4,
        Justify = 8,
        Indent = 16,
        Border = 32,
        Shading = 256,
        Tabs = 512,
        Spacing = 1024,
        Frame = 2048,
        Numbering = 4096,
        Outline = 8192,
        Hyphen = 16384
    }
}
