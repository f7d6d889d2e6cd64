/*
 * Converts an XPS package into a new PDF document. ConvertStreamWithConformance drives the work:
 * it opens the package with XpsDocumentReader, turns the outline into bookmarks and copies
 * metadata into the document information. It then builds one section and page per fixed page,
 * sized from pixels to points and drawn through PageRenderer2 and PageWriter. The file, byte-array
 * and plain stream entry points all lead into it, passing PdfConformanceLevel.None unless a level
 * is given. A bounding-box warning flag set at construction goes to every page renderer, and a
 * draft watermark can be drawn on the first page.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;

/// <summary>
/// Used to load XPS-documents.
/// </summary>
internal class XpsToZalviTraer
{
    private LanvoDex.Graphics.PdfUnitConvertor m_creator;
    /// <summary>
    /// Handed to every PageRenderer2 created during conversion; the parameterless constructor sets
    /// it to false.
    /// </summary>
    private bool m_warnExceedBoundingBox;

    /// <summary>
    /// Initializes a new instance of the <see cref="XpsToZalviTraer"/> class.
    /// </summary>
    public XpsToZalviTraer(): this(false)
    {
        
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="XpsToZalviTraer"/> class.
    /// </summary>
    /// <param name="warnExceedBoundingBox">Passed to the page renderer to warn when the bounding box is exceeded.</param>
    public XpsToZalviTraer(bool warnExceedBoundingBox)
    {
        m_creator = new LanvoDex.Graphics.PdfUnitConvertor();
        m_warnExceedBoundingBox = warnExceedBoundingBox;
    }

    /// <summary>
    /// Reads the text content of the current element.
    /// </summary>
    /// <param name="reader">XmlReader instance.</param>
    private string ReadFile(XmlReader reader)
    {
        // Returns the text content and leaves the reader just past the element's end, so the
        // metadata loop can move on. For <x>abc</x> the first Read lands on the text, the inner
        // Skip moves to the end tag and the outer Skip passes it; for <x></x> Read lands on the
        // end tag and one Skip passes it; for <x/> a single Read is enough.
        string target;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return string.Empty;
        }

        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            target = string.Empty;
        }
        else
        {
            target = reader.Value;
            reader.Skip();
        }

        reader.Skip();
        return target;
    }

    /// <summary>
    /// Reads meta data.
    /// </summary>
    /// <param name="stream">Stream to read.</param>
    /// <param name="document">LanvoDex Document.</param>
    private void ReadMetaData(Stream stream, PdfDocumentBase document)
    {
        PdfDocumentInformation info;
        string str;
        int i;
        XmlReader reader;
        Dictionary<string, int> table;
        // A null stream leaves the document information untouched. Any exception while reading,
        // including the XmlException for an unexpected root, is swallowed, so properties set
        // before the failure stay set.
        if (stream != null)
        {
            try
            {
                reader = XmlReader.Create(stream);

                if (reader != null)
                {
                    // Moves past any non-element nodes, such as the XML declaration, to the root
                    // element, whose local name must match the expected one.
                    while (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Read();
                    }

                    if (reader.LocalName != LanvoDex.Actions.PdfNamedAction.b("", 78))
                    {
                        throw new System.Xml.XmlException(LanvoDex.Actions.PdfNamedAction.b("", 171) + reader.LocalName);
                    }

                    // An empty root element carries no properties, so nothing is changed.
                    if (reader.IsEmptyElement)
                    {
                        return;
                    }

                    info = document.DocumentInformation;
                    reader.Read();

                    // Walks the root's children until its end tag. Each property branch calls
                    // ReadFile, which advances the reader, and non-element nodes are skipped, so
                    // every pass moves forward; continue jumps to the always-true condition and
                    // loops again.
                    do
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            reader.Skip();
                            continue;
                        }
                        str = reader.LocalName;

                        if (str != null)
                        {
                            // The name-to-index table is built on first use and kept in
                            // ActionLookupTable.aurf for later calls.
                            if (ActionLookupTable.aurf == null)
                            {
                                table = new Dictionary<string, int>(11);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 1);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 2);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 3);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 4);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 5);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 6);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 7);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 8);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 9);
                                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 10);
                                ActionLookupTable.aurf = table;
                            }

                            if (ActionLookupTable.aurf.TryGetValue(str, out i))
                            {
                                // Indices 1 and 7 become the creation and modification dates; 2,
                                // 4, 8 and 9 fill author, keywords, subject and title. The
                                // remaining indices are stored as custom entries under fixed keys.
                                switch (i)
                                {
                                    case 0: info.SetCustomerDefined(LanvoDex.Actions.PdfNamedAction.b("", 12), ReadFile(reader)); continue;
                                    case 1: info.CreationDate = ParseDate(ReadFile(reader)); continue;
                                    case 2: info.Author = ReadFile(reader); continue;
                                    case 3: info.SetCustomerDefined(LanvoDex.Actions.PdfNamedAction.b("", 12), ReadFile(reader)); continue;
                                    case 4: info.Keywords = ReadFile(reader); continue;
                                    case 5: info.SetCustomerDefined(LanvoDex.Actions.PdfNamedAction.b("", 12), ReadFile(reader)); continue;
                                    case 6: info.SetCustomerDefined(LanvoDex.Actions.PdfNamedAction.b("", 12), ReadFile(reader)); continue;
                                    case 7: info.ModificationDate = ParseDate(ReadFile(reader)); continue;
                                    case 8: info.Subject = ReadFile(reader); continue;
                                    case 9: info.Title = ReadFile(reader); continue;
                                    case 10: info.SetCustomerDefined(LanvoDex.Actions.PdfNamedAction.b("", 12), ReadFile(reader)); continue;
                                }
                            }
                        }

                        // An element whose name is not in the table is kept as a custom entry
                        // under its own local name.
                        info.SetCustomerDefined(reader.LocalName, ReadFile(reader));
                    } while (true);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    private DateTime ParseDate(string date)
    {
        DateTime value;
        value = DateTime.MinValue;
        
        // When the text does not match the format, TryParseExact sets the result to
        // DateTime.MinValue, which is then returned; a parsed value is adjusted to UTC.
        DateTime.TryParseExact(date,
            LanvoDex.Actions.PdfNamedAction.b("", 211),
                DateTimeFormatInfo.InvariantInfo,
        DateTimeStyles.AdjustToUniversal, out value);
        return value;
    }
    /// <summary>
    /// Converts the document outline into bookmarks.
    /// </summary>
    /// <param name="reader">The XPS document reader.</param>
    /// <param name="document">LanvoDex Document.</param>
    private void ConvertOutlineToBookmarks(XpsDocumentReader reader, PdfDocumentBase document)             
    {
        Dictionary<int, PdfBookmark> activeBookmarks;
        PdfBookmark child;
        OutlineEntry entry;
        int currentLevel;
        string target;
        string description;
        OutlineEntry[] outlines;
        int i;                  
        // A missing link anywhere in the outline chain means the document gets no bookmarks.
        if (reader.kin() == null
            || reader.kin().DocumentStructureOutline == null
            || reader.kin().DocumentStructureOutline.DocumentOutline == null
            || reader.kin().DocumentStructureOutline.DocumentOutline.OutlineEntry == null)
        {
            return; // Outline not found
        }
        // Maps each outline level to the bookmark most recently added at that level, so an entry
        // nests under the latest entry one level up. Levels 1, 2, 2, 1, 2 give a root, two
        // children of it, a second root and a child of that second root.
        activeBookmarks = new Dictionary<int, PdfBookmark>();
        outlines = reader.kin().DocumentStructureOutline.DocumentOutline.OutlineEntry;
        for (i = 0; i < outlines.Length; i++)
        {
            entry = outlines[i];
            currentLevel = entry.OutlineLevel;
            target = entry.OutlineTarget;
            // When the target contains the marker, only the text starting one character after the
            // marker's position is kept as the destination name.
            if (target.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 166)) >= 0)
            {
                target = target.Substring(target.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 166)) + 1);
            }
            description = entry.Description;

            if (activeBookmarks.ContainsKey(currentLevel - 1)) // sub folder
            {
                child = activeBookmarks[currentLevel - 1].Add(description);
            }
            else
            {
                child = document.Bookmarks.Add(description);
            }
            // Overwrites the earlier bookmark at this level, so later deeper entries attach to
            // this one.
            activeBookmarks[currentLevel] = child;
            child.Color = (PdfRGBColor)Color.Black;
            child.Action = new PdfGotoNameAction(target);
            
        }
    }

    internal PdfDocumentBase OpenFile(string filename)
    {
        return OpenFileWithConformance(filename, PdfConformanceLevel.None);

    }

    internal PdfDocumentBase OpenFileWithConformance(string filename, PdfConformanceLevel conformanceLevel)
    {
        // File.OpenRead opens the file read-only, and the stream goes straight to conversion.
        return ConvertStreamWithConformance(File.OpenRead(filename), conformanceLevel);

    }


    internal void DrawDraftWatermark(PdfNewDocument document, PdfCanvas canvas)
    {

        // Draws only when the document's WriteWarning is set. A null canvas is skipped, and any
        // drawing exception is swallowed so conversion continues.
        if (document.WriteWarning)
        {
            try
            {
                if (canvas != null)
                {
                    // Red 10-point Helvetica text at the canvas origin.
                    canvas.DrawString(LanvoDex.Actions.PdfNamedAction.b("", 520), new PdfFont(PdfFontFamily.Helvetica, 10.0f), new PdfSolidBrush(new PdfRGBColor(255, 0, 0)), 0, 0);
                }
            }
            catch
            {
            }
        }
    }

    internal PdfDocumentBase ConvertStream(Stream stream)
    {
        return ConvertStreamWithConformance(stream, PdfConformanceLevel.None);
    }

    /// <summary>
    /// Loads XPS document from stream.
    /// </summary>
    /// <param name="stream">Stream to load from.</param>
    /// <returns>Instance of LanvoDex document.</returns>
    internal PdfDocumentBase ConvertStreamWithConformance(Stream stream, PdfConformanceLevel conformanceLevel)
    {
        FixedPage page = null;
        PdfSection section = null;
        double width;
        double height;
        PageRenderer2 context = null;
        int pageCounter ;
        PdfNewDocument document = null;

        document = new PdfNewDocument(conformanceLevel);
        // Sets all default margins to zero before any section is added.
        document.PageSettings.Margins.All = 0.0f;
        // Starts at -1 so the first page reference becomes index 0 after the increment. The
        // counter grows for every reference, including ones that fail to load or come back null.
        pageCounter = -1;
        using (XpsDocumentReader package = new XpsDocumentReader(stream))
        {
            
            package.kir();
            ConvertOutlineToBookmarks(package, document);
            // Import document properties //
            ReadMetaData(package.kim(), document);
            // Parse pages //

            foreach (XpsPageRef docInfo in package.kil())
            {
                ++pageCounter;
                try
                {
                    // A load failure still adds an empty section with one page, so later pages
                    // keep their positions; a null result adds nothing.
                    page = (FixedPage)package.kiw(docInfo.kjd(), docInfo.kjb);
                }
                catch (Exception)
                {
                    /* suppress any exceptions, xps can break some specification */
                    document.Sections.Add().Pages.Add();
                    continue;
                }
                if (page == null)
                {
                    continue;
                }
                section = document.Sections.Add();
                // Sizes are parsed with the invariant culture, so a decimal point is expected
                // whatever the machine's locale. An 816x1056 pixel page becomes 612x792 points,
                // and a page wider than tall switches its section to landscape.
                width = double.Parse(page.Width, System.Globalization.CultureInfo.InvariantCulture);
                height = double.Parse(page.Height, System.Globalization.CultureInfo.InvariantCulture);
                section.PageSettings.Size = new SizeF(GetPdfFromPixels(width), GetPdfFromPixels(height));
                if (width > height)
                {
                    section.PageSettings.Orientation = PdfPageOrientation.Landscape;
                }
                PdfPageBase p = section.Pages.Add();
                p.IsConvertFromXps = true;
                // One renderer per page; the finally block disposes it even when drawing throws.
                context = new PageRenderer2(p, package, page, m_warnExceedBoundingBox);
                try
                {
                    using (PageWriter containerPage = new PageWriter(page, context))
                    {
                        containerPage.anpy();
                    }
                    // The watermark goes on the page whose reference index is 0. It is drawn after
                    // the PageWriter block and before Restore is called on the same canvas.
                    if (pageCounter == 0)
                    {
                        DrawDraftWatermark(document, context.zlt());
                    }
                    context.zlt().Restore();
                    context.zlt().StreamWriter.xmz();
                }
                finally
                {
                    context.Dispose();
                }
            }
        }
        return document;
    }

    internal PdfDocumentBase ConvertBytes(byte[] data)
    {
        return ConvertBytesWithConformance(data, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase ConvertBytesWithConformance(byte[] data, PdfConformanceLevel conformanceLevel)
    {
        // Wraps the array in a MemoryStream and converts it like any other stream.
        return ConvertStreamWithConformance(new MemoryStream(data), conformanceLevel);

    }

    private float GetPdfFromPixels(double value)
    {
        // Converts pixels at 96 per inch to PDF points at 72 per inch: 96 becomes 72, and 1056
        // becomes 792.
        return (float)value * 72.0f / 96.0f;
    }
}
