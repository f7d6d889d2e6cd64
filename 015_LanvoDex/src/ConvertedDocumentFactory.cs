/*
 * Converts an XPS package, read from a path, a byte array or a stream, into a new PDF document.
 * ConvertXpsStream is the single path every public entry point reaches. It opens the package,
 * copies the outline into bookmarks and the core properties into document information, then turns
 * each fixed page into its own PDF section and page. The page dimensions are converted from XPS
 * units to points, and the page content is drawn through a page parser and a renderer.
 */
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Linq;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal class ConvertedDocumentFactory
{
    private PdfUnitConvertor unitConvertor;

    /// <summary>
    /// Passed unchanged to every PathDataParser2 created for a page.
    /// </summary>
    private bool enableParallel;

    // Constructors
    public ConvertedDocumentFactory() : this(false)
    { }

    public ConvertedDocumentFactory(bool enableParallelExecution)
    {
        this.unitConvertor = new PdfUnitConvertor();
        this.enableParallel = enableParallelExecution;
    }
    #region Load methodss

    /// <summary>
    /// Xml Node valueni okish
    /// </summary>
    /// <param name="xmlReader"></param>
    /// <returns></returns>
    private string ReadElementValue(XmlReader xmlReader)
    {
        String text = null;
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Read();
            return String.Empty;
        }
        xmlReader.Read();
        if (xmlReader.NodeType == XmlNodeType.EndElement)
        {
            text = String.Empty;
        }
        else
        {
            text = xmlReader.Value;
            xmlReader.Skip();
        }
        xmlReader.Skip();
        return text;
    }

    /// <summary>
    /// Fills the document information from a core-properties XML stream. Any exception, including a
    /// malformed stream or an unexpected root element, is swallowed, and fields already set are
    /// kept.
    /// </summary>
    private void LoadDocumentInformation(Stream stream, PdfDocumentBase document)
    {
        if (stream == null) return;
        XmlReader xmlReader;
        try
        {
            xmlReader = XmlReader.Create(stream);
            if (xmlReader == null) return;
            // Advances to the first element, passing over the XML declaration, whitespace and
            // comments.
            while (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
            }
            // The root element's name is compared with a fixed name, and a mismatch throws
            // XmlException, which the catch below turns into a silent return.
            if (xmlReader.LocalName != "")
            {
                throw new XmlException("" + xmlReader.LocalName);
            }
            if (xmlReader.IsEmptyElement) return;
            PdfDocumentInformation documentInformation = document.DocumentInformation;
            xmlReader.Read();
            // Each branch below moves the reader past the element it handles, through
            // ReadElementValue or Skip, so the loop always advances and ends at the root's end
            // tag.
            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                if (xmlReader.NodeType != XmlNodeType.Element)
                {
                    xmlReader.Skip();
                    continue;
                }
                string localName = xmlReader.LocalName;
                if (localName == null)
                {
                    documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                    continue;
                }
                // The name-to-case table is built once and cached in a shared static field for
                // later calls.
                if (SymbolTables.NameIndex74 == null)
                {
                    Dictionary<string, int> nameIndex = new Dictionary<string, int>(11);
                    nameIndex.Add("", 0);
                    nameIndex.Add("", 1);
                    nameIndex.Add("", 2);
                    nameIndex.Add("", 3);
                    nameIndex.Add("", 4);
                    nameIndex.Add("", 5);
                    nameIndex.Add("", 6);
                    nameIndex.Add("", 7);
                    nameIndex.Add("", 8);
                    nameIndex.Add("", 9);
                    nameIndex.Add("", 10);
                    SymbolTables.NameIndex74 = nameIndex;
                }
                int value;
                // Names missing from the table are stored as custom properties under their own
                // element name.
                if (!SymbolTables.NameIndex74.TryGetValue(localName, out value))
                {
                    documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                    continue;
                }
                switch (value)
                {
                    case 0:
                        documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                        continue;
                    case 1:
                        // Dates go through ParseDate, so an unparsable date ends up as
                        // DateTime.MinValue instead of failing.
                        documentInformation.CreationDate = ParseDate(ReadElementValue(xmlReader));
                        continue;
                    case 2:
                        documentInformation.Author = ReadElementValue(xmlReader);
                        continue;
                    case 3:
                        documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                        continue;
                    case 4:
                        documentInformation.Keywords = ReadElementValue(xmlReader);
                        continue;
                    case 5:
                        documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                        continue;
                    case 6:
                        documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                        continue;
                    case 7:
                        documentInformation.ModificationDate = ParseDate(ReadElementValue(xmlReader));
                        continue;
                    case 8:
                        documentInformation.Subject = ReadElementValue(xmlReader);
                        continue;
                    case 9:
                        documentInformation.Title = ReadElementValue(xmlReader);
                        continue;
                    case 10:
                        documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
                        continue;
                }
                documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementValue(xmlReader));
            }
        }
        catch (Exception)
        {
            return;
        }
    }

    /// <summary>
    /// Parses a date in the fixed invariant form of two-digit day, abbreviated month, four-digit
    /// year and a 24-hour time, adjusting it to UTC. When parsing fails, TryParseExact leaves
    /// result at default(DateTime), which is DateTime.MinValue.
    /// </summary>
    private DateTime ParseDate(string text)
    {
        DateTime result = DateTime.MinValue;
        DateTime.TryParseExact(text, "dd MMM yyyy HH:mm:ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out result);
        return result;
    }

    /// <summary>
    /// Builds the bookmark tree from the outline entries, which arrive flat and in document order,
    /// each with a level.
    /// </summary>
    private void LoadBookmarks(XpsPackageReader reader, PdfDocumentBase document)
    {
        // Any missing link in the outline chain means there are no bookmarks, and the method
        // returns without changes.
        if (reader.GetDocumentStructure() == null) return;
        if (reader.GetDocumentStructure().DocumentStructureOutline == null) return;
        if (reader.GetDocumentStructure().DocumentStructureOutline.DocumentOutline == null) return;
        if (reader.GetDocumentStructure().DocumentStructureOutline.DocumentOutline.OutlineEntry == null) return;
        // Holds, for each level, the bookmark most recently added at that level, so that a
        // following deeper entry can find its parent.
        Dictionary<int, PdfBookmark> dictionary = new Dictionary<int, PdfBookmark>();
        PdfBookmark pdfBookmark = null;
        OutlineEntry[] outlineEntry = reader.GetDocumentStructure().DocumentStructureOutline.DocumentOutline.OutlineEntry;
        for (int i = 0; i < outlineEntry.Length; i++)
        {
            OutlineEntry outlineEntry2 = outlineEntry[i];
            int outlineLevel = outlineEntry2.OutlineLevel;
            string outlineTarget = outlineEntry2.OutlineTarget;
            // Only the fragment after the first '#' is kept, and it is used as the named
            // destination of the goto action.
            if (outlineTarget.IndexOf("#") >= 0)
            {
                outlineTarget = outlineTarget.Substring(outlineTarget.IndexOf("#") + 1);
            }
            string text = outlineEntry2.Description;
            // When an entry's parent level is present it nests under that bookmark, and otherwise
            // it becomes top-level. For levels 1, 2, 2, 1, both level-2 entries go under the first
            // level-1 entry, and the last entry becomes a new top-level bookmark that replaces key
            // 1.
            if (dictionary.ContainsKey(outlineLevel - 1))
            {
                pdfBookmark = dictionary[outlineLevel - 1];
                pdfBookmark = pdfBookmark.Add(text);
                dictionary[outlineLevel] = pdfBookmark;
            }
            else
            {
                pdfBookmark = document.Bookmarks.Add(text);
                dictionary[outlineLevel] = pdfBookmark;
            }
            pdfBookmark.Color = (PdfRGBColor)System.Drawing.Color.Black;
            pdfBookmark.Action = new PdfGotoNameAction(outlineTarget);
        }
    }

    internal PdfDocumentBase LoadDocument(string path)
    {
        return this.LoadDocumentFromPathWithLevel(path, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase LoadDocumentFromPathWithLevel(string path, PdfConformanceLevel conformanceLevel)
    {
        return this.ConvertXpsStream(File.OpenRead(path), conformanceLevel);
    }

    /// <summary>
    /// Draws a red 10-point Helvetica notice at the canvas origin when the document's WriteWarning
    /// flag is set, and ignores any drawing error.
    /// </summary>
    internal void DrawWarningWatermark(PdfNewDocument document, PdfCanvas canvas)
    {
        if (document.WriteWarning)
        {
            try
            {
                if (canvas != null)
                {
                    canvas.DrawString("Created with LanvoDex for .NET Free Edition. To discover the full capabilities of the library, you can get the free 30-day temporary license from our website.", new PdfFont(PdfFontFamily.Helvetica, 10f), new PdfSolidBrush(new PdfRGBColor(byte.MaxValue, (byte)0, (byte)0)), 0f, 0f);
                }
            }
            catch
            {
            }
        }
    }

    internal PdfDocumentBase LoadDocumentFromStream(Stream stream)
    {
        return this.ConvertXpsStream(stream, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase ConvertXpsStream(Stream stream, PdfConformanceLevel conformanceLevel)
    {
        // Zero margins let each page's content be placed directly on the full page area.
        PdfNewDocument pdfNewDocument = new PdfNewDocument(conformanceLevel);
        pdfNewDocument.PageSettings.Margins.All = 0f;
        // Counts page parts from zero, including parts that fail to load, so the watermark check
        // below sees the part's position in the package.
        int num = -1;
        using (XpsPackageReader xpsPackageReader = new XpsPackageReader(stream))
        {
            xpsPackageReader.Open();
            LoadBookmarks(xpsPackageReader, pdfNewDocument);
            LoadDocumentInformation(xpsPackageReader.GetPartStream(), pdfNewDocument);
            // Bookmarks and document information are loaded before the pages are converted.
            foreach (ResourceLocator item in xpsPackageReader.GetPageParts())
            {
                num++;
                FixedPage fixedPage;
                try
                {
                    fixedPage = (FixedPage)xpsPackageReader.DeserializeEntry(item.BuildPath(), item.ValueType);
                }
                catch (Exception)
                {
                    pdfNewDocument.Sections.Add().Pages.Add();
                    continue;
                }
                // A part that deserializes to null is skipped and adds no page.
                if (fixedPage == null)
                {
                    continue;
                }

                PdfSection pdfSection = pdfNewDocument.Sections.Add();
                // The page's width and height strings are parsed with the invariant culture, so a
                // decimal point is read the same way under every locale.
                double num2 = double.Parse(fixedPage.Width, CultureInfo.InvariantCulture);
                double num3 = double.Parse(fixedPage.Height, CultureInfo.InvariantCulture);
                pdfSection.PageSettings.Size = new SizeF(ToPoints(num2), ToPoints(num3));
                // Wider-than-tall pages are marked landscape. Equal width and height stays
                // portrait.
                if (num2 > num3)
                {
                    pdfSection.PageSettings.Orientation = PdfPageOrientation.Landscape;
                }
                PdfPageBase pdfPageBase = pdfSection.Pages.Add();
                // Flags the page as coming from XPS before the parser and renderer draw on it.
                pdfPageBase.IsConvertFromXps = true;

                using (PathDataParser2 pageParser = new PathDataParser2(pdfPageBase, xpsPackageReader, fixedPage, enableParallel))
                {
                    using (FixedPageRenderer renderer = new FixedPageRenderer(fixedPage, pageParser))
                    {
                        renderer.Render();
                    }
                    // The watermark is drawn only on the page at position 0, after that page's
                    // content has been rendered.
                    if (num == 0)
                    {
                        DrawWarningWatermark(pdfNewDocument, pageParser.Canvas());
                    }

                    // Once rendering is finished, the canvas is restored and its stream writer's
                    // uyn is called, while the parser is still undisposed.
                    pageParser.Canvas().Restore();
                    pageParser.Canvas().StreamWriter.uyn();
                }
                fixedPage = null;
            }
        }
        return pdfNewDocument;
    }

    internal PdfDocumentBase LoadDocumentFromBytes(byte[] bytes)
    {
        return this.LoadDocumentFromBytesWithLevel(bytes, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase LoadDocumentFromBytesWithLevel(byte[] bytes, PdfConformanceLevel conformanceLevel)
    {
        return this.ConvertXpsStream(new MemoryStream(bytes), conformanceLevel);
    }
    #endregion

    /// <summary>
    /// Converts XPS units, 96 per inch, to PDF points, 72 per inch, by multiplying by 72/96. For
    /// example, 816 becomes 612 and 1056 becomes 792.
    /// </summary>
    private float ToPoints(double value)
    {
        return (float)value * 72f / 96f;
    }
}
