using System;

using MellaRio;

/// <summary>
/// Filter mode.
/// </summary>
[RecordType(typeof(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.FilterMode))]
[CLSCompliant(false)]
internal class FilterModeRecord : BiffRecordBase2
{
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 0;
    }

    #region Constructors - Destructor

    /// <summary>
    /// Initializes a new instance of the <c>FilterModeRecord</c> class.
    /// </summary>
    public FilterModeRecord()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <c>FilterModeRecord</c> class.
    /// </summary>
    /// <param name="data">Stream with data.</param>
    /// <param name="rowsToRead">Rows to read.</param>
    public FilterModeRecord(System.IO.Stream data, out int rowsToRead)
        : base(data, out rowsToRead)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <c>FilterModeRecord</c> class.
    /// </summary>
    /// <param name="id">Record id.</param>
    public FilterModeRecord(int id)
        : base(id)
    {
    }

    #endregion

    #region Methods

    public override void Initialize()
    {
    }
    /// <param name="version">Excel version.</param>
    public override void __n5feceb66ffc86f38d952786c(ExcelVersion version)
    {
        m_iLength = 0;
    }
    #endregion
}
