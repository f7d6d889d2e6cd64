using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter10
{
    private void WriteTaggedValue(ElementRecord record, string name)
    {
        this.writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, name);
        if (name == RecordTableEnumerator.b("", 2))
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, (string)this.attributeValues[this.PageKey]);
        }

        if (name == RecordTableEnumerator.b("", 2))
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, (string)this.attributeValues[this.CountKey]);
        }

        this.writer.WriteEndElement();
    }

    private void WriteItems()
    {
        RecordList5 records = this.sheet.GetRecords();
        int count = records.Count;
        for (int i = 0; i < count; i++)
        {
            CellEntry entry = records.GetAt(i);
            this.WriteCellWithKey(entry, this.ItemPrefix + i);
        }
    }

    private void WriteCellWithKey(CellEntry cell, string key)
    {
        this.writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        // the chart-part text encoder EncodeText is held by no file
#if MELLARIO_UNSETTLED_CHARTTEXTENCODE
        if (cell.Formula() != null)
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, this.EncodeText(cell.Formula()));
        }
#endif

        if (!this.IsTextKind(this.currentChar) || !this.IsNumericKind(cell.CurrentRecord().Kind()))
        {
            FunctionId kind = cell.CurrentRecord().Kind();
            if (kind == FunctionId.Date || kind == FunctionId.Time)
            {
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, RecordTableEnumerator.b("", 13));
            }
            else
            {
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, SpreadsheetHelpers.GetCategoryLabel(cell.ValueKind()));
            }
        }

        // the chart-part text encoder EncodeText is held by no file
#if MELLARIO_UNSETTLED_CHARTTEXTENCODE
        if (cell.CellTextValue != null && cell.CellTextValue != "")
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, this.EncodeText(cell.CellTextValue));
        }
#endif

        // the chart settings the wrap test reads (SheetContext.GetSettings) are held by no member
#if MELLARIO_UNSETTLED_CHARTWRAPSETTINGS
        if (cell.IsWrapped && this.sheet.GetSettings() != null && this.sheet.GetSettings().IsEnabled())
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, RecordTableEnumerator.b("", 13));
        }
#endif

        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, (string)this.attributeValues[key]);

        if (this.IsBooleanKind(cell.CurrentRecord().Kind()) || this.IsErrorKind(cell.CurrentRecord().Kind()))
        {
            // the chart-part text encoder EncodeText is held by no file
#if MELLARIO_UNSETTLED_CHARTTEXTENCODE
            if (cell.LowerBoundFormula() != null)
            {
                this.writer.WriteStartElement(RecordTableEnumerator.b("", 13));
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, this.EncodeText(cell.LowerBoundFormula()));
                this.writer.WriteEndElement();
            }
