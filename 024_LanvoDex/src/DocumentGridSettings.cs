/*
 * Holds the document grid settings read from section property modifiers and exposes them as named
 * attributes. ReadGridSprm fills the grid type, line pitch and character space from matching sprm
 * codes, and GetGridAttributes later reports all three, so values that were never read appear as
 * their defaults.
 */
using System;
using LanvoDex.General.Paper.Word.Doc.Structures;

class DocumentGridSettings : PropertyBase2
{
    private CellSpanValue linePitch;
    private CellSpanValue charSpace;
    /// <summary>
    /// Returns true when the sprm code is one of the three grid codes and false for any other code;
    /// for each handled code the operand's first two bytes are read as an Int16.
    /// </summary>
    internal

    bool ReadGridSprm(PropertyReader A_0)
    {
        switch (A_0.GetSprm().GetCode())
        {
        case (int)SprmEnum.sprmSClm:
            Int16 num = BitConverter.ToInt16(A_0.GetOperand(), 0);
            // Codes map out of enum order: 1 gives Lines_and_chars and 2 gives Lines; any value
            // outside 0 to 3 leaves docGrid unchanged, yet the method still returns true.
            switch (num)
            {
            case 0:
                docGrid = WdocGridValue.Default;
                break;
            case 1:
                docGrid = WdocGridValue.Lines_and_chars;
                break;
            case 2:
                docGrid = WdocGridValue.Lines;
                break;
            case 3:
                docGrid = WdocGridValue.Snap_to_chars;
                break;
            }
            break;
        case (int)SprmEnum.sprmSDyaLinePitch:
            linePitch = new CellSpanValue((int)BitConverter.ToInt16(A_0.GetOperand(), 0));
            break;
        case (int)SprmEnum.sprmSDxtCharSpace:
            charSpace = new CellSpanValue((int)BitConverter.ToInt16(A_0.GetOperand(), 0));
            break;
        default:
            return false;
        }
        return true;
    }
    public ActionInfo[] GetGridAttributes()
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        arrayList.Add(new ActionInfo("docGrid", docGrid));
        arrayList.Add(new ActionInfo("linePitch", linePitch));
        arrayList.Add(new ActionInfo("charSpace", charSpace));
        return (ActionInfo[])arrayList.ToArray(typeof(ActionInfo));
    }
    public ActionEntry[] GetGridChildren()
    {
        return new ActionEntry[0];
    }
    internal enum WdocGridValue
    {
        [System.ComponentModel.Description("default")]
        Default,
        [System.ComponentModel.Description("lines")]
        Lines,
        [System.ComponentModel.Description("lines-and-chars")]
        Lines_and_chars,
        [System.ComponentModel.Description("snap-to-char")]
        Snap_to_chars,
        [System.ComponentModel.Description("null value")]
        NullValue
    }
    /// <summary>
    /// NullValue marks a grid type that no sprmSClm has set.
    /// </summary>
    private WdocGridValue docGrid = WdocGridValue.NullValue;
}
