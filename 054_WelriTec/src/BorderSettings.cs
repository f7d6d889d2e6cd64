/*
 * Holds the border options of one object and converts them to and from an eight-byte record. The
 * record is one byte of kind, one byte of side flags, then line style, secondary line style and
 * spacing as 16-bit values. Reading and writing use the same order.
 */
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;

internal class BorderSettings
{
    internal ErrorCode Kind;
    internal bool HasTopBorder;
    internal bool HasLeftBorder;
    internal bool HasBottomBorder;
    internal bool HasRightBorder;
    internal spr10676 LineStyle;
    internal spr10676 SecondaryLineStyle;
    internal int Space;

    internal BorderSettings()
    {
    }

    internal BorderSettings(BinaryReader reader)
    {
        Kind = (ErrorCode)reader.ReadByte();
        int num = (int)reader.ReadByte();
        // Only bits 0 to 3 are read. A flag byte of 5 (binary 0101) sets top and bottom and leaves
        // left and right unset.
        HasTopBorder = (num & 1) != 0;
        HasLeftBorder = (num & 2) != 0;
        HasBottomBorder = (num & 4) != 0;
        HasRightBorder = (num & 8) != 0;
        LineStyle = (spr10676)reader.ReadInt16();
        SecondaryLineStyle = (spr10676)reader.ReadInt16();
        Space = (int)reader.ReadInt16();
    }

    internal void WriteTo(BinaryWriter writer)
    {
        writer.Write((byte)Kind);
        int num = 0;
        num |= (HasTopBorder ? 1 : 0);
        num |= (HasLeftBorder ? 2 : 0);
        num |= (HasBottomBorder ? 4 : 0);
        num |= (HasRightBorder ? 8 : 0);
        writer.Write((byte)num);
        writer.Write((short)LineStyle);
        writer.Write((short)SecondaryLineStyle);
        // Space is written as a signed 16-bit value, so it reads back unchanged only within -32768
        // to 32767.
        writer.Write((short)Space);
    }
}
