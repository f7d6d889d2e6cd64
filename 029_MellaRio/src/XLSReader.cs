/*
 * Reads spreadsheet XML parts out of a PackageArchive into a Workbook3 and its ReadContext,
 * alongside ItemKey, a small holder matched by font name. LoadPart pulls one archive entry and
 * runs two passes over the same stream: ReadSheetData, then a rewound pass that sends child
 * elements to ReadRelations, ElementReader.asna or ReadSheets. ReadSheets calls ReadSheet for each
 * matching child. ReadSheet hands cell content to ValidationReader or CellValueReader and defined
 * names to ReadDefinedNames. Every method shares the reader field and leaves it past the element
 * it consumed. When valuesOnly is set, most structural content is skipped and only cell values are
 * read.
 */
using System.Xml;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Only fileName is filled by the constructor, from FontName(); the other three fields are set
/// through the properties, whose names do not match the fields behind them.
/// </summary>
internal class ItemKey
{
    #region Fields

    string fileName;

    string vml;

    string sheetName;

    string comments;
    #endregion

    internal string Key
    {
        get { return this.fileName; }
        set { fileName = value; }
    }

    internal string Title
    {
        get { return this.vml; }
        set { vml = value; }
    }

    internal string Label
    {
        get { return this.sheetName; }
        set { sheetName = value; }
    }

    internal string Value
    {
        get { return this.comments; }
        set { comments = value; }
    }

    internal ItemKey(FontFormat entry)
    {
        fileName = entry.FontName();
    }

    /// <summary>
    /// Compares from the other entry's side, so a null stored name yields false, while a null
    /// FontName() on other throws.
    /// </summary>
    internal bool Matches(FontFormat other)
    {
        if (other.FontName().Equals(fileName))
        {
            return true;
        }

        return false;
    }
}

internal class WorksheetReader2
{
    Workbook3 workbook;
    ReadContext context;
    /// <summary>
    /// Shared cursor for every Read method below; LoadPart assigns it, so ReadSheetData depends on
    /// that assignment having happened.
    /// </summary>
    XmlTextReader reader;
    bool valuesOnly;
    /// <summary>
    /// Created lazily on first use and set back to null at the end of each pass, unlike
    /// cellValueReader, which lives as long as this reader object.
    /// </summary>
    ValidationReader validationReader;
    CellValueReader cellValueReader;

    internal WorksheetReader2(Workbook3 workbook, ReadContext parentRecord, 
		bool valuesOnly)
    {
        this.workbook = workbook;
        context = parentRecord;
        this.valuesOnly = valuesOnly;
    }

    #region Methods

    internal void ReadSheetData()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        if (!XmlHelper.CheckReader(reader))
            return;

        reader.Read();
        // Every branch must advance the reader, by Skip or by a child reader consuming the
        // element, or this loop would never end.
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 3))
            {
                if (!valuesOnly)
                {
                    ElementReader sheetReader = new ElementReader(context, false);
                    sheetReader.asmz(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // Drops the validation reader so a later pass builds a new one against the context.
        validationReader = null;
    }

    internal void LoadPart(PackageArchive table)
    {
        ZipEntry entry = table.fcw(RecordTableEnumerator.b("", 14));
        Stream stream = table.fcd(entry);
        reader = XmlReaderFactory.aods(stream);
        ReadSheetData();
        // Rewinds so the same stream is parsed a second time by a fresh reader; this needs a
        // seekable stream, or Seek throws NotSupportedException.
        stream.Seek(0L, SeekOrigin.Begin);
        reader = XmlReaderFactory.aods(stream);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        if (!XmlHelper.CheckReader(reader))
            return;

        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 14))
            {
                if (!valuesOnly)
                    ReadRelations();
                else
                    reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", 14))
            {
                if (!valuesOnly)
                {
                    ElementReader elementReader = new ElementReader(context, false);
                    elementReader.asna(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (localName == RecordTableEnumerator.b("", 14))
            {
                // Unlike its sibling branches, this runs even with valuesOnly, because cell values
                // are read inside the sheets.
                ReadSheets();
            }
            else
            {
                reader.Skip();
            }
        }

        validationReader = null;
    }

    void ReadRelations()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 13))
                ReadRelation();
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Collects attributes by name. A missing id drops the entry, and a missing target is stored as
    /// null.
    /// </summary>
    void ReadRelation()
    {
        string relationId = null;
        string target = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("", 13))
                    relationId = reader.Value;
                else if (localName == RecordTableEnumerator.b("", 13))
                    target = reader.Value;
            }

            // Returns from the last attribute to the element so the Skip below passes over the
            // whole element.
            reader.MoveToElement();
        }

        // The first entry for an id wins; later duplicates are ignored rather than overwriting it.
        if (relationId != null && context.Relations[relationId] == null)
        {
            context.Relations.Add(relationId, target);
        }

        reader.Skip();
    }

    void ReadSheets()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 19))
                ReadSheet();
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// The index restarts at zero for each element. In values mode each matching child takes the
    /// next context.Pending entry in document order, cast to StyleRecord, so Pending must hold one
    /// entry per such child.
    /// </summary>
    void ReadSheet()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        int index = 0;
        // Reassigned each time a non-empty element is entered, before any of its children are
        // read.
        context.Fonts[context.Prefix] = 15;
        reader.Read();

        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 1))
            {
                if (!valuesOnly)
                {
                    if (validationReader == null)
                        validationReader = new ValidationReader(context);
                    validationReader.akuq(reader);
                }
                else
                {
                    if (cellValueReader == null)
                        cellValueReader = new CellValueReader(context);
                    cellValueReader.aipl(reader, (StyleRecord)context.Pending[index++]);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 1))
            {
                if (valuesOnly)
                    reader.Skip();
                else
                    ReadDefinedNames();
            }
            else if (localName == RecordTableEnumerator.b("", 1))
            {
                SkipElement();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Consumes the element and its subtree without reading anything from it.
    /// </summary>
    void SkipElement()
    {
        reader.Skip();
    }

    void ReadDefinedNames()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 8) || localName == RecordTableEnumerator.b("", 8))
                ReadDefinedName();
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Reads three attributes and builds at most one NameRecord, which is registered through orz
    /// with false.
    /// </summary>
    private void ReadDefinedName()
    {
        string name = null;
        string formula = null;
        string reference = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("", 1))
                    name = reader.Value;
                else if (localName == RecordTableEnumerator.b("", 1))
                    formula = reader.Value;
                else if (localName == RecordTableEnumerator.b("", 1))
                    reference = reader.Value;
            }

            reader.MoveToElement();
        }

        // Skips first, so the reader is past the element even on the early returns below.
        reader.Skip();

        // No name, or a name with the reserved prefix, means no record is created.
        if (name == null || name.StartsWith(RecordTableEnumerator.b("", 1)))
            return;

        // A non-empty formula takes precedence, and the reference is then ignored. It is converted
        // by CellValueReader.aipl with a null second argument.
        if (formula != null && formula != "")
        {
            NameRecord record = new NameRecord(workbook.acym(), name);
            record.xua(CellValueReader.aipl(formula, (string)null));
            workbook.acym().rdc().orz(record, false);
            return;
        }

        if (reference != null && reference != "")
        {
            NameRecord record = new NameRecord(workbook.acym(), name);
            string normalized = FormulaReferenceHelper.NormalizeSheetReference(reference);
            // A reference gets no conversion beyond normalizing. An "=" is put in front of it, so
            // a normalized value R is stored as "=R".
            record.xua("=" + normalized);
            workbook.acym().rdc().orz(record, false);
        }
    }

    #endregion
}
