/*
 * Loads a font table from the reader's source into the reader's document. Elements of one name
 * fill the four font names of a fresh default character format and the matching slots of
 * DefaultFontNameTable. Elements of another name each become a FontTableEntry appended to
 * FontInfoList. Any other element goes to source.ᜂ. WriteDefaultFonts drives the outer loop and
 * hands each font element to ReadFontEntry, which reads that element's children and returns the
 * finished entry. ReadFontEntry shares the KeywordTables.TokenTable202 lookup, which it builds on
 * first use.
 */
using WelriTec;

internal class FontTableReader
{

    /// <summary>
    /// The private constructor blocks instances, so the class is used only through its static
    /// methods.
    /// </summary>
    private FontTableReader()
    {
    }

    internal static void WriteDefaultFonts(VbaProjectReader reader)
    {
        spr᳦ source = reader.Source();
        Document document = reader.__n72e339a6c48df2d7f70e5ceb();
        // A new CharacterFormat replaces the previous default before reading, so every font name
        // set below lands on this fresh object.
        document.DefCharFormat = new WelriTec.Formatting.CharacterFormat(document);
        while (source.ᜃ(WelriTec.BookmarkStart.b("", 11)))
        {
            string elementName = source.ᜭ();
            // A null element name sends the source to ᜂ before the loop continues, so the outer
            // loop can move past it.
            if (elementName == null)
            {
                source.ᜂ();
                continue;
            }

            if (elementName == WelriTec.BookmarkStart.b("", 11))
            {
                // Each attribute name picks one of four slots: ASCII, far-east, non-far-east or
                // bidi. The value from ᜪ is stored both in DefaultFontNameTable, through ᜀ, ᜃ, ᜁ
                // or ᜂ, and in the matching DefCharFormat property. Any other name stores nothing.
                while (source.ᜧ())
                {
                    string attributeName = source.ᜭ();
                    if (attributeName == null)
                    {
                        // Unlike the element loop, a null attribute name calls nothing on the
                        // source before continuing.
                        continue;
                    }

                    if (attributeName == WelriTec.BookmarkStart.b("", 11))
                    {
                        WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
                        string fontName;
                        // The assignment inside the argument means ᜪ is called once, and the same
                        // string goes to both the name table and the format.
                        document.DefaultFontNameTable.ᜀ(fontName = source.ᜪ());
                        format.FontNameAscii = fontName;
                    }
                    else if (attributeName == WelriTec.BookmarkStart.b("", 11))
                    {
                        WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
                        string fontName;
                        document.DefaultFontNameTable.ᜃ(fontName = source.ᜪ());
                        format.FontNameFarEast = fontName;
                    }
                    else if (attributeName == WelriTec.BookmarkStart.b("", 11))
                    {
                        WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
                        string fontName;
                        document.DefaultFontNameTable.ᜁ(fontName = source.ᜪ());
                        format.FontNameNonFarEast = fontName;
                    }
                    else if (attributeName == WelriTec.BookmarkStart.b("", 11))
                    {
                        WelriTec.Formatting.CharacterFormat format = document.DefCharFormat;
                        string fontName;
                        document.DefaultFontNameTable.ᜂ(fontName = source.ᜪ());
                        format.FontNameBidi = fontName;
                    }
                }
            }
            else if (elementName == WelriTec.BookmarkStart.b("", 11))
            {
                // Entries are appended in the order their elements appear in the source.
                document.FontInfoList.ᜀ(ReadFontEntry(source, document));
            }
            else
            {
                // An element matching neither name goes to ᜂ, the same as a null name.
                source.ᜂ();
            }
        }
    }

