/*
 * Converts an XPS package, given as a file path, stream or byte array, into a new PDF document,
 * and every entry point funnels into ConvertXpsStream. That method loads the package, copies its
 * outline entries into PDF bookmarks and its core properties into the document information, then
 * builds one PDF section per page reference. Each page is sized from the XPS page dimensions and
 * drawn through a GlyphsRenderer. A red notice is drawn on the first page when the PDF document's
 * WriteWarning flag is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;

/// <summary>
/// XPS to PDF convertor
/// </summary>
internal class XpsConverter
{
    #region Privates
    private PdfUnitConvertor convertor;
    /// <summary>
    /// Handed unchanged to every GlyphsRenderer created during conversion.
    /// </summary>
    private bool writeWarning;
    #endregion

    #region Constructors
    /// <summary>
    /// Default constructor
    /// </summary>
    public XpsConverter()
        : this(false)
    {
    }

    /// <summary>
    /// Constructor with the warning option
    /// </summary>
    public XpsConverter(bool writeWarning)
    {
        this.convertor = new PdfUnitConvertor();
        this.writeWarning = writeWarning;
    }
    #endregion

    #region Methods
    //读取
    private String ReadNextString(XmlReader xmlReader) {
        String text = null;

        // For a self-closing element such as <title/>, a single Read moves past it and there is no
        // text to take.
        if (xmlReader.IsEmptyElement)
        {
            //Move to the next element because we are not interested there is no data.
            xmlReader.Read();

            //Return
            return String.Empty;
        }

        //Read the text node
        xmlReader.Read();

        // An element written as <title></title> lands straight on its end element, which the final
        // Skip below then passes.
        if (xmlReader.NodeType == XmlNodeType.EndElement)
        {
            text = String.Empty;
        }
        else
        {
            //Store the text
            text = xmlReader.Value;

            //CUT unnessesart element
            xmlReader.Skip();
        }

        //Skip the end element
        xmlReader.Skip();

        return text;
    }

    //获取信息
    private void GetDocPropertiesCore(Stream dpcore, PdfDocumentBase pdf)
    {
        if (dpcore == null)
            return;
        PdfDocumentInformation docInfo;

        try
        {
            XmlReader xml = XmlReader.Create(dpcore);

            // Advances past the XML declaration and any whitespace to the root element, whose
            // children hold the properties.
            while (xml.NodeType != XmlNodeType.Element)
            {
                xml.Read();
            }

            if (xml.IsEmptyElement)
                return;

            docInfo = pdf.DocumentInformation;
            xml.Read();

            // The loop ends at the root's end element, because ReadNextString and Skip each leave
            // the reader just after the node they handled.
            while (xml.NodeType != XmlNodeType.EndElement)
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.LocalName)
                    {
                        case "creator":
                            docInfo.Author = ReadNextString(xml);
                            break;
                        case "title":
                            docInfo.Title = ReadNextString(xml);
                            break;
                        case "subject":
                            docInfo.Subject = ReadNextString(xml);
                            break;
                        case "keywords":
                            docInfo.Keywords = ReadNextString(xml);
                            break;
                        case "created":
                            docInfo.CreationDate = ConvertXpsDateTimeToPdfDateTime(ReadNextString(xml));
                            break;
                        case "modified":
                            docInfo.ModificationDate = ConvertXpsDateTimeToPdfDateTime(ReadNextString(xml));
                            break;
                        default:
                            // Any property name without a dedicated field, for example "category",
                            // is stored as a custom entry under its local name.
                            docInfo.SetCustomerDefined(xml.LocalName, ReadNextString(xml));
                            break;
                    }
                }
                else
                {
                    xml.Skip();
                }
            }
        }
        catch (Exception)
        {
            //Suppress file parsing errors
        }
    }

    private DateTime ConvertXpsDateTimeToPdfDateTime(string value)
    {
        DateTime result = DateTime.MinValue;
        // The input must match the format exactly, including seven fraction digits and an offset.
        // If parsing fails, TryParseExact leaves result at DateTime.MinValue, which is returned.
        DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffffffzzz", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out result);
        return result;
    }

    //内容部分
    private void GetOutlineCore(sprᾒ outlineCore, PdfDocumentBase pdf)
    {
        Dictionary<int, PdfBookmark> itemsLevel;
        String target;
        int level;
        String name;
        PdfBookmark item = null;

        // Each link in the structure chain is checked, and a missing one means the document simply
        // gets no bookmarks.
        if (outlineCore.DocumentStructure() == null)
            return;
        if (outlineCore.DocumentStructure().DocumentStructureOutline == null)
            return;
        if (outlineCore.DocumentStructure().DocumentStructureOutline.DocumentOutline == null)
            return;
        if (outlineCore.DocumentStructure().DocumentStructureOutline.DocumentOutline.OutlineEntry == null)
            return;

        // Maps each outline level to the most recent bookmark created at that level, so that later
        // deeper entries can find their parent.
        itemsLevel = new Dictionary<int, PdfBookmark>();

        foreach (OutlineEntry outline in outlineCore.DocumentStructure().DocumentStructureOutline.DocumentOutline.OutlineEntry)
        {
            level = outline.OutlineLevel;

            target = outline.OutlineTarget;
            if (target.IndexOf("#") >= 0)
            {
                // Only the fragment after "#" is kept as the named destination, so
                // "Page1.fpage#Intro" becomes "Intro". A target with no "#" is used whole.
                target = target.Substring(target.IndexOf("#") + 1);
            }

            name = outline.Description;
            // With levels 1, 2, 3, 2, the first entry becomes a top-level bookmark, the second
            // nests under it and the third under the second. The fourth nests under the first
            // again and replaces the level-2 map entry. An entry whose parent level was never seen
            // becomes top level.
            if (itemsLevel.ContainsKey(level - 1))
            {
                item = itemsLevel[(level - 1)].Add(name);
                itemsLevel[level] = item;
            }
            else
            {
                item = pdf.Bookmarks.Add(name);
                itemsLevel[level] = item;
            }

            item.Color = (PdfRGBColor)Color.Black;
            item.Action = new LanvoDex.Actions.PdfGotoNameAction(target);
        }
    }

    internal void DrawWriteWarning(PdfNewDocument pdf, PdfCanvas canvas)
    {
        if (pdf.WriteWarning)
        {
            try
            {
                if (canvas != null)
                {
                    // Drawn at the canvas origin in 10-point Helvetica red. Any drawing failure is
                    // ignored so that conversion continues.
                    canvas.DrawString("The original file has been changed or damaged", new PdfFont(PdfFontFamily.Helvetica, 10), new PdfSolidBrush(new PdfRGBColor(255, 0, 0)), 0, 0);
                }
            }
            catch
            {
            }
        }
    }

    internal PdfDocumentBase LoadFromFile(String pfile)
    {
        return OpenFile(pfile, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase OpenFile(String pfile, PdfConformanceLevel pdfConformanceLevel)
    {
        return ConvertXpsStream(File.OpenRead(pfile), pdfConformanceLevel);
    }

    //打开
    internal PdfDocumentBase LoadFromStream(Stream stream)
    {
        return ConvertXpsStream(stream, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase ConvertXpsStream(Stream stream, PdfConformanceLevel pdfConformanceLevel)
    {
        PdfNewDocument pdf = new PdfNewDocument(pdfConformanceLevel);
        // Margins are zeroed so that the XPS content keeps its own coordinates on the PDF page.
        pdf.PageSettings.Margins.All = 0;
        int pagenum = -1;

        FixedPage xpsDocPage;
        PdfSection section;
        double Width, height;

        using (sprᾒ xps = new sprᾒ(stream))
        {
            // The package must be loaded before its outline, properties or page references are
            // read.
            xps.Load();

            GetOutlineCore(xps, pdf);

            GetDocPropertiesCore(xps.GetStructureStream(), pdf);

            foreach (ResourceLocator objdoc in xps.PageReferences())
            {
                section = null;
                xpsDocPage = null;
                // Counts every page reference, including ones that fail to load, so the warning
                // check below only fires when the first reference itself renders.
                pagenum = pagenum + 1;
                try
                {
                    xpsDocPage = (FixedPage)xps.ᜀ(objdoc.GetResourceName(), objdoc.ResourceType);
                }
                catch (Exception)
                {
                    // A page that cannot be loaded still yields a blank page, so the PDF page
                    // count stays in step with the XPS references. A null result, by contrast,
                    // adds nothing.
                    pdf.Sections.Add().Pages.Add();
                    continue;
                }

                if (xpsDocPage == null)
                    continue;

                // Each XPS page gets its own section because pages may differ in size and
                // orientation.
                section = pdf.Sections.Add();
                Width = double.Parse(xpsDocPage.Width, System.Globalization.CultureInfo.InvariantCulture);
                height = double.Parse(xpsDocPage.Height, System.Globalization.CultureInfo.InvariantCulture);
                //Add support the Horizontal xps page           

                section.PageSettings.Size = new SizeF(ConvertUnit(Width), ConvertUnit(height));
                // A page wider than it is tall, such as 1056 by 816, is marked landscape.
                if (Width > height)
                {
                    section.PageSettings.Orientation = PdfPageOrientation.Landscape;
                }
                PdfPageBase pageInfo = section.Pages.Add();
                pageInfo.IsConvertFromXps = true;
                using (GlyphsRenderer xpsToPdf = new GlyphsRenderer(pageInfo, xps, xpsDocPage, writeWarning))
                {
                    using (sprῡ res = new sprῡ(xpsDocPage, xpsToPdf))
                    {
                        res.ᜁ();
                    }
                    if (pagenum == 0)
                    {
                        DrawWriteWarning(pdf, xpsToPdf.GetCanvas());
                    }
                    // Restore and the stream-writer call come after all drawing, including the
                    // warning, has finished on this page's canvas.
                    xpsToPdf.GetCanvas().Restore();
                    xpsToPdf.GetCanvas().StreamWriter.ᜄ();
                }
            }
        }

        return pdf;
    }

    internal PdfDocumentBase LoadFromBytes(byte[] ptyl)
    {
        return ConvertXpsBytes(ptyl, PdfConformanceLevel.None);
    }

    internal PdfDocumentBase ConvertXpsBytes(byte[] ptyl, PdfConformanceLevel pdfConformanceLevel)
    {
        return ConvertXpsStream(new MemoryStream(ptyl), pdfConformanceLevel);
    }

    private float ConvertUnit(double value)
    {
        // Converts XPS units of 1/96 inch to PDF points of 1/72 inch, so a 816-unit width (8.5
        // inches) becomes 612 points.
        return (float)value * 72f / 96f;
    }
    #endregion
}
