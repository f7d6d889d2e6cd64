using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.BookBool)]
[CLSCompliant(false)]
internal class BookBoolRecord : BiffRecordRaw
{
    #region Fields

    [FieldLayout(0, 2)]
    private ushort m_usFlags;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the workbook flags.
    /// </summary>
    public ushort Flags
    {
        get { return m_usFlags; }
        set { m_usFlags = value; }
    }

    /// <summary>
    /// Gets amount of bytes that will be filled in data array by InfillInternalData method.
    /// </summary>
    public override int GetStoreSize
    {
        get { return 2; }
    }

    /// <summary>
    /// Gets size of the record's data in a byte stream.
    /// </summary>
    public override int GetDataSize
    {
        get { return 2; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Empty constructor. Creates new instance of this class.
    /// </summary>
    public BookBoolRecord()
    { }

    /// <summary>
    /// Constructor from stream. Creates instance of this class and initializes it from stream.
    /// </summary>
    /// <param name="iStream">Stream to create class from.</param>
    /// <param name="iRead">Out parameter. How many bytes were read from stream.</param>
    public BookBoolRecord(System.IO.Stream iStream, out int iRead)
        : base(iStream, out iRead) { }

    /// <summary>
    /// Constructor for non-strict record size.
    /// </summary>
    /// <param name="iRead">Real length of the record.</param>
    public BookBoolRecord(int iRead)
        : base(iRead) { }

    #endregion

    #region Methods

    public override void ParseStructure(DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion)
    {
        m_usFlags = iData.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider iData, int iOffset, ExcelVersion iVersion)
    {
        iData.WriteUInt16(iOffset, m_usFlags);
        m_iLength = 2;
    }

    #endregion
}
