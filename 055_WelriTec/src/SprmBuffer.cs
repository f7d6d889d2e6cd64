/*
 * Wraps a lazily created ComplexPart of numbered entries and exposes character-formatting
 * properties, each read or written through one fixed numeric id with a default when the entry is
 * absent. Parsing reads a one-byte length prefix and hands the following bytes to the part, and
 * both writers emit such a prefix before the part's own output. Equality first matches each of
 * this buffer's entries against the other's entry with the same id, using a value width chosen per
 * id, then compares the property summaries. Every member reaches the entries through the shared
 * SprmsBacking field.
 */
using System;
using System.Drawing;
using System.IO;

using WelriTec.Core;

/// <summary>
/// Typed view over a prefixed entry block; most accessors go through Sprms(), so the backing part
/// exists before any read or write.
/// </summary>
[CLSCompliant(false)]
internal class SprmBuffer : BinaryHelper
{
    #region SprmType

    /// <summary>
    /// Holds the prefix byte taken by the parsing override and is used there as the count handed to
    /// the part; nothing else reads it.
    /// </summary>
    private byte length;
    /// <summary>
    /// Can be null until Sprms() first runs or after SetSprms(null); members that touch it directly
    /// check for null or rely on a prior call.
    /// </summary>
    protected ComplexPart SprmsBacking;

    /// <summary>
    /// Creates an empty part on first use, so a newly constructed buffer reads every property as
    /// its default instead of failing.
    /// </summary>
    internal ComplexPart Sprms()
    {
        if (SprmsBacking == null)
        {
            SprmsBacking = new ComplexPart();
        }
        return SprmsBacking;
    }

    /// <summary>
    /// Replaces the backing part as is; a null value makes the next Sprms() call start over with an
    /// empty part.
    /// </summary>
    internal void SetSprms(ComplexPart value)
    {
        SprmsBacking = value;
    }

    internal int Count()
    {
        return Sprms().ᜆ();
    }

    /// <summary>
    /// Adds one to the part's value to cover the prefix byte that both writers emit before the
    /// part's output.
    /// </summary>
    internal override int ᜇ()
    {
        return 1 + this.Sprms().ᜇ();
    }

    /// <summary>
    /// Always reads false and discards writes, so it never changes a comparison in
    /// HasSameFormatting.
    /// </summary>
    internal bool Reserved1
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    internal bool Reserved2
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    internal bool Reserved3
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Reads SprmsBacking directly rather than through Sprms(); an absent entry reads as 0, and the
    /// setter skips 0, so assigning 0 leaves any stored value in place.
    /// </summary>
    internal ushort StyleIndex
    {
        get
        {
            return SprmsBacking.ᜁ(18992, (ushort)0);
        }
        set
        {
            if (value != 0)
            {
                SprmsBacking.ᜀ(18992, value);
            }
        }
    }

    internal bool Bold
    {
        get
        {
            return this.Sprms().ᜀ(2101, false);
        }
        set
        {
            this.Sprms().ᜁ(2101, value);
        }
    }

    internal bool Italic
    {
        get
        {
            return this.Sprms().ᜀ(2102, false);
        }
        set
        {
            this.Sprms().ᜁ(2102, value);
        }
    }

    internal bool Strike
    {
        get
        {
            return this.Sprms().ᜀ(2103, false);
        }
        set
        {
            this.Sprms().ᜁ(2103, value);
        }
    }

    internal byte Underline
    {
        get
        {
            return this.Sprms().ᜀ(10814, (byte)0);
        }
        set
        {
            this.Sprms().ᜁ(10814, value);
        }
    }

    /// <summary>
    /// An absent font entry reads as 65535, which stays distinct from a stored index of 0.
    /// </summary>
    internal ushort AsciiFontIndex
    {
        get
        {
            return this.Sprms().ᜁ(19023, (ushort)65535);
        }
        set
        {
            this.Sprms().ᜀ(19023, value);
        }
    }

    internal ushort FarEastFontIndex
    {
        get
        {
            return this.Sprms().ᜁ(19024, (ushort)65535);
        }
        set
        {
            this.Sprms().ᜀ(19024, value);
        }
    }

    internal ushort OtherFontIndex
    {
        get
        {
            return this.Sprms().ᜁ(19025, (ushort)65535);
        }
        set
        {
            this.Sprms().ᜀ(19025, value);
        }
    }

    /// <summary>
    /// An absent size entry reads as 1, not 0.
    /// </summary>
    internal ushort FontSize
    {
        get
        {
            return this.Sprms().ᜁ(19011, (ushort)1);
        }
        set
        {
            this.Sprms().ᜀ(19011, value);
        }
    }

