using System;
using System.Text;
using System.Xml;

internal partial class SheetXmlWriter7
{
    /// <summary>
    /// Fills the shape element's attributes from the cell, using its RecordKind to decide which
    /// ones apply. Name, display text and note address are added only when present. ListBox and
    /// ScrollBar skip both the fill and the foreground colour. Appearance.aaqy() decides the stroke
    /// value and whether the formula reference and aarj() pair are written.
    /// </summary>
    private void WriteWorksheet(XmlElement element, CellStyle9 cell)
    {
        // The kind is read once and reused by every branch below, so Source() is called a single
        // time per cell.
        RecordKind kind = cell.Source();
        string name;
        // The assignment inside the condition writes the attribute only when the encoder returns
        // non-null. An empty string still gets written.
        if ((name = GetEncodedName(cell)) != null)
        {
            this.AddAttribute(element, "", name);
        }
        string displayText;
        if ((displayText = GetEncodedDisplayText(cell)) != null)
        {
            this.AddQualifiedAttribute(element, "", "", attributeNamespace, displayText);
        }
        this.AddAttribute(element, "", "");
        CellData2 note = cell.GetNote();
        // A cell with no note gets no address attribute at all, not an empty one.
        if (note != null)
        {
            this.AddAttribute(element, "", note.GetAddress());
        }
        this.AddAttribute(element, "", this.BuildShapeString(cell));
        // Button gets a qualified attribute in place of the fill attribute. ListBox and ScrollBar
        // get neither, and every other kind gets the fill.
        if (kind == RecordKind.Button)
        {
            this.AddQualifiedAttribute(element, "", "", attributeNamespace, "");
        }
        else if (kind != RecordKind.ListBox && kind != RecordKind.ScrollBar)
        {
            string fill;
            // The null check on Shading comes first, so mex() is never called on a missing shading
            // object.
            if (cell.Shading != null && cell.Shading.mex())
            {
                fill = "";
            }
            else
            {
                fill = "";
            }
            this.AddAttribute(element, "", fill);
        }
        // Every kind except ListBox and ScrollBar gets a foreground colour, Button included.
        if (kind != RecordKind.ListBox && kind != RecordKind.ScrollBar)
        {
            this.AddAttribute(element, "", GetForegroundColor(cell));
        }
        string stroke = "";
        if (!cell.Appearance.aaqy())
        {
            stroke = "";
        }
        this.AddAttribute(element, "", stroke);
        // This tests the same aaqy() flag as the stroke choice above, so the two stay consistent.
        // Concatenating with a string turns the aarj() result into text.
        if (cell.Appearance.aaqy())
        {
            this.AddAttribute(element, "", GetFormulaReference(cell));
            this.AddAttribute(element, "", cell.Appearance.aarj() + "");
        }
        if (cell.Hidden)
        {
            this.AddQualifiedAttribute(element, "", "", attributeNamespace, "");
        }
    }
    /// <summary>
    /// Builds one client-data child under the parent and appends its sub-elements in call order.
    /// The generic entries come first, then the cell format, then at most one writer chosen by
    /// kind. The order of these calls is the order of the emitted children.
    /// </summary>
    private void WriteClientData(XmlElement parent, CellStyle9 cell, SheetRow row)
    {
        RecordKind kind = cell.Source();
        XmlElement clientData = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        this.AddAttribute(clientData, "", GetDataTypeName(cell));
        // Mode 0 matches both this test and the next one, so it gets two elements. Alignment5.Move
        // gets only the second, and any other mode gets neither.
        if (cell.Mode() == 0)
        {
            this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
        }
        if (cell.Mode() == 0 || cell.Mode() == Alignment5.Move)
        {
            this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
        }
        XmlElement anchorElement = this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
        // The anchor is written for every kind, unlike the optional entries around it.
        XmlHelper2.SetInnerText(anchorElement, BuildAnchorString(cell));
        if (!cell.IsLocked())
        {
            XmlElement lockedElement = this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
            XmlHelper2.SetInnerText(lockedElement, "");
        }
        if (!cell.IsPrintable())
        {
            XmlElement printElement = this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
            XmlHelper2.SetInnerText(printElement, "");
        }
        // Spinner and ScrollBar get no text entry. ListBox and GroupBox get the text entry but no
        // alignment entry.
        if (kind != RecordKind.Spinner && kind != RecordKind.ScrollBar)
        {
            XmlElement textElement = this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
            XmlHelper2.SetInnerText(textElement, "");
            if (kind != RecordKind.ListBox && kind != RecordKind.GroupBox)
            {
                XmlElement alignElement = this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
                XmlHelper2.SetInnerText(alignElement, "");
            }
        }
        if (cell.Formula != null)
        {
            XmlElement formulaElement = this.AddQualifiedChildElement(clientData, "", "", applicationCompany);
            XmlHelper2.SetInnerText(formulaElement, cell.Formula);
        }
        // The row is used only here, to write the value for every kind except GroupBox.
        if (kind != RecordKind.GroupBox)
        {
            this.WriteValue(clientData, row);
        }
        if (kind == RecordKind.CheckBox)
        {
            this.WriteStyleId(clientData, cell);
        }
        if (cell.Data() != null)
        {
            string elementName = "";
            // The child's element name depends on the kind: Button and GroupBox get a different
            // one from the other kinds.
            if (kind == RecordKind.Button || kind == RecordKind.GroupBox)
            {
                elementName = "";
            }
            XmlElement dataElement = this.AddQualifiedChildElement(clientData, "", elementName, applicationCompany);
            XmlHelper2.SetInnerText(dataElement, cell.Formula());
        }
        // The cell format precedes every kind-specific tail, so it is written for all kinds.
        WriteCellFormat(clientData, cell);
        // Each branch returns after its writer, so at most one of the five runs. Kinds other than
        // these five add nothing further.
        if (kind == RecordKind.ComboBox)
        {
            WriteTextRuns(clientData, cell);
            return;
        }
        if (kind == RecordKind.Spinner)
        {
            WriteMargins(clientData, cell);
            return;
        }
        if (kind == RecordKind.ListBox)
        {
            WriteFormulaRecord(clientData, cell);
            return;
        }
        if (kind == RecordKind.OptionButton)
        {
            WriteCheckedState(clientData, cell);
            return;
        }
        if (kind == RecordKind.ScrollBar)
        {
            WritePagingOptions(clientData, cell);
        }
    }
    /// <summary>
    /// Only reached for OptionButton. The cast throws InvalidCastException if the cell is not a
    /// ContentNode2. Nothing is written unless IsDirty() is true.
    /// </summary>
    private void WriteCheckedState(XmlElement parent, CellStyle9 cell)
    {
        ContentNode2 contentNode = (ContentNode2)cell;
        if (!contentNode.IsDirty())
        {
            return;
        }
        XmlElement element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, "");
    }
    /// <summary>
    /// Casts the cell to PagingOptions and writes current, minimum, maximum, step and page values
    /// in that fixed order. Each value is formatted through CellTokenMapper.ToInvariantString.
    /// </summary>
    private void WritePagingOptions(XmlElement parent, CellStyle9 cell)
    {
        PagingOptions options = (PagingOptions)cell;
        XmlElement element;
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(options.CurrentIndex));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(options.MinIndex));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(options.MaxIndex));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(options.StepSize));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(options.PageSize));
        // When visible, this element is added with no inner text, so only its presence carries
        // meaning.
        if (options.IsVisible)
        {
            element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        }
        // This last entry is always the constant 15, whatever the options hold.
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(15));
    }
    /// <summary>
    /// Only reached for ListBox, and the cast to FormulaRecord4 throws if the cell is another type.
    /// It writes five counts, the constant 15, an optional formula and the one-based first column.
    /// Then come a marker when the record is not shared, the result type's display name, an
    /// optional index list and a closing element.
    /// </summary>
    private void WriteFormulaRecord(XmlElement parent, CellStyle9 cell)
    {
        FormulaRecord4 record = (FormulaRecord4)cell;
        XmlElement element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(record.SharedRefCount()));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(record.TokenCount()));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(record.SheetIndex()));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(record.RepeatCount()));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(record.MaxWidth()));
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(15));
        string formula;
        if ((formula = record.Formula3()) != null)
        {
            element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
            XmlHelper2.SetInnerText(element, formula);
        }
        // Converts the zero-based column to one-based, so FirstColumn() 0 is written as "1".
        int column = record.FirstColumn() + 1;
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToInvariantString(column));
        if (!record.IsShared())
        {
            this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        }
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, CellTokenMapper.ToDisplayName(record.ResultType()));
        // The index list is built only for a non-zero result type with a non-empty list. Each
        // entry is cast to ushort, incremented and joined with "." between entries. For example,
        // entries 0, 2, 5 become "1.3.6".
        if (record.ResultType() != 0 && record.ColumnIndexes() != null && record.ColumnIndexes().Count > 0)
        {
            int index = (ushort)record.ColumnIndexes()[0] + 1;
            StringBuilder stringBuilder = new StringBuilder(index.ToString());
            int i = 1;
            while (i < record.ColumnIndexes().Count)
            {
                stringBuilder.Append(".");
                index = (ushort)record.ColumnIndexes()[i] + 1;
                stringBuilder.Append(index.ToString());
                i++;
            }
            element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
            XmlHelper2.SetInnerText(element, stringBuilder.ToString());
        }
        // A closing element with fixed text is always appended last, after the optional index
        // list.
        element = this.AddQualifiedChildElement(parent, "", "", applicationCompany);
        XmlHelper2.SetInnerText(element, "");
    }
}
