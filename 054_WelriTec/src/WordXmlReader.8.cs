/*
 * Reads picture layout data from DrawingML children of an "inline" element into a DocPicture:
 * effect extents, size, position, title and alternative text, text-wrapping style and distances,
 * and wrap-polygon coordinates. ReadAnchorElement walks the element's children and dispatches on
 * each child's local name through a static name-to-index table. Lengths in the XML are EMUs and
 * are divided by 12700, the number of EMUs per point. The last three methods form a descent chain
 * from wrapPolygon to polygon to start to lineTo, each checking its own element name and handing
 * matching children to the next method. Every loop stops on the next node whose local name equals
 * the opening one, normally its end tag, or at end of input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// The reader may start before the target element, since leading non-element nodes are skipped.
    /// An XmlException is thrown if the first element is not "inline", and a self-closing one
    /// returns with the picture unchanged.
    /// </summary>
    private void ReadAnchorElement(XmlReader A_0, DocPicture A_1)
    {
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.LocalName != "inline")
        {
            throw new XmlException("读取xml错误" + A_0.LocalName);
        }
        // A self-closing element has no end tag, so without this return the loop below would never
        // meet a node with the same name and would read into the following content.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        var elementName = A_0.LocalName;
        // EMU-to-point divisor: for example, 25400 EMUs become 2 points.
        var emuPerPoint = 12700;
        A_0.Read();
        this.SkipToElement(A_0);
        // This is reset before any child is read, so whatever LockAspectRatio ends up as comes
        // from the children handled below.
        A_1.LockAspectRatio = false;
        // The loop also stops on a nested element with the same local name as the opening one, not
        // only on its end tag. The EOF check ends it on truncated input.
        while (A_0.LocalName != elementName && !A_0.EOF)
        {
            // End tags of children, whitespace and text are passed over, so only start tags reach
            // the dispatch table.
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                this.SkipToElement(A_0);
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                // The table is built on the first call and kept in a static field for later calls.
                // Local names missing from it are ignored, and the reader moves on.
                if (KeywordTables.TokenTable076 == null)
                {
                    KeywordTables.TokenTable076 = new Dictionary<string, int>(15)
                    {
                        {
                            "extent",
                            0
                        },
                        {
                            "positionH",
                            1
                        },
                        {
                            "positionV",
                            2
                        },
                        {
                            "graphicFrameLocks",
                            3
                        },
                        {
                            "docPr",
                            4
                        },
                        {
                            "wrapThrough",
                            5
                        },
                        {
                            "wrapTight",
                            6
                        },
                        {
                            "wrapTopAndBottom",
                            7
                        },
                        {
                            "wrapNone",
                            8
                        },
                        {
                            "simplePos",
                            9
                        },
                        {
                            "effectExtent",
                            10
                        },
                        {
                            "wrapSquare",
                            11
                        },
                        {
                            "wrapPolygon",
                            12
                        },
                        {
                            "start",
                            13
                        },
                        {
                            "lineTo",
                            14
                        }
                    };
                }
                int num;
                if (KeywordTables.TokenTable076.TryGetValue(localName, out num))
                {
                    switch (num)
                    {
                        // The element mapped to 0 ("extent") supplies l, t, r and b for the four
                        // effect-extent sides. A missing or empty attribute leaves that side as it
                        // was. For example, l="63500" gives EffectExtentLeft 5.
                        case 0:
                            {
                                string attribute3 = A_0.GetAttribute("l");
                                string attribute4 = A_0.GetAttribute("t");
                                string attribute5 = A_0.GetAttribute("r");
                                string attribute6 = A_0.GetAttribute("b");
                                if (!string.IsNullOrEmpty(attribute3))
                                {
                                    A_1.EffectExtentLeft = float.Parse(attribute3, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                if (!string.IsNullOrEmpty(attribute4))
                                {
                                    A_1.EffectExtentTop = float.Parse(attribute4, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                if (!string.IsNullOrEmpty(attribute5))
                                {
                                    A_1.EffectExtentRight = float.Parse(attribute5, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                if (!string.IsNullOrEmpty(attribute6))
                                {
                                    A_1.EffectExtentBottom = float.Parse(attribute6, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                break;
                            }
                        case 1:
                            {
                                // If ShapePr has no key 4131, or Width is infinite or NaN, the
                                // parsed value becomes the absolute Width in points. Otherwise it
                                // is turned into a percentage of the current Width and passed to
                                // ᜌ. For example, with Width 100 and value 635000: 50 points, then
                                // 50 * 100 / 100 = 50.
                                string attribute8 = A_0.GetAttribute("align");
                                if (attribute8 != null)
                                {
                                    if (!A_1.ShapePr.HasKey(4131) || float.IsNegativeInfinity(A_1.Width) || float.IsPositiveInfinity(A_1.Width) || float.IsNaN(A_1.Width))
                                    {
                                        A_1.Width = float.Parse(attribute8, CultureInfo.InvariantCulture) / emuPerPoint;
                                    }
                                    else
                                    {
                                        A_1.ᜌ(float.Parse(attribute8, CultureInfo.InvariantCulture) / emuPerPoint * 100f / A_1.Width);
                                    }
                                }
                                // This is the same decision for height, using key 4132, Height and
                                // hcp, and it reads the same attribute again.
                                attribute8 = A_0.GetAttribute("align");
                                if (attribute8 != null)
                                {
                                    if (!A_1.ShapePr.HasKey(4132) || float.IsNegativeInfinity(A_1.Height) || float.IsPositiveInfinity(A_1.Height) || float.IsNaN(A_1.Height))
                                    {
                                        A_1.Height = float.Parse(attribute8, CultureInfo.InvariantCulture) / emuPerPoint;
                                    }
                                    else
                                    {
                                        A_1.hcp(float.Parse(attribute8, CultureInfo.InvariantCulture) / emuPerPoint * 100f / A_1.Height);
                                    }
                                }
                                break;
                            }
                        case 2:
                            this.ReadHorizontalPosition(A_0, A_1);
                            break;
                        case 3:
                            this.ReadPictureVerticalLayout(A_0, A_1);
                            break;
                        // GetAttribute returns null for a missing attribute, so an absent title or
                        // descr overwrites any earlier value with null.
                        case 4:
                            A_1.Title = A_0.GetAttribute("title");
                            A_1.AlternativeText = A_0.GetAttribute("descr");
                            break;
                        // Each wrapping branch calls AdjustZOrder first, then sets the style, then
                        // calls ReadTextWrapping.
                        case 5:
                            this.AdjustZOrder(A_1);
                            A_1.TextWrappingStyle = TextWrappingStyle.Square;
                            this.ReadTextWrapping(A_0, A_1);
                            break;
                        case 6:
                            {
                                this.AdjustZOrder(A_1);
                                A_1.TextWrappingStyle = TextWrappingStyle.Tight;
                                this.ReadTextWrapping(A_0, A_1);
                                // The polygon is read from a stream copied from the current node,
                                // and the using block disposes it. isEdited starts true,
                                // ReadCoordinatePairs may change it through ref, and its final
                                // value is stored on the picture.
                                using (MemoryStream memoryStream = this.CopyNodeToStream(A_0))
                                {
                                    bool isEdited = true;
                                    A_1.WrapPolygon = this.ReadCoordinatePairs(memoryStream, ref isEdited);
                                    A_1.IsEditWrapPolygonPoint = isEdited;
                                }
                                break;
                            }
                        case 7:
                            {
                                this.AdjustZOrder(A_1);
                                A_1.TextWrappingStyle = TextWrappingStyle.Through;
                                this.ReadTextWrapping(A_0, A_1);
                                using (MemoryStream memoryStream = this.CopyNodeToStream(A_0))
                                {
                                    bool isEdited = true;
                                    A_1.WrapPolygon = this.ReadCoordinatePairs(memoryStream, ref isEdited);
                                    A_1.IsEditWrapPolygonPoint = isEdited;
                                }
                                break;
                            }
                        // This branch sets TopAndBottom and reads no wrap attributes or polygon.
                        case 8:
                            this.AdjustZOrder(A_1);
                            A_1.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                            break;
                        // This reads IsUnderText, which case 10 sets from an earlier sibling. If
                        // that element comes later in the XML, the choice here uses the value the
                        // picture already had.
                        case 9:
                            if (A_1.IsUnderText)
                            {
                                A_1.TextWrappingStyle = TextWrappingStyle.Behind;
                            }
                            else
                            {
                                A_1.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                            }
                            break;
                        // An element with no attributes changes nothing. Distances are EMUs
                        // divided by 12700, so distT="114300" gives WrapDistanceTop 9.
                        case 10:
                            {
                                if (A_0.AttributeCount == 0)
                                {
                                    break;
                                }
                                string attribute7 = A_0.GetAttribute("distT");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    A_1.WrapDistanceTop = float.Parse(attribute7) / 12700f;
                                }
                                attribute7 = A_0.GetAttribute("distB");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    A_1.WrapDistanceBottom = float.Parse(attribute7) / 12700f;
                                }
                                attribute7 = A_0.GetAttribute("distL");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    A_1.WrapDistanceLeft = float.Parse(attribute7) / 12700f;
                                }
                                attribute7 = A_0.GetAttribute("distR");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    A_1.WrapDistanceRight = float.Parse(attribute7) / 12700f;
                                }
                                attribute7 = A_0.GetAttribute("wrapText");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    // "left" or "right" makes IsUnderText true, and any other
                                    // non-empty value makes it false.
                                    A_1.IsUnderText = (attribute7 == "left" || attribute7 == "right");
                                }
                                attribute7 = A_0.GetAttribute("relativeHeight");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    // int.Parse throws FormatException on a non-numeric value,
                                    // which ends the whole read.
                                    A_1.OrderIndex = int.Parse(attribute7);
                                }
                                attribute7 = A_0.GetAttribute("layoutInCell");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    // Only "1" or "true" give true here, and any other non-empty
                                    // value such as "0" or "false" gives false. allowOverlap below
                                    // follows the same rule.
                                    A_1.LayoutInCell = (attribute7 == "1" || attribute7 == "true");
                                }
                                attribute7 = A_0.GetAttribute("allowOverlap");
                                if (!string.IsNullOrEmpty(attribute7))
                                {
                                    A_1.AllowOverlap = (attribute7 == "1" || attribute7 == "true");
                                }
                                break;
                            }
                        case 11:
                            this.ReadLockAspectRatio(A_0, A_1);
                            break;
                        case 12:
                            this.ReadWidthPercent(A_0, A_1);
                            break;
                        case 13:
                            this.ReadHeightPercent(A_0, A_1);
                            break;
                        case 14:
                            this.ReadPositionElement(A_0, A_1);
                            break;
                    }
                }
            }
            // After each handled child the reader advances, so the next iteration starts on the
            // next element or on the closing node that ends the loop.
            A_0.Read();
            this.SkipToElement(A_0);
        }
    }

    /// <summary>
    /// Throws XmlException unless the reader is on "wrapPolygon", and returns at once if that
    /// element is self-closing. Each "polygon" child is passed to ReadExtentElement, and other
    /// children are skipped.
    /// </summary>
    private void ReadPositionElement(XmlReader A_0, DocPicture A_1)
    {
        if (A_0.LocalName != "wrapPolygon")
        {
            throw new XmlException("读取xml错误");
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        var elementName = A_0.LocalName;
        A_0.Read();
        this.SkipToElement(A_0);
        // The loop ends on the next node named like the opening element, normally its end tag, or
        // at end of input.
        while (A_0.LocalName != elementName && !A_0.EOF)
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == "polygon")
                {
                    this.ReadExtentElement(A_0, A_1);
                }
            }
            A_0.Read();
            this.SkipToElement(A_0);
        }
    }

    /// <summary>
    /// Requires the reader to be on "polygon", and throws XmlException otherwise. Each "start"
    /// child goes to ReadWrapElement, and an empty polygon returns with nothing read.
    /// </summary>
    private void ReadExtentElement(XmlReader A_0, DocPicture A_1)
    {
        if (A_0.LocalName != "polygon")
        {
            throw new XmlException("读取xml错误");
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        var elementName = A_0.LocalName;
        A_0.Read();
        this.SkipToElement(A_0);
        // Only element nodes named "start" are dispatched. Anything else is stepped over with Read
        // and SkipToElement.
        while (A_0.LocalName != elementName && !A_0.EOF)
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == "start")
                {
                    this.ReadWrapElement(A_0, A_1);
                }
            }
            A_0.Read();
            this.SkipToElement(A_0);
        }
    }

    /// <summary>
    /// Requires the reader to be on "start", and throws XmlException otherwise. Each "lineTo" child
    /// goes to ReadPreferRelative, and a self-closing "start" returns at once.
    /// </summary>
    private void ReadWrapElement(XmlReader A_0, DocPicture A_1)
    {
        if (A_0.LocalName != "start")
        {
            throw new XmlException("读取xml错误");
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        var elementName = A_0.LocalName;
        A_0.Read();
        this.SkipToElement(A_0);
        // The loop has the same shape as its parents: it stops on the next node with this local
        // name, or at EOF.
        while (A_0.LocalName != elementName && !A_0.EOF)
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == "lineTo")
                {
                    this.ReadPreferRelative(A_0, A_1);
                }
            }
            A_0.Read();
            this.SkipToElement(A_0);
        }
    }
}
