/*
 * Packs text-style settings into one 16-bit flag word. Bits 0-1 hold Alignment, bit 2 holds Bold
 * and bits 4-6 hold Family.
 */
using System.IO;
using System.Drawing;

internal class TextStyle : RecordBase
{
    internal enum Prq
    {
        Serif,
        SansSerif,
        RomanSerif,
        ScriptSerif
    }

    internal enum FontFamily
    {
        DONTCARE,
        ROMAN,
        SWISS,
        MODERN,
        SCRIPT,
        DECORATIVE
    }

    private Prq alignment;

    internal Prq Alignment()
    {
        return alignment;
    }

    internal void Alignment(Prq value)
    {
        alignment = value;
    }

    private bool bold;

    internal bool Bold()
    {
        return bold;
    }

    internal void Bold(bool value)
    {
        bold = value;
    }

    private FontFamily family;

    internal FontFamily Family()
    {
        return family;
    }

    internal void Family(FontFamily value)
    {
        family = value;
    }

    protected override void Read(BinaryReader reader)
    {
        short flags = BinaryHelper.iqh(reader);
        Alignment((Prq)(flags & 3));
        Bold(((flags >> 2) & 1) == 1);
        // Three bits can give 6 or 7, which the cast turns into unnamed FontFamily values without
        // error.
        Family((FontFamily)((flags >> 4) & 7));
    }

    protected override void Write(BinaryWriter writer)
    {
        Prq currentAlignment = Alignment(); int boldFlag; if ((Bold())) { boldFlag = 4; } else { boldFlag = 0; }
        // Bit 3 (value 8) is always set on write and ignored on read. For example, SansSerif(1),
        // bold and SWISS(2) give 1|4|32|8 = 45. Reading 45 back gives 1, true and 2.
        short flags = (short)((int)currentAlignment | boldFlag | ((int)Family() << 4) | 8);
        BinaryHelper.iqh(writer, flags);
    }
}
