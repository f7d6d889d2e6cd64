/*
 * Collects section column settings from Sprm operands and hands them to writers and property
 * triggers. ApplySprm switches on the opcode. The column-count case allocates textColumns and the
 * columns array, and the equal-width case stores equalWith. The width and spacing cases update one
 * entry of columns, so they take effect only after a count has been applied. Any other opcode
 * returns false. WriteColumnProperties, GetNodes and GetColumns read the stored values back out.
 */
using System;
using System.Collections;

#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 0414

/// <summary>
/// Class to hold information about sections.
/// </summary>
internal class ColumnsProperties : ElementBase
{
    internal bool ApplySprm(Sprm sprm)
    {
        bool retValue = true;
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)(sprm.Descriptor().GetOpcode());
        switch (sprmEnum)
        {
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSCcolumns:
                {
                    // The operand holds the count minus one as an Int16 at offset 0: a value of 2
                    // gives 3 columns, while -1 gives 0 and leaves earlier settings in place.
                    int columnCount = BitConverter.ToInt16(sprm.OperandBytes(), 0) + 1;
                    if (columnCount > 0)
                    {
                        this.textColumns = new ColumnInfo(columnCount);
                        int allocated = this.textColumns.GetCount();
                        // Sized from ColumnInfo's own count, with a negative count treated as
                        // empty.
                        this.columns = new BorderPair[allocated > 0 ? allocated : 0];
                    }
                }
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxaColumns:
                this.equalWith = new TwipsValue(BitConverter.ToUInt16(sprm.OperandBytes(), 0));
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxaColWidth:
                {
                    byte[] operand = sprm.OperandBytes();
                    if (this.IsColumnOperand(operand))
                    {
                        // Byte 0 selects the column and bytes 1–2 hold the width as a UInt16; on a
                        // little-endian machine operand {1, 0xA0, 0x05} sets column 1 to 1440.
                        this.columns[operand[0]].SetWidth(new TwipsValue(BitConverter.ToUInt16(operand, 1)));
                    }
                }
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxaColSpacing:
                {
                    byte[] operand = sprm.OperandBytes();
                    if (this.IsColumnOperand(operand))
                    {
                        this.columns[operand[0]].SetSpacing(new TwipsValue(BitConverter.ToUInt16(operand, 1)));
                    }
                }
                break;
            default:
                // Reports that this opcode was not handled here.
                retValue = false;
                break;
        }
        return retValue;
    }

    private bool IsColumnOperand(byte[] operand)
    {
        // Rejects operands that arrive before a column count, operands too short for an index plus
        // a UInt16, and indexes past the end of columns.
        return this.columns != null && operand != null && operand.Length >= 3 && operand[0] < this.columns.Length;
    }

    internal void WriteColumnProperties(ActionWriter writer, WriteContext model)
    {
        // Nothing is written until a column count has been applied; the equal width is then
        // converted to points.
        if (this.textColumns != null)
        {
            writer.Write(new ActionPair("", (DestinationBase)this.textColumns));
            writer.Write(new ActionPair("", CoordinateFactory.FromPoints(this.equalWith.Points())));
        }
    }

    #region IPropertyTrigger Members
    /// <summary>
    /// Gets trigger parameters.
    /// </summary>
    /// <returns>Parameter array.</returns>
    public ChildNode[] GetNodes()
    {
        ArrayList parameters = new ArrayList();
        // Always four nodes in this fixed order; fields not yet set are passed as null.
        parameters.Add(new ChildNode("", (DestinationBase)this.columnFormat));
        parameters.Add(new ChildNode("", (DestinationBase)this.equalWith));
        parameters.Add(new ChildNode("", (DestinationBase)this.textColumns));
        parameters.Add(new ChildNode("", (DestinationBase)this.textColumnSeparator));
        return (ChildNode[])parameters.ToArray(typeof(ChildNode));
    }
    /// <summary>
    /// Gets trigger parameters.
    /// </summary>
    /// <returns>Parameter array.</returns>
    public ActionItem[] GetColumns()
    {
        if (this.columns != null)
        {
            ArrayList parameters = new ArrayList();
            foreach (BorderPair column in this.columns)
            {
                parameters.Add(new ActionItem("", (ElementBase)column));
            }
            return (ActionItem[])parameters.ToArray(typeof(ActionItem));
        }
        // An empty array when no column count has been applied.
        return new ActionItem[] { } ;
    }
    #endregion

    #region locals
    private ChildElement columnFormat;
    private ChildElement textColumnSeparator = new ChildElement(0);
    private ColumnInfo textColumns;
    private TwipsValue equalWith;
    private BorderPair[] columns;
    #endregion
}
