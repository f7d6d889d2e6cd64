using System;

/// <summary>
/// The Flags attribute on a byte lets bits combine. All five flags OR to 0x1F.
/// </summary>
[Flags]
internal enum CellFlags2 : byte
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 0x10,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 17,
    Evaluated = 18,
    Left = 19,
    Right = 20,
    Top = 21
}
