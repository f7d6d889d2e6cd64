/// <summary>
/// Writes the workbook's color table and its defined names as one standalone XML document.
/// WriteDocument opens the root element, adds the table's optional attributes and raw fragments,
/// and calls WriteDefinedName for each entry; WriteDefinedName writes one element per name, with a
/// nested element only when the name has a scope. Either constructor works, since only the book
/// field is read here; the Workbook3 overload leaves the workbook field null. The caller owns the
/// writer: it is flushed at the end but never closed.
/// </summary>
internal class WorksheetXmlWriter2
{
    private Workbook3 book;
    private Workbook4 workbook;
    internal WorksheetXmlWriter2(Workbook4 owner)
    {
        // The book comes from the owner's zik member, so both fields refer to the same workbook.
        this.book = owner.zik;
        this.workbook = owner;
    }
    internal WorksheetXmlWriter2(Workbook3 book)
    {
        this.book = book;
    }
    internal void WriteDocument(System.Xml.XmlTextWriter writer)
    {
        int key = 17;
        writer.WriteStartDocument(true);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        ColorTable table = this.book.acym().rfi();
        // aqat is written only when it is non-empty, while aqas, checked on the next test, is
        // written even when it is an empty string.
        if (table.aqat != null && table.aqat.Length > 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, table.aqat);
        }
        if (table.aqas != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, table.aqas);
        }
        // WriteRaw adds each string with no escaping, so every entry in aqar must already be
        // well-formed XML or the output document will be broken.
        for (int i = 0; i < table.aqar.Count; i++)
        {
            string text = (string)table.aqar[i];
            writer.WriteRaw(text);
        }
        // Names are written in the table's index order, 0 to Count - 1.
        for (int i = 0; i < table.Count; i++)
        {
            DefinedName3 definedName = table[i];
            WriteDefinedName(writer, definedName);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    private void WriteDefinedName(System.Xml.XmlTextWriter writer, DefinedName3 definedName)
    {
        int key = 14;
        CellLabel scope = definedName.Scope;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // The index goes through CellTokenMapper.ToInvariantString, so the number is written the
        // same way under any culture.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, CellTokenMapper.ToInvariantString(definedName.Index));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.name);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.Comment);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.Prefix);
        // Each of the five flags writes one of two fixed strings; the attribute is always present,
        // whether the flag is true or false.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.IsExternal ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.IsFunction ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.IsHidden ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.IsStatic ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, definedName.IsVolatile ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // A null scope writes no child element, so the name element holds only its attributes.
        if (scope != null)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, scope.IsHidden ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // This two-argument overload, like the three-argument one called with a null
            // namespace, writes an attribute with no namespace.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(scope.Index));
            // The owner is turned into text by CellTokenMapper.GetScopeName, not written directly.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellTokenMapper.GetScopeName(scope.Owner));
            // A null or empty Tag writes no attribute at all rather than an empty one; TextValue,
            // tested next, is handled the same way.
            if (scope.Tag != null && scope.Tag.Length > 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), scope.Tag);
            }
            if (!string.IsNullOrEmpty(scope.TextValue))
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, scope.TextValue);
            }
            writer.WriteEndElement();
        }
        // Closes the name element, whether or not a scope child was written.
        writer.WriteEndElement();
    }
}
