/*
 * Reads a header into a FontDescriptor, then walks a table directory to the first entry whose tag
 * matches a fixed literal. From that table it collects the name records with nameId 4 and 6 into
 * two LanguageMap objects keyed by language. The entry method stores the source and calls
 * ReadNameTable, which sets the result field that the entry method returns. ReadNameRecord decodes
 * one string and then puts the reader back. Failures are wrapped in ParseException, except
 * PassThroughException and, under tolerant strictness, end of stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Diagnostics.CodeAnalysis;

class FormFieldReader : IHandler
{
    #region Variables
    SizedContentSource source;
    ActionDescriptor result;
    #endregion

    #region Constructors
    public FormFieldReader()
    {
    }
    #endregion

    #region Methods
    public ActionDescriptor __n5feceb66ffc86f38d952786c(SizedContentSource contentSource)
    {
        try
        {
            this.source = contentSource;
            this.Initialize();
            this.ReadNameTable();
        }
        catch (EndOfStreamException exception)
        {
            // Under tolerant strictness a truncated source is swallowed and the result is returned
            // as it stands, which is null if ReadNameTable never reached its last step.
            if (ParserOptions.kif().kih() != ParserOptions.ParsingStrictness.Tolerant)
            {
                throw new ParseException(spr166.b(new long[] { -2153824835044313262L, -1565616794826524501L }, -121603203, 579387976), exception);
            }
        }
        catch (PassThroughException)
        {
            // Rethrown untouched; this catch must come before the catch-all, which wraps
            // everything else.
            throw;
        }
        catch (Exception exception2)
        {
            throw new ParseException(spr166.b(new long[] { 967616077922158055L, 8245500832998337262L }, -1377517261, 896939232), exception2);
        }
        return this.result;
    }

    void Initialize()
    {
    }

    void ReadNameTable()
    {
        ByteReader reader = null;
        try
        {
            reader = new ByteReader(source);
            GraphicsState2 state = GraphicsState2.Create();
            reader.hsq(source.Length());
            state.Font(new FontDescriptor(reader.htd(), reader.htc(), reader.htc(), reader.htc(), reader.htc()));
            Hashtable hashtable = new Hashtable();
            Hashtable hashtable2 = new Hashtable();
            int tableIndex = 0;
            while (tableIndex < state.Font().tqy())
            {
                // Each entry is a 4-character tag followed by three htd values; only the second
                // one, the table offset, is kept.
                string tag = reader.hsq(4);
                reader.htd();
                uint tableOffset = reader.htd();
                reader.htd();
                // The break below ends the directory scan at the first matching tag, so later
                // entries are never read.
                if (tag.ToLower().Trim() == "table_tag")
                {
                    reader.hsq((long)tableOffset);
                    reader.htc();
                    ushort recordCount = reader.htc();
                    // Record offsets count from this string-area offset, which in turn counts from
                    // the table start.
                    ushort stringOffset = reader.htc();
                    int recordIndex = 0;
                    while (recordIndex < recordCount)
                    {
                        ushort platformId = reader.htc();
                        ushort encodingId = reader.htc();
                        ushort languageId = reader.htc();
                        ushort nameId = reader.htc();
                        ushort length = reader.htc();
                        ushort offset = reader.htc();
                        // Other nameIds are skipped, but their six fields have already been read,
                        // so the next record stays aligned.
                        if (nameId == 4)
                        {
                            string fullName = this.ReadNameRecord(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                            // The first non-empty string for each languageId is kept. Later
                            // strings for the same languageId, and empty strings from rejected
                            // platforms, are dropped.
                            if (fullName != string.Empty && !hashtable.ContainsKey(languageId))
                            {
                                hashtable.Add(languageId, fullName);
                            }
                        }
                        else if (nameId == 6)
                        {
                            string postScriptName = this.ReadNameRecord(reader, tableOffset, platformId, languageId, encodingId, stringOffset, offset, length);
                            if (postScriptName != string.Empty && !hashtable2.ContainsKey(languageId))
                            {
                                hashtable2.Add(languageId, postScriptName);
                            }
                        }
                        recordIndex++;
                    }
                    break;
                }
                tableIndex++;
            }
            LanguageMap version = new LanguageMap();
            LanguageMap version2 = new LanguageMap();
            foreach (ushort num14 in hashtable.Keys)
            {
                // Each ushort key becomes a LanguageMap.LanguageID by a plain cast; Hashtable
                // order, and so the order of Register calls, is not defined.
                version.Register((string)hashtable[num14], (LanguageMap.LanguageID)num14);
            }
            foreach (ushort num14 in hashtable2.Keys)
            {
                version2.Register((string)hashtable2[num14], (LanguageMap.LanguageID)num14);
            }
            this.result = new ActionDescriptor(version, version2, DefaultPolicy.mug(), new ActionItem(this.source));
        }
        finally
        {
            if (reader != null)
            {
                ((IDisposable)reader).Dispose();
            }
        }
    }

    string ReadNameRecord(ByteReader reader, uint tableOffset, ushort platformId, ushort languageId, ushort encodingId, ushort stringOffset, int offset, int length)
    {
        string str = string.Empty;
        // Records from any platform other than ParserOptions.kif().kig() come back empty without
        // moving the reader.
        if (platformId != ParserOptions.kif().kig())
        {
            return str;
        }
        // The position is saved so the caller's record loop resumes at the next record after the
        // jump to the string data.
        long position = reader.hsn();
        string encodingName = spr166.b(new long[] { 2753022326L, 1473193310L }, 1205419884, -2079260159);
        // Platforms 0 and 3, and platform 2 with encodingId 0 to 2, override the default encoding
        // name; every other combination keeps it.
        if (platformId == 0)
        {
            encodingName = spr166.b(new long[] { 711212542L, -1356605201L }, 1205419884, -2079260238);
        }
        else if (platformId == 3)
        {
            encodingName = spr166.b(new long[] { -2099355697L, 4093536814L }, 1205419884, -2079608143);
        }
        else if (platformId == 2)
        {
            if (encodingId == 0)
            {
                encodingName = spr166.b(new long[] { 174206238L, 1519160445L }, 1205419884, -2078218327);
            }
            else if (encodingId == 1)
            {
                encodingName = spr166.b(new long[] { 174206238L, -3369163958L }, 1205419884, -2078218359);
            }
            else if (encodingId == 2)
            {
                encodingName = spr166.b(new long[] { 174206238L, 1081529526L }, 1205419884, -2078218391);
            }
        }
        // With tableOffset 100, stringOffset 30 and offset 8, length bytes are read from position
        // 138 and decoded with the chosen encoding name.
        reader.hsq(tableOffset + stringOffset + offset);
        str = reader.hsq(length, encodingName, true);
        reader.hsq(position);
        return str;
    }
    #endregion
}
