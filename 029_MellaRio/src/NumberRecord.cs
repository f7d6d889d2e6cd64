/*
 * Stores one double as a chart coordinate record. ReadExtraData and WriteExtraData move the double
 * at the offset the base class supplies. Value, the __n5feceb66ffc86f38d952786c getter and the
 * explicit IValueHolder2.Value all share the single xnum field. The static ReadValue reads the
 * double straight from a provider without building a record.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents number record
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Number)]
internal class NumberRecord : ChartCoordinateRecordBase, IRecordValue, IValueHolder2
{
    double xnum;

    public double Value
    {
        get { return xnum; }
        set { xnum = value; }
    }

    /// <summary>
    /// Minimum and maximum sizes are both 14, so the record body length is fixed.
    /// </summary>
    public override int MinimumRecordSize
    {
        get { return 14; }
    }

    public int __n4e07408562bedb8b60ce05c1
    {
        get { return 14; }
    }

    public override int MaximumRecordSize
    {
        get { return 14; }
    }

    public double __n5feceb66ffc86f38d952786c
    {
        get { return xnum; }
    }

    public NumberRecord() { }

    protected override void ReadExtraData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        xnum = provider.ReadDouble(iOffset);
    }

    protected override void WriteExtraData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteDouble(iOffset, xnum);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        int len = 0;
        // 97-2003 files take 14 bytes and every other version takes 18.
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                len += 14;
                break;
            default:
                len += 18;
                break;
        }
        return len;
    }

    public static double ReadValue(DataProvider dp, int iOffset, ExcelVersion version)
    {
        // The skip is 4 bytes more than the store size minus the 8-byte double: 14 − 8 + 4 = 10
        // for 97-2003 and 18 − 8 + 4 = 14 otherwise.
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                iOffset += 10;
                break;
            default:
                iOffset += 14;
                break;
        }
        return dp.ReadDouble(iOffset);
    }

    object IValueHolder2.Value
    {
        get
        {
            return xnum;
        }
        set
        {
            // This unboxes, so a value that is not a boxed double, such as a boxed int, throws
            // InvalidCastException.
            xnum = (double)value;
        }
    }
}
