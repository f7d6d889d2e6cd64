/*
 * Keeps a short in the upper bits of a flag word whose low bit is set on write and must be set on
 * read.
 */
using System;

internal class ShiftedFlagRecord : FlagRecordBase
{
    private short shiftedValue;
    protected override int GetFlagWord()
    {
        // Example: 5 becomes (5 << 1) | 1 = 11, and SetFlagWord(11) restores 5.
        return (shiftedValue << 1) | 1;
    }
    protected override void SetFlagWord(int value)
    {
        if ((value & 1) != 1)
        {
            throw new Exception();
        }
        shiftedValue = (short) (value >> 1);
    }
    /// <summary>
    /// Matches only another ShiftedFlagRecord whose flag word is equal.
    /// </summary>
    public override bool Equals6(object other)
    {
        ShiftedFlagRecord record = other as ShiftedFlagRecord;
        if (((object) record) == null)
        {
            return false;
        }
        return record.GetFlagWord().Equals(this.GetFlagWord());
    }
}
