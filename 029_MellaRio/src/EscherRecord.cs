using System;
using System.IO;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Base class for drawing records.
/// </summary>
[CLSCompliant(false)]
internal abstract class EscherRecord : RawDataRecord, ICloneable
{
    private const ushort MASK_VERSION = 0x000F;
    private const ushort MASK_INSTANCE = 0xFFF0;
    private const ushort MASK_INSTANCE_SHIFT = 4;
    private const int RgbloplnUnknownOffset = int.MaxValue;

    /// <summary>
    /// Version and instance of the record.
    /// </summary>
    protected ushort VersionAndInstance;

    /// <summary>
    /// The MSO record type.
    /// </summary>
    private ushort m_usMsoCode;

    /// <summary>
    /// Context of the record.
    /// </summary>
    private BiffRecordProvider m_context;

    private EscherRecord m_parent;
    static Dictionary<Type, int> m_dicTypes;

    public abstract void WriteContent(Stream iStream, int offset, List<int> lstSST,
        List<List<BiffRecordRaw>> lstFormulas);

    public abstract void WriteContent(Stream iStream);

    static EscherRecord()
    {
        m_dicTypes = new Dictionary<Type, int>();
        m_dicTypes.Add(typeof(RecordContainer), 0xF00D);
        m_dicTypes.Add(typeof(ShapeRecord3), 0xF00A);
        m_dicTypes.Add(typeof(SpgrContainerRecord), 0xF003);
        m_dicTypes.Add(typeof(ClientAnchorRecord), 0xF00E);
        m_dicTypes.Add(typeof(ClientAnchor2), 0xF010);
        m_dicTypes.Add(typeof(DrawingContainerRecord), 0xF002);
        m_dicTypes.Add(typeof(RawPayloadRecord), 0xF118);
        m_dicTypes.Add(typeof(MsoDrawingRecord), 0xF008);
        m_dicTypes.Add(typeof(DrawingGroupContainer), 0xF000);
        m_dicTypes.Add(typeof(OptionTable), 0xF00B);
        m_dicTypes.Add(typeof(SpContainerRecord), 0xF004);
        m_dicTypes.Add(typeof(SplitMenuColorsRecord), 0xF11E);
        m_dicTypes.Add(typeof(DrawingGroupRecord), 0xF006);
        m_dicTypes.Add(typeof(BlipStoreEntry), 0xF007);
        m_dicTypes.Add(typeof(GroupShapeRecord), 0xF009);
        m_dicTypes.Add(typeof(BlipStoreContainer), 0xF001);
        m_dicTypes.Add(typeof(ObjectDataContainer), 0xF011);
        m_dicTypes.Add(typeof(UnknownObjRecord), 0xFFFF);
        m_dicTypes.Add(typeof(ChildAnchorRecord), 0xF00F);
        m_dicTypes.Add(typeof(EscherTypeNone), 0);
        m_dicTypes.Add(typeof(BitmapBlipRecord), 0);
    }

    public EscherRecord() : base()
    {
        Type curType = this.GetType();
        m_dicTypes.TryGetValue(curType, out m_iCode);
        m_usMsoCode = (ushort)m_iCode;
    }

    public EscherRecord(EscherRecord parent)
        : this()
    {
        m_parent = parent;
    }

    public EscherRecord(EscherRecord parent, byte[] data, int offset)
        : this(parent, data, offset, null)
    {
    }

    public EscherRecord(EscherRecord parent, byte[] data,
        int offset, BiffRecordProvider context)
        : this(parent)
    {
        m_context = context;
        this.ReadRecord(data, offset);
    }

    public EscherRecord(EscherRecord parent,
       Stream iStream, BiffRecordProvider context) : this(parent)
    {
        m_context = context;
        Parse(iStream);
    }

    /// <summary>
    /// Gets value that indicates MSO version that compatible with this implementation.
    /// </summary>
    public int Version
    {
        get { return BiffRecordRaw.GetBits(VersionAndInstance, MASK_VERSION); }
        set { BiffRecordRaw.SetBits(ref VersionAndInstance, MASK_VERSION, (ushort)value); }
    }

    /// <summary>
    /// Gets value that indicates the instance data associated with the record.
    /// </summary>
    public int Instance
    {
        get { return BiffRecordRaw.GetBits(VersionAndInstance, MASK_INSTANCE) >> MASK_INSTANCE_SHIFT; }
        set { BiffRecordRaw.SetBits(ref VersionAndInstance, MASK_INSTANCE, (ushort)(value << MASK_INSTANCE_SHIFT)); }
    }

    /// <summary>
    /// Gets value that indicates MSO record code.
    /// </summary>
    public MsoRecords MsoType
    {
        get { return (MsoRecords)m_usMsoCode; }
        set { m_usMsoCode = (ushort)(int)value; }
    }

    /// <summary>
    /// Gets and sets context of the record.
    /// </summary>
    public BiffRecordProvider Context
    {
        get { return m_context; }
        set { m_context = value; }
    }

