/*
 * Maps an XML description of text wrapping and background onto a text box's format.
 * ReadTextWrapping walks the children of a wrapping element and dispatches each one by local name,
 * setting wrapping style and type, polygon and placement flags. Through ReadTextBoxBody it also
 * sets flow direction, wrap mode, internal margins and vertical anchor. Nested shape and polygon
 * content is copied into memory streams by ReadElementStream and handed to separate parsers, and
 * ReadBackground likewise works from such a stream, rewinding it and opening its own reader.
 * Elements are handled in document order, so a later element overwrites settings an earlier one
 * made.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Skips to the first element, which must be named wrapping or an XmlException is thrown; an
    /// empty wrapping element leaves the text box unchanged. The loop ends at the first node whose
    /// local name is again wrapping, normally its end tag, or at end of input.
    /// </summary>
    private void ReadTextWrapping(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textbox)
    {
        while (reader.NodeType != System.Xml.XmlNodeType.Element) reader.Read();
        if (reader.LocalName != "wrapping")
            throw new System.Xml.XmlException("Unexpected element: " + reader.LocalName);
        if (reader.IsEmptyElement)
            return;
        string entity = reader.LocalName;
        reader.Read();
        SkipUntilNextNonWhitespace(reader);
        while (reader.LocalName != entity && !reader.EOF)
        {
            // Set only by a case that has already moved the reader past its element, so the extra
            // Read below does not skip the following sibling.
            bool consumed = false;
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "anchor":
                        textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
                        textbox.Format.TextWrappingType = ParseWrappingType(reader);
                        break;
                    case "tight":
                        textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
                        textbox.Format.TextWrappingType = ParseWrappingType(reader);
                        // The polygon element is buffered into its own stream for
                        // ParseWrapPolygon; the edit flag starts true and keeps whatever value the
                        // parser leaves in it.
                        using (MemoryStream poly = ReadElementStream(reader))
                        {
                            bool editWrapPloygonPoint = true;
                            textbox.Format.WrapPolygon = ParseWrapPolygon(poly, ref editWrapPloygonPoint);
                            textbox.Format.IsEditWrapPolygonPoint = editWrapPloygonPoint;
                        }
                        break;
                    case "through":
                        textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
                        textbox.Format.TextWrappingType = ParseWrappingType(reader);
                        using (MemoryStream poly = ReadElementStream(reader))
                        {
                            bool editWrapPloygonPoint = true;
                            textbox.Format.WrapPolygon = ParseWrapPolygon(poly, ref editWrapPloygonPoint);
                            textbox.Format.IsEditWrapPolygonPoint = editWrapPloygonPoint;
                        }
                        break;
                    case "block":
                        textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                        textbox.Format.TextWrappingType = ParseWrappingType(reader);
                        break;
                    case "tightbehind":
                        // Relies on IsBelowText, which a wrap element sets; if that wrap element
                        // comes after this one, the value held before this call decides the style.
                        if (textbox.Format.IsBelowText)
                        {
                            textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                        }
                        else
                        {
                            textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                        }
                        break;
                    case "inline":
                        textbox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
                        break;
                    case "wrap":
                        // Each attribute is applied only when present and non-empty, and any value
                        // other than the listed ones sets the flag to false, e.g. type="none"
                        // clears IsBelowText.
                        if (reader.AttributeCount != 0)
                        {
                            string value = reader.GetAttribute("type");
                            if (!string.IsNullOrEmpty(value))
                                textbox.Format.IsBelowText = value == "top" || value == "topAndBottom";
                            value = reader.GetAttribute("anchorx");
                            if (!string.IsNullOrEmpty(value))
                                textbox.Format.IsAllowInCell = value == "page" || value == "margin";
                            value = reader.GetAttribute("anchory");
                            if (!string.IsNullOrEmpty(value))
                                textbox.Format.AllowOverlap = value == "page" || value == "margin";
                        }
                        break;
                    // ReadElementStream leaves the reader beyond the whole shape element, which is
                    // why consumed is set here.
                    case "shape":
                        using (MemoryStream shape = ReadElementStream(reader))
                        {
                            ParseTextBoxShape(shape, textbox);
                        }
                        consumed = true;
                        break;
                    case "textbox":
                        // Only the attributes of this element are read; the reader is then
                        // advanced by the shared Read below.
                        ReadTextBoxBody(reader, textbox);
                        break;
                }
                if (!consumed)
                    reader.Read();
            }
            else
            {
                reader.Read();
            }
            SkipUntilNextNonWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads attributes of the current element without moving the reader. With no attributes
    /// nothing changes, but once any attribute exists, flow direction, wrap mode and anchor are
    /// always reassigned, falling back to defaults for missing ones, while margins change only when
    /// their attribute is given.
    /// </summary>
    private void ReadTextBoxBody(XmlReader reader, TextBox textbox)
    {
        if (reader.AttributeCount == 0)
            return;
        string val = reader.GetAttribute("v");
        switch (val)
        {
            case "t-rl-90":
                textbox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottom;
                break;
            case "l-rl-90":
                textbox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRightRotated;
                break;
            case "t-rl-90-fe":
                textbox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeftRotated;
                break;
            default:
                // Covers unknown values as well as a missing v attribute, for which GetAttribute
                // returns null.
                textbox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRight;
                break;
        }
        val = reader.GetAttribute("wrap");
        textbox.Format.TextBoxWrapMode = ParseWrapMode(val);
        val = reader.GetAttribute("l");
        if (!string.IsNullOrEmpty(val))
            textbox.Format.InternalMargin.Left = Single.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        val = reader.GetAttribute("t");
        if (!string.IsNullOrEmpty(val))
            textbox.Format.InternalMargin.Top = Single.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        val = reader.GetAttribute("r");
        if (!string.IsNullOrEmpty(val))
            textbox.Format.InternalMargin.Right = Single.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        val = reader.GetAttribute("b");
        if (!string.IsNullOrEmpty(val))
            textbox.Format.InternalMargin.Bottom = Single.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        val = reader.GetAttribute("anchor");
        switch (val)
        {
            case "b":
                textbox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Bottom;
                break;
            case "ctr":
                textbox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Center;
                break;
            default:
                // Any value other than b or ctr, including a missing attribute, anchors the text
                // at the top.
                textbox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Top;
                break;
        }
    }

    /// <summary>
    /// Rewinds the buffered background element so it is parsed from its start with a fresh reader;
    /// a first element not named background throws, and an empty one changes nothing.
    /// </summary>
    private void ReadBackground(MemoryStream stream, WelriTec.Fields.TextBox textbox)
    {
        stream.Position = 0L;
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.NodeType != System.Xml.XmlNodeType.Element) reader.Read();
        if (reader.LocalName != "background")
            throw new System.Xml.XmlException("Unexpected element: " + reader.LocalName);
        if (reader.IsEmptyElement)
            return;
        string entityName = reader.LocalName;
        reader.Read();
        SkipUntilNextNonWhitespace(reader);
        // Color.Empty stands for no color found; each fill or solid element that yields a color
        // replaces the previous one, so the last match wins.
        Color color = Color.Empty;
        while (reader.LocalName != entityName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == "fill")
                {
                    string themeColor = reader.GetAttribute("color2");
                    // color2 is used only as a key into the document's color scheme; a key not in
                    // the scheme is ignored rather than parsed as a color.
                    if (!string.IsNullOrEmpty(themeColor) && document.ColorScheme.ContainsKey(themeColor))
                    {
                        string schemeColor = document.ColorScheme[themeColor];
                        color = ParseColor(schemeColor);
                    }
                }
                else if (name == "solid")
                {
                    string value = reader.GetAttribute("color");
                    if (!string.IsNullOrEmpty(value))
                        color = ParseColor(value);
                }
            }
            reader.Read();
            SkipUntilNextNonWhitespace(reader);
        }
        // The fill is switched to a plain color only when some element supplied one; otherwise the
        // existing fill effects are left as they were.
        if (!color.IsEmpty)
        {
            textbox.Format.FillEfects.Color = color;
            textbox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.Color;
        }
    }
}
