/*
 * Reads a text box's layout from an XmlReader into the Format of a TextBox. ParseTextBoxElement
 * requires the reader to reach a txbx element. It then walks that element's children, mapping each
 * local name through a lazily built shared index table to set the wrapping style, wrap polygon or
 * frame anchoring, or to hand the element to ApplyShapeProperties or ParseBodyProperties.
 * ParseBodyProperties reads attributes for text direction, wrap mode, insets, vertical anchor and
 * rotation, then walks its own children for autofit and a scene3d camera rotation. In both loops a
 * per-iteration flag, when a branch sets it, suppresses the loop's own Read. Some results depend
 * on element order in the same loop, since wrapNone reads the IsBelowText value that framePr sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Leaves the reader on the closing txbx node, or at end of input if that never appears. An
    /// empty txbx returns with only TextboxRotateText changed.
    /// </summary>
    void ParseTextBoxElement(XmlReader reader, WelriTec.Fields.TextBox tbx)
    {
        string name = string.Empty;
        bool hasDescendant = false;
        // Each of these holds a captured copy of a wrap polygon subtree and is disposed in its own
        // finally block.
        System.IO.MemoryStream stream = null;
        System.IO.MemoryStream ms = null;
        // Defaults to true before any child is read; a rot attribute seen by ParseBodyProperties
        // may later clear it.
        tbx.Format.TextboxRotateText = true;
        // Skips leading whitespace, declarations or comments so the name check below sees the
        // first real element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element) { reader.Read(); }
        // Any other first element is rejected with an XmlException before tbx is touched further.
        if ((reader.LocalName != "txbx")) { throw new XmlException("Unexpected element: " + reader.LocalName); }
        if (reader.IsEmptyElement) { return; }
        name = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Stops when the reader reaches a node whose local name matches the start element,
        // normally the closing txbx tag; the EOF check guards against a truncated document.
        while ((reader.LocalName != name))
        {
            if (reader.EOF)
            {
                break;
            }

            // Reset on each pass so that only the branch that sets it skips the Read at the end of
            // this iteration.
            hasDescendant = false;
            // Text, whitespace and end-tag nodes are stepped over without lookup.
            if (reader.NodeType != System.Xml.XmlNodeType.Element) { reader.Read(); SkipWhitespace(reader); continue; }
            string key = reader.LocalName;
            if ((key != null))
            {
                // Built once and stored in a shared table, then reused by later calls. Indices 7
                // to 13 have no case below and fall to default, so those elements are ignored like
                // any unlisted name.
                if ((ElementIndexTable.TextBoxWrapElements == null))
                {
                    Dictionary<string, int> dic = new Dictionary<string, int>(16);
                    dic.Add("wrapSquare", 0);
                    dic.Add("wrapTight", 1);
                    dic.Add("wrapThrough", 2);
                    dic.Add("wrapTopAndBottom", 3);
                    dic.Add("wrapNone", 4);
                    dic.Add("pict", 5);
                    dic.Add("framePr", 6);
                    dic.Add("contentPart", 7);
                    dic.Add("date", 8);
                    dic.Add("dlblStaticLayout", 9);
                    dic.Add("dlblStyle", 10);
                    dic.Add("glow", 11);
                    dic.Add("reflection", 12);
                    dic.Add("shadow", 13);
                    dic.Add("sldIdLst", 14);
                    dic.Add("ligatures", 15);
                    ElementIndexTable.TextBoxWrapElements = dic;
                }
                int index;
                if (ElementIndexTable.TextBoxWrapElements.TryGetValue(key, out index))
                {
                    switch (index)
                    {
                        case (0):
                            {
                                tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
                                // Square and TopAndBottom take only the wrap text side. Tight and
                                // Through also read a polygon.
                                tbx.Format.TextWrappingType = ReadWrapTextType(reader);
                                break;
                            }

                        case (1):
                            {
                                tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
                                tbx.Format.TextWrappingType = ReadWrapTextType(reader);
                                // The polygon is read from a captured copy of the element.
                                // isAbsolutePositionPoint starts true, and ReadCoordinatePairs may
                                // clear it before it is stored in IsEditWrapPolygonPoint.
                                stream = CaptureNode(reader);
                                try
                                {
                                    bool isAbsolutePositionPoint = true;
                                    // This branch leaves hasDescendant false, so the loop still
                                    // calls Read after the capture.
                                    tbx.Format.WrapPolygon = ReadCoordinatePairs(stream, ref isAbsolutePositionPoint);
                                    tbx.Format.IsEditWrapPolygonPoint = isAbsolutePositionPoint;
                                }

                                finally
                                {
                                    if ((stream != null))
                                    {
                                        stream.Dispose();
                                    }
                                }

                                break;
                            }

                        case (2):
                            {
                                tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
                                tbx.Format.TextWrappingType = ReadWrapTextType(reader);
                                ms = CaptureNode(reader);
                                try
                                {
                                    bool isAbsolutePositionPoint = true;
                                    tbx.Format.WrapPolygon = ReadCoordinatePairs(ms, ref isAbsolutePositionPoint);
                                    tbx.Format.IsEditWrapPolygonPoint = isAbsolutePositionPoint;
                                }

                                finally
                                {
                                    if ((ms != null))
                                    {
                                        ms.Dispose();
                                    }
                                }

                                break;
                            }

                        case (3):
                            {
                                tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                                tbx.Format.TextWrappingType = ReadWrapTextType(reader);
                                break;
                            }

                        case (4):
                            {
                                // The result depends on IsBelowText as it stands when wrapNone is
                                // met. A framePr that comes later in the same txbx cannot change
                                // the choice made here.
                                if (tbx.Format.IsBelowText)
                                {
                                    tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                                }

                                else
                                {
                                    tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                                }

                                break;
                            }

                        case (5):
                            {
                                tbx.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
                                break;
                            }

                        case (6):
                            {
                                // A framePr with no attributes changes nothing.
                                if ((reader.AttributeCount != 0))
                                {
                                    // The frame's y attribute is parsed as an integer and stored
                                    // as OrderIndex.
                                    tbx.Format.OrderIndex = int.Parse(reader.GetAttribute("w:y"));
                                    string value = reader.GetAttribute("w:hAnchor");
                                    if (!(string.IsNullOrEmpty(value)))
                                    {
                                        // Each anchor flag is assigned only when its attribute is
                                        // non-empty. Otherwise it keeps its prior value. For
                                        // example, hAnchor="page" sets IsBelowText to false, and a
                                        // missing hAnchor leaves it unchanged.
                                        tbx.Format.IsBelowText = ((value == "text") || (value == "margin"));
                                    }

                                    value = reader.GetAttribute("w:vAnchor");
                                    if (!(string.IsNullOrEmpty(value)))
                                    {
                                        tbx.Format.IsAllowInCell = ((value == "text") || (value == "margin"));
                                    }

                                    value = reader.GetAttribute("w:wrap");
                                    if (!(string.IsNullOrEmpty(value)))
                                    {
                                        // For example, wrap="around" or wrap="auto" gives true,
                                        // and wrap="none" gives false.
                                        tbx.Format.AllowOverlap = ((value == "around") || (value == "auto"));
                                    }
                                }

                                break;
                            }

                        case (14):
                            {
                                // The sldIdLst element, index 14, is captured and applied as shape
                                // properties.
                                MemoryStream s = CaptureNode(reader);
                                try
                                {
                                    ApplyShapeProperties(s, tbx);
                                }

                                finally
                                {
                                    if ((s != null))
                                    {
                                        s.Dispose();
                                    }
                                }

                                // The Read at the end of the loop is skipped for this element.
                                hasDescendant = true;
                                break;
                            }

                        case (15):
                            {
                                // The ligatures element, index 15, is read as body properties with
                                // conditional false. That method returns with the reader on the
                                // element or its end tag, so the loop's Read then moves past it.
                                ParseBodyProperties(reader, tbx, false);
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
            }

            if ((hasDescendant == false))
            {
                reader.Read();
            }

            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Expects the reader positioned on the start tag of the element to read. The conditional flag
    /// only affects an unrecognised non-empty vert value.
    /// </summary>
    void ParseBodyProperties(XmlReader reader, WelriTec.Fields.TextBox tbx, bool conditional)
    {
        string name = string.Empty, content = string.Empty;
        bool hasDecendant = false;
        XmlReader r = null;
        // Without attributes nothing is read, not even child elements, and the reader stays on the
        // start tag.
        if ((reader.AttributeCount == 0))
        {
            return;
        }

        name = reader.LocalName;
        // Mapping: eaVert gives RightToLeft, vert270 gives LeftToRight and vert gives
        // RightToLeftRotated. Any other non-empty value, such as horz, gives TopToBottomRotated or
        // TopToBottom depending on conditional. A missing vert leaves LayoutFlowAlt unchanged.
        content = reader.GetAttribute("vert");
        if (!(string.IsNullOrEmpty(content)))
        {
            if ((content == "eaVert"))
            {
                tbx.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeft;
            }

            else
            {
                if ((content == "vert270"))
                {
                    tbx.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRight;
                }

                else
                {
                    if ((content == "vert"))
                    {
                        tbx.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeftRotated;
                    }

                    else
                    {
                        if (conditional)
                        {
                            tbx.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottomRotated;
                        }

                        else
                        {
                            tbx.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottom;
                        }
                    }
                }
            }
        }

        content = reader.GetAttribute("wrap");
        // ParseWrapMode is called even when the attribute is absent, so it receives null in that
        // case.
        tbx.Format.TextBoxWrapMode = ParseWrapMode(content);
        content = reader.GetAttribute("lIns");
        if (!(string.IsNullOrEmpty(content)))
        {
            // Insets are in EMUs, at 12700 per point, and are parsed with the invariant culture.
            // For example, lIns="91440" becomes 7.2 points. Each side is set only when its
            // attribute is present.
            tbx.Format.InternalMargin.Left = (float.Parse(content, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700);
        }

        content = reader.GetAttribute("tIns");
        if (!(string.IsNullOrEmpty(content)))
        {
            tbx.Format.InternalMargin.Top = (float.Parse(content, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700);
        }

        content = reader.GetAttribute("rIns");
        if (!(string.IsNullOrEmpty(content)))
        {
            tbx.Format.InternalMargin.Right = (float.Parse(content, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700);
        }

        content = reader.GetAttribute("bIns");
        if (!(string.IsNullOrEmpty(content)))
        {
            tbx.Format.InternalMargin.Bottom = (float.Parse(content, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700);
        }

        content = reader.GetAttribute("anchor");
        // Only b and ctr are recognised. Any other value, including a missing one, sets the anchor
        // to Top.
        if ((content == "b"))
        {
            tbx.Format.TextAnchor = ShapeVerticalAlignment.Bottom;
        }

        else
        {
            if ((content == "ctr"))
            {
                tbx.Format.TextAnchor = ShapeVerticalAlignment.Center;
            }

            else
            {
                tbx.Format.TextAnchor = ShapeVerticalAlignment.Top;
            }
        }

        content = reader.GetAttribute("rot");
        if (!(string.IsNullOrEmpty(content)))
        {
            // TextboxRotateText is cleared when IsKnownTableAttribute accepts the value and set
            // otherwise. Without a rot attribute it keeps its prior value.
            tbx.Format.TextboxRotateText = (!(IsKnownTableAttribute(content)));
        }

        // GetAttribute does not move the reader, so it is normally still on the element and this
        // loop does not advance.
        while (reader.NodeType != System.Xml.XmlNodeType.Element) { reader.Read(); }
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        SkipWhitespace(reader);
        // Loops over the children until the end tag with the recorded name. Non-element nodes are
        // skipped as in the caller.
        while ((reader.LocalName != name))
        {
            if (reader.EOF)
            {
                break;
            }

            hasDecendant = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element) { reader.Read(); SkipWhitespace(reader); continue; }
            string key = reader.LocalName;
            if ((key != null))
            {
                switch (key)
                {
                    // spAutoFit and noAutofit set the same flag, so whichever appears last wins.
                    case ("spAutoFit"):
                        {
                            tbx.Format.IsFitShapeToText = true;
                            break;
                        }

                    case ("noAutofit"):
                        {
                            tbx.Format.IsFitShapeToText = false;
                            break;
                        }

                    case ("scene3d"):
                        {
                            // The scene3d subtree is read through a buffered reader, and only a
                            // rot element found with camera is consulted.
                            r = ReadBufferedReader(reader);
                            try
                            {
                                if (FindElement(r, "rot", "camera"))
                                {
                                    string rotation = r.GetAttribute("rev");
                                    if ((rotation != null))
                                    {
                                        // The rev angle is in 60000ths of a degree and is stored
                                        // negated. For example, rev="5400000" becomes a Rotation
                                        // of -90.
                                        tbx.Format.Rotation = -(float.Parse(rotation, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 60000);
                                    }
                                }
                            }

                            finally
                            {
                                if ((r != null))
                                {
                                    (r as IDisposable).Dispose();
                                }
                            }

                            // The Read at the end of the loop is skipped after scene3d is handled.
                            hasDecendant = true;
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }

            if ((hasDecendant == false))
            {
                reader.Read();
            }

            SkipWhitespace(reader);
        }
    }
}
