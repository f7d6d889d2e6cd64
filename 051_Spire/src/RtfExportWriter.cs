/*
 * Writes RTF through the TextExportWriter base while keeping a header entry, a font table and a
 * color table in memory. A font or color registered after those blocks are written is spliced into
 * the stream by InsertBytesAt. Its offset is the header's serialized size plus the lengths of the
 * tables before it. These offsets assume the stream begins with the header, then the fonts, then
 * the colors. The registration methods return formatted text that refers to the entry by its table
 * index.
 */
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.Common;
using Spire.DataExport.RTF;
using System;
using System.Drawing;
using System.IO;

internal class RtfExportWriter : TextExportWriter
{
    #region fields

    /// <summary>
    /// The header, font table and color table together make up the leading part of the stream, and
    /// later insertions find their offsets from these three.
    /// </summary>
    private HyperlinkEntry m_Header = new HyperlinkEntry();
    private EntryCollection m_FontTable = new EntryCollection();
    private EntryList m_ColorTable = new EntryList();

    #endregion fields

    #region ctor

    public RtfExportWriter(ExportBase initSetting, Stream stream, TextWriter textWriter) : base(initSetting, stream, textWriter)
    {
    }

    #endregion ctor

    #region rules

    public void WriteDocumentEnd()
    {
        Write(HyperlinksCollectionEditor.b("", 18));
    }

    public void WriteInfoBlock()
    {
        Write(HyperlinksCollectionEditor.b("", 17));
    }

    public void WriteParagraphEnd()
    {
        WriteLine(HyperlinksCollectionEditor.b("", 11));
    }

    public void WriteHeaderBlock()
    {
        // Each of the four header fields is formatted with the same format string, and only the
        // last one ends the line.
        Write(string.Format(HyperlinksCollectionEditor.b("", 12), m_Header.Id));
        Write(string.Format(HyperlinksCollectionEditor.b("", 12), m_Header.Target));
        Write(string.Format(HyperlinksCollectionEditor.b("", 12), m_Header.Row));
        WriteLine(string.Format(HyperlinksCollectionEditor.b("", 12), m_Header.Column));
    }

    public void WriteFontTable()
    {
        Write(HyperlinksCollectionEditor.b("", 18));
        foreach (IniEntry item in m_FontTable)
        {
            // Each entry is written as its ToDisplayString text, the same text the font methods
            // below encode and splice in later.
            Write(item.ToDisplayString());
        }
        WriteLine(HyperlinksCollectionEditor.b("", 18));
    }

    public void WriteColorTable()
    {
        Write(HyperlinksCollectionEditor.b("", 3));
        foreach (RgbColor item in m_ColorTable)
        {
            Write(item.Description);
        }
        WriteLine(HyperlinksCollectionEditor.b("", 3));
    }

    #endregion rules

    #region helper

    public void AddFont(IniEntry item)
    {
        m_FontTable.Add(item);
    }

    public void AddColor(RgbColor item)
    {
        m_ColorTable.Add(item);
    }

    public void WriteFontReference(Font font, bool unicode, ref string s)
    {
        // The lookup is by font name only, so fonts differing only in size or style share one
        // entry.
        int index = m_FontTable.IndexOfName(font.Name);
        if (index == -1)
        {
            // The offset is taken before AddFont, so it points at the end of the existing font
            // entries.
            int position = m_Header.GetSerializedSize() + m_FontTable.TotalLength;
            IniEntry item = new IniEntry(m_FontTable.FindMaxValue(), HyperlinksCollectionEditor.b("", 5), font.Name);
            AddFont(item);
            // Encoding with the exporter's CurrentEncoding keeps the inserted byte count in step
            // with the text already in the stream.
            byte[] buffer = (Exporter() as TextExport).CurrentEncoding.GetBytes(item.ToDisplayString());
            // Unlike RegisterFont, this inserts one byte before the computed offset.
            InsertBytesAt(position - 1, buffer, buffer.Length);

            index = item.Index;
        }

        // The size is doubled, so a 10.5 font gives 21.
        s = String.Format(HyperlinksCollectionEditor.b("", 5), index) + String.Format(HyperlinksCollectionEditor.b("", 5), font.Size * 2f);
        // The text is always returned through s, but it is written to the stream only when unicode
        // is true.
        if (unicode)
        {
            WriteLine(s);
        }
    }