    internal byte ColorIndex
    {
        get
        {
            return this.Sprms().ᜀ(10818, (byte)0);
        }
        set
        {
            this.Sprms().ᜁ(10818, value);
        }
    }

    /// <summary>
    /// Maps the byte index to three colours: 0 is black, 255 is white, any other value is red.
    /// </summary>
    internal Color TextColor
    {
        get
        {
            byte b = this.ColorIndex;
            if (b != 0)
            {
                if (b == 255)
                {
                    return Color.White;
                }
                return Color.Red;
            }
            else
            {
                return Color.Black;
            }
        }
        // Writes the reverse mapping, sending every colour other than black and white to 1, so
        // setting blue and reading it back gives red.
        set
        {
            byte b;
            if (value == Color.Black)
            {
                b = 0;
            }
            else if (value == Color.White)
            {
                b = byte.MaxValue;
            }
            else
            {
                b = 1;
            }
            this.ColorIndex = b;
        }
    }

    internal bool Outline
    {
        get
        {
            return this.Sprms().ᜀ(2104, false);
        }
        set
        {
            this.Sprms().ᜁ(2104, value);
        }
    }

    internal bool Shadow
    {
        get
        {
            return this.Sprms().ᜀ(2105, false);
        }
        set
        {
            this.Sprms().ᜁ(2105, value);
        }
    }

    #endregion

    #region construactor
    internal SprmBuffer()
    {
    }

    /// <summary>
    /// The whole array length is passed as the count, but the parsing override ignores it and uses
    /// the prefix byte at offset instead.
    /// </summary>
    internal SprmBuffer(byte[] data, int offset)
    {
        this.ᜀ(data, offset, data.Length);
    }

    /// <summary>
    /// The source's bytes are loaded without a length prefix, unlike the (data, offset)
    /// constructor.
    /// </summary>
    internal SprmBuffer(sprἄ source)
    {
        this.Sprms().ᜀ(source.ᜀ(), 0, source.ᜀ().Length);
    }

    internal SprmBuffer(byte[] data)
    {
        this.Sprms().ᜀ(data, 0, data.Length);
    }
    #endregion

    #region Write

    /// <summary>
    /// Reads the prefix at offset and parses only that many bytes after it; for example, a prefix
    /// of 5 at offset 10 parses bytes 11 through 15.
    /// </summary>
    internal override void ᜀ(byte[] data, int offset, int count)
    {
        this.length = data[offset];
        offset++;
        this.Sprms().ᜀ(data, offset, (int)this.length);
    }

