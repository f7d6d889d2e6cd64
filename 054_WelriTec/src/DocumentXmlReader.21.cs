internal partial class DocumentXmlReader : System.IDisposable
{
    /// <summary>
    /// Reads the children of a picture element into owner. The reader starts on the picture's start
    /// tag and, after the loop, rests on the node whose local name matches it, which is normally
    /// the end tag. Each child element is looked up by local name in a shared table and handled by
    /// its index. Names not in the table, text and other node kinds are passed over.
    /// </summary>
    private void ReadPicture(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        // An empty element has no children and no end tag, so a loop waiting for a closing name
        // would run past it; returning here leaves the reader on the element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The name is kept before Read so the loop can tell when the picture's own closing node is
        // reached; a nested descendant with the same local name would also end the loop.
        string elementName = reader.LocalName;
        reader.Read();
        // The cast yields null when owner is not a DocPicture, and the cases below use picture
        // without a null check, so owner must be a DocPicture for any recognized child.
        WelriTec.Fields.DocPicture picture = owner as WelriTec.Fields.DocPicture;
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null)
                {
                    // The name-to-index table is built on first use and reused by later calls;
                    // Dictionary.Add throws on a repeated key, so the eight names must be
                    // distinct, and capacity 8 matches the entry count.
                    if (LookupTables.PictureElementIndex == null)
                    {
                        System.Collections.Generic.Dictionary<string, int> elementIndex = new System.Collections.Generic.Dictionary<string, int>(8);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 0);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 1);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 2);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 3);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 4);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 5);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 6);
                        elementIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 7);
                        LookupTables.PictureElementIndex = elementIndex;
                    }

                    int index;
                    // Names absent from the table fall through to the Read at the bottom of the
                    // loop, so unrecognized children are ignored rather than rejected.
                    if (LookupTables.PictureElementIndex.TryGetValue(localName, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                ReadImageData(reader, picture);
                                break;
                            case 1:
                                // The border style is applied only while the picture's Borders do
                                // not report NoBorder; otherwise the attribute is read and
                                // discarded. The value goes to ParseBorderStyle even when the
                                // attribute is absent.
                                string borderStyle = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                                if (!picture.Borders.NoBorder)
                                {
                                    picture.Borders.BorderType = ParseBorderStyle(borderStyle);
                                }

                                break;
                            case 2:
                                // Wrapping style and wrapping type are separate attributes; each
                                // is parsed and assigned only when present, so a missing one keeps
                                // the picture's current value.
                                string wrapStyle = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                                if (wrapStyle != null)
                                {
                                    picture.TextWrappingStyle = ParseTextWrappingStyle(wrapStyle);
                                }

                                string wrapType = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                                if (wrapType != null)
                                {
                                    picture.TextWrappingType = ParseTextWrappingType(wrapType);
                                }

                                break;
                            case 3:
                                // Cases 3 to 6 each hand the child to ReadBorder with one side of
                                // the picture shape's borders: top, left, bottom and right, in
                                // index order.
                                ReadBorder(reader, picture.PictureShape.GetBorders().GetTopBorder());
                                break;
                            case 4:
                                ReadBorder(reader, picture.PictureShape.GetBorders().GetLeftBorder());
                                break;
                            case 5:
                                ReadBorder(reader, picture.PictureShape.GetBorders().GetBottomBorder());
                                break;
                            case 6:
                                ReadBorder(reader, picture.PictureShape.GetBorders().GetRightBorder());
                                break;
                            case 7:
                                // LockAspectRatio is only ever cleared here, and only when the
                                // attribute equals one specific value; any other value, or none,
                                // leaves the setting unchanged.
                                string aspectRatio = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                                if (aspectRatio != null && aspectRatio == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
                                {
                                    picture.LockAspectRatio = false;
                                }

                                break;
                        }
                    }
                }
            }

            // Advancing at the end of every pass, including after a handled child, makes the loop
            // visit every node, descendants included, so a known element nested inside an unknown
            // one is still handled.
            reader.Read();
        }
    }

    /// <summary>
    /// Copies the attributes of an image-data element onto picture. Only GetAttribute is called, so
    /// the reader is not moved, and ReadPicture's loop continues from the same node.
    /// </summary>
    private void ReadImageData(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture)
    {
        // This call and the title lookup use the two-argument GetAttribute, which matches an
        // attribute by local name and namespace URI rather than by qualified name.
        string imagePath = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (!string.IsNullOrEmpty(imagePath))
        {
            // header is a string member of this class; the picture counts as a header picture when
            // header begins with either of two prefixes. The flag is passed to EmbedPicture and
            // also stored on the picture.
            bool isHeaderPicture = header.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8))
                || header.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
            // Width and height are saved before embedding and written back afterwards, so the size
            // the picture had before the image was loaded is what remains, whatever EmbedPicture
            // sets.
            float width = picture.Width;
            float height = picture.Height;
            EmbedPicture(picture, imagePath, isHeaderPicture, false);
            picture.Width = width;
            picture.Height = height;
            picture.IsHeaderPicture = isHeaderPicture;
        }

        string title = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (title != null)
        {
            picture.Title = title;
        }

        // Each crop value is used only when it ends with the expected suffix. Replace removes
        // every occurrence of that suffix, and the rest is parsed with the invariant culture and
        // divided by 65536, so "32768" plus the suffix gives 0.5 and "16384" gives 0.25. A
        // remainder that is not a number makes float.Parse throw FormatException.
        string cropTop = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (cropTop != null && cropTop.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
        {
            picture.CropFromTop = float.Parse(cropTop.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 8), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
        }

        // This follows the same steps as cropTop for the bottom edge; a missing or unsuffixed
        // attribute leaves CropFromBottom unchanged.
        string cropBottom = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (cropBottom != null && cropBottom.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
        {
            picture.CropFromBottom = float.Parse(cropBottom.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 8), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
        }

        // This follows the same steps for the left edge; CropFromLeft changes only when the
        // suffixed attribute is present.
        string cropLeft = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (cropLeft != null && cropLeft.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
        {
            picture.CropFromLeft = float.Parse(cropLeft.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 8), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
        }

        // This follows the same steps for the right edge; CropFromRight changes only when the
        // suffixed attribute is present.
        string cropRight = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (cropRight != null && cropRight.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
        {
            picture.CropFromRight = float.Parse(cropRight.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 8), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 65536f;
        }

        // The chroma key colour is parsed by ParseColor only when the attribute exists, so an
        // absent attribute keeps the picture's current Chromakey.
        string chromakey = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (chromakey != null)
        {
            picture.Chromakey = ParseColor(chromakey);
        }
    }

    /// <summary>
    /// Applies up to three attributes of a border element to one side's BorderFormat: style, line
    /// width and shadow. Each is applied only when its attribute is present, so absent ones leave
    /// that part of the border as it was.
    /// </summary>
    private void ReadBorder(System.Xml.XmlReader reader, BorderFormat border)
    {
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        if (value != null)
        {
            // The BorderStyle value is narrowed to a byte for SetBorderType, so the enum's numeric
            // values must fit in 0 to 255.
            WelriTec.Documents.BorderStyle style = ToBorderStyle(value);
            border.SetBorderType((byte)style);
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        if (value != null)
        {
            // The integer is divided by 8 with truncation before being narrowed to a byte, so "24"
            // gives 3, "12" gives 1 and "4" gives 0. NumberStyles.Number also accepts a sign and
            // the invariant group separator, so "1,000" gives 125.
            int lineWidth = int.Parse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 8;
            border.SetLineWidth((byte)lineWidth);
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        // Shadow is switched on when the value is one of three accepted strings. It is never
        // switched off here, so a border that already has a shadow keeps it.
        if (value != null
            && (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13)
                || value == Spire.CompoundFile.Doc.ClipboardData.b("", 13)
                || value == Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            border.SetShadow(true);
        }
    }

    /// <summary>
    /// Maps a style name to a BorderStyle through a table of 26 names, each tied to an index that
    /// the switch turns into an enum member. Null, and any name not in the table, give
    /// BorderStyle.None.
    /// </summary>
    private WelriTec.Documents.BorderStyle ToBorderStyle(string value)
    {
        if (value == null)
        {
            return WelriTec.Documents.BorderStyle.None;
        }

        // The table is built on the first call and kept in LookupTables.BorderStyleIndex for later
        // calls. Capacity 26 equals the entry count, and a repeated name would make Add throw.
        if (LookupTables.BorderStyleIndex == null)
        {
            System.Collections.Generic.Dictionary<string, int> styleIndex = new System.Collections.Generic.Dictionary<string, int>(26);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 0);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 1);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 2);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 3);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 4);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 5);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 6);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 7);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 8);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 9);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 10);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 11);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 12);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 13);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 14);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 15);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 16);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 17);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 18);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 19);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 20);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 21);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 22);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 23);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 24);
            styleIndex.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 11), 25);
            LookupTables.BorderStyleIndex = styleIndex;
        }

        int index;
        if (!LookupTables.BorderStyleIndex.TryGetValue(value, out index))
        {
            return WelriTec.Documents.BorderStyle.None;
        }

        // Indexes 0 to 25 each map to one member; for example, index 2 gives Double and index 18
        // gives Wave. The default branch returns None for any index outside that range.
        switch (index)
        {
            case 0:
                return WelriTec.Documents.BorderStyle.Single;
            case 1:
                return WelriTec.Documents.BorderStyle.Thick;
            case 2:
                return WelriTec.Documents.BorderStyle.Double;
            case 3:
                return WelriTec.Documents.BorderStyle.Hairline;
            case 4:
                return WelriTec.Documents.BorderStyle.Dot;
            case 5:
                return WelriTec.Documents.BorderStyle.DashLargeGap;
            case 6:
                return WelriTec.Documents.BorderStyle.DotDash;
            case 7:
                return WelriTec.Documents.BorderStyle.DotDotDash;
            case 8:
                return WelriTec.Documents.BorderStyle.Triple;
            case 9:
                return WelriTec.Documents.BorderStyle.ThinThickSmallGap;
            case 10:
                return WelriTec.Documents.BorderStyle.ThinThinSmallGap;
            case 11:
                return WelriTec.Documents.BorderStyle.ThinThickThinSmallGap;
            case 12:
                return WelriTec.Documents.BorderStyle.ThinThickMediumGap;
            case 13:
                return WelriTec.Documents.BorderStyle.ThickThinMediumGap;
            case 14:
                return WelriTec.Documents.BorderStyle.ThickThickThinMediumGap;
            case 15:
                return WelriTec.Documents.BorderStyle.ThinThickLargeGap;
            case 16:
                return WelriTec.Documents.BorderStyle.ThickThinLargeGap;
            case 17:
                return WelriTec.Documents.BorderStyle.ThinThickThinLargeGap;
            case 18:
                return WelriTec.Documents.BorderStyle.Wave;
            case 19:
                return WelriTec.Documents.BorderStyle.DoubleWave;
            case 20:
                return WelriTec.Documents.BorderStyle.DashSmallGap;
            case 21:
                return WelriTec.Documents.BorderStyle.DashDotStroker;
            case 22:
                return WelriTec.Documents.BorderStyle.Emboss3D;
            case 23:
                return WelriTec.Documents.BorderStyle.Engrave3D;
            case 24:
                return WelriTec.Documents.BorderStyle.Outset;
            case 25:
                return WelriTec.Documents.BorderStyle.Inset;
            default:
                return WelriTec.Documents.BorderStyle.None;
        }
    }
}
