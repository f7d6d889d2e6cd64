/*
 * Reads table cell and row formatting from a Word XML stream into TableCell and TableRow objects,
 * and derives cell widths from a table's grid of column boundaries. Each cell-width method writes
 * to the cell's live CellFormat, or to the attribute set of that format's revision when
 * IsInHyperlink is set. The row readers make the same choice, keyed on IsInField. ReadRowFormat
 * walks the child elements of a row-properties element, dispatches each by name, and calls
 * ReadRowHeight for heights. For a nested revision element it raises IsInField and calls itself
 * again, so the nested properties land on the revision format.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Sets the unit and width of a cell from an attribute of the current element. A null attribute
    /// leaves the format unchanged. One value only switches on auto-resize and sets no width.
    /// </summary>
    private void ReadCellWidth(XmlReader A_0, TableCell A_1)
    {
        CellFormat local_0;
        if (!this.IsInHyperlink)
        {
            local_0 = A_1.CellFormat;
        }
        else
        {
            // The revision's attribute object is cast to CellFormat, so any other type throws
            // InvalidCastException.
            local_0 = (CellFormat)A_1.CellFormat.FormatRevision.Attributes();
        }
        string local_6 = A_0.GetAttribute("w", attributeNames["w"]);
        switch (local_6)
        {
            case null:
                break;
            case "w:type=":
                local_0.IsAutoResized = true;
                break;
            case "type":
                {
                    string local_1 = A_0.GetAttribute("w", attributeNames["w"]);
                    Regex local_3 = new Regex("w:w=");
                    // Text that does not match is taken as an integer in fiftieths, so "2500"
                    // becomes 50. Text that matches has the pattern removed and the rest used as
                    // the percentage directly.
                    if (!local_3.IsMatch(local_1))
                    {
                        // int.Parse throws FormatException on non-integer text, and nothing here
                        // catches it.
                        float local_4 = int.Parse(local_1, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
                        local_0.WidthUnit = WidthUnit2.Percentage;
                        local_0.CellWidth = local_4;
                    }
                    else
                    {
                        float local_5 = float.Parse(local_1.Replace("w:w=", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                        local_0.WidthUnit = WidthUnit2.Percentage;
                        local_0.CellWidth = local_5;
                    }
                    break;
                }
            default:
                {
                    // Any other value is read as twips and divided by 20 to get points, so 1440
                    // becomes 72.
                    string local_7 = A_0.GetAttribute("w", attributeNames["w"]);
                    int local_8 = ParseTwips(local_7);
                    float local_9 = local_8 / 20f;
                    local_0.WidthUnit = WidthUnit2.Point;
                    local_0.CellWidth = local_9;
                    break;
                }
        }
    }

    /// <summary>
    /// Derives a cell width from the last grid entry, scaled first by the table's Scaling
    /// percentage and then by the cell's. For example, an entry of 400 with both scalings at 50
    /// gives 400*50/100 = 200, then 200*50/100 = 100. Nothing changes when the cell has no row or
    /// the row has no table.
    /// </summary>
    private void ComputeCellWidth(TableCell A_0)
    {
        if (A_0.OwnerRow != null)
        {
            if (A_0.OwnerRow.OwnerTable != null)
            {
                List<float> local_0 = A_0.OwnerRow.OwnerTable.TableGrid;
                // The grid must hold at least one entry: an empty list makes the index -1 and the
                // lookup throws.
                float local_1 = local_0[local_0.Count - 1];
                local_1 = local_1 * A_0.OwnerRow.OwnerTable.TableFormat.Scaling / 100f;
                if (!this.IsInHyperlink)
                {
                    A_0.CellFormat.CellWidth = local_1 * A_0.Scaling / 100f;
                }
                else
                {
                    ((CellFormat)A_0.CellFormat.FormatRevision.Attributes()).CellWidth = local_1 * A_0.Scaling / 100f;
                }
            }
        }
    }

    /// <summary>
    /// Sets a cell's width, in points, to the width of one grid column. TableGrid holds boundary
    /// positions in twips, so column A_1 spans from entry A_1 to entry A_1+1. For example, with a
    /// grid of [0, 1440, 2880] and A_1 = 1, the width is 1440/20 = 72.
    /// </summary>
    private void SetCellWidthFromColumn(TableCell A_0, int A_1)
    {
        if (A_0.OwnerRow != null)
        {
            if (A_0.OwnerRow.OwnerTable == null)
            {
                return;
            }
            List<float> local_0 = A_0.OwnerRow.OwnerTable.TableGrid;
            float local_4 = 0f;
            // With no grid, the table's Width is split evenly across the row's cells. A zero Width
            // leaves the width at 0, which is still written below.
            if (local_0 == null || local_0.Count == 0)
            {
                float local_1 = A_0.OwnerRow.OwnerTable.Width;
                if (local_1 != 0f)
                {
                    local_4 = local_1 / A_0.OwnerRow.Cells.Count;
                }
            }
            else
            {
                // A_1 must name a column with a closing boundary; otherwise the method returns
                // without changing the cell.
                if ((A_1 + 1) >= local_0.Count)
                {
                    return;
                }
                local_4 = local_0[A_1 + 1] - local_0[A_1];
            }
            if (!this.IsInHyperlink)
            {
                // The /20 applies to both branches, so the fallback table Width is treated as
                // twips too.
                A_0.CellFormat.CellWidth = local_4 / 20f;
            }
            else
            {
                ((CellFormat)A_0.CellFormat.FormatRevision.Attributes()).CellWidth = local_4 / 20f;
            }
        }
    }

    /// <summary>
    /// Sets a cell's width to the combined width of A_2 grid columns starting at column A_1. For
    /// example, with a grid of [0, 1440, 2880, 4320], A_1 = 0 and A_2 = 2 give 2880/20 = 144
    /// points. With no table, an empty grid or an end boundary past the grid, the method returns
    /// without change and uses no fallback.
    /// </summary>
    private void SetSpanCellWidth(TableCell A_0, int A_1, int A_2)
    {
        if (A_0.OwnerRow != null)
        {
            List<float> local_0 = null;
            if (A_0.OwnerRow.OwnerTable != null)
            {
                local_0 = A_0.OwnerRow.OwnerTable.TableGrid;
            }
            float local_1 = 0f;
            if (A_0.OwnerRow.OwnerTable == null)
            {
                return;
            }
            if (local_0 == null || local_0.Count == 0)
            {
                return;
            }
            if ((A_1 + A_2) >= local_0.Count)
            {
                return;
            }
            local_1 = local_0[A_1 + A_2] - local_0[A_1];
            if (!this.IsInHyperlink)
            {
                A_0.CellFormat.CellWidth = local_1 / 20f;
            }
            else
            {
                ((CellFormat)A_0.CellFormat.FormatRevision.Attributes()).CellWidth = local_1 / 20f;
            }
        }
    }

    /// <summary>
    /// Reads a row-properties element into the row's format. The reader must be on an element with
    /// the expected local name; otherwise it throws XmlException, and a null row throws
    /// ArgumentException. An empty element returns with the reader not advanced.
    /// </summary>
    private void ReadRowFormat(XmlReader A_0, TableRow A_1)
    {
        if (A_1 == null)
        {
            throw new ArgumentException("row");
        }
        if (A_0.LocalName != "w:tbc")
        {
            throw new XmlException("Unexpected element");
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string strName = A_0.LocalName;
        bool local_10 = false;
        string local_1;
        string local_2;
        string local_4;
        DateTime local_6;
        DateTime local_7;
        float local_9;
        // Moves past the start tag to the first child. The loop below ends when the reader reaches
        // a node with the same local name, the closing tag, or reaches EOF.
        A_0.Read();
        SkipToElement(A_0);
        WelriTec.Formatting.RowFormat local_0 = A_1.RowFormat;
        // Inside a revision element, properties go to the revision's attribute set instead of the
        // live row format.
        if (IsInField)
        {
            local_0 = (RowFormat)A_1.RowFormat.FormatRevision.Attributes();
        }
        local_0.GridBeforeWidth = local_0.GridBeforeWidth;
        local_0.GridAfterWidth = local_0.GridAfterWidth;
        while (A_0.LocalName != strName && !A_0.EOF)
        {
            // The flag records that the default branch has already handed the node to
            // CopyNodeToStream, so the trailing Read is skipped for that node.
            local_10 = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string local_12 = A_0.LocalName;
            int local_13 = -1;
            if (local_12 != null)
            {
                // The name-to-case table is built on first use and kept in LookupTables for every
                // later call.
                if (LookupTables.RowPropertyMap == null)
                {
                    Dictionary<string, int> dictDocToXPara = new Dictionary<string, int>(12);
                    dictDocToXPara.Add("w", 0);
                    dictDocToXPara.Add("type", 1);
                    dictDocToXPara.Add("w:w=", 2);
                    dictDocToXPara.Add("w:type=", 3);
                    dictDocToXPara.Add("w:space=", 4);
                    dictDocToXPara.Add("val", 5);
                    dictDocToXPara.Add("color", 6);
                    dictDocToXPara.Add("w:const=", 7);
                    dictDocToXPara.Add("wx:t=", 8);
                    dictDocToXPara.Add("wx:shd=", 9);
                    dictDocToXPara.Add("w:val=", 10);
                    dictDocToXPara.Add("wx:bdr=", 11);
                    LookupTables.RowPropertyMap = dictDocToXPara;
                }
                if (!LookupTables.RowPropertyMap.TryGetValue(local_12, out local_13))
                {
                    // TryGetValue sets the out value to 0 on a miss, so this reset keeps unknown
                    // names out of case 0 and sends them to the default branch.
                    local_13 = -1;
                }
            }
            switch (local_13)
            {
                case 0:
                    ReadRowHeight(A_0, A_1);
                    break;
                case 1:
                    local_0.HasCellSpacing = true;
                    local_9 = ReadFloatAttribute(A_0, "w", attributeNames["w"]);
                    // ReadFloatAttribute's float.MaxValue result is treated here as "no value", so
                    // the spacing flag is set but the spacing is left unchanged.
                    if (local_9 != float.MaxValue)
                        local_0.CellSpacingEx = local_9;
                    break;
                case 2:
                    local_0.IsHeader = true;
                    break;
                case 3:
                    local_0.IsDeleteRevision = true;
                    // The author and date attributes are wrapped with the revision kind. The
                    // insert case below follows the same pattern.
                    local_2 = A_0.GetAttribute("wx", attributeNames["wx:t="]);
                    local_7 = ValueConverter2.ParseDateUniversal(A_0.GetAttribute("wx", attributeNames["wx:shd="]));
                    local_0.DeleteRevision = new CloneableWrapper(RevisionKind.Deleted, local_2, local_7);
                    break;
                case 4:
                    local_0.IsInsertRevision = true;
                    local_1 = A_0.GetAttribute("wx", attributeNames["wx:t="]);
                    local_6 = ValueConverter2.ParseDateUniversal(A_0.GetAttribute("wx", attributeNames["wx:shd="]));
                    local_0.InsertRevision = new CloneableWrapper(RevisionKind.Inserted, local_1, local_6);
                    break;
                case 5:
                    local_0.IsBreakAcrossPages = false;
                    break;
                case 6:
                    break;
                case 7:
                    // GetAttributeOrDefault returns null when the element has no attributes, and
                    // Convert.ToInt32 turns a null string into 0.
                    local_0.GridBefore = Convert.ToInt32(GetAttributeOrDefault(A_0, "w", attributeNames["w"]));
                    break;
                case 8:
                    local_0.GridAfter = Convert.ToInt32(GetAttributeOrDefault(A_0, "val", attributeNames["val"]));
                    break;
                case 9:
                    {
                        string local_14 = A_0.GetAttribute("type", attributeNames["type"]);
                        if (local_14 == null)
                            break;
                        if (local_14 == "w:DXA=")
                        {
                            // Both branches set a value and a unit, in different orders. int.Parse
                            // throws if the width attribute is missing or not an integer.
                            local_0.GridBeforeWidth.SetValue((float)int.Parse(A_0.GetAttribute("w", attributeNames["w"])));
                            local_0.GridBeforeWidth.SetUnit(WidthUnit2.Percentage);
                        }
                        else if (local_14 == "padding-left")
                        {
                            local_0.GridBeforeWidth.SetUnit(WidthUnit2.Point);
                            local_0.GridBeforeWidth.SetValue((float)int.Parse(A_0.GetAttribute("w", attributeNames["w"])));
                        }
                        break;
                    }
                case 10:
                    {
                        string local_15 = A_0.GetAttribute("type", attributeNames["type"]);
                        if (local_15 == null)
                            break;
                        if (local_15 == "w:DXA=")
                        {
                            local_0.GridAfterWidth.SetValue((float)int.Parse(A_0.GetAttribute("w", attributeNames["w"])));
                            local_0.GridAfterWidth.SetUnit(WidthUnit2.Percentage);
                        }
                        else if (local_15 == "padding-right")
                        {
                            local_0.GridAfterWidth.SetUnit(WidthUnit2.Point);
                            local_0.GridAfterWidth.SetValue((float)int.Parse(A_0.GetAttribute("w", attributeNames["w"])));
                        }
                        break;
                    }
                case 11:
                    // The flag stays raised for the nested call so every property read there
                    // targets the revision format, and it is cleared once that call returns. After
                    // Read and SkipToElement, the reader must sit on an element with the expected
                    // local name, or the nested call throws XmlException.
                    IsInField = true;
                    local_4 = A_0.GetAttribute("wx", attributeNames["wx:t="]);
                    local_7 = ValueConverter2.ParseDateUniversal(A_0.GetAttribute("wx", attributeNames["wx:shd="]));
                    A_0.Read();
                    SkipToElement(A_0);
                    // The revision RowFormat is created only once per format, so a second revision
                    // element adds to the existing revision. It shares the live format's owner.
                    if (!local_0.IsChangedFormat)
                    {
                        local_0.IsChangedFormat = true;
                        RowFormat local_11 = new RowFormat(document);
                        local_0.FormatRevision = new FormatRevision2(local_11, local_4, local_7);
                        local_11.SetOwner(local_0.OwnerBase);
                    }
                    ReadRowFormat(A_0, A_1);
                    IsInField = false;
                    break;
                default:
                    // Unrecognised elements with a name are kept as raw XML in XmlProps2010
                    // instead of being dropped.
                    if (A_0.LocalName != string.Empty)
                    {
                        local_0.XmlProps2010.Add(CopyNodeToStream(A_0));
                        local_10 = true;
                    }
                    break;
            }
            if (!local_10)
                A_0.Read();
        }
    }

    /// <summary>
    /// Returns null when the current element has no attributes at all. A null namespace uses the
    /// name-only GetAttribute overload.
    /// </summary>
    private string GetAttributeOrDefault(XmlReader A_0, string A_1, string A_2)
    {
        if (A_0.AttributeCount == 0)
        {
            return null;
        }
        if (A_2 == null)
        {
            return A_0.GetAttribute(A_1);
        }
        return A_0.GetAttribute(A_1, A_2);
    }

    /// <summary>
    /// Sets the row height only when ReadFloatAttribute returns something other than
    /// float.MaxValue.
    /// </summary>
    private void ReadRowHeight(XmlReader A_0, TableRow A_1)
    {
        float local_1 = ReadFloatAttribute(A_0, "w", attributeNames["w"]);
        WelriTec.Formatting.RowFormat local_2 = A_1.RowFormat;
        if (IsInField)
            local_2 = (RowFormat)A_1.RowFormat.FormatRevision.Attributes();
        if (local_1 != float.MaxValue)
        {
            local_2.Height = local_1;
        }
        string local_3 = A_0.GetAttribute("w", attributeNames["w"]);
        if (local_3 != null)
        {
            // Only this value changes the height type, to Exactly; any other value or a missing
            // attribute leaves HeightType as it was.
            if (local_3 == "type")
            {
                local_2.HeightType = TableRowHeightType.Exactly;
            }
        }
    }

    /// <summary>
    /// Copies a non-default table format down to a row, including Scaling and LayoutType, which are
    /// assigned explicitly after CopyPropertiesTo.
    /// </summary>
    private void ApplyTableBorders(TableRow A_0, WelriTec.Table A_1)
    {
        if (!A_1.TableFormat.IsDefault)
        {
            A_1.TableFormat.CopyPropertiesTo(A_0.RowFormat);
            A_0.RowFormat.Scaling = A_1.TableFormat.Scaling;
            A_0.RowFormat.LayoutType = A_1.TableFormat.LayoutType;
            // Only when property 4006 holds a non-empty string, each of the six table borders that
            // has value 2 set with style None is marked HasNoneStyle on the row's matching border.
            // Other border styles are not copied by this block.
            if (!string.IsNullOrEmpty(A_1.TableFormat.GetPropertyValue(4006) as string))
            {
                Borders local_2 = A_1.TableFormat.Borders;
                Borders local_3 = A_0.RowFormat.Borders;
                if (local_2.Bottom.HasValue(2))
                {
                    if (local_2.Bottom.BorderType == BorderStyle.None)
                    {
                        local_3.Bottom.HasNoneStyle = true;
                    }
                }
                if (local_2.Left.HasValue(2))
                {
                    if (local_2.Left.BorderType == BorderStyle.None)
                    {
                        local_3.Left.HasNoneStyle = true;
                    }
                }
                if (local_2.Right.HasValue(2))
                {
                    if (local_2.Right.BorderType == BorderStyle.None)
                    {
                        local_3.Right.HasNoneStyle = true;
                    }
                }
                if (local_2.Top.HasValue(2))
                {
                    if (local_2.Top.BorderType == BorderStyle.None)
                    {
                        local_3.Top.HasNoneStyle = true;
                    }
                }
                if (local_2.Horizontal.HasValue(2))
                {
                    if (local_2.Horizontal.BorderType == BorderStyle.None)
                    {
                        local_3.Horizontal.HasNoneStyle = true;
                    }
                }
                if (local_2.Vertical.HasValue(2))
                {
                    if (local_2.Vertical.BorderType == BorderStyle.None)
                    {
                        local_3.Vertical.HasNoneStyle = true;
                    }
                }
            }
        }
    }

    private void CheckStyleName(XmlTableFormat A_0)
    {
        string.IsNullOrEmpty(A_0.StyleName);
    }
}
