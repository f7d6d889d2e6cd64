internal partial class CharacterFormatReader : System.IDisposable
{
    /// <summary>
    /// Maps each recognized child element name of a picture to the case number used by the switch
    /// in ReadPicture; it is static, so it is built once on first use and then shared by every
    /// reader instance.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> pictureChildIndexes;
    /// <summary>
    /// Maps each border style name accepted by ParseBorderStyle to the case number that picks its
    /// BorderStyle value; like pictureChildIndexes, it is built lazily once and shared across
    /// instances.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> borderStyleIndexes;

    /// <summary>
    /// Walks the child elements of the current element and copies their attributes onto A_1 as a
    /// DocPicture: image source, title, cropping and chroma key, border type, text wrapping, the
    /// four border sides and aspect-ratio locking. Children with unrecognized names are skipped,
    /// and the reader is left on the node whose local name matches the starting element.
    /// </summary>
    private void ReadPicture(System.Xml.XmlReader A_0, WelriTec.Interface.IDocumentObject A_1)
    {
        int key = 17;
        // An empty element has no children and no end tag, so the loop below would never see its
        // own name again and would run on into the following siblings.
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string parentName = A_0.LocalName;
        // Moves past the start tag; otherwise the loop condition would match the parent name at
        // once and read nothing.
        A_0.Read();
        // The cases below dereference picture, so A_1 must be a DocPicture whenever a recognized
        // child element appears.
        WelriTec.Fields.DocPicture picture = A_1 as WelriTec.Fields.DocPicture;

        while (A_0.LocalName != parentName)
        {
            string localName;
            // Only element nodes are dispatched; text, whitespace and the end tags of children
            // just fall through to the Read at the bottom of the loop.
            if (A_0.NodeType == System.Xml.XmlNodeType.Element && (localName = A_0.LocalName) != null)
            {
                if (pictureChildIndexes == null)
                {
                    System.Collections.Generic.Dictionary<string, int> indexes = new System.Collections.Generic.Dictionary<string, int>(8);
                    indexes.Add(WelriTec.BookmarkStart.b("0", key), 0);
                    indexes.Add(WelriTec.BookmarkStart.b("1", key), 1);
                    indexes.Add(WelriTec.BookmarkStart.b("2", key), 2);
                    indexes.Add(WelriTec.BookmarkStart.b("3", key), 3);
                    indexes.Add(WelriTec.BookmarkStart.b("4", key), 4);
                    indexes.Add(WelriTec.BookmarkStart.b("5", key), 5);
                    indexes.Add(WelriTec.BookmarkStart.b("6", key), 6);
                    indexes.Add(WelriTec.BookmarkStart.b("7", key), 7);
                    pictureChildIndexes = indexes;
                }

                int index;
                // Names missing from the table leave the picture unchanged; the lookup is ordinal
                // and case-sensitive.
                if (pictureChildIndexes.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            string source = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key), namespaceUris[WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key)]);
                            if (!string.IsNullOrEmpty(source))
                            {
                                bool isHeader = pendingText.StartsWith(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key))
                                    || pendingText.StartsWith(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                                // Width and height are saved before AddPicture and written back
                                // afterwards, so the picture keeps its existing size whatever
                                // AddPicture sets.
                                float width = picture.Width;
                                float height = picture.Height;
                                AddPicture(picture, source, isHeader, false);
                                picture.Width = width;
                                picture.Height = height;
                                // The header flag is applied after AddPicture, which was also
                                // given the same value as an argument.
                                picture.IsHeaderPicture = isHeader;
                            }

                            string title = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key), namespaceUris[WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key)]);
                            // GetAttribute returns null only when the attribute is absent, so an
                            // empty attribute still replaces the title with an empty string.
                            if (title != null)
                            {
                                picture.Title = title;
                            }

                            // Each crop value is used only if it ends with the expected suffix.
                            // The suffix is removed, the rest is parsed with the invariant culture
                            // and divided by 65536; for example "16384" plus the suffix gives
                            // 0.25. A remainder that is not a number makes float.Parse throw.
                            string cropTop = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (cropTop != null && cropTop.EndsWith(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key)))
                            {
                                picture.CropFromTop = float.Parse(cropTop.Replace(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
                            }

                            string cropBottom = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (cropBottom != null && cropBottom.EndsWith(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key)))
                            {
                                picture.CropFromBottom = float.Parse(cropBottom.Replace(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
                            }

                            string cropLeft = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (cropLeft != null && cropLeft.EndsWith(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key)))
                            {
                                picture.CropFromLeft = float.Parse(cropLeft.Replace(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
                            }

                            string cropRight = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (cropRight != null && cropRight.EndsWith(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key)))
                            {
                                picture.CropFromRight = float.Parse(cropRight.Replace(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
                            }

                            // The chroma key is converted by ParseColor only when the attribute is
                            // present; otherwise the existing value is kept.
                            string chromaKey = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (chromaKey != null)
                            {
                                picture.ChromaKey = ParseColor(chromaKey);
                            }
                            break;
                        case 1:
                            // The border type is assigned only while the picture's borders are not
                            // marked NoBorder. LookupBorderStyle receives the attribute value even
                            // when it is null.
                            string borderType = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (!picture.Borders.NoBorder)
                            {
                                picture.Borders.BorderType = LookupBorderStyle(borderType);
                            }
                            break;
                        case 2:
                            // Wrapping style and wrapping type are independent and optional; each
                            // is set only when its own attribute exists.
                            string wrappingStyle = A_0.GetAttribute(WelriTec.BookmarkStart.b("\u0002$+/6y&)=qh", key));
                            if (wrappingStyle != null)
                            {
                                picture.TextWrappingStyle = ParseTextWrappingStyle(wrappingStyle);
                            }
                            string wrappingType = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            if (wrappingType != null)
                            {
                                picture.TextWrappingType = ParseTextWrappingType(wrappingType);
                            }
                            break;
                        case 3:
                            // Cases 3 to 6 hand the reader, still positioned on the child element,
                            // to ReadBorder2 together with the matching border side, so that
                            // side's attributes are read in place.
                            ReadBorder2(A_0, picture.Borders.Top);
                            break;
                        case 4:
                            ReadBorder2(A_0, picture.Borders.Left);
                            break;
                        case 5:
                            ReadBorder2(A_0, picture.Borders.Bottom);
                            break;
                        case 6:
                            ReadBorder2(A_0, picture.Borders.Right);
                            break;
                        case 7:
                            string aspectRatio = A_0.GetAttribute(WelriTec.BookmarkStart.b("P%\u00006Il)1G))W}]", key));
                            // A missing or empty value leaves LockAspectRatio as it was; any other
                            // value is set from IsTableOptionName's result.
                            if (!string.IsNullOrEmpty(aspectRatio))
                            {
                                picture.LockAspectRatio = IsTableOptionName(aspectRatio);
                            }
                            break;
                    }
                }
            }
            // Advances every iteration, matched or not; this is what eventually brings the reader
            // to the node that ends the loop.
            A_0.Read();
        }
    }

    /// <summary>
    /// Copies border attributes of the current element onto A_1: style, line width and shadow. Each
    /// attribute is optional, and any that is absent leaves the matching Border property untouched;
    /// the reader position is not changed.
    /// </summary>
    private void ReadBorder2(System.Xml.XmlReader A_0, WelriTec.Formatting.Border A_1)
    {
        int key = 17;
        string value = A_0.GetAttribute(WelriTec.BookmarkStart.b("(61\u0016.093", key));
        if (value != null)
        {
            // ParseBorderStyle turns unknown names into BorderStyle.None, so an unrecognized value
            // still overwrites the previous style.
            WelriTec.Documents.BorderStyle style = ParseBorderStyle(value);
            A_1.BorderType = style;
        }

        value = A_0.GetAttribute(WelriTec.BookmarkStart.b("(61\u0016.093", key));
        if (value != null)
        {
            // The integer is divided by 8 with truncation before being stored as a byte; for
            // example "12" gives 1 and "4" gives 0. NumberStyles.Number also accepts a sign,
            // surrounding whitespace and thousands separators, and non-numeric text makes
            // int.Parse throw.
            int width = int.Parse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 8;
            A_1.LineWidth = (System.Byte) width;
        }

        value = A_0.GetAttribute(WelriTec.BookmarkStart.b("\u000f!=8\u0014=?>?y", key));
        // Shadow is only ever switched on here. A value outside the accepted ones leaves any
        // earlier true setting in place.
        if (value != null
            && (value == WelriTec.BookmarkStart.b("r% \u0000wfhe~g", key)
                || value == WelriTec.BookmarkStart.b("r% \u0000wfhe~g", key)
                || value == WelriTec.BookmarkStart.b("r% \u0000wfhe~g", key)))
        {
            A_1.Shadow = true;
        }
    }

    /// <summary>
    /// Converts a border style name to a BorderStyle through the lazily built borderStyleIndexes
    /// table and the switch below. A null name, or one not found by the ordinal, case-sensitive
    /// lookup, yields BorderStyle.None.
    /// </summary>
    private WelriTec.Documents.BorderStyle ParseBorderStyle(string A_0)
    {
        int key = 6;
        WelriTec.Documents.BorderStyle style = WelriTec.Documents.BorderStyle.None;
        if (A_0 == null)
        {
            return style;
        }

        if (borderStyleIndexes == null)
        {
            // The capacity of 26 matches the 26 entries added, indexes 0 through 25.
            System.Collections.Generic.Dictionary<string, int> indexes = new System.Collections.Generic.Dictionary<string, int>(26);
            indexes.Add(WelriTec.BookmarkStart.b("0", key), 0);
            indexes.Add(WelriTec.BookmarkStart.b("1", key), 1);
            indexes.Add(WelriTec.BookmarkStart.b("2", key), 2);
            indexes.Add(WelriTec.BookmarkStart.b("3", key), 3);
            indexes.Add(WelriTec.BookmarkStart.b("4", key), 4);
            indexes.Add(WelriTec.BookmarkStart.b("5", key), 5);
            indexes.Add(WelriTec.BookmarkStart.b("6", key), 6);
            indexes.Add(WelriTec.BookmarkStart.b("7", key), 7);
            indexes.Add(WelriTec.BookmarkStart.b("8", key), 8);
            indexes.Add(WelriTec.BookmarkStart.b("9", key), 9);
            indexes.Add(WelriTec.BookmarkStart.b(":", key), 10);
            indexes.Add(WelriTec.BookmarkStart.b("m", key), 11);
            indexes.Add(WelriTec.BookmarkStart.b("n", key), 12);
            indexes.Add(WelriTec.BookmarkStart.b("o", key), 13);
            indexes.Add(WelriTec.BookmarkStart.b("p", key), 14);
            indexes.Add(WelriTec.BookmarkStart.b("q", key), 15);
            indexes.Add(WelriTec.BookmarkStart.b("r", key), 16);
            indexes.Add(WelriTec.BookmarkStart.b("l", key), 17);
            indexes.Add(WelriTec.BookmarkStart.b("u", key), 18);
            indexes.Add(WelriTec.BookmarkStart.b("v", key), 19);
            indexes.Add(WelriTec.BookmarkStart.b("w", key), 20);
            indexes.Add(WelriTec.BookmarkStart.b("x", key), 21);
            indexes.Add(WelriTec.BookmarkStart.b("?", key), 22);
            indexes.Add(WelriTec.BookmarkStart.b("=", key), 23);
            indexes.Add(WelriTec.BookmarkStart.b("<", key), 24);
            indexes.Add(WelriTec.BookmarkStart.b(";", key), 25);
            borderStyleIndexes = indexes;
        }

        int index;
        if (!borderStyleIndexes.TryGetValue(A_0, out index))
        {
            return style;
        }

        // Every index the table can return, 0 to 25, has its own case, so the None default stands
        // only for null or unknown names.
        switch (index)
        {
            case 0:
                style = WelriTec.Documents.BorderStyle.Single;
                break;
            case 1:
                style = WelriTec.Documents.BorderStyle.Thick;
                break;
            case 2:
                style = WelriTec.Documents.BorderStyle.Double;
                break;
            case 3:
                style = WelriTec.Documents.BorderStyle.Hairline;
                break;
            case 4:
                style = WelriTec.Documents.BorderStyle.Dot;
                break;
            case 5:
                style = WelriTec.Documents.BorderStyle.DashLargeGap;
                break;
            case 6:
                style = WelriTec.Documents.BorderStyle.DotDash;
                break;
            case 7:
                style = WelriTec.Documents.BorderStyle.DotDotDash;
                break;
            case 8:
                style = WelriTec.Documents.BorderStyle.Triple;
                break;
            case 9:
                style = WelriTec.Documents.BorderStyle.ThinThickSmallGap;
                break;
            case 10:
                style = WelriTec.Documents.BorderStyle.ThickThinSmallGap;
                break;
            case 11:
                style = WelriTec.Documents.BorderStyle.ThinThickThinSmallGap;
                break;
            case 12:
                style = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                break;
            case 13:
                style = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                break;
            case 14:
                style = WelriTec.Documents.BorderStyle.ThinThickThinMediumGap;
                break;
            case 15:
                style = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                break;
            case 16:
                style = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                break;
            case 17:
                style = WelriTec.Documents.BorderStyle.ThinThickThinLargeGap;
                break;
            case 18:
                style = WelriTec.Documents.BorderStyle.Wave;
                break;
            case 19:
                style = WelriTec.Documents.BorderStyle.DoubleWave;
                break;
            case 20:
                style = WelriTec.Documents.BorderStyle.DashSmallGap;
                break;
            case 21:
                style = WelriTec.Documents.BorderStyle.DashDotStroker;
                break;
            case 22:
                style = WelriTec.Documents.BorderStyle.Emboss3D;
                break;
            case 23:
                style = WelriTec.Documents.BorderStyle.Engrave3D;
                break;
            case 24:
                style = WelriTec.Documents.BorderStyle.Outset;
                break;
            case 25:
                style = WelriTec.Documents.BorderStyle.Inset;
                break;
        }
        return style;
    }
}
