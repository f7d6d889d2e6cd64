/*
 * Reads a font section through a DocFieldReader and loads it into a Document. ReadFonts walks the
 * top-level elements: default font names go into both doc.DefaultFontNameTable and a freshly
 * created doc.DefCharFormat, and each font entry goes to ReadFontInfo, whose result is added to
 * doc.FontInfoList. ReadFontInfo builds a FontInfo from one entry, dispatching each child by name
 * through a seven-entry lookup table cached in LookupTables.ahze. It decodes text values as hex,
 * flags or converter output. Names that match nothing are passed to the reader's jgl() and
 * skipped.
 */
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Font table reader.
/// </summary>
internal class FontInfoImporter 
{
    #region Constructors

    /// <summary>
    /// The private constructor keeps the class from being instantiated, since both methods are
    /// static.
    /// </summary>
    private FontInfoImporter()
    {
    }

    #endregion Constructors

    #region Methods

    internal static void ReadFonts(VbaStorageReader reader)
    {
        DocFieldReader rdr = reader.jix();
        Document doc = reader.jiy();

        // DefCharFormat is replaced before any element is read, so the default font names below
        // land on a new format rather than on whatever the document held.
        doc.DefCharFormat = new WelriTec.Formatting.CharacterFormat(doc);
        
        while (rdr.jgl(WelriTec.BookmarkStart.b("", 14)))
        {
            string name = rdr.jgd();
            if (name == WelriTec.BookmarkStart.b("", 14))
            {
                // Each matched child writes the same text to two places: a DefaultFontNameTable
                // slot through its own method, and the matching script-specific name on
                // DefCharFormat. Children matching none of the four branches get no explicit read
                // here.
                while (rdr.jgo())
                {
                    string childName = rdr.jgd();
                    string fontName;
                    if (childName == WelriTec.BookmarkStart.b("", 14))
                    {
                        fontName = rdr.jgf();
                        doc.DefaultFontNameTable.loh(fontName);
                        doc.DefCharFormat.FontNameAscii = fontName;
                    }
                    else if (childName == WelriTec.BookmarkStart.b("", 14))
                    {
                        fontName = rdr.jgf();
                        doc.DefaultFontNameTable.loi(fontName);
                        doc.DefCharFormat.FontNameFarEast = fontName;
                    }
                    else if (childName == WelriTec.BookmarkStart.b("", 14))
                    {
                        fontName = rdr.jgf();
                        doc.DefaultFontNameTable.log(fontName);
                        doc.DefCharFormat.FontNameNonFarEast = fontName;
                    }
                    else if (childName == WelriTec.BookmarkStart.b("", 14))
                    {
                        fontName = rdr.jgf();
                        doc.DefaultFontNameTable.loj(fontName);
                        doc.DefCharFormat.FontNameBidi = fontName;
                    }
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 14))
            {
                doc.FontInfoList.adsm(ReadFontInfo(rdr, doc));
            }
            else
            {
                // Elements of any other name are handed to jgl() with no argument instead of being
                // read.
                rdr.jgl();
            }
        }
    }

    private static FontInfo ReadFontInfo(DocFieldReader reader, Document doc)
    {
        // The FontInfo gets its initial text from reader.jge, called with an empty string as its
        // second argument.
        FontInfo font = new FontInfo(doc, reader.jge(WelriTec.BookmarkStart.b("", 19), ""));
        while (reader.jgl(WelriTec.BookmarkStart.b("", 19)))
        {
            string name = reader.jgd();
            int index;
            if (name == null)
            {
                reader.jgl();
                continue;
            }
            // The name-to-index table is built on first use and kept in the static
            // LookupTables.ahze, so later calls reuse it. The switch below relies on its values
            // running from 0 to 6.
            if (LookupTables.ahze == null)
            {
                Dictionary<string, int> type = new Dictionary<string, int>(7);
                type.Add(WelriTec.BookmarkStart.b("", 19), 0);
                type.Add(WelriTec.BookmarkStart.b("", 19), 1);
                type.Add(WelriTec.BookmarkStart.b("", 19), 2);
                type.Add(WelriTec.BookmarkStart.b("", 19), 3);
                type.Add(WelriTec.BookmarkStart.b("", 19), 4);
                type.Add(WelriTec.BookmarkStart.b("", 19), 5);
                type.Add(WelriTec.BookmarkStart.b("", 19), 6);
                LookupTables.ahze = type;
            }
            // A null or unknown name is passed to jgl() and the loop moves on, so unexpected
            // content does not stop the font read.
            if (!LookupTables.ahze.TryGetValue(name, out index))
            {
                reader.jgl();
                continue;
            }
            switch (index)
            {
                case 0:
                    font.jaw(reader.ReadValueText());
                    break;
                case 1:
                    // A 10-byte buffer is set first, and the hex text is then decoded into the
                    // array that font.jax() returns, starting at offset 0.
                    font.jau(new byte[10]);
                    HtmlColorCodec.DecodeHexForward(reader.ReadValueText(), font.jax(), 0);
                    break;
                case 2:
                    font.jau(HtmlColorCodec.ParseHexInt(reader.ReadValueText()));
                    break;
                case 3:
                    font.jau(BorderTypeConverter.zmy(reader.ReadValueText()));
                    break;
                case 4:
                    // The stored flag is the inverse of what ReadFlag returns.
                    font.jau(!reader.ReadFlag());
                    break;
                case 5:
                    font.jau(ColorFormatter.jpo(reader.ReadValueText()));
                    break;
                case 6:
                    // The 24-byte buffer holds six 4-byte slots. Each recognised child decodes its
                    // hex text at its own offset: 0, 4, 8, 12, 16 or 20. For example, the third
                    // branch starts writing at byte 8, after two slots of four bytes each.
                    font.jaw(new byte[24]);
                    while (reader.jgo())
                    {
                        string childName = reader.jgd();
                        if (childName == WelriTec.BookmarkStart.b("", 19))
                        {
                            HtmlColorCodec.DecodeHexReversed(reader.jgf(), font.jbc(), 0);
                        }
                        else if (childName == WelriTec.BookmarkStart.b("", 19))
                        {
                            HtmlColorCodec.DecodeHexReversed(reader.jgf(), font.jbc(), 4);
                        }
                        else if (childName == WelriTec.BookmarkStart.b("", 19))
                        {
                            HtmlColorCodec.DecodeHexReversed(reader.jgf(), font.jbc(), 8);
                        }
                        else if (childName == WelriTec.BookmarkStart.b("", 19))
                        {
                            HtmlColorCodec.DecodeHexReversed(reader.jgf(), font.jbc(), 12);
                        }
                        else if (childName == WelriTec.BookmarkStart.b("", 19))
                        {
                            HtmlColorCodec.DecodeHexReversed(reader.jgf(), font.jbc(), 16);
                        }
                        else if (childName == WelriTec.BookmarkStart.b("", 19))
                        {
                            HtmlColorCodec.DecodeHexReversed(reader.jgf(), font.jbc(), 20);
                        }
                    }
                    break;
                default:
                    reader.jgl();
                    break;
            }
        }
        return font;
    }

    #endregion Methods
}
