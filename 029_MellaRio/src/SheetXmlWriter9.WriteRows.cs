/*
 * Serializes every item from afen.Rows2() that has at least one range into one XML element,
 * splitting items with more than 100 ranges into chunks of at most 100. WriteRows filters the
 * items, counts the chunks first so the count attribute can be written before any child content,
 * then calls WriteCell once per chunk. WriteCell writes one child element for a half-open slice
 * [start, end) of an item's ranges. It adds attributes from the item's flags and strings, then an
 * optional text child and an optional formula child. Date and time values in both children are
 * turned into numeric serial values when they parse.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter9
{
    private void WriteRows(XmlTextWriter writer)
    {

        int count, total, i;
        SharedFormula stringItem1;
        int j;
        SharedFormula stringItem2;
        int k, x;
        // Capacity is the full item count, so adding the filtered items never has to grow the
        // list.
        ArrayList idList = new ArrayList(afen.Rows2().Count);

        foreach (SharedFormula list in afen.Rows2())
        {

            // Items with no ranges are dropped, so if none remain the switch writes nothing at
            // all, not even the outer element.
            if (list.Ranges.Count > 0)
            {

                idList.Add(list);
            }


        }

        count = idList.Count;
        switch (count)
        {
            case 0:

                break;


            default:


                // The largest number of ranges written into one child element.
                total = 100;

                writer.WriteStartElement(RecordTableEnumerator.b("",16));
                i = 0;


                // Counting happens in a separate pass because XmlTextWriter rejects attributes
                // once child content has been written. For example, 250 ranges gives 250 / 100 = 2
                // plus 1, so 3 chunks.
                for (j = 0; j < idList.Count; j++)
                {


                    stringItem2 = (SharedFormula)idList[j];

                    if (stringItem2.Ranges.Count > total)
                    {
                        i += stringItem2.Ranges.Count / total;
                    }
                    i++;

                }

                writer.WriteAttributeString(RecordTableEnumerator.b("",16), EnumTextConverter2.ToInvariantString(i));


                for (j = 0; j < idList.Count; j++)
                {


                    stringItem1 = (SharedFormula)idList[j];


                    // Exactly 100 ranges still fits in one chunk, because only counts above the
                    // limit are split.
                    if (stringItem1.Ranges.Count <= total)
                    {


                        WriteCell(stringItem1, 0, stringItem1.Ranges.Count, writer);

                    }
                    else
                    {

                        // With 250 ranges, k is 2, giving slices [0,100) and [100,200), and the
                        // remainder call then writes [200,250).
                        k = stringItem1.Ranges.Count / total;

                        for (x = 0; x < k; x++)
                        {


                            WriteCell(stringItem1, x * total, (x + 1) * total, writer);
                        }
                        // When the count is an exact multiple of 100, this call gets start equal
                        // to end, and WriteCell returns without writing.
                        WriteCell(stringItem1, k * total, stringItem1.Ranges.Count, writer);

                    }

                }

                writer.WriteEndElement();

                break;
                
        }
        return;


    }



    private void WriteCell(SharedFormula item, int start, int end, XmlTextWriter writer)
    {

        string str;
        string text1;
        string text2;


        // An empty slice writes nothing, which keeps an element from being opened for a
        // zero-length remainder.
        if (start >= end)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("",14));

        switch (item.ResultMode)
        {
            case AccessMode.Read:

                writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));

                break;


            case AccessMode.Write:

                writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));

                break;
        }


        // General is the default value kind, so the attribute is written only for other kinds.
        if (item.ValueKind != HorizontalAlign.General)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",14), EnumTextConverter2.ToTypeName(item.ValueKind));
        }


        // None and Static modes write no mode attribute.
        if (item.Mode != PhaseKind.None && item.Mode != PhaseKind.Static)
        {
            text1 = EnumTextConverter2.ToValueKindLabel(item.Mode);

            writer.WriteAttributeString(RecordTableEnumerator.b("",14), text1);
        }


        if (item.IsShared)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));
        }


        if (item.ValueKind == HorizontalAlign.Text && !item.NeedsRecalculation)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));
        }


        if (item.IsEnabled)
        {

            writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));

        }

        if (item.IsReadOnly)
        {


            writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));
        }


        // A null or empty string produces no attribute, and the same holds for the three string
        // checks that follow.
        if (item.Alias != null && item.Alias.Length > 0)
        {

            writer.WriteAttributeString(RecordTableEnumerator.b("",14), item.Alias);


        }


        if (item.Label != null && item.Label.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",14), item.Label);
        }


        if (item.Note != null && item.Note.Length > 0)
        {

            writer.WriteAttributeString(RecordTableEnumerator.b("",14), item.Note);
        }


        if (item.Description != null && item.Description.Length > 0)
        {

            writer.WriteAttributeString(RecordTableEnumerator.b("",14), item.Description);
        }


        if (item.Style != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",14), EnumTextConverter2.StyleToName(item.Style));
        }


        // Only the ranges from start up to end go into this element, so each chunk lists its own
        // part of the item's ranges.
        writer.WriteAttributeString(RecordTableEnumerator.b("",14), EnumTextConverter2.JoinRangeWithSeparator(item.Ranges, start, end));


        if (item.Text != null && item.Text.Length > 0)
        {

            str = item.Text;

            // Text values are indexed at 0 only after the length check above, so str[0] cannot be
            // out of range. A leading '=' is dropped, and a value that does not start with '"' is
            // wrapped.
            if (item.ValueKind == HorizontalAlign.Text)
            {
                if (str[0] == '=')
                {
                    str = str.Substring(1);
                }
                else if (str[0] != '"')
                {
                    str = RecordTableEnumerator.b("",14)+str+ RecordTableEnumerator.b("",14);
                }
            }
            else if (item.ValueKind == HorizontalAlign.Date || item.ValueKind == HorizontalAlign.Time)
            {
                if (str[0] == '=')
                {
                    str = str.Substring(1);
                }

                // Values that are already numeric are kept. Other values are parsed with the
                // current culture's DateTime.Parse.
                if (!SpreadsheetUtilities.IsNumericLiteral(str))
                {
                    try
                    {

                        DateTime time = DateTime.Parse(str);


                        if (item.ValueKind == HorizontalAlign.Time)
                        {

                            // A time keeps only its fraction of a day, so 18:00 becomes TotalDays
                            // 0.75.
                            TimeSpan timeSpan = time.TimeOfDay;
                            str = EnumTextConverter2.ToInvariantString(timeSpan.TotalDays);
                        }

                        else
                        {

                            // The serial date depends on the document's 1904 date system flag.
                            str = EnumTextConverter2.ToInvariantString(FormatDetector.ToSerialDate(time, afem.Document().IsDate1904()));
                        }

                    }
                    catch
                    {
                        // If the text fails to parse as a date, it is normalized and written as a
                        // formula instead.
                        str = CellTokenMapper.NormalizeFormula(str);
                    }
                }
            }
            else
            {
                str = CellTokenMapper.NormalizeFormula(str);
            }

            writer.WriteStartElement(RecordTableEnumerator.b("",14));
            // The converted value is passed through EncodeName before it is written as element
            // text.
            writer.WriteString(CellTokenMapper.EncodeName(str));
            writer.WriteEndElement();
        }


        // A formula child is written only in None or Calculated mode and only for a non-empty
        // formula.
        if ((item.Mode == PhaseKind.None || item.Mode == PhaseKind.Calculated) && item.Formula != null && item.Formula.Length > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",14));

            // The formula is normalized before the date check, so the parse sees the normalized
            // text.
            text2 = CellTokenMapper.NormalizeFormula(item.Formula);

            if (item.ValueKind == HorizontalAlign.Date || item.ValueKind == HorizontalAlign.Time)
            {
                if (!SpreadsheetUtilities.IsNumericLiteral(text2))
                {
                    try
                    {
                        DateTime time = DateTime.Parse(text2);


                        if (item.ValueKind == HorizontalAlign.Time)

                        {
                            TimeSpan timeSpan = time.TimeOfDay;
                            text2 = EnumTextConverter2.ToInvariantString(timeSpan.TotalDays);

                        }

                        else
                        {
                            text2 = EnumTextConverter2.ToInvariantString(FormatDetector.ToSerialDate(time, afem.Document().IsDate1904()));
                        }
                    }
                    catch
                    {

                        text2 = CellTokenMapper.NormalizeFormula(text2);

                    }
                }
            }

            writer.WriteString(CellTokenMapper.EncodeName(text2));
            writer.WriteEndElement();
        }



        // This closes the element opened at the start of WriteCell, after all of its attributes
        // and its text and formula children.
        writer.WriteEndElement();



    }
}
