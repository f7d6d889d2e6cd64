using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Continue record.
/// </summary>
[RecordType(TBIFFRecord.Continue)]
[CLSCompliant(false)]
internal class BinaryRecord : RawDataRecord, IIndexSetter
{
    #region IMethodSupport Members

    public override bool NeedDataArray
    {
        get { return true; }
    }

    /// <summary>
    /// Parses the data.
    /// </summary>
    public override void AfterDataLoaded()
    {
    }

    /// <summary>
    /// Serializes the record.
    /// </summary>
    /// <param name="version">The version.</param>
    public override void InfillInternalData(ExcelVersion version)
    {
        if (m_iLength <= 0)
        {
            m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        }
    }

    /// <summary>
    /// Gets the size of the record.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <returns>The length of the record.</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return m_iLength;
    }

    /// <summary>
    /// Sets length of the record.
    /// </summary>
    /// <value>The length.</value>
    public void SetLength(int value)
    {
        m_iLength = value;
    }

    /// <summary>
    /// Sets the buffer.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetBuffer(byte[] value)
    {
        Data = value;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryRecord"/> class.
    /// </summary>
    public BinaryRecord()
    {
    }

    #endregion
}