#endif
        }

        if (cell.StyleList() != null && cell.StyleList().Count > 0)
        {
            this.WriteItemRecord(cell.StyleList()[0]);
        }

        if (cell.PrimaryFormulaSettings.Alignment != ValueKind9.Default)
        {
            this.WriteEmptyRecord(cell.PrimaryFormulaSettings);
        }
        else if (cell.SecondaryFormulaSettings.Alignment != ValueKind9.Default)
        {
            this.WriteEmptyRecord(cell.SecondaryFormulaSettings);
        }

        this.WriteCellContent(cell);
        this.writer.WriteEndElement();
    }

    private void WriteSummary()
    {
        string text = (string)this.attributeValues[this.RootKey];
        if (this.hasFlag)
        {
            if (this.sheet.pvk() != null)
            {
                this.writer.WriteStartElement(RecordTableEnumerator.b("", 6));
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, (string)this.attributeValues[this.HeaderKey]);
                this.writer.WriteEndElement();
            }

            if (this.sheet.pvi() != null)
            {
                this.writer.WriteStartElement(RecordTableEnumerator.b("", 6));
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, (string)this.attributeValues[this.FooterKey]);
                this.writer.WriteEndElement();
            }
        }
        else if (text != null)
        {
            this.writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, text);
            this.writer.WriteEndElement();
        }
    }

    private bool IsTextKind(FunctionId kind)
    {
        return this.currentChar == FunctionId.TextValue
            || this.currentChar == FunctionId.TextArray
            || this.currentChar == FunctionId.TextReference
            || this.currentChar == FunctionId.TextName;
    }

    private bool IsNumericKind(FunctionId kind)
    {
        return this.currentChar == FunctionId.Integer
            || this.currentChar == FunctionId.Number
            || this.currentChar == FunctionId.Percent
            || this.currentChar == FunctionId.Currency
            || this.currentChar == FunctionId.Fraction
            || this.currentChar == FunctionId.Scientific
            || this.currentChar == FunctionId.Accounting;
    }

    private bool IsBooleanKind(FunctionId kind)
    {
        return this.currentChar == FunctionId.TrueValue
            || this.currentChar == FunctionId.FalseValue;
    }

    private bool IsErrorKind(FunctionId kind)
    {
        return this.currentChar == FunctionId.ErrorNull
            || this.currentChar == FunctionId.ErrorDiv0
            || this.currentChar == FunctionId.ErrorValue
            || this.currentChar == FunctionId.ErrorRef
            || this.currentChar == FunctionId.ErrorName;
    }

    private void WriteCellContent(CellEntry cell)
    {
        ItemList4 runs = cell.TextRun();
        if (runs == null || runs.TotalCount < 1)
        {
            return;
        }

        TabState previous = null;
        int count = runs.TotalCount;
        int repeat = 1;
        for (int i = 0; i < count; i++)
        {
            TabState current = runs.GetAt(i);
            if (this.HasDifferentStyle(previous, current))
            {
                if (i != 0)
                {
                    if (repeat > 1)
                    {
                        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, repeat.ToString());
                    }

                    this.writer.WriteEndElement();
                    repeat = 1;
                }

                if (i + 1 <= count)
                {
                    this.writer.WriteStartElement(RecordTableEnumerator.b("", 0));
                    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, (string)this.attributeValues[this.CellPrefix + cell.IndexOfSelf + i]);
                }
            }
            else
            {
                repeat++;
            }

            previous = current;
        }

        if (repeat > 1)
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, repeat.ToString());
        }

        if (count > 0)
        {
            this.writer.WriteEndElement();
        }
    }

    private bool HasDifferentStyle(TabState previous, TabState current)
    {
        if (previous == null)
        {
            return true;
        }

        Color anchorColor = current.Anchor().Color();
        if (!anchorColor.Equals(previous.Anchor().Color()))
        {
            return true;
        }

        Color fillColor = current.Bounds().GetColor();
        if (!fillColor.Equals(previous.Bounds().GetColor()))
        {
            return true;
        }

        return current.Bounds().GetFillMode() != previous.Bounds().GetFillMode();
    }

    private void WriteItemRecord(SpreadsheetShape shape)
    {
        this.writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        bool hasContent = false;
        if (shape.IsVisible())
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
            if (!shape.IsDrawn())
            {
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
            }

            hasContent = true;
        }
        else if (shape.IsDrawn())
        {
            hasContent = true;
        }

        if (hasContent)
        {
            shape.EnsureShapeData();
            this.writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            this.writer.WriteEndElement();
        }

        this.writer.WriteEndElement();
    }

    private void WriteEmptyRecord(CellFormulaSettings settings)
    {
        if (settings == null)
        {
            return;
        }

        this.writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        this.writer.WriteEndElement();
    }

    private void WriteBoolElement(bool enabled, WorkbookPartHost host)
    {
        string name = enabled ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        this.writer.WriteStartElement(name);
        this.writer.WriteEndElement();
    }

    private void WriteBlankElement(ElementRecord record)
    {
        this.writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        this.writer.WriteEndElement();
    }
}
