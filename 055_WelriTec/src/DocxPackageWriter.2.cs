/*
 * Writes flat XML elements through the shared xmlWriter field. WriteNamedEntries,
 * WriteHeaderFooters and WriteDocumentItems emit one element per default extension, header/footer
 * key, XML part and binary part, using the two element helpers below. SavePackage2 works on its
 * own. It points xmlWriter at a new writer over a fresh MemoryStream, writes a root element whose
 * children take their id from NextRevisionTag, and adds the buffer to the archive. Output always
 * goes to whatever writer xmlWriter holds at call time, so that field must be set before any of
 * these methods runs, and SavePackage2 leaves it pointing at its own buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Each item from DefaultExtensions yields exactly one element. An extension found in the
    /// lookup gets the content type fixed for its index, so an item equal to the key mapped to 4 is
    /// written with the case 4 value. Any other item falls through to the generic element at the
    /// end of the loop.
    /// </summary>
    private void WriteNamedEntries(MemoryStream stream)
    {
        string text;
        foreach (string item in DefaultExtensions())
        {
            // A null item skips the lookup and gets the fallback element. This matters because
            // Dictionary.TryGetValue throws ArgumentNullException on a null key.
            if ((text = item) != null)
            {
                // The lookup is built on first use and kept on StyleTables, so later calls reuse
                // it. Its capacity of 13 matches its thirteen entries, indexed 0 to 12.
                if (StyleTables.ExtensionIndex == null)
                {
                    StyleTables.ExtensionIndex = new Dictionary<string, int>(13)
                    {
                        {
                            BookmarkStart.b("सृܹڕݱߵݨ۴ܸۼڕݳ۷٬ߵݪ۲ۼۣ۹۵ۼ", 25415),
                            0
                        },
                        {
                            BookmarkStart.b("ःऑॽखसคເ่ຊາ।", 25415),
                            1
                        },
                        {
                            BookmarkStart.b("सृܹڕ $ߵݨ۴ܸۼڕݳ۷٬ߵݪ۲ۼۣ۹۵ۼڶڧ۳۷ۼ۔ߵݪ۲ۼۣ۹۵ۼیܩ۳", 25415),
                            2
                        },
                        {
                            BookmarkStart.b("&\u001e\"$$${ኒ຿༃ຯ༒༒༅ະ༷ຂ།༳གྷ༹ཅ༓ཌཅ༞༟ཅསྜྷ་དང༙བ༅༜ས༏ཅ༑གྷ༹ཅࢪ༑ཌཅ༞༟ཅእ༗ས༒ཅࢢ༑ཌཅ༞༟ཅӲظڢ۞ۅۀۏۉۀ۔", 25415),
                            3
                        },
                        {
                            BookmarkStart.b("\u0010\u0010\u0012\u0014\u0004$#%'!+*)-#&,)+/𠬣", 25415),
                            4
                        },
                        {
                            BookmarkStart.b("௶னய்आही्।", 25415),
                            5
                        },
                        {
                            BookmarkStart.b("ःऑखव़।", 25415),
                            6
                        },
                        {
                            BookmarkStart.b("๵༉๛༴༒ṑđ.ल७", 25415),
                            7
                        },
                        {
                            BookmarkStart.b("ःऑड़ॆ।", 25415),
                            8
                        },
                        {
                            BookmarkStart.b("ࢷअध़ा।", 25415),
                            9
                        },
                        {
                            BookmarkStart.b("०५+-37ᾅᾅᾒ).,຺ກຊຽຳາຸ຿ຳິ຺༦࡫࣎੹׹۹઩ࢼ੹׹۹ࠩᦶᱭ᪡З̜Պ౧܏", 25415),
                            10
                        },
                        {
                            BookmarkStart.b("ಕ", 25415),
                            11
                        },
                        {
                            BookmarkStart.b("ଜ\u0c77సాಯಹ", 25415),
                            12
                        }
                    };
                }
                // The dictionary uses the default ordinal comparer, so an extension whose case
                // differs from a key misses and is written with the fallback content type.
                if (StyleTables.ExtensionIndex.TryGetValue(text, out var value))
                {
                    switch (value)
                    {
                    case 0:
                        WriteNamedElement(stream, BookmarkStart.b("ौऀਁংजझಅധख", 25415), item);
                        break;
                    case 1:
                        WriteNamedElement(stream, BookmarkStart.b("ध᜗ऎस", 25415), item);
                        break;
                    case 2:
                        WriteNamedElement(stream, BookmarkStart.b("औ᜗ऎस", 25415), item);
                        break;
                    case 3:
                        WriteNamedElement(stream, BookmarkStart.b("ः᜗\u093dयتڢ۪ۢ", 25415), item);
                        break;
                    case 4:
                        WriteNamedElement(stream, BookmarkStart.b(";\u06f9পസۓܥ", 25415), item);
                        break;
                    case 5:
                        WriteNamedElement(stream, BookmarkStart.b("ệाńऑ۪", 25415), item);
                        break;
                    case 6:
                        WriteNamedElement(stream, BookmarkStart.b("ॻ᜘ागऑ۪", 25415), item);
                        break;
                    case 7:
                        WriteNamedElement(stream, BookmarkStart.b("ॹीॵऑशखमजॿऑकड०កफ़ॉॻमक़।ऑॠ।छкоје۪", 25415), item);
                        break;
                    case 8:
                        WriteNamedElement(stream, BookmarkStart.b("̆ँॽऑ۪", 25415), item);
                        break;
                    case 9:
                        WriteNamedElement(stream, BookmarkStart.b("ग॒ीअ।۪", 25415), item);
                        break;
                    case 10:
                        WriteNamedElement(stream, BookmarkStart.b("Ў̦ށ؟в۔", 25415), item);
                        break;
                    case 11:
                        WriteNamedElement(stream, BookmarkStart.b("ः᜙ऑशؙ۳।۪", 25415), item);
                        break;
                    case 12:
                        WriteNamedElement(stream, BookmarkStart.b("̺ऽऽॺः᜚ऑਥۿ।۪", 25415), item);
                        break;
                    }
                    // Skips the fallback write below, so a matched extension is never written
                    // twice.
                    continue;
                }
            }
            WriteNamedElement(stream, BookmarkStart.b("ःऑखसէ।", 25415), item);
        }
    }

    /// <summary>
    /// Output order follows this fixed sequence of six types, alternating footer and header for
    /// even, first-page and odd pages. A type with no parts contributes nothing.
    /// </summary>
    private void WriteHeaderFooters(MemoryStream stream)
    {
        WriteHeaderFooter(HeaderFooterType.FooterEven, stream);
        WriteHeaderFooter(HeaderFooterType.HeaderEven, stream);
        WriteHeaderFooter(HeaderFooterType.FooterFirstPage, stream);
        WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, stream);
        WriteHeaderFooter(HeaderFooterType.FooterOdd, stream);
        WriteHeaderFooter(HeaderFooterType.HeaderOdd, stream);
    }

    private void WriteHeaderFooter(HeaderFooterType type, MemoryStream stream)
    {
        // Checking first avoids the KeyNotFoundException the indexer below would throw for a type
        // with no parts.
        if (!HeaderFooterParts().ContainsKey(type))
        {
            return;
        }
        Dictionary<string, HeaderFooter> dictionary = HeaderFooterParts()[type];
        foreach (string item in dictionary.Keys)
        {
            string text;
            string text2;
            // The three header types share one content type and name prefix, and all other types,
            // the footers, share another.
            if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
            {
                text = BookmarkStart.b("丢丨丕丗", 22222);
                // All occurrences of the suffix are removed and then one copy is appended. So a
                // key "X" and a key "X" plus the suffix both become "X" plus the suffix.
                text2 = BookmarkStart.b("丢乺丨丕丗", 22222) + item.Replace(BookmarkStart.b("丩丕乼丶丣丕丆", 22222), "") + BookmarkStart.b("丩丕乼丶丣丕丆", 22222);
            }
            else
            {
                text = BookmarkStart.b("丢丨丕丗丕丆丶丅丼丽丳丗丕", 22222);
                text2 = BookmarkStart.b("丢乺丨丕丗丕丆丶丅丼丽丳丗丕", 22222) + item.Replace(BookmarkStart.b("丩丕乼丶丣丕丆", 22222), "") + BookmarkStart.b("丩丕乼丶丣丕丆", 22222);
            }
            WriteEscapedElement(stream, text2, text);
        }
    }

    private void WriteDocumentItems(MemoryStream stream)
    {
        // XML part elements come first, then binary part elements. Either group is skipped when
        // its list is empty.
        if (XmlParts().Count > 0)
        {
            // The extra element is written unless emitCustomXml is set and DefaultExtensions
            // already holds that particular extension, in which case WriteNamedEntries has already
            // covered it.
            if (!emitCustomXml || !DefaultExtensions().Contains(BookmarkStart.b("", 25415)))
            {
                WriteNamedElement(stream, BookmarkStart.b("ुऎतइ\u0342छैѨ̌Ӯ౜ఴ\u0c5dঌ঻ধকૅ\u0b00௶\u0c66脚вィؾ҆଺Ğ偎ୌΠ੎\u0b62య;ឺஊৠᆘࣾস。۔", 25415), BookmarkStart.b("", 25415));
            }
            // The count is read once, so the list must not change while this loop runs.
            int count = XmlParts().Count;
            for (int i = 0; i < count; i++)
            {
                WriteEscapedElement(stream, XmlParts()[i], BookmarkStart.b(":ऽरगऊॿफ", 25415));
            }
        }
        if (BinaryParts().Count <= 0)
        {
            return;
        }
        // The extra binary-part element is only written when the document does not report
        // containing macros.
        if (!document.IsContainMacro)
        {
            WriteNamedElement(stream, BookmarkStart.b("ुऎतइ\u0342छ施Ѩ̌Ӯఴড়৪નো঄୒୪ூஆ啊娂唎媂奂明ا๴день刎ᬃ힒عๆྦ࿤ುኄڲ౜।", 25415), BookmarkStart.b("", 25415));
        }
        int num = BinaryParts().Count;
        for (int j = 0; j < num; j++)
        {
            // The content type for each binary part depends on how its name ends.
            if (BinaryParts()[j].EndsWith(BookmarkStart.b("", 25415)))
            {
                WriteEscapedElement(stream, BinaryParts()[j], BookmarkStart.b("", 25415));
            }
            else
            {
                WriteEscapedElement(stream, BinaryParts()[j], BookmarkStart.b("ःऽरगऊॿञग", 25415));
            }
        }
    }

    /// <summary>
    /// Writes the content type attribute before the extension attribute. Callers pass them in that
    /// order: content type second, extension third.
    /// </summary>
    private void WriteNamedElement(MemoryStream stream, string contentType, string extension)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 25416));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 25416), contentType);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 25416), extension);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The part name gets a fixed prefix, and every occurrence of one character sequence in it is
    /// replaced before it is written as the first attribute.
    /// </summary>
    private void WriteEscapedElement(MemoryStream stream, string partName, string contentType)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 25416));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 25416), BookmarkStart.b("\u202c", 25416) + partName.Replace(BookmarkStart.b("آخ", 25416), BookmarkStart.b("\u0333", 25416)));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 25416), contentType);
        xmlWriter.WriteEndElement();
    }

    private void SavePackage2()
    {
        MemoryStream memoryStream = new MemoryStream();
        xmlWriter = CreateXmlWriter(memoryStream);
        // The counter restarts here, so the ids handed out by NextRevisionTag follow the order of
        // the calls below.
        ResetRevisionCounter();
        xmlWriter.WriteStartElement(BookmarkStart.b("ृऑगङू", 25415), BookmarkStart.b("्ईवठख़झ़ि", 25415));
        WriteAttributeElement(memoryStream, NextRevisionTag(), BookmarkStart.b("्", 25415), BookmarkStart.b("\u0957", 25415));
        WriteAttributeElement(memoryStream, NextRevisionTag(), BookmarkStart.b("़", 25415), BookmarkStart.b("ँ", 25415));
        WriteAttributeElement(memoryStream, NextRevisionTag(), BookmarkStart.b("ुः", 25415), BookmarkStart.b("म்", 25415));
        // The null check comes first so an absent property collection never reaches Count. An
        // empty collection adds no element.
        if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
        {
            WriteAttributeElement(memoryStream, NextRevisionTag(), BookmarkStart.b("ऄ᜗ऋओया", 25415), BookmarkStart.b("ँ᜗ऑवगङ", 25415));
        }
        if (document.CustomUIPartContainer != null)
        {
            WriteAttributeElement(memoryStream, NextRevisionTag(), BookmarkStart.b("ृऑगङू", 25415), BookmarkStart.b("्ईवठख़झ़ि", 25415));
        }
        xmlWriter.WriteEndElement();
        // Flushing pushes the buffered XML into memoryStream before the archive takes it as an
        // entry.
        xmlWriter.Flush();
        archive.AddEntry(BookmarkStart.b("ःऑॽखसअ।छभऻख़झभौढख़झभञख़झभो।औछऻभख़॰\u0971ऴʹ̭ұ", 25415), memoryStream, false, FileAttributes.Archive);
    }

    private void WriteAttributeElement(Stream stream, string id, string type, string target)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("झभऻभ", 25415));
        xmlWriter.WriteAttributeString(BookmarkStart.b("औछऻभख़॰", 25415), id);
        xmlWriter.WriteAttributeString(BookmarkStart.b("ढभझऽभऑ", 25415), type);
        // The replacements run left to right, so each one sees the result of the one before. All
        // vertical tab characters are removed from the target.
        xmlWriter.WriteAttributeString(BookmarkStart.b("Շॽऑॻॽस", 25415), target.Replace(BookmarkStart.b("झखऊखए", 25415), BookmarkStart.b("ञखऋथथखऊ", 25415)).Replace("\v", string.Empty).Replace(BookmarkStart.b("\u0003ै़छॽज़", 25415), BookmarkStart.b("\u0017ीॹॿऀऻक\u0957", 25415))
            .Replace(BookmarkStart.b("ॾृू", 25415), BookmarkStart.b("ृीॻॽऑास", 25415)));
        // An extra attribute is added when the type equals one fixed value or the target starts
        // with one of two prefixes.
        if (BookmarkStart.b("ज़", 25415) == type || target.StartsWith(BookmarkStart.b("ॼैै", 25415)) || target.StartsWith(BookmarkStart.b("", 25415)))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 25415), BookmarkStart.b("", 25415));
        }
        xmlWriter.WriteEndElement();
    }
}