    /// <summary>
    /// Gets parent record.
    /// </summary>
    public EscherRecord Parent
    {
        get { return m_parent; }
    }


    #region Virtual methods


    /// <summary>
    /// Parses stream like a memory (for example, excel file).
    /// </summary>
    /// <param name="data">Memory data.</param>
    /// <param name="offset">Offset.</param>
    /// <returns>Returns count of bytes that was read.</returns>
    public virtual int ReadRecord(byte[] data, int offset)
    {
        int iPrevOffset = offset;
        if(data == null)
            throw new ArgumentNullException("data");

        try
        {
            if (data.Length - offset - 8 < 0)
                throw new ApplicationException("Invalid array size in parameter 'data'");

            VersionAndInstance = BitConverter.ToUInt16(data, offset);
            offset += 2;
            m_usMsoCode = BitConverter.ToUInt16(data, offset);
            offset += 2;

            if (m_usMsoCode == 0)
                throw new ApplicationException("Invalid record type.");

            this.m_iLength = BitConverter.ToInt32(data, offset);
            offset += 4;

            if (m_iLength < MinimumRecordSize)
                throw new RecordFormatException("The record " + m_iCode.ToString() + " has a size " + m_iLength +
                                                  " smaller than its minimum size of " + MinimumRecordSize.ToString());

            if (m_iLength > MaximumRecordSize)
                throw new ApplicationFailureException("Record " + ((MsoRecords)m_iCode).ToString() + " (" + m_iCode
                    + ") with size " + m_iLength + " has exceeded the maximum permitted size of " +
                                                      MaximumRecordSize.ToString());

            if (data.Length - offset - m_iLength < 0)
                throw new ApplicationException("Invalid sizes.");

            Data = new byte[m_iLength];
            Array.Copy(data, offset, Data, 0, m_iLength);

            //parse byte array
            AfterDataLoaded();

            offset += m_iLength;
            return offset - iPrevOffset;
        }
        catch (ApplicationException)
        {
            offset = iPrevOffset;
            throw;
        }
    }

    /// <summary>
    /// Saves data to stream in memory representation.
    /// </summary>
    /// <param name="iStream">Destination stream.</param>
    public virtual void WriteWithHeader(Stream iStream)
    {
        WriteWithHeader(iStream, 0, null, null);
    }


    /// <summary>
    /// Saves data to stream in memory representation.
    /// </summary>
    /// <param name="iStream">Destination stream.</param>
    /// <param name="offset">Offset from which record will be inserted.</param>
    /// <param name="lstSST">Array of shared strings offsets.</param>
    /// <param name="lstFormulas">Array of formulas for BiffRecordRaw records.</param>
    public virtual void WriteWithHeader(Stream iStream, int offset, List<int> lstSST,
        List<List<BiffRecordRaw>> lstFormulas)
    {
        byte[] arrData = new byte[8];
        long lPos = iStream.Position;

        iStream.Position += 8;

        WriteContent(iStream, offset, lstSST, lstFormulas);

        long lPosAfterData = iStream.Position;

        iStream.Position = lPos;
        int index = 0;
        BitConverter.GetBytes(VersionAndInstance).CopyTo(arrData, index);
        index += 2;
        BitConverter.GetBytes(m_usMsoCode).CopyTo(arrData, index);
        index += 2;
        BitConverter.GetBytes(m_iLength).CopyTo(arrData, index);
        index += 4;

        iStream.Write(arrData, 0, index);
        iStream.Position = lPosAfterData;
    }


    public override int MaximumRecordSize => GetMaximumSize;
    /// <summary>
    /// Gets the maximum size of the record.
    /// </summary>
    public int GetMaximumSize
    {
        get { return int.MaxValue; }
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Writes record content to a temporary stream.
    /// </summary>
    public override void InfillInternalData(ExcelVersion version)
    {
        MemoryStream iStream = new MemoryStream();
        WriteContent(iStream, 0, null, null);
    }

    /// <summary>
    /// Creates copy of the current object with the specified parent.
    /// </summary>
    public EscherRecord CloneWithParent(EscherRecord parent)
    {
        EscherRecord clonedRecord = (EscherRecord)CloneImpl();
        clonedRecord.m_parent = parent;
        return clonedRecord;
    }

    /// <summary>
    /// Creates copy of the current object.
    /// </summary>
    /// <returns></returns>
    protected virtual object CloneImpl()
    {
        EscherRecord clonedRecord = (EscherRecord)base.Clone();
        if (Data != null)
            clonedRecord.Data = ArrayCloner.CloneByteArray(Data);
        return clonedRecord;
    }


    /// <summary>
    /// Creates copy of the current object.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
        return CloneImpl();
    }

    #endregion

    public virtual void Reset()
    {
    }

    public override void AfterDataLoaded()
    {
        throw new NotSupportedException("This operation is not supported.");
    }