    public String RegisterFont(Font font, Boolean unicode)
    {
        String return0 = String.Empty;
        Int32 index = m_FontTable.IndexOfName(font.Name);
        if (index != -1)
        {
            // An already registered font yields an empty string.
            return return0;
        }

        Int32 position = m_Header.GetSerializedSize() + m_FontTable.TotalLength;
        IniEntry item = new IniEntry(m_FontTable.FindMaxValue(), HyperlinksCollectionEditor.b("", 14), font.Name);
        AddFont(item);
        byte[] buffer = (Exporter() as TextExport).CurrentEncoding.GetBytes(item.ToDisplayString());
        InsertBytesAt(position, buffer, buffer.Length);

        return0 = String.Format(HyperlinksCollectionEditor.b("", 14), index);
        return return0;
    }

    public String RegisterColor(Color color, RtfColorType colorType)
    {
        Int32 index = m_ColorTable.IndexOfColor(color);
        if (index == -1)
        {
            // Including the color table's length appends the new color after every existing one.
            Int32 position = m_Header.GetSerializedSize() + m_FontTable.TotalLength + m_ColorTable.GetTotalLength();
            RgbColor item = new RgbColor(color);
            AddColor(item);
            byte[] buffer = (Exporter() as TextExport).CurrentEncoding.GetBytes(item.Description);
            InsertBytesAt(position, buffer, buffer.Length);

            // The new color is last in the table, so its index is the last index.
            index = m_ColorTable.LastIndex();
        }

        String key = String.Empty;
        switch (colorType)
        {
            case RtfColorType.Text:
                key = HyperlinksCollectionEditor.b("", 9);
                break;
            case RtfColorType.Background:
                key = HyperlinksCollectionEditor.b("", 9);
                break;
            case RtfColorType.Highlight:
                key = HyperlinksCollectionEditor.b("", 9);
                break;
            default:
                break;
        }

        // An unlisted color type leaves key empty, so the result is an empty string.
        return string.Format(key, index);
    }

    public void InsertBytesAt(Int32 nPosition, Byte[] buffer, Int32 nCount)
    {
        // Everything from nPosition to the end is held in memory and then rewritten nCount bytes
        // later. With a length of 100 and nPosition 40, 60 bytes move to offset 40 plus nCount.
        // The stream must be seekable and readable.
        Int32 remainedCount = (Int32)(Stream().Length - nPosition);
        Byte[] remainedBuffer = new Byte[remainedCount];
        Stream().Position = nPosition;
        Stream().Read(remainedBuffer, 0, remainedCount);

        Stream().Position = nPosition;
        Stream().Write(buffer, 0, nCount);
        Stream().Write(remainedBuffer, 0, remainedCount);
    }

    public override string GetAlignmentCode(ColumAlign colAlign)
    {
        switch (colAlign)
        {
            case ColumAlign.Left:
                return HyperlinksCollectionEditor.b("", 6);
            case ColumAlign.Center:
                return HyperlinksCollectionEditor.b("", 6);
            case ColumAlign.Right:
                return HyperlinksCollectionEditor.b("", 6);
            default:
                // Alignments not listed produce no code.
                return string.Empty;
        }
    }

    public HyperlinkEntry Header
    {
        get { return m_Header; }
        set
        {
            // Null and the current value are ignored, so Header never becomes null.
            if (value == null || value == m_Header)
            {
                return;
            }
            m_Header = value;
        }
    }

    #endregion helper
}
