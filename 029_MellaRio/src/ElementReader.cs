/// <summary>
/// Loads named values from an XML document into the context's defined-name collection, converting
/// each value by its element's local name. ReadElements calls ValidateRoot first, which checks the
/// root element and stores the two namespace strings as atomized instances from the reader's name
/// table. After that, every matching child goes through ReadAttributeElement, and each of its
/// property-namespace children goes through SetValue. SetValue parses the text as a date, integer,
/// double or boolean and falls back to plain text. The result goes either into the entry that
/// AddReference returned or into the collection through an Add*Value call.
/// </summary>
internal class ElementReader {
    private RecordIndex recordIndex;
    /// <summary>
    /// Atomized instance from the reader's name table, set by ValidateRoot and only compared by
    /// reference.
    /// </summary>
    private string rootNamespace;
    /// <summary>
    /// Atomized in the same name table as the reader, so ReadAttributeElement can test NamespaceURI
    /// by reference instead of comparing characters.
    /// </summary>
    private string propertyNamespace;
    /// <summary>
    /// Destination collection for every value read; taken from the index's context once, at
    /// construction.
    /// </summary>
    private DefinedNameCollection2 properties;
    internal ElementReader(RecordIndex index) {
        recordIndex = index;
        properties = recordIndex.Context.adbc().ric();
    }
    internal void ReadElements(System.Xml.XmlTextReader reader) {
        ValidateRoot(reader);
        // A self-closing root has no children, so calling Read here would move past the root's
        // end.
        if (!reader.IsEmptyElement) {
            reader.Read();
            // Each pass either skips a whole node or lets ReadAttributeElement consume a whole
            // element, so the reader always advances and stops at the root's end tag.
            while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                // Only the local name is checked here, not the namespace, so elements with this
                // name in any namespace are read.
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) {
                    ReadAttributeElement(reader);
                } else {
                    reader.Skip();
                }
            }
        }
    }
    /// <summary>
    /// Expects the reader on the element's start tag and leaves it just past the matching end tag.
    /// </summary>
    internal void ReadAttributeElement(System.Xml.XmlTextReader reader) {
        string name = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        // Self-closing or unnamed elements are skipped whole and add nothing to the collection.
        if (reader.IsEmptyElement || name == null || name.Length == 0) {
            reader.Skip();
            return;
        }
        TableEntry entry = null;
        string reference = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        // When the reference attribute exists, typed values are written to the returned entry's
        // Value; with no reference, entry stays null and SetValue adds new values by name instead.
        if (reference != null) {
            entry = properties.AddReference(name, reference);
        }
        reader.Read();
        while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
            } else {
                // A reference test is enough because the reader returns namespace URIs from the
                // same name table that ValidateRoot filled.
                if (object.ReferenceEquals((object)reader.NamespaceURI, (object)propertyNamespace)) {
                    string typeName = reader.LocalName;
                    // ReadElementString moves past the child's end tag, so the loop continues
                    // without a Skip.
                    string value = CellTokenMapper.UnescapeName(reader.ReadElementString());
                    // Each typed child causes its own SetValue call, so one element with several
                    // children writes or adds several times under the same name.
                    SetValue(entry, name, value, typeName);
                    continue;
                }
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
    /// <summary>
    /// Any parse failure or unknown type name ends with the raw text stored as a string, so this
    /// method never lets a conversion error escape.
    /// </summary>
    private void SetValue(TableEntry entry, string name, string value, string typeName) {
        try
        {
            int kind;
            string key = typeName;
            if (key != null)
            {
                // The type-name map is built once and cached in a static field; its eight keys map
                // to kinds 0 to 7.
                if (LookupTables.LookupTable041 == null)
                {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 0);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 1);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 2);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 3);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 4);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 5);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 6);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 7);
                    LookupTables.LookupTable041 = table;
                }
                if (LookupTables.LookupTable041.TryGetValue(key, out kind))
                {
                    // Kind 7 has no case, so it falls through to the plain string path below, like
                    // an unknown type name.
                    switch (kind)
                    {
                    case 0:
                    {
                        // ParseExact with the invariant culture throws on any text that does not
                        // match the fixed pattern; the catch then stores the text as a string.
                        System.DateTime dateValue = System.DateTime.ParseExact(value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                        if (entry != null)
                        {
                            entry.Value = dateValue;
                        }
                        else
                        {
                            properties.AddDateValue(name, dateValue);
                        }
                        return;
                    }
                    case 1:
                    case 2:
                    case 3:
                    {
                        // Kinds 1, 2 and 3 share integer parsing.
                        int intValue = EnumTextConverter2.ParseInt(value);
                        if (entry != null)
                        {
                            entry.Value = intValue;
                        }
                        else
                        {
                            properties.AddIntValue(name, intValue);
                        }
                        return;
                    }
                    case 4:
                    case 5:
                    {
                        double doubleValue = EnumTextConverter2.ParseDouble(value);
                        if (entry != null)
                        {
                            entry.Value = doubleValue;
                        }
                        else
                        {
                            properties.AddDoubleValue(name, doubleValue);
                        }
                        return;
                    }
                    case 6:
                    {
                        // Case-insensitive match against one fixed word; any other text gives
                        // false rather than an error.
                        bool boolValue = value.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                        if (entry != null)
                        {
                            entry.Value = boolValue;
                        }
                        else
                        {
                            properties.AddBoolValue(name, boolValue);
                        }
                        return;
                    }
                    }
                }
            }
            // Reached for a null or unknown type name and for kind 7.
            if (entry != null)
            {
                entry.Value = value;
            }
            else
            {
                properties.AddStringValue(name, value);
            }
        }
        catch
        {
            // Any exception from the try block lands here, and the same string storage as the
            // unknown-type path is used.
            if (entry != null)
            {
                entry.Value = value;
            }
            else
            {
                properties.AddStringValue(name, value);
            }
        }
    }
    /// <summary>
    /// Must run before any child is read, because both namespace fields stay null until it does.
    /// </summary>
    private void ValidateRoot(System.Xml.XmlTextReader reader) {
        // With Significant handling, insignificant whitespace is not reported, and the loops skip
        // the significant whitespace nodes that remain.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        rootNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        propertyNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        reader.MoveToContent();
        // The first content node must be an element with the expected local name in the root
        // namespace; anything else is rejected with InvalidFormat.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)rootNamespace) || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
    }
}
