/*
 * Converts an XPS package, given as a file path, a stream or a byte array, into a new PDF
 * document. The stream overload of ConvertToPdf does the work: it loads the package with
 * XpsDocumentReader, builds PDF bookmarks from the document outline, and copies the metadata part
 * into the document information. For each page source it then deserializes the fixed page, adds a
 * section sized from the page's width and height, and draws the page through GlyphRunRenderer and
 * PageContentRenderer. The reader must be loaded before bookmarks, metadata or pages are read, and
 * it is disposed when conversion ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Fields;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Security;
using HashSet = LanvoDex.General.HashSet;
using PDF = LanvoDex.Graphics.PdfUnitConvertor;
using LanvoDex.Actions;
using LanvoDex.Texts;
using XpsFixedPage = LanvoDex.Exporting.XPS.Schema.FixedPage;

internal partial class XpsToZalviTraer
{
    // Fields
    private PdfUnitConvertor unitConvertor;
    /// <summary>
    /// Passed to every GlyphRunRenderer this instance creates; the parameterless constructor sets
    /// it to false.
    /// </summary>
    private bool parseContent;

    //方法

    public XpsToZalviTraer()
        : this(false)
    {
    }

    public XpsToZalviTraer(bool parse)
    {
        this.unitConvertor = new PdfUnitConvertor();
        this.parseContent = parse;
    }

    /// <summary>
    /// Consumes one whole element and returns the value of its first child node, leaving the reader
    /// just past the end tag. For example, Title holding the text Report returns "Report". This
    /// assumes the element has at most one child node.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        if (reader.IsEmptyElement)
        {
            // A self-closing element has no end tag, so one Read moves past it.
            reader.Read();
            return string.Empty;
        }
        reader.Read();
        string text;
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            // An element written as an open tag directly followed by its close tag lands on
            // EndElement here and yields an empty string.
            text = string.Empty;
        }
        else
        {
            text = reader.Value;
            reader.Skip();
        }
        reader.Skip();
        return text;
    }

    /// <summary>
    /// The stream's first element must be Metadata. Any other root throws, and the empty catch then
    /// leaves the document information as it was. Each child is consumed by ReadElementText, so the
    /// loop always advances and stops at Metadata's end tag. Known names fill the matching
    /// properties, Category goes to a fixed custom key, and any other element is stored as a custom
    /// entry under its local name.
    /// </summary>
    private void ReadMetadata(Stream xpsDoc, PdfDocumentBase pdfDocument)
    {
        PdfDocumentInformation documentInformation=null;
        if (xpsDoc != null)
        {
            try
            {
                XmlReader reader = XmlReader.Create(xpsDoc);
                // Skips the XML declaration, whitespace and comments before the root element.
                while (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }
                if (reader.LocalName != "Metadata")
                {
                    throw new XmlException("Expected</Metadata>but found" + reader.LocalName);
                }
                // An empty Metadata element has no children, and returning here keeps the loop
                // from reading past it.
                if (reader.IsEmptyElement)
                {
                    return;
                }
                documentInformation = pdfDocument.DocumentInformation;
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "Title":
                            {
                                documentInformation.Title = ReadElementText(reader);
                                continue;
                            }
                        case "Author":
                            {
                                documentInformation.Author = ReadElementText(reader);
                                continue;
                            }
                        case "Subject":
                            {
                                documentInformation.Subject = ReadElementText(reader);
                                continue;
                            }
                        case "Keywords":
                            {
                                documentInformation.Keywords = ReadElementText(reader);
                                continue;
                            }
                        case "CreationDate":
                            {
                                documentInformation.CreationDate = ParseDate(ReadElementText(reader));
                                continue;
                            }
                        case "ModificationDate":
                            {
                                documentInformation.ModificationDate = ParseDate(ReadElementText(reader));
                                continue;
                            }
                        case "Category":
                            {
                                documentInformation.SetCustomerDefined("文档分类", ReadElementText(reader));
                                continue;
                            }
                        default:
                            {
                                documentInformation.SetCustomerDefined(reader.LocalName, ReadElementText(reader));
                                continue;
                            }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Accepts only the exact UTC form with three fractional-second digits and a trailing Z. Any
    /// other text leaves result at its default, DateTime.MinValue, because TryParseExact sets the
    /// out value on failure.
    /// </summary>
    private DateTime ParseDate(string date)
    {
        var result = DateTime.MinValue;
        DateTime.TryParseExact(date, "yyyy-MM-ddTHH:mm:ss.fffZ", DateTimeFormatInfo.InvariantInfo,
            DateTimeStyles.AdjustToUniversal, out result);
        return result;
    }
    /// <summary>
    /// Every link in the chain down to OutlineEntry must be present, otherwise no bookmarks are
    /// added.
    /// </summary>
    private void AddBookmarks(XpsDocumentReader xpsFile, PdfDocumentBase PdfDocument)
    {
        if(xpsFile.DocumentStructure()==null)
        {
            return ;
        }
        if (xpsFile.DocumentStructure().DocumentStructureOutline == null)
        {
            return;
        }
        if (xpsFile.DocumentStructure().DocumentStructureOutline.DocumentOutline == null)
        {
            return;
        }
        if (xpsFile.DocumentStructure().DocumentStructureOutline.DocumentOutline.OutlineEntry == null)
        {
            return;
        }
        // Maps each outline level to the bookmark most recently created at that level. An entry
        // becomes a child of the latest bookmark at level minus one, or a top-level bookmark if
        // none exists. Trace for levels 1, 2, 2, 1, 3: the first 1 is top-level, both 2s go under
        // it, the second 1 is top-level and replaces level 1, and the 3 nests under the last
        // level-2 bookmark, which still sits under the first 1.
        Dictionary<int, PdfBookmark> dictionary = new Dictionary<int, PdfBookmark>();
        PdfBookmark bookMark = null;
        OutlineEntry[] documentOutline = xpsFile.DocumentStructure().DocumentStructureOutline.DocumentOutline.OutlineEntry;
        for (int bookMarkItemPos = 0; bookMarkItemPos < documentOutline.Length; bookMarkItemPos++)
        {
            OutlineEntry bookMarkItem = documentOutline[bookMarkItemPos];
            int outLineLevel = bookMarkItem.OutlineLevel;
            string outlineTaget = bookMarkItem.OutlineTarget;
            // A target such as a part path followed by #Name keeps only the text after the first
            // '#', and that text is used as a named destination.
            if (outlineTaget.IndexOf("#") >= 0)
            {
                outlineTaget = outlineTaget.Substring(outlineTaget.IndexOf("#") + 1);
            }
            string description = bookMarkItem.Description;
            if (dictionary.ContainsKey(outLineLevel - 1))
            {
                bookMark = dictionary[outLineLevel - 1];
                bookMark = bookMark.Add(description);
                dictionary[outLineLevel] = bookMark;
            }
            else
            {
                bookMark = PdfDocument.Bookmarks.Add(description);
                dictionary[outLineLevel] = bookMark;
            }
            bookMark.Color = System.Drawing.Color.Black;
            bookMark.Action = new PdfGotoNameAction(outlineTaget);
        }
    }
    internal PdfDocumentBase ConvertToPdf(string fileName)
    {
        return ConvertToPdf(fileName, PdfConformanceLevel.None);
    }
    internal PdfDocumentBase ConvertToPdf(string fileName, PdfConformanceLevel conformanceLevel)
    {
        // The stream opened here is handed to the stream overload, which disposes the
        // XpsDocumentReader built on it.
        return ConvertToPdf(File.OpenRead(fileName), conformanceLevel);
    }
    internal PdfDocumentBase ConvertToPdf(Stream stream)
    {
        return ConvertToPdf(stream, PdfConformanceLevel.None);
    }
    internal PdfDocumentBase ConvertToPdf(Stream stream, PdfConformanceLevel conformanceLevel)
    {
        PdfNewDocument doc = new PdfNewDocument(conformanceLevel);

        // Zero margins let the page content fill the whole PDF page.
        doc.PageSettings.Margins.All=0;
        // Counts every page source, including ones that fail to deserialize, so 0 always means the
        // first source.
        int num = -1;
        XpsDocumentReader file = new XpsDocumentReader(stream);
        try
        {
            file.Load();
            this.AddBookmarks(file, (PdfDocumentBase)doc);
            this.ReadMetadata(file.PartStream(), (PdfDocumentBase)doc);
            foreach (ResourceLocator current in file.PageSources())
            {
                num++;
                XpsFixedPage page=null;
                try
                {
                    page = (XpsFixedPage)file.DeserializePart(current.ResolvePath(), current.ContentType);
                }
                catch(Exception ex)
                {
                    // A page that fails to deserialize still gets a blank page in its own section,
                    // so later pages keep their positions. A null result, by contrast, adds
                    // nothing.
                    PdfSection se = doc.Sections.Add();
                    PdfPageBase pg = se.Pages.Add();
                    continue;
                }
                if (page == null)
                {
                    continue;
                }
                PdfSection section = doc.Sections.Add();
                // XPS sizes are culture-neutral strings in 1/96-inch units. For example, 816 by
                // 1056 becomes 612 by 792 points.
                double num2 = double.Parse(page.Width, System.Globalization.CultureInfo.InvariantCulture);
                double num3 = double.Parse(page.Height, System.Globalization.CultureInfo.InvariantCulture);
                section.PageSettings.Size = new SizeF(this.PixelsToPoints(num2), this.PixelsToPoints(num3));

                // Only a page wider than it is tall becomes landscape. A square page stays in the
                // default orientation.
                if (num2 > num3)
                {
                    section.PageSettings.Orientation = PdfPageOrientation.Landscape;
                }
                PdfPageBase page2 = section.Pages.Add();
                page2.IsConvertFromXps = true;
                using (GlyphRunRenderer graphics = new GlyphRunRenderer(page2, file, page, this.parseContent))
                {
                    using (PageContentRenderer pdfState = new PageContentRenderer(page, graphics))
                    {
                        pdfState.anoq();
                    }
                    // Runs only when the current source is the first one. If that source failed,
                    // the call is never made.
                    if(num==0)
                    this.zkh(doc, graphics.CurrentCanvas());
                    // These steps run before the renderer is disposed, while its canvas is still
                    // available.
                    graphics.CurrentCanvas().Restore();
                    graphics.CurrentCanvas().StreamWriter.xlz();
                }
            }
        }
        finally
        {
            // Runs even if loading or rendering throws, in which case the exception propagates and
            // no document is returned.
            file.Dispose();
        }
        return doc;
    }
    internal PdfDocumentBase ConvertToPdf(byte[] s)
    {
        return ConvertToPdf(s, PdfConformanceLevel.None);
    }
    internal PdfDocumentBase ConvertToPdf(byte[] s, PdfConformanceLevel conformanceLevel)
    {
        return ConvertToPdf(new MemoryStream(s), conformanceLevel);
    }

    /// <summary>
    /// Converts 1/96-inch units to 1/72-inch points. For example, 96 becomes 72.
    /// </summary>
    private float PixelsToPoints(double test)
    {
        return (float)test * 72f / 96f;
    }
}
