/*
 * Stores a short as a tagged 32-bit integer by shifting it left and setting the low bit, so 5 is
 * encoded as 11 and decoded back to 5.
 */
using System;

internal class FixedPayload : Payload
{
    private short value;

    protected override int GetValue()
    {
        return value << 1 | 1;
    }

    protected override void SetValue(int value)
    {
        // Any encoded value whose low bit is clear is rejected with an exception.
        if ((value & 1) != 1)
        {
            throw new Exception("");
        }
        this.value = (short)(value >> 1);
    }

    public override bool Equals3(object obj)
    {
        FixedPayload other = obj as FixedPayload;
        if (other == null)
        {
            return false;
        }
        return other.GetValue().Equals(GetValue());
    }
}
