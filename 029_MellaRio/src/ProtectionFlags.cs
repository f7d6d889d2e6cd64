/*
 * Holds locked, hidden and indent settings; locked starts true. Through the setters, hidden and a
 * non-zero indent exclude each other, while CopyFrom copies all three fields without that check.
 */
using System;

internal class ProtectionFlags
{
    private bool isLocked = true;
    private bool isHidden;
    private int indent;

    internal void CopyFrom(ProtectionFlags A_0)
    {
        this.isLocked = A_0.isLocked;
        this.isHidden = A_0.isHidden;
        this.indent = A_0.indent;
    }

    public bool GetIsLocked()
    {
        return this.isLocked;
    }

    public void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }

    public bool GetIsHidden()
    {
        return this.isHidden;
    }

    public void SetIsHidden(bool value)
    {
        // Setting hidden to true resets the indent to 0. Setting it to false leaves the indent
        // unchanged.
        if (value)
        {
            this.indent = 0;
        }
        this.isHidden = value;
    }

    public int GetIndent()
    {
        return this.indent;
    }

    public void SetIndent(int value)
    {
        // The indent must lie in 0..3. Any other value throws FormulaException3 with
        // InvalidArgument before any field changes.
        if ((value < 0) || (value > 3))
        {
            throw new FormulaException3(ErrorCode.InvalidArgument, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("$  \x0018'\x0012ӤΦˤ宨彪歯Φ毴匦匧", 0));
        }
        // An indent of 1 or more clears hidden first, then stores the value.
        if (value >= 1)
        {
            this.SetIsHidden(false);
        }
        this.indent = value;
    }
}
