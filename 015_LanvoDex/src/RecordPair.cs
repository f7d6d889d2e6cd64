/*
 * Record holding a primary and a secondary record; count decides how many of them are read and
 * written: 0 gives none, 1 only the primary, and 2 or more both.
 */
using System.IO;

internal class RecordPair : BinaryRecord, IRecordItem
{
    public PrimaryRecord Primary() { return primary; }
    public void SetPrimary(PrimaryRecord value) { primary = value; }

    short count = 2;
    PrimaryRecord primary = new PrimaryRecord();
    SecondaryRecord secondary = new SecondaryRecord();

    #region Save

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        if (count > 0)
        {
            primary.Read(reader);
        }
        if (count > 1)
        {
            secondary.Read(reader);
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        if (count > 0)
        {
            primary.Write(writer);
        }
        if (count > 1)
        {
            secondary.Write(writer);
        }
    }

    /// <summary>
    /// Must match the data before Read or Write is called; the default of 2 handles both parts.
    /// </summary>
    public void SetCount(short value)
    {
        count = value;
    }
    #endregion
}