    /// <summary>
    /// Builds one FontTableEntry, passing its constructor the result of source.ᜀ, which gets an
    /// empty string as its second argument. It then loops over child elements, turning each name
    /// into a key from 0 to 6 through TokenTable202 and storing the decoded value in the entry.
    /// </summary>
    private static FontTableEntry ReadFontEntry(spr᳦ source, Document document)
    {
        FontTableEntry entry = new FontTableEntry(document, source.ᜀ(WelriTec.BookmarkStart.b("", 7), ""));
        string elementName;
        int key;
        string attributeName;
        while (source.ᜃ(WelriTec.BookmarkStart.b("", 7)))
        {
            if ((elementName = source.ᜭ()) == null)
            {
                source.ᜂ();
                continue;
            }

            // The table is built on the first call and kept in KeywordTables for later calls.
            // Dictionary.Add throws ArgumentException if two of the seven names are equal.
            if (KeywordTables.TokenTable202 == null)
            {
                var table = new System.Collections.Generic.Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("", 7), 0);
                table.Add(WelriTec.BookmarkStart.b("", 7), 1);
                table.Add(WelriTec.BookmarkStart.b("", 7), 2);
                table.Add(WelriTec.BookmarkStart.b("", 7), 3);
                table.Add(WelriTec.BookmarkStart.b("", 7), 4);
                table.Add(WelriTec.BookmarkStart.b("", 7), 5);
                table.Add(WelriTec.BookmarkStart.b("", 7), 6);
                KeywordTables.TokenTable202 = table;
            }

            // A name not found in the table goes to ᜂ, the same as a null name.
            if (!KeywordTables.TokenTable202.TryGetValue(elementName, out key))
            {
                source.ᜂ();
                continue;
            }

            switch (key)
            {
                case 0:
                    entry.ᜀ(source.dyu());
                    break;
                case 1:
                    // Key 1 first allocates a 10-byte array. Then sprᩪ.ᜁ writes the value read by
                    // dyu into the array returned by entry.ᜋ, starting at offset 0.
                    entry.ᜀ(new byte[10]);
                    sprᩪ.ᜁ(source.dyu(), entry.ᜋ(), 0);
                    break;
                case 2:
                    entry.ᜂ(sprᩪ.ᜆ(source.dyu()));
                    break;
                case 3:
                    entry.ᜀ(BorderStyleConverter.ᜄ(source.dyu()));
                    break;
                case 4:
                    // Key 4 stores the negation of source.ᜉ, so a true result from ᜉ gives false.
                    entry.ᜀ(!source.ᜉ());
                    break;
                case 5:
                    entry.ᜀ(BinaryConverter.ᜎ(source.dyu()));
                    break;
                case 6:
                    // Key 6 allocates 24 zero-filled bytes as six 4-byte slots. Each recognized
                    // attribute writes at offset 0, 4, 8, 12, 16 or 20 of the array from entry.ᜆ;
                    // for example, the third branch starts at byte 8. Slots with no matching
                    // attribute stay zero.
                    entry.ᜁ(new byte[24]);
                    while (source.ᜧ())
                    {
                        if ((attributeName = source.ᜭ()) == null)
                        {
                            continue;
                        }

                        if (attributeName == WelriTec.BookmarkStart.b("", 7))
                        {
                            sprᩪ.ᜀ(source.ᜪ(), entry.ᜆ(), 0);
                        }
                        else if (attributeName == WelriTec.BookmarkStart.b("", 7))
                        {
                            sprᩪ.ᜀ(source.ᜪ(), entry.ᜆ(), 4);
                        }
                        else if (attributeName == WelriTec.BookmarkStart.b("", 7))
                        {
                            sprᩪ.ᜀ(source.ᜪ(), entry.ᜆ(), 8);
                        }
                        else if (attributeName == WelriTec.BookmarkStart.b("", 7))
                        {
                            sprᩪ.ᜀ(source.ᜪ(), entry.ᜆ(), 12);
                        }
                        else if (attributeName == WelriTec.BookmarkStart.b("", 7))
                        {
                            sprᩪ.ᜀ(source.ᜪ(), entry.ᜆ(), 16);
                        }
                        else if (attributeName == WelriTec.BookmarkStart.b("", 7))
                        {
                            sprᩪ.ᜀ(source.ᜪ(), entry.ᜆ(), 20);
                        }
                    }

                    break;
                default:
                    source.ᜂ();
                    break;
            }
        }

        return entry;
    }
}
