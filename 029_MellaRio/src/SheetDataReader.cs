/// <summary>
/// Reads an XML part whose root must be a pivotTableDefinition element, building worksheets and
/// named entries in the RecordIndex it shares with its caller. ReadSheetData runs ReadHeader first,
/// which checks the root and stores the namespace strings held in the reader's name table. It then
/// walks the root's children, sending "x" elements to ReadSheets and "dataConsolidate" elements to
/// ReadDefinedNames. ReadSheets registers each new sheet under its position among the matching
/// entries, and ReadDefinedNames looks sheets up by that same position, so names only reach sheets
/// that were registered earlier in document order. Finally, activeIndex is passed to
/// SetActiveSheetIndex.
/// </summary>
internal class SheetDataReader
{
    /// <summary>
    /// Supplies the workbook context and maps an entry position to its Worksheet2; ReadSheets fills
    /// it and ReadDefinedNames reads from it.
    /// </summary>
    private RecordIndex recordIndex;
    /// <summary>
    /// Set by ReadHeader to the reader's name-table instance of the root namespace, so element
    /// namespaces can be compared with ReferenceEquals instead of by string value.
    /// </summary>
    private string mainNamespace;
    /// <summary>
    /// Name-table instance of "pivotCacheDefinition", matched by reference against the namespace of
    /// the "r" attribute.
    /// </summary>
    private string secondaryNamespace;
    /// <summary>
    /// Passed to SetActiveSheetIndex once every child of the root has been read.
    /// </summary>
    private int activeIndex;
    
