/*
 * Reads a table-style XML part into a CellRangeScanner built from the workbook schema. ParseXml
 * creates the scanner, marks it locked, passes it to the schema through Colors2().roc, reads the
 * root, and then walks the root's children. Each child element goes to a reader method chosen by
 * its local name, and unmatched elements are skipped. The name tests run in order, and the first
 * match decides the handler. ReadFormulaElement fills the scanner's Priority and Suffix from its
 * element.
 */
using System.Xml;

internal partial class SheetXmlReader
{
    private RecordIndex parseContext;

    private ItemIndex context;

    private string MainNamespaceUri;

    private string partName;

    private CellRangeScanner Context;

    private PivotField2 CurrentItem;

    private MellaRio.AxisTypes readMode;

    /// <summary>
    /// Stores the record index, item index and part name for later use. readMode starts at the
    /// default AxisTypes value.
    /// </summary>
    internal SheetXmlReader(RecordIndex sh, ItemIndex book, string sGUID)
    {
        parseContext = sh;
        context = book;
        partName = sGUID;
        readMode = default(MellaRio.AxisTypes);
    }

    internal void ParseXml(XmlTextReader reader)
    {
        // The scanner must exist before ReadRoot and the element handlers run, because handlers
        // such as ReadFormulaElement write into it.
        Context = new CellRangeScanner(context.Schema.jtp);
        Context.IsLocked = true;
        context.Schema.Colors2().roc(Context);
        ReadRoot(reader);
        // For an empty root there are no children to walk, so parsing stops after ReadRoot.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // A root named table is handled here before the reader steps into its children.
        if (reader.LocalName == "table" && reader.NodeType == XmlNodeType.Element)
        {
            ReadSheetElement(reader);
        }
        // Steps past the root start tag. The loop then runs until the root's end tag, so every
        // handler must move the reader past its own element or the loop would see the same node
        // again.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace and comments so the name tests see an element or the closing end
            // tag.
            reader.MoveToContent();
            if (reader.LocalName == "queryTable" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetFormat(reader);
            }
            else if (reader.LocalName == "tableColumns" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetOffsets(reader);
            }
            else if (reader.LocalName == "queryTableRefresh" && reader.NodeType == XmlNodeType.Element)
            {
                ReadCellRecord(reader);
            }
            else if (reader.LocalName == "tableColumn" && reader.NodeType == XmlNodeType.Element)
            {
                ReadColumns(reader);
            }
            else if (reader.LocalName == "tableColumn" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetView(reader);
            }
            else if (reader.LocalName == "queryTable" && reader.NodeType == XmlNodeType.Element)
            {
                ReadRowEntries(reader);
            }
            else if (reader.LocalName == "calculatedColumnFormula" && reader.NodeType == XmlNodeType.Element)
            {
                ReadUntilEndElement(reader);
            }
            else if (reader.LocalName == "table" && reader.NodeType == XmlNodeType.Element)
            {
                ReadPageMargins(reader);
            }
            else if (reader.LocalName == "tableColumns" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetProperties(reader);
            }
            else if (reader.LocalName == "tableColumn" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetData(reader);
            }
            else if (reader.LocalName == "calculatedColumnFormula" && reader.NodeType == XmlNodeType.Element)
            {
                ReadEntries(reader);
            }
            else if (reader.LocalName == "tableStyleInfo" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSheetContent(reader);
            }
            else if (reader.LocalName == "unknownElement" && reader.NodeType == XmlNodeType.Element)
            {
                ReadSection(reader);
            }
            else if (reader.LocalName == "table" && reader.NodeType == XmlNodeType.Element)
            {
                ReadFormulaElement(reader);
            }
            else
            {
                // Consumes the unknown element with its whole subtree.
                reader.Skip();
            }
        }
        Context.IsLocked = true;
    }

    private void ReadFormulaElement(XmlTextReader A_0)
    {
        // An empty element has no content, so Skip moves past it and Priority and Suffix keep
        // their earlier values.
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        Context.Priority = EnumTextConverter2.ParseInt(A_0.GetAttribute("attribute"));
        // ReadInnerXml returns the content as markup and advances past the end tag, which moves
        // the main loop forward.
        Context.Suffix = A_0.ReadInnerXml();
    }
}
