/*
 * Builds a TrueType font object from a font source. It picks one file from the source, reads that
 * file's table directory, and creates a table object for each recognised tag. It then loads the
 * tables in a fixed order and copies name entries into the result. Convert opens and disposes its
 * own reader over the file's Source, while ConvertWithOptions reads from a caller-supplied reader
 * and leaves it open. Both store their progress in the instance fields fontSource, sourceFile and
 * font, so one instance should run one conversion at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;

using LanvoDex.Actions;

/// <summary>
/// Reads a TrueType font from a font source.
/// </summary>
internal class TrueTypeFontConverter : IConverter2
{
    /// <summary>
    /// This map is static, so it is shared by all instances. It is filled on the first directory
    /// entry of the first font read and reused afterwards. It maps a lower-cased, trimmed tag to
    /// the case number used in the switch below.
    /// </summary>
    private static Dictionary<string, int> tableIndexByTag;

    private SourceFile sourceFile;
    private FontSource fontSource;
    private TrueTypeFont font;

    public TrueTypeFontConverter()
    {
    }

    public Brush2 Convert(FontSource source)
    {
        try
        {
            fontSource = source;
            SelectSourceFile();
            ReadFontFile();
        }
        catch (EndOfStreamException ex)
        {
            if (EncodingFactory.GetInstance().GetParsingStrictness() != EncodingFactory.ParsingStrictness.Tolerant)
            {
                throw new FontReadException(PdfNamedAction.DecodeString("", 19), ex);
            }
        }
        catch (CmapException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new FontReadException(PdfNamedAction.DecodeString("", 19), ex);
        }
        return font;
    }

    /// <summary>
    /// Same flow as Convert, but reads from the given reader, so the caller controls where that
    /// reader starts and whether it is disposed.
    /// </summary>
    public Brush2 ConvertWithOptions(FontSource source, FontDataReader reader)
    {
        try
        {
            fontSource = source;
            SelectSourceFile();
            ReadFrom(reader);
        }
        catch (EndOfStreamException ex)
        {
            if (EncodingFactory.GetInstance().GetParsingStrictness() != EncodingFactory.ParsingStrictness.Tolerant)
            {
                throw new FontReadException(PdfNamedAction.DecodeString("", 0), ex);
            }
        }
        catch (CmapException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new FontReadException(PdfNamedAction.DecodeString("", 0), ex);
        }
        return font;
    }

    private void SelectSourceFile()
    {
        // A null source is rejected before any file is inspected.
        if (fontSource == null)
        {
            throw new InvalidFontException(PdfNamedAction.DecodeString("", 15));
        }

        // A source holding exactly one file with a null extension uses that file as is. Otherwise
        // the files are scanned for an extension matching any of the three extensions from the
        // current context.
        if (fontSource.GetFiles().Length == 1 && fontSource.GetFiles()[0].Extension == null)
        {
            sourceFile = fontSource.GetFiles()[0];
        }
        else
        {
            // The scan runs from the last file to the first and keeps overwriting sourceFile, so
            // the lowest-indexed match wins. With matching files at indexes 1 and 3, index 1 is
            // chosen.
            for (int i = fontSource.GetFiles().Length - 1; i >= 0; i--)
            {
                if (fontSource.GetFiles()[i].Extension == Context2.GetCurrent().GetThirdExtension()
                    || fontSource.GetFiles()[i].Extension == Context2.GetCurrent().GetFirstExtension()
                    || fontSource.GetFiles()[i].Extension == Context2.GetCurrent().GetSecondExtension())
                {
                    sourceFile = fontSource.GetFiles()[i];
                }
            }
        }

        // The field is not cleared at the start, so this check only fails when no match has ever
        // been stored on this instance.
        if (sourceFile == null)
        {
            throw new CmapFormatException(PdfNamedAction.DecodeString("", 15));
        }
    }

    private void ReadFontFile()
    {
        // The using block disposes the reader once reading finishes or throws.
        using (FontDataReader reader = new FontDataReader(sourceFile.Source))
        {
            ReadFont(reader);
        }
    }

    private void ReadFrom(FontDataReader reader)
    {
        ReadFont(reader);
    }

    private void ReadFont(FontDataReader reader)
    {
        FontFile file = FontFile.Create();
        TableRecord record = new TableRecord(sourceFile, file);
        // Reading starts at the position given by the selected file's Length. It reads one 32-bit
        // value and four 16-bit values, the same layout as the TrueType offset table header.
        reader.Seek(sourceFile.Length);
        file.SetHeader(new RecordHeader(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()));

        for (int i = 0; i < file.GetHeader().GetTableCount(); i++)
        {
            // Each directory entry is a 4-character tag followed by checksum, offset and length,
            // which is 16 bytes in total.
            string tag = reader.ReadString(4);
            uint checksum = reader.ReadUInt32();
            uint offset = reader.ReadUInt32();
            uint length = reader.ReadUInt32();

            // Lower-casing and trimming removes case differences and padding spaces from the tag
            // before lookup.
            string key = tag.ToLower().Trim();
            if (tableIndexByTag == null)
            {
                Dictionary<string, int> indexByTag = new Dictionary<string, int>(15);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 0);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 1);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 2);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 3);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 4);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 5);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 6);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 7);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 8);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 9);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 10);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 11);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 12);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 13);
                indexByTag.Add(PdfNamedAction.DecodeString("", 15), 14);
                tableIndexByTag = indexByTag;
            }

            int index;
            // An unrecognised tag is skipped, but its 16 bytes have already been read, so the next
            // iteration stays aligned on the next entry.
            if (!tableIndexByTag.TryGetValue(key, out index))
            {
                continue;
            }

            // Only checksum, offset and length are recorded here. Each table's contents are loaded
            // later through ReadTable.
            switch (index)
            {
                case 0:
                    file.AddTable(new NameTable2(record, checksum, offset, length));
                    break;
                case 1:
                    file.AddTable(new HdmxTable(record, checksum, offset, length));
                    break;
                case 2:
                    file.AddTable(new CvtTable(record, checksum, offset, length));
                    break;
                case 3:
                    file.AddTable(new HeadTable(record, checksum, offset, length));
                    break;
                case 4:
                    file.AddTable(new LocaTable(record, checksum, offset, length));
                    break;
                case 5:
                    file.AddTable(new PrepTable(record, checksum, offset, length));
                    break;
                case 6:
                    file.AddTable(new HheaTable(record, checksum, offset, length));
                    break;
                case 7:
                    file.AddTable(new HorizontalMetricsTable(record, checksum, offset, length));
                    break;
                case 8:
                    file.AddTable(new PostTable2(record, checksum, offset, length));
                    break;
                case 9:
                    file.AddTable(new KernTable(record, checksum, offset, length));
                    break;
                case 10:
                    file.AddTable(new Os2Table2(record, checksum, offset, length));
                    break;
                case 11:
                    file.AddTable(new MaxpTable(record, checksum, offset, length));
                    break;
                case 12:
                    file.AddTable(new GlyfTable(record, checksum, offset, length));
                    break;
                case 13:
                    file.AddTable(new PrepTableData(record, checksum, offset, length));
                    break;
                case 14:
                    file.AddTable(new HmtxTable(record, checksum, offset, length));
                    break;
            }
        }

        // The order matters: head and maxp are loaded before loca, because LocaTable.ReadOffsets
        // asks them for the index format and glyph count. The calls without a flag treat the table
        // as required, and passing false makes it optional.
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetHeadTable(), reader);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetNameTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetMaxpTable(), reader);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetOs2Table(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetPostTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetHheaTable(), reader);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetHmtxTable(), reader);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetCvtTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetFpgmTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetPrepTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetLocaTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetGlyfTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetKernTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetHdmxTable(), reader, false);
        ReadTable(PdfNamedAction.DecodeString("", 15), file.GetGaspTable(), reader, false);

        // Name fields are copied only when the font file has a name table. Otherwise they keep
        // whatever TrueTypeFont sets by default.
        font = new TrueTypeFont(fontSource, file);
        if (font.GetFontFile().GetNameTable() != null)
        {
            font.SetFullName(font.GetFontFile().GetNameTable().GetName(NameTable2.NameID.FullName));
            font.SetFullNames(font.GetFontFile().GetNameTable().GetNames(NameTable2.NameID.FullName));
            font.SetNameEntry(font.GetFontFile().GetNameTable().GetNames(NameTable2.NameID.PostScriptName));
            font.SetFamilyName(font.GetFontFile().GetNameTable().GetName(NameTable2.NameID.FamilyName));
            font.SetNameEntry(font.GetFontFile().GetNameTable().GetName(NameTable2.NameID.SubfamilyName));
        }
    }

    /// <summary>
    /// The three-argument overload treats the table as required.
    /// </summary>
    private void ReadTable(string tableName, FontTable2 table, FontDataReader reader)
    {
        ReadTable(tableName, table, reader, true);
    }

    private void ReadTable(string tableName, FontTable2 table, FontDataReader reader, bool required)
    {
        // A table is loaded only when it exists and its offset lies before the end of the reader's
        // data. An offset at or past the end is handled like a missing table.
        if (table != null && table.GetOffset() < reader.GetLength())
        {
            try
            {
                // The position is saved and restored around loading, so that each later call
                // starts from the same reader position.
                long position = reader.GetPosition();
                table.WriteTable(reader);
                reader.Seek(position);
            }
            catch (EndOfStreamException ex)
            {
                if (EncodingFactory.GetInstance().GetParsingStrictness() != EncodingFactory.ParsingStrictness.Tolerant)
                {
                    throw new FontReadException(PdfNamedAction.DecodeString("", 11), ex);
                }
            }
            catch (Exception ex)
            {
                throw new FontFormatException(string.Format(PdfNamedAction.DecodeString("", 11), tableName), ex);
            }
        }
        else if (required)
        {
            // A required table that is missing or out of range raises the same formatted error in
            // both branches.
            if (table != null)
            {
                throw new FontFormatException(string.Format(PdfNamedAction.DecodeString("", 11), tableName));
            }
            throw new FontFormatException(string.Format(PdfNamedAction.DecodeString("", 11), tableName));
        }
    }
}
