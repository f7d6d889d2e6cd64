/*
 * Reads a spreadsheet's workbook XML element with an XmlTextReader. ReadRecord sends each child
 * element, by its local name, to a handler that either parses it into records on the sheet context
 * (rich text runs, entry sources, named items) or keeps its raw XML in the Preserved store. The
 * name-to-number map is built on the first call, kept in FunctionTable and reused after that. Each
 * handler must leave the reader past its own element, or the dispatch loop would see the same node
 * again. The constructor takes the registry, context and settings before any read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
    private SheetRegistry workbook;
    private string namespaceUri;
    private string LegacyNamespaceUri;
    /// <summary>
    /// Sheet taken from the reader context. Every handler here writes its parsed records and
    /// preserved XML to this object.
    /// </summary>
    private SheetContext workbook2;
    private ReaderContext readerContext;
    private Hashtable Cache;
    private ChunkSource Options;
    private bool IsCompatible;
    private bool IsExtended;
    private SheetRecordReader2 ContextState;

    /// <summary>
    /// The settings are read once here. IsCompatible is the inverse of StrictMode, and both flags
    /// are bool copies taken at this point.
    /// </summary>
    internal SheetReader3(SheetRegistry registry, ReaderContext context)
    {
        workbook = registry;
        readerContext = context;
        workbook2 = context.Sheet;
        Cache = new Hashtable();
        Options = workbook.Host.GetSaveSettings().Source;
        IsCompatible = !workbook.Host.GetLoadSettings().StrictMode;
        IsExtended = registry.Host.GetLoadSettings().ExtendedMode;
    }

    internal void ReadRecord(XmlTextReader reader)
    {
        // Root-level handling runs before the empty check, so an empty root still gets its
        // attributes processed.
        this.ReadRootElement(reader);
        // An empty root has no children. The method returns with the reader still on that element.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // The loop stops at the root's end tag without consuming it, so the caller must read past
        // it.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so the checks
            // below see only elements, text or end tags.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    return;
                }
                // Text or CDATA directly under the root is dropped.
                reader.Skip();
                continue;
            }
            string text = reader.LocalName;
            int num;
            if (text == null)
            {
                reader.Skip();
                continue;
            }
            // The map is built only when the shared field is still null, so later calls, from this
            // or any other instance, reuse the same dictionary.
            if (FunctionTable.WorkbookElementMap == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(30);
                dictionary.Add("DocumentProperties", 0);
                dictionary.Add("ExcelWorkbook", 1);
                dictionary.Add("RecentReviewStartRecord", 2);
                dictionary.Add("RecentReviewEndRecord", 3);
                dictionary.Add("OfflineRecentReview", 4);
                dictionary.Add("OfflineReviewSyncRecord", 5);
                dictionary.Add("RecentReviewRecord", 6);
                dictionary.Add("Sku", 7);
                dictionary.Add("DisableWarningSync", 8);
                dictionary.Add("RecentReviewSyncRecord", 9);
                dictionary.Add("StyleSync", 10);
                dictionary.Add("Styles", 11);
                dictionary.Add("Style", 12);
                dictionary.Add("Row", 13);
                dictionary.Add("Names", 14);
                dictionary.Add("ReminderOutlookPost", 15);
                dictionary.Add("PreferedRobvoviaSync", 16);
                dictionary.Add("FormatChangeSync", 17);
                dictionary.Add("Cell", 18);
                dictionary.Add("Data", 19);
                dictionary.Add("Borders", 20);
                dictionary.Add("Comment", 21);
                dictionary.Add("NamedRange", 22);
                dictionary.Add("ColourScheme", 23);
                dictionary.Add("Alignment", 24);
                dictionary.Add("Protection", 25);
                dictionary.Add("Borders", 26);
                dictionary.Add("ColourScheme", 27);
                dictionary.Add("ProtectedRange", 28);
                dictionary.Add(string.Empty, 29);
                FunctionTable.WorkbookElementMap = dictionary;
            }
            // Unknown element names are skipped together with their whole subtree.
            if (!FunctionTable.WorkbookElementMap.TryGetValue(text, out num))
            {
                reader.Skip();
                continue;
            }
            // The numbers are only dispatch keys, and a handler's name need not match its element.
            // For example "Row" maps to 13, which calls ReadCellElement with true, while "Names"
            // maps to 14, which calls the same method with false.
            switch (num)
            {
                case 0:
                    ReadSheetData(reader);
                    break;
                case 1:
                    ReadStyleElement(reader);
                    break;
                case 2:
                    ReadWorksheet(reader);
                    break;
                case 3:
                    ReadExtensionList(reader);
                    break;
                case 4:
                    ReadRangeReference(reader);
                    break;
                case 5:
                    this.ReadElementList(reader, false);
                    break;
                case 6:
                    ReadRowsElement(reader);
                    break;
                case 7:
                    ReadBooleanFlags(reader);
                    break;
                case 8:
                    ReadCellAttributes(reader);
                    break;
                case 9:
                    ReadOptions(reader);
                    break;
                case 10:
                    ReadSettings(reader);
                    break;
                case 11:
                    ReadTypedAttributes(reader);
                    break;
                case 12:
                    ReadOptionalElement(reader);
                    break;
                case 13:
                    this.ReadCellElement(reader, true);
                    break;
                case 14:
                    this.ReadCellElement(reader, false);
                    break;
                case 15:
                    ReadHyperlinkTarget(reader);
                    break;
                case 16:
                    ReadRangeAddress(reader);
                    break;
                case 17:
                    ReadSheetData(reader, false);
                    break;
                case 18:
                    // Cell elements go to the target object of the current sheet, not to the sheet
                    // context directly.
                    ReadItem(reader, readerContext.Sheet.GetTarget());
                    break;
                case 19:
                    ReadElement(reader);
                    break;
                case 20:
                    ReadSheetElement(reader);
                    break;
                case 21:
                    ReadStringTable(reader);
                    break;
                case 22:
                    ReadItems(reader);
                    break;
                case 23:
                    ReadIdentifier(reader);
                    break;
                case 24:
                    ReadRequiredName(reader);
                    break;
                case 25:
                    ReadAttributeMap(reader);
                    break;
                case 26:
                    ReadRawXml(reader);
                    break;
                case 27:
                    ReadNestedPart(reader);
                    break;
                case 28:
                    ReadColorElement(reader);
                    break;
                case 29:
                    ReadItemList(reader);
                    break;
                // Every value stored in the map has its own case, so this branch runs only if the
                // map ever holds a number outside 0–29.
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// ReadOuterXml consumes the whole element and moves the reader past it. The string is then
    /// parsed as its own document and searched for elements with the key-19 tag name.
    /// </summary>
    private void ReadItemList(XmlTextReader reader)
    {
        int stringKey = 19;
        string value = reader.ReadOuterXml();
        XmlDocument xmlDocument = XmlHelper2.LoadDocumentFromXml(value);
        XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName(RecordTableEnumerator.b("", stringKey));
        // If there are zero matches or more than one, the element is not parsed and the original
        // XML is kept verbatim in RawItems.
        if (xmlNodeList == null || xmlNodeList.Count != 1)
        {
            workbook2.Preserved.RawItems.Add(value);
            return;
        }
        XmlElement root = (XmlElement)xmlNodeList[0];
        XmlNodeList children = root.ChildNodes;
        for (int num = 0; num < children.Count; num++)
        {
            // Text and comment children are ignored. Only element children become items.
            if (!(children[num] is XmlElement))
            {
                continue;
            }
            XmlElement xmlElement = (XmlElement)children[num];
            FormatSettings2 item = new FormatSettings2();
            // Description always holds the child's full XML, whether or not a Name is found for
            // it.
            item.Description = XmlHelper.ToXmlString(xmlElement);
            if (xmlElement.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                item.Name = CellTokenMapper.GetAttributeText(xmlElement, RecordTableEnumerator.b("", stringKey));
            }
            else
            {
                // GetElementsByTagName searches all descendants, not just direct children. Name
                // stays unset when there are zero or several Data elements.
                XmlNodeList xmlNodeList2 = xmlElement.GetElementsByTagName("Data");
                if (xmlNodeList2 != null && xmlNodeList2.Count == 1)
                {
                    XmlElement xmlElement2 = (XmlElement)xmlNodeList2[0];
                    item.Name = CellTokenMapper.GetAttributeText(xmlElement2, RecordTableEnumerator.b("", stringKey));
                }
            }
            // The item is added even when no Name was found.
            workbook2.Preserved.NamedItems.Add(item);
        }
    }

    /// <summary>
    /// For each child whose local name matches the key-11 string, one rich text run is appended,
    /// and that child's attributes set it up. Attribute kind 0 fills the run's token list, and
    /// kinds 1 through 7 each set one flag.
    /// </summary>
    private void ReadTypedAttributes(XmlTextReader reader)
    {
        int stringKey = 11;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        RichTextRunList runs = workbook2.GetRichTextRuns();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is compared by reference, so a child matches only when the reader
            // returns the very same string instance held in namespaceUri.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                // AddRun returns the new run's index, and the indexer fetches that run so its
                // fields can be set.
                int index = runs.AddRun();
                RichTextRun run = runs[index];
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName;
                    int kind;
                    if (name == null)
                    {
                        continue;
                    }
                    if (FunctionTable.TypedAttributeMap == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 0);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 1);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 2);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 3);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 4);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 5);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 6);
                        dictionary.Add(RecordTableEnumerator.b("", stringKey), 7);
                        FunctionTable.TypedAttributeMap = dictionary;
                    }
                    // Attributes that are not in the map are ignored.
                    if (!FunctionTable.TypedAttributeMap.TryGetValue(name, out kind))
                    {
                        continue;
                    }
                    switch (kind)
                    {
                        case 0:
                            {
                                string value = reader.Value;
                                ArrayList tokens = new ArrayList();
                                this.AddSpaceSeparatedTokens(value, tokens);
                                run.Tokens = tokens;
                                break;
                            }
                        case 1:
                            // Each flag is set to true when the attribute value does not match the
                            // keyword test in CellTokenMapper, and to false when it does.
                            run.SetFlag(RunFlags.Bit2, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 2:
                            run.SetFlag(RunFlags.Bit1, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 3:
                            run.SetFlag(RunFlags.Bit7, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 4:
                            run.SetFlag(RunFlags.Bit0, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 5:
                            run.SetFlag(RunFlags.Bit5, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 6:
                            run.SetFlag(RunFlags.Bit3, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 7:
                            run.SetFlag(RunFlags.Bit6, !CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                    }
                }
                // MoveToNextAttribute leaves the reader on an attribute. Moving back to the
                // element makes the following Skip consume the whole element.
                reader.MoveToElement();
            }
            // Only the child's attributes are read. Any content inside the child is skipped here.
            reader.Skip();
        }
        // This consumes the container's closing tag, which the while loop stops on.
        reader.ReadEndElement();
    }

    /// <summary>
    /// This consumes the element and all of its children without recording anything. Both branches
    /// skip, so the reader ends just after the end tag.
    /// </summary>
    private void ReadOptionalElement(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// For each matching child, up to four attributes are read. An entry source is created only
    /// when the name is present and the token text is non-empty.
    /// </summary>
    private void ReadColorElement(XmlTextReader reader)
    {
        int stringKey = 15;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", stringKey))
            {
                reader.Skip();
                continue;
            }
            string name = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
            string tokenText = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
            string code = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
            string text = reader.GetAttribute(RecordTableEnumerator.b("", stringKey));
            // An empty or missing token string means no entry is made, even if code and text are
            // present.
            if (name != null && tokenText != null && tokenText.Length > 0)
            {
                ArrayList tokens = new ArrayList();
                this.AddSpaceSeparatedTokens(tokenText, tokens);
                // Add returns the new entry's index, and that index is used to fetch the entry and
                // set its code and text.
                int index = workbook2.GetEntrySources().Add(name, tokens);
                EntrySource entry = workbook2.GetEntrySources()[index];
                if (code != null && code != "")
                {
                    // The code is parsed as hexadecimal, so "1F" becomes 31. Non-hex text throws
                    // FormatException, and a value above FFFF, such as "10000", throws
                    // OverflowException.
                    entry.SetCode(ushort.Parse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                }
                // SetText is called even when the text attribute is absent, in which case it
                // receives null.
                entry.SetText(text);
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadNestedPart(XmlTextReader reader)
    {
        // A fresh NestedPartReader is made for each element, sharing this reader's registry and
        // context, and this instance is passed along to it.
        NestedPartReader partReader = new NestedPartReader(workbook, readerContext);
        partReader.Read(reader, this);
    }

    private void ReadRawXml(XmlTextReader reader)
    {
        // ReadOuterXml moves the reader past the element. Each call replaces the earlier RawXml,
        // so only the last such element is kept.
        workbook2.Preserved.RawXml = reader.ReadOuterXml();
    }
}
