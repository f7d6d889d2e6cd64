using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Shape
/// </summary>
[MsoRecord(MsoRecords.msofbtSp)]
[CLSCompliant(false)]
internal partial class ShapeRecord : MsoRecordBase
{
    private int m_shapeId;
    private uint m_flags;
    private bool m_isGroup;
    private bool m_isChild;
    private bool m_isPatriarch;
    private bool m_isDeleted;
    private bool m_isOleShape;
    private bool m_hasMaster;
    private bool m_flipHorizontal;
    private bool m_flipVertical;
    private bool m_isConnector;
    private bool m_hasAnchor;
    private bool m_isBackground;
    private bool m_hasSpt;

    /// <summary>
    /// ShapeID
    /// </summary>
    public int ShapeId
    {
        get
        {
            return m_shapeId;
        }
        set
        {
            m_shapeId = value;
        }
    }
    /// <summary>
    /// Raw shape flags
    /// </summary>
    public uint Flags
    {
        get
        {
            return m_flags;
        }
    }
    /// <summary>
    /// Whether this Shape is a Group Shape
    /// </summary>
    public bool IsGroup
    {
        get { return m_isGroup; }
        set { m_isGroup = value; }
    }
    /// <summary>
    /// Whether this Shape is a child of Group Shape
    /// </summary>
    public bool IsChild
    {
        get { return m_isChild; }
        set { m_isChild = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is patriarch
    /// </summary>
    public bool IsPatriarch
    {
        get { return m_isPatriarch; }
        set { m_isPatriarch = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is a deleted shape
    /// </summary>
    public bool IsDeleted
    {
        get { return m_isDeleted; }
        set { m_isDeleted = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is an OLE shape
    /// </summary>
    public bool IsOleShape
    {
        get { return m_isOleShape; }
        set { m_isOleShape = value; }
    }
    /// <summary>
    /// Gets or sets whether shape has a master
    /// </summary>
    public bool HasMaster
    {
        get { return m_hasMaster; }
        set { m_hasMaster = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is flipped horizontally
    /// </summary>
    public bool FlipHorizontal
    {
        get { return m_flipHorizontal; }
        set { m_flipHorizontal = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is flipped vertically
    /// </summary>
    public bool FlipVertical
    {
        get { return m_flipVertical; }
        set { m_flipVertical = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is a connector
    /// </summary>
    public bool IsConnector
    {
        get { return m_isConnector; }
        set { m_isConnector = value; }
    }
    /// <summary>
    /// Gets or sets whether shape has an anchor
    /// </summary>
    public bool HasAnchor
    {
        get { return m_hasAnchor; }
        set { m_hasAnchor = value; }
    }
    /// <summary>
    /// Gets or sets whether shape is a background shape
    /// </summary>
    public bool IsBackground
    {
        get { return m_isBackground; }
        set { m_isBackground = value; }
    }
    /// <summary>
    /// Gets or sets whether shape has a shape type property
    /// </summary>
    public bool HasSpt
    {
        get { return m_hasSpt; }
        set { m_hasSpt = value; }
    }
    /// <summary>
    /// Class constructor from another MSO record
    /// </summary>
    /// <param name="parRecord">Parent record</param>
    public ShapeRecord(MsoRecordBase parRecord)
        : base(parRecord)
    {
        Version = 2;
    }
    /// <summary>
    /// Class constructor from parent MSO record, array of bytes and position into it
    /// </summary>
    /// <param name="parRecord">Parent record</param>
    /// <param name="data">Array of bytes</param>
    /// <param name="iStartPosition">Start position</param>
    public ShapeRecord(MsoRecordBase parRecord, byte[] data, int iStartPosition)
        : base(parRecord, data, iStartPosition)
    {
    }
    /// <summary>
    /// Writes record content to stream
    /// </summary>
    /// <param name="iStream">Output stream</param>
    /// <param name="iDrawingGroupId">Complex record ID</param>
    /// <param name="iRecords">List 
    /// of record positions
    /// </param>
    /// <param name="iComplexRecords">Complex records</param>
    public override void WriteContent(Stream iStream, int iDrawingGroupId, List<int> iRecords, List<List<BiffRecordRaw>> iComplexRecords)
    {
        WriteInt32(iStream, m_shapeId);
        SetBitInVar(ref m_flags, m_isGroup, 0);
        SetBitInVar(ref m_flags, m_isChild, 1);
        SetBitInVar(ref m_flags, m_isPatriarch, 2);
        SetBitInVar(ref m_flags, m_isDeleted, 3);
        SetBitInVar(ref m_flags, m_isOleShape, 4);
        SetBitInVar(ref m_flags, m_hasMaster, 5);
        SetBitInVar(ref m_flags, m_flipHorizontal, 6);
        SetBitInVar(ref m_flags, m_flipVertical, 7);
        SetBitInVar(ref m_flags, m_isConnector, 8);
        SetBitInVar(ref m_flags, m_hasAnchor, 9);
        SetBitInVar(ref m_flags, m_isBackground, 10);
        SetBitInVar(ref m_flags, m_hasSpt, 11);
        WriteUInt32(iStream, m_flags);
        m_iLength = 8;
    }
    /// <summary>
    /// Initializes variables from stream
    /// </summary>
    /// <param name="iStream">Input stream</param>
    public override void WriteContent(Stream iStream)
    {
        m_shapeId = ReadInt32(iStream);
        m_flags = ReadUInt32(iStream);
        m_isGroup = BiffRecordRaw.GetBitFromVar(m_flags, 0);
        m_isChild = BiffRecordRaw.GetBitFromVar(m_flags, 1);
        m_isPatriarch = BiffRecordRaw.GetBitFromVar(m_flags, 2);
        m_isDeleted = BiffRecordRaw.GetBitFromVar(m_flags, 3);
        m_isOleShape = BiffRecordRaw.GetBitFromVar(m_flags, 4);
        m_hasMaster = BiffRecordRaw.GetBitFromVar(m_flags, 5);
        m_flipHorizontal = BiffRecordRaw.GetBitFromVar(m_flags, 6);
        m_flipVertical = BiffRecordRaw.GetBitFromVar(m_flags, 7);
        m_isConnector = BiffRecordRaw.GetBitFromVar(m_flags, 8);
        m_hasAnchor = BiffRecordRaw.GetBitFromVar(m_flags, 9);
        m_isBackground = BiffRecordRaw.GetBitFromVar(m_flags, 10);
        m_hasSpt = BiffRecordRaw.GetBitFromVar(m_flags, 11);
    }
    /// <summary>
    /// Gets length of the record when it will be represented as byte stream
    /// </summary>
    /// <param name="iVersion">Excel version for which stream will be generated</param>
    /// <returns>Length in bytes</returns>
    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return 8;
    }
}
