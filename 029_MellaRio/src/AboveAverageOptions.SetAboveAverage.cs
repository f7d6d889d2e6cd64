// Written from its callers: the setter names RecordParser4.ReadRecordBody (.xls CF12 above-average rule, types 25/26/29/30)
// uses for the above-average options of a conditional-format rule (FormulaCell3.Options): above or below the average, with or
// without the average itself, and the standard deviations (RecordWriter4 writes the same types back from Visible/Locked/Level).
internal partial class AboveAverageOptions
{
    internal void SetAboveAverage(bool value)
    {
        Visible = value;
    }

    internal void SetEqualAverage(bool value)
    {
        Locked = value;
    }

    internal void SetStdDev(int value)
    {
        Level = value;
    }
}
