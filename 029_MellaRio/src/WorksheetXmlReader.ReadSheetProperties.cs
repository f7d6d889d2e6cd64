internal partial class WorksheetXmlReader
{
    // Methods
    private void ReadSheetProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet)
    {
        // Reads the element at the reader's current position into the sheet. Two optional
        // attributes set the code name and the transition-evaluation flag, then child elements are
        // dispatched by local name to the tab-color, outline or page-setup readers. On return the
        // reader stands just past this element's end tag, or just past the element itself when it
        // is empty.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }

        // When MoveToAttribute finds the attribute it leaves the reader on it, so reader.Value is
        // that attribute's text; a missing attribute leaves the sheet's current value unchanged.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
        {
            sheet.CodeName = reader.Value;
        }

        // The cast requires sheet to be an XlsWorksheet, and any other subtype throws
        // InvalidCastException, but only when this attribute is present. XmlConvert.ToBoolean
        // accepts true, false, 1 or 0 and throws FormatException for anything else.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
        {
            ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).IsTransitionEvaluation = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        // Returns from the attribute to the element node so that IsEmptyElement below describes
        // the element itself.
        reader.MoveToElement();

        // A self-closing element has no children and no end tag, so one Read moves past it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        // Steps into the first child node; the loop then runs until it meets this element's own
        // end tag.
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Text, whitespace and comments between children are skipped one node at a time.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            System.String name = reader.LocalName;

            if (name == null)
            {
                reader.Skip();
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
            {
                // Fills the sheet's tab color object; after ReadColor returns, one further Read
                // advances the reader, a step the two page-setup branches below do not take.
                this.ReadColor(reader, sheet.TabColorObject);
                reader.Read();
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
            {
                // The as-cast yields null when PageSetupBase is not an IPageSetup, and
                // ReadOutlineProperties then throws ArgumentNullException.
                this.ReadOutlineProperties(reader, sheet.PageSetupBase as MellaRio.Core.IPageSetup);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
            {
                this.ReadPageSetupProperties(reader, sheet.PageSetupBase as MellaRio.Core.IPageSetup);
            }
            else
            {
                // Unrecognised children are skipped whole, descendants included, so their end tags
                // cannot end the loop early.
                reader.Skip();
            }
        }

        // Consumes this element's end tag, leaving the reader on the following sibling or on the
        // parent's end tag.
        reader.Read();
    }

    private void ReadBackgroundImage(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string path)
    {
        // Loads a background picture for the sheet. A namespaced attribute holds a relationship
        // id, which is looked up in the sheet's relations, resolved together with path to a
        // package entry, decoded into a Bitmap and stored on the page setup.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 7));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 7));
        }

        if (path == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 7));
        }

        // The two-argument MoveToAttribute matches by local name and namespace URI, so an
        // attribute with the same local name in another namespace is not read.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072k", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0008", 7)))
        {
            System.String relationId = reader.Value;
            WorksheetPartWriter dataHolder = sheet.DataHolder;
            MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = dataHolder.GetRelations();
            NamedFlag relation = relations[relationId];
            WorkbookDataHolder context = dataHolder.GetContext();
            ZipEntry entry = context.ResolveEntry(relation, path);
            System.IO.MemoryStream imageStream = new System.IO.MemoryStream();
            // The cast requires the entry's data stream to be a MemoryStream. WriteTo copies its
            // whole buffer regardless of its current Position, so the copy always starts at the
            // entry's first byte.
            System.IO.MemoryStream entryStream = (System.IO.MemoryStream)entry.DataStream;
            entryStream.WriteTo(imageStream);
            // Image.FromStream needs its stream to stay open for the image's lifetime, and
            // imageStream is left open accordingly. The cast to Bitmap throws InvalidCastException
            // if the data decodes to a metafile rather than a raster image.
            sheet.PageSetupBase.BackgoundImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(imageStream);
            // Once its image is loaded, the relationship id is taken out of the sheet's relations
            // collection.
            relations.Remove(relationId);
        }

        // Skip moves past the whole element whether the reader is on the element or on one of its
        // attributes, so this works whether or not the attribute was found.
        reader.Skip();
    }

    private void ReadPageSetupProperties(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
    {
        // Reads one optional flag into IsFitToPage. The reader must be on an element with the
        // expected local name, or an XmlException is thrown.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 7));
        }

        if (pageSetup == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 7));
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072k", 7))
        {
            throw new System.Xml.XmlException();
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072k", 7)))
        {
            pageSetup.IsFitToPage = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        // Read from an attribute or element position moves to the node after this element's start
        // tag; if the element has children, the caller's loop visits them next.
        reader.Read();
    }

    private void ReadOutlineProperties(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
    {
        // Sets the page setup's summary-row-below and summary-column-right flags from two optional
        // attributes; a missing attribute leaves the existing value.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 1));
        }

        if (pageSetup == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 1));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072k", 1)))
        {
            pageSetup.IsSummaryRowBelow = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072k", 1)))
        {
            pageSetup.IsSummaryColumnRight = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        // MoveToElement returns from the last attribute visited, so that Skip consumes the element
        // and all its children and leaves the reader on the next node.
        reader.MoveToElement();
        reader.Skip();
    }

    public void ReadExtendedProperties(System.Xml.XmlReader reader)
    {
        // Fills the workbook's built-in and custom document properties from a root element whose
        // children are matched by local name through a lazily built lookup table. After the loop
        // the reader is left on the root's end tag, or on the root itself when the root is empty.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

        // Advances past any leading nodes, such as the XML declaration, whitespace or comments, to
        // the first element, which is treated as the root and checked by name.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        // A root with any other local name throws an XmlException whose message ends with the name
        // found.
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("$J\u0018j\u0004NjPs)/\u0017\u0011{\u001cMf^yor", 12))
        {
            throw new System.Xml.XmlException(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), reader.LocalName));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        // The as-cast gives null unless the built-in properties are an
        // XlsBuiltInDocumentProperties; the first matched child then throws
        // NullReferenceException.
        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties properties = aprt.BuiltInDocumentProperties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties;
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            System.String name = reader.LocalName;
            System.Int32 index;

            if (name == null)
            {
                reader.Skip();
                continue;
            }

            // The table is built once, on first use, and kept in a static that later calls share.
            // Its values are the case numbers of the switch below, so a new name needs both an
            // entry here and a matching case.
            if (LookupTables.LookupTable211 == null)
            {
                System.Collections.Generic.Dictionary<System.String, System.Int32> table = new System.Collections.Generic.Dictionary<System.String, System.Int32>(15);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("K\u001ei", 12), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("K6 v/", 12), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[:la\u0017[;%", 12), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[' a(NO", 12), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Z;pt]>/\u0014s", 12), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[=>", 12), 5);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_Bo<]>/\u0014s", 12), 6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("K4wvZ", 12), 7);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("t\u0012>", 12), 8);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[\u0001;", 12), 9);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[:&#", 12), 10);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("t\u0014?a", 12), 11);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("T4o\u0014>1", 12), 12);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[>8", 12), 13);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("w@", 12), 14);
                LookupTables.LookupTable211 = table;
            }

            // Names missing from the table are skipped as whole elements.
            if (!LookupTables.LookupTable211.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }

            switch (index)
            {
                case 0:
                    properties.ApplicationName = this.ReadElementText(reader);
                    break;
                case 1:
                    // XmlConvert.ToInt32 throws FormatException for non-integer text and
                    // OverflowException outside the Int32 range, which aborts the whole read.
                    properties.Characters = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 2:
                    properties.Company = this.ReadElementText(reader);
                    break;
                case 3:
                    properties.LineCount = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 4:
                    properties.Manager = this.ReadElementText(reader);
                    break;
                case 5:
                    properties.MultimediaClipCount = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 6:
                    properties.SlideCount = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 7:
                    properties.PageCount = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 8:
                    properties.ParagraphCount = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 9:
                    properties.PresentationTarget = this.ReadElementText(reader);
                    break;
                case 10:
                    properties.Template = this.ReadElementText(reader);
                    break;
                case 11:
                    // The text is a whole number of minutes: for example, 90 gives a TimeSpan of 1
                    // hour 30 minutes.
                    properties.EditTime = System.TimeSpan.FromMinutes(System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader)));
                    break;
                case 12:
                    properties.WordCount = System.Xml.XmlConvert.ToInt32(this.ReadElementText(reader));
                    break;
                case 13:
                    CustomDocumentProperties customProperties = (CustomDocumentProperties)aprt.CustomDocumentProperties;
                    // Creates a new custom property whose Blob holds the element text plus an
                    // appended suffix, encoded as UTF-16 little-endian at two bytes per character;
                    // 3 characters of text take 6 bytes before the suffix.
                    Spire.CompoundFile.XLS.XlsDocumentProperty property = (Spire.CompoundFile.XLS.XlsDocumentProperty)customProperties.CreateProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    property.Blob = System.Text.Encoding.Unicode.GetBytes(string.Concat(this.ReadElementText(reader), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)));
                    break;
                case 14:
                    // ReadElementContentAsDouble consumes the element itself, so this case needs
                    // no extra Skip.
                    System.Double version = reader.ReadElementContentAsDouble();
                    // Only values above 14 change the workbook version: 16.0 sets Version2010,
                    // while 14.0 or lower leaves Version as it was.
                    if (version > 14d)
                    {
                        aprt.Version = MellaRio.ExcelVersion.Version2010;
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    public void ReadDocumentProperties(System.Xml.XmlReader reader)
    {
        // Follows the same pattern as ReadExtendedProperties but maps ten child names onto
        // built-in properties, including the category, author, title and three timestamps.
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072kPe$\u0015$\u001f", 7));
        }

        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012J\u0072k", 7))
        {
            throw new System.Xml.XmlException(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), reader.LocalName));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties properties = aprt.BuiltInDocumentProperties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties;
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            System.String name = reader.LocalName;
            System.Int32 index = 0;

            if (name == null)
            {
                reader.Skip();
                continue;
            }

            // This table is built once into its own static, separate from the one used by
            // ReadExtendedProperties; its values likewise index the switch below.
            if (LookupTables.LookupTable210 == null)
            {
                System.Collections.Generic.Dictionary<System.String, System.Int32> table = new System.Collections.Generic.Dictionary<System.String, System.Int32>(10);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MkKDMqP^", 7), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]pss<]2", 7), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("OjMy7N(", 7), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]p^IOqq7N(", 7), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]e#", 7), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]p#", 7), 5);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DE", 7), 6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!i(\u00101", 7), 7);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("OjS.\u0014*", 7), 8);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DOj>[Psz2", 7), 9);
                LookupTables.LookupTable210 = table;
            }

            if (LookupTables.LookupTable210.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        properties.Category = this.ReadElementText(reader);
                        break;
                    case 1:
                        // DateTime.Parse uses the current culture and throws FormatException on
                        // text it cannot parse. A value with a trailing Z zone designator comes
                        // back converted to local time, with Kind set to Local.
                        properties.CreatedTime = System.DateTime.Parse(this.ReadElementText(reader));
                        break;
                    case 2:
                        properties.Author = this.ReadElementText(reader);
                        break;
                    case 3:
                        properties.Comments = this.ReadElementText(reader);
                        break;
                    case 4:
                        properties.Keywords = this.ReadElementText(reader);
                        break;
                    case 5:
                        properties.LastAuthor = this.ReadElementText(reader);
                        break;
                    case 6:
                        properties.LastPrinted = System.DateTime.Parse(this.ReadElementText(reader));
                        break;
                    case 7:
                        properties.LastSaveTime = System.DateTime.Parse(this.ReadElementText(reader));
                        break;
                    case 8:
                        properties.Subject = this.ReadElementText(reader);
                        break;
                    case 9:
                        properties.Title = this.ReadElementText(reader);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            else
            {
                // Children missing from the table are skipped whole, including descendants, so the
                // loop still stops at the root's end tag.
                reader.Skip();
            }
        }
    }
}
