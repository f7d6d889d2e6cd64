/*
 * Writes a line or connector shape as DrawingML XML. Serialize opens an anchor element:
 * twoCellAnchor with from/to cell positions when the shape's Worksheet is an XlsWorksheet,
 * relSizeAnchor otherwise. Inside it, an sp element holds the non-visual properties, spPr
 * (transform, preset geometry, fill and line) and an optional style block. The namespace argument
 * is chosen once in Serialize and passed down; some helpers hard-code "a" instead. A separate
 * static path, WriteTextBody, writes a txBody whose paragraphs come from the rich text's
 * formatting runs and newline characters, each run carrying an rPr built from a workbook font.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Interfaces;

class LineShapeWriter : ShapeXmlWriter3
{
    #region WriteMethods

    #region Methods

    /// <summary>
    /// Throws for a null writer or part writer, and throws ArgumentOutOfRangeException when the
    /// shape is not an XlsLineShape. Every element opened here is closed here, so the call leaves
    /// the writer at the depth it had on entry.
    /// </summary>
    public override void Serialize(XmlWriter A_0, XlsShape shape,
        SpreadsheetPartWriter A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
            throw new ArgumentNullException("writer");

        if (A_2 == null)
            throw new ArgumentNullException("partWriter");

        XlsLineShape lineShape = shape as XlsLineShape;

        if (lineShape == null)
            throw new ArgumentOutOfRangeException("shape");

        // The part writer's Package is passed through WriteShapeProperties into WriteFillAndLine,
        // together with the part writer's ShapeRelations.
        AnchorInfo LineProperties = A_2.Package;

        string str;
        // The namespace argument is "xdr" when the parent collection belongs to a worksheet and
        // "a" otherwise; it is reused for the anchor, sp, cNvSpPr, cxnSpLocks, spPr and style
        // elements.
        if (shape.ParentShapes.Worksheet != null)
        {
            str = "xdr";
        }
        else
        {
            str = "a";
        }

        XlsWorksheet sheet = shape.Worksheet as XlsWorksheet;
        // This test is separate from the namespace choice above and uses shape.Worksheet. When it
        // fails, sheet stays null and is passed as null to both WriteCellAnchor calls.
        if (sheet != null)
        {
            A_0.WriteStartElement("twoCellAnchor", str);
            A_0.WriteAttributeString("type", ShapeXmlWriter3.GetAnchorType(shape));
        }
        else
        {
            A_0.WriteStartElement("relSizeAnchor", str);
        }

        // The from position (left column, top row) is written before the to position (right
        // column, bottom row), each with its offset.
        WriteCellAnchor(A_0, "from", shape.LeftColumn,
            shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, sheet, str);
        WriteCellAnchor(A_0, "to", shape.RightColumn,
            shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, sheet, str);

        // sp is closed before clientData is written, so clientData becomes a sibling of sp inside
        // the anchor.
        A_0.WriteStartElement("sp", str);

        WriteNonVisualShapeProperties(A_0, lineShape, A_2, str);
        WriteShapeProperties(A_0, lineShape, LineProperties, A_2.ShapeRelations, str);

        // The style block is skipped entirely when the shape has no style properties.
        if (lineShape.HasStyleProperties)
        {
            WriteStyle(A_0, lineShape, str);
        }

        A_0.WriteEndElement();

        if (sheet != null)
        {
            // clientData is written only for twoCellAnchor; relSizeAnchor gets none.
            A_0.WriteElementString("clientData", str, string.Empty);
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes one child per entry in StyleProperties, in the dictionary's enumeration order. The
    /// children use "a" rather than ns.
    /// </summary>
    private void WriteStyle(XmlWriter A_0, XlsLineShape A_1, string ns)
    {
        if (A_0 == null)
            throw new ArgumentNullException("writer");

        if (A_1 == null)
            throw new ArgumentNullException("lineShape");

        A_0.WriteStartElement("style", ns);

        foreach (KeyValuePair<string, StyleProperty> pair in A_1.StyleProperties)
        {
            WriteStyleProperty(A_0, pair.Value, "a");
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes an element named by GetName with an idx attribute. Each color form is tested on its
    /// own, so a property can emit schemeClr, prstClr and srgbClr together: scheme when non-empty,
    /// preset when not Transparent, and RGB when non-empty.
    /// </summary>
    private void WriteStyleProperty(XmlWriter A_0, StyleProperty A_1, string ns)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        A_0.WriteStartElement(A_1.GetName(), ns);
        A_0.WriteAttributeString("idx", A_1.GetIndex().ToString());

        if (A_1.GetSchemeColor() != string.Empty)
        {
            ChartXmlHelper.WriteColor(A_0, A_1, "schemeClr");
        }

        if (A_1.GetPresetColor() != PresetColors.Transparent)
        {
            ChartXmlHelper.WriteColor(A_0, A_1, "prstClr");
        }

        if (A_1.GetRgbColor() != string.Empty)
        {
            ChartXmlHelper.WriteColor(A_0, A_1, "srgbClr");
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// The transform uses the shape's Coordinates2007 rectangle. The X/Y values become the off
    /// element and Width/Height become the ext element; geometry, then fill and line, follow in
    /// that order.
    /// </summary>
    private void WriteShapeProperties(XmlWriter A_0, XlsLineShape A_1, AnchorInfo A_2, RelationsCollection A_3, string ns)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("lineShape");
        }

        A_0.WriteStartElement("spPr", ns);
        Rectangle coordinates = A_1.Coordinates2007;
        this.WriteTransform(A_0, "a", "ext", coordinates.X, coordinates.Y, coordinates.Width, coordinates.Height, A_1);
        this.WritePresetGeometry(A_0, A_1);
        this.WriteFillAndLine(A_0, A_1, A_2, A_3);

        A_0.WriteEndElement();
    }

    /// <summary>
    /// A_1 is the namespace argument for xfrm and A_2 for its off and ext children. A_3..A_6 are
    /// written verbatim as x, y, cx and cy.
    /// </summary>
    internal void WriteTransform(XmlWriter A_0, string A_1, string A_2, int A_3, int A_4, int A_5, int A_6, XlsLineShape A_7)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        A_0.WriteStartElement("xfrm", A_1);

        if (A_7.Rotation != 0)
        {
            // Rotation is scaled by 60000, so 45 becomes "2700000". A rotation of 0 writes no rot
            // attribute.
            int num = A_7.Rotation * 60000;
            A_0.WriteAttributeString("rot", num.ToString());
        }

        // flipH and flipV are written only when set, as "1"; absent means not flipped.
        if (A_7.FlipH)
        {
            A_0.WriteAttributeString("flipH", "1");
        }
        if (A_7.FlipV)
        {
            A_0.WriteAttributeString("flipV", "1");
        }

        A_0.WriteStartElement("off", A_2);
        A_0.WriteAttributeString("x", A_3.ToString());
        A_0.WriteAttributeString("y", A_4.ToString());
        A_0.WriteEndElement();
        A_0.WriteStartElement("ext", A_2);
        A_0.WriteAttributeString("cx", A_5.ToString());
        A_0.WriteAttributeString("cy", A_6.ToString());
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Maps the line type to a preset name and then writes an adjustment list.
    /// </summary>
    protected void WritePresetGeometry(XmlWriter A_0, XlsLineShape A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        A_0.WriteStartElement("a", "prstGeom");

        LineShapeType lineShapeType = A_1.LineShapeType;
        // Line maps to "line", CurveLine to "curvedConnector3" and ElbowLine to "bentConnector3".
        // Any other value writes no prst attribute.
        switch (lineShapeType)
        {
            case LineShapeType.Line:
                A_0.WriteAttributeString("prst", "line");
                break;

            case LineShapeType.CurveLine:
                A_0.WriteAttributeString("prst", "curvedConnector3");
                break;

            case LineShapeType.ElbowLine:
                A_0.WriteAttributeString("prst", "bentConnector3");
                break;
        }

        A_0.WriteStartElement("a", "avLst");
        // Only connector types get a guide. It is one gd named "adj" whose formula is "val " plus
        // MiddleOffset, so 50000 gives "val 50000". A straight Line gets an empty list.
        if (A_1.LineShapeType != LineShapeType.Line)
        {
            A_0.WriteStartElement("a", "gd");
            A_0.WriteAttributeString("name", "adj");
            A_0.WriteAttributeString("fmla", string.Format("val {0}", A_1.MiddleOffset));
            A_0.WriteEndElement();
        }
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }

    /// <summary>
    /// The base class's non-visual output is written inside cNvSpPr before the empty cxnSpLocks
    /// child, and both are closed by the final end element.
    /// </summary>
    private void WriteNonVisualShapeProperties(XmlWriter A_0, XlsLineShape A_1, SpreadsheetPartWriter A_2, string ns)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_1 == null)
            throw new ArgumentNullException("ChartLine");
        A_0.WriteStartElement("cNvSpPr", ns);
        base.WriteNonVisualProperties(A_0, A_1, A_2, ns);

        A_0.WriteStartElement("cxnSpLocks", ns);
        A_0.WriteEndElement();

        A_0.WriteEndElement();
    }

    /// <summary>
    /// A_1 is the namespace argument for txBody. RichText is cast directly to RichTextString, so
    /// any other type throws InvalidCastException. Body properties, list style and paragraphs are
    /// written in that order.
    /// </summary>
    public static void WriteTextBody(XmlWriter A_0, string A_1, LineShapeBase A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_2 == null)
        {
            throw new ArgumentNullException("textBox");
        }

        RichTextString richTextString = (RichTextString)A_2.RichText;

        A_0.WriteStartElement("txBody", A_1);

        WriteBodyProperties(A_0, richTextString, A_2);

        WriteListStyle(A_0, richTextString);

        WriteParagraphs(A_0, richTextString, A_2);

        A_0.WriteEndElement();
    }

    /// <summary>
    /// A_2 must be non-null; WriteTextBody checks this before calling.
    /// </summary>
    private static void WriteBodyProperties(XmlWriter A_0, RichTextString A_1, LineShapeBase A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("richTextString");
        }

        Dictionary<string, string> unknownBodyProperties;

        A_0.WriteStartElement("a", "bodyPr");
        unknownBodyProperties = A_2.UnknownBodyProperties;
        // Stored body attributes are copied verbatim as name/value pairs onto bodyPr, before any
        // attribute the helpers below add.
        if (unknownBodyProperties != null && unknownBodyProperties.Count > 0)
        {
            using (Dictionary<string, string>.Enumerator enumerator = unknownBodyProperties.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, string> current = enumerator.Current;
                    A_0.WriteAttributeString(current.Key, current.Value);
                }
            }
        }

        WriteTextRotation(A_0, A_2);
        WriteVerticalAnchor(A_0, A_2);

        A_0.WriteEndElement();
    }

    /// <summary>
    /// anchor is omitted for Top. Other values are cast to XLSXCommentVAlign and written by member
    /// name, which relies on the two enums sharing numeric values.
    /// </summary>
    private static void WriteVerticalAnchor(XmlWriter A_0, LineShapeBase A_1)
    {
        if (A_1.VAlignment != CommentVAlignType.Top)
        {
            A_0.WriteAttributeString("anchor", ((XLSXCommentVAlign)A_1.VAlignment).ToString());
        }
    }

    private static void WriteTextRotation(XmlWriter A_0, LineShapeBase A_1)
    {
        var h = A_1.TextRotation;
    }

    /// <summary>
    /// Only validates its inputs and writes an empty lstStyle element.
    /// </summary>
    private static void WriteListStyle(XmlWriter A_0, RichTextString A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("richTextString");
        }

        A_0.WriteStartElement("a", "lstStyle");
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes one or more paragraphs. Formatting runs split the text by font, and each '\n' inside
    /// a run closes the current paragraph and opens a new one.
    /// </summary>
    private static void WriteParagraphs(XmlWriter A_0, RichTextString A_1, LineShapeBase A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("richTextString");
        }

        A_0.WriteStartElement("a", "p");

        RichTextString2 _TextObject = A_1.TextObject;

        int index = 0;
        XlsWorkbook workbook = A_1.Workbook;
        XlsFontsCollection innerFonts = workbook.InnerFonts;
        string text = _TextObject.GetText();

        WriteParagraphProperties(A_0, workbook, A_2);

        // Run positions are character offsets. If the first run starts after 0, a run keyed at 0
        // with the default font index (negative becomes 0) is set on the object ShallowCopy
        // returns, so the leading characters get a font. For example, "abcdef" with one run at 3
        // gains a run at 0 and is written as "abc" and "def".
        if (_TextObject.GetRunCount() > 0 && _TextObject.GetRunPosition(0) != 0)
        {
            _TextObject = _TextObject.ShallowCopy();
            int num = A_1.DefaultFontIndex;
            SortedList<int, int> formattingRuns = _TextObject.GetRuns();
            formattingRuns[0] = num >= 0 ? num : 0;
        }

        IFont font;
        int num5 = _TextObject.GetRunCount();
        for (int num2 = 0; num2 < num5; num2++)
        {
            int fontIndex = _TextObject.GetRunFont(num2);
            // Each run ends just before the next run's start, or at the text's end for the last
            // run; num3 is the inclusive last index. With runs at 0 and 3 in "abcdef", run 0 gives
            // runEnd 3, num3 2, and Substring(0, 3) = "abc".
            int runEnd = num2 != num5 - 1 ? _TextObject.GetRunPosition(num2 + 1) : text.Length;
            int num3 = runEnd - 1;
            font = innerFonts[fontIndex];
            string str = text.Substring(index, (num3 - index) + 1);
            string[] strArray = null;
            // A text of exactly "\n" yields one empty piece, which writes no run. A run covering
            // the whole text and ending in '\n' drops that newline first, so no empty trailing
            // paragraph is made. Otherwise "ab\ncd" splits into "ab" and "cd".
            if (text == "\n")
            {
                strArray = new string[] { "" };
            }
            else if (text == str && str.EndsWith("\n") && str != "\n")
            {
                str = str.Substring(0, str.Length - 1);
                strArray = str.Split(new char[] { '\n' });
            }
            else
            {
                strArray = str.Split(new char[] { '\n' });
            }

            int num9 = strArray.Length;
            // Between pieces, the current paragraph gets an rPr with the run's font and is closed,
            // and a new p with its own pPr is opened. k newlines therefore produce k+1 paragraphs.
            for (int num8 = 0; num8 < num9; num8++)
            {
                WriteRun(A_0, font, "a", workbook, strArray[num8], A_2);
                if (num8 != num9 - 1)
                {
                    WriteRunProperties(A_0, font, "a", workbook);
                    A_0.WriteEndElement();
                    A_0.WriteStartElement("a", "p");
                    WriteParagraphProperties(A_0, workbook, A_2);
                }
            }

            // The next run's substring starts right after this run's last character.
            index = num3 + 1;
        }

        // Text with no runs is written as a single run in the default font (negative index becomes
        // 0), without splitting on newlines.
        if (num5 == 0 && text != null && text.Length > 0)
        {
            int defaultFontIndex = A_1.DefaultFontIndex;
            if (defaultFontIndex < 0)
            {
                defaultFontIndex = 0;
            }
            font = innerFonts[defaultFontIndex];
            WriteRun(A_0, font, "a", workbook, text, A_2);
        }

        // Closes the last paragraph, whether it was opened at the start or by a newline split.
        A_0.WriteEndElement();
    }

    /// <summary>
    /// The horizontal alignment is cast to XLSXCommentHAlign and written through
    /// WriteNonDefaultAttribute as algn, with "l" passed as the default for comparison.
    /// </summary>
    private static void WriteParagraphProperties(XmlWriter A_0, IWorkbook A_1, LineShapeBase A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("workbook");
        }
        if (A_2 == null)
        {
            throw new ArgumentNullException("textBox");
        }

        A_0.WriteStartElement("a", "pPr");
        XLSXCommentHAlign alignment = (XLSXCommentHAlign)A_2.HAlignment;
        XLSXCommentHAlign right = XLSXCommentHAlign.l;

        PageSetupWriter.WriteNonDefaultAttribute(A_0, "algn", alignment.ToString(), right.ToString());
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Empty text writes nothing, so empty pieces from a newline split add no r element. The prefix
    /// applies only to rPr; r and t use "a" as their first argument.
    /// </summary>
    private static void WriteRun(XmlWriter A_0, IFont A_1, string prefix, IWorkbook A_3, string text, LineShapeBase A_5)
    {
        if (text.Length > 0)
        {
            A_0.WriteStartElement("a", "r");
            WriteRunProperties(A_0, A_1, prefix, A_3);
            A_0.WriteStartElement("a", "t");
            A_0.WriteString(text);
            A_0.WriteEndElement();
            A_0.WriteEndElement();
        }
    }

    /// <summary>
    /// A_1 must implement IInternalFont, because font.Font is read without a check. The prefix must
    /// be non-empty, or ArgumentException is thrown.
    /// </summary>
    public static void WriteRunProperties(XmlWriter A_0, IFont A_1, string prefix, IWorkbook A_3)
    {
        if (A_0 == null)
            throw new ArgumentNullException("writer");

        if (A_1 == null)
        {
            throw new ArgumentNullException("font");
        }

        if (prefix == null || prefix.Length == 0)
        {
            throw new ArgumentException("prefix");
        }

        A_0.WriteStartElement(prefix, "rPr");
        IInternalFont font = A_1 as IInternalFont;

        // Falls back to the current culture's name when the font stores no language.
        if (font.Font.Language != null)
        {
            A_0.WriteAttributeString("lang", font.Font.Language);
        }
        else
        {
            A_0.WriteAttributeString("lang", System.Globalization.CultureInfo.CurrentCulture.Name);
        }

        string str3;
        if (A_1.IsBold)
        {
            str3 = "1";
        }
        else
        {
            str3 = "0";
        }
        string italic;
        if (A_1.IsItalic)
        {
            italic = "1";
        }
        else
        {
            italic = "0";
        }
        // dirty is "0" for fonts with a custom name and "1" otherwise. b and i are always written,
        // as "1" or "0".
        A_0.WriteAttributeString("dirty", font.Font.HasCustomFontName ? "0" : "1");
        A_0.WriteAttributeString("b", str3);
        A_0.WriteAttributeString("i", italic);

        // A strikethrough type of "sng" writes sngStrike; any other type writes dblStrike.
        if (A_1.IsStrikethrough)
        {
            string str2;
            if (A_1.StrikethroughType == "sng")
            {
                str2 = "sngStrike";
                A_0.WriteAttributeString("strike", str2);
            }
            else
            {
                str2 = "dblStrike";
                A_0.WriteAttributeString("strike", str2);
            }
        }

        // Point size is scaled by 100 and truncated, so 10.5 gives "1050" and 11.25 gives "1125".
        int num2 = (int)(A_1.Size * 100.0);
        str3 = num2.ToString(); A_0.WriteAttributeString("sz", str3);

        // Single underline writes "sng", any other non-None style writes "dbl", and None writes no
        // u attribute.
        if (A_1.Underline == FontUnderlineType.Single)
        {
            A_0.WriteAttributeString("u", "sng");
        }
        else if (A_1.Underline != FontUnderlineType.None)
        {
            A_0.WriteAttributeString("u", "dbl");
        }

        // Subscript gives -25000 and superscript 30000. Because superscript is checked second, it
        // wins when both are set.
        int baseline = 0;
        if (A_1.IsSubscript)
        {
            baseline = -25000;
        }
        if (A_1.IsSuperscript)
        {
            baseline = 30000;
        }
        if (baseline != 0)
        {
            A_0.WriteAttributeString("baseline", baseline.ToString());
        }

        // The font color is written by ChartXmlHelper.WriteColor inside its own element, ahead of
        // any typeface element.
        A_0.WriteStartElement("a", "latin");
        ChartXmlHelper.WriteColor(A_0, A_1.Color);
        A_0.WriteEndElement();

        // Only one typeface element is written, with Latin taking precedence over East Asian, and
        // East Asian over complex script. For a zh-CN Latin font, the two listed names are written
        // as "SimSun" and other names as the inner font's FontName. A null FontName in the last
        // two branches writes no typeface.
        if (font.Font.HasLatin)
        {
            A_0.WriteStartElement("latin", "typeface");
            if (font.Font.Language == "zh-CN" && font.Font.FontName != null)
            {
                if (font.Font.FontName == "宋体" || font.Font.FontName == "新宋体")
                {
                    A_0.WriteAttributeString("typeface", "SimSun");
                }
                else
                {
                    A_0.WriteAttributeString("typeface", font.Font.FontName);
                }
            }
            else
            {
                A_0.WriteAttributeString("typeface", A_1.FontName);
            }
            A_0.WriteEndElement();
        }
        else if (font.Font.HasEastAsianFont && A_1.FontName != null)
        {
            A_0.WriteStartElement("ea", "typeface");
            A_0.WriteAttributeString("typeface", A_1.FontName);
            A_0.WriteEndElement();
        }
        else if (A_1.FontName != null)
        {
            A_0.WriteStartElement("cs", "typeface");
            A_0.WriteAttributeString("typeface", A_1.FontName);
            A_0.WriteEndElement();
        }

        // Closes rPr.
        A_0.WriteEndElement();
    }

    #endregion

    #endregion
}
