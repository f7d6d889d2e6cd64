/*
 * Encodes its short as an odd integer, shifted left with the low bit set.
 */
using System;

internal class ToggleValue : ValueOperand
{
    private short value;

    protected override int GetValue()
    {
        return ((this.value << 1) | 1);
    }

    protected override void SetValue(int value)
    {
        // Even input is rejected; otherwise the low bit is dropped, so 11 reads back as 5,
        // matching GetValue turning 5 into 11.
        if ((value & 1) != 1)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }
        this.value = (short) (value >> 1);
    }

    public override bool Equals3(object obj)
    {
        ToggleValue other = obj as ToggleValue;
        if (other == null)
        {
            return false;
        }
        return other.GetValue().Equals(this.GetValue());
    }
}
