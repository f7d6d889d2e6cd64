using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Represents BIFF8 BoolErr struct.
/// </summary>
[RecordTypeAttribute(TBIFFRecord.BoolErr)]
[CLSCompliant(false)]
internal class BoolErrRecord : ChartCoordinateRecordBase, IValueHolder2
{
    #region Fields

    #region Private

    private byte m_value;
    private byte m_type;

    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the error byte, mapped according to the value of grbitType.
    /// </summary>
    public byte ErrorValue
    {
        get { return m_value; }
        set { m_value = value; }
    }

    /// <summary>
    /// Gets or sets the value indicating whether the value is a boolean or an error.
    /// </summary>
    public bool IsError
    {
        get { return m_type == 1; }
        set
        {
            m_type = value ? (byte)1 : (byte)0;
        }
    }

    /// <summary>
    /// Gets the actual size of the structure in the file.
    /// </summary>
    public override int MinimumRecordSize
    {
        get { return 8; }
    }


    /// <summary>
    /// Gets the length of the BIFF record data, in bytes.
    /// </summary>
    public override int MaximumRecordSize
    {
        get { return 8; }
    }

    #endregion

    #region Methods

    public BoolErrRecord()
    {
    }

    #region Protected

    protected override void ReadExtraData(DataProvider provider, int arrayIndex, ExcelVersion version)
    {
        m_value = provider.ReadByte(arrayIndex);
        m_type = provider.ReadByte(arrayIndex + 1);
    }

    protected override void WriteExtraData(DataProvider provider, int arrayIndex, ExcelVersion version)
    {
        provider.WriteByte(arrayIndex, m_value);
        provider.WriteByte(arrayIndex + 1, m_type);
    }

    #endregion

    #region Public

    /// <summary>
    /// Returns data record length without headers.
    /// </summary>
    /// <returns></returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        int loc = 8;

        if (version != ExcelVersion.Version97to2003)
            loc += 4;

        return loc;
    }

    public static int ReadShortAt(DataProvider provider, int arrayIndex, ExcelVersion version)
    {
        arrayIndex += 10;

        if (version != ExcelVersion.Version97to2003)
        {
            arrayIndex += 4;
        }

        return provider.ReadInt16(arrayIndex);
    }

    #endregion

    #region ISerializable Members

    public object Value
    {
        get 
        {
            if (IsError)
                return ErrorValue;

            return ErrorValue == 0 ? false : true;
        }
    }

    object IValueHolder2.Value
    {
        get { return Value; }
        set { SetValue(value); }
    }

    public void SetValue(object value)
    {
        if (value is bool)
        {
            IsError = false;
            ErrorValue = (bool)value ? (byte)1 : (byte)0;
            return;
        }

        IsError = true;
        ErrorValue = (byte)value;
    }
    #endregion

    #endregion
}
