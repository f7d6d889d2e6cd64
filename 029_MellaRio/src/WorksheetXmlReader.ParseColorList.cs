/*
 * Reads fill and border definitions from a spreadsheet styles XML stream into fill and
 * border-collection objects, walking a forward-only XmlReader in place. Each parser expects the
 * reader on a particular element, consumes its attributes and children, and leaves the reader at
 * or just past that element's end so the caller can go on with the next sibling. Gradient fills
 * combine a degree attribute with a list of colors and map the angle to a gradient style and
 * shading variant. Pattern fills read their background and foreground colors, swapping them for
 * non-solid gradient patterns. Border sets turn each child element into a per-side line style and
 * color.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    #region private methods
    /// <summary>
    /// Collects the colors of the current level until the first end element, which is left
    /// unconsumed for the caller. Nodes not named as a color are skipped one sibling at a time. An
    /// input with no color entries yields an empty list.
    /// </summary>
    private List<OColor> ParseColorList(XmlReader reader)
    {
        List<OColor> list = new List<OColor>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == ConstStrings.Color)
            {
                // Steps off the color start tag before ReadColor, then skips twice, once for what
                // ReadColor left and once more for the entry itself.
                reader.Read();
                list.Add(ReadColor(reader));
                reader.Skip();
            }
            reader.Skip();
        }
        return list;
    }

    /// <summary>
    /// The degree attribute must be read before moving on, because Read leaves the attribute and
    /// the element's attributes can no longer be reached afterwards.
    /// </summary>
    private XlsFill ParseGradientFill(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        XlsFill ret = new XlsFill();
        ret.FillType = ShapeFillType.Gradient;
        double degree = ParseDegree(reader, XLSXFillAttributes.degree.ToString());
        reader.Read();
        List<OColor> colors = ParseColorList(reader);
        // The first color goes to the pattern color and the second to the main color. A list with
        // fewer than two entries makes these index accesses throw.
        ret.PatternColorObject.CopyFrom(colors[0], true);
        ret.OColor.CopyFrom(colors[1], true);
        // Any count other than three, including two or four, takes the two-color mapping. Exactly
        // three colors use the third shading variant with only four allowed angles.
        if (colors.Count != 3)
        {
            HandleGradientFillDegree(ret, degree);
            return ret;
        }
        ret.GradientVariant = GradientVariantsType.ShadingVariants3;
        int intDegree = 0;
        // A missing attribute (NaN) counts as 0 degrees. The cast truncates, so 45.9 becomes 45
        // and matches Diagonl_Up.
        if (!double.IsNaN(degree))
        {
            intDegree = (int)degree;
        }
        switch (intDegree)
        {
            case 0:
                ret.GradientStyle = GradientStyleType.Vertical;
                break;
            case 45:
                ret.GradientStyle = GradientStyleType.Diagonl_Up;
                break;
            case 90:
                ret.GradientStyle = GradientStyleType.Horizontal;
                break;
            case 135:
                ret.GradientStyle = GradientStyleType.Diagonl_Down;
                break;
            // Angles outside 0, 45, 90 and 135 are rejected for three-color gradients.
            default:
                throw new ArgumentException();
        }
        return ret;
    }

    /// <summary>
    /// Maps the angle to a style and variant. Opposite angles share a style and differ only in
    /// variant: 45 gives Diagonl_Up variant 1, and 225 (45 + 180) gives Diagonl_Up variant 2. NaN
    /// maps to 0, and any other angle throws ArgumentException.
    /// </summary>
    private void HandleGradientFillDegree(XlsFill fill, double degree)
    {
        int axis = double.IsNaN(degree) ? 0 : (int)degree;
        switch (axis)
        {
            case 0:
                fill.GradientStyle = GradientStyleType.Vertical;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;
            case 180:
                fill.GradientStyle = GradientStyleType.Vertical;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;
            case 225:
                fill.GradientStyle = GradientStyleType.Diagonl_Up;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;
            case 45:
                fill.GradientStyle = GradientStyleType.Diagonl_Up;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;
            case 90:
                fill.GradientStyle = GradientStyleType.Horizontal;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;
            case 270:
                fill.GradientStyle = GradientStyleType.Horizontal;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;
            case 315:
                fill.GradientStyle = GradientStyleType.Diagonl_Down;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;
            case 135:
                fill.GradientStyle = GradientStyleType.Diagonl_Down;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;
            default:
                throw new ArgumentException();
        }
    }

    /// <summary>
    /// Leaves the reader positioned on the attribute when it exists. A value that is not a valid
    /// XML double makes XmlConvert throw FormatException.
    /// </summary>
    private double ParseDegree(XmlReader reader, string DegreeName)
    {
        if (!reader.MoveToAttribute(DegreeName))
        {
            return double.NaN;
        }
        else
        {
            return XmlConvert.ToDouble(reader.Value);
        }
    }
    /// <summary>
    /// Parses fill attributes.
    /// </summary>
    /// <returns>New XlsFill object.</returns>
    private XlsFill ParseFill(XmlReader reader, bool isGradient)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // The reader must be on the pattern fill element itself, since its pattern attribute is
        // read before the children.
        if (reader.LocalName != ConstStrings.PatternFill)
        {
            throw new XmlException(ConstStrings.PatternFill + reader.LocalName);
        }
        XlsFill res = new XlsFill();
        if (reader.MoveToAttribute(ConstStrings.PatternAttribute))
        {
            res.Pattern = ParsePattern(reader.Value);
        }
        reader.Read();
        OColor patternColor = null;
        OColor fillColor = null;
        // Only the background and fill child elements are recognized; other children are skipped
        // whole. If a child repeats, the later occurrence replaces the earlier color.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case ConstStrings.BackGround:
                        {
                            // The two colors start from different defaults (BlackCustom for
                            // background, None for fill), and ReadColor then overwrites them with
                            // whatever the element specifies.
                            fillColor = new OColor(ExcelColors.BlackCustom);
                            ReadColor(reader, fillColor);
                            break;
                        }

                    case ConstStrings.Fill:
                        {
                            patternColor = new OColor(ExcelColors.None);
                            ReadColor(reader, patternColor);
                            break;
                        }
                }
            }
            reader.Skip();
        }

        // Consumes the closing pattern fill tag so the caller resumes after this element.
        if (reader.LocalName == ConstStrings.PatternFill)
        {
            reader.Read();
        }
        // For gradient input with any non-solid pattern, background and foreground swap roles
        // before being stored. A solid pattern keeps them as read.
        if (res.Pattern != ExcelPatternType.Solid && isGradient)
        {
            OColor temp = fillColor;
            fillColor = patternColor;
            patternColor = temp;
        }

        // A color element that is absent leaves its side as ExcelColors.None, so both colors are
        // always defined on the returned fill.
        if (patternColor != null)
        {
            res.OColor.CopyFrom(patternColor, true);
        }
        else
        {
            res.OColor.SetKnownColor(ExcelColors.None);
        }

        if (fillColor != null)
        {
            res.PatternColorObject.CopyFrom(fillColor, true);
        }
        else
        {
            res.PatternColorObject.SetKnownColor(ExcelColors.None);
        }
        return res;
    }

    /// <summary>
    /// Parses a pattern fill type.
    /// </summary>
    /// <param name="pattern">String type parameter.</param>  
    /// <returns>ExcelPatternType value.</returns>
    private static ExcelPatternType ParsePattern(string pattern)
    {
        // Matching ignores case. An unknown name makes Enum.Parse throw ArgumentException. The
        // cast relies on XLSXPattern and ExcelPatternType sharing numeric values.
        XLSXPattern excelPattern = (XLSXPattern)Enum.Parse(typeof(XLSXPattern), pattern, true);
        return (ExcelPatternType)excelPattern;
    }
    private List<XlsBordersCollection> ParseBorders(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        List<XlsBordersCollection> ret = new List<XlsBordersCollection>();
        XlsBordersCollection bStyle;
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != ConstStrings.Borders)
        {
            throw new XmlException(ConstStrings.Borders + reader.LocalName);
        }
        // Steps inside the borders element. The loop then ends on its end tag, which is not
        // consumed here.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == ConstStrings.Border)
            {
                // ParseLineStyle advances the reader past the whole border element itself, so this
                // branch needs no Skip. Any other element name stops parsing with an XmlException.
                bStyle = ParseLineStyle(reader);
                ret.Add(bStyle);
            }
            else
            {
                throw new XmlException(ConstStrings.Border + reader.LocalName);
            }
        }
        return ret;
    }
    private XlsBordersCollection ParseLineStyle(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != ConstStrings.IllegalCharsSheet)
        {
            throw new System.Xml.XmlException(ConstStrings.IllegalCharsSheet + reader.LocalName);
        }
        // The two diagonal flags are read up front because they apply to the single diagonal child
        // that may follow. Per XmlConvert, they accept "true", "false", "1" and "0".
        XlsBordersCollection ret = new XlsBordersCollection(aprt.AppImplementation, aprt, true);
        bool hasDiagonalUp = false;
        bool hasDiagonalDown = false;
        if (reader.MoveToAttribute(ConstStrings.DiagonalUp))
        {
            hasDiagonalUp = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(ConstStrings.DiagonalDown))
        {
            hasDiagonalDown = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.IsEmptyElement)
        {
            // A border element with no children yields a collection with no sides set. Read moves
            // past the element.
            reader.Read();
            return ret;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                XLSXBorderIndex borderType;
                CellBorder2 border = ParseStyleBorder(reader, out borderType);
                if (borderType != XLSXBorderIndex.diagonal)
                {
                    // The cast relies on XLSXBorderIndex values matching BordersLineType for every
                    // non-diagonal side.
                    ret.SetBorder((BordersLineType)borderType, border);
                }
                else
                {
                    // One diagonal element feeds both diagonal lines. Cloning gives them the same
                    // style and color but separate ShowDiagonalLine flags, taken from the
                    // diagonalUp and diagonalDown attributes.
                    CellBorder2 diagonalDown = (CellBorder2)border.Clone();
                    ((IBorder)border).ShowDiagonalLine = hasDiagonalUp;
                    ((IBorder)diagonalDown).ShowDiagonalLine = hasDiagonalDown;
                    ret.SetBorder(BordersLineType.DiagonalUp, border);
                    ret.SetBorder(BordersLineType.DiagonalDown, diagonalDown);
                }
            }
            reader.Skip();
        }
        // Moves past the border element's end tag so the caller's loop sees the next sibling.
        reader.Skip();
        return ret;
    }
    private CellBorder2 ParseStyleBorder(XmlReader reader, out XLSXBorderIndex borderType)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new System.Xml.XmlException(ConstStrings.Style + reader.NodeType);
        }
        // The element name picks the side, matched without regard to case. The out value is set
        // before anything else can fail.
        borderType = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);
        CellBorder2 ret = new CellBorder2();
        XLSXBorderLineStyle lStyle;
        if (reader.MoveToAttribute(ConstStrings.Style))
        {
            lStyle = (XLSXBorderLineStyle)Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
            ((IBorder)ret).LineStyle = (LineStyleType)lStyle;
            // Returns to the element so that IsEmptyElement and Read below act on the border
            // element rather than the attribute.
            reader.MoveToElement();
        }
        // A visible line with no color defaults to black. A later color child can still override
        // this.
        if (((IBorder)ret).LineStyle != LineStyleType.None && ((IBorder)ret).KnownColor == ExcelColors.None)
        {
            ((IBorder)ret).OColor.SetKnownColorValue(ExcelColors.Black);
        }
        if (reader.IsEmptyElement)
        {
            return ret;
        }
        reader.Read();
        // Only color children are read, into the border's own color object. The reader is left on
        // this element's end tag for the caller to skip.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ConstStrings.Color)
            {
                ReadColor(reader, ((IBorder)ret).OColor);
            }
            reader.Skip();
        }
        return ret;
    }

    #endregion
}
