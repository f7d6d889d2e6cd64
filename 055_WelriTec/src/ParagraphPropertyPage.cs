/*
 * Represents a 512-byte page of paragraph properties: count+1 4-byte offsets at the start, then
 * count 13-byte entries, with each property stored at twice its entry's offset byte. Load unpacks
 * a RawPage into the three parallel arrays. ToPage and the stream Write pack them back, placing
 * properties from the end of the page downward. SetCount sizes the arrays before they are filled
 * for writing.
 */
using System;
using System.IO;
using WelriTec;

[CLSCompliant(false)]
internal class ParagraphPropertyPage : BinaryRecord
{
    private const int OffsetSize = 4;
    private uint[] offsets;
    private ParagraphPageEntry[] entries;
    private ParagraphProperties[] properties;

    internal ParagraphPropertyPage()
    {
    }

    internal ParagraphPropertyPage(RawPage page)
    {
        Load(page);
    }

    internal uint[] Offsets()
    {
        return offsets;
    }

    internal ParagraphPageEntry[] Entries()
    {
        return entries;
    }

    internal ParagraphProperties[] Properties()
    {
        return properties;
    }

    internal int Count()
    {
        if (properties == null)
        {
            return 0;
        }
        return properties.Length;
    }

    internal void SetCount(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 7));
        }
        if (Count() == count)
        {
            return;
        }
        // A different count discards all existing offsets, entries and properties; an equal count
        // keeps them unchanged.
        properties = new ParagraphProperties[count];
        offsets = new uint[count + 1];
        entries = new ParagraphPageEntry[count];
    }

    internal override int GetSize()
    {
        return 512;
    }

    private void Load(RawPage page)
    {
        byte[] data = page.GetBytes();
        // Checks only that the offset block and the entry block fit in the page; each property's
        // start position is checked separately below.
        if ((page.GetCount() + 1) * 4 + page.GetCount() * 13 > data.Length)
        {
            throw new InvalidDataException();
        }
        offsets = new uint[page.GetCount() + 1];
        int offsetsSize = (page.GetCount() + 1) * 4;
        Buffer.BlockCopy(data, 0, offsets, 0, offsetsSize);
        properties = new ParagraphProperties[(int)page.GetCount()];
        entries = new ParagraphPageEntry[(int)page.GetCount()];
        int position = offsetsSize;
        for (int i = 0; i < page.GetCount(); i++)
        {
            entries[i] = new ParagraphPageEntry();
            entries[i].Read(data, position);
            position += 13;
        }
        for (int i = 0; i < page.GetCount(); i++)
        {
            // The entry's offset byte counts 2-byte units, so offset 245 means byte 490.
            position = entries[i].GetOffset() * 2;
            if (position < 0 || position >= data.Length)
            {
                throw new InvalidDataException();
            }
            properties[i] = new ParagraphProperties();
            properties[i].Read(data, position);
        }
    }

    internal RawPage ToPage()
    {
        RawPage page = new RawPage();
        int count = Count();
        int offsetsSize = offsets.Length * 4;
        page.SetCount((byte)count);
        Buffer.BlockCopy(offsets, 0, page.GetBytes(), 0, offsetsSize);
        int position = offsetsSize;
        // Properties are packed downward from the top of the page: with a 20-byte first property,
        // dataOffset becomes 245 and the property is written at byte 490.
        byte dataOffset = 255;
        for (int i = 0; i < count; i++)
        {
            // A null property gets no entry, so later entries move up into its slot and fewer
            // entries than the count may be written.
            if (properties[i] == null)
            {
                continue;
            }
            dataOffset -= (byte)(properties[i].GetSize() / 2);
            if (entries[i] == null)
            {
                entries[i] = new ParagraphPageEntry();
            }
            ParagraphPageEntry entry = entries[i];
            entry.SetOffset(dataOffset);
            entry.Write(page.GetBytes(), position);
            position += 13;
            properties[i].Write(page.GetBytes(), entry.GetOffset() * 2);
        }
        return page;
    }

    internal override int Write(byte[] buffer, int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 12));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12));
        }
        // The whole 512-byte page is written, so the buffer must have room for it after offset.
        if (offset + 512 > buffer.Length)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12));
        }
        RawPage page = ToPage();
        page.WriteTo(buffer, offset);
        return 512;
    }

    /// <summary>
    /// Positions are set on stream while writer does the writing, so writer is expected to write to
    /// that same stream.
    /// </summary>
    internal void Write(BinaryWriter writer, Stream stream)
    {
        long start = stream.Position;
        int count = Count();
        int offsetsSize = offsets.Length * 4;
        for (int i = 0; i < offsets.Length; i++)
        {
            writer.Write(offsets[i]);
        }
        int position = offsetsSize;
        byte dataOffset = 255;
        for (int i = 0; i < count; i++)
        {
            if (properties[i] == null)
            {
                continue;
            }
            dataOffset -= (byte)(properties[i].GetSize() / 2);
            if (entries[i] == null)
            {
                entries[i] = new ParagraphPageEntry();
            }
            ParagraphPageEntry entry = entries[i];
            entry.SetOffset(dataOffset);
            stream.Position = start + position;
            entry.Write(writer);
            position += 13;
            stream.Position = start + entry.GetOffset() * 2;
            properties[i].Write(writer, stream);
        }
        // The count is stored in the page's last byte.
        stream.Position = start + 511L;
        stream.WriteByte((byte)count);
    }
}
