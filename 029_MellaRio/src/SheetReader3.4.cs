using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
    #region Method
#if AUTOFILTER_B
    // Out: B twin of WorksheetReader6.ReadFilterColumn's filter-column reader over CellRangeStyle (called from ReadGroup, SheetReader3.3.cs:287); its column class is A's StyleEntry2.
    private static void ReadElement(XmlTextReader reader, CellRangeStyle style)
    {
        int key = 10;
        int columnIndex = 0;
        string columnText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
        if (columnText != null)
        {
            columnIndex = CellTokenMapper.ParseInt32(columnText);
        }

        string buttonText = reader.GetAttribute(RecordTableEnumerator.b("", key));
        bool hiddenButton = false;
        if (buttonText != null)
        {
            hiddenButton = buttonText == RecordTableEnumerator.b("", key);
        }

        buttonText = reader.GetAttribute(RecordTableEnumerator.b("", key));
        bool showButton = true;
        if (buttonText != null)
        {
            showButton = buttonText == RecordTableEnumerator.b("", key);
        }

        SheetCellState state = null;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }

            if (FunctionTable.aywy == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(RecordTableEnumerator.b("", key), 0);
                table.Add(RecordTableEnumerator.b("", key), 1);
                table.Add(RecordTableEnumerator.b("", key), 2);
                table.Add(RecordTableEnumerator.b("", key), 3);
                table.Add(RecordTableEnumerator.b("", key), 4);
                table.Add(RecordTableEnumerator.b("", key), 5);
                FunctionTable.aywy = table;
            }

            int elementKind;
            if (!FunctionTable.aywy.TryGetValue(name, out elementKind))
            {
                reader.Skip();
                continue;
            }

            switch (elementKind)
            {
                case 0:
                    {
                        state = new SheetCellState(style.FormatList(), columnIndex, hiddenButton, showButton);
                        state.Kind = CellChangeKind.SpanInfo;
                        string topText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string percentText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string countText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string valueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        bool top = topText != RecordTableEnumerator.b("", key);
                        bool percent = percentText == RecordTableEnumerator.b("", key);
                        int count = 10;
                        if (countText != null)
                        {
                            count = CellTokenMapper.ParseInt32(countText);
                        }
                        CellSpanInfo span = new CellSpanInfo(top, percent, count);
                        state.Content(span);
                        try
                        {
                            span.frw((object)CellTokenMapper.ParseDouble(valueText));
                        }
                        catch
                        {
                        }
                        reader.Skip();
                        break;
                    }
                case 1:
                    {
                        state = new SheetCellState(style.FormatList(), columnIndex, hiddenButton, showButton);
                        state.Kind = CellChangeKind.FilterList;
                        FilterCollection2 filters = new FilterCollection2();
                        state.Content(filters);
                        ReadElement(reader, filters);
                        break;
                    }
                case 2:
                    {
                        state = new SheetCellState(style.FormatList(), columnIndex, hiddenButton, showButton);
                        state.Kind = CellChangeKind.ElementList;
                        ElementCollection3 elements = new ElementCollection3();
                        state.Content(elements);
                        ReadElement(reader, elements);
                        break;
                    }
                case 3:
                    {
                        string typeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string startText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string endText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        state = new SheetCellState(style.FormatList(), columnIndex, hiddenButton, showButton);
                        state.Kind = CellChangeKind.DateRange;
                        DateRangeFilter range = new DateRangeFilter();
                        state.Content(range);
                        range.Kind = CellTokenMapper.akqo(typeText);
                        if (startText != null && SpreadsheetUtilities.IsNumericLiteral(startText))
                        {
                            range.Start = CellTokenMapper.ParseDouble(startText);
                        }
                        if (endText != null && SpreadsheetUtilities.IsNumericLiteral(endText))
                        {
                            range.End = CellTokenMapper.ParseDouble(endText);
                        }
                        reader.Skip();
                        break;
                    }
                case 4:
                    {
                        string useDefaultText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string rowIndexText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        state = new SheetCellState(style.FormatList(), columnIndex, hiddenButton, showButton);
                        state.Kind = CellChangeKind.BorderMatch;
                        CellBorderMatcher matcher = new CellBorderMatcher(state);
                        state.Content(matcher);
                        bool useDefault = true;
                        if (useDefaultText != null)
                        {
                            useDefault = useDefaultText == RecordTableEnumerator.b("", key);
                        }
                        matcher.SetUseDefault(useDefault);
                        matcher.SetRowIndex(CellTokenMapper.ParseInt32(rowIndexText));
                        reader.Skip();
                        break;
                    }
                case 5:
                    {
                        string indexText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        string setText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        state = new SheetCellState(style.FormatList(), columnIndex, hiddenButton, showButton);
                        state.Kind = CellChangeKind.ChartInfo;
                        ChartInfo chartInfo = new ChartInfo(state);
                        state.Content(chartInfo);
                        if (setText != null)
                        {
                            chartInfo.yuh(CellTokenMapper.akps(setText));
                        }
                        if (indexText != null)
                        {
                            chartInfo.yuh(CellTokenMapper.ParseInt32(indexText));
                        }
                        reader.Skip();
                        break;
                    }
                default:
                    reader.Skip();
                    break;
            }
        }

        reader.ReadEndElement();
        if (state != null)
        {
            style.FormatList.aolm(state);
        }
    }
