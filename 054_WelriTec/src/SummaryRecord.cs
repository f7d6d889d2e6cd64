/*
 * Parses a binary record into a fixed set of text fields and writes them back out. Parse reads
 * three 16-bit header values, then walks a chain of entries, each a 16-bit count followed by count
 * times two bytes, keeping nine of them as named strings and skipping the others. It stops quietly
 * at the first entry that would run past the array, so fields read before that point stay set and
 * later ones keep their earlier values. Serialize writes the header values, each string or a zero
 * count in its place, seven zero counts and the title, and returns exactly the bytes written.
 * Paired same-named overloads read and replace each string.
 */
using System;
using System.IO;

internal class SummaryRecord
{
    /// <summary>
    /// These defaults are what Serialize writes until Parse replaces them, which it does only for
    /// arrays of at least 42 bytes.
    /// </summary>
    ushort magic = 0xffff;
    ushort kind = 18;

    /// <summary>
    /// Read and written back as a raw value; nothing in this class interprets its bits.
    /// </summary>
    ushort flags;
    string label;
    string caption;
    string description;
    string comment;
    string footer;
    string signature;
    string keywords;
    string subject;
    string title;

    /// <summary>
    /// Each string field has a getter and setter pair of same-named overloads; a setter stores the
    /// value as given, and a null or empty value is later written by Serialize as a zero count.
    /// </summary>
    internal string Label()
    {
        return this.label;
    }
    internal void Label(string value)
    {
        this.label = value;
    }
    internal string Caption()
    {
        return this.caption;
    }
    internal void Caption(string value)
    {
        this.caption = value;
    }
    internal string Description()
    {
        return this.description;
    }
    internal void Description(string value)
    {
        this.description = value;
    }
    internal string Comment()
    {
        return this.comment;
    }
    internal void Comment(string value)
    {
        this.comment = value;
    }
    internal string Footer()
    {
        return this.footer;
    }
    internal void Footer(string value)
    {
        this.footer = value;
    }
    internal string Signature()
    {
        return this.signature;
    }
    internal void Signature(string value)
    {
        this.signature = value;
    }
    internal string Keywords()
    {
        return this.keywords;
    }
    internal void Keywords(string value)
    {
        this.keywords = value;
    }
    internal string Subject()
    {
        return this.subject;
    }
    internal void Subject(string value)
    {
        this.subject = value;
    }
    internal string Title()
    {
        return this.title;
    }
    internal void Title(string value)
    {
        this.title = value;
    }

    internal SummaryRecord()
    {
    }

    internal void Parse(byte[] data)
    {
        int index = 0;

        // Arrays under 42 bytes are ignored entirely, leaving every field as it was; at 42 or
        // more, the three header values and the first count at offsets 0 to 7 can be read without
        // a bounds check.
        if (data.Length < 42)
        {
            return;
        }

        this.magic = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        this.kind = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        this.flags = BinaryRecord3.ReadUInt16(data, index);
        index += 2;

        // The first entry is skipped, not stored: its count is in two-byte units, so a count of 5
        // moves index from 8 to 18, and the HasBytes test below ends parsing if that skip
        // overshoots the array.
        ushort ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;

        index += ffnLength * 2;

        // Each kept string follows the same pattern: confirm two bytes for the count, read it,
        // confirm count times two bytes, read the string and advance; failing either check returns
        // with this and all later fields untouched.
        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        // Example: a count of 3 reads 6 bytes starting just after the count, and index then
        // advances by those 6 bytes.
        this.label = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.caption = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.description = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.comment = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        // This entry, between the comment and the footer, is only skipped, not stored.
        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.footer = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.signature = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.keywords = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;

        if (!HasBytes(data, index, ffnLength * 2))
        {
            return;
        }
        this.subject = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        index += ffnLength * 2;

        // Six entries are skipped in turn from here; each still needs two readable bytes for its
        // count, or parsing stops before the title.
        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;
        index += ffnLength * 2;

        if (!HasBytes(data, index, 2))
        {
            return;
        }
        ffnLength = BinaryRecord3.ReadUInt16(data, index);
        index += 2;

        // The title is read only for a nonzero count, so a zero count keeps whatever title was set
        // before.
        if (ffnLength > 0)
        {
            if (!HasBytes(data, index, ffnLength * 2))
            {
                return;
            }
            this.title = BinaryRecord3.ReadString(data, index, (ushort)(ffnLength * 2));
        }
        // This last advance leaves index past the title; nothing reads after it.
        index += ffnLength * 2;
    }

    /// <summary>
    /// True when count bytes starting at index fit inside data. Example: with 50 bytes, index 48
    /// and count 2 pass because 48 &lt;= 48, but index 49 fails; a negative index or count always
    /// fails.
    /// </summary>
    private static bool HasBytes(byte[] data, int index, int count)
    {
        return index >= 0 && count >= 0 && index <= data.Length - count;
    }

    internal byte[] Serialize()
    {
        MemoryStream stream = new MemoryStream();

        // The header values go out in the order Parse reads them, followed by a zero count in the
        // position of the first entry that Parse skips.
        BinaryRecord3.WriteUInt16(stream, this.magic);
        BinaryRecord3.WriteUInt16(stream, this.kind);
        BinaryRecord3.WriteUInt16(stream, this.flags);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);

        // Null and empty strings are written the same way, as a lone zero count in place of the
        // string.
        if (!string.IsNullOrEmpty(this.label))
            BinaryRecord3.WriteString(stream, this.label);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.caption))
            BinaryRecord3.WriteString(stream, this.caption);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.description))
            BinaryRecord3.WriteString(stream, this.description);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.comment))
            BinaryRecord3.WriteString(stream, this.comment);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.footer))
            BinaryRecord3.WriteString(stream, this.footer);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.signature))
            BinaryRecord3.WriteString(stream, this.signature);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.keywords))
            BinaryRecord3.WriteString(stream, this.keywords);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.subject))
            BinaryRecord3.WriteString(stream, this.subject);
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        // Seven zero counts fill the positions that have no backing field.
        BinaryRecord3.WriteUInt16(stream, (ushort)0);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);
        BinaryRecord3.WriteUInt16(stream, (ushort)0);

        if (!string.IsNullOrEmpty(this.title))
        {
            // Titles longer than 15 characters are cut to their first 15, and the shortened text
            // replaces the stored field, so Title() returns it from then on.
            if (this.title.Length > 15)
                this.title = this.title.Substring(0, 15);

            BinaryRecord3.WriteString(stream, this.title);
        }
        else
            BinaryRecord3.WriteUInt16(stream, (ushort)0);

        // GetBuffer returns the stream's whole internal array, which can be longer than what was
        // written, so only the first stream.Length bytes are copied out.
        byte[] result = new byte[stream.Length];
        Buffer.BlockCopy(stream.GetBuffer(), 0, result, 0, (int)stream.Length);

        return result;
    }
}
