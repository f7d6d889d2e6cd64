/*
 * Reads table-cell and table-row formatting from XML into the document model: cell text direction,
 * cell width and row properties. ReadCellWidth either stores an explicit width or hands off to
 * ApplyGridWidth, which works out a width from the owning table's TableGrid. TableGrid holds
 * running column positions, so a column's width is the gap between neighbouring entries, divided
 * by 20 before it is stored. Two fields are shared across calls: inNestedCell sends every width to
 * TrackCellFormat instead of CellFormat, and cellIndex chooses the grid column. The table grid
 * must already be filled when these run, or they return early or fall back to an even split.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Lists;
using WelriTec.Reporting;
using WelriTec.Tables;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

internal partial class DocumentXmlReader : IDisposable 
{
    #region parseCellFormatting
    /// <summary>
    /// Compares the attribute with five recognised values; anything else, including a missing
    /// attribute (null), gives LeftToRight.
    /// </summary>
    private void ReadTextDirection( XmlReader reader, CellFormat format )
    {
        String attributeValue = reader.GetAttribute( ClipboardData.b("缔踔缏踰踻踑踽踽踬踨踳", 9 ), ClipboardData.b("缈踶缏踫跆踽", 9) );
        if( attributeValue == ClipboardData.b("缕踩缏踷踮跀踽踮踴踳踴", 9))
        {
            format.TextDirection = TextDirection.TopToBottom;
        }
        else if( attributeValue == ClipboardData.b("缈踹缈踣踰踻踩踧踼踩踵踯踴", 9))
        {
            format.TextDirection = TextDirection.TopToBottomRotated;
        }
        else if( attributeValue == ClipboardData.b("缇踬缏跀踰踰踧踻歇跈踣踻踴踩", 9))
        {
            format.TextDirection = TextDirection.RightToLeft;
        }
        else if( attributeValue == ClipboardData.b("缏踯缏踫跆踽歇跈踣踻踴踩", 9))
        {
            format.TextDirection = TextDirection.LeftToRightRotated;
        }
        else if( attributeValue == ClipboardData.b("缆踮缏踹踰踻踩踧踼踩踵踯跆踩缑跌踩踣踤跆", 9))
        {
            format.TextDirection = TextDirection.RightToLeftRotated;
        }
        else
        {
            format.TextDirection = TextDirection.LeftToRight;
        }

    }
    #endregion

    #region parse cell width
    /// <summary>
    /// A missing type attribute leaves the cell untouched.
    /// </summary>
    private void ReadCellWidth( XmlReader reader, TableCell cell )
    {
        String widthType = reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 2), ClipboardData.b("縖跆跁踼踩踰踤", 2) );
        if( widthType == null )
        {
            return;
        }

        // This branch takes the width from the table grid column at the shared cellIndex field,
        // not from the element.
        if( widthType == ClipboardData.b("", 2) )
        {
            cell.CellFormat.IsAutoResized = true;
            ApplyGridWidth( cell, cellIndex );
            return;
        }

        if( widthType == ClipboardData.b("", 2) )
        {
            String widthAttr = reader.GetAttribute( ClipboardData.b("縖踹踩踧踯踮跆縙踰踡踴", 2), ClipboardData.b("縖踹踩踧踯踮跆縙踰踡踴", 2) );
            // When the value matches the pattern, a marker substring is stripped and the remainder
            // is read as a percentage; otherwise the plain integer is divided by 50, so 2500 gives
            // 50.
            Regex matcher = new Regex( ClipboardData.b("縒縓", 2) );
            if( matcher.IsMatch( widthAttr ) )
            {
                // InvariantCulture keeps a "." decimal separator working whatever the thread
                // culture is.
                Single fVal = (Single)float.Parse(widthAttr.Replace(ClipboardData.b("縐", 2)
                    , String.Empty)  
                    ,NumberStyles.Float, CultureInfo.InvariantCulture);

                cell.Scaling = fVal;
                cell.WidthType = WelriTec.FtsWidth.Percentage;
                return;
            }
            Single iVal = int.Parse( widthAttr, NumberStyles.Integer , CultureInfo.InvariantCulture);
            cell.Scaling = iVal / 50f;
            cell.WidthType = WelriTec.FtsWidth.Percentage;
            return;
        }

        String wordWidth = reader.GetAttribute( ClipboardData.b("縖踹踩踧踯踮跆縙踰踡踴", 2), ClipboardData.b("縖踹踩踧踯踮跆縙踰踡踴", 2) );
        // Any other type is an integer divided by 20 to give points, so 1440 becomes 72.
        int val = Int32.Parse( wordWidth, NumberStyles.Integer, CultureInfo.InvariantCulture );
        Single pointWidth = val / 20f;

        // Nested cells keep the width in TrackCellFormat, so the live CellFormat is not
        // overwritten.
        if( inNestedCell )
        {
            cell.TrackCellFormat.CellWidth = pointWidth;
        }
        else
        {
            cell.CellFormat.CellWidth = pointWidth;
        }
        cell.WidthType = WelriTec.FtsWidth.Point;

    }
    #endregion

    #region setCellWidth
    /**
     * Set the cell width from the table grid. 
     */
    private void UpdateCellWidth( TableCell cell)
    {
        // Takes the last grid entry as the full table width, scales it by the table's Scaling
        // percent and then by the cell's. For example, 7200 at 100% table and 50% cell gives 7200
        // * 100 / 100 * 50 / 100 = 3600. Unlike the other width setters, this one does not divide
        // by 20.
        List<Single> grid = null;
        float width = 0;

        if( cell.OwnerRow != null )
        {
            if( cell.OwnerRow.OwnerTable != null )
            {
                grid = cell.OwnerRow.OwnerTable.TableGrid as List<Single>;
                width = (Single)grid[ grid.Count - 1 ];

                width = width * cell.OwnerRow.OwnerTable.DocxTableFormat.Format.Scaling / 100f;

                if( inNestedCell )
                {
                    cell.TrackCellFormat.CellWidth = width * cell.Scaling / 100;
                }
                else
                {
                    cell.CellFormat.CellWidth = width * cell.Scaling / 100;

                }

            }
        }
    }

    /// <summary> 
    /// Sets the cell width into the cell format object.
    /// </summary> 
    private void ApplyGridWidth( TableCell cell, int columnIndex)
    {
        // Nothing is changed when the cell has no row or the row has no table.
        List<Single> grid = null;
        float width = 0;

        if( cell.OwnerRow != null )
        {
            if( cell.OwnerRow.OwnerTable != null )
            {
                grid = cell.OwnerRow.OwnerTable.TableGrid as List<Single>;
                if( grid != null && grid.Count > 0 )
                {
                    // Column width is the gap between this grid position and the next: with grid
                    // [0, 2880, 5760] and columnIndex 1 that is 5760 - 2880 = 2880, stored as 144.
                    // For the last column there is no next entry, so the method returns without
                    // setting anything.
                    if( columnIndex + 1 < grid.Count )
                    {
                        width = grid[ columnIndex + 1 ] - grid[ columnIndex ];
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    //Table width wasn't specified.
                    float tableWidth =  cell.OwnerRow.OwnerTable.Width;
                    // With no grid, the table width is split evenly across the row's cells. A zero
                    // table width leaves width at 0, and 0 is then stored.
                    if( tableWidth != 0 )
                    {
                        width = tableWidth/cell.OwnerRow.Cells.Count;
                    }
                }
            }
            else
            {
                return;
            }
        }else
        {
            return;
        }

        if( inNestedCell )
        {
            cell.TrackCellFormat.CellWidth = width / 20;
        }
        else
        {
            cell.CellFormat.CellWidth = width / 20;

        } 
    }

    /// <summary> 
    /// Sets the cell width into the cell format object.
    /// The width of a cell is the sum of widths of the columns
    /// which this cell spans.
    /// </summary> 
    private void ApplySpanWidth( TableCell cell, int columnIndex, int span )
    {
        // Adds up the spanned columns as one gap in the running positions. With grid [0, 1440,
        // 2880, 4320], columnIndex 0 and span 2, that is 2880 - 0 = 2880, stored as 144.
        List<Single> grid = null;
        float width = 0;

        if( cell.OwnerRow != null )
        {
            if( cell.OwnerRow.OwnerTable != null )
            {
                grid = cell.OwnerRow.OwnerTable.TableGrid as List<Single>;
                if( grid != null && grid.Count > 0 )
                {
                    // A span that runs past the grid, or a missing grid, leaves the width
                    // unchanged; there is no even-split fallback here.
                    if( columnIndex + span < grid.Count )
                    {
                        width = grid[ columnIndex + span ] - grid[ columnIndex ];
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }else
        {
            return;
        }

        if( inNestedCell )
        {
            cell.TrackCellFormat.CellWidth = width / 20;
        }
        else
        {
            cell.CellFormat.CellWidth = width / 20;

        }            
    }
    #endregion

    #region parseRowFormatting
    private void ReadTableRow( XmlReader reader, TableRow row )
    {
        // The reader must be positioned on the row-properties element, or an XmlException is
        // thrown.
        if( reader.LocalName != ClipboardData.b("縘踹踴踮踬歇跈踰跆跉", 12) )
        {
            throw new XmlException( ClipboardData.b("", 12) );
        }

        // An empty element returns before the null check, so a null row is accepted when there is
        // nothing to read.
        if( reader.IsEmptyElement )
        {
            return;
        }

        if( row == null )
        {
            throw new ArgumentException( ClipboardData.b("縗踽歇踹跇踲踩踴踮跋踩踱歇", 12) );
        }

        bool alreadyRead = false;
        // Moves off the start tag onto the first child before hfy is called and the loop begins.
        reader.Read();
        hfy( reader );
        RowFormat rowFormat = row.RowFormat;

        // The loop ends on any end element, or on a node whose local name equals the
        // row-properties name.
        while( reader.NodeType != XmlNodeType.EndElement
            && reader.LocalName != ClipboardData.b("縘踹踴踮踬歇跈踰跆跉", 12) )
        {
            alreadyRead = false;

            // Text, whitespace and other non-element nodes are skipped one Read at a time.
            if( reader.NodeType != XmlNodeType.Element )
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            int enum_value = -1;

            if( name != null )
            {
                // The name-to-case table is built on first use and kept in the shared static
                // LookupTables.vxs, so later rows reuse it. Its 11 entries match the capacity
                // given.
                if( LookupTables.vxs == null )
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(11);
                    table.Add(ClipboardData.b("縖踼踩踴歇踹跇踲踩踴踮閗", 12), 0);
                    table.Add(ClipboardData.b("縖踼踬踯踲踼歇踼閘", 12), 1);
                    table.Add(ClipboardData.b("縖踰踼跆踲踩閙", 12), 2);
                    table.Add(ClipboardData.b("縖跇歇跌踬踯踲踼閚", 12), 3);
                    table.Add(ClipboardData.b("縖踽歇跌踬踯踲踼閛", 12), 4);
                    table.Add(ClipboardData.b("縖踦踩踲踼閜", 12), 5);
                    table.Add(ClipboardData.b("縖跈閜", 12), 6);
                    table.Add(ClipboardData.b("縗踳踬踩踧踶閞", 12), 7);
                    table.Add(ClipboardData.b("縗踳踬踩踧踶歇閟", 12), 8);
                    table.Add(ClipboardData.b("縖踼閠", 12), 9);
                    table.Add(ClipboardData.b("縖閡", 12), 10);
                    LookupTables.vxs = table;
                }

                // Names that are not in the table get -1 and fall through to the default case.
                if( !LookupTables.vxs.TryGetValue( name, out enum_value ) )
                {
                    enum_value = -1;
                }
            }

            switch( enum_value )
            {
                case 0: 
                    ReadRowHeight( reader, row );
                    break;
                case 1: 
                    // float.MaxValue is the result that means no usable value, so CellSpacing is
                    // only set when something else comes back.
                    Single spacing = ReadLengthAttribute( reader, ClipboardData.b("縕踬踩跆歇跔踩踬踷踼歇践踯踹踨", 12), ClipboardData.b("縖踹踩踧踯踮跆縔踹歇踮踫踰跆", 12) );
                    if( spacing != float.MaxValue )
                    {
                        rowFormat.CellSpacing = spacing;
                    }
                    break;
                case 2: 
                    row.IsHeader = true;
                    break;
                case 3: 
                    row.IsDeleteRevision = true;
                    break;
                case 4: 
                    row.IsInsertRevision = true;
                    break;
                case 5: 
                    // When this element is present, rows may not split across pages; when it is
                    // absent, the existing setting stays.
                    rowFormat.IsBreakAcrossPages = false;
                    break;
                // This element is recognised but deliberately ignored, which keeps it out of
                // XmlProps2010.
                case 6: 
                    break;
                case 7: 
                    // Convert.ToInt32 turns a null string into 0, so a missing attribute gives
                    // GridBefore 0.
                    rowFormat.GridBefore = Convert.ToInt32( GetOptionalAttribute( reader, ClipboardData.b("縘踬踯踴踮踰踼踱踩閝", 12), ClipboardData.b("縘踬踯踴踮踰踼踱踩閝", 12) ) );
                    break;
                case 8: 
                    rowFormat.GridAfter = Convert.ToInt32( GetOptionalAttribute( reader, ClipboardData.b("縘踬踯踴踮踰踼踱踩閝", 12), ClipboardData.b("縘踬踯踴踮踰踼踱踩閝", 12) ) );
                    break;
                case 9: 
                    string type_att =  reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 12), ClipboardData.b("縖跆跁踼踩踰踤", 12) );
                    // Passes the parsed number and its unit to bii, as a percentage or as points;
                    // any other type value leaves GridBeforeWidth unchanged.
                    if( type_att == ClipboardData.b("", 12))
                    {
                        rowFormat.GridBeforeWidth.bii( (Single)int.Parse( reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 12), ClipboardData.b("縖跆跁踼踩踰踤", 12)) ) );
                        rowFormat.GridBeforeWidth.bii( FtsWidth.Percentage );
                    }
                    else if( type_att == ClipboardData.b("縘踽", 12))
                    {
                        rowFormat.GridBeforeWidth.bii( FtsWidth.Point );
                        rowFormat.GridBeforeWidth.bii( (Single)int.Parse( reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 12), ClipboardData.b("縖跆跁踼踩踰踤", 12)) ) );
                    }
                    break;
                case 10: 
                    string after_type_att =  reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 12), ClipboardData.b("縖跆跁踼踩踰踤", 12) );
                    // Same handling as the before-width case, applied to GridAfterWidth.
                    if( after_type_att == ClipboardData.b("", 12))
                    {
                        rowFormat.GridAfterWidth.bii( (Single)int.Parse( reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 12), ClipboardData.b("縖跆跁踼踩踰踤", 12)) ) );
                        rowFormat.GridAfterWidth.bii( FtsWidth.Percentage );
                    }
                    else if( after_type_att == ClipboardData.b("縘踽", 12))
                    {
                        rowFormat.GridAfterWidth.bii( FtsWidth.Point );
                        rowFormat.GridAfterWidth.bii( (Single)int.Parse( reader.GetAttribute( ClipboardData.b("縖跆跁踼踩踰踤", 12), ClipboardData.b("縖跆跁踼踩踰踤", 12)) ) );
                    }
                    break;
                default: 
                    // Unrecognised elements are passed to hhk and the result is stored in
                    // XmlProps2010. alreadyRead tells the loop to skip its own Read afterwards.
                    if( reader.LocalName != string.Empty )
                    {
                        rowFormat.XmlProps2010.Add( hhk( reader ) );
                        alreadyRead = true;
                    }
                    break;

            }

            // Every handled case leaves the reader where it was, so one Read moves to the next
            // sibling.
            if( !alreadyRead )
            {
                reader.Read();
            }
        }

    }
    #endregion

    #region getOptionalAttribute
    /// <summary>
    /// With no namespace, the lookup is by local name only, and null is returned at once when the
    /// element has no attributes. With a namespace, the namespaced lookup is used. Either way, a
    /// missing attribute gives null.
    /// </summary>
    private string GetOptionalAttribute( XmlReader reader, string localName, string namespaceUri)
    {
        if( namespaceUri == null )
        {
            if( reader.AttributeCount > 0 )
            {
                return reader.GetAttribute( localName );
            }else
            {
                return null;
            }
        }else
        {
            return reader.GetAttribute( localName, namespaceUri );
        }
    }
    #endregion 
}
