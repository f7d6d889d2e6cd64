/*
 * Converts an XPS package into a new PDF document from a file path, a stream or a byte array, and
 * every entry point funnels into ConvertStreamWithLevel. That method opens an ExportContext over
 * the stream, copies the package outline into nested PDF bookmarks and copies a metadata XML
 * stream into the document information. It then turns each fixed page into its own PDF section and
 * page, drawn by a FixedPageConverter feeding a GlyphsRenderer, and may stamp a warning on the
 * first page. Errors while reading metadata are swallowed, and a page that fails to load becomes a
 * blank page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using Spire.License;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal class XpsToZalviTraer
{
    private readonly PdfUnitConvertor unitConvertor;
    /// <summary>
    /// Passed unchanged to every GlyphsRenderer this instance creates, and false when the
    /// parameterless constructor is used.
    /// </summary>
    private bool rendererFlag;

    public XpsToZalviTraer():this(false)
    {
    }

    public XpsToZalviTraer(bool flag)
    {
        unitConvertor = new PdfUnitConvertor();
        rendererFlag = flag;
    }

    /// <summary>
    /// Returns the text of the element the reader is on and leaves the reader past that element's
    /// end tag. A self-closing element, or one whose next node is its end tag, gives an empty
    /// string, and otherwise the value of the first child node is taken, so the code expects at
    /// most one child node, such as a single text node.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return string.Empty;
        }

        // Moves onto the first child node, or onto the end tag when the element has no content.
        reader.Read();
        string a;
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            a = string.Empty;
        }
        else
        {
            a = reader.Value;
            // Steps past the child node so that the reader lands on the end tag.
            reader.Skip();
        }

        // In both branches the reader now sits on the end tag, and this moves it on to the
        // following sibling.
        reader.Skip();
        return a;
    }

    /// <summary>
    /// Reads a metadata XML stream into document.DocumentInformation, and a null stream does
    /// nothing. The root element's local name must match a fixed string, or else an XmlException is
    /// thrown and swallowed by the catch. Values set before any error are kept. Each child element
    /// is consumed by ReadElementText, which also advances the reader, so the loop ends at the
    /// root's end tag.
    /// </summary>
    private void ReadCoreProperties(Stream stream, PdfDocumentBase document)
    {
        if (stream != null)
        {
            try
            {
                XmlReader xmlReader = XmlReader.Create(stream);
                if (xmlReader == null)
                {
                    return;
                }

                // Skips the XML declaration and any other leading nodes to reach the root element.
                while (xmlReader.NodeType != XmlNodeType.Element)
                {
                    xmlReader.Read();
                }

                if (xmlReader.LocalName != PdfNamedAction.b("void", 3))
                {
                    throw new XmlException(PdfNamedAction.b("void", 3) + xmlReader.LocalName);
                }

                // A self-closing root has no properties to read.
                if (xmlReader.IsEmptyElement)
                {
                    return;
                }

                PdfDocumentInformation pdfDocumentInformation = document.DocumentInformation;
                // Moves into the root's content, and each pass of the loop below leaves the reader
                // on the next sibling.
                xmlReader.Read();
                while (xmlReader.NodeType != XmlNodeType.EndElement)
                {
                    // Whitespace, comments and other non-element nodes are skipped one at a time.
                    if (xmlReader.NodeType != XmlNodeType.Element)
                    {
                        xmlReader.Skip();
                        continue;
                    }

                    string localName = xmlReader.LocalName;
                    if (localName != null)
                    {
                        // The name-to-case table is built on first use and kept in a static field,
                        // so later calls and later documents reuse it.
                        if (ActionCodeTable.apmt == null)
                        {
                            Dictionary<string, int> table = new Dictionary<string, int>(11);
                            table.Add(PdfNamedAction.b("void", 3), 0);
                            table.Add(PdfNamedAction.b("void", 3), 1);
                            table.Add(PdfNamedAction.b("void", 3), 2);
                            table.Add(PdfNamedAction.b("void", 3), 3);
                            table.Add(PdfNamedAction.b("void", 3), 4);
                            table.Add(PdfNamedAction.b("void", 3), 5);
                            table.Add(PdfNamedAction.b("void", 3), 6);
                            table.Add(PdfNamedAction.b("void", 3), 7);
                            table.Add(PdfNamedAction.b("void", 3), 8);
                            table.Add(PdfNamedAction.b("void", 3), 9);
                            table.Add(PdfNamedAction.b("void", 3), 10);
                            ActionCodeTable.apmt = table;
                        }

                        int num;
                        // A known name goes to its own property or to SetCustomerDefined under a
                        // fixed key. Each case's continue restarts the while loop, which is
                        // correct because ReadElementText has already advanced the reader.
                        if (ActionCodeTable.apmt.TryGetValue(localName, out num))
                        {
                            switch (num)
                            {
                                case 0:
                                    pdfDocumentInformation.SetCustomerDefined(PdfNamedAction.b("void", 3), ReadElementText(xmlReader));
                                    continue;

                                case 1:
                                    // Dates go through ParseDate, so an unparsable value is stored
                                    // as DateTime.MinValue.
                                    pdfDocumentInformation.CreationDate = ParseDate(ReadElementText(xmlReader));
                                    continue;

                                case 2:
                                    pdfDocumentInformation.Author = ReadElementText(xmlReader);
                                    continue;

                                case 3:
                                    pdfDocumentInformation.SetCustomerDefined(PdfNamedAction.b("void", 3), ReadElementText(xmlReader));
                                    continue;

                                case 4:
                                    pdfDocumentInformation.Keywords = ReadElementText(xmlReader);
                                    continue;

                                case 5:
                                    pdfDocumentInformation.SetCustomerDefined(PdfNamedAction.b("void", 3), ReadElementText(xmlReader));
                                    continue;

                                case 6:
                                    pdfDocumentInformation.SetCustomerDefined(PdfNamedAction.b("void", 3), ReadElementText(xmlReader));
                                    continue;

                                case 7:
                                    pdfDocumentInformation.ModificationDate = ParseDate(ReadElementText(xmlReader));
                                    continue;

                                case 8:
                                    pdfDocumentInformation.Subject = ReadElementText(xmlReader);
                                    continue;

                                case 9:
                                    pdfDocumentInformation.Title = ReadElementText(xmlReader);
                                    continue;

                                case 10:
                                    pdfDocumentInformation.SetCustomerDefined(PdfNamedAction.b("void", 3), ReadElementText(xmlReader));
                                    continue;
                            }
                        }
                    }

                    // Names not found in the table, and any table value outside 0 to 10, are
                    // stored as custom entries under the element's own local name.
                    pdfDocumentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementText(xmlReader));
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Parses with one exact format and the invariant culture, adjusting to UTC. Because
    /// TryParseExact sets the result to DateTime.MinValue when it fails, bad or empty text yields
    /// DateTime.MinValue rather than an exception.
    /// </summary>
    private DateTime ParseDate(string text)
    {
        DateTime result = DateTime.MinValue;
        DateTime.TryParseExact(text, PdfNamedAction.b("void", 7), DateTimeFormatInfo.InvariantInfo,
            DateTimeStyles.AdjustToUniversal, out result);
        return result;
    }

    /// <summary>
    /// Nests each outline entry under the latest bookmark one level above it, using a dictionary
    /// that keeps the newest bookmark per level and is never cleared. For levels 1, 2, 2, 1, 2, the
    /// first two level-2 entries go under the first level-1 bookmark and the last one goes under
    /// the second. An entry with no bookmark at its level minus one goes at the top level, and
    /// nothing happens when the context, its outline or the entry list is null.
    /// </summary>
    private void BuildBookmarks(ExportContext context, PdfDocumentBase document)
    {
        if (context.ixp() != null && context.ixp().DocumentStructureOutline != null
            && context.ixp().DocumentStructureOutline.DocumentOutline != null)
        {
            Dictionary<int, PdfBookmark> dictionary = new Dictionary<int, PdfBookmark>();
            PdfBookmark pdfBookmark = (PdfBookmark) null;
            OutlineEntry[] outlineEntry = context.ixp().DocumentStructureOutline.DocumentOutline.OutlineEntry;
            for (int i = 0; i < outlineEntry.Length; i++)
            {
                OutlineEntry outlineEntry2 = outlineEntry[i];
                int outlineLevel = outlineEntry2.OutlineLevel;
                string outlineTarget = outlineEntry2.OutlineTarget;
                // Drops everything up to and including the first character of the first match of a
                // marker string, and a target without the marker is used whole.
                if (outlineTarget.IndexOf(PdfNamedAction.b("void", 0)) >= 0)
                {
                    outlineTarget = outlineTarget.Substring(outlineTarget.IndexOf(PdfNamedAction.b("void", 0)) + 1);
                }

                string text = outlineEntry2.Description;
                if (dictionary.ContainsKey(outlineLevel - 1))
                {
                    PdfBookmark pdfBookmark2 = dictionary[outlineLevel - 1];
                    pdfBookmark = pdfBookmark2.Add(text);
                    dictionary[outlineLevel] = pdfBookmark;
                }
                else
                {
                    pdfBookmark = document.Bookmarks.Add(text);
                    dictionary[outlineLevel] = pdfBookmark;
                }

                // Every bookmark is black and jumps to the named destination taken from the
                // trimmed target.
                pdfBookmark.Color = Color.Black;
                pdfBookmark.Action = new PdfGotoNameAction(outlineTarget);
            }
        }
    }

    internal PdfDocumentBase OpenDocument(string fileName)
    {
        return OpenFile(fileName, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase OpenFile(string fileName, PdfConformanceLevel conformanceLevel)
    {
        // File.OpenRead throws for a missing or unreadable path before any conversion starts.
        return ConvertStreamWithLevel(File.OpenRead(fileName), conformanceLevel);
    }

    /// <summary>
    /// Draws a fixed red 10-point Helvetica string at position 0, 0 only when the document's
    /// WriteWarning is set. A null canvas is ignored, and any drawing error is swallowed so that
    /// the conversion goes on.
    /// </summary>
    internal void DrawWarning(PdfNewDocument document, PdfCanvas canvas)
    {
        if (document.WriteWarning)
        {
            try
            {
                if (canvas != null)
                {
                    canvas.DrawString(PdfNamedAction.b("void", 18), new PdfFont(PdfFontFamily.Helvetica, 10f),
                        new PdfSolidBrush(new PdfRGBColor(255, 0, 0)), 0f, 0f);
                }
            }
            catch
            {
            }
        }
    }

    internal PdfDocumentBase ConvertStream(Stream stream)
    {
        return ConvertStreamWithLevel(stream, PdfConformanceLevel.None);
    }

    /// <summary>
    /// Bookmarks and metadata are read before any page, and then pages are converted in the order
    /// the context enumerates them. Each loaded page gets its own section so that it can carry its
    /// own size and orientation.
    /// </summary>
    internal PdfDocumentBase ConvertStreamWithLevel(Stream stream, PdfConformanceLevel conformanceLevel)
    {
        PdfNewDocument pdfNewDocument = new PdfNewDocument(conformanceLevel);
        // Zero margins let the page content map onto the full PDF page.
        pdfNewDocument.PageSettings.Margins.All = 0f;
        // This page index is incremented before each entry is loaded, so the first entry gets 0
        // even when it fails.
        int num = -1;
        using (var context = new ExportContext(stream))
        {
            // Called on the context before any bookmarks, metadata or pages are read from it.
            context.ixt();
            BuildBookmarks(context, pdfNewDocument);
            ReadCoreProperties(context.ixo(), pdfNewDocument);
            using (IEnumerator<PageEntry2> enumerator = context.ixn().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PageEntry2 pageEntry = enumerator.Current;
                    num++;
                    FixedPage fixedPage;
                    try
                    {
                        // If loading throws, the catch adds a blank default page in a new section
                        // and moves on, so a bad page still takes a slot in the output.
                        fixedPage = (FixedPage) context.ixy(pageEntry.iyf(), pageEntry.iyd);
                    }
                    catch (Exception)
                    {
                        PdfPageBase item = pdfNewDocument.Sections.Add().Pages.Add();
                        continue;
                    }

                    // A null page is skipped without adding any PDF page, unlike a page whose
                    // loading throws.
                    if (fixedPage == null)
                    {
                        continue;
                    }

                    PdfSection pdfSection = pdfNewDocument.Sections.Add();
                    // Parsing with the invariant culture makes a decimal point read the same on
                    // every machine, but a malformed value throws out of the method.
                    double num2 = double.Parse(fixedPage.Width, CultureInfo.InvariantCulture);
                    double num3 = double.Parse(fixedPage.Height, CultureInfo.InvariantCulture);
                    // Converts the size from 96-per-inch units to 72-per-inch points, so an 816 by
                    // 1056 page becomes 612 by 792.
                    pdfSection.PageSettings.Size = new SizeF(PixelsToPoints(num2), PixelsToPoints(num3));
                    // A page is landscape only when it is wider than tall, and a square page keeps
                    // the default orientation.
                    if (num2 > num3)
                    {
                        pdfSection.PageSettings.Orientation = PdfPageOrientation.Landscape;
                    }

                    PdfPageBase pdfPageBase = pdfSection.Pages.Add();
                    pdfPageBase.IsConvertFromXps = true;
                    // The renderer draws onto the new page and stays open until its canvas has
                    // been restored and its stream writer called below.
                    using (GlyphsRenderer renderer = new GlyphsRenderer(pdfPageBase, context, fixedPage, rendererFlag))
                    {
                        using (FixedPageConverter converter = new FixedPageConverter(fixedPage, renderer))
                        {
                            // The page content is converted before the warning is added, so the
                            // warning is drawn on top of it.
                            converter.Execute();
                        }

                        // Only the entry with index 0 can get the warning, so if the first entry
                        // failed or was null, no page gets it.
                        if (num == 0)
                        {
                            DrawWarning(pdfNewDocument, renderer.GetPageCanvas());
                        }

                        // Both calls come after all drawing on the page and before the renderer is
                        // disposed.
                        renderer.GetPageCanvas().Restore();
                        renderer.GetPageCanvas().StreamWriter.utu();
                    }
                }
            }
        }

        return pdfNewDocument;
    }

    internal PdfDocumentBase ConvertBytes(byte[] data)
    {
        return ConvertBytesWithLevel(data, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase ConvertBytesWithLevel(byte[] data, PdfConformanceLevel conformanceLevel)
    {
        // Wraps the byte array in a MemoryStream and converts it like any other stream.
        return ConvertStreamWithLevel(new MemoryStream(data), conformanceLevel);
    }

    /// <summary>
    /// Casts to float first and then scales by 72/96, so 96 becomes 72 and 1056 becomes 792.
    /// </summary>
    private float PixelsToPoints(double pixels)
    {
        return (float) pixels * 72f / 96f;
    }
}
