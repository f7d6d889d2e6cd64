/*
 * Reads one picture-layout element from an XML stream into a DocPicture, converting its length
 * attributes, size, position, wrapping, stacking and graphic content into the picture's
 * properties. ReadEffectExtent walks the element's direct children, maps each child name to an
 * index through a dictionary that is built once and kept in the shared LookupTables, and hands
 * each index to a property setter or another reader. ReadGraphic, ReadGraphicData and
 * ReadGraphicPicture each go down one more level of nesting and end by calling
 * ReadPictureShapeFlags. Every reader checks the current element's name, returns at once if the
 * element is empty, then loops until it reaches a node with the same local name or the end of the
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocPicIOWpf : IDisposable
{
    /// <summary>
    /// Expects the reader at or before the element to read, and leaves it on that element's closing
    /// node. Child elements with names not in the lookup table are passed over without error.
    /// </summary>
    private void ReadEffectExtent(XmlReader reader, DocPicture pic)
    {
        // Moves past non-element nodes, such as whitespace, so the name check below sees the first
        // real element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The XmlException message joins the expected name with the name actually found.
        if (reader.LocalName != ColumnCollection.b("", 4))
            throw new XmlException(ColumnCollection.b("", 4) + reader.LocalName);

        // An empty element has no children and no separate end tag, so the loop below, which waits
        // for a node with the same name, must not run.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The loop stops on the closing tag, which has the same local name as the opening tag.
        string str = reader.LocalName;
        // Divisor for every length attribute read below. For example, an attribute value of 25400
        // becomes 2 and 6350 becomes 0.5.
        float num = 12700f;
        reader.Read();
        SkipToElement(reader);
        // Cleared before any child is read, so any child reader further down that sets it decides
        // the final value.
        pic.LockAspectRatio = false;
        while ((reader.LocalName != str) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    // Built only on first use and stored in shared static state. Later calls and
                    // other pictures reuse the same dictionary.
                    if (LookupTables.PictureElementIndexes == null)
                    {
                        Dictionary<string, int> elements = new Dictionary<string, int>(15);
                        elements.Add(ColumnCollection.b("", 4), 0);
                        elements.Add(ColumnCollection.b("", 4), 1);
                        elements.Add(ColumnCollection.b("", 4), 2);
                        elements.Add(ColumnCollection.b("", 4), 3);
                        elements.Add(ColumnCollection.b("", 4), 4);
                        elements.Add(ColumnCollection.b("", 4), 5);
                        elements.Add(ColumnCollection.b("", 4), 6);
                        elements.Add(ColumnCollection.b("", 4), 7);
                        elements.Add(ColumnCollection.b("", 4), 8);
                        elements.Add(ColumnCollection.b("", 4), 9);
                        elements.Add(ColumnCollection.b("", 4), 10);
                        elements.Add(ColumnCollection.b("", 4), 11);
                        elements.Add(ColumnCollection.b("", 4), 12);
                        elements.Add(ColumnCollection.b("", 4), 13);
                        elements.Add(ColumnCollection.b("", 4), 14);
                        LookupTables.PictureElementIndexes = elements;
                    }

                    int num2;
                    // Names missing from the table skip the switch and fall through to the Read
                    // below.
                    if (LookupTables.PictureElementIndexes.TryGetValue(name, out num2))
                    {
                        switch (num2)
                        {
                            // Each of the four attributes is optional. A missing or empty
                            // attribute leaves the matching extent unchanged, and a non-numeric
                            // value makes float.Parse throw.
                            case 0:
                                var l = reader.GetAttribute(ColumnCollection.b("", 4));
                                var l2 = reader.GetAttribute(ColumnCollection.b("", 4));
                                var l3 = reader.GetAttribute(ColumnCollection.b("", 4));
                                var l4 = reader.GetAttribute(ColumnCollection.b("", 4));
                                if (!string.IsNullOrEmpty(l))
                                {
                                    pic.EffectExtentLeft = float.Parse(l) / num;
                                }
                                if (!string.IsNullOrEmpty(l2))
                                {
                                    pic.EffectExtentTop = float.Parse(l2) / num;
                                }
                                if (!string.IsNullOrEmpty(l3))
                                {
                                    pic.EffectExtentRight = float.Parse(l3) / num;
                                }
                                if (!string.IsNullOrEmpty(l4))
                                {
                                    pic.EffectExtentBottom = float.Parse(l4) / num;
                                }
                                break;
                            // Reads the size attributes. If the shape properties hold key 4131 and
                            // Width is finite, the new width becomes a percentage scale of the
                            // current Width and Width itself is not replaced. For example, 254000
                            // / 12700 = 20, and with Width 10 the scale is 20 * 100 / 10 = 200.
                            // Otherwise the converted value is stored as Width.
                            case 1:
                                {
                                    var att = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (att != null)
                                    {
                                        if (pic.ShapePr.HasKey(4131) && !float.IsNegativeInfinity(pic.Width) && !float.IsPositiveInfinity(pic.Width) && !float.IsNaN(pic.Width))
                                        {
                                            pic.SetWidthScale(float.Parse(att) / num * 100f / pic.Width);
                                        }
                                        else
                                        {
                                            pic.Width = float.Parse(att) / num;
                                        }
                                    }
                                    // The height follows the same rule as the width, using key
                                    // 4132 and the current Height. A Height of zero is finite, so
                                    // it takes the scale branch.
                                    att = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (att != null)
                                    {
                                        if (pic.ShapePr.HasKey(4132) && !float.IsNegativeInfinity(pic.Height) && !float.IsPositiveInfinity(pic.Height) && !float.IsNaN(pic.Height))
                                        {
                                            pic.SetHeightScale(float.Parse(att) / num * 100f / pic.Height);
                                        }
                                        else
                                        {
                                            pic.Height = float.Parse(att) / num;
                                        }
                                    }
                                    break;
                                }
                            case 2:
                                ParsePictureElement(reader, pic);
                                break;
                            case 3:
                                ParsePicturePosition(reader, pic);
                                break;
                            case 4:
                                pic.Title = reader.GetAttribute(ColumnCollection.b("", 4));
                                pic.AlternativeText = reader.GetAttribute(ColumnCollection.b("", 4));
                                break;
                            case 5:
                                {
                                    // Each wrapping element first calls InvertOrderIndex on the
                                    // picture, sets its own style, then reads the shared wrapping
                                    // attributes.
                                    InvertOrderIndex(pic);
                                    pic.TextWrappingStyle = TextWrappingStyle.Square;
                                    ReadTextWrapping(reader, pic);
                                    break;
                                }
                            case 6:
                                {
                                    InvertOrderIndex(pic);
                                    pic.TextWrappingStyle = TextWrappingStyle.Tight;
                                    ReadTextWrapping(reader, pic);
                                    // Tight wrapping also copies the current node into a stream
                                    // and parses a wrap polygon from it. The using block disposes
                                    // the stream after parsing.
                                    var ms = CopyNodeToStream(reader);
                                    using (ms)
                                    {
                                        // Starts as true, and ReadGridColumns can change it
                                        // through ref. The result is stored as
                                        // IsEditWrapPolygonPoint.
                                        var ltEdited = true;
                                        pic.WrapPolygon = ReadGridColumns(ms, ref ltEdited);
                                        pic.IsEditWrapPolygonPoint = ltEdited;
                                    }
                                    break;
                                }
                            case 7:
                                {
                                    // Through wrapping is read the same way as Tight, polygon
                                    // included, and differs only in the style it sets.
                                    InvertOrderIndex(pic);
                                    pic.TextWrappingStyle = TextWrappingStyle.Through;
                                    ReadTextWrapping(reader, pic);
                                    var ms = CopyNodeToStream(reader);
                                    using (ms)
                                    {
                                        var ltEdited = true;
                                        pic.WrapPolygon = ReadGridColumns(ms, ref ltEdited);
                                        pic.IsEditWrapPolygonPoint = ltEdited;
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    // Top-and-bottom wrapping reads no further attributes and no
                                    // polygon.
                                    InvertOrderIndex(pic);
                                    pic.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                                    break;
                                }
                            case 9:
                                // The choice depends on IsUnderText, which case 10 sets. The
                                // element for case 10 must therefore come before this one in the
                                // document for its value to count here.
                                if (pic.IsUnderText)
                                {
                                    pic.TextWrappingStyle = TextWrappingStyle.Behind;
                                }
                                else
                                {
                                    pic.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                                }
                                break;
                            case 10:
                                // The whole block is skipped when the element has no attributes,
                                // which leaves every property below unchanged.
                                if (reader.AttributeCount > 0)
                                {
                                    string attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        pic.WrapDistanceTop = float.Parse(attribute) / num;
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        pic.WrapDistanceBottom = float.Parse(attribute) / num;
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        pic.WrapDistanceLeft = float.Parse(attribute) / num;
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        pic.WrapDistanceRight = float.Parse(attribute) / num;
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        // A flag is true only if the attribute equals one of two
                                        // accepted strings. Any other non-empty value sets it to
                                        // false.
                                        pic.IsUnderText = ((attribute == ColumnCollection.b("", 4)) || (attribute == ColumnCollection.b("", 4)));
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        // int.Parse throws a FormatException if the attribute is
                                        // not a whole number.
                                        pic.OrderIndex = int.Parse(attribute);
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        pic.LayoutInCell = ((attribute == ColumnCollection.b("", 4)) || (attribute == ColumnCollection.b("", 4)));
                                    }
                                    attribute = reader.GetAttribute(ColumnCollection.b("", 4));
                                    if (!string.IsNullOrEmpty(attribute))
                                    {
                                        pic.AllowOverlap = ((attribute == ColumnCollection.b("", 4)) || (attribute == ColumnCollection.b("", 4)));
                                    }
                                }
                                break;
                            case 11:
                                ReadLockedPicture(reader, pic);
                                break;
                            case 12:
                                ReadPictureWidth(reader, pic);
                                break;
                            case 13:
                                ReadPictureHeight(reader, pic);
                                break;
                            case 14:
                                ReadGraphic(reader, pic);
                                break;
                        }
                    }
                }
                // After the switch, Read moves past the node the reader is on, whether that is the
                // child element or the point where a nested reader left it. SkipToElement is
                // called before the loop test runs again.
                reader.Read();
            }
            else
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Checks that the reader is on the expected element, returns if that element is empty, then
    /// scans its children. Each child that matches the name given by ColumnCollection.b with
    /// argument 11 is passed to ReadGraphicData. The loop ends on the closing node with the outer
    /// element's name, or at the end of the stream, and other children are skipped.
    /// </summary>
    private void ReadGraphic(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != ColumnCollection.b("", 11))
            throw new XmlException(ColumnCollection.b("", 11));

        if (reader.IsEmptyElement)
        {
            return;
        }
        string str = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // The outer element's name is kept in str, so a closing tag with that name ends the scan.
        while ((reader.LocalName != str) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.b("", 11))
            {
                ReadGraphicData(reader, pic);
            }
            // Runs after every node, including one that was just handled by ReadGraphicData, so
            // the scan always moves forward.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Follows the same check-and-scan pattern as ReadGraphic, one level deeper. Its name check and
    /// its child match both use ColumnCollection.b with argument 13, and matching children go to
    /// ReadGraphicPicture.
    /// </summary>
    private void ReadGraphicData(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != ColumnCollection.b("", 13))
            throw new XmlException(ColumnCollection.b("", 13));

        if (reader.IsEmptyElement)
        {
            return;
        }
        string str = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // Stops at the closing node with the outer name, or at the end of the stream, so a
        // truncated document does not loop forever.
        while ((reader.LocalName != str) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.b("", 13))
            {
                ReadGraphicPicture(reader, pic);
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// The innermost reader in the chain. It checks the name given by ColumnCollection.b with
    /// argument 19, returns if the element is empty, and passes every matching child to
    /// ReadPictureShapeFlags, which sets flags on the same DocPicture.
    /// </summary>
    private void ReadGraphicPicture(XmlReader reader, DocPicture pic)
    {
        if (reader.LocalName != ColumnCollection.b("", 19))
            throw new XmlException(ColumnCollection.b("", 19));

        if (reader.IsEmptyElement)
        {
            return;
        }
        string str = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while ((reader.LocalName != str) && !reader.EOF)
        {
            // Only element nodes whose name matches are passed on. Text, whitespace and other
            // children are skipped by the Read below.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.b("", 19))
            {
                ReadPictureShapeFlags(reader, pic);
            }
            // Read and SkipToElement run in the same order as in the two outer readers, so all
            // three levels leave the reader at the same kind of position when they return.
            reader.Read();
            SkipToElement(reader);
        }
    }
}
