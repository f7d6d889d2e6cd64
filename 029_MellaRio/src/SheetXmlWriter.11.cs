/*
 * Serializes a workbook model into one XML part of an archive. WriteDocument creates the
 * XmlTextWriter over the archive, adds a ContentEntry for the part to pkgParts and writes the root
 * element with its attributes. It then fills the root with the item list, the sheet section, extra
 * data from ExtraDataWriter and sheet data from SheetXmlWriter3, in that order. All of these share
 * the writer field, which is set only in WriteDocument, so the private methods work only while
 * WriteDocument is running.
 */
using System.Xml;
using System.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Set once per WriteDocument call and used by every other method and by the helper writers, so
    /// all output goes into the same open document.
    /// </summary>
    private XmlTextWriter writer;

    /// <summary>
    /// The model read by all the serializers here, and handed on to ExtraDataWriter,
    /// SheetXmlWriter3 and ColumnWriter.
    /// </summary>
    private BookModel workbook;

    public SheetXmlWriter(BookModel workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Writes one complete part into archive and adds exactly one ContentEntry to pkgParts for it.
    /// </summary>
    internal void WriteDocument(ArrayList pkgParts, ArchiveWriter archive)
    {
        ContentEntry part;
        writer = PackageWriter2.CreateXmlWriter("", archive);
        part = new ContentEntry("", "");
        // The entry is added before any content is written, so it is already in pkgParts even if a
        // later write throws.
        pkgParts.Add(part);
        writer.WriteStartDocument();
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        // Child sections appear under the root in this call order, so moving a call changes the
        // element order in the output.
        SerializeItems();
        SerializeSheets();
        // The helper writers get the same writer while the root element is still open, so their
        // output nests inside it.
        ExtraDataWriter extraDataWriter = new ExtraDataWriter(workbook);
        extraDataWriter.Write(writer);
        SheetXmlWriter3 sheetDataWriter = new SheetXmlWriter3(workbook);
        sheetDataWriter.WriteSheetData(writer);
        // The root is closed only after every section is written, and Flush then pushes any
        // buffered output into the archive.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes one element per entry in workbook.ItemKeys, in collection order, inside a wrapper
    /// element; an empty collection still produces the empty wrapper.
    /// </summary>
    private void SerializeItems()
    {
        writer.WriteStartElement("");
        foreach (ItemKey item in workbook.ItemKeys)
        {
            WriteItem(item);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The wrapper holds formula elements first, then sort-rule columns, then style elements,
    /// following the order of the loops below.
    /// </summary>
    private void SerializeSheets()
    {
        writer.WriteStartElement("");
        foreach (FormulaParser2 parser in workbook.FormulaParsers)
        {
            WriteFormula(parser);
        }
        ColumnWriter columnWriter = new ColumnWriter(workbook, writer);
        foreach (SortRule rule in workbook.SortRules)
        {
            // Rules whose Condition.GetArea() returns null are skipped and produce no output.
            if (rule.Condition.GetArea() != null)
            {
                columnWriter.Write(rule);
            }
        }
        // A null or empty context list writes nothing here, but the wrapper element is still
        // closed below.
        if (workbook.SheetData.GetContexts() != null && workbook.SheetData.GetContexts().Count > 0)
        {
            foreach (SheetContext context in workbook.SheetData.GetContexts())
            {
                // Contexts with a null or empty style list are skipped without affecting the other
                // contexts.
                if (context.GetStyles() != null && context.GetStyles().Count > 0)
                {
                    foreach (CellStyle9 style in context.GetStyles())
                    {
                        WriteSheetElement(style);
                    }
                }
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element per style; a null style writes nothing at all.
    /// </summary>
    private void WriteSheetElement(CellStyle9 style)
    {
        AttributeSet2 shading;
        if (style == null)
        {
            return;
        }
        writer.WriteStartElement("");
        // The index counts from the metrics offset plus one, so offset 0 and index 0 give 1, and
        // offset 10 and index 2 give 13.
        int index = style.GetMetrics().GetOffset() + style.GetIndex() + 1;
        writer.WriteAttributeString("", "", null, "" + index);
        shading = style.Shading;
        ContentKind2 kind = shading.GetKind();
        // Only the Custom kind adds the shading text attribute; every other kind leaves it out.
        if (kind == ContentKind2.Custom)
        {
            writer.WriteAttributeString("", "", null, shading.GetText());
        }
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Key is written as two separate attributes, while Label and Value are added only when
    /// FormulaReferenceHelper.IsNullOrEmpty reports them non-empty.
    /// </summary>
    private void WriteItem(ItemKey item)
    {
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, item.Key);
        writer.WriteAttributeString("", "", null, item.Key);
        if (!FormulaReferenceHelper.IsNullOrEmpty(item.Label))
        {
            writer.WriteAttributeString("", "", null, item.Label);
        }
        if (!FormulaReferenceHelper.IsNullOrEmpty(item.Value))
        {
            writer.WriteAttributeString("", "", null, item.Value);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each entry in list.Attributes is cast to a string array holding the name at [0] and the
    /// value at [1], and every attribute gets the given prefix; a different entry type causes an
    /// InvalidCastException.
    /// </summary>
    private void WriteAttributes(AttributeList list, string prefix)
    {
        for (int i = 0; i < list.Attributes.Count; i++)
        {
            string[] pair = (string[])list.Attributes[i];
            writer.WriteAttributeString(prefix, pair[0], null, pair[1]);
        }
    }

    /// <summary>
    /// Writes one element whose name depends on parser.State, with parser.Source as its first
    /// attribute, then the Items as attributes and the Tokens as child elements.
    /// </summary>
    private void WriteFormula(FormulaParser2 parser)
    {
        string elementName = null;
        switch (parser.State)
        {
        case ErrorClass.Null:
            elementName = "";
            break;
        case ErrorClass.DivisionByZero:
            elementName = "";
            break;
        case ErrorClass.Value:
            elementName = "";
            break;
        case ErrorClass.Reference:
            elementName = "";
            break;
        case ErrorClass.Name:
            elementName = "";
            break;
        case ErrorClass.Number:
            elementName = "";
            break;
        case ErrorClass.NotAvailable:
            elementName = "";
            break;
        case ErrorClass.GettingData:
            elementName = "";
            break;
        }
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("", "", null, parser.Source);
        for (int i = 0; i < parser.Items.Count; i++)
        {
            string[] pair = (string[])parser.Items[i];
            // Each item name must have the form prefix:local; "a:b" gives prefix "a" and local
            // name "b", text after a second colon is dropped, and a name without a colon causes an
            // IndexOutOfRangeException.
            string[] nameParts = pair[0].Split(new char[1] { ':' });
            writer.WriteAttributeString(nameParts[0], nameParts[1], null, pair[1]);
        }
        // Tokens become child elements in list order, and any Kind not handled below writes
        // nothing.
        for (int j = 0; j < parser.Tokens.Count; j++)
        {
            AttributeList token = (AttributeList)parser.Tokens[j];
            switch (token.Kind)
            {
            // The element is always written, but it only gets text content when Text is non-empty.
            case ContentKind3.Text:
                writer.WriteStartElement("");
                if (!FormulaReferenceHelper.IsNullOrEmpty(token.Text))
                {
                    writer.WriteString(token.Text);
                }
                writer.WriteEndElement();
                break;
            // Line break, tab and page break tokens write empty elements and never copy their
            // attribute lists.
            case ContentKind3.LineBreak:
                writer.WriteStartElement("");
                writer.WriteEndElement();
                break;
            case ContentKind3.Paragraph:
                // Formatting and paragraph tokens copy their whole attribute list through
                // WriteAttributes.
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Tab:
                writer.WriteStartElement("");
                writer.WriteEndElement();
                break;
            case ContentKind3.Font:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Bold:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Italic:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Underline:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Strike:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Color:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Size:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Shadow:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.PageBreak:
                writer.WriteStartElement("");
                writer.WriteEndElement();
                break;
            case ContentKind3.Outline:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Superscript:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            case ContentKind3.Subscript:
                writer.WriteStartElement("");
                WriteAttributes(token, "");
                writer.WriteEndElement();
                break;
            }
        }
        // Closes the formula element only after all of its attributes and token children have been
        // written.
        writer.WriteEndElement();
    }
}