#endif

    private static void ReadElement(XmlTextReader reader, ElementCollection3 collection)
    {
        int key = 14;
        string flagText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
        if (flagText == RecordTableEnumerator.b("", key))
        {
            collection.IsActive(true);
        }
        collection.label = reader.GetAttribute(RecordTableEnumerator.b("", key));

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                collection.AddName(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                Element2 element = new Element2();
                collection.AddElement(element);
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attributeName = reader.LocalName;
                        if (attributeName == null)
                        {
                            continue;
                        }

                        if (FunctionTable.aywz == null)
                        {
                            Dictionary<string, int> table = new Dictionary<string, int>(7);
                            table.Add(RecordTableEnumerator.b("", key), 0);
                            table.Add(RecordTableEnumerator.b("", key), 1);
                            table.Add(RecordTableEnumerator.b("", key), 2);
                            table.Add(RecordTableEnumerator.b("", key), 3);
                            table.Add(RecordTableEnumerator.b("", key), 4);
                            table.Add(RecordTableEnumerator.b("", key), 5);
                            table.Add(RecordTableEnumerator.b("", key), 6);
                            FunctionTable.aywz = table;
                        }

                        int attributeKind;
                        if (!FunctionTable.aywz.TryGetValue(attributeName, out attributeKind))
                        {
                            continue;
                        }

                        switch (attributeKind)
                        {
                            case 0:
                                element.vnq(CellTokenMapper.akqp(reader.Value));
                                break;
                            case 1:
                                element.vnu(CellTokenMapper.ParseInt32(reader.Value));
                                break;
                            case 2:
                                element.vnv(CellTokenMapper.ParseInt32(reader.Value));
                                break;
                            case 3:
                                element.vnw(CellTokenMapper.ParseInt32(reader.Value));
                                break;
                            case 4:
                                element.vnq(CellTokenMapper.ParseInt32(reader.Value));
                                break;
                            case 5:
                                element.vns(CellTokenMapper.ParseInt32(reader.Value));
                                break;
                            case 6:
                                element.vnx(CellTokenMapper.ParseInt32(reader.Value));
                                break;
                        }
                    }
                    reader.MoveToElement();
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private static void ReadElement(XmlTextReader reader, FilterCollection2 filters)
    {
        int key = 15;
        string flagText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
        filters.SetReadOnly(flagText == RecordTableEnumerator.b("", key));

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string typeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                string valueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                ArrayItem item = new ArrayItem();
                filters.Add(item);
                item.imf(CellTokenMapper.akqr(typeText));
                if (SpreadsheetUtilities.IsNumericLiteral(valueText))
                {
                    item.imf((object)CellTokenMapper.ParseDouble(valueText));
                }
                else
                {
                    item.imf((object)valueText);
                }
            }
            reader.Skip();
        }

        reader.ReadEndElement();
    }

    private void ReadRangeAddress(XmlTextReader reader)
    {
        int key = 2;
        Context.gjx = reader.GetAttribute(RecordTableEnumerator.b("", key), LegacyNamespaceUri);
        reader.Skip();
        if (Context.gjx == null)
        {
            throw new RecordException(ErrorCode.MissingAttribute, RecordTableEnumerator.b("", key));
        }
        string address = Context.gkf(Context.gjx);
        workbook2.jrn.avpr = RecordTableEnumerator.b("", key) + address.Substring(2);
    }

    private void ReadIdentifier(XmlTextReader reader)
    {
        int key = 1;
        Context.gjw = reader.GetAttribute(RecordTableEnumerator.b("", key), LegacyNamespaceUri);
        reader.Skip();
        if (Context.gjw == null)
        {
            throw new RecordException(ErrorCode.MissingAttribute, RecordTableEnumerator.b("", key));
        }
    }
    #endregion
}
