/*
 * Reads one border code from the reader's current position in the constructor: two bytes skipped,
 * then flags, control, a 16-bit spacing, a 32-bit color and a one-byte thickness.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class TableBorderCode
{
    internal TBCFlags Flags;

    internal ControlType Control;

    internal int Spacing;

    internal int Color;

    internal int Thickness;

    internal int OffsetX;

    internal int OffsetY;

    internal TableBorderCode(BinaryReader A_0)
    {
        A_0.ReadByte();
        A_0.ReadByte();
        Flags = (TBCFlags)A_0.ReadByte();
        Control = (ControlType)A_0.ReadByte();
        Spacing = A_0.ReadUInt16();
        Color = A_0.ReadInt32();
        Thickness = A_0.ReadByte();
        // Without SaveDxy, OffsetX and OffsetY stay 0 and the reader stops after 11 bytes; with
        // it, 4 more bytes are read, 15 in all.
        if ((Flags & TBCFlags.SaveDxy) != 0)
        {
            OffsetX = A_0.ReadUInt16();
            OffsetY = A_0.ReadUInt16();
        }
    }
}
