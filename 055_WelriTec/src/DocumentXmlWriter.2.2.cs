internal partial class DocumentXmlWriter : System.IDisposable
{
    /// <summary>
    /// Writes one node as an element whose children appear in a fixed order: key frames, then the
    /// optional parts from node.ᜄ() and node.ᜃ(), then the part from node.ᜀ(). Each start call is
    /// matched by an end call before the next sibling begins, which keeps the XmlWriter nesting
    /// balanced.
    /// </summary>
    private void WriteNode(ElementNode node)
    {
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));

        // The attribute is written only when the enum value is nonzero, so the zero member leaves
        // it out.
        if ((int)node.ᜁ() != 0)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), GetFlipName(node.ᜁ()));
        }

        // This attribute is always written, and the boolean from node.ᜅ() picks one of two values
        // for it.
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), node.ᜅ() ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6));

        // All key frames go inside one wrapping element, in the order node.ᜂ() enumerates them.
        // With no frames the wrapper is still written, empty.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
        foreach (KeyFrame frame in node.ᜂ())
        {
            WriteKeyFrame(frame);
        }
        xmlWriter.WriteEndElement();

        if (node.ᜄ() != null)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
            // The value is scaled by 60000 before writing, so 2 is written as 120000.
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜄ().ᜀ() * 60000).ToString());
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), node.ᜄ().ᜁ() ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6));
            xmlWriter.WriteEndElement();
        }

        if (node.ᜃ() != null)
        {
            // This block opens two nested elements and closes both before the next section starts.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), GetGradientShadeName(node.ᜃ().ᜄ()));
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
            // Each of the four values is written only when it is nonzero, scaled by 1000, so 3
            // becomes "3000". A zero value leaves its attribute out.
            if (node.ᜃ().ᜁ() != 0)
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜃ().ᜁ() * 1000).ToString());
            }
            if (node.ᜃ().ᜂ() != 0)
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜃ().ᜂ() * 1000).ToString());
            }
            if (node.ᜃ().ᜃ() != 0)
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜃ().ᜃ() * 1000).ToString());
            }
            if (node.ᜃ().ᜀ() != 0)
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜃ().ᜀ() * 1000).ToString());
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // This element has no null check on node.ᜀ(), unlike the two blocks above. It uses the
        // same rule for its four attributes: written only when nonzero, and multiplied by 1000.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
        if (node.ᜀ().ᜃ() != 0)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜀ().ᜃ() * 1000).ToString());
        }
        if (node.ᜀ().ᜂ() != 0)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜀ().ᜂ() * 1000).ToString());
        }
        if (node.ᜀ().ᜁ() != 0)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜀ().ᜁ() * 1000).ToString());
        }
        if (node.ᜀ().ᜀ() != 0)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 6), (node.ᜀ().ᜀ() * 1000).ToString());
        }
        xmlWriter.WriteEndElement();

        // Closes the element opened at the start of the method.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes one key frame: its position scaled by 1000, then a colour element holding the RGB
    /// string, with an optional child inside that element.
    /// </summary>
    private void WriteKeyFrame(KeyFrame frame)
    {
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));

        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), (frame.ᜂ() * 1000).ToString());

        frame.ᜁ();

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), ToRgbString(frame.ᜁ()));

        // A value of 255 writes no child. Any other value, for example 128, is written as "128000"
        // followed by a fixed suffix string.
        if (frame.ᜀ() != 255)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), (frame.ᜀ() * 1000).ToString() + WelriTec.BookmarkStart.b("", 7));
            xmlWriter.WriteEndElement();
        }

        // Closes the colour element first, then the key-frame element.
        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Horizontal, Vertical and Both each have their own case, and any other orientation falls to
    /// the default branch.
    /// </summary>
    private string GetFlipName(WelriTec.Core.DataStreamParser.Escher.FlipOrientation flip)
    {
        switch (flip)
        {
            case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal:
                return WelriTec.BookmarkStart.b("", 19);
            case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical:
                return WelriTec.BookmarkStart.b("", 19);
            case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both:
                return WelriTec.BookmarkStart.b("", 19);
            default:
                return WelriTec.BookmarkStart.b("", 19);
        }
    }

    /// <summary>
    /// Circle and Rectangle each have their own case, and every other shade type takes the default
    /// branch.
    /// </summary>
    private string GetGradientShadeName(WelriTec.Documents.GradientShadeType shadeType)
    {
        switch (shadeType)
        {
            case WelriTec.Documents.GradientShadeType.Circle:
                return WelriTec.BookmarkStart.b("", 9);
            case WelriTec.Documents.GradientShadeType.Rectangle:
                return WelriTec.BookmarkStart.b("", 9);
            default:
                return WelriTec.BookmarkStart.b("", 9);
        }
    }

    /// <summary>
    /// Writes a hyperlink wrapper for a picture when the sibling two places before it is a
    /// hyperlink field.
    /// </summary>
    private void WritePictureField(WelriTec.Fields.DocPicture picture)
    {
        WelriTec.Interface.IDocumentObject current = picture;
        int steps = 0;
        // Steps back at most two siblings. With only one sibling before the picture, the walk
        // reaches null and the method returns without writing anything.
        while (steps < 2)
        {
            current = current.PreviousSibling;
            if (current == null)
            {
                break;
            }
            steps++;
        }

        if (current == null)
        {
            return;
        }

        WelriTec.Fields.Field field = current as WelriTec.Fields.Field;
        if (field != null && field.Type == WelriTec.FieldType.FieldHyperlink)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
            // This overload writes the attribute with a prefix and a null namespace URI.
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10), (string)null, WelriTec.BookmarkStart.b("", 10));
            WriteFieldValue(field);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns the key under which the picture's image record is stored. The dictionary is chosen
    /// by the kind of object that contains the picture or OLE object.
    /// </summary>
    private string GetPictureSource(WelriTec.Fields.DocPicture picture, bool isOleObject, WelriTec.Fields.DocOleObject oleObject)
    {
        WelriTec.Interface.IDocumentObject container;
        // When the container matches none of the kinds tested below, this fresh tag is what gets
        // returned.
        string key = NextRevisionTag();

        if (isOleObject)
        {
            container = GetOleContainer(oleObject);
        }
        else
        {
            container = GetPictureContainer(picture);
        }

        // Runs for every picture before any key lookup, including the ones that return early for
        // headers and footers.
        RecordPictureFormat(picture);

        // Pictures inside a header or footer, either directly or one owner level up, take their
        // key from FindPictureKey and skip the dictionaries below.
        if (container is WelriTec.HeaderFooter)
        {
            return FindPictureKey(container as WelriTec.HeaderFooter, picture);
        }

        if (container.Owner != null && container.Owner is WelriTec.HeaderFooter)
        {
            WelriTec.HeaderFooter headerFooter = container.Owner as WelriTec.HeaderFooter;
            return FindPictureKey(headerFooter, picture);
        }

        if (container is WelriTec.Section
            || container is WelriTec.Fields.TextBox
            || container is WelriTec.TableRow
            || container is WelriTec.Documents.Paragraph
            || container is WelriTec.Documents.SDTContent)
        {
            key = FindKeyByValue(dop(), picture.ImageRecord);
        }

        // Footnotes whose type is not Footnote use dos(), and those of type Footnote use dor().
        if (container is WelriTec.Fields.Footnote)
        {
            if ((container as WelriTec.Fields.Footnote).FootnoteType != WelriTec.Documents.FootnoteType.Footnote)
            {
                key = FindKeyByValue(dos(), picture.ImageRecord);
            }
            else
            {
                key = FindKeyByValue(dor(), picture.ImageRecord);
            }
        }

        if (container is WelriTec.Fields.Comment)
        {
            key = FindKeyByValue(dot(), picture.ImageRecord);
        }

        return key;
    }

    /// <summary>
    /// Returns the key already holding record, or adds record under a new tag and returns that tag.
    /// This keeps one entry per record instance in each dictionary.
    /// </summary>
    private string FindKeyByValue(System.Collections.Generic.Dictionary<string, ImageRecord2> records, ImageRecord2 record)
    {
        string key = string.Empty;

        // ContainsValue scans every entry using the value type's equality, while the loop below
        // matches only the same instance. If no entry is that exact instance, the empty string is
        // returned.
        if (records.ContainsValue(record))
        {
            foreach (string candidate in records.Keys)
            {
                if ((object)record == (object)records[candidate])
                {
                    key = candidate;
                    break;
                }
            }
        }
        else
        {
            // New tags come from NextRevisionTag, the same source GetPictureSource uses for its
            // fallback.
            key = NextRevisionTag();
            records.Add(key, record);
        }

        return key;
    }

    /// <summary>
    /// Files the image record, in the per-header dictionary returned by dow(), under every key
    /// whose header/footer entry is the same instance as headerFooter.
    /// </summary>
    private void RegisterHeaderFooter(string key, WelriTec.HeaderFooter headerFooter, ImageRecord2 record)
    {
        string headerKey = string.Empty;

        // Every header/footer type is searched, and the loop does not stop at the first match. An
        // instance stored under two keys therefore gets the record under both, and when nothing
        // matches, nothing is added.
        foreach (WelriTec.Documents.HeaderFooterType type in headerFooters.Keys)
        {
            System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter> byKey = headerFooters[type];
            foreach (string candidate in byKey.Keys)
            {
                if ((object)byKey[candidate] != (object)headerFooter)
                {
                    continue;
                }

                headerKey = candidate;
                System.Collections.Generic.Dictionary<string, ImageRecord2> images;
                // The inner dictionary is created the first time a header key is seen.
                // Dictionary.Add throws if key is already present in it.
                if (dow().ContainsKey(headerKey))
                {
                    images = dow()[headerKey];
                    images.Add(key, record);
                }
                else
                {
                    images = new System.Collections.Generic.Dictionary<string, ImageRecord2>();
                    images.Add(key, record);
                    dow().Add(headerKey, images);
                }
            }
        }
    }
}
