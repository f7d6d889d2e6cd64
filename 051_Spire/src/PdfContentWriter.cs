/*
 * Writes a PDF document onto a stream as plain text, appending each object at the stream's end and
 * recording its byte offset so a cross-reference table can be written last. A caller calls Reset
 * to start, then BeginPageContent before drawing each page with DrawText, DrawTextLines, DrawLine,
 * FillRectangle and the colour setters, and Save to finish. Save closes the open page, then writes
 * an outline object, the font objects and a resources dictionary, the page tree, the catalog, the
 * xref and the trailer in that order. Later objects refer to numbers handed out to earlier ones,
 * and every number comes from one running counter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.Common;
using Spire.DataExport.Collections;
using Spire.DataExport.PDF;
internal class PdfContentWriter
{
    //Classwide fields
    private ExportBase m_owner;
    private Stream m_destination;
    /// <summary>
    /// Stream position just after the current page's "obj" header; FlushPage subtracts it from the
    /// current position to get that page's content length.
    /// </summary>
    private int m_pdfContentsStart;
    /// <summary>
    /// Last object number handed out by AddObject; numbering starts at 1, so WriteXref declares
    /// m_objectsCount + 1 entries.
    /// </summary>
    private int m_objectsCount;
    /// <summary>
    /// Defaults to the rectangle from 0,0 to 792 by 612 points.
    /// </summary>
    private PageMargins m_cropBox;
    /// <summary>
    /// Defaults to 50 points inside the crop box on each side.
    /// </summary>
    private PageMargins m_mediaBox;
    private StringListCollection m_pdfContents = new StringListCollection();
    /// <summary>
    /// One offset per AddObject call, in object-number order, so index i holds the offset of object
    /// i + 1.
    /// </summary>
    private ArrayList m_locsOfObjects = new ArrayList();
    /// <summary>
    /// Keyed by FontName, so duplicates are rejected by RegisterFont and WriteFonts emits fonts in
    /// key order.
    /// </summary>
    private SortedList m_usedFonts = new SortedList();
    private PdfFont m_currentFont = new PdfFont();
    /// <summary>
    /// Exposed as LineWidth and passed into DrawLine's output.
    /// </summary>
    private double m_textXScale = 1.0;
    /// <summary>
    /// Exposed as TextScale; multiplies the font size to give the line spacing in DrawTextLines.
    /// </summary>
    private double m_textLineScale = 1.0;
    private Color m_currentFillColor = Color.Black;
    private Color m_currentStrokeColor = Color.Black;
    private CultureInfo m_currentCulture = CultureInfo.CurrentCulture;
    public PdfContentWriter(ExportBase exportBase, Stream destination)
    {
        m_owner = exportBase;
        m_destination = destination;
        if(m_owner != null)
            m_currentCulture = new CultureInfo(m_owner.Culture.LCID);
        // Forces "." as the decimal separator so numbers formatted through FormatString read as
        // PDF numbers in any culture, for example 0.5 rather than 0,5.
        m_currentCulture.NumberFormat.NumberDecimalSeparator = ".";
        m_cropBox = new PageMargins();
        m_cropBox.Left = 0;
        m_cropBox.Bottom = 0;
        m_cropBox.Top = 612;
        m_cropBox.Right = 792;
        m_mediaBox = new PageMargins();
        m_mediaBox.Left = 50;
        m_mediaBox.Bottom = 50;
        m_mediaBox.Top = 562;
        m_mediaBox.Right = 742;
    }
    /// <summary>
    /// Records the stream's Length, which is where the next Write appends, before the object's text
    /// is written; the first call after Reset returns 1.
    /// </summary>
    private int AddObject()
    {
        m_objectsCount++;
        m_locsOfObjects.Add((int)m_destination.Length);
        return m_objectsCount;
    }
    #region helper methods
    private string FormatString(string format, params object[] args)
    {
        return String.Format(m_currentCulture, format, args);
    }
    private void Write(string value)
    {
        // Seeks to the end first so every write appends, even after the position has been moved.
        m_destination.Seek(0,SeekOrigin.End);
        if(m_owner == null)
            throw new NullReferenceException();
        // The encoding comes from the owner, which must be a TextExport.
        byte[] bytes = (m_owner as TextExport).CurrentEncoding.GetBytes(value);
        m_destination.Write(bytes, 0, bytes.Length);
    }
    private void WriteHeader()
    {
        Write("\r\n");
    }
    private int WriteCatalog(int pagesObject, int outlineObject)
    {
        int object1 = AddObject();
        Write(FormatString("{0} 0 obj << /Type /Catalog /Pages {1} 0 R >>", object1, pagesObject, outlineObject));
        return object1;
    }
    /// <summary>
    /// Reserves an object number and writes only its header; Save uses it for the outline object.
    /// </summary>
    private int Write()
    {
        int object1 = AddObject();
        Write(FormatString("{0} 0 obj", object1));
        return object1;
    }
    /// <summary>
    /// Appends a style suffix to the name: for a bold, non-italic font named Arial the result is
    /// "Arial/FontBold"; bold with italic gives "/FontBoldItalic", and a plain font leaves the name
    /// unchanged.
    /// </summary>
    private string GetStringWithReplacements(string format, Font font)
    {
        StringBuilder sb = new StringBuilder(format);
        bool bold = (font.Style & FontStyle.Bold) == FontStyle.Bold;
        bool italic = (font.Style & FontStyle.Italic) == FontStyle.Italic;
        if(bold && italic)
            sb.Append("/FontBoldItalic");
        else if(bold)
            sb.Append("/FontBold");
        else if(italic)
            sb.Append("/FontItalic");
        return sb.ToString();
    }
    private string GetStringWithReplacements(string format)
    {
        StringBuilder sb = new StringBuilder(format);
        // Strips line breaks so a font name cannot split the one-line font dictionary.
        sb.Replace("\r\n", String.Empty);
        return sb.ToString();
    }
    #endregion // helper methods
    #region base structures
    private int WriteFonts()
    {
        StringBuilder fontNames = new StringBuilder(m_usedFonts.Count);
        for(int index = 0; index < m_usedFonts.Count; index++)
        {
            PdfFont font = m_usedFonts.GetByIndex(index) as PdfFont;
            // Each font object is numbered before its text is written so the resources dictionary
            // can refer to it.
            int fontLoc = AddObject();
            if(font.AllowCustomFont == false)
            {
                Write(FormatString("{0} 0 obj << /Type /Font /Subtype /Type1 /Name /{1} /BaseFont /{2} /Encoding /{3} >> endobj\r\n", fontLoc, font.FontName, PdfFontTables.PdfFontStringName[(int)font.PdfFontName], PdfFontTables.PdfEncodingStringName[(int)font.Encoding]));
            }
            else
            {
                StringBuilder widths = new StringBuilder(font.ReturnFontLength() * 2);
                for(int fc = 0; fc < font.ReturnFontLength(); fc++)
                {
                    // Widths are in thousandths of the font size and truncated: a glyph width of 6
                    // at size 12 gives 500.
                    widths.Append((int)(font.GetWidth(fc) * 1000f / font.CustomFont.Size));
                    widths.Append(' ');
                }
                Write(FormatString("{0} 0 obj << /Widths [ {4} ] /FirstChar 0 /Type /Font /Subtype /Type1 /Name /{1} /BaseFont /{2} /Encoding /{3} >> endobj\r\n", fontLoc, font.FontName, GetStringWithReplacements(GetStringWithReplacements(font.CustomFont.Name), font.CustomFont), PdfFontTables.PdfEncodingStringName[(int)font.Encoding], widths.ToString()));
            }
            fontNames.Append(FormatString("/{0} {1} 0 R ", font.FontName, fontLoc));
        }
        // Added after all fonts so its Font dictionary can reference each one by number.
        int resources = AddObject();
        Write(FormatString("{0} 0 obj << /ProcSet [ /PDF /ImageC ] /Font << {1} >> >>", resources, fontNames.ToString()));
        return resources;
    }
    private int WritePages(int resources)
    {
        StringBuilder pdfContents = new StringBuilder(m_pdfContents.Count);
        for(int n = 0; n < m_pdfContents.Count; n++)
            pdfContents.AppendFormat(m_currentCulture, "{0} 0 R ", m_objectsCount + 2 + n);
        string temp = pdfContents.ToString();
        int object1 = AddObject();
        Write(FormatString("{0} 0 obj << /Type /Pages /Kids [ {2}] /Count {1} >>", object1, m_pdfContents.Count, temp));
        for(int n = 0; n < m_pdfContents.Count; n++)
        {
            int pageObject = AddObject();
            Write(FormatString("{0} 0 obj << /Type /Page /Parent {1} 0 R {2}", pageObject, object1, resources,
                m_cropBox.Left, m_cropBox.Bottom, m_cropBox.Top, m_cropBox.Right,
                m_mediaBox.Left, m_mediaBox.Bottom, m_mediaBox.Top, m_mediaBox.Right,
                m_pdfContents[n]));
        }
        return object1;
    }
    private int WriteXref()
    {
        // Taken before writing; relies on the last Write having left the position at the end of
        // the stream.
        int pdfXrefLocation = (int)m_destination.Position;
        Write(FormatString("xref\r\n0 {0}\r\n", m_objectsCount + 1));
        // Offsets are written in object-number order, separated by spaces.
        foreach(int pdfLocation in m_locsOfObjects)
            Write(FormatString("{0} ", pdfLocation));
        return pdfXrefLocation;
    }
    private void WriteTrailer(int catalogObject, int pdfXrefLocation)
    {
        Write(FormatString("trailer << /Root {1} 0 R >>\r\nstartxref\r\n{2}", m_objectsCount + 1, catalogObject, pdfXrefLocation));
    }
    private void WriteEOF()
    {
        Write("%%EOF\r\n");
    }
    #endregion // base structures
    #region Document
    /// <summary>
    /// Clears all document state but not the stream itself, so the header is appended at the
    /// stream's current end.
    /// </summary>
    public void Reset()
    {
        m_pdfContents.Clear();
        m_locsOfObjects.Clear();
        m_objectsCount = 0;
        m_usedFonts.Clear();
        m_textXScale = 1.0;
        m_textLineScale = 1.0;
        m_currentFillColor = Color.Black;
        m_currentStrokeColor = Color.Black;
        WriteHeader();
    }
    /// <summary>
    /// The order matters: the font resources number is passed to WritePages, and the pages and
    /// outline numbers to WriteCatalog.
    /// </summary>
    public void Save()
    {
        FlushPage();
        int outlineObject = Write();
        int fontCatalogue = WriteFonts();
        int pagesObject = WritePages(fontCatalogue);
        int catalogObject = WriteCatalog(pagesObject, outlineObject);
        int xrefLocation = WriteXref();
        WriteTrailer(catalogObject, xrefLocation);
        WriteEOF();
    }
    /// <summary>
    /// A font must be registered to appear in the resources dictionary; a second registration under
    /// the same FontName throws, with a resource message formatted with that name.
    /// </summary>
    public void RegisterFont(PdfFont pdfFont)
    {
        if(m_usedFonts.ContainsKey(pdfFont.FontName) == false)
        {
            m_usedFonts.Add(pdfFont.FontName, pdfFont);
            return;
        }
        string format = ResManager.GetResourceManager().GetString("2");
        object[] argss = new object[1] { pdfFont.FontName };
        throw new Exception(FormatString(format, argss));
    }
    /// <summary>
    /// Closes any previous page first, then reserves the content object number and adds one entry
    /// to m_pdfContents, so its count equals the page count.
    /// </summary>
    public void BeginPageContent()
    {
        FlushPage();
        int currTextObject = AddObject();
        m_pdfContents.Add(FormatString("", currTextObject));
        Write(FormatString("{0} 0 obj\r\n", currTextObject, currTextObject + 1));
        m_pdfContentsStart = (int)m_destination.Position;
    }
    /// <summary>
    /// Does nothing before the first BeginPageContent, because m_pdfContents is still empty.
    /// </summary>
    public void FlushPage()
    {
        if(m_pdfContents.Count > 0)
        {
            int contentsLength = (int)(m_destination.Position - m_pdfContentsStart);
            Write("");
            Write(FormatString("", AddObject(), contentsLength));
        }
    }
    #endregion // Document
    #region Basic Drawing
    public void DrawText(int x, int y, string text, Color color)
    {
        // Changes the stroke colour only when it differs from the current one, keeping the
        // previous colour in oldColor.
        Color oldColor = Color.Black;
        if(color != m_currentStrokeColor)
            oldColor = SetStrokeColor(color);
        if(m_currentFont.AllowCustomFont == false)
            Write(FormatString("", m_currentFont.FontName, m_currentFont.Size, x, y, text));
        else
            Write(FormatString("", m_currentFont.FontName, m_currentFont.CustomFont.Size, x, y, text));
        if(color != m_currentStrokeColor)
            SetStrokeColor(oldColor);
    }
    /// <summary>
    /// Line i is drawn i times TextScale times the font size lower, using the custom font size when
    /// AllowCustomFont is set; at size 10, scale 1.5 and y 700 the lines land at 700, 685 and 670.
    /// </summary>
    public void DrawTextLines(int x, int y, StringListCollection lines)
    {
        for(int i = 0; i < lines.Count; i++)
        {
            if(m_currentFont.AllowCustomFont == false)
                DrawText(x, y - (int)(i * m_textLineScale * m_currentFont.Size), lines[i], m_currentStrokeColor);
            else
                DrawText(x, y - (int)(i * m_textLineScale * m_currentFont.CustomFont.Size), lines[i], m_currentStrokeColor);
        }
    }
    /// <summary>
    /// Lines use the fill colour, unlike text and rectangles, which use the stroke colour.
    /// </summary>
    public void DrawLine(double x1, double y1, double x2, double y2, Color color)
    {
        Color oldColor = Color.Black;
        if(color != m_currentFillColor)
            oldColor = SetFillColor(color);
        Write(FormatString("", x1, y1, x2, y2, m_textXScale));
        if(color != m_currentFillColor)
            SetFillColor(oldColor);
    }
    public void FillRectangle(double x, double y, double width, double height, Color color)
    {
        Color oldColor = Color.Black;
        if(color != m_currentStrokeColor)
            oldColor = SetStrokeColor(color);
        Write(FormatString("", x, y, width, height, 'f'));
        if(color != m_currentStrokeColor)
            SetStrokeColor(oldColor);
    }
    /// <summary>
    /// Stores the result of Clone rather than the caller's instance; the CurrentFont setter stores
    /// the reference it is given.
    /// </summary>
    public void SetFont(PdfFont pdfFont)
    {
        m_currentFont = pdfFont.Clone() as PdfFont;
    }
    /// <summary>
    /// Components are scaled to the range 0 to 1, so 255 becomes 1 and 0 stays 0; returns the
    /// colour that was current before the call.
    /// </summary>
    public Color SetStrokeColor(Color color)
    {
        Color oldColor = m_currentStrokeColor;
        Write(FormatString("", color.R / 255f, color.G / 255f, color.B / 255f));
        m_currentStrokeColor = color;
        return oldColor;
    }
    public Color SetFillColor(Color color)
    {
        Color oldColor = m_currentFillColor;
        Write(FormatString("", color.R / 255f, color.G / 255f, color.B / 255f));
        m_currentFillColor = color;
        return oldColor;
    }
    #endregion // Basic Drawing
    #region Properties
    public CultureInfo Culture
    {
        get
        {
            return m_currentCulture;
        }
        set
        {
            // Null and the same instance are ignored; any other value is used as given.
            if(value == null || value == m_currentCulture) return;
            m_currentCulture = value;
        }
    }
    public int ObjectCount
    {
        get
        {
            return m_objectsCount;
        }
    }
    public PdfFont CurrentFont
    {
        get
        {
            return m_currentFont;
        }
        set
        {
            if(value == null || value == m_currentFont) return;
            m_currentFont = value;
        }
    }
    /// <summary>
    /// Backed by the same field that DrawLine writes, not by a separate line-width setting.
    /// </summary>
    public double LineWidth
    {
        get
        {
            return m_textXScale;
        }
        set
        {
            m_textXScale = value;
        }
    }
    public double TextScale
    {
        get
        {
            return m_textLineScale;
        }
        set
        {
            m_textLineScale = value;
        }
    }
    public Color FillColor
    {
        get
        {
            return m_currentFillColor;
        }
    }
    public Color StrokeColor
    {
        get
        {
            return m_currentStrokeColor;
        }
    }
    public PageMargins PageBounds
    {
        get
        {
            return m_cropBox;
        }
        set
        {
            // Null and the same instance are ignored, so the crop box can never become null.
            if(value == null || value == m_cropBox) return;
            m_cropBox = value;
        }
    }
    public PageMargins MarginBounds
    {
        get
        {
            return m_mediaBox;
        }
        set
        {
            if(value == null || value == m_mediaBox) return;
            m_mediaBox = value;
        }
    }
    #endregion // Properties
}
