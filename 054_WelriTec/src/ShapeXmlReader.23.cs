/*
 * Reads a text box's wrapping, layout and background settings from XML into its Format. ReadWrap
 * walks the children of the current element and matches each local name against strings from
 * ClipboardData.b. Each match sets a wrapping style, reads flags from attributes, or hands work to
 * another reader: wrap polygons and text box content are copied into MemoryStreams and parsed
 * there, and body attributes go to ReadBodyProperties. ReadBackgroundFill opens its own reader
 * over a stream and picks a fill color, using the document's ColorScheme table for scheme
 * references.
 */
using System;using System.Xml;using System.IO;using System.Collections.Generic;using System.Globalization;using WelriTec.Fields;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using Spire.CompoundFile.Doc;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Reads the wrapping settings of a text box.
    /// </summary>
    void ReadWrap(XmlReader reader, TextBox textBox)
    {
        #region TexBox
        // Every ClipboardData.b call in this method uses this same key, so all name comparisons
        // here depend on it.
        int stringKey = 14;
        string elementName = null;
        // Declarations, whitespace and comments are stepped over, so the name check below sees the
        // first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A root with the wrong name is rejected with an XmlException whose message ends with the
        // name actually found.
        if (reader.LocalName != ClipboardData.b(_3, stringKey))
        {
            throw new XmlException(ClipboardData.b("", stringKey) + reader.LocalName);
        }
        // An empty root has no children, so the text box keeps its current format.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The loop below runs until a node with this local name appears again, which is normally
        // the end tag, or until EOF.
        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // This is set to true when a handler has already moved the reader past the element;
            // otherwise the loop itself reads one node at the end of the iteration.
            bool advanced = false;
            string value;
            // Text nodes and the end tags of children are not handled; the loop only moves past
            // them.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == ClipboardData.b(_4, stringKey))
            {
                textBox.Format.TextWrappingStyle = TextWrappingStyle.Square;
                // ParseTextWrappingType is called while the reader still sits on this element, so
                // it runs before anything that copies the node.
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
            }
            else if (name == ClipboardData.b(_5, stringKey))
            {
                textBox.Format.TextWrappingStyle = TextWrappingStyle.Tight;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
                using (MemoryStream polygon = CopyNodeToStream(reader))
                {
                    // The flag starts as true and ReadWrapPolygon can change it through ref.
                    // Whatever value comes back is stored in IsEditWrapPolygonPoint.
                    bool isEdited = true;
                    textBox.Format.WrapPolygon = ReadWrapPolygon(polygon, ref isEdited);
                    textBox.Format.IsEditWrapPolygonPoint = isEdited;
                }
            }
            else if (name == ClipboardData.b(_6, stringKey))
            {
                textBox.Format.TextWrappingStyle = TextWrappingStyle.Through;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
                using (MemoryStream polygon = CopyNodeToStream(reader))
                {
                    bool isThroughEdited = true;
                    textBox.Format.WrapPolygon = ReadWrapPolygon(polygon, ref isThroughEdited);
                    textBox.Format.IsEditWrapPolygonPoint = isThroughEdited;
                }
            }
            else if (name == ClipboardData.b(_7, stringKey))
            {
                textBox.Format.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
            }
            else if (name == ClipboardData.b(_8, stringKey))
            {
                // This depends on IsBelowText as it is at this moment. That flag changes only in
                // the branch below, so it has an effect here only if that element came earlier in
                // the document.
                if (textBox.Format.IsBelowText)
                    textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
                else
                    textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
            }
            else if (name == ClipboardData.b(_9, stringKey))
            {
                textBox.Format.TextWrappingStyle = TextWrappingStyle.Inline;
            }
            else if (name == ClipboardData.b(_10, stringKey))
            {
                // Each of the three flags is assigned only when its attribute is present and
                // non-empty. It becomes true when the value equals either of the two accepted
                // strings, and false for any other value.
                if (reader.AttributeCount != 0)
                {
                    value = reader.GetAttribute(ClipboardData.b(_11, stringKey));
                    if (!string.IsNullOrEmpty(value))
                        textBox.Format.IsBelowText = (value == ClipboardData.b(_12, stringKey) || value == ClipboardData.b(_13, stringKey));

                    value = reader.GetAttribute(ClipboardData.b(_14, stringKey));
                    if (!string.IsNullOrEmpty(value))
                        textBox.Format.IsAllowInCell = (value == ClipboardData.b(_12, stringKey) || value == ClipboardData.b(_13, stringKey));
                    value = reader.GetAttribute(ClipboardData.b(_15, stringKey));
                    if (!string.IsNullOrEmpty(value))
                        textBox.Format.AllowOverlap = (value == ClipboardData.b(_12, stringKey) || value == ClipboardData.b(_13, stringKey));
                }
            }
            else if (name == ClipboardData.b(_19, stringKey))
            {
                // The content is copied out and parsed on its own stream. Setting advanced stops
                // the loop from calling Read again on this element.
                using (MemoryStream content = CopyNodeToStream(reader))
                {
                    ReadTextBoxElements(content, textBox);
                }
                advanced = true;
            }
            else if (name == ClipboardData.b(_20, stringKey))
            {
                // ReadBodyProperties only reads attributes and does not move the reader, so the
                // usual Read follows.
                ReadBodyProperties(reader, textBox);
            }
            if (!advanced)
            {
                reader.Read();
            }
            // After each step the reader moves past whitespace, so the next iteration starts on a
            // meaningful node.
            SkipWhitespace(reader);
        }

        #endregion
    }

    void ReadBodyProperties(XmlReader reader, TextBox textBox)
    {
        int stringKey = 14;
        string value = null;
        // With no attributes, nothing is changed. Otherwise LayoutFlowAlt and TextAnchor are
        // always assigned, and they fall back to LeftToRight and Top when their attribute is
        // missing or unmatched.
        if (reader.AttributeCount == 0)
        {
            return;
        }
        value = reader.GetAttribute(ClipboardData.b("", stringKey));
        if (value == ClipboardData.b(_27, stringKey))
            textBox.Format.LayoutFlowAlt = TextDirection.TopToBottom;
        else if (value == ClipboardData.b(_28, stringKey))
            textBox.Format.LayoutFlowAlt = TextDirection.LeftToRightRotated;
        else if (value == ClipboardData.b(_26, stringKey))
            textBox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
        else
            textBox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
        value = reader.GetAttribute(ClipboardData.b(_31, stringKey));
        // The value is passed on even when it is null, so ParseWrapMode decides what a missing
        // attribute means.
        textBox.Format.TextBoxWrapMode = ParseWrapMode(value);
        value = reader.GetAttribute(ClipboardData.b(_30, stringKey));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.InternalMargin.Left = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700.0f;
        value = reader.GetAttribute(ClipboardData.b(_22, stringKey));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.InternalMargin.Top = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700.0f;
        value = reader.GetAttribute(ClipboardData.b(_29, stringKey));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.InternalMargin.Right = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700.0f;
        value = reader.GetAttribute(ClipboardData.b(_23, stringKey));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.InternalMargin.Bottom = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700.0f;
        // Two values give Bottom and Center; any other value, including a missing attribute, gives
        // Top.
        value = reader.GetAttribute(ClipboardData.b(_32, stringKey));
        if (value == ClipboardData.b(_25, stringKey))
            textBox.Format.TextAnchor = ShapeVerticalAlignment.Bottom;
        else if (value == ClipboardData.b(_24, stringKey))
            textBox.Format.TextAnchor = ShapeVerticalAlignment.Center;
        else
            textBox.Format.TextAnchor = ShapeVerticalAlignment.Top;
    }

    void ReadBackgroundFill(MemoryStream stream, TextBox textBox)
    {
        int stringKey = 5;
        // The stream is rewound so that parsing starts at the beginning whatever its current
        // position is.
        stream.Position = 0;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ClipboardData.b("", stringKey))
        {
            throw new XmlException(ClipboardData.b("", stringKey) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localname = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Color.Empty means no color was found. When several color elements match, the last one
        // wins.
        Color localColor = Color.Empty;
        while (reader.LocalName != localname && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == ClipboardData.b(_35, stringKey))
                {
                    string schemeName = reader.GetAttribute(ClipboardData.b(_34, stringKey));
                    // A scheme reference is used only when the name is a key in
                    // document.ColorScheme. Unknown names are ignored without an error.
                    if (!string.IsNullOrEmpty(schemeName) && document.ColorScheme.ContainsKey(schemeName))
                    {
                        string schemeColor = document.ColorScheme[schemeName];
                        localColor = ParseColor2(schemeColor);
                    }
                }
                else if (name == ClipboardData.b(_33, stringKey))
                {
                    string stylename = reader.GetAttribute(ClipboardData.b(_34, stringKey));
                    if (!string.IsNullOrEmpty(stylename))
                    {
                        localColor = ParseColor2(stylename);
                    }
                }
            }
            // Unlike ReadWrap, every node here moves the reader forward exactly once, including
            // elements that matched.
            reader.Read();
            SkipWhitespace(reader);
        }
        // The fill is changed only when a color was found, so a background without a usable color
        // leaves FillEfects as it was.
        if (!localColor.IsEmpty)
        {
            textBox.Format.FillEfects.Color = localColor;
            textBox.Format.FillEfects.Type = BackgroundType.Color;
        }
    }
}