    /// <summary>
    /// Parse the MS office drawing.
    /// </summary>
    /// <param name="iStream">Stream for parsing.</param>
    /// <exception cref="ApplicationFailureException">If record size exceeds permitted size.</exception>
    /// <exception cref="RecordFormatException">If record size less than permitted size.</exception>
    /// <exception cref="ArgumentNullException">If iStream is null value.</exception>
    internal void Parse(Stream iStream)
    {

        if (iStream == null)
            throw new ArgumentNullException("iStream");

        try
        {
            if ((iStream.Length - iStream.Position - 8) < 0)
                throw new ApplicationException("Invalid stream size.");

            VersionAndInstance = ReadUInt16(iStream);
            m_usMsoCode = ReadUInt16(iStream);
            if (m_usMsoCode == 0)
                throw new ApplicationException("Invalid record type.");
            m_iLength = ReadInt32(iStream);

            if (m_iLength < MinimumRecordSize)
                throw new RecordFormatException("The record " + m_iCode.ToString() + " has a size " + m_iLength +
                                                  " smaller than its minimum size of " + MinimumRecordSize.ToString());

            if (m_iLength > MaximumRecordSize)
                throw new ApplicationFailureException("Record " + ((MsoRecords)m_iCode).ToString() + " (" + m_iCode
                    + ") with size " + m_iLength + " has exceeded the maximum permitted size of " +
                                                      MaximumRecordSize.ToString());

            if (iStream.Length - iStream.Position - m_iLength < 0)
                throw new ApplicationException("Invalid sizes.");

            WriteContent(iStream);
        }
        catch (ApplicationException)
        {
            throw;
        }
    }
    #region Public/Internal Static Helper Methods

    /// <summary>
    /// Converts from fixed point value to Double.
    /// </summary>
    /// <param name="fixedValue">Fixed point value.</param>
    /// <returns>Converted value.</returns>
    public static double ToDouble(int fixedValue)
    {
        byte[] floatBytes = BitConverter.GetBytes(fixedValue);
        Double dReturn = BitConverter.ToInt16(floatBytes, 0);
        UInt16 usDecimalPart = BitConverter.ToUInt16(floatBytes, 2);

        Double dRetFract = 0.5;
        ushort usTestBit = 0x8000;
        for (int i = 0; i < 16; ++i)
        {
            if ((usDecimalPart & usTestBit) != 0)
                dReturn += dRetFract;
            dRetFract /= 2;
            usTestBit >>= 1;
        }

        return dReturn;
    }

    /// <summary>
    /// Writes Int32 to stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <param name="value"></param>
    public static void WriteInt32(Stream iStream, int value)
    {
        
        byte[] arrData = BitConverter.GetBytes(value);
        iStream.Write(arrData, 0, arrData.Length);
    }

    /// <summary>
    /// Writes UInt32 to stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <param name="value"></param>
    public static void WriteUInt32(Stream iStream, uint value)
    {
        
        byte[] arrData = BitConverter.GetBytes(value);
        iStream.Write(arrData, 0, arrData.Length);
    }

    /// <summary>
    /// Writes Int16 to stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <param name="value"></param>
    public static void WriteInt16(Stream iStream, Int16 value)
    {
        byte[] arrData = BitConverter.GetBytes(value);
        iStream.Write(arrData, 0, arrData.Length);
    }

    /// <summary>
    /// Writes UInt16 to stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <param name="value"></param>
    public static void WriteUInt16(Stream iStream, UInt16 value)
    {
        byte[] arrData = BitConverter.GetBytes(value);
        iStream.Write(arrData, 0, arrData.Length);
    }

    /// <summary>
    /// Reads Int32 from stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <returns></returns>
    public static int ReadInt32(Stream iStream)
    {
        byte[] arrData = new byte[4];
        iStream.Read(arrData, 0, 4);
        return BitConverter.ToInt32(arrData, 0);
    }

    /// <summary>
    /// Reads UInt32 from stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <returns></returns>
    public static uint ReadUInt32(Stream iStream)
    {
        byte[] arrData = new byte[4];
        iStream.Read(arrData, 0, 4);
        return BitConverter.ToUInt32(arrData, 0);
    }

    /// <summary>
    /// Reads Int16 from stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <returns></returns>
    public static Int16 ReadInt16(Stream iStream)
    {
        byte[] arrData = new byte[2];
        iStream.Read(arrData, 0, 2);
        return BitConverter.ToInt16(arrData, 0);
    }

    /// <summary>
    /// Reads UInt16 from the stream.
    /// </summary>
    /// <param name="iStream"></param>
    /// <returns></returns>
    public static UInt16 ReadUInt16(Stream iStream)
    {
        byte[] arrData = new byte[2];
        iStream.Read(arrData, 0, 2);
        return BitConverter.ToUInt16(arrData, 0);
    }
    #endregion
}
