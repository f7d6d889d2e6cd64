using System;
using System.Text;
using MellaRio.File;

/// <summary>
/// Cell that stores numeric data.
/// </summary>
internal class NumericBiffCell : BiffCell
{
	#region CodeTemplate methods

    /// <summary>
    /// Creates new NumericBiffCell instance.
    /// </summary>
    /// <param name="parent">Parent record.</param>
    /// <param name="nCode">Record code.</param>
    /// <param name="nLength">Record length.</param>
    /// <param name="buffer">Record buffer.</param>
    public NumericBiffCell(DataSourceSession parent, ushort nCode, ushort nLength, byte[] buffer)
        : base(parent, nCode, nLength, buffer)
    {
    }
	#endregion

    #region Properties

    /// <summary>
    /// Cell type. This cell has Numeric type.
    /// </summary>
    protected override BiffCellType GetCellType()
    {
        return BiffCellType.Numeric;
    }

    #region Working with value

    /// <summary>
    /// Numeric cell value.
    /// </summary>
    protected override double GetDoubleValue()
    {
        double temp = 0;

        byte[] data = BitConverter.GetBytes(temp);

        Array.Copy(Data, 6, data, 0, data.Length);

        return BitConverter.ToDouble(data, 0);
    }

    /// <summary>
    /// Sets numeric cell value.
    /// </summary>
    protected override void SetDoubleValue(double value)
    {
        double temp = value;

        byte[] data = BitConverter.GetBytes(temp);

        Array.Copy(data, 0, Data, 6, data.Length);
    }

    /// <summary>
    /// Returns value.
    /// </summary>
    protected override object GetObjectValue()
    {
        return GetDoubleValue();
    }

    /// <summary>
    /// Sets value.
    /// </summary>
    protected override void SetObjectValue(object value)
    {
        SetDoubleValue((double)value);
    }

    /// <summary>
    /// Returned parsed field string value.
    /// </summary>
    protected override string GetStringValue()
    {
        return GetDoubleValue().ToString();
    }

    /// <summary>
    /// Sets value from string.
    /// </summary>
    protected override void SetStringValue(string value)
    {
        SetDoubleValue(double.Parse(value));
    }

    #endregion

    #endregion
}
