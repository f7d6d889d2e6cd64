/*
 * Reads, rebuilds and writes a font table of per-glyph name indices: a fixed nine-field header,
 * then, only for format two, a count, an index array and length-prefixed ASCII names for indices
 * past the 258 standard names. Read zeroes four header fields and, for format two, Remap rebuilds
 * the index array and name list from the HostContext mapping, keeping only names still referenced.
 * Formats one and four carry the header alone, and any other format code throws in the
 * constructor, Write and Read.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Represents a collection on names.
/// </summary>
internal class NameIndexTable : FontTable
{
    /// <summary>
    /// Format codes are compared against the whole 32-bit value read first from the table.
    /// </summary>
    internal const int FormatOne = 65536; // 0x00010000
    internal const int FormatTwo = 131072; // 0x00020000
    internal const int FormatThree = 151552; // 0x00025000
    internal const int FormatFour = 196608; // 0x00030000
    /// <summary>
    /// Indices below this refer to built-in standard names, while indices from 258 to 32767 select
    /// Names[index - 258].
    /// </summary>
    private const int StandardNameCount = 258;
    internal int[] Codes;
    internal int Flags;
    internal int TableSize;
    internal int Weight;
    internal int Spacing;
    internal int Offset;
    internal int Extent;
    internal ArrayList Names;
    internal int NameCount;
    internal short FirstValue;
    internal short SecondValue;
    internal int FormatCode;

    #region ctor
    /// <summary>
    /// Load existing name collection from the stream.
    /// </summary>
    internal NameIndexTable(FontDataReader2 reader)
    {
        FormatCode = reader.ᜅ();
        TableSize = reader.ᜅ();
        FirstValue = reader.ᜆ();
        SecondValue = reader.ᜆ();
        Flags = reader.ᜅ();
        Extent = reader.ᜅ();
        Spacing = reader.ᜅ();
        Offset = reader.ᜅ();
        Weight = reader.ᜅ();

        if (FormatCode == FormatTwo)
        {
            // The count is read as an unsigned 16-bit value and sizes Codes directly.
            NameCount = reader.ᜉ();
            Codes = new int[NameCount];
            int maxIndex = 0;
            int num = 0;
            while (num < Codes.Length)
            {
                ushort num2 = reader.ᜉ();
                Codes[num] = num2;
                // Indices above 32767 are left out of the maximum, so they never cause extra names
                // to be read.
                if (num2 <= 32767)
                {
                    maxIndex = Math.Max(num2, maxIndex);
                }
                num++;
            }
            // The custom name count is the highest custom index minus 257: maxIndex 260 gives 3
            // names for indices 258 to 260, and if every index is standard the result is negative
            // and clamped to 0.
            int num3 = maxIndex - StandardNameCount + 1;
            if (num3 < 0)
            {
                num3 = 0;
            }
            Names = new ArrayList(num3);
            for (int i = 0; i < num3; i++)
            {
                Names.Add(ReadName(reader));
            }
        }
        else
        {
            // Formats one and four store no name data after the header.
            if (FormatCode != FormatOne && FormatCode != FormatFour)
            {
                throw new InvalidOperationException("Bad Small Endian encoding");
            }
        }
    }
    #endregion
    #region Overrides
    internal override void Write(FontDataWriter writer)
    {
        writer.ᜂ(FormatCode);
        writer.ᜂ(TableSize);
        writer.ᜃ(FirstValue);
        writer.ᜃ(SecondValue);
        writer.ᜂ(Flags);
        writer.ᜂ(Extent);
        writer.ᜂ(Spacing);
        writer.ᜂ(Offset);
        writer.ᜂ(Weight);
        int num = FormatCode;
        if (num != FormatTwo)
        {
            if (num != FormatOne && num != FormatFour)
            {
                throw new InvalidOperationException("Bad Small Endian encoding");
            }
        }
        else
        {
            // Format two output mirrors the constructor's input order: count, every code, then the
            // names in list order.
            writer.ᜃ(NameCount);
            int[] array = Codes;
            for (int j = 0; j < array.Length; j++)
            {
                writer.ᜃ(array[j]);
            }
            for (int i = 0; i < Names.Count; i++)
            {
                WriteName((string)Names[i], writer);
            }
        }
    }
    #endregion

    #region Methods
    internal void Read(HostContext context)
    {
        // These header fields are reset to zero before any remapping.
        Extent = 0;
        Spacing = 0;
        Offset = 0;
        Weight = 0;
        int num = FormatCode;
        if (num != FormatTwo)
        {
            if (num != FormatOne && num != FormatFour)
            {
                throw new InvalidOperationException("Bad Small Endian encoding");
            }
        }
        else
        {
            this.Remap(context);
        }
    }

    private void Remap(HostContext context)
    {
        // The value from context.ᜆ() sizes the new index array, bounds the loop and becomes
        // NameCount.
        int[] array = new int[context.ᜆ()];
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < context.ᜆ(); i++)
        {
            // For each i, ᜅ(i) gives the old slot to look up and ᜁ(i) the new slot to fill; an old
            // slot outside Codes yields index 0.
            int num3 = context.ᜅ(i);
            int num4 = (int)context.ᜁ(i);
            int num5 = (num3 >= 0 && num3 < Codes.Length) ? Codes[num3] : 0;
            // Standard and above-32767 indices are copied unchanged, while custom ones append
            // their name to the new list and get 258 plus its position. A name referenced twice is
            // therefore appended twice.
            if (num5 < StandardNameCount || num5 > 32767)
            {
                array[num4] = (ushort)num5;
            }
            else
            {
                string value = (string)Names[num5 - StandardNameCount];
                int num7 = arrayList.Add(value);
                array[num4] = (ushort)(num7 + StandardNameCount);
            }
        }
        // The ushort cast truncates counts above 65535.
        NameCount = (ushort)context.ᜆ();
        Codes = array;
        Names = arrayList;
    }
    #endregion

    #region Statics
    private static string ReadName(FontDataReader2 reader)
    {
        // Each name is a length value read by ᜄ followed by that many ASCII bytes.
        return Encoding.ASCII.GetString(reader.ᜁ(reader.ᜄ()));
    }
    private static void WriteName(string name, FontDataWriter writer)
    {
        // ASCII encoding yields one byte per character, so this check keeps the length within the
        // single byte written next.
        if (name.Length > 255)
        {
            throw new InvalidOperationException("Name over the size limit.");
        }
        byte[] buffer = Encoding.ASCII.GetBytes(name);
        writer.ᜀ((byte)buffer.Length);
        writer.ᜀ(buffer, 0, buffer.Length);
    }
    #endregion
}
