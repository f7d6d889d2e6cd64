/*
 * Walks a font's table directory to find one table by tag and collects its string records with
 * name ID 4 and name ID 6, each keyed by language ID. The two sets become the result DocumentTree.
 * Read stores the byte source and wraps errors according to the configured strictness.
 * ReadNameString fetches each string and then restores the reader so the record loop can continue.
 */
using LanvoDex.Actions;
using System;
using System.Collections;

internal class NameTableReader : TableParserBase
{
    private IByteSource source;
    private DocumentTree result;

    public NameTableReader()
    {
    }

    public DocumentTree Read(IByteSource byteSource)
    {
        int num = 0x10;
        try
        {
            this.source = byteSource;
            this.ReadNameTable();
        }
        catch (System.IO.EndOfStreamException exception)
        {
            // Under tolerant parsing, a premature end of data is swallowed and Read returns
            // whatever result already held. That is null on a fresh reader, because result is
            // assigned only at the very end of ReadNameTable.
            if (ParserConfig.GetInstance().GetStrictness() != ParserConfig.ParsingStrictness.Tolerant)
            {
                throw new FontParseException(PdfNamedAction.b(string.Empty, num), exception);
            }
        }
        catch (FatalParseException)
        {
            // Rethrown unwrapped; without this handler, the general handler below would turn it
            // into a FontParseException.
            throw;
        }
        catch (Exception exception3)
        {
            throw new FontParseException(PdfNamedAction.b(string.Empty, num), exception3);
        }
        return this.result;
    }

    private void ReadNameTable()
    {
        int num = 0x12;
        using (ContentReader2 reader = new ContentReader2(this.source))
        {
            TableDirectory2 directory = TableDirectory2.GetInstance();
            reader.Seek(this.source.GetStartOffset());
            // Reads the directory header at the source's start offset: one 32-bit value and four
            // 16-bit values. Only the table count taken from it drives the loop.
            directory.SetHeader(new ContentHeader(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()));
            Hashtable fullNames = new Hashtable();
            Hashtable postScriptNames = new Hashtable();
            for (int i = 0; i < directory.GetHeader().GetTableCount(); i++)
            {
                // Each directory entry is a 4-byte tag and three 32-bit values, of which only the
                // middle one, the table offset, is kept.
                string tag = reader.ReadTag(4);
                reader.ReadUInt32();
                uint tableOffset = reader.ReadUInt32();
                reader.ReadUInt32();
                if (tag.ToLower().Trim() != PdfNamedAction.b(string.Empty, num))
                {
                    continue;
                }
                reader.Seek((long) tableOffset);
                reader.ReadUInt16();
                ushort count = reader.ReadUInt16();
                ushort stringOffset = reader.ReadUInt16();
                for (int j = 0; j < count; j++)
                {
                    ushort platformId = reader.ReadUInt16();
                    ushort encodingId = reader.ReadUInt16();
                    ushort languageId = reader.ReadUInt16();
                    ushort nameId = reader.ReadUInt16();
                    int length = reader.ReadUInt16();
                    int offset = reader.ReadUInt16();
                    if (nameId == 4)
                    {
                        string fullName = this.ReadNameString(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                        // The first non-empty string per language ID is kept, and records of other
                        // platforms come back empty. For example, with three name ID 4 records for
                        // language 0 (another platform, configured platform, configured platform),
                        // only the second is stored.
                        if (fullName != string.Empty && !fullNames.ContainsKey(languageId))
                        {
                            fullNames.Add(languageId, fullName);
                        }
                    }
                    else if (nameId == 6)
                    {
                        string postScriptName = this.ReadNameString(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                        if (postScriptName != string.Empty && !postScriptNames.ContainsKey(languageId))
                        {
                            postScriptNames.Add(languageId, postScriptName);
                        }
                    }
                }
            }
            LanguageStrings firstLanguage = new LanguageStrings();
            LanguageStrings secondLanguage = new LanguageStrings();
            foreach (ushort key in fullNames.Keys)
            {
                firstLanguage.Register((string) fullNames[key], (LanguageStrings.LanguageID) key);
            }
            foreach (ushort key in postScriptNames.Keys)
            {
                secondLanguage.Register((string) postScriptNames[key], (LanguageStrings.LanguageID) key);
            }
            // Full names go in first and PostScript names second, alongside a node over the same
            // byte source.
            this.result = new DocumentTree(firstLanguage, secondLanguage, FontInfoProvider.GetDefault(), new ContentNode4(this.source));
        }
    }

    private string ReadNameString(ContentReader2 reader, uint tableOffset, ushort platformId, ushort languageId, ushort encodingId, ushort stringOffset, int offset, int length)
    {
        int num = 2;
        string str = string.Empty;
        // Records from any other platform return before the reader is touched.
        if (platformId != ParserConfig.GetInstance().GetPlatformId())
        {
            return str;
        }
        long position = reader.GetPosition();
        string encodingName = PdfNamedAction.b(string.Empty, num);
        // The encoding name is chosen from the platform and encoding ID. Platform 2 with an
        // encoding ID above 2, and any unlisted platform, keep the initial value.
        switch (platformId)
        {
            case 0:
                encodingName = PdfNamedAction.b(string.Empty, num);
                break;

            case 2:
                switch (encodingId)
                {
                    case 0:
                        encodingName = PdfNamedAction.b(string.Empty, num);
                        break;

                    case 1:
                        encodingName = PdfNamedAction.b(string.Empty, num);
                        break;

                    case 2:
                        encodingName = PdfNamedAction.b(string.Empty, num);
                        break;
                }
                break;

            case 3:
                encodingName = PdfNamedAction.b(string.Empty, num);
                break;
        }
        // The string starts at the table offset plus the storage offset plus the record offset,
        // e.g. 100 + 50 + 8 = 158. Because a uint plus an int is a long in C#, the sum cannot
        // wrap.
        reader.Seek(tableOffset + stringOffset + offset);
        str = reader.ReadString(length, encodingName, true);
        // Returning to the saved position lets the caller's loop read the next 12-byte record
        // rather than string bytes.
        reader.Seek(position);
        return str;
    }
}
