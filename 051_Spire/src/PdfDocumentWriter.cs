/*
 * Builds a PDF file by appending it to a stream as it goes. Callers open pages with AddPdfPage and
 * write text, line, rectangle and colour operators into the open page's content stream.
 * SavePdfDocuement then closes the last page and writes the outlines, fonts, page tree, catalog,
 * cross-reference table and trailer. Every object starts through BeginObjSection, which gives it
 * the next object number and records its byte offset for the xref table. Page references and
 * stream length references are worked out by counting ahead, so no other object may start where
 * the code expects a known number.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;

using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.PDF;
using Spire.DataExport.Collections;

internal class PdfDocumentWriter
{
    /// <summary>
    /// Supplies the culture in the constructor and, cast to TextExport, the encoding used for every
    /// write; writing throws while it is null.
    /// </summary>
    private ExportBase m_ExportObj;
    private Stream m_Stream;
    /// <summary>
    /// Holds one "N 0 R" reference per page, pointing to that page's content stream object; its
    /// Count is the page count written to /Pages.
    /// </summary>
    private StringListCollection m_PageList = new StringListCollection();
    /// <summary>
    /// Holds byte offsets in the order objects were started, so entry i belongs to object i+1;
    /// BeginXRefSection writes them in that order.
    /// </summary>
    private ArrayList m_BodyIndexList = new ArrayList();
    /// <summary>
    /// Stream position just after the open page's "stream\r\n"; EndPageWrite subtracts it from the
    /// current position to get the stream length.
    /// </summary>
    private int m_BodyStartPos;
    /// <summary>
    /// Last object number handed out; 0 means none yet, since object 0 is the free entry of the
    /// xref table.
    /// </summary>
    private int m_ObjNum = 0;
    /// <summary>
    /// Keyed by FontName, so font objects are written in key order and a second font with the same
    /// name is rejected by SetPdfFont.
    /// </summary>
    private SortedList m_FontList = new SortedList();
    private PdfFont m_CurrFont = new PdfFont();
    /// <summary>
    /// Used as the stroke width in DrawPDFLine and exposed as TextFontSizeModifier.
    /// </summary>
    private double m_FontSize = 1;
    /// <summary>
    /// Multiplies the font size to space rows in DrawPDFTextRows.
    /// </summary>
    private double m_LineWidth = 1;
    private Color m_ColorOfGraphics = Color.Black;
    private Color m_ColorOfText = Color.Black;
    private PageRect m_A4;
    private PageRect m_MyPrintingRange;
    private CultureInfo m_CurrCulture = CultureInfo.CurrentCulture;
    public PdfDocumentWriter(ExportBase obj, Stream stream)
    {
        m_ExportObj = obj;
        m_Stream = stream;
        if (m_ExportObj != null)
        {
            m_CurrCulture = new CultureInfo(m_ExportObj.Culture.LCID);
        }
        // Forcing "." keeps values such as 12.5 valid PDF numbers in cultures whose decimal
        // separator is a comma; FormatString uses this culture for every number written.
        m_CurrCulture.NumberFormat.NumberDecimalSeparator = ".";
        // The page box is 792 wide and 612 high; the printing range starts at 50,50 with height
        // 562 = 612 - 50 and width 742 = 792 - 50.
        m_A4 = new PageRect();
        m_A4.setX(0);
        m_A4.setY(0);
        m_A4.setH(612);
        m_A4.setW(792);
        m_MyPrintingRange = new PageRect();
        m_MyPrintingRange.setX(50);
        m_MyPrintingRange.setY(50);
        m_MyPrintingRange.setH(562);
        m_MyPrintingRange.setW(742);
    }
    /// <summary>
    /// Gives the next object its number and records where it starts; it must be called before that
    /// object's text is written, because the offset is read from the current length.
    /// </summary>
    private int BeginObjSection()
    {
        //сборка объекта PDF
        m_ObjNum++;
        // The stream length serves as the object's offset because WritePDFDoucument always appends
        // at the end.
        m_BodyIndexList.Add((int)m_Stream.Length);
        return m_ObjNum;
    }
    private string FormatString(string str, params object[] args)
    {
        //возвращает строку определенного формата
        return String.Format(m_CurrCulture, str, args);
    }
    private void WritePDFDoucument(string PDFObject)
    {
        //записывает объект PDF в поток
        m_Stream.Seek(0, SeekOrigin.End);
        if (m_ExportObj == null)
        {
            throw new NullReferenceException("Object refer to Null");
        }
        // Text is encoded with the export's current encoding, so offsets and stream lengths count
        // encoded bytes, not characters.
        byte[] bytePDFObj = (m_ExportObj as TextExport).CurrentEncoding.GetBytes(PDFObject);
        m_Stream.Write(bytePDFObj, 0, bytePDFObj.Length);
    }
    /// <summary>
    /// Writes no bytes; its only effect is the seek to the end of the stream.
    /// </summary>
    private void StartPDFDocument()
    {
        //заполняет заголовок
        WritePDFDoucument("");
    }
    private int CreatePdfDictionaryObject(int PagesObjId, int OutlinesObjId)
    {
        //создает объект Pdf-словаря
        //это корневой объект
        //pages это ссылка на объекты дерева указывающие на объект разделительный для объектов страниц
        int cPdfObjId = BeginObjSection();
        // The format arguments are placed out of order: {2} is the outlines object and {1} the
        // page tree.
        WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
            "<<\r\n" +
            "/Type /Catalog\r\n" +
            "/Outlines {2} 0 R\r\n" +
            "/Pages {1} 0 R\r\n" +
            ">>\r\n" +
            "endobj\r\n", cPdfObjId, PagesObjId, OutlinesObjId));
        return cPdfObjId;
    }
    /// <summary>
    /// Writes an outlines object with no entries (/Count 0) for the catalog to reference.
    /// </summary>
    private int CreatePdfOutlinesObj()
    {
        int cPdfObjId = BeginObjSection();
        WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
            "<<\r\n" +
            "/Type /Outlines\r\n" +
            "/Count 0\r\n" +
            ">>\r\n" +
            "endobj\r\n", cPdfObjId));
        return cPdfObjId;
    }
    private void EndPdfDocument()
    {
        //конец PDF документа
        WritePDFDoucument("%%EOF\r\n");
    }
    /// <summary>
    /// Appends the PDF style suffix from the Font's style, for example "Arial" with Bold and Italic
    /// becomes "Arial,BoldItalic" and with Bold alone "Arial,Bold".
    /// </summary>
    private string ReturnFontStyleCode(string Name, Font fnt)
    {
        StringBuilder newName = new StringBuilder(Name);
        if ((fnt.Style & FontStyle.Bold) == FontStyle.Bold && (fnt.Style & FontStyle.Italic) == FontStyle.Italic)
        {
            newName.Append(",BoldItalic");
        }
        else
        {
            //if bold is used
            if ((fnt.Style & FontStyle.Bold) == FontStyle.Bold)
                newName.Append(",Bold");

            //if italic is used
            if ((fnt.Style & FontStyle.Italic) == FontStyle.Italic)
                newName.Append(",Italic");
        }

        return newName.ToString();
    }
    /// <summary>
    /// Strips ",Bold" from a name, for example "Arial,Bold" becomes "Arial", so the suffix added by
    /// ReturnFontStyleCode is not doubled.
    /// </summary>
    private string ReturnFontStyleCodeString(string Name)
    {
        StringBuilder newName = new StringBuilder(Name);
        newName.Replace(",Bold", string.Empty);
        return newName.ToString();
    }
    /// <summary>
    /// Writes one font object per registered font, then a resource dictionary that maps each
    /// FontName to its object, and returns that dictionary's number for the pages' /Font entry.
    /// </summary>
    private int CreatePdfFontObj()
    {
        //создает объект описывающий шрифт в документе
        StringBuilder temp;
        int iX, BUILDINGID;
        PdfFont tempFont;
        string tempStr;
        temp = new StringBuilder(m_FontList.Count);
        iX = 0;
        while (iX < m_FontList.Count)
        {
            tempFont = (m_FontList.GetByIndex(iX) as PdfFont);
            BUILDINGID = BeginObjSection();
            // Standard fonts use a Type1 base font and encoding looked up by enum index in
            // FontMap; custom fonts are written as TrueType with a widths array.
            if (!tempFont.AllowCustomFont)
            {
                //если используются  шрифты pdf
                WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
                    "<<\r\n" +
                    "/Type/Font\r\n" +
                    "/Name/{1}\r\n" +
                    "/BaseFont/{2}\r\n" +
                    "/Subtype/Type1\r\n" +
                    "/Encoding/{3}\r\n>>\r\nendobj\r\n",
                    BUILDINGID, tempFont.FontName, FontMap.FontsInPdf[(int)tempFont.PdfFontName],
                    FontMap.FontEncoding[(int)tempFont.Encoding]));
            }
            else
            {
                StringBuilder TempWidthchadctar = new StringBuilder(tempFont.ReturnFontLength() * 2);
                int tempIndex = 0;
                while (tempIndex < tempFont.ReturnFontLength())
                {
                    // Widths are scaled to thousandths of the font size and truncated, for example
                    // width 6.5 at size 13 gives 6.5 * 1000 / 13 = 500.
                    TempWidthchadctar.Append(((int)((tempFont.GetWidth(tempIndex) * 1000f) / tempFont.CustomFont.Size)).ToString());
                    TempWidthchadctar.Append(' ');
                    tempIndex++;
                }
                WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
                    "<<\r\n" +
                    "/Type/Font\r\n" +
                    "/Name/{1}\r\n" +
                    "/BaseFont/{2}\r\n" +
                    "/Subtype/TrueType\r\n" +
                    "/Encoding/{3}\r\n" +
                    "/Widths[{4}]\r\n" +
                    ">>\r\n" +
                    "endobj\r\n",
                    BUILDINGID, tempFont.FontName,
                    ReturnFontStyleCode(ReturnFontStyleCodeString(tempFont.CustomFont.Name), tempFont.CustomFont),
                    FontMap.FontEncoding[(int)tempFont.Encoding], TempWidthchadctar.ToString()));
            }
            // Collects the "/Name N 0 R" entry that the resource dictionary written after the loop
            // will hold.
            temp.Append(FormatString("/{0} {1} 0 R\r\n", tempFont.FontName, BUILDINGID));
            iX++;
        }
        tempStr = temp.ToString();
        // With no registered fonts the dictionary is written empty, as "<<\r\n>>".
        int tempID = BeginObjSection();
        WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
            "<<\r\n" +
            "{1}" +
            ">>\r\n" +
            "endobj\r\n", tempID, tempStr));
        return tempID;
    }
    /// <summary>
    /// Writes the page tree and then one page object per entry in m_PageList, all sharing the font
    /// resource FontObjId, and returns the page tree's number.
    /// </summary>
    private int CreatePdfCollectionObj(int FontObjId)
    {
        //собирает сформированный pdf документ
        int iX;
        StringBuilder BodyImage = new StringBuilder(m_PageList.Count);
        string imgStr;
        for (iX = 0; iX < m_PageList.Count; iX++)
        {
            // Kid numbers are predicted before any object starts: the tree will be m_ObjNum + 1
            // and the pages follow it in order. For example, with m_ObjNum 10 and three pages the
            // tree is 11 and the kids are 12, 13 and 14.
            BodyImage.AppendFormat(m_CurrCulture, "{0} 0 R\r\n", m_ObjNum + 2 + iX);
        }
        imgStr = BodyImage.ToString();
        int cObjId = BeginObjSection();
        WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
            "<<\r\n" +
            "/Type /Pages\r\n" +
            "/Count {1}\r\n" +
            "/Kids [\r\n" +
            "{2}\r\n" +
            "]\r\n" +
            ">>\r\n" +
            "endobj\r\n", cObjId, m_PageList.Count, imgStr));
        // These objects must start right after the tree, with nothing in between, so that the
        // numbers match the predicted kids.
        for (iX = 0; iX < m_PageList.Count; iX++)
        {
            int pageObjId = BeginObjSection();
            WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
                "<<\r\n" +
                "/Type /Page\r\n" +
                "/Parent {1} 0 R\r\n" +
                "/Resources << /Font {2} 0 R >>\r\n" +
                "/MediaBox [{3} {4} {5} {6}]\r\n" +
                "/CropBox [{7} {8} {9} {10}]\r\n" +
                "/Contents {11}\r\n" +
                ">>\r\n" +
                "endobj\r\n",
                pageObjId,
                cObjId,
                FontObjId,
                m_A4.getLeft(),
                m_A4.getBottom(),
                m_A4.getRight(),
                m_A4.getTop(),
                m_MyPrintingRange.getLeft(),
                m_MyPrintingRange.getBottom(),
                m_MyPrintingRange.getRight(),
                m_MyPrintingRange.getTop(),
                m_PageList[iX]));
        }
        return cObjId;
    }
    private int BeginXRefSection()
    {
        // Position taken before writing is the start of "xref", which the trailer reports as
        // startxref; earlier writes left it at the end.
        int temp = (int)m_Stream.Position;

        WritePDFDoucument(FormatString("xref\r\n" +
            "0 {0}\r\n" +
            "0000000000 65535 f\r\n", m_ObjNum + 1));

        //формирует раздел
        foreach (int bodyIndex in m_BodyIndexList)
        {
            // Each entry is a 10-digit zero-padded offset, for example 1234 becomes "0000001234",
            // and each line is 20 bytes including "\r\n".
            WritePDFDoucument(FormatString("{0:0000000000} 00000 n\r\n",
                bodyIndex));
        }

        return temp;
    }
    private void EndXRefSection(int PDFFinalObjNum, int xRefStart)
    {
        // /Size counts object 0 as well, so with 14 objects it is 15; /Root points to the catalog.
        WritePDFDoucument(FormatString("trailer\r\n" +
            "<<\r\n" +
            "/Size {0}\r\n" +
            "/Root {1} 0 R\r\n" +
            ">>\r\n" +
            "startxref\r\n" +
            "{2}\r\n", m_ObjNum + 1, PDFFinalObjNum, xRefStart));
    }

    //Public functions
    public void Clear()
    {
        //очищает структуру данных PDF
        m_PageList.Clear();
        // Resets the object numbering, offsets, pages, fonts, sizes and colours; the current font,
        // page boxes, culture and existing stream bytes are not touched.
        m_BodyIndexList.Clear();
        m_ObjNum = 0;
        m_FontList.Clear();
        m_FontSize = 1;
        m_LineWidth = 1;
        m_ColorOfGraphics = Color.Black;
        m_ColorOfText = Color.Black;
        StartPDFDocument();
    }
    /// <summary>
    /// The order matters: the last page must close before other objects start, the catalog needs
    /// the page tree and outlines numbers, the page tree needs the font dictionary, and the xref
    /// must come after every object.
    /// </summary>
    public void SavePdfDocuement()
    {
        //создает pdf документ
        EndPageWrite();
        int OutlinesObjId = CreatePdfOutlinesObj();
        int TempPdfId = CreatePdfFontObj();
        int PdfPageObjectId = CreatePdfCollectionObj(TempPdfId);
        int pageTemp = CreatePdfDictionaryObject(PdfPageObjectId, OutlinesObjId);
        int xrefStart = BeginXRefSection();
        EndXRefSection(pageTemp, xrefStart);
        EndPdfDocument();
    }
    /// <summary>
    /// Closes any open page, starts the content stream object for the new page and records where
    /// its body begins; drawing calls after this write into that stream.
    /// </summary>
    public void AddPdfPage()
    {
        //добаляет страницу для документа
        EndPageWrite();
        int No1 = BeginObjSection();
        m_PageList.Add(FormatString("{0} 0 R", No1));
        // /Length refers to object No1 + 1, which EndPageWrite creates as the very next object, so
        // no other object may start while the page is open.
        WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
            "<< /Length {1} 0 R >>\r\n" +
            "stream\r\n", No1, No1 + 1));
        m_BodyStartPos = (int)m_Stream.Position;
    }
    /// <summary>
    /// Registers a font for the resource dictionary written at save time; a duplicate FontName
    /// throws with the localized "SavePdfFont" message. It does not change the current drawing
    /// font.
    /// </summary>
    public void SetPdfFont(PdfFont TempFont)
    {
        //задайт шрифт для документа
        if (!m_FontList.ContainsKey(TempFont.FontName))
        {
            m_FontList.Add(TempFont.FontName, TempFont);
        }
        else
        {
            throw new Exception(FormatString(ResManager.GetResourceManager().GetString("SavePdfFont"), TempFont.FontName));
        }
    }
    /// <summary>
    /// Runs whenever at least one page exists. It ends the content stream and writes the length
    /// object that the page's /Length refers to.
    /// </summary>
    public void EndPageWrite()
    {
        //закрывает страницу
        if (m_PageList.Count > 0)
        {
            // Measured before "endstream" is written, so the length covers only the bytes of the
            // drawing operators.
            int udShift = (int)(m_Stream.Position - m_BodyStartPos);
            WritePDFDoucument("endstream\r\n" +
                "endobj\r\n");
            WritePDFDoucument(FormatString("{0} 0 obj\r\n" +
                "{1}\r\n",
                BeginObjSection(),
                udShift));
        }
    }
    /// <summary>
    /// Writes one text object at x,y in the current font; if fntColor differs from the current text
    /// colour, that colour is set first and restored afterward.
    /// </summary>
    public void DrawPDFText(int x, int y, string s, Color fntColor)
    {
        //рисует текст в pdf документе
        Color prvColor = Color.Black;
        if (fntColor != m_ColorOfText)
        {
            prvColor = CurrentColorTxt(fntColor);
        }
        // Standard fonts take their size from PdfFont.Size, custom fonts from CustomFont.Size.
        if (!m_CurrFont.AllowCustomFont)
        {
            WritePDFDoucument(FormatString("BT /{0} {1} Tf 1 0 0 1 {2} {3} Tm ({4}) Tj ET ",
                m_CurrFont.FontName,
                m_CurrFont.Size,
                x,
                y,
                s));
        }
        else
        {
            WritePDFDoucument(FormatString("BT /{0} {1} Tf 1 0 0 1 {2} {3} Tm ({4}) Tj ET ",
                m_CurrFont.FontName,
                m_CurrFont.CustomFont.Size,
                x,
                y,
                s));
        }
        if (fntColor != m_ColorOfText)
        {
            CurrentColorTxt(prvColor);
        }
    }
    /// <summary>
    /// Draws each string as its own row, moving down by row index times LineWidth times font size,
    /// truncated. For example, with size 10 and LineWidth 1.5, row 2 is drawn at y - 30.
    /// </summary>
    public void DrawPDFTextRows(int x, int y, StringListCollection stringToDraw)
    {
        //напишет по строкам
        int i = 0;
        if (m_CurrFont.AllowCustomFont == false)
        {
            while (i < stringToDraw.Count)
            {
                DrawPDFText(x, y - ((int)((i * m_LineWidth * m_CurrFont.Size))), stringToDraw[i], m_ColorOfText);
                i++;
            }
        }
        else
        {
            while (i < stringToDraw.Count)
            {
                DrawPDFText(x, y - ((int)((i * m_LineWidth * m_CurrFont.CustomFont.Size))), stringToDraw[i], m_ColorOfText);
                i++;
            }
        }
    }
    /// <summary>
    /// Writes a stroked path from x1,y1 to x2,y2 with the width taken from m_FontSize; a colour
    /// other than m_ColorOfGraphics is set through CurrentColor and restored afterward.
    /// </summary>
    public void DrawPDFLine(double x1, double y1, double x2, double y2, Color colorText)
    {
        Color temp = Color.Black;
        if (colorText != m_ColorOfGraphics)
        {
            temp = CurrentColor(colorText);
        }
        WritePDFDoucument(FormatString("{4} w {0} {1} m {2} {3} l S ",
            x1,
            y1,
            x2,
            y2,
            m_FontSize));
        if (colorText != m_ColorOfGraphics)
        {
            CurrentColor(temp);
        }
    }
    /// <summary>
    /// Writes a filled rectangle; its colour is set and restored through the text colour state, not
    /// the graphics one.
    /// </summary>
    public void FillPdfRectangle(double x, double y, double width, double height, Color colorText)
    {
        Color temp = Color.Black;
        if (colorText != m_ColorOfText)
        {
            temp = CurrentColorTxt(colorText);
        }
        WritePDFDoucument(FormatString("{0} {1} {2} {3} re {4} ",
            x,
            y,
            width,
            height,
            'f'));
        if (colorText != m_ColorOfText)
        {
            CurrentColorTxt(temp);
        }
    }
    /// <summary>
    /// Stores what Clone returns, while the DefaultPdfFont setter stores the given object itself.
    /// </summary>
    public void SetDefaultPdfFont(PdfFont PDFFnt)
    {
        m_CurrFont = PDFFnt.Clone() as PdfFont;
    }
    /// <summary>
    /// Sets the fill colour with "rg" and records it as the text colour, returning the previous one
    /// so callers can restore it. Channels are scaled to 0..1, for example 255 gives 1 and 0 gives
    /// 0.
    /// </summary>
    public Color CurrentColorTxt(Color colorEx)
    {
        Color prvColor = m_ColorOfText;
        byte R = colorEx.R;
        byte G = colorEx.G;
        byte B = colorEx.B;
        WritePDFDoucument(FormatString("{0} {1} {2} rg ", ((float)R / 255), ((float)G / 255), ((float)B / 255)));
        m_ColorOfText = colorEx;
        return prvColor;
    }
    /// <summary>
    /// Writes the same "rg" operator as CurrentColorTxt but records the colour in
    /// m_ColorOfGraphics.
    /// </summary>
    public Color CurrentColor(Color colorEx)
    {
        Color prvColor = m_ColorOfGraphics;
        byte R = colorEx.R;
        byte G = colorEx.G;
        byte B = colorEx.B;
        WritePDFDoucument(FormatString("{0} {1} {2} rg ", ((float)R / 255), ((float)G / 255), ((float)B / 255)));
        m_ColorOfGraphics = colorEx;
        return prvColor;
    }

    //Properties
    public CultureInfo CurrentCulture
    {
        get
        {
            return m_CurrCulture;
        }
        set
        {
            // Null and the same instance are ignored; a new culture replaces the one with the
            // forced "." separator, and its separator is then used in all numbers written.
            if (value == null || value == m_CurrCulture)
            {
                return;
            }
            m_CurrCulture = value;
        }
    }

    public int CurrentObjectNumber
    {
        // Equals the number of objects started since construction or the last Clear.
        get
        {
            return m_ObjNum;
        }
    }
    public PdfFont DefaultPdfFont
    {
        get
        {
            return m_CurrFont;
        }
        set
        {
            // Null and the same instance are ignored.
            if (value == null || value == m_CurrFont)
            {
                return;
            }
            m_CurrFont = value;
        }
    }
    public double TextFontSizeModifier
    {
        // Read as the stroke width by DrawPDFLine.
        get
        {
            return m_FontSize;
        }
        set
        {
            m_FontSize = value;
        }
    }
    public double LineWidth
    {
        // Read as the row spacing factor by DrawPDFTextRows.
        get
        {
            return m_LineWidth;
        }
        set
        {
            m_LineWidth = value;
        }
    }
    public Color FillColor
    {
        // Read-only; it changes only through CurrentColor.
        get
        {
            return m_ColorOfGraphics;
        }
    }
    public Color FontColor
    {
        get
        {
            return m_ColorOfText;
        }
    }
    public PageRect PageSize
    {
        // Written as every page's MediaBox when the document is saved; null and the same instance
        // are ignored.
        get
        {
            return m_A4;
        }
        set
        {
            if (value == null || value == m_A4)
            {
                return;
            }
            m_A4 = value;
        }
    }
    public PageRect PrintableArea
    {
        // Written as every page's CropBox when the document is saved; null and the same instance
        // are ignored.
        get
        {
            return m_MyPrintingRange;
        }
        set
        {
            if (value == null || value == m_MyPrintingRange)
            {
                return;
            }
            m_MyPrintingRange = value;
        }
    }
}
