/*
 * Finds the 'name' table by walking a font's table directory. From it, it collects name ID 4 and
 * name ID 6 strings keyed by language ID, registers them in two CultureNameTable instances and
 * wraps them in a NamePair2. Read is the only entry point: it stores the stream and runs the walk.
 * It also translates failures, so a truncated stream can be tolerated while other errors become
 * FontParsingException. ReadEncodedString picks a text encoding from the platform and encoding
 * IDs. It reads the string at its computed offset and restores the reader's position, so the
 * record loop keeps its place.
 */
using System;
using System.Collections;
using System.IO;

internal class NameTableReader : BinaryFontParser
{
    private const string ErrorMessage = "Invalid font name table.";

    private ContentSource2 m_stream;
    /// <summary>
    /// Assigned only at the very end of ReadNameTable. It holds the last completed result.
    /// </summary>
    private NamePair2 m_names;

    public NameTableReader()
    {}

    public NamePair2 Read(ContentSource2 stream)
    {
        try
        {
            m_stream = stream;
            InitializeReader();
            ReadNameTable();
        }
        catch (EndOfStreamException e)
        {
            // In tolerant mode a truncated stream is not an error. Read then returns m_names as it
            // stands: null on a first call, or the previous call's result.
            if (ParserSettings.Instance().Strictness() != ParserSettings.ParsingStrictness.Tolerant)
                throw new FontParsingException(ErrorMessage, e);
        }
        catch (FontException2)
        {
            // Rethrown unchanged so it is not wrapped a second time by the general handler below.
            throw;
        }
        catch (Exception e)
        {
            throw new FontParsingException(ErrorMessage, e);
        }
        return m_names;
    }

    private void InitializeReader()
    {
    }

    private void ReadNameTable()
    {
        using (BigEndianReader reader = new BigEndianReader(m_stream))
        {
            ActionCollection2 tables = ActionCollection2.Create();
            // The header is read from the stream's current position, not from zero.
            reader.Seek(m_stream.Position);
            // The header is one 32-bit value and four 16-bit ones. GetWidth on this record bounds
            // the directory loop below.
            tables.Primary = new MetricsRecord2(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());
            Hashtable keyPairs = new Hashtable();
            Hashtable valuePairs = new Hashtable();
            // Each directory entry is 16 bytes: a tag, a checksum, an offset and a length.
            for (int i = 0; i < tables.Primary.GetWidth(); i++)
            {
                string tag = reader.ReadAscii(4);
                reader.ReadUInt32(); //Checksum not needed here
                uint dataSectionOffset = reader.ReadUInt32();
                reader.ReadUInt32();
                // The match ignores case and surrounding spaces.
                if (tag.ToLower().Trim() == "name")
                {
                    reader.Seek((long)dataSectionOffset);
                    reader.ReadUInt16();
                    ushort keyValuePairCount = reader.ReadUInt16();
                    ushort stringOffset = reader.ReadUInt16();
                    // Each name record is six 16-bit values, read in full even when skipped, so
                    // the next record starts in the right place.
                    for (int j = 0; j < keyValuePairCount; j++)
                    {
                        ushort platformId = reader.ReadUInt16();
                        ushort encodingId = reader.ReadUInt16();
                        ushort languageId = reader.ReadUInt16();
                        ushort nameId = reader.ReadUInt16();
                        int length = reader.ReadUInt16();
                        int offset = reader.ReadUInt16();
                        // Only the first non-empty string per language ID is kept. An empty
                        // result, including one from a filtered platform, leaves that language
                        // open for a later record.
                        if (nameId == 4)
                        {
                            string keyString = ReadEncodedString(reader, dataSectionOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                            if (keyString != string.Empty && !keyPairs.ContainsKey(languageId))
                            {
                                keyPairs.Add(languageId, keyString);
                            }
                        }
                        else if (nameId == 6)
                        {
                            string valueString = ReadEncodedString(reader, dataSectionOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                            if (valueString != string.Empty && !valuePairs.ContainsKey(languageId))
                            {
                                valuePairs.Add(languageId, valueString);
                            }
                        }
                    }
                    // Stops at the first matching entry, so later directory entries are never
                    // read.
                    break;
                }
            }
            CultureNameTable fullNames = new CultureNameTable();
            CultureNameTable postScriptNames = new CultureNameTable();
            foreach (ushort key in keyPairs.Keys)
            {
                fullNames.Register((string)keyPairs[key], (CultureNameTable.LanguageID)key);
            }
            foreach (ushort key in valuePairs.Keys)
            {
                postScriptNames.Register((string)valuePairs[key], (CultureNameTable.LanguageID)key);
            }
            m_names = new NamePair2(fullNames, postScriptNames, (NamedItem)SharedServices.FontActions, new FileEntry(m_stream));
        }
    }

    private string ReadEncodedString(BigEndianReader reader, uint baseOffset, ushort platformId, ushort languageId, ushort encodingId, ushort stringOffset, int offset, int length)
    {
        string value = String.Empty;
        // A record whose platform ID differs from the configured Version value is dropped as an
        // empty string by the caller.
        if (platformId != ParserSettings.Instance().Version())
        {
            return value;
        }
        long currentPosition = reader.Position;
        // "macintosh" stays for platform 1, for any unlisted platform and for platform 2 with an
        // encoding ID above 2.
        string encoding = "macintosh";
        if (platformId == 0)
        {
            encoding = "utf-16";
        }
        else if (platformId == 1)
        {
        }
        else if (platformId == 3)
        {
            encoding = "utf-16";
        }
        else if (platformId == 2)
        {
            if (encodingId == 0)
                encoding = "us-ascii";
            else if (encodingId == 1)
                encoding = "utf-16";
            else if (encodingId == 2)
                encoding = "iso-8859-1";
        }
        // Example: table at 1000, string storage offset 200, record offset 16 gives 1216.
        reader.Seek(baseOffset + stringOffset + offset);
        value = reader.ReadEncodedString(length, encoding, true);
        // Returning to the saved position lets the loop read the next record.
        reader.Seek(currentPosition);
        return value;
    }
}
