internal partial class ShapeXmlReader : System.IDisposable {
    /// <summary>
    /// Cache from element local name to a case index in the switch in ReadPicture. It is static, so
    /// every reader instance shares it, and it is built on first use.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> pictureElementMap;

    /// <summary>
    /// Reads one picture element from the current reader position and copies what it finds into the
    /// given DocPicture. Child elements are matched by local name through pictureElementMap and
    /// routed to a switch case. Children the map does not know are stepped over. If an element is
    /// empty, the picture is left as it was.
    /// </summary>
    private void ReadPicture(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture) {
        bool isConsumed;
        int emusPerPoint;
        string value;
        string lockValue;
        // Skips any declaration, whitespace or comment nodes so that the name check below looks at
        // the first real element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element) {
            reader.Read();
        }
        // The first element must have the expected root name. Any other name throws an
        // XmlException whose message ends with the name that was actually found.
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 2)) {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 2) + reader.LocalName);
        }
        // An empty root element has no children to read, so the picture keeps all its current
        // values.
        if (reader.IsEmptyElement) {
            return;
        }
        isConsumed = false;
        // Sizes in the markup are in EMUs, and 12700 EMUs make one point. For example, 1270000
        // EMUs becomes 100 points.
        emusPerPoint = 12700;
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops at the first EndElement node it lands on, or at any node whose local name
        // equals the root name.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 2)) {
            // This flag is reset for each child. It records whether the case already moved the
            // reader, so the Read at the bottom of the loop is skipped.
            isConsumed = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string elementName = reader.LocalName;
            int elementIndex;
            if (elementName != null) {
                // Dictionary.Add throws on a duplicate key, so the twelve names must all be
                // distinct. Each index must match a case below.
                if (pictureElementMap == null) {
                    System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(12);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 0);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 1);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 2);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 3);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 4);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 5);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 6);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 7);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 8);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 9);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 10);
                    map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 2), 11);
                    pictureElementMap = map;
                }
                if (pictureElementMap.TryGetValue(elementName, out elementIndex)) {
                    switch (elementIndex) {
                    case 0:
                        // The whole child element is copied as a stream into DocxProps. Marking it
                        // consumed stops the loop from calling Read a second time for this step.
                        picture.DocxProps.Add(CopyNodeToStream(reader));
                        isConsumed = true;
                        break;
                    case 1:
                        // A width of float.MinValue, an infinity or NaN counts as "not set yet".
                        // In that case the attribute becomes the width in points; otherwise it
                        // becomes a percentage of the existing width. For example, 2540000 EMUs is
                        // 200 points, and against a width of 100 points that gives a WidthScale of
                        // 200.
                        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                        if (value != null) {
                            // These float.Parse calls take no culture argument, so they use the
                            // current culture. The polygon points further down use the invariant
                            // culture instead.
                            if (picture.Width == float.MinValue || float.IsNegativeInfinity(picture.Width) || float.IsPositiveInfinity(picture.Width) || float.IsNaN(picture.Width)) {
                                picture.Width = float.Parse(value) / emusPerPoint;
                            } else {
                                picture.WidthScale = float.Parse(value) / emusPerPoint * 100f / picture.Width;
                            }
                        }
                        // The height goes through the same steps as the width: it sets Height when
                        // Height is unset, otherwise HeightScale.
                        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                        if (value != null) {
                            if (picture.Height == float.MinValue || float.IsNegativeInfinity(picture.Height) || float.IsPositiveInfinity(picture.Height) || float.IsNaN(picture.Height)) {
                                picture.Height = float.Parse(value) / emusPerPoint;
                            } else {
                                picture.HeightScale = float.Parse(value) / emusPerPoint * 100f / picture.Height;
                            }
                        }
                        break;
                    case 2:
                        ReadPictureHorizontal(reader, picture);
                        break;
                    case 3:
                        ReadPictureVertical(reader, picture);
                        break;
                    case 4:
                        picture.Title = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                        picture.AlternativeText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                        break;
                    // For cases 5 to 7, the wrapping style is set first. ReadWrappingType then
                    // sets TextWrappingType only when the attribute holds a known value.
                    case 5:
                        picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
                        ReadWrappingType(reader, picture);
                        break;
                    case 6:
                        picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
                        ReadWrappingType(reader, picture);
                        // The flag starts as true. ReadWrapPolygon only changes it when it finds
                        // its marker element, so without that element the polygon counts as
                        // edited. A null WrapPolygon means the element had no usable points.
                        using (System.IO.MemoryStream tightStream = CopyNodeToStream(reader)) {
                            bool isTightEdited = true;
                            picture.WrapPolygon = ReadWrapPolygon(tightStream, ref isTightEdited);
                            picture.IsEditWrapPolygonPoint = isTightEdited;
                        }
                        break;
                    case 7:
                        picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
                        ReadWrappingType(reader, picture);
                        using (System.IO.MemoryStream throughStream = CopyNodeToStream(reader)) {
                            bool isThroughEdited = true;
                            picture.WrapPolygon = ReadWrapPolygon(throughStream, ref isThroughEdited);
                            picture.IsEditWrapPolygonPoint = isThroughEdited;
                        }
                        break;
                    case 8:
                        picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                        break;
                    case 9:
                        // Whether the picture goes behind the text depends on IsUnderText, which
                        // case 10 sets. The choice here is only right if that element was read
                        // before this one.
                        if (picture.IsUnderText) {
                            picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                        } else {
                            picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                        }
                        break;
                    case 10:
                        // Every attribute here is optional. A missing or empty attribute leaves
                        // the matching property unchanged. Distances are EMUs converted to points;
                        // for example, 114300 becomes 9.
                        if (reader.AttributeCount != 0) {
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                picture.WrapDistanceTop = float.Parse(value) / 12700f;
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                picture.WrapDistanceBottom = float.Parse(value) / 12700f;
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                picture.WrapDistanceLeft = float.Parse(value) / 12700f;
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                picture.WrapDistanceRight = float.Parse(value) / 12700f;
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                // int.Parse throws on text that is not a whole number. Such input
                                // aborts the whole picture read.
                                picture.OrderIndex = int.Parse(value);
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                // Each flag becomes true only when the attribute equals one of two
                                // accepted strings. Any other non-empty value sets it to false.
                                picture.IsUnderText = value == Spire.CompoundFile.Doc.ClipboardData.b("", 2) || value == Spire.CompoundFile.Doc.ClipboardData.b("", 2);
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                picture.LayoutInCell = value == Spire.CompoundFile.Doc.ClipboardData.b("", 2) || value == Spire.CompoundFile.Doc.ClipboardData.b("", 2);
                            }
                            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                            if (!string.IsNullOrEmpty(value)) {
                                picture.AllowOverlap = value == Spire.CompoundFile.Doc.ClipboardData.b("", 2) || value == Spire.CompoundFile.Doc.ClipboardData.b("", 2);
                            }
                        }
                        break;
                    case 11:
                        lockValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
                        // LockAspectRatio is cleared when the attribute is missing or equals one
                        // specific string. Any other value leaves the property as it already was.
                        if (lockValue == null || lockValue == Spire.CompoundFile.Doc.ClipboardData.b("", 2)) {
                            picture.LockAspectRatio = false;
                        }
                        break;
                    }
                }
            }
            // Children that were not consumed, and children with no matching case, are stepped
            // past here. Their content is not read.
            if (!isConsumed) {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Maps the wrap-side attribute of the current element onto TextWrappingType. A missing, empty
    /// or unknown value returns without changing the picture.
    /// </summary>
    private void ReadWrappingType(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture) {
        string wrapText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        if (string.IsNullOrEmpty(wrapText)) {
            return;
        }
        if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 18)) {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Both;
        } else if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 18)) {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Left;
        } else if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 18)) {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Right;
        } else if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 18)) {
            picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Largest;
        }
    }

    /// <summary>
    /// Like ReadWrappingType, but it returns the type instead of setting it. A missing attribute or
    /// an unknown value gives Both.
    /// </summary>
    private WelriTec.Documents.TextWrappingType ParseTextWrappingType(System.Xml.XmlReader reader) {
        string wrapText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        if (wrapText != null) {
            if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 1)) {
                return WelriTec.Documents.TextWrappingType.Left;
            }
            if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 1)) {
                return WelriTec.Documents.TextWrappingType.Right;
            }
            if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 1)) {
                return WelriTec.Documents.TextWrappingType.Largest;
            }
            if (wrapText == Spire.CompoundFile.Doc.ClipboardData.b("", 1)) {
                return WelriTec.Documents.TextWrappingType.Both;
            }
        }
        return WelriTec.Documents.TextWrappingType.Both;
    }

    /// <summary>
    /// Parses a wrap polygon from a stream that holds a copied element and returns its points. It
    /// returns null when there is nothing to use.
    /// </summary>
    private System.Collections.Generic.List<System.Drawing.PointF> ReadWrapPolygon(System.IO.MemoryStream stream, ref bool isEdited) {
        // The stream is expected to start at the copied element. The reader opened here is assumed
        // to sit on that root element.
        System.Xml.XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        if (reader.IsEmptyElement) {
            return null;
        }
        string rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // After stepping inside, an empty first child also ends the parse with null. No points are
        // read in that case.
        if (reader.IsEmptyElement) {
            return null;
        }
        // Only a matching first child can change isEdited. A missing attribute or an unknown value
        // sets it to true, and either of two specific strings sets it to false.
        if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("", 13)) {
            string edited = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
            if (string.IsNullOrEmpty(edited)) {
                isEdited = true;
            } else if (edited == Spire.CompoundFile.Doc.ClipboardData.b("", 13) || edited == Spire.CompoundFile.Doc.ClipboardData.b("", 13)) {
                isEdited = false;
            } else {
                isEdited = true;
            }
        }
        System.Collections.Generic.List<System.Drawing.PointF> points = new System.Collections.Generic.List<System.Drawing.PointF>();
        // The root's local name is kept, so the loop ends at its closing tag or at the first end
        // tag it reaches.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != rootName) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
            } else {
                string elementName = reader.LocalName;
                // Two element names are accepted as points. A point is added only when both
                // coordinate attributes are present and not empty; otherwise it is skipped.
                if (elementName != null && (elementName == Spire.CompoundFile.Doc.ClipboardData.b("", 13) || elementName == Spire.CompoundFile.Doc.ClipboardData.b("", 13))) {
                    string x = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
                    string y = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
                    if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y)) {
                        // The coordinates are parsed with the invariant culture, so "1.5" always
                        // means one and a half, whatever the current culture is.
                        points.Add(new System.Drawing.PointF(float.Parse(x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture), float.Parse(y, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                }
                reader.Read();
            }
            SkipWhitespace(reader);
        }
        // An empty point list is returned as null. Callers store that as the WrapPolygon.
        if (points.Count <= 0) {
            return null;
        }
        return points;
    }
}
