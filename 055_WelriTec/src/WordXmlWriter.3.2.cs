/*
 * Writes a TableStyleSlice element that records which conditional formats of a row's table style
 * apply to that row. It finds the table's style by name, keeps the header, last-row and
 * row-banding formats whose table flag is on and whose position test the row passes, and joins
 * their labels into one key. Nothing is written when the style is missing, has no conditional
 * formats, or no label matched.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordXmlWriter : IDisposable
{
    private void WriteConditionalRowFormatting(TableRow row)
    {
        IStyle style = document.Styles.FindByName(row.OwnerTable.TableStyleName, StyleType.TableStyle);
        if (style == null)
        {
            return;
        }
        // A style with an empty conditional format set writes nothing, so later code can assume at
        // least one key.
        if ((style as ConditionalStyle).GetConditionalFormats().Count <= 0)
        {
            return;
        }

        // Index 0 is treated as the header row, so the tests below expect zero-based positions.
        int num = row.GetRowIndex();
        Table table = row.OwnerTable;
        // Each string holds one label or stays empty, so the joined key lists only the formats
        // that matched.
        string format = "";
        string str2 = "";
        string str3 = "";
        string str4 = "";
        string str5 = "";
        string str6 = "";
        string str7 = "";
        string str8 = "";
        string str9 = "";
        string str10 = "";
        string str11 = "";
        string str12 = "";

        foreach (ConditionalFormattingCode className in (style as ConditionalStyle).GetConditionalFormats().Keys)
        {
            switch (className)
            {
                case ConditionalFormattingCode.FirstRow:
                    {
                        if (num == 0 && table.ApplyStyleForHeaderRow)
                        {
                            format = "First";
                        }
                        break;
                    }
                case ConditionalFormattingCode.LastRow:
                    {
                        // The num != 0 test keeps a one-row table from being both first and last,
                        // so its only row gets just "First".
                        if (num != 0 && num == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
                        {
                            str2 = "Last";
                        }
                        break;
                    }
                case ConditionalFormattingCode.OddRowBanding:
                    {
                        // In a four-row table (0 to 3), row 1 gets "Odd" and row 2 gets "Even",
                        // while row 3 is the last row and row 0 the first, so neither is banded.
                        if (num != table.Rows.Count - 1 && num % 2 == 1 && table.ApplyStyleForBandedRows)
                        {
                            str7 = "Odd";
                        }
                        break;
                    }
                case ConditionalFormattingCode.EvenRowBanding:
                    {
                        if (num != 0 && num != table.Rows.Count - 1 && num % 2 == 0 && table.ApplyStyleForBandedRows)
                        {
                            str8 = "Even";
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        // A header row yields "First" and row 1 of a banded table yields "Odd".
        string str13 = format + str2 + str3 + str4 + str5 + str6 + str7 + str8 + str10 + str9 + str12 + str11;
        if (str13 == "")
        {
            return;
        }

        xmlWriter.WriteStartElement("TableStyleSlice", document.ErSI);
        // The joined key is written as the element's id.
        xmlWriter.WriteAttributeString("r", "id", document.ErS芛.Key, str13);
        xmlWriter.WriteAttributeString("w", "type", document.ErSI, format);
        xmlWriter.WriteAttributeString("w", "band1vert", document.ErSI, str2);
        xmlWriter.WriteAttributeString("w", "band2vert", document.ErSI, str3);
        xmlWriter.WriteAttributeString("w", "band1horz", document.ErSI, str4);
        xmlWriter.WriteAttributeString("w", "band2horz", document.ErSI, str5);
        xmlWriter.WriteAttributeString("w", "lastCol", document.ErSI, str6);
        xmlWriter.WriteAttributeString("w", "firstCol", document.ErSI, str7);
        xmlWriter.WriteAttributeString("w", "lastRow", document.ErSI, str8);
        xmlWriter.WriteAttributeString("w", "firstRow", document.ErSI, str9);
        xmlWriter.WriteAttributeString("w", "neCell", document.ErSI, str10);
        xmlWriter.WriteAttributeString("w", "nwCell", document.ErSI, str11);
        xmlWriter.WriteAttributeString("w", "seCell", document.ErSI, str12);
        xmlWriter.WriteEndElement();
    }
}
