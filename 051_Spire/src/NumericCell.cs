using System;
using System.Text;

/// <summary>
/// This record represents a floating-point cell.
/// </summary>
internal class NumericCell : CellValue
{
    #region public

    /// <summary>
    /// Initializes a new instance of the <see cref="NumericCell"/> class.
    /// </summary>
    public NumericCell(ExportSessionBase session, ushort type, ushort length, byte[] data)
        : base(session, type, length, data)
    {
    }
    #endregion

    #region protected

    /// <summary>
    /// Gets the cell type.
    /// </summary>
    /// <returns>The cell type.</returns>
    protected override MellaRio.File.BiffCellType GetCellType()
    {
        return MellaRio.File.BiffCellType.Numeric;
    }


    /// <summary>
    /// Gets the cell value as a <see cref="System.Double"/> value.
    /// </summary>
    /// <returns>The cell value.</returns>
    protected override double GetNumber()
    {
        // Creating buf from a double gives a buffer of exactly eight bytes, the width of the
        // stored value.
        double d = 0;
        byte[] buf = System.BitConverter.GetBytes(d);
        // The value sits at offset 6 of Data, after the leading fields; Data must hold at least 14
        // bytes or Copy throws.
        System.Array.Copy(Data, 6, buf, 0, buf.Length);
        return System.BitConverter.ToDouble(buf, 0);
    }


    /// <summary>
    /// Sets the cell value as a <see cref="System.Double"/> value.
    /// </summary>
    /// <param name="value">The cell value.</param>
    protected override void SetValue(double value)
    {
        // Writes the eight bytes back at offset 6 in machine byte order, mirroring GetNumber, so a
        // get after a set returns the same double.
        double d = value;
        byte[] buf = System.BitConverter.GetBytes(d);
        System.Array.Copy(buf, 0, Data, 6, buf.Length);
    }
    

    /// <summary>
    /// Gets the cell value as an <see cref="System.Object"/> object.
    /// </summary>
    /// <returns>The cell value.</returns>
    protected override object GetValue()
    {
        return GetNumber();
    }


    /// <summary>
    /// Sets the cell value as an <see cref="System.Object"/> object.
    /// </summary>
    /// <param name="value">The cell value.</param>
    protected override void SetValue(object value)
    {
        // An unboxing cast: a boxed int or other non-double value throws InvalidCastException
        // instead of converting.
        SetValue((double)value);
    }


    /// <summary>
    /// Gets the cell value as a <see cref="System.String"/> value.
    /// </summary>
    /// <returns>The cell value.</returns>
    protected override string GetString2()
    {
        // Formatted with the current culture, so the decimal separator follows the thread's
        // locale.
        return GetNumber().ToString();
    }


    /// <summary>
    /// Sets the cell value as a <see cref="System.String"/> value.
    /// </summary>
    /// <param name="value">The cell value.</param>
    protected override void SetValue(string value)
    {
        // Parsed with the current culture; null throws, and text that is not a number throws
        // FormatException.
        double d = Double.Parse(value);
        SetValue(d);
    }
    #endregion
}
