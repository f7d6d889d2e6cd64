internal partial class SheetXmlWriter8
{
    private void WriteSheet(System.Xml.XmlTextWriter a_0)
    {
        // Only ranges with at least one rectangle are collected, so a sheet whose ranges are all
        // empty returns before anything is written.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(this.sheetContext.GetValues().Count);
        System.Collections.IEnumerator enumerator = this.sheetContext.GetValues().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                RangeValue rangeValue = (RangeValue)enumerator.Current;
                if (rangeValue.Rectangles.Count > 0)
                {
                    arrayList.Add(rangeValue);
                }
            }
        }
        finally
        {
            // The enumerator is disposed by hand when it supports IDisposable, as a foreach loop
            // would do, even if a cast inside the loop throws.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        int count = arrayList.Count;
        if (count == 0)
        {
            return;
        }
        // Ranges are split into chunks of at most this many rectangles, each chunk written as its
        // own child element by WriteRowCells.
        int num = 100;
        a_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        int num2 = 0;
        int num3 = 0;
        // The count must equal the number of child elements the next loop writes: a range with
        // more than 100 rectangles adds (n - 1) / 100 extra elements, so 250 rectangles give 2 + 1
        // = 3 and exactly 200 give 1 + 1 = 2.
        while (num3 < count)
        {
            RangeValue rangeValue = (RangeValue)arrayList[num3];
            if (rangeValue.Rectangles.Count > num)
            {
                num2 += (rangeValue.Rectangles.Count - 1) / num;
            }
            num2++;
            num3++;
        }
        // The count attribute is written before any child element because XmlTextWriter accepts
        // attributes only while the start tag is still open.
        a_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString(num2));
        int j = 0;
        while (j < count)
        {
            RangeValue rangeValue = (RangeValue)arrayList[j];
            if (rangeValue.Rectangles.Count > num)
            {
                // For 250 rectangles this writes [0,100) and [100,200) in the loop and [200,250)
                // after it; for exactly 200 the trailing call gets [200,200) and writes nothing,
                // which keeps the element count computed above.
                int num4 = rangeValue.Rectangles.Count / num;
                for (int i = 0; i < num4; i++)
                {
                    this.WriteRowCells(rangeValue, i * num, (i + 1) * num, a_0);
                }
                this.WriteRowCells(rangeValue, num4 * num, rangeValue.Rectangles.Count, a_0);
            }
            else
            {
                this.WriteRowCells(rangeValue, 0, rangeValue.Rectangles.Count, a_0);
            }
            j++;
        }
        a_0.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element for the rectangles of a_0 in the half-open index range [a_1, a_2),
    /// with the range's settings repeated as attributes on every chunk.
    /// </summary>
    private void WriteRowCells(RangeValue a_0, int a_1, int a_2, System.Xml.XmlTextWriter a_3)
    {
        int num = 6;
        // An empty slice writes nothing, so the trailing chunk call in WriteSheet stays harmless
        // when the rectangle count is an exact multiple of 100.
        if (a_1 >= a_2)
        {
            return;
        }
        a_3.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        // A scope attribute is written only for scope 0 and CellScope.Info; CellScope.Warning and
        // any other value leave it out.
        if (a_0.Scope != CellScope.Warning)
        {
            if (a_0.Scope == 0)
            {
                a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
            else if (a_0.Scope == CellScope.Info)
            {
                a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
        }
        if (a_0.Format != 0)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CellTokenMapper.DataTypeToName(a_0.Format));
        }
        // The kind attribute is omitted both for 0 and for Between.
        if (a_0.Kind != 0 && a_0.Kind != MellaRio.ValidationComparisonOperator.Between)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CellTokenMapper.ValueKindToName(a_0.Kind));
        }
        if (a_0.IsReadOnly)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        // This flag is written only for list ranges whose IsCalculated is false.
        if (a_0.Format == DataValidationType.List && !a_0.IsCalculated)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        if (a_0.IsVisible)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        if (a_0.IsHidden)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        // String attributes are skipped when null or empty, so a reader never sees an empty value
        // for them.
        if (a_0.Comment != null && a_0.Comment.Length > 0)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), a_0.Comment);
        }
        if (a_0.Formula != null && a_0.Formula.Length > 0)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), a_0.Formula);
        }
        if (a_0.Tag != null && a_0.Tag.Length > 0)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), a_0.Tag);
        }
        if (a_0.Label != null && a_0.Label.Length > 0)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), a_0.Label);
        }
        if (a_0.Style != 0)
        {
            a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CellTokenMapper.StyleToName(a_0.Style));
        }
        // Every attribute, this rectangle list included, must come before the child elements
        // opened below, because the start tag closes once content is written.
        string value = CellTokenMapper.FormatRectangles(a_0.Rectangles, a_1, a_2);
        a_3.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), value);
        if (a_0.Text != null && a_0.Text.Length > 0)
        {
            string text = a_0.Text;
            // List text loses a leading '=' and is wrapped in the surrounding strings unless it
            // already starts with a double quote; it is not passed to NormalizeFormula.
            if (a_0.Format == DataValidationType.List)
            {
                if (text[0] == '=')
                {
                    text = text.Substring(1);
                }
                else if (text[0] != '"')
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                }
            }
            else if (a_0.Format == DataValidationType.Date || a_0.Format == DataValidationType.Time)
            {
                // For date and time ranges a leading '=' is stripped, and text that
                // TextHelper.IsExpression accepts is written as it stands, without normalizing.
                if (text[0] == '=')
                {
                    text = text.Substring(1);
                }
                if (!TextHelper.IsExpression(text))
                {
                    try
                    {
                        // DateTime.Parse uses the current culture, so the same text can parse
                        // differently on other machines.
                        System.DateTime value2 = System.DateTime.Parse(text);
                        if (a_0.Format != DataValidationType.Time)
                        {
                            // Dates become a serial number whose base follows the workbook's
                            // 1904-date setting.
                            text = CellTokenMapper.ToInvariantString(DateConverter.ToSerialDate(value2, this.context.BookModel().Use1904Dates()));
                        }
                        else
                        {
                            // Times keep only the time of day as a fraction of a day, so 18:00
                            // gives 0.75 and any date part is dropped.
                            System.TimeSpan timeSpan = value2.TimeOfDay;
                            text = CellTokenMapper.ToInvariantString(timeSpan.TotalDays);
                        }
                    }
                    catch
                    {
                        // Text that does not parse as a date or time falls back to being
                        // normalized as a formula.
                        text = CellTokenMapper.NormalizeFormula(text);
                    }
                }
            }
            else
            {
                text = CellTokenMapper.NormalizeFormula(text);
            }
            a_3.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            a_3.WriteString(CellTokenMapper.EncodeName(text));
            a_3.WriteEndElement();
        }
        // The second value element is written only when Kind is 0 or NotBetween and DisplayText is
        // not empty.
        if ((a_0.Kind == 0 || a_0.Kind == MellaRio.ValidationComparisonOperator.NotBetween) && a_0.DisplayText != null && a_0.DisplayText.Length > 0)
        {
            a_3.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            // Unlike the first value, this text is normalized before the expression check and the
            // date or time parsing.
            string text2 = CellTokenMapper.NormalizeFormula(a_0.DisplayText);
            if ((a_0.Format == DataValidationType.Date || a_0.Format == DataValidationType.Time) && !TextHelper.IsExpression(text2))
            {
                try
                {
                    System.DateTime value3 = System.DateTime.Parse(text2);
                    if (a_0.Format != DataValidationType.Time)
                    {
                        text2 = CellTokenMapper.ToInvariantString(DateConverter.ToSerialDate(value3, this.context.BookModel().Use1904Dates()));
                    }
                    else
                    {
                        System.TimeSpan timeSpan2 = value3.TimeOfDay;
                        text2 = CellTokenMapper.ToInvariantString(timeSpan2.TotalDays);
                    }
                }
                catch
                {
                    text2 = CellTokenMapper.NormalizeFormula(text2);
                }
            }
            a_3.WriteString(CellTokenMapper.EncodeName(text2));
            a_3.WriteEndElement();
        }
        // Closes the element opened at the start of this method.
        a_3.WriteEndElement();
    }
}
