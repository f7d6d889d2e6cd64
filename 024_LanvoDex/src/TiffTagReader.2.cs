/*
 * Fills in TiffEntry records (tag, type, count and value) from tag data, ready to be written out
 * as directory entries. SetEntry reads a tag's type and count, then picks a branch by type. It
 * either packs small values into the entry's four-byte ᜄ field or passes larger arrays on to the ᜀ
 * overloads. The WriteValue overloads and WriteRationals handle that packing. The smaller Set…
 * helpers build entries for single numbers, per-sample arrays, pairs and tables.
 */
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class TiffTagReader : System.IDisposable
{
    /// <summary>
    /// Returns the result of the value write, or true without writing a value for NOTYPE and
    /// unknown types. Tag, type and count are set first, so those cases still leave a partly filled
    /// entry.
    /// </summary>
    private bool SetEntry(ref TiffEntry entry, TagEntry tag)
    {
        // A count of -1 or -3 means the real count comes from values[0] and the data from
        // values[1]. -3 reads the count with ᜋ() and -1 with ᜄ(). For most types this path is
        // chosen by tag.ᜁ(); UNDEFINED tests the count itself.
        short count = tag.ᜈ();
        entry.ᜁ = tag.ᜇ();
        entry.ᜂ = tag.ᜆ();
        entry.ᜃ = count;
        // This reads the same value just stored in entry.ᜂ, so the switch always agrees with the
        // entry's type.
        TiffType type = tag.ᜆ();
        TiffValue[] values;

        switch (type)
        {
            case TiffType.NOTYPE:
                return true;

            case TiffType.BYTE:
            case TiffType.SBYTE:
                if (tag.ᜁ())
                {
                    values = ᜃ(tag.ᜇ());
                    entry.ᜃ = count == -3 ? values[0].ᜋ() : values[0].ᜄ();
                    return WriteValue(ref entry, values[1].ᜉ());
                }

                // A single byte is wrapped in a one-element array, so WriteValue packs it into the
                // inline field.
                if (count == 1)
                {
                    byte[] singleByte = new byte[1];
                    values = ᜃ(tag.ᜇ());
                    singleByte[0] = values[0].ᜂ();
                    return WriteValue(ref entry, singleByte);
                }

                values = ᜃ(tag.ᜇ());
                return WriteValue(ref entry, values[0].ᜉ());

            case TiffType.ASCII:
            {
                values = ᜃ(tag.ᜇ());
                // One zero byte is added after the text and counted. For example, "abc" gives 4
                // bytes and a count of 4, which still fits inline.
                string text = tag.ᜁ() ? values[1].ToString() : values[0].ToString();
                byte[] textBytes = AsciiEncoding.GetBytes(text);
                byte[] buffer = new byte[textBytes.Length + 1];
                System.Buffer.BlockCopy(textBytes, 0, buffer, 0, textBytes.Length);
                entry.ᜃ = buffer.Length;
                return WriteValue(ref entry, buffer);
            }

            case TiffType.SHORT:
            case TiffType.SSHORT:
                if (tag.ᜁ())
                {
                    values = ᜃ(tag.ᜇ());
                    entry.ᜃ = count == -3 ? values[0].ᜋ() : values[0].ᜄ();
                    return WriteValue(ref entry, values[1].ᜀ());
                }

                // A single short is not packed by WriteValue. ᜀ turns it into the inline value for
                // the entry's type.
                if (count == 1)
                {
                    values = ᜃ(tag.ᜇ());
                    short value = values[0].ᜄ();
                    entry.ᜄ = ᜀ(entry.ᜂ, (int)value);
                    return true;
                }

                values = ᜃ(tag.ᜇ());
                return WriteValue(ref entry, values[0].ᜀ());

            case TiffType.LONG:
            case TiffType.SLONG:
            case TiffType.IFD:
                if (tag.ᜁ())
                {
                    values = ᜃ(tag.ᜇ());
                    entry.ᜃ = count == -3 ? values[0].ᜋ() : values[0].ᜄ();
                    return WriteValue(ref entry, values[1].ᜊ());
                }

                if (count == 1)
                {
                    values = ᜃ(tag.ᜇ());
                    // A single LONG is stored as the inline value directly.
                    entry.ᜄ = values[0].ᜆ();
                    return true;
                }

                values = ᜃ(tag.ᜇ());
                return WriteValue(ref entry, values[0].ᜊ());

            case TiffType.RATIONAL:
            case TiffType.SRATIONAL:
                if (tag.ᜁ())
                {
                    values = ᜃ(tag.ᜇ());
                    entry.ᜃ = count == -3 ? values[0].ᜋ() : values[0].ᜄ();
                    return WriteRationals(ref entry, values[1].ᜈ());
                }

                // A single rational still goes through WriteRationals, which reads entry.ᜃ (here
                // 1) to size its pair array.
                if (count == 1)
                {
                    float[] singleRational = new float[1];
                    values = ᜃ(tag.ᜇ());
                    singleRational[0] = values[0].ᜇ();
                    return WriteRationals(ref entry, singleRational);
                }

                values = ᜃ(tag.ᜇ());
                return WriteRationals(ref entry, values[0].ᜈ());

            case TiffType.UNDEFINED:
            {
                byte[] data;
                values = ᜃ(tag.ᜇ());
                if (count == -1)
                {
                    entry.ᜃ = values[0].ᜄ();
                    data = values[1].ᜉ();
                }
                else if (count == -3)
                {
                    entry.ᜃ = values[0].ᜋ();
                    data = values[1].ᜉ();
                }
                else
                {
                    data = values[0].ᜉ();
                }

                return WriteValue(ref entry, data);
            }

            case TiffType.FLOAT:
                if (tag.ᜁ())
                {
                    values = ᜃ(tag.ᜇ());
                    entry.ᜃ = count == -3 ? values[0].ᜋ() : values[0].ᜄ();
                    return ᜀ(ref entry, values[1].ᜈ());
                }

                if (count == 1)
                {
                    float[] singleFloat = new float[1];
                    values = ᜃ(tag.ᜇ());
                    singleFloat[0] = values[0].ᜇ();
                    return ᜀ(ref entry, singleFloat);
                }

                values = ᜃ(tag.ᜇ());
                return ᜀ(ref entry, values[0].ᜈ());

            case TiffType.DOUBLE:
                if (tag.ᜁ())
                {
                    values = ᜃ(tag.ᜇ());
                    entry.ᜃ = count == -3 ? values[0].ᜋ() : values[0].ᜄ();
                    return ᜀ(ref entry, values[1].ᜏ());
                }

                if (count == 1)
                {
                    double[] singleDouble = new double[1];
                    values = ᜃ(tag.ᜇ());
                    singleDouble[0] = values[0].ᜁ();
                    return ᜀ(ref entry, singleDouble);
                }

                values = ᜃ(tag.ᜇ());
                return ᜀ(ref entry, values[0].ᜏ());

            default:
                return true;
        }
    }

    /// <summary>
    /// Picks the narrowest type for one value. For example, 70000 is above 65535, so it is stored
    /// as a LONG of 70000. 300 becomes a SHORT, placed by ᜀ.
    /// </summary>
    private void SetIntEntry(TiffTag tag, ref TiffEntry entry, int value)
    {
        entry.ᜁ = tag;
        entry.ᜃ = 1;
        if (value > 65535)
        {
            entry.ᜂ = TiffType.LONG;
            entry.ᜄ = (uint)value;
            return;
        }

        entry.ᜂ = TiffType.SHORT;
        entry.ᜄ = ᜀ(TiffType.SHORT, value);
    }

    private void SetShortEntry(TiffTag tag, ref TiffEntry entry, short value)
    {
        entry.ᜁ = tag;
        entry.ᜃ = 1;
        entry.ᜂ = TiffType.SHORT;
        entry.ᜄ = ᜀ(TiffType.SHORT, (int)value);
    }

    /// <summary>
    /// Repeats the tag's first value once per sample, using Directory.ᜏ for both the array length
    /// and the count.
    /// </summary>
    private bool SetPerSampleShortEntry(TiffTag tag, ref TiffEntry entry)
    {
        short[] values = new short[Directory.ᜏ];
        TiffValue[] tagValues = ᜃ(tag);
        short value = tagValues[0].ᜄ();
        for (short i = 0; i < Directory.ᜏ; i++)
        {
            values[i] = value;
        }

        entry.ᜁ = tag;
        entry.ᜂ = TiffType.SHORT;
        entry.ᜃ = Directory.ᜏ;
        return WriteValue(ref entry, values);
    }

    /// <summary>
    /// The count passed to ᜀ is Directory.ᜏ, matching the array length.
    /// </summary>
    private bool SetPerSampleDoubleEntry(TiffType type, TiffTag tag, ref TiffEntry entry)
    {
        double[] values = new double[Directory.ᜏ];
        TiffValue[] tagValues = ᜃ(tag);
        double value = tagValues[0].ᜁ();
        for (short i = 0; i < Directory.ᜏ; i++)
        {
            values[i] = value;
        }

        return ᜀ(type, tag, ref entry, (int)Directory.ᜏ, values);
    }

    /// <summary>
    /// With a count of 2, WriteValue packs both shorts inline.
    /// </summary>
    private bool SetShortPairEntry(TiffTag tag, ref TiffEntry entry)
    {
        short[] values = new short[2];
        TiffValue[] tagValues = ᜃ(tag);
        values[0] = tagValues[0].ᜄ();
        values[1] = tagValues[1].ᜄ();
        entry.ᜁ = tag;
        entry.ᜂ = TiffType.SHORT;
        entry.ᜃ = 2;
        return WriteValue(ref entry, values);
    }

    /// <summary>
    /// While the loop runs, entry.ᜃ holds the length of one table, 1 &lt;&lt; Directory.ᜈ (256 when
    /// that is 8), and each ᜀ call gets that length. Only afterwards is it multiplied by
    /// tableCount, so 3 tables of 256 give 768. gjz is read before the writes and stored in ᜄ at
    /// the end. If a write fails, false is returned with the count and value only partly set.
    /// </summary>
    private bool SetShortTablesEntry(TiffTag tag, ref TiffEntry entry, int tableCount, short[][] tables)
    {
        entry.ᜁ = tag;
        entry.ᜂ = TiffType.SHORT;
        entry.ᜃ = 1 << Directory.ᜈ;
        uint offset = gjz;
        for (int i = 0; i < tableCount; i++)
        {
            if (!ᜀ(ref entry, tables[i], entry.ᜃ))
            {
                return false;
            }
        }

        entry.ᜃ *= tableCount;
        entry.ᜄ = offset;
        return true;
    }

    /// <summary>
    /// Up to four bytes fit in ᜄ, and the order depends on gju.ᜄ. For bytes {0x12, 0x34}, any value
    /// but 19789 gives 0x3412, filling from the low byte. 19789 gives 0x12340000, filling from the
    /// high byte.
    /// </summary>
    private bool WriteValue(ref TiffEntry entry, byte[] values)
    {
        if (entry.ᜃ > 4)
        {
            return ᜀ(ref entry, values, entry.ᜃ);
        }

        if (gju.ᜄ != 19789)
        {
            entry.ᜄ = values[0];
            if (entry.ᜃ >= 2)
            {
                entry.ᜄ |= (uint)values[1] << 8;
            }

            if (entry.ᜃ >= 3)
            {
                entry.ᜄ |= (uint)values[2] << 16;
            }

            if (entry.ᜃ == 4)
            {
                entry.ᜄ |= (uint)values[3] << 24;
            }

            return true;
        }

        entry.ᜄ = (uint)values[0] << 24;
        if (entry.ᜃ >= 2)
        {
            entry.ᜄ |= (uint)values[1] << 16;
        }

        if (entry.ᜃ >= 3)
        {
            entry.ᜄ |= (uint)values[2] << 8;
        }

        if (entry.ᜃ == 4)
        {
            entry.ᜄ |= values[3];
        }

        return true;
    }

    /// <summary>
    /// Up to two shorts fit inline, with the same order rule as bytes. For {1, 2}, any value but
    /// 19789 gives 0x00020001, and 19789 gives 0x00010002. The &amp; 65535 mask stops a negative
    /// short from setting the other half's bits.
    /// </summary>
    private bool WriteValue(ref TiffEntry entry, short[] values)
    {
        if (entry.ᜃ > 2)
        {
            return ᜀ(ref entry, values, entry.ᜃ);
        }

        if (gju.ᜄ != 19789)
        {
            entry.ᜄ = (uint)(values[0] & 65535);
            if (entry.ᜃ == 2)
            {
                entry.ᜄ |= (uint)(values[1] << 16);
            }

            return true;
        }

        entry.ᜄ = (uint)(values[0] << 16);
        if (entry.ᜃ == 2)
        {
            entry.ᜄ |= (uint)(values[1] & 65535);
        }

        return true;
    }

    /// <summary>
    /// Only a count of exactly 1 is stored inline. Every other count goes to ᜀ.
    /// </summary>
    private bool WriteValue(ref TiffEntry entry, int[] values)
    {
        if (entry.ᜃ == 1)
        {
            entry.ᜄ = (uint)values[0];
            return true;
        }

        return ᜀ(ref entry, values, entry.ᜃ);
    }

    private bool WriteValue(ref TiffEntry entry, uint[] values)
    {
        // BlockCopy copies the raw bits, four bytes per element. Values above int.MaxValue become
        // negative ints with the same bit pattern, which then follow the int[] path.
        int[] converted = new int[values.Length];
        System.Buffer.BlockCopy(values, 0, converted, 0, values.Length * 4);
        return WriteValue(ref entry, converted);
    }

    /// <summary>
    /// Each value becomes a numerator and denominator pair, so the array holds 2 * count ints.
    /// </summary>
    private bool WriteRationals(ref TiffEntry entry, float[] values)
    {
        int[] fractions = new int[2 * entry.ᜃ];
        for (int i = 0; i < entry.ᜃ; i++)
        {
            int sign = 1;
            float value = values[i];
            if (value < 0f)
            {
                // For an unsigned RATIONAL, a negative value is passed to ᜀ along with the tag's
                // ᜅ() and is then stored as 0, giving 0/1. SRATIONAL keeps the size and remembers
                // the sign.
                if (entry.ᜂ == TiffType.RATIONAL)
                {
                    ᜀ(this, Target, ContentName, LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13), new object[] { ᜂ(entry.ᜁ).ᜅ(), value });
                    value = 0f;
                }
                else
                {
                    value = -value;
                    sign = -1;
                }
            }

            int denominator = 1;
            // Numerator and denominator are scaled by 8 together until either reaches 2^28. For 3,
            // after nine steps the value is 402653184 and the denominator 134217728, a ratio of
            // exactly 3. Zero skips the loop and stays 0/1.
            if (value > 0f)
            {
                while (value < 2.6843546e+08f && denominator < 268435456)
                {
                    value *= 8f;
                    denominator *= 8;
                }
            }

            // Adding 0.5 before truncating rounds the size to the nearest whole number. The sign
            // is applied to the sum before the cast, so -2.5 gives -3.
            fractions[2 * i] = (int)(sign * (value + 0.5));
            fractions[2 * i + 1] = denominator;
        }

        return ᜀ(ref entry, fractions, 2 * entry.ᜃ);
    }
}
