/*
 * Pulls a font's full names and PostScript names out of its naming table and wraps them in a
 * FileSource. Read stores the stream source and calls ReadNameTable, which walks the table
 * directory to one matching table and reads its name records. For each full-name or
 * PostScript-name record it calls ReadString, which jumps to the string, decodes it and then
 * restores the record position. The strings are grouped by language ID and registered into two
 * StringTables, and the FileSource is built only after all of this reading succeeds.
 */
using System;
using System.Collections;
using System.IO;

internal class ResourceReader : BaseReader
{
    private PdfStreamSource source;

    private FileSource fileSource;

    public ResourceReader()
    {
    }

    public FileSource Read(PdfStreamSource streamSource)
    {
        int num = 16;
        try
        {
            source = streamSource;
            Initialize();
            ReadNameTable();
        }
        catch (EndOfStreamException q)
        {
            // When strictness is Tolerant, a truncated stream is not treated as an error. Read
            // then returns whatever fileSource already holds, which is unset on a first call
            // because it is assigned only at the end of ReadNameTable.
            if (ParserConfig.lad().laf() != ParserConfig.ParsingStrictness.Tolerant)
            {
                throw new ParseFailureException(LanvoDex.Actions.PdfNamedAction.b("\u001fG\u001dR>\u007f\"J\")S/v:^3h", num), q);
            }
        }
        catch (SpecialParseException)
        {
            // This exception is rethrown with its own type. Its catch has to stay ahead of the
            // general Exception catch, or it would be wrapped like every other failure.
            throw;
        }
        catch (Exception q2)
        {
            throw new ParseFailureException(LanvoDex.Actions.PdfNamedAction.b("\u001fG\u001dR>v6^1v:\\:`?J?R6\\.8", num), q2);
        }
        return fileSource;
    }

    private void Initialize()
    {
    }

    private void ReadNameTable()
    {
        int key = 7;
        using (ByteReader reader = new ByteReader(source))
        {
            FontDirectory directory = FontDirectory.asel();
            reader.ies(source.vsw());
            directory.asel(new ReaderHeader(reader.iff(), reader.ife(), reader.ife(), reader.ife(), reader.ife()));
            Hashtable fullNames = new Hashtable();
            Hashtable postScriptNames = new Hashtable();
            // Each directory entry is read as a 4-character tag and three values, and only the
            // second value is kept as the table offset. The loop breaks after the first matching
            // tag, so any later tables with that tag are ignored.
            for (int tableIndex = 0; tableIndex < directory.asem().vro(); tableIndex++)
            {
                string tag = reader.ies(4);
                reader.iff();
                uint tableOffset = reader.iff();
                reader.iff();
                if (tag.ToLower().Trim() != LanvoDex.Actions.PdfNamedAction.b("", key))
                {
                    continue;
                }
                // Jumps to the table, skips its first value, and reads the record count and the
                // table-relative offset where the string data starts.
                reader.ies((long)tableOffset);
                reader.ife();
                ushort count = reader.ife();
                ushort stringOffset = reader.ife();
                for (int recordIndex = 0; recordIndex < count; recordIndex++)
                {
                    ushort platformId = reader.ife();
                    ushort encodingId = reader.ife();
                    ushort languageId = reader.ife();
                    ushort nameId = reader.ife();
                    ushort length = reader.ife();
                    ushort offset = reader.ife();
                    // In the standard naming table, name ID 4 is the full font name and ID 6 is
                    // the PostScript name. Only the first non-empty string for each language ID is
                    // kept, and records rejected by ReadString come back empty and are dropped.
                    if (nameId == 4)
                    {
                        string fullName = ReadString(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                        if (fullName != string.Empty && !fullNames.ContainsKey(languageId))
                        {
                            fullNames.Add(languageId, fullName);
                        }
                    }
                    else if (nameId == 6)
                    {
                        string postScriptName = ReadString(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                        if (postScriptName != string.Empty && !postScriptNames.ContainsKey(languageId))
                        {
                            postScriptNames.Add(languageId, postScriptName);
                        }
                    }
                }
                break;
            }
            StringTable fullNameTable = new StringTable();
            StringTable postScriptNameTable = new StringTable();
            // The Hashtable keys are boxed ushort values that are cast to the language enum, and
            // their order is not defined, so registration order can vary.
            foreach (ushort languageId in fullNames.Keys)
            {
                fullNameTable.Register((string)fullNames[languageId], (StringTable.LanguageID)languageId);
            }
            foreach (ushort languageId in postScriptNames.Keys)
            {
                postScriptNameTable.Register((string)postScriptNames[languageId], (StringTable.LanguageID)languageId);
            }
            fileSource = new FileSource(fullNameTable, postScriptNameTable, (EncodingSource)Defaults.npb(), new ImageStream(source));
        }
    }

    private string ReadString(ByteReader reader, uint tableOffset, ushort platformId, ushort languageId, ushort encodingId, ushort stringOffset, int offset, int length)
    {
        int key = 16;
        // Only records whose platform matches the configured one are decoded; all others give an
        // empty string.
        if (platformId != ParserConfig.lad().lae())
        {
            return string.Empty;
        }
        long position = reader.iep();
        string encodingName = LanvoDex.Actions.PdfNamedAction.b("", key);
        switch (platformId)
        {
            case 0:
                encodingName = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            case 3:
                encodingName = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            case 2:
                switch (encodingId)
                {
                    case 0:
                        encodingName = LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                    case 1:
                        encodingName = LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                    case 2:
                        encodingName = LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                }
                break;
        }
        // The absolute string position is tableOffset + stringOffset + offset, for example 1000 +
        // 54 + 12 = 1066. The saved position is restored afterwards so the caller's record loop
        // carries on at the next record.
        reader.ies(tableOffset + stringOffset + offset);
        string result = reader.ies(length, encodingName, true);
        reader.ies(position);
        return result;
    }
}
