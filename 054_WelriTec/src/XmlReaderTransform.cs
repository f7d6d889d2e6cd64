/*
 * Reads shape and text-box XML fragments into the formatting of a WelriTec.Fields.TextBox. Each
 * Parse method gets one captured element as a MemoryStream, rewinds it, opens a fresh reader on it
 * and walks that element's children until it meets a node with the same local name again. The Read
 * methods do the same walk on a reader that is already placed on an element. Nested elements are
 * captured with CaptureNode and handed down: a shape goes to the text-box content, and the content
 * goes to the background. The code also uses the document's ColorScheme and the shared
 * characterFormat field.
 */
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using System.IO;
using System.Drawing;

internal partial class XmlReaderTransform
{
    /// <summary>
    /// Picks at most one fill color from the children. A schemeClr val is looked up in
    /// document.ColorScheme and is ignored if the key is absent. An srgbClr val is parsed directly.
    /// When several color elements appear, the last one that resolves wins. For example, srgbClr
    /// val="FF0000" sets col to ParseColor("FF0000"). If that result is not Color.Empty, the fill
    /// becomes a solid color. If nothing resolves, the frame's existing fill is left unchanged.
    /// </summary>
    private void ParseBackground(MemoryStream ms, WelriTec.Fields.TextBox docObjFrame)
    {
        // The stream may already have been read or written, so it is rewound before a new reader
        // is opened over it.
        ms.Position = 0L;
        XmlReader r = XmlReaderFactory.Create(ms);
        while (r.NodeType != XmlNodeType.Element)
        {
            r.Read();
        }
        // The first element's local name is checked, and a mismatch throws an XmlException
        // carrying the name that was found.
        if (r.LocalName != "")
        {
            throw new XmlException("Unknown Element " + r.LocalName);
        }
        if (r.IsEmptyElement)
        {
            return;
        }

        string lastPropName = r.LocalName;
        r.Read();
        SkipWhitespace(r);
        Color col = Color.Empty;
        // The loop ends at the closing tag of the starting element, or at the end of the stream if
        // that tag is never reached.
        while (r.LocalName != lastPropName && !r.EOF)
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                switch (r.LocalName)
                {
                    case "schemeClr":
                        string objId = r.GetAttribute("val");
                        if (!string.IsNullOrEmpty(objId) && document.ColorScheme.ContainsKey(objId))
                        {
                            string colval = document.ColorScheme[objId];
                            col = ParseColor(colval);
                        }
                        break;

                    case "srgbClr":
                        string rgb = r.GetAttribute("val");
                        if (!string.IsNullOrEmpty(rgb))
                        {
                            col = ParseColor(rgb);
                        }
                        break;
                }
            }
            r.Read();
            SkipWhitespace(r);
        }

        // Color.Empty serves as the "no color found" marker, so the fill type is only switched
        // when a color was actually produced.
        if (!col.IsEmpty)
        {
            docObjFrame.Format.FillEfects.Color = col;
            docObjFrame.Format.FillEfects.Type = BackgroundType.Color;
        }
    }

    private void ParseTextBoxContent(MemoryStream ms, WelriTec.Fields.TextBox docObjFrame)
    {
        ms.Position = 0L;
        XmlReader r = XmlReaderFactory.Create(ms);
        while (r.NodeType != XmlNodeType.Element)
        {
            r.Read();
        }
        if (r.LocalName != "")
        {
            throw new XmlException("Unknown Element " + r.LocalName);
        }
        if (r.IsEmptyElement)
        {
            return;
        }

        string lastPropName = r.LocalName;
        r.Read();
        SkipWhitespace(r);
        while (r.LocalName != lastPropName && !r.EOF)
        {
            // consumed marks that the element was handled through CaptureNode, so the reader is
            // not advanced a second time at the end of this pass.
            bool consumed = false;
            if (r.NodeType == XmlNodeType.Element)
            {
                string name = r.LocalName;
                if (name == "" || name == "")
                {
                    // The captured node is disposed straight away without being parsed, so this
                    // element and its subtree are skipped.
                    using (CaptureNode(r))
                    {
                    }
                    consumed = true;
                }
                else if (name == "")
                {
                    // The matched child is captured into its own stream and parsed by
                    // ParseBackground, which rewinds that stream and applies any fill color to the
                    // same frame.
                    using (MemoryStream ms2 = CaptureNode(r))
                    {
                        ParseBackground(ms2, docObjFrame);
                    }
                    consumed = true;
                }
                else if (name == "" || name == "")
                {
                    using (CaptureNode(r))
                    {
                    }
                    consumed = true;
                }

                if (!consumed)
                {
                    r.Read();
                }
            }
            else
            {
                r.Read();
            }
            SkipWhitespace(r);
        }
    }

    private void ParseShape(MemoryStream ms, WelriTec.Fields.TextBox docObjFrame)
    {
        ms.Position = 0L;
        XmlReader r = XmlReaderFactory.Create(ms);
        while (r.NodeType != XmlNodeType.Element)
        {
            r.Read();
        }
        if (r.LocalName != "")
        {
            throw new XmlException("Unknown Element " + r.LocalName);
        }
        if (r.IsEmptyElement)
        {
            return;
        }

        string lastPropName = r.LocalName;
        // f starts false and is only set by a later matching attribute. ParseBodyProperties
        // therefore sees true only for body properties that come after that element in document
        // order.
        bool f = false;
        r.Read();
        SkipWhitespace(r);
        while (r.LocalName != lastPropName && !r.EOF)
        {
            bool consumed = false;
            if (r.NodeType == XmlNodeType.Element)
            {
                string name = r.LocalName;
                if (name == "")
                {
                    using (MemoryStream ms2 = CaptureNode(r))
                    {
                        // The text-box content is captured and parsed separately, and that parser
                        // in turn dispatches its background child.
                        ParseTextBoxContent(ms2, docObjFrame);
                    }
                    consumed = true;
                }
                else if (name == "")
                {
                    ParseBodyProperties(r, docObjFrame, f);
                }
                else if (name == "")
                {
                    string kind = r.GetAttribute("");
                    if (kind == "" || kind == "" || kind == "")
                    {
                        f = true;
                    }
                }

                if (!consumed)
                {
                    r.Read();
                }
            }
            else
            {
                r.Read();
            }
            SkipWhitespace(r);
        }
    }

    /// <summary>
    /// The three readers run one after another on the same reader for each matching element, with
    /// ReadShapeStyle first and ReadTextWrapping last.
    /// </summary>
    private void ReadObjectElements(XmlReader r, WelriTec.Interface.IDocumentObject parent)
    {
        if (r.IsEmptyElement)
        {
            return;
        }
        string lastPropName = r.LocalName;
        r.Read();
        SkipWhitespace(r);
        while (r.LocalName != lastPropName && !r.EOF)
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                string name = r.LocalName;
                if (name == "" || name == "")
                {
                    ReadShapeStyle(r, parent);
                    ReadShapeProperties(r, parent);
                    ReadTextWrapping(r, parent);
                }
            }
            r.Read();
        }
    }

    private void ReadTextWrapping(XmlReader r, WelriTec.Interface.IDocumentObject parent)
    {
        if (r.IsEmptyElement)
        {
            return;
        }
        string lastPropName = r.LocalName;
        r.Read();
        SkipWhitespace(r);
        while (r.LocalName != lastPropName && !r.EOF)
        {
            if (r.NodeType == XmlNodeType.Element && r.LocalName == "")
            {
                // An empty or missing attribute leaves the current wrapping style in place.
                string wrap = r.GetAttribute("");
                if (!string.IsNullOrEmpty(wrap))
                {
                    (parent as WelriTec.Fields.TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrap);
                }
            }
            r.Read();
        }
    }

    private void ReadShapeProperties(XmlReader r, WelriTec.Interface.IDocumentObject parent)
    {
        if (r.IsEmptyElement)
        {
            return;
        }
        string lastPropName = r.LocalName;
        r.Read();
        SkipWhitespace(r);
        while (r.LocalName != lastPropName && !r.EOF)
        {
            bool consumed = false;
            if (r.NodeType == XmlNodeType.Element)
            {
                string name = r.LocalName;
                if (name == "")
                {
                    // parent is passed with an as cast, so a parent that is not a TextBox reaches
                    // ReadLineFormat as null.
                    ReadLineFormat(r, parent as WelriTec.Fields.TextBox);
                }
                else if (name == "")
                {
                    ReadInternalMargin(r, parent as WelriTec.Fields.TextBox);
                    ReadTextDirection(r, parent as WelriTec.Fields.TextBox);
                    // The shared characterFormat field is cleared so that ReadDocumentObject2
                    // starts with it unset rather than with a value left from earlier parsing.
                    characterFormat = null;
                    ReadDocumentObject2(r, parent);
                }
                else if (name == "")
                {
                    string wrap = r.GetAttribute("");
                    // Unlike ReadTextWrapping, this branch applies the style even when the
                    // attribute value is an empty string.
                    if (wrap != null)
                    {
                        (parent as WelriTec.Fields.TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrap);
                    }
                }
                else if (name == "")
                {
                    // The element is handed to ReadShapeStream as a separate stream. consumed is
                    // set so that the reader is not moved again afterward.
                    using (MemoryStream ms = CaptureNode(r))
                    {
                        ReadShapeStream(ms, parent as WelriTec.Fields.TextBox);
                        consumed = true;
                    }
                }

                if (!consumed)
                {
                    r.Read();
                }
            }
            else
            {
                r.Read();
            }
        }
    }
}
