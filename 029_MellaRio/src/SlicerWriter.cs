/*
 * Reads an XML part describing external links and registers each external book, OLE link and DDE
 * link it finds with the workbook reached through the LookupRegistry. Deserialize checks the root
 * element, then hands each recognised child element to a reader method and skips everything else.
 * The external-book reader walks sheet names, defined names and cached sheet data down to rows and
 * cells, storing the values on an ExternalLink. Relationship ids on the elements are resolved
 * through the shared relations table to get a target path. Each reader leaves the XmlTextReader
 * just past the element it handled, so the calling loop can carry on.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class SlicerWriter
{
    #region fields
    /// <summary>
    /// Workbook access point; every link registration and formula parse goes through
    /// _book.Owner.ahgx().
    /// </summary>
    LookupRegistry _book;
    /// <summary>
    /// Relationship table used to resolve relationship ids into target paths; it may be null, in
    /// which case no path is resolved.
    /// </summary>
    Hashtable _relations;
    /// <summary>
    /// Set by readRootStart from the reader's name table.
    /// </summary>
    string _rootName;
    #endregion

    #region construction
    internal SlicerWriter(LookupRegistry book, Hashtable relations)
    {
        _book = book;
        _relations = relations;
    }
    #endregion

    #region methods
    #region methods Xml read
    /// <summary>
    /// readRootStart must run first: it throws if the first content node is not the expected root
    /// element. An empty root yields no links. The loop ends on the root's end element and does not
    /// consume it.
    /// </summary>
    internal void Deserialize(XmlTextReader xmlReader)
    {
        readRootStart(xmlReader);
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    readExternalBook(xmlReader);
                }
                else if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    readOleLink(xmlReader);
                }
                else if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    readDdeLink(xmlReader);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
    }

    /// <summary>
    /// The OLE link is registered only after its children have been read, so its items and target
    /// parts are already on the link when pfs receives it.
    /// </summary>
    private void readOleLink(XmlTextReader xmlReader)
    {
        string progId = xmlReader.GetAttribute(CellsColor.b("", 9));
        string path = null;
        string relationId = xmlReader.GetAttribute(CellsColor.b("", 9));
        // With no relationship id or no relations table, path stays null and SetTargetParts is not
        // called below.
        if (relationId != null && _relations != null)
        {
            Cell5 relation = RelationsReader.aqfm(_relations, relationId);
            path = normalizeTarget(relation.lwu);
        }
        ExternalLink link = new ExternalLink(RecordKind.OleLink);
        // An empty element has no children; Skip moves past it in one step.
        if (!xmlReader.IsEmptyElement)
        {
            xmlReader.Read();
            while (ColorParser.aywd(xmlReader))
            {
                // Only non-empty matching children are handed to readOleItems, which reads past
                // the start tag unconditionally and would otherwise misread an empty element.
                if (xmlReader.LocalName == CellsColor.b("", 9) && !xmlReader.IsEmptyElement)
                {
                    readOleItems(xmlReader, link);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
        }
        else
        {
            xmlReader.Skip();
        }
        if (progId != null && path != null)
        {
            link.SetTargetParts(progId, path);
        }
        // pfs returns the index of the newly registered link, which is then passed to wut together
        // with 65534 for both remaining arguments.
        int linkIndex = _book.Owner.ahgx().fem().pfs(link);
        _book.Owner.ahgx().ffa().wut((ushort)linkIndex, (ushort)65534, (ushort)65534);
    }

    /// <summary>
    /// Collects items straight into link.ExternalNames, from direct item elements and from item
    /// elements nested two levels down inside a wrapping element. Items that readLinkItem returns
    /// as null are dropped. ReadEndElement consumes the closing tag, so the caller's loop resumes
    /// on the next sibling.
    /// </summary>
    private ArrayList readOleItems(XmlTextReader xmlReader, ExternalLink link)
    {
        ArrayList names = link.ExternalNames;
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 3))
                {
                    FormulaRecord item = readLinkItem(xmlReader, link);
                    if (item != null)
                    {
                        names.Add(item);
                    }
                }
                else if (xmlReader.LocalName == CellsColor.b("", 3))
                {
                    xmlReader.Read();
                    while (ColorParser.aywd(xmlReader))
                    {
                        string choiceName = xmlReader.LocalName;
                        if (choiceName == CellsColor.b("", 3))
                        {
                            xmlReader.Read();
                            while (ColorParser.aywd(xmlReader))
                            {
                                string itemName = xmlReader.LocalName;
                                if (itemName == CellsColor.b("", 3))
                                {
                                    FormulaRecord choiceItem = readLinkItem(xmlReader, link);
                                    if (choiceItem != null)
                                    {
                                        names.Add(choiceItem);
                                    }
                                }
                                else
                                {
                                    xmlReader.Skip();
                                }
                            }
                        }
                        else
                        {
                            xmlReader.Skip();
                        }
                    }
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
        return names;
    }

    /// <summary>
    /// A null target stays null; any other target gets one substring replaced with another
    /// throughout by string.Replace.
    /// </summary>
    private string normalizeTarget(string target)
    {
        if (target == null)
        {
            return null;
        }
        return target.Replace(CellsColor.b("", 9), CellsColor.b("", 9));
    }

    /// <summary>
    /// Mirrors readOleLink, except that no relationship lookup is done: the target comes from two
    /// attributes, and both must be present for JoinTargetParts to be called.
    /// </summary>
    private void readDdeLink(XmlTextReader xmlReader)
    {
        string service = xmlReader.GetAttribute(CellsColor.b("", 17));
        string topic = xmlReader.GetAttribute(CellsColor.b("", 17));
        ExternalLink link = new ExternalLink(RecordKind.DdeLink);
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
        }
        else
        {
            xmlReader.Read();
            while (ColorParser.aywd(xmlReader))
            {
                if (xmlReader.LocalName == CellsColor.b("", 17) && !xmlReader.IsEmptyElement)
                {
                    readDdeItems(xmlReader, link);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
        }
        if (service != null && topic != null)
        {
            link.JoinTargetParts(service, topic);
        }
        int linkIndex = _book.Owner.ahgx().fem().pfs(link);
        _book.Owner.ahgx().ffa().wut((ushort)linkIndex, (ushort)65534, (ushort)65534);
    }

    /// <summary>
    /// Like readOleItems but with a single level: only direct item elements become entries, and any
    /// other element is skipped whole.
    /// </summary>
    private void readDdeItems(XmlTextReader xmlReader, ExternalLink link)
    {
        ArrayList names = link.ExternalNames;
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 8))
                {
                    FormulaRecord item = readLinkItem(xmlReader, link);
                    if (item != null)
                    {
                        names.Add(item);
                    }
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// An element with no attributes yields null, so the caller adds nothing. Otherwise the new
    /// record gets the bit with value 16 set in Flags before its attributes are applied. Attributes
    /// with any namespace are ignored, and unrecognised attribute names leave the record unchanged.
    /// </summary>
    private FormulaRecord readLinkItem(XmlTextReader xmlReader, ExternalLink link)
    {
        FormulaRecord item = null;
        if (xmlReader.HasAttributes)
        {
            item = new FormulaRecord(link);
            item.Flags = (ushort)(item.Flags | 16);
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.NamespaceURI != "")
                {
                    continue;
                }
                if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    item.SourceText = xmlReader.Value;
                }
                else if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    item.FlagBit3 = ValueConverter4.advo(xmlReader.Value);
                }
                else if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    item.ExtraFlagBit0 = ValueConverter4.advo(xmlReader.Value);
                }
                else if (xmlReader.LocalName == CellsColor.b("", 4))
                {
                    item.ExtraFlagBit3 = ValueConverter4.advo(xmlReader.Value);
                }
            }
            // Returns the reader from the last attribute to the element, so the Skip below moves
            // past the whole element and its children instead of acting on an attribute node.
            xmlReader.MoveToElement();
        }
        xmlReader.Skip();
        return item;
    }

    /// <summary>
    /// The link is registered before its children are read, so linkIndex is already known for the
    /// per-sheet wut calls. Path is assigned only at the end and is null when no relationship id
    /// resolves.
    /// </summary>
    private void readExternalBook(XmlTextReader xmlReader)
    {
        string path = null;
        ArrayList sheetNames = null;
        string relationId;
        if (xmlReader.GetAttribute(CellsColor.b("", 9)) != null)
        {
            relationId = xmlReader.GetAttribute(CellsColor.b("", 9));
        }
        else
        {
            // Without the named attribute, the first attribute of the element is used as the
            // relationship id, whatever its name.
            relationId = xmlReader.GetAttribute(0);
        }
        if (relationId != null && _relations != null)
        {
            Cell5 relation = RelationsReader.aqfm(_relations, relationId);
            path = normalizeTarget(relation.lwu);
        }
        ExternalLink link = new ExternalLink(RecordKind.ExternalBook);
        int linkIndex = _book.Owner.ahgx().fem().pfs(link);
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
        }
        else
        {
            xmlReader.Read();
            while (ColorParser.aywd(xmlReader))
            {
                if (xmlReader.LocalName == CellsColor.b("", 9) && !xmlReader.IsEmptyElement)
                {
                    sheetNames = readSheetNames(xmlReader);
                    // Example: three sheet names produce wut calls with (linkIndex, 0, 0),
                    // (linkIndex, 1, 1) and (linkIndex, 2, 2), and an array of the three names.
                    string[] names = new string[sheetNames.Count];
                    for (int i = 0; i < sheetNames.Count; i++)
                    {
                        names[i] = (string)sheetNames[i];
                        _book.Owner.ahgx().ffa().wut((ushort)linkIndex, (ushort)i, (ushort)i);
                    }
                    link.SheetNames = names;
                }
                else if (xmlReader.LocalName == CellsColor.b("", 9) && !xmlReader.IsEmptyElement)
                {
                    readDefinedNames(xmlReader, link);
                }
                else if (xmlReader.LocalName == CellsColor.b("", 9) && !xmlReader.IsEmptyElement)
                {
                    readSheetDataSet(xmlReader, link);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
        }
        link.Path = path;
    }

    /// <summary>
    /// Only matching child elements become sheet data; every other child is skipped, and
    /// ReadEndElement consumes the container's end tag.
    /// </summary>
    private void readSheetDataSet(XmlTextReader xmlReader, ExternalLink link)
    {
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 15))
                {
                    readSheetData(xmlReader, link);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// The sheet entry is obtained from the converted sheet id before any rows are read, so even an
    /// empty sheet element creates it.
    /// </summary>
    private void readSheetData(XmlTextReader xmlReader, ExternalLink link)
    {
        string sheetId = xmlReader.GetAttribute(CellsColor.b("", 0));
        SortedEntryList rows = link.EnsureSheetEntry(ValueConverter4.adtl(sheetId));
        string refreshError = xmlReader.GetAttribute(CellsColor.b("", 0));
        // Stored on the sheet's buffer under RefreshError before the empty-element check, so it is
        // kept even when the element has no rows.
        if (refreshError != null)
        {
            rows.Buffer.auph(PropertyKey2.RefreshError, refreshError);
        }
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                // Empty row elements are skipped: readRow reads past the start tag without
                // checking for an empty element.
                if (xmlReader.LocalName == CellsColor.b("", 0) && !xmlReader.IsEmptyElement)
                {
                    readRow(xmlReader, rows);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// The converted row number minus one is the key. For example, an attribute converting to 5
    /// gives entry key 4. GetOrAddEntry reuses an existing row with the same key.
    /// </summary>
    private void readRow(XmlTextReader xmlReader, SortedEntryList rows)
    {
        string rowNumber = xmlReader.GetAttribute(CellsColor.b("", 13));
        PackedRecord row = rows.GetOrAddEntry(ValueConverter4.adtl(rowNumber) - 1);
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 13) && !xmlReader.IsEmptyElement)
                {
                    readCell(xmlReader, row);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// The text of the last matching child wins if there are several. All children are consumed
    /// before any value is converted.
    /// </summary>
    private void readCell(XmlTextReader xmlReader, PackedRecord row)
    {
        string reference = xmlReader.GetAttribute(CellsColor.b("", 3));
        string type = xmlReader.GetAttribute(CellsColor.b("", 3));
        string text = null;
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 3))
                {
                    text = xmlReader.ReadElementString();
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
        int columnIndex = -1;
        int rowIndex = -1;
        object value = null;
        // A cell without a reference or without text keeps columnIndex at -1 and is not written at
        // all.
        if (text != null && reference != null)
        {
            DateConverter.anfe(reference, out rowIndex, out columnIndex);
            // A missing type attribute goes through the same conversion as the first listed type.
            if (type == CellsColor.b("", 3) || type == null)
            {
                value = ValueConverter4.adtk(text);
            }
            else if (type == CellsColor.b("", 3))
            {
                value = text;
            }
            else if (type == CellsColor.b("", 3))
            {
                value = ValueConverter4.advo(text);
            }
            else if (type == CellsColor.b("", 3))
            {
                bool parsed = true;
                value = AddressEncoder.aiuw(text, out parsed);
                // When aiuw reports failure, the raw text is stored instead of its result.
                if (!parsed)
                {
                    value = text;
                }
            }
            else
            {
                value = text;
            }
        }
        if (columnIndex != -1)
        {
            row.WriteEntry(columnIndex, value);
        }
    }

    /// <summary>
    /// Each name is read before Skip because Skip moves the reader off the element. A missing
    /// attribute adds a null entry, which keeps the positions that readExternalBook turns into
    /// sheet indexes.
    /// </summary>
    private ArrayList readSheetNames(XmlTextReader xmlReader)
    {
        ArrayList names = new ArrayList();
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 9))
                {
                    string name = xmlReader.GetAttribute(CellsColor.b("", 9));
                    xmlReader.Skip();
                    names.Add(name);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
        return names;
    }

    /// <summary>
    /// Every matching element adds a FormulaRecord to link.ExternalNames, including one with no
    /// formula. The attributes are read before Skip moves off the element.
    /// </summary>
    private void readDefinedNames(XmlTextReader xmlReader, ExternalLink link)
    {
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == CellsColor.b("", 6))
                {
                    FormulaRecord name = new FormulaRecord(link);
                    name.SourceText = xmlReader.GetAttribute(CellsColor.b("", 6));
                    string refersTo = xmlReader.GetAttribute(CellsColor.b("", 6));
                    string sheetId = xmlReader.GetAttribute(CellsColor.b("", 6));
                    xmlReader.Skip();
                    if (sheetId != null)
                    {
                        // The index passed to ResetIndex is the converted sheet id plus one. For
                        // example, an id converting to 0 gives 1. Without the attribute, the
                        // record keeps the index its constructor gave it.
                        name.ResetIndex(ValueConverter4.adtl(sheetId) + 1);
                    }
                    // Both null and empty formulas are left unparsed, so the name keeps only its
                    // source text.
                    if (refersTo != null && refersTo != "")
                    {
                        name.ParseFormula(_book.Owner.ahgx(), refersTo);
                    }
                    link.ExternalNames.Add(name);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
    }

    private void readRootStart(XmlTextReader xmlReader)
    {
        // Significant whitespace handling drops insignificant whitespace nodes, so the reading
        // loops mostly meet elements and end elements.
        xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = xmlReader.NameTable;
        _rootName = nameTable.Add(CellsColor.b("", 15));
        xmlReader.MoveToContent();
        // Anything other than the expected root element as the first content node throws
        // FormulaException3 with ErrorCode.InvalidFile, and nothing is read.
        if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.LocalName != CellsColor.b("", 15))
        {
            throw new FormulaException3(ErrorCode.InvalidFile, CellsColor.b("", 15));
        }
    }
    #endregion
    #endregion
}
