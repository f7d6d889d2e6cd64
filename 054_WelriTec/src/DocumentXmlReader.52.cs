/*
 * Reads header/footer parts and footnote/endnote settings from XML into the document model.
 * ReadHeaderFooter matches a part name against three header/footer slots, picks the header or
 * footer of that slot from isHeader, and hands the content to ReadContent. ReadNotesProperties
 * walks the children of a notes-properties element and sends each known child to a setter,
 * ReadNoteNumbering among them. In every setter, isSection chooses between document.LastSection's
 * options and the document-wide options, and isFootnote chooses footnote or endnote options.
 */
using System;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Ranges;
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Fields.Shapes.SmartArt;

using EnumTextureType = WelriTec.Documents.TextureStyle;
using EnumShapeArrowType = Spire.CompoundFile.Doc.Collections.ShapeArrowType;
using EnumShapeArrowWidth = Spire.CompoundFile.Doc.Collections.ShapeArrowWidth;
using EnumShapeArrowLength = Spire.CompoundFile.Doc.Collections.ShapeArrowLength;
using EnumVerticalAlignment = WelriTec.Documents.VerticalAlignment;
using EnumTextAlign = WelriTec.Documents.HorizontalAlignment;
using EnumImageType = WelriTec.Documents.ImageType;
using EnumWatermarkImageScale = WelriTec.Fields.Shapes.ImageScale;
using EnumWatermarkColorType = WelriTec.Fields.Shapes.WatermarkScheme;
using System.Windows.Forms;

internal partial class DocumentXmlReader : IDisposable
{
    private void ReadHeaderFooter(HeadersFooters headerFooters, StreamBuffer xmlSource, String s, bool isHeader)
    {
        // Stays null when s matches none of the three slot names, and in that case no content is
        // read from the stream.
        WelriTec.Interface.IDocumentObject hf = null;

        // The reader is built over the buffer's base stream before the slot is known, so it is
        // created even when nothing is then read.
        XmlReader hfXmlReader = XmlReaderFactory.CreateReader(xmlSource.BaseStream);
        // The branches are tried in order (odd, first page, even) and the first matching name
        // wins; inside each, isHeader picks the header rather than the footer.
        if (s == ClipboardData.b("", 13))
        {
            if (isHeader)
            {
                hf = headerFooters.OddHeader;
            }
            else
            {
                hf = headerFooters.OddFooter;
            }
        }
        else if (s == ClipboardData.b("", 13))
        {
            if (isHeader)
            {
                hf = headerFooters.FirstPageHeader;
            }
            else
            {
                hf = headerFooters.FirstPageFooter;
            }
        }
        else if (s == ClipboardData.b("", 13))
        {
            if (isHeader)
            {
                hf = headerFooters.EvenHeader;
            }
            else
            {
                hf = headerFooters.EvenFooter;
            }
        }

        if (hf != null)
        {
            // MoveToContent skips the XML declaration, comments and whitespace, so ReadContent
            // starts on the root element.
            hfXmlReader.MoveToContent();
            ReadContent(hfXmlReader, hf);
        }
    }


    private void ReadNotesProperties(System.Xml.XmlReader reader, bool isFootnote, bool isSection)
    {
        // The name of the starting element is kept because the loop stops only when the reader
        // comes to a node with that same local name, normally its end tag.
        String elementName = reader.LocalName;

        // Moves off the start element onto its first non-whitespace child.
        reader.Read();
        SkipWhitespace(reader);

        while (true)
        {
            if (reader.LocalName == elementName)
            {
                break;
            }

            String value;

            switch (reader.LocalName)
            {
                case ("footnotePr"):
                    {
                        // The attribute value selects a position; values that match no branch
                        // below leave the position unchanged.
                        value = reader.GetAttribute(ClipboardData.b("", 6), ClipboardData.b("", 6));

                        // Footnote values (sectNarrow, sectWide) apply only when isFootnote is
                        // true and endnote values (sectEnd, docEnd) only when it is false; for
                        // example sectEnd read for footnotes changes nothing.
                        if (value == "sectNarrow" && isFootnote)
                        {
                            if (isSection)
                            {
                                document.LastSection.FootnoteOptions.Position = FootnotePosition.PrintAtBottomOfPage;
                            }
                            else
                            {
                                document.FootnoteOptions.Position = FootnotePosition.PrintAtBottomOfPage;
                            }
                        }
                        else if (value == "sectWide" && isFootnote)
                        {
                            if (isSection)
                            {
                                document.LastSection.FootnoteOptions.Position = FootnotePosition.PrintImmediatelyBeneathText;
                            }
                            else
                            {
                                document.FootnoteOptions.Position = FootnotePosition.PrintImmediatelyBeneathText;
                            }
                        }
                        else if (value == "sectEnd" && !isFootnote)
                        {
                            if (isSection)
                            {
                                document.LastSection.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
                            }
                            else
                            {
                                document.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
                            }
                        }
                        else if (value == "docEnd" && !isFootnote)
                        {
                            if (isSection)
                            {
                                document.LastSection.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
                            }
                            else
                            {
                                document.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
                            }
                        }
                        break;
                    }
                case ("footnote"):
                    {
                        // ApplyNoteNumberFormat receives the reader while it sits on this child,
                        // along with the same two flags.
                        ApplyNoteNumberFormat(reader, isFootnote, isSection);
                        break;
                    }
                case ("endnote"):
                    {
                        ReadNoteNumbering(reader, isFootnote, isSection);
                        break;
                    }
                default:
                    {
                        // One more element name is handled here and sent to
                        // ReadFootnoteEndnoteRestart; every other unknown child is passed over.
                        if (reader.LocalName == ClipboardData.b("", 6))
                        {
                            ReadFootnoteEndnoteRestart(reader, isFootnote, isSection);
                        }
                        break;
                    }
            }

            // Each pass steps to the next node, so a handler that leaves the reader on its own
            // element still lets the loop move on.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadNoteNumbering(System.Xml.XmlReader reader, bool isFootnote, bool isSection)
    {
        // A null or empty value leaves the start number unchanged; any other text goes to
        // int.Parse, so "3" sets StartNumber to 3 and non-numeric text throws FormatException.
        String value = reader.GetAttribute(ClipboardData.b("", 19), ClipboardData.b("", 19));
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (isFootnote)
                {
                    if (isSection)
                    {
                        document.LastSection.FootnoteOptions.StartNumber = int.Parse(value);
                    }
                    else
                    {
                        document.FootnoteOptions.StartNumber = int.Parse(value);
                    }
                }
                else if (isSection)
                {
                    document.LastSection.EndnoteOptions.StartNumber = int.Parse(value);
                }
                else
                {
                    document.EndnoteOptions.StartNumber = int.Parse(value);
                }
            }
        }
    }
}
