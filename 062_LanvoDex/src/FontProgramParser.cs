/*
 * Reads a TrueType font's table directory to find one table, whose layout is read as a naming
 * table. It collects full names (name ID 4) and PostScript names (name ID 6) per language ID into
 * two CultureNameTable objects and wraps them in a FontNameInfo. Lookup stores the source, runs
 * ReadNameTable and turns failures into FontParseException. ReadName decodes single strings only
 * for the platform chosen in ParserOptions and restores the reader position so the record loop can
 * continue. ReadNameTable sets the result field as its last step, and Lookup returns that field.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class FontProgramParser : ICodeLookup
{
    private FontSource source;
    private FontNameInfo result;

    public FontProgramParser()
    {
    }

    public FontNameInfo Lookup(FontSource source)
    {
        int key = 1;
        try
        {
            this.source = source;
            ReadNameTable();
        }
        catch (EndOfStreamException ex)
        {
            // In tolerant mode a truncated stream is swallowed and Lookup returns whatever result
            // holds, because ReadNameTable assigns it only after reading finishes.
            if (ParserOptions.GetCurrent().GetStrictness() != ParserOptions.ParsingStrictness.Tolerant)
            {
                throw new FontParseException(PdfNamedAction.DecryptString("", key), ex);
            }
        }
        catch (ParseAbortException)
        {
            // Abort signals pass through unwrapped, and this clause must stay before the general
            // Exception clause to do so.
            throw;
        }
        catch (Exception ex)
        {
            throw new FontParseException(PdfNamedAction.DecryptString("", key), ex);
        }
        return result;
    }

    private void ReadNameTable()
    {
        int key = 0;
        using (BigEndianReader reader = new BigEndianReader(source))
        {
            TrueTypeFont font = TrueTypeFont.Create();
            reader.Seek(source.Length);
            // The header fields are read in offset-table order: a 32-bit version, then the table
            // count and three further 16-bit fields.
            font.Header = new HeaderRecord(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());
            Hashtable fullNames = new Hashtable();
            Hashtable postScriptNames = new Hashtable();
            for (int tableIndex = 0; tableIndex < font.Header.TableCount; tableIndex++)
            {
                // Each directory entry is 16 bytes: tag, checksum (skipped), offset and length
                // (skipped).
                string tag = reader.ReadAscii(4);
                reader.ReadUInt32();
                uint tableOffset = reader.ReadUInt32();
                reader.ReadUInt32();
                if (tag.ToLower().Trim() == PdfNamedAction.DecryptString("", key))
                {
                    reader.Seek(tableOffset);
                    // Skips the format field. The next two fields are the record count and the
                    // offset from the table start to string storage.
                    reader.ReadUInt16();
                    ushort recordCount = reader.ReadUInt16();
                    ushort stringOffset = reader.ReadUInt16();
                    for (int recordIndex = 0; recordIndex < recordCount; recordIndex++)
                    {
                        ushort platformId = reader.ReadUInt16();
                        ushort encodingId = reader.ReadUInt16();
                        ushort languageId = reader.ReadUInt16();
                        ushort nameId = reader.ReadUInt16();
                        int length = reader.ReadUInt16();
                        int offset = reader.ReadUInt16();
                        // Only the first non-empty name per language ID is kept for each kind, and
                        // later duplicates are ignored.
                        if (nameId == 4)
                        {
                            string fullName = ReadName(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                            if (fullName != string.Empty && !fullNames.ContainsKey(languageId))
                            {
                                fullNames.Add(languageId, fullName);
                            }
                        }
                        else if (nameId == 6)
                        {
                            string postScriptName = ReadName(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                            if (postScriptName != string.Empty && !postScriptNames.ContainsKey(languageId))
                            {
                                postScriptNames.Add(languageId, postScriptName);
                            }
                        }
                    }
                    // Stops scanning the directory because the reader now points inside the naming
                    // table, not at the next directory entry.
                    break;
                }
            }
            CultureNameTable fullNameTable = new CultureNameTable();
            CultureNameTable postScriptNameTable = new CultureNameTable();
            foreach (ushort languageId in fullNames.Keys)
            {
                fullNameTable.Register((string)fullNames[languageId], (CultureNameTable.LanguageID)languageId);
            }
            foreach (ushort languageId in postScriptNames.Keys)
            {
                postScriptNameTable.Register((string)postScriptNames[languageId], (CultureNameTable.LanguageID)languageId);
            }
            result = new FontNameInfo(fullNameTable, postScriptNameTable, (FontContext)SharedRegistry.Context, new ResourceFile(source));
        }
    }

    /// <summary>
    /// Returns empty for records whose platform differs from the configured one, so the caller
    /// drops them. Strings live at tableOffset + stringOffset + offset, for example 1000 + 54 + 10
    /// = 1064. Afterwards the reader is sought back so the next 12-byte record reads correctly.
    /// </summary>
    private string ReadName(BigEndianReader reader, uint tableOffset, ushort platformId, ushort languageId, ushort encodingId, ushort stringOffset, int offset, int length)
    {
        int key = 14;
        string name = string.Empty;
        if (platformId != ParserOptions.GetCurrent().GetPlatformId())
        {
            return name;
        }
        long position = reader.Position;
        string encoding = PdfNamedAction.DecryptString("", key);
        if (platformId == 0)
        {
            encoding = PdfNamedAction.DecryptString("", key);
        }
        else if (platformId == 1)
        {
        }
        else if (platformId == 3)
        {
            encoding = PdfNamedAction.DecryptString("", key);
        }
        else if (platformId == 2)
        {
            if (encodingId == 0)
            {
                encoding = PdfNamedAction.DecryptString("", key);
            }
            else if (encodingId == 1)
            {
                encoding = PdfNamedAction.DecryptString("", key);
            }
            else if (encodingId == 2)
            {
                encoding = PdfNamedAction.DecryptString("", key);
            }
        }
        reader.Seek(tableOffset + stringOffset + offset);
        name = reader.ReadEncodedStringTolerant(length, encoding, true);
        reader.Seek(position);
        return name;
    }
}
