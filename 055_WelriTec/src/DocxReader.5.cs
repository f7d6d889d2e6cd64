/*
 * Builds text boxes and applies VML shape attributes from DOCX XML to document objects.
 * ConvertToTextbox rewinds the main XML stream and, if a VML stream is supplied, reads wrap
 * settings from it first. It then reads shape data from the main stream through a reader and again
 * by passing the stream itself to ReadShape. ReadTextboxVML and ReadShapeVML split the VML "style"
 * attribute into name/value pairs, send each pair to one of the two ReadDocPictureStyle overloads
 * in order, and then turn the stroke attributes into a border.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.IO;
using WelriTec.Documents;
using WelriTec.Interface;
using Color = System.Drawing.Color;
using ColorTranslator = System.Drawing.ColorTranslator;

internal partial class DocxReader : IDisposable
{
    #region TextBox
    /// <summary>
    /// Converts to textbox.  
    /// </summary>
    /// <param name="docxMemoryStream">The docx memory stream.</param>
    /// <param name="vmlMemoryStream">The VML memory stream.</param>
    private TextBox ConvertToTextbox(MemoryStream docxMemoryStream, MemoryStream vmlMemoryStream)
    {
        // Rewinding matters because the reader starts at the stream's current position, and the
        // stream may already have been written or read.
        docxMemoryStream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(docxMemoryStream);
        TextBox textbox = new TextBox(document);
        // The VML stream is optional. When it is null, no wrap properties are read and the text
        // box keeps the values its constructor gave it.
        if (vmlMemoryStream != null)
        {
            vmlMemoryStream.Position = 0;
            XmlReader vmlReader = XmlReaderFactory.Create(vmlMemoryStream);
            ReadWrapProperties(vmlReader, textbox);
        }
        ReadShape2(reader, (IDocumentObject)textbox);
        ShapeBase shape = ReadShape(docxMemoryStream);
        // The "as" cast leaves ShapeInfo null whenever ReadShape returns a ShapeBase that is not a
        // ShapeObject.
        textbox.ShapeInfo = shape as ShapeObject;
        return textbox;
    }
    /// <summary>
    /// vml
    /// </summary>
    private void ReadTextboxVML(XmlReader reader, IDocumentObject docObj)
    {
        DocPicture pic = docObj as DocPicture;
        string style = reader.GetAttribute("style");
        if (style != null)
        {
            style = style.Trim();
            char[] splitChars = { ';' };
            // Split keeps empty segments, such as the one after a trailing semicolon, so they also
            // reach SplitPair. Any pair for which it returns null is skipped.
            string[] styles = style.Split(splitChars);
            string[] pair = new string[2];
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                pair = SplitPair(styles[i]);
                if (pair != null)
                {
                    // Pairs are applied in the order they appear, so when two entries set the same
                    // property, the later one wins.
                    ReadDocPictureStyle(pic, pair[0], pair[1]);
                }
            }
        }
        // XmlReader.GetAttribute returns null for a missing attribute, so a shape without "alt"
        // clears AlternativeText.
        pic.AlternativeText = reader.GetAttribute("alt");
        style = reader.GetAttribute("stroked");
        // Only the exact value "t" turns on the border. It starts as a single black 0.5 line, and
        // strokecolor and strokeweight may then override it.
        if (!string.IsNullOrEmpty(style) && style == "t")
        {
            pic.Borders.BorderType = BorderStyle.Single;
            pic.Borders.LineWidth = 0.5f;
            pic.Borders.Color = Color.Black;
            style = reader.GetAttribute("strokecolor");
            if (!string.IsNullOrEmpty(style))
            {
                char[] splitChars = { ' ' };
                // Only the first space-separated token is used as the colour. For "#FF0000 [3]"
                // the token is "#FF0000".
                string[] strokecolor = style.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                if (strokecolor.Length > 0)
                {
                    pic.Borders.Color = ColorTranslator.FromHtml(strokecolor[0]);
                }
            }
            style = reader.GetAttribute("strokeweight");
            if (!string.IsNullOrEmpty(style))
            {
                pic.Borders.LineWidth = ParseDimension(style);
            }
        }
        // Any non-empty value other than "f" enables LayoutInCell. Unlike the allowoverlap test
        // below, "false" is not treated as off here.
        style = reader.GetAttribute("allowincell", attributeDefaults["o"]);
        if (!string.IsNullOrEmpty(style))
        {
            pic.LayoutInCell = style != "f";
        }
        style = reader.GetAttribute("wrapcoords");
        if (!string.IsNullOrEmpty(style))
        {
            pic.WrapPolygon = ParseCoordinatePairs(style);
        }
        style = reader.GetAttribute("allowoverlap", attributeDefaults["o"]);
        if (!string.IsNullOrEmpty(style))
        {
            pic.AllowOverlap = style != "f" && style != "false";
        }
    }
    /// <summary>
    /// shape
    /// </summary>
    private void ReadShapeVML(XmlReader reader, IDocumentObject docObj)
    {
        ShapeElement pic = docObj as ShapeElement;
        string style = reader.GetAttribute("style");
        if (style != null)
        {
            style = style.Trim();
            char[] splitChars = { ';' };
            string[] styles = style.Split(splitChars);
            string[] pair = new string[2];
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                pair = SplitPair(styles[i]);
                if (pair != null)
                {
                    // Because pic is typed as ShapeElement, this call binds to the ShapeElement
                    // overload, not the DocPicture one.
                    ReadDocPictureStyle(pic, pair[0], pair[1]);
                }
            }
        }
        pic.AlternativeText = reader.GetAttribute("alt");
        style = reader.GetAttribute("stroked");
        // Only null is checked here. An empty strokecolor splits into zero tokens, so the colour
        // stays black.
        if (style != null && style == "t")
        {
            Borders borders = pic.Borders;
            borders.BorderType = BorderStyle.Single;
            borders.LineWidth = 0.5f;
            borders.Color = Color.Black;

            style = reader.GetAttribute("strokecolor");

            if (style != null)
            {
                char[] splitChars = { ' ' };
                string[] strokecolor = style.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                if (strokecolor.Length > 0)
                {
                    borders.Color = ColorTranslator.FromHtml(strokecolor[0]);
                }
            }

            style = reader.GetAttribute("strokeweight");
            if (style != null)
            {
                // The parsed strokeweight replaces the 0.5 default width.
                borders.LineWidth = ParseDimension(style);
            }
        }
    }
    /// <summary>
    /// VML: 
    /// </summary>
    /// <param name="pic"></param>
    /// <param name="pro"></param>
    /// <param name="val"></param>
    private void ReadDocPictureStyle(DocPicture pic, string pro, string val)
    {
        switch (pro)
        {
            case "left":
                pic.HorizontalPosition = ParseLength2(val);
                break;
            case "top":
                pic.VerticalPosition = ParseLength2(val);
                break;
            case "width":
                pic.Width = ParseLength2(val);
                break;
            case "height":
                pic.Height = ParseLength2(val);
                break;
            case "position":
                // An absolute position sets column and paragraph origins. A later
                // mso-position-*-relative entry in the same style string can still replace them.
                if ("absolute" == val)
                {
                    pic.HorizontalOrigin = HorizontalOrigin.Column;
                    pic.VerticalOrigin = VerticalOrigin.Paragraph;
                }
                break;
            case "mso-position-horizontal-relative":
                pic.HorizontalOrigin = ParseHorizontalOrigin(val);
                break;
            case "mso-position-vertical-relative":
                pic.VerticalOrigin = ParseVerticalOrigin(val);
                break;
            case "z-index":
                // z-index is parsed with the invariant culture, and text that is not an integer
                // makes long.Parse throw. For example, "-251658240" gives a value of zero or less,
                // so the picture is placed behind text, while "2" puts it in front of text.
                long orderIndex = long.Parse(val, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture);
                pic.OrderIndex = orderIndex;
                // Zero counts as under text, so z-index 0 also selects the Behind wrapping style.
                pic.IsUnderText = orderIndex <= 0;
                if (pic.IsUnderText)
                {
                    pic.TextWrappingStyle = TextWrappingStyle.Behind;
                }
                else
                {
                    pic.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                }
                break;
            case "mso-position-horizontal":
                pic.HorizontalAlignment = ParseHorizontalAlignment(val);
                break;
            case "mso-position-vertical":
                pic.VerticalAlignment = ParseVerticalAlignment(val);
                break;
            case "mso-wrap-distance-left":
                pic.WrapDistanceLeft = ParseLength2(val);
                break;
            case "mso-wrap-distance-right":
                pic.WrapDistanceRight = ParseLength2(val);
                break;
            case "mso-wrap-distance-top":
                pic.WrapDistanceTop = ParseLength2(val);
                break;
            case "mso-wrap-distance-bottom":
                pic.WrapDistanceBottom = ParseLength2(val);
                break;
            // Unrecognised style properties are ignored, so they leave the picture unchanged.
            default: break;
        }
    }
    private void ReadDocPictureStyle(ShapeElement pic, string pro, string val)
    {
        switch (pro)
        {
            case "left":
                // Each length from ParseLength2 is divided by 127 before it is stored. A parsed
                // value of 12700 is stored as 100.
                pic.SetLeft(ParseLength2(val) / 127f);
                break;
            case "top":
                pic.SetTop(ParseLength2(val) / 127f);
                break;
            case "width":
                pic.SetWidth(ParseLength2(val) / 127f);
                break;
            case "height":
                pic.SetHeight(ParseLength2(val) / 127f);
                break;
            case "z-index":
                // Unlike the DocPicture overload, this one parses into int, so a z-index outside
                // the int range makes int.Parse throw an OverflowException.
                int orderIndex = int.Parse(val, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                ((DocPicture)pic).OrderIndex = orderIndex;
                // The same rule as in the DocPicture overload applies: an index of zero or less
                // puts the shape behind text, and a positive index puts it in front.
                pic.IsUnderText = orderIndex <= 0;
                if (pic.IsUnderText)
                {
                    pic.TextWrappingStyle = TextWrappingStyle.Behind;
                }
                else
                {
                    pic.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                }
                break;
            // Properties other than the position, size and z-index cases above are ignored for
            // ShapeElement, including wrap distances and alignment.
            default: break;
        }
    }
    #endregion
}
