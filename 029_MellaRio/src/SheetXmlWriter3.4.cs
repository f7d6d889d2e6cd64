/*
 * Writes two parts of a worksheet's XML through an XmlTextWriter: a sheet-properties element and a
 * group of per-record elements. WriteSheetProperties gathers optional values from aizg and
 * context, and returns without writing anything when every one is at its default.
 * WriteRecordsInBatches keeps only records whose atuh collection is non-empty and first counts how
 * many elements the batching will produce, because that total is written as an attribute before
 * any child. It then hands each slice of at most 100 entries to WriteNode, which writes one
 * element per slice with its attributes and up to two value children.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlWriter3
{
    private void WriteSheetProperties(XmlTextWriter A_0)
    {
        bool hasAlternate;
        string codeName, customHeightAttr, outlineAttr;
        string sheetValue = null;
        // sheetValue is only taken when context.ahhf() holds and aizg.areh() is non-null;
        // otherwise it stays null and counts as default in the early-return test below.
        if (context.ahhf() && aizg.areh() != null)
        {
            sheetValue = aizg.argt();
        }
        hasAlternate = false;
        // The child element further down is needed when either of the two argg() flags is false.
        if (!aizg.argg().aolc || !aizg.argg().aolb)
        {
            hasAlternate = true;
        }
        codeName = null;
        if (aizg.arcr != null)
        {
            codeName = aizg.arcr.xyj;
        }
        customHeightAttr = null;
        if (aizg.arfp())
        {
            customHeightAttr = "";
        }
        outlineAttr = null;
        if (aizg.arfq())
        {
            outlineAttr = "";
        }
        // Every value gathered above must be at its default for this return; a single non-default
        // value causes the whole element to be written.
        if (aizg.arfk().nfr() && sheetValue == null && aizg.ardd.amze() && !hasAlternate
            && codeName == null && customHeightAttr == null && outlineAttr == null)
        {
            return;
        }
        // Attributes are written before any child element, because an XmlTextWriter cannot add
        // attributes once child content has started.
        A_0.WriteStartElement("sheetPr");
        if (codeName != null)
        {
            A_0.WriteAttributeString("", codeName);
        }
        if (sheetValue != null)
        {
            A_0.WriteAttributeString("", sheetValue);
        }
        if (customHeightAttr != null)
        {
            A_0.WriteAttributeString("", customHeightAttr);
        }
        if (outlineAttr != null)
        {
            A_0.WriteAttributeString("", outlineAttr);
        }
        if (!aizg.ardd.amze())
        {
            ElementWriter.ayyh(A_0, aizg.ardd, "");
        }
        if (hasAlternate)
        {
            A_0.WriteStartElement("");
            // Each false flag writes its own attribute, so one or both attributes appear.
            if (!aizg.argg().aolb)
            {
                A_0.WriteAttributeString("", "");
            }
            if (!aizg.argg().aolc)
            {
                A_0.WriteAttributeString("", "");
            }
            A_0.WriteEndElement();
        }
        if (!aizg.arfk().nfr())
        {
            A_0.WriteStartElement("");
            A_0.WriteAttributeString("", "");
            A_0.WriteEndElement();
        }
        A_0.WriteEndElement();
    }

    private void WriteRecordsInBatches(XmlTextWriter A_0)
    {
        // Only records with at least one atuh entry are kept, so an empty record produces no
        // element and does not add to the total.
        List<CellDataSource> foundedRecords = new List<CellDataSource>(aizg.argd().Count);
        foreach (CellDataSource record in aizg.argd())
        {
            if (record.atuh().Count > 0)
                foundedRecords.Add(record);
        }
        int count = foundedRecords.Count;
        if (count == 0)
            return;
        // block caps the number of atuh entries written into one element.
        int block = 100;
        A_0.WriteStartElement("");
        int total = 0;
        for (int i = 0; i < count; i++)
        {
            CellDataSource record = foundedRecords[i];
            // The count must match the slices the second loop writes. For 250 entries, (250 - 1) /
            // 100 = 2 plus 1 gives 3, matching [0,100), [100,200) and [200,250). For exactly 100
            // entries the branch is skipped and the count is 1.
            if (record.atuh().Count > block)
                total += (record.atuh().Count - 1) / block;
            total++;
        }
        A_0.WriteAttributeString("", ValueConverter4.adtj(total));
        for (int i = 0; i < count; i++)
        {
            CellDataSource record = foundedRecords[i];
            if (record.atuh().Count <= block)
            {
                WriteNode(record, 0, record.atuh().Count, A_0);
            }
            else
            {
                // For an exact multiple such as 200, pageCount is 2 and the final call gets the
                // empty range [200,200). The A_1 >= A_2 guard in WriteNode drops that range,
                // keeping the output in line with the counted total of (199 / 100) + 1 = 2.
                int pageCount = record.atuh().Count / block;
                for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
                {
                    WriteNode(record, pageIndex * block, (pageIndex + 1) * block, A_0);
                }
                WriteNode(record, pageCount * block, record.atuh().Count, A_0);
            }
        }
        A_0.WriteEndElement();
    }

    private void WriteNode(CellDataSource A_0, int A_1, int A_2, XmlTextWriter A_3)
    {
        string value, calcValue, secondValue;
        string r;
        DateTime dt;
        // An empty or inverted range writes nothing, not even the start element.
        if (A_1 >= A_2)
            return;
        A_3.WriteStartElement("");
        // Stop writes no attribute; Warning and Information each write their own attribute.
        if (A_0.attt() != BorderKind.Stop)
        {
            if (A_0.attt() == BorderKind.Warning)
                A_3.WriteAttributeString("", "");
            else if (A_0.attt() == BorderKind.Information)
                A_3.WriteAttributeString("", "");
        }
        if (A_0.attu() != CellCategory.None)
            A_3.WriteAttributeString("", ValueConverter4.adru(A_0.attu()));
        // Between and Unspecified write no attribute here. NotBetween does write one, and both
        // Between and NotBetween get the second value child further down.
        if (A_0.atts() != ValueKind8.Between && A_0.atts() != ValueKind8.Unspecified)
        {
            value = ValueConverter4.adru(A_0.atts());
            A_3.WriteAttributeString("", value);
        }
        if (A_0.atue())
            A_3.WriteAttributeString("", "");
        if (A_0.attu() == CellCategory.List && !A_0.atuc())
            A_3.WriteAttributeString("", "");
        if (A_0.atub())
            A_3.WriteAttributeString("", "");
        if (A_0.atud())
            A_3.WriteAttributeString("", "");
        // Each string attribute is written only when it is non-null and non-empty.
        if (A_0.attx() != null && A_0.attx().Length > 0)
            A_3.WriteAttributeString("", A_0.attx());
        if (A_0.attv() != null && A_0.attv().Length > 0)
            A_3.WriteAttributeString("", A_0.attv());
        if (A_0.atua() != null && A_0.atua().Length > 0)
            A_3.WriteAttributeString("", A_0.atua());
        if (A_0.attz() != null && A_0.attz().Length > 0)
            A_3.WriteAttributeString("", A_0.attz());
        if (A_0.atuk() != 0)
            A_3.WriteAttributeString("", ValueConverter4.adru(A_0.atuk()));
        // Converts only the entries in [A_1, A_2) of atuh, so each batch element carries its own
        // slice.
        r = ValueConverter4.adru(A_0.atuh(), A_1, A_2);
        A_3.WriteAttributeString("", r);

        // The length check guarantees that calcValue[0] below is in range.
        if (A_0.atug() != null && A_0.atug().Length > 0)
        {
            calcValue = A_0.atug();
            // For list records, a leading '=' is stripped so the rest is written as an expression,
            // and a value starting with a double quote is left unchanged.
            if (A_0.attu() == CellCategory.List)
            {
                if (calcValue[0] == '=')
                    calcValue = calcValue.Substring(1);
                else if (calcValue[0] != '"')
                    calcValue = "" + calcValue + "";
            }
            else if (A_0.attu() == CellCategory.Date || A_0.attu() == CellCategory.Time)
            {
                if (calcValue[0] == '=')
                    calcValue = calcValue.Substring(1);
                // Values accepted by NameValidator.adjx are kept as text. Other values are parsed
                // with DateTime.Parse, which uses the current culture.
                if (!NameValidator.adjx(calcValue))
                {
                    try
                    {
                        dt = DateTime.Parse(calcValue);
                        if (A_0.attu() != CellCategory.Time)
                        {
                            calcValue = ValueConverter4.adru(DateConverter.anfe(dt, context.ahgo().abzi()));
                        }
                        else
                        {
                            // A time is written as a fraction of a day, so 18:00 becomes 0.75.
                            TimeSpan spanTime = dt.TimeOfDay;
                            calcValue = ValueConverter4.adru(spanTime.TotalDays);
                        }
                    }
                    catch
                    {
                        calcValue = ValueConverter4.adtq(calcValue);
                    }
                }
            }
            else
            {
                calcValue = ValueConverter4.adtq(calcValue);
            }
            A_3.WriteStartElement("");
            A_3.WriteString(ValueConverter4.adrw(calcValue));
            A_3.WriteEndElement();
        }

        // The second value applies only to the two range operators, and is skipped when atui is
        // null or empty.
        if (A_0.atts() == ValueKind8.Between || A_0.atts() == ValueKind8.NotBetween)
        {
            if (A_0.atui() != null && A_0.atui().Length > 0)
            {
                A_3.WriteStartElement("");
                // Unlike the first value, the second value goes through adtq before the adjx test
                // and the date parse, and goes through it again if parsing fails.
                secondValue = ValueConverter4.adtq(A_0.atui());
                if ((A_0.attu() == CellCategory.Date || A_0.attu() == CellCategory.Time)
                    && !NameValidator.adjx(secondValue))
                {
                    try
                    {
                        dt = DateTime.Parse(secondValue);
                        if (A_0.attu() != CellCategory.Time)
                        {
                            secondValue = ValueConverter4.adru(DateConverter.anfe(dt, context.ahgo().abzi()));
                        }
                        else
                        {
                            TimeSpan spanTime = dt.TimeOfDay;
                            secondValue = ValueConverter4.adru(spanTime.TotalDays);
                        }
                    }
                    catch
                    {
                        secondValue = ValueConverter4.adtq(secondValue);
                    }
                }
                A_3.WriteString(ValueConverter4.adrw(secondValue));
                A_3.WriteEndElement();
            }
        }
        A_3.WriteEndElement();
    }
}