    internal SheetDataReader(RecordIndex index)
    {
        recordIndex = index;
    }
    /// <summary>
    /// Expects the reader before or on the root element; an empty root returns early, before the
    /// active sheet index is set.
    /// </summary>
    internal void ReadSheetData(System.Xml.XmlTextReader reader)
    {
        ReadHeader(reader);
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        // Each branch consumes its whole child element, either through Skip or through the
        // sub-reader's ReadEndElement, so the loop stops on the root's closing tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "x" && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                ReadSheets(reader);
            }
            else if (reader.LocalName == "dataConsolidate" && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                ReadDefinedNames(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        recordIndex.Context.adbc().SetActiveSheetIndex(activeIndex);
    }
    /// <summary>
    /// The sheet position starts at zero and only grows for child elements that pass the name,
    /// namespace and attribute check.
    /// </summary>
    private void ReadSheets(System.Xml.XmlTextReader reader)
    {
        int index = 0;
        string functionName, reference, dataField, state, visibility;
        Worksheet2 sheet;

        recordIndex.Context.adbc().rhq();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Elements that are rejected here are skipped without using up a position.
            if (reader.LocalName != "x" || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace) || !reader.HasAttributes)
            {
                reader.Skip();
                continue;
            }

            functionName = null;
            reference = null;
            dataField = null;
            state = null;
            visibility = null;
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "n" && reader.NamespaceURI == "")
                {
                    functionName = reader.Value;
                }
                else if (reader.LocalName == "sId" && reader.NamespaceURI == "")
                {
                    EnumTextConverter2.ParseInt(reader.Value);
                    reference = reader.Value;
                }
                else if (reader.LocalName == "r" && object.ReferenceEquals(secondaryNamespace, reader.NamespaceURI))
                {
                    dataField = reader.Value;
                }
                else if (reader.LocalName == "" && reader.NamespaceURI == "")
                {
                    state = reader.Value;
                }
                else if (reader.LocalName == "")
                {
                    visibility = reader.Value;
                }
            }

            // Only entries with an empty or missing state create a sheet, but the others still use
            // up a position, so later positions keep matching document order.
            if (state == null || state == "")
            {
                // An entry that creates a sheet needs a name, an sId and a non-empty "r" value;
                // otherwise the whole read fails.
                if (functionName == null || functionName.Length == 0 || dataField == null || dataField.Length == 0 || reference == null)
                    throw new CriteriaException(StatusCode.InvalidFormat, "");

                sheet = recordIndex.Context.adbc().rgm(recordIndex.Context.adbc().rgv());
                sheet.SetName(functionName);
                if (visibility != null)
                {
                    if (visibility == "")
                        sheet.jvd(false, false);
                    else if (visibility == "")
                        sheet.jvd(false, true);
                }
                // Registers the sheet under its position together with the sId text and the "r"
                // value, for lookup by ReadDefinedNames.
                recordIndex.AddEntry(sheet, index, reference, dataField);
            }
            // The reader is still on the last attribute; moving back to the element lets Skip step
            // past the whole element.
            reader.MoveToElement();
            reader.Skip();
            index++;
        }
        // Consumes the container's closing tag so the caller's loop continues at the next sibling.
        reader.ReadEndElement();
    }
    private void ReadDefinedNames(System.Xml.XmlTextReader reader)
    {
        WorkbookContext book;
        int index;
        bool hasReference;
        string name, reference;
        Worksheet2 sheet;
        string upperName;
        bool isBuiltIn;
        CellRecord cell;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        book = recordIndex.Context.adbc();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName != "dataRef" || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
                continue;
            }

            // Reset for each element; -1 means no sheet attribute was given.
            index = -1;
            hasReference = false;
            name = null;
            reference = null;
            // Process each attribute of data ref
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "name" && reader.NamespaceURI == "")
                        name = reader.Value;
                    else if (reader.LocalName == "sheet" && reader.NamespaceURI == "")
                        index = EnumTextConverter2.ParseInt(reader.Value);
                    else if (reader.LocalName == "ref" && reader.NamespaceURI == "")
                        hasReference = reader.Value == "1";
                }
                // ReadString works from the element node, so the reader has to leave the
                // attributes first.
                reader.MoveToElement();
            }
            // ReadString leaves the reader on the element's end tag, which is why each path below
            // calls Read or Skip to move past it.
            reference = reader.ReadString();
            if (name == null || reference == null)
                throw new CriteriaException(StatusCode.InvalidFormat, "dataConsolidate");

            // References that contain '[' or the other marker are left out entirely.
            if (reference.ToUpper().IndexOf("") != -1 || reference.IndexOf('[') != -1)
            {
                reader.Skip();
                continue;
            }

            // Keeps only the text after the first '!': "Sheet1!$A$1:$C$5" gives "$A$1:$C$5", and
            // with no '!' the index -1 + 1 keeps the whole string.
            if (name.ToUpper().Equals("".ToUpper()) && recordIndex.Entries.ContainsKey(index))
            {
                Worksheet2 target = recordIndex.GetEntry(index);
                int separatorIndex = reference.IndexOf('!');
                reference = reference.Substring(separatorIndex + 1);
                target.ActiveCell().PrintArea = reference;
                reader.Read();
                continue;
            }

            // For print titles, a single area is treated as rows or as columns depending on
            // IsRowReference. A comma-separated pair is always read as columns first and rows
            // second, for example "S!$A:$B,S!$1:$2".
            if (name.ToUpper().Equals("".ToUpper()) && recordIndex.Entries.ContainsKey(index))
            {
                sheet = recordIndex.GetEntry(index);
                int commaIndex = reference.IndexOf(',');
                if (commaIndex == -1)
                {
                    int start = reference.IndexOf('!') + 1;
                    string area = reference.Substring(start);
                    if (IsRowReference(area))
                        sheet.ActiveCell().PrintTitleRows(area);
                    else
                        sheet.ActiveCell().PrintTitleColumns(area);
                }
                else
                {
                    string part = reference.Substring(0, commaIndex);
                    int start = part.IndexOf('!') + 1;
                    sheet.ActiveCell().PrintTitleColumns(part.Substring(start));
                    part = reference.Substring(commaIndex + 1);
                    start = part.IndexOf('!') + 1;
                    sheet.ActiveCell().PrintTitleRows(part.Substring(start));
                }
                reader.Read();
                continue;
            }

            // A name with the prefix loses its first six characters. The upper-case remainder is
            // then written to the record through Text.
            upperName = name.ToUpper();
            isBuiltIn = upperName.StartsWith("");
            if (isBuiltIn)
            {
                name = name.Substring(6);
                upperName = name.ToUpper();
            }
            // A given sheet position is replaced by the RowCount of that registered sheet before
            // it is passed to AddUnique.
            if (index != -1)
                index = recordIndex.GetEntry(index).RowCount();

            // AddUnique returns the position of the entry for this index and name, and that
            // position is then used to fetch its CellRecord.
            int nameIndex = book.rft().AddUnique(index, name);
            cell = book.rft().ouq(nameIndex);
            if (isBuiltIn)
                cell.Text(upperName);
            cell.Formula2 = "" + reference;
            // The "ref" attribute hides the entry only when its value is exactly "1".
            cell.IsHidden = hasReference;
            reader.Read();
        }
        reader.ReadEndElement();
    }
    
    /// <summary>
    /// Decides by the first character that is neither '$' nor ':'; "$1:$3" yields true, while
    /// "$A:$B" yields false. Empty text, or text made only of those two characters, throws.
    /// </summary>
    private bool IsRowReference(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '$' || c == ':') // Skip the cell anchor and range separator
                continue;
            return c >= '0' && c <= '9';
        }
        throw new CriteriaException(StatusCode.InvalidFormat, "");
    }
    
    private void ReadHeader(System.Xml.XmlTextReader reader)
    {
        string name = default;
        System.Xml.XmlNameTable nameTable = default;

        // With Significant handling, whitespace that only formats the XML is not returned as
        // nodes, so the loops in this class see fewer text nodes.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();

        name = reader.NamespaceURI;
        // The root's namespace must pass CellTokenMapper.IsPresent, its node must be an element
        // and its local name must be pivotTableDefinition; each failure throws InvalidFormat.
        if (CellTokenMapper.IsPresent(name))
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "pivotTableDefinition")
                {
                    nameTable = reader.NameTable;
                    // Adding a string to the reader's own name table returns the same instance the
                    // reader gives for matching names. Because the reader stays on the root,
                    // ReadSheetData can then test IsEmptyElement.
                    mainNamespace = nameTable.Add(name);
                    secondaryNamespace = nameTable.Add("pivotCacheDefinition");
                    return;
                }
                throw new CriteriaException(StatusCode.InvalidFormat, "pivotTableDefinition");
            }
            else
                throw new CriteriaException(StatusCode.InvalidFormat, "pivotTableDefinition");
        }

        else
            throw new CriteriaException(StatusCode.InvalidFormat, "pivotTableDefinition" + name);
    }
}