    /// <summary>
    /// Writes the part's value as a one-byte prefix at offset, then the part's output right after
    /// it, and returns prefix plus one; for example, a value of 6 at offset 10 needs a buffer of at
    /// least 17 bytes and returns 7.
    /// </summary>
    internal override int ᜀ(byte[] buffer, int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 14));
        }
        // The cast keeps only the low 8 bits, so a part value above 255 wraps around in both the
        // prefix and the bounds check.
        byte size = (byte)this.SprmsBacking.ᜇ();
        if (offset < 0 || offset + (int)size + 1 > buffer.Length)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 14));
        }
        buffer[offset++] = size;
        if (this.SprmsBacking != null)
        {
            this.SprmsBacking.ᜀ(buffer, offset);
        }
        return size + 1;
    }

    /// <summary>
    /// Writes size minus one as the prefix and passes that same count to the part; for size 8 it
    /// writes 7 and returns 8, while size 0 wraps to 255 and returns 256.
    /// </summary>
    internal int ᜀ(BinaryWriter writer, Stream stream, int size)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
        }
        byte b = (byte)(size - 1);
        writer.Write(b);
        if (this.SprmsBacking != null)
        {
            this.SprmsBacking.ᜀ(writer, stream, (int)b);
        }
        return b + 1;
    }

    /// <summary>
    /// Checks the field directly so that asking never creates an empty part, as calling Sprms()
    /// would.
    /// </summary>
    internal bool HasSprms()
    {
        return this.SprmsBacking != null && this.SprmsBacking.ᜆ() > 0;
    }
    #endregion

    #region Compare
    /// <summary>
    /// An entry missing from other, or one whose value differs, stops the loop with a false result.
    /// Entries that exist only in other are not visited here, so the count and summary checks in
    /// HasSameFormatting are what catch them. A buffer with no entries never sets the flag and
    /// returns false.
    /// </summary>
    public bool ᜁ(SprmBuffer other)
    {
        bool a = false;
        foreach (SprmEntry current in this.Sprms())
        {
            ushort id = current.ᜂ();
            if (other.Sprms().ᜂ((int)id))
            {
                a = this.CompareSprm(current, other.Sprms().ᜇ((int)current.ᜂ()), GetCompareType(id));
            }
            else
            {
                a = false;
            }

            if (!a)
            {
                break;
            }
        }

        if (!a)
        {
            return a;
        }

        return this.HasSameFormatting(other);
    }

    /// <summary>
    /// Picks the width used to compare an entry's value for each listed id; any id not listed is
    /// compared byte by byte.
    /// </summary>
    private static SprmCompareType GetCompareType(ushort id)
    {
        switch (id)
        {
            case 2048:
            case 2049:
            case 2050:
            case 2054:
            case 2058:
            case 2101:
            case 2102:
            case 2103:
            case 2104:
            case 2105:
            case 2106:
            case 2107:
            case 2108:
            case 2132:
            case 2133:
            case 2136:
            case 2138:
            case 2140:
            case 2141:
            case 2165:
            case 2166:
            case 2178:
            case 10351:
            case 10835:
            case 18568:
            case 19041:
                return SprmCompareType.Boolean;

            case 10764:
            case 10814:
            case 10818:
            case 10824:
                return SprmCompareType.ByteValue;

            case 18501:
            case 18992:
            case 19011:
            case 19023:
            case 19024:
            case 19025:
            case 19038:
                return SprmCompareType.UShortValue;

            case 18527:
            case 18534:
            case 18541:
            case 18542:
            case 18547:
            case 18548:
            case 19009:
            case 34880:
                return SprmCompareType.ShortValue;

            case 18514:
            case 26736:
                return SprmCompareType.UIntValue;

            case 26759:
            case 27139:
                return SprmCompareType.IntValue;

            default:
                return SprmCompareType.ByteArray;
        }
    }

    /// <summary>
    /// Compares typed property values, so an absent entry and an entry holding the default compare
    /// as equal. It also compares the ᜇ() and Count() results, which is where entries present only
    /// in other show up.
    /// </summary>
    private bool HasSameFormatting(SprmBuffer other)
    {
        if (this.Bold != other.Bold)
        {
            return false;
        }
        if (this.StyleIndex != other.StyleIndex)
        {
            return false;
        }
        if (this.TextColor != other.TextColor)
        {
            return false;
        }
        if (this.Reserved2 != other.Reserved2)
        {
            return false;
        }
        if (this.AsciiFontIndex != other.AsciiFontIndex)
        {
            return false;
        }
        if (this.ColorIndex != other.ColorIndex)
        {
            return false;
        }
        if (this.FarEastFontIndex != other.FarEastFontIndex)
        {
            return false;
        }
        if (this.OtherFontIndex != other.OtherFontIndex)
        {
            return false;
        }
        if (this.FontSize != other.FontSize)
        {
            return false;
        }
        if (this.Reserved3 != other.Reserved3)
        {
            return false;
        }
        if (this.Italic != other.Italic)
        {
            return false;
        }
        if (this.ᜇ() != other.ᜇ())
        {
            return false;
        }
        if (this.Count() != other.Count())
        {
            return false;
        }
        if (this.Outline != other.Outline)
        {
            return false;
        }
        if (this.Shadow != other.Shadow)
        {
            return false;
        }
        if (this.Reserved1 != other.Reserved1)
        {
            return false;
        }
        if (this.Strike != other.Strike)
        {
            return false;
        }
        if (this.Underline != other.Underline)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares only the value width chosen for the id, so two entries with equal values at that
    /// width count as equal whatever other bytes they hold.
    /// </summary>
    private bool CompareSprm(SprmEntry first, SprmEntry second, SprmCompareType compareType)
    {
        switch (compareType)
        {
            case SprmCompareType.Boolean:
                if (first.ᜈ() != second.ᜈ())
                {
                    return false;
                }
                break;

            case SprmCompareType.ByteValue:
                if (first.emr() != second.emr())
                {
                    return false;
                }
                break;

            case SprmCompareType.UShortValue:
                if (first.ems() != second.ems())
                {
                    return false;
                }
                break;

            case SprmCompareType.ShortValue:
                if (first.ᜐ() != second.ᜐ())
                {
                    return false;
                }
                break;

            case SprmCompareType.IntValue:
                if (first.ᜑ() != second.ᜑ())
                {
                    return false;
                }
                break;

            case SprmCompareType.UIntValue:
                if (first.ᜊ() != second.ᜊ())
                {
                    return false;
                }
                break;

            // Lengths are checked first so that the element loop never reads past the end of the
            // shorter array.
            case SprmCompareType.ByteArray:
                if (first.ᜄ().Length != second.ᜄ().Length)
                {
                    return false;
                }
                for (int i = 0; i < first.ᜄ().Length; i++)
                {
                    if (first.ᜄ()[i] != second.ᜄ()[i])
                    {
                        return false;
                    }
                }

                break;

            // An unrecognised compare type is treated as unequal.
            default:
                return false;
        }

        return true;
    }

    #endregion
}
