/*
 * Reads VML-style attributes from an XmlReader onto picture, rectangle-shape and text-box objects
 * during document import. For pictures and rectangles, the style attribute is cut into
 * semicolon-separated blocks, each block is split into a key and a value, and each pair is passed
 * to the matching Apply method. Alternative text, border and layout attributes are then read
 * directly from the reader. Each Read method converts the object it is given with `as`, so a
 * caller must pass the matching type; otherwise the first member access fails on null. LoadTextBox
 * builds a TextBox from two buffered XML streams.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

/// <summary>
/// Represents the main doc data import class.
/// </summary>
internal partial class WordXmlImporter : System.IDisposable
{
	#region Private Methods
	/// <summary>
	/// Fills a DocPicture from the reader's current element. Style pairs are applied first, then
	/// alternative text, then border, cell-layout, wrap-polygon and overlap settings. Attributes
	/// that are absent leave the picture's existing values unchanged.
	/// </summary>
	private void ReadPictureAttributes(XmlReader reader, IDocumentObject obj)//setBoxAttr
    {
        #region Inner variable Definitions

        string[] bocks = null;
        string[] px = null;
        int idx = 0;
        int len = 0;
        string attriValue = null;
        string[] boxAttri = null;

        #endregion
        DocPicture textbox = obj as DocPicture;
        // GetAttribute returns null when the attribute is missing, and in that case the whole
        // style block is skipped.
        string attr = reader.GetAttribute("o");
        if (attr != null)
        {
            //parse o:style
            attr = attr.Trim();
            char[] split = new char[] { ';' };
            // Split without options keeps empty entries, so a trailing ";" produces an empty last
            // block. Only blocks that SplitPropertyPair turns into a non-null pair are applied.
            bocks = attr.Split(split);
            px = new string[] { };
            idx = 0;

            len = bocks.Length;
            while (idx < len)
            {
                px = SplitPropertyPair(bocks[idx]);
                if (px != null)
                {
                    // Pairs are applied in style-string order, so a later key can overwrite an
                    // earlier one. For example, "position:absolute" after
                    // "mso-position-horizontal-relative" resets HorizontalOrigin to Column.
                    ApplyPictureAttribute(textbox, px[0], px[1]);
                }
                idx++;
            }

        }

        //parse border
        textbox.AlternativeText = reader.GetAttribute("title");
        attr = reader.GetAttribute("alt");
        // Border defaults are set only when this attribute equals "t" exactly; any other value,
        // including null, leaves the borders untouched.
        if (attr == "t")
        {
            // Defaults of a single black line at 0.5 are set first, so each attribute read below
            // only overrides the part it supplies.
            textbox.Borders.BorderType = BorderStyle.Single;
            textbox.Borders.LineWidth = 0.5f;
            textbox.Borders.Color = Color.Black;

            attr = reader.GetAttribute("alt");
            if (!string.IsNullOrEmpty(attr))
            {
                attriValue = attr;
                boxAttri = attriValue.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (boxAttri.Length > 0)
                {
                    // Only the first space-separated token is used as the colour.
                    textbox.Borders.Color = ColorTranslator.FromHtml(boxAttri[0]);
                }
            }

            attr = reader.GetAttribute("title");
            if (!string.IsNullOrEmpty(attr))
            {
                textbox.Borders.LineWidth = ParseLineWidth(attr);
            }
        }

        // The namespace URI is looked up by prefix in attributeNames, so the "w" entry must exist
        // before this method runs.
        attr = reader.GetAttribute("layout-in-cell", attributeNames["w"]);
        if (!string.IsNullOrEmpty(attr))
        {
            textbox.LayoutInCell = attr == "1" ? false : true;
        }

        attr = reader.GetAttribute("wrap");
        if (!string.IsNullOrEmpty(attr))
        {
            // The raw wrap string is handed whole to ParsePairs, and its result replaces the
            // picture's WrapPolygon.
            textbox.WrapPolygon = ParsePairs(attr);
        }

        attr = reader.GetAttribute("allowoverlap", attributeNames["o"]);
        if (!string.IsNullOrEmpty(attr))
        {
            textbox.AllowOverlap = attr == "true" || attr == "t" ? false : true;
        }

    }

    /// <summary>
    /// Dispatches one style key to a DocPicture property. Unknown keys and a null key are ignored.
    /// Lengths and margins go through ParseLength2, and alignment and origin keywords go through
    /// their own parsers.
    /// </summary>
    void ApplyPictureAttribute(DocPicture picture, string key, string value)
    {
        string s = key;
        if (s != null)
        {
            if (s == "left")
            {
                picture.HorizontalPosition = ParseLength2(value);
                return;
            }

            if (s == "top")
            {
                picture.VerticalPosition = ParseLength2(value);
                return;
            }

            if (s == "width")
            {
                picture.Width = ParseLength2(value);
                return;
            }

            if (s == "height")
            {
                picture.Height = ParseLength2(value);
                return;
            }

            if (s == "z-index")
            {
                // Parsed with the invariant culture; a non-integer value throws instead of being
                // skipped.
                long index = long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                picture.OrderIndex = index;
                // Zero counts as under the text. For example, "z-index:-5" gives OrderIndex -5 and
                // Behind, while "z-index:3" gives InFrontOfText.
                picture.IsUnderText = index <= 0;
                if (!picture.IsUnderText)
                {
                    picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                }
                else
                {
                    picture.TextWrappingStyle = TextWrappingStyle.Behind;
                }
                return;
            }

            if (s == "mso-position-horizontal")
            {
                picture.HorizontalAlignment = ParseHorizontalAlignment(value);
                return;
            }

            if (s == "mso-position-vertical")
            {
                picture.VerticalAlignment = ParseVerticalAlignment(value);
                return;
            }

            if (s == "mso-position-vertical-relative")
            {
                picture.VerticalOrigin = ParseVerticalOrigin(value);
                return;
            }

            if (s == "mso-position-horizontal-relative")
            {
                picture.HorizontalOrigin = ParseHorizontalOrigin(value);
                return;
            }

            if (s == "margin-left")
            {
                picture.WrapDistanceLeft = ParseLength2(value);
                return;
            }

            if (s == "margin-right")
            {
                picture.WrapDistanceRight = ParseLength2(value);
                return;
            }

            if (s == "margin-top")
            {
                picture.WrapDistanceTop = ParseLength2(value);
                return;
            }

            if (s == "margin-bottom")
            {
                picture.WrapDistanceBottom = ParseLength2(value);
                return;
            }

            if (s == "position")
            {
                // Only the exact value "absolute" sets origins. Any other value is consumed
                // without change, and it still returns so no later check runs.
                if (!string.IsNullOrEmpty(value) && value == "absolute")
                {
                    picture.HorizontalOrigin = HorizontalOrigin.Column;
                    picture.VerticalOrigin = VerticalOrigin.Paragraph;
                }
                return;
            }
        }
    }

    /// <summary>
    /// The VmlRectShape counterpart of ReadPictureAttributes. It reads only the style pairs,
    /// alternative text and border; cell layout, wrap and overlap are not read here.
    /// </summary>
    void ReadShapeAttributes(XmlReader reader, IDocumentObject obj)//setRectAttr
    {
        #region Inner variable Definitions

        string[] bocks = null;
        string[] px = null;
        int idx = 0;
        int len = 0;
        string attriValue = null;
        string[] boxAttri = null;

        #endregion
        VmlRectShape rect = obj as VmlRectShape;
        string attr = reader.GetAttribute("o");
        if (attr != null)
        {
            //parse o:style
            attr = attr.Trim();
            char[] split = new char[] { ';' };
            bocks = attr.Split(split);
            px = new string[] { };
            idx = 0;

            len = bocks.Length;
            while (idx < len)
            {
                px = SplitPropertyPair(bocks[idx]);
                if (px != null)
                {
                    ApplyShapeAttribute(rect, px[0], px[1]);
                }
                idx++;
            }

        }

        //parse border
        rect.AlternativeText = reader.GetAttribute("title");
        attr = reader.GetAttribute("alt");
        if (attr == "t")
        {
            Borders borders = rect.Borders;
            borders.BorderType = BorderStyle.Single;
            borders.LineWidth = 0.5f;
            borders.Color = Color.Black;
            attr = reader.GetAttribute("alt");
            // Only null is checked here, not empty. An empty string splits into zero tokens, so
            // the colour stays black.
            if (attr != null)
            {
                attriValue = attr;
                boxAttri = attriValue.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (boxAttri.Length > 0)
                {
                    borders.Color = ColorTranslator.FromHtml(boxAttri[0]);
                }
            }

            attr = reader.GetAttribute("title");
            if (attr != null)
            {
                borders.LineWidth = ParseLineWidth(attr);
            }
        }

    }

    /// <summary>
    /// Maps the edge keys and z-index onto a VmlRectShape; every other key is ignored.
    /// </summary>
    void ApplyShapeAttribute(VmlRectShape shape, string key, string value)
    {
        string s = key;
        if (s != null)
        {

            if (s == "left")
            {
                // The parsed length is divided by 127 before it is stored. For example, a
                // ParseLength2 result of 254 makes SetLeft receive 2.
                shape.SetLeft(ParseLength2(value) / 127.0f);
                return;
            }

            if (s == "top")
            {
                shape.SetTop(ParseLength2(value) / 127.0f);
                return;
            }

            if (s == "right")
            {
                shape.SetRight(ParseLength2(value) / 127.0f);
                return;
            }

            if (s == "bottom")
            {
                shape.SetBottom(ParseLength2(value) / 127.0f);
                return;
            }

            if (s == "z-index")
            {
                // This uses int rather than the long used for pictures, so out-of-range values
                // throw OverflowException. The under-text and wrapping rule is the same as for
                // pictures.
                int i = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                ((DocPicture)shape).OrderIndex = i;
                shape.IsUnderText = i <= 0;
                if (!shape.IsUnderText)
                {
                    shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                }
                else
                {
                    shape.TextWrappingStyle = TextWrappingStyle.Behind;
                }
                return;
            }
        }

        return;
    }

    /// <summary>
    /// Builds a TextBox whose content comes from textBoxStream, when one is given, and whose object
    /// data and shape come from shapeStream.
    /// </summary>
    TextBox LoadTextBox(MemoryStream shapeStream, MemoryStream textBoxStream)
    {
        // The stream is rewound because an XmlReader reads from the current position, and a
        // freshly written MemoryStream sits at its end.
        shapeStream.Position = 0;
        XmlReader xReader = XmlReaderFactory.Create(shapeStream);
        TextBox textBox = new TextBox(document);
        // A null textBoxStream is allowed; the text box is then created without parsed content.
        if (textBoxStream != null)
        {
            textBoxStream.Position = 0;
            XmlReader xl = XmlReaderFactory.Create(textBoxStream);
            ParseTextBoxElement(xl, textBox);
        }
        // Object elements are read after the text-box content, so values from the shape element
        // are applied last.
        ReadObjectElements(xReader, textBox);
        ShapeBase shape = ReadShape(shapeStream);
        // If ReadShape returns a shape that is not a ShapeObject, the `as` cast leaves ShapeInfo
        // null.
        textBox.ShapeInfo = shape as ShapeObject;
        return textBox;
    }

    #endregion

}
