/*
 * Packs a text style's alignment, bold flag and font family into one short value, read and written
 * through BinaryHelper.
 */
using System.IO;

internal partial class TextStyle : RecordBase
{
    private TextAlignment alignment;
    private bool bold;
    private FontFamily family;

    internal TextAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    internal bool Bold
    {
        get { return bold; }
        set { bold = value; }
    }

    internal FontFamily Family
    {
        get { return family; }
        set { family = value; }
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        var a = BinaryHelper.htx(reader);
        // Bits 0-1 hold the alignment, bit 2 the bold flag and bits 4-6 the family; bit 3 is not
        // read.
        Alignment = (TextAlignment)(a & 0x3);
        Bold = (a >> 0x2 & 0x1) == 0x1;
        Family = (FontFamily)(a >> 0x4 & 0x7);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        TextAlignment b = Alignment;
        // Writing also sets bit 3, so alignment 1, bold and family 2 give 1|4|32|8 = 45.
        short c = (short)((int)b | ((Bold ? 4 : 0)) | ((int)Family << 4) | 0x8);
        BinaryHelper.htx(writer, c);
    }
}
