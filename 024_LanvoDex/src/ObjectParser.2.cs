/*
 * Finds the first matching entry in a font's table directory and collects the full names (name ID
 * 4) and PostScript names (name ID 6) from its name records, keyed by language ID. Parse stores
 * the stream and calls ReadNameTable, which reads each string through ReadNameString. It then
 * packs the names, the factory's default item and the stream into the FieldDescriptor that Parse
 * returns.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Reads the localized full names and PostScript names from a font's naming table.
/// </summary>
internal class ObjectParser : ParserBase
{
    private ByteReader mStream;
    private FieldDescriptor mCffFont;

    public ObjectParser()
    {
    }

    /// <summary>
    /// Under Tolerant strictness, an end-of-stream error returns whatever mCffFont holds, which
    /// stays null until a read completes. Otherwise that error is wrapped in ParseException3, as is
    /// any other exception except PassThroughException, which passes through unchanged.
    /// </summary>
    public FieldDescriptor Parse(ByteReader stream)
    {
        try
        {
            mStream = stream;
            InitializeDecode();

            ReadNameTable();

            return mCffFont;
        }
        catch (EndOfStreamException e)
        {
            if (FontEncodingRegistry.Current.Strictness != FontEncodingRegistry.ParsingStrictness.Tolerant)
            {
                throw new ParseException3("", e);
            }
        }
        catch (PassThroughException)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new ParseException3("", e);
        }

        return mCffFont;
    }

    private void InitializeDecode()
    {
    }

    private void ReadNameTable()
    {
        using (BinaryStream data = new BinaryStream(mStream))
        {
            FontFile3 font = FontFile3.Create();

            //
            // decoding the offset table
            //
            data.Seek(mStream.Position);
            // The offset table is one 32-bit value and four 16-bit values, and its NumTables
            // bounds the directory loop.
            font.OffsetTable = new TableRecord2(data.GetUint32(), data.GetUint16(),
                data.GetUint16(), data.GetUint16(), data.GetUint16());

            Hashtable fullNames = new Hashtable();
            Hashtable postScriptNames = new Hashtable();

            for (int i = 0; i < font.OffsetTable.NumTables; ++i)
            {
                // Each directory entry is a tag and three 32-bit values; only the middle one, the
                // table offset, is kept.
                string tag = data.GetTag(4);
                data.GetUint32();
                uint tableOffset = data.GetUint32();
                data.GetUint32();

                if (tag.ToLower().Trim() != "")
                    continue;

                //
                // decoding the name records
                //
                data.Seek((long)tableOffset);
                // The header's first 16-bit value is skipped; stringOffset is relative to
                // tableOffset.
                data.GetUint16();
                ushort count = data.GetUint16();
                ushort stringOffset = data.GetUint16();

                for (int j = 0; j < count; ++j)
                {
                    // Each record is six 16-bit values, and ReadNameString restores the position,
                    // so the next pass starts at the next record.
                    ushort platformId = data.GetUint16();
                    ushort encodingId = data.GetUint16();
                    ushort languageId = data.GetUint16();
                    ushort nameId = data.GetUint16();
                    int length = data.GetUint16();
                    int offset = data.GetUint16();

                    if (nameId == 4)
                    {
                        string fullName = ReadNameString(data, tableOffset, platformId, languageId,
                            encodingId, stringOffset, offset, length);

                        // Keeps the first non-empty string for each language; other platforms
                        // return empty.
                        if (fullName != string.Empty && !fullNames.ContainsKey(languageId))
                            fullNames.Add(languageId, fullName);
                    }
                    else if (nameId == 6)
                    {
                        string postScriptName = ReadNameString(data, tableOffset, platformId, languageId,
                            encodingId, stringOffset, offset, length);

                        if (postScriptName != string.Empty && !postScriptNames.ContainsKey(languageId))
                            postScriptNames.Add(languageId, postScriptName);
                    }
                }

                // The stream now sits inside the name table, so going on would read a directory
                // tag from table data.
                break;
            }

            LocaleNames fullNameLocales = new LocaleNames();
            LocaleNames postScriptLocales = new LocaleNames();

            foreach (ushort language in fullNames.Keys)
                fullNameLocales.Register((string)fullNames[language], (LocaleNames.LanguageID)language);

            foreach (ushort language in postScriptNames.Keys)
                postScriptLocales.Register((string)postScriptNames[language], (LocaleNames.LanguageID)language);

            mCffFont = new FieldDescriptor(fullNameLocales, postScriptLocales,
                (KeyedItem)FontFactory4.GetDefault(), new ChildElement2(mStream));
        }
    }

    private string ReadNameString(BinaryStream data, uint tableOffset, ushort platformId, ushort languageId,
        ushort encodingId, ushort stringOffset, int offset, int length)
    {
        string result = string.Empty;

        // Records for any other platform give an empty string, which the caller drops.
        if (platformId != FontEncodingRegistry.Current.PlatformId)
            return result;

        long position = data.Position;
        string encoding = "";

        if (platformId == 0)
        {
            encoding = "";
        }
        else if (platformId == 1)
        {
        }
        else if (platformId == 3)
        {
            encoding = "";
        }
        else if (platformId == 2)
        {
            if (encodingId == 0)
                encoding = "";
            else if (encodingId == 1)
                encoding = "";
            else if (encodingId == 2)
                encoding = "";
        }

        // The text sits at tableOffset + stringOffset + offset; for example, 1000 + 54 + 20 reads
        // length bytes at 1074.
        data.Seek(tableOffset + stringOffset + offset);
        result = data.GetString(length, encoding, true);
        data.Seek(position);

        return result;
    }
}
