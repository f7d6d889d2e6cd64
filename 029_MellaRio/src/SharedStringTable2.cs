using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// SST record (class).
/// </summary>
[RecordType(TBIFFRecord.SST)]
[CLSCompliant(false)]
internal class SharedStringTable2 : EncryptedRecordBase
{
    #region Fields
    /// <summary>
    /// Total strings count
    /// </summary>
    uint m_uiSize;
    /// <summary>
    /// Unique strings count
    /// </summary>
    uint m_uiPassedStringsCount;
    /// <summary>
    /// String table
    /// </summary>
    object[] m_sStrings;
    /// <summary>
    /// Offsets of the written strings
    /// </summary>
    int[] m_arrOffsets;
    /// <summary>
    /// Record lengths at the start of each written string
    /// </summary>
    int[] m_arrLengths;
    /// <summary>
    /// Indicates whether data still has to be filled
    /// </summary>
    bool m_bNeedInfill;
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets total strings count
    /// </summary>
    public uint TotalCount
    {
        get { return this.m_uiSize; }
        set { this.m_uiSize = value; }
    }

    /// <summary>
    /// Gets unique strings count
    /// </summary>
    public uint UniqueCount
    {
        get { return this.m_uiPassedStringsCount; }
    }

    /// <summary>
    /// Gets or sets current strings array
    /// </summary>
    public object[] Values
    {
        get { return this.m_sStrings; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("StringTable");

            this.m_sStrings = value;
            this.m_uiPassedStringsCount = (uint)this.m_sStrings.Length;
        }
    }

    /// <summary>
    /// Gets offsets of the written strings
    /// </summary>
    public int[] Offsets
    {
        get
        {
            return this.m_arrOffsets;
        }
    }
    /// <summary>
    /// Gets record lengths at the start of each written string
    /// </summary>
    public int[] Lengths
    {
        get
        {
            return this.m_arrLengths;
        }
    }
    /// <summary>
    /// Gets and sets Inid value
    /// </summary>
    public bool InfillPending
    {
        get
        {
            return this.m_bNeedInfill;
        }
        set
        {
            this.m_bNeedInfill = value;
        }
    }

    /// <summary>
    /// Gets whether the record can be serialized
    /// </summary>
    public override bool CanSerialize
    {
        get
        {
            return true;
        }
    }

    #endregion
    #region Constructors
    /// <summary>
    /// Creates new SST
    /// </summary>
    public SharedStringTable2()
    {
        m_bNeedInfill = true;
    }
    #endregion

    #region Methods

    #region Parse Methods
    /// <summary>
    /// Parse byte data to SST BIFFRORD
    /// </summary>
    public override void Deserialize()
    {
        string strText;
        object objTemp;
        int iCurPos;
        int iRecordsQuantity;
        int iTempIndex;
        int iStringLen;
        byte[] arrRTFData;
        byte[] arrExtData;
        RichTextString2 template;
        RichTextString2 richText;

        this.m_uiSize = this.DataStore.ReadUInt32(0);
        this.m_uiPassedStringsCount = this.DataStore.ReadUInt32(4);

        // Every string takes at least three bytes (length and options).
        if (this.m_uiPassedStringsCount > (uint)Math.Max(0, this.m_iLength - 8) / 3)
            throw new TableLoadException("Unexpected end of string table data.");

        this.m_sStrings = new object[this.m_uiPassedStringsCount];

        iCurPos = 8;
        iRecordsQuantity = this.SegmentOffsets.Count;
        iTempIndex = 0;
        template = new RichTextString2(0);

        for (int i = 0; i < this.m_uiPassedStringsCount; i++)
        {
            if (iCurPos + 3 > this.m_iLength)
                throw new TableLoadException("Unexpected end of string table data.");

            strText = this.ReadStringAt(iCurPos, this.SegmentOffsets, iRecordsQuantity, ref iTempIndex, out iStringLen, out arrRTFData, out arrExtData);

            if (arrRTFData != null && arrRTFData.Length > 0)
            {
                richText = template.CloneDeep();
                richText.SetText(strText);
                richText.LoadFormatRuns(arrRTFData);
                objTemp = richText;
            }
            else
                objTemp = strText;

            this.m_sStrings[i] = objTemp;
            iCurPos += iStringLen;
        }
        this.DataStore.Clear();
    }
    #endregion

    #region Serialize Methods
    /// <summary>
    /// Gets record size, filling data first if needed
    /// </summary>
    /// <param name="objVersion"></param>
    /// <returns></returns>
    public override int GetRecordSize(ExcelVersion objVersion)
    {
        if (this.NeedInfill)
        {
            this.InfillData(objVersion);
            this.NeedInfill = false;
        }
        return this.m_iLength;
    }

    /// <summary>
    /// Writes strings into record data
    /// </summary>
    /// <param name="objVersion"></param>
    public override void Serialize(ExcelVersion objVersion)
    {
        object objTemp;
        RichTextString2 richText;
        int iRunsLength;
        string str;
        RichTextString2.StringType stStringType;
        Encoding enc;
        ushort usStringLength;
        int iStringLength;
        byte[] bChars = null;
        byte[] bRuns = null;
        RecordStreamWriter writer;

        this.SegmentOffsets.Clear();
        this.EstimateCapacity();

        this.m_uiSize = this.m_uiPassedStringsCount;

        this.DataStore.WriteUInt32(0, this.m_uiSize);
        this.DataStore.WriteUInt32(4, this.m_uiPassedStringsCount);

        this.m_iLength = 8;

        this.m_arrOffsets = new int[this.m_uiPassedStringsCount];
        this.m_arrLengths = new int[this.m_uiPassedStringsCount];
        writer = new RecordStreamWriter(this, 4);

        for (int i = 0; i < this.m_uiPassedStringsCount; i++)
        {
            objTemp = this.m_sStrings[i];
            richText = objTemp as RichTextString2;
            iRunsLength = 0;
            stStringType = RichTextString2.StringType.Unicode;
            enc = Encoding.Unicode;

            if (richText != null)
            {
                str = richText.GetText();
                iRunsLength = richText.GetDataLength();
                stStringType = richText.GetFlags();
            }
            else
                str = (string)objTemp;

            if (RawDataRecord.CanCompress(str))
            {
                stStringType = (RichTextString2.StringType)((byte)stStringType & 0xFE);
                enc = Encoding.UTF8;
            }

            usStringLength = (ushort)str.Length;
            iStringLength = enc.GetByteCount(str);

            EnsureBufferSize(ref bChars, iStringLength + 3);
            EnsureBufferSize(ref bRuns, iRunsLength);

            enc.GetBytes(str, 0, usStringLength, bChars, 0);

            if (iRunsLength > 0)
                richText.ReadFrom(bRuns, 0, false);

            this.m_arrOffsets[i] = writer.Position + 4;
            this.m_arrLengths[i] = writer.RecordLength;

            if (writer.BytesWritten < 20)
                writer.BeginRecord();

            writer.WriteUInt16(usStringLength);
            this.WriteStringData(writer, stStringType, iRunsLength, iStringLength, bChars);
            this.WriteFormatRuns(writer, bRuns, iRunsLength);
        }

        this.m_iLength = writer.Limit;
        this.ContinueStart = writer.LastRecordStart;
        writer.Dispose();
    }

    /// <summary>
    /// Writes string options and characters, splitting them across records
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="stStringType"></param>
    /// <param name="iRunsLength"></param>
    /// <param name="iStringLength"></param>
    /// <param name="bChars"></param>
    private void WriteStringData(RecordStreamWriter writer, RichTextString2.StringType stStringType, int iRunsLength, int iStringLength, byte[] bChars)
    {
        int iLength = 0;
        int dataSize;

        do
        {
            writer.WriteByte((byte)stStringType);

            if (iLength == 0 && iRunsLength > 0)
                writer.WriteUInt16((ushort)(iRunsLength / 4));

            if (((byte)stStringType & 0x01) != 0)
                dataSize = Math.Min(writer.BytesWritten, iStringLength - iLength) / 2 * 2;
            else
                dataSize = Math.Min(writer.BytesWritten, iStringLength - iLength);

            writer.Write(bChars, iLength, dataSize);
            iLength += dataSize;

            if (iLength < iStringLength)
                writer.BeginRecord();

            if (((byte)stStringType & 0x01) == 0)
                stStringType = RichTextString2.StringType.NonUnicode;
            else
                stStringType = RichTextString2.StringType.Unicode;
        }
        while (iLength < iStringLength);
    }

    /// <summary>
    /// Writes format runs data
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="bRuns"></param>
    /// <param name="iLen"></param>
    private void WriteFormatRuns(RecordStreamWriter writer, byte[] bRuns, int iLen)
    {
        int len = 0;
        int i;
        if (iLen > 0)
        {
            do
            {
                i = Math.Min(writer.BytesWritten, iLen - len) / 4 * 4;
                writer.Write(bRuns, len, i);
                writer.EndRecord();
                len += i;

                if (len < iLen)
                    writer.BeginRecord();
            }
            while (len < iLen);
        }
    }

    /// <summary>
    /// Calculate new Length of SST record
    /// </summary>
    private void EstimateCapacity()
    {
        object obj;
        RichTextString2 objTemp;
        string str;
        int iLength = 0;

        for (int i = 0; i < this.m_uiPassedStringsCount; i++)
        {
            obj = this.m_sStrings[i];
            objTemp = obj as RichTextString2;

            if (objTemp != null)
            {
                str = objTemp.GetText();
                if (objTemp.GetRunCount() > 0)
                    iLength += objTemp.GetRunCount() * 4 + 2;
            }
            else
            {
                str = (string)obj;
            }

            iLength += str.Length * 2 + 3;
        }
        iLength += iLength / 1000;
        this.DataStore.EnsureCapacity(8 + iLength);
    }

    /// <summary>
    /// Resize among bytes contained by dataArray
    /// </summary>
    /// <param name="dataArray"></param>
    /// <param name="requiredCapacity"></param>
    public static void EnsureBufferSize(ref byte[] dataArray, int requiredCapacity)
    {
        int capacity = (dataArray == null) ? 0 : dataArray.Length;
        if (capacity < requiredCapacity)
            dataArray = new byte[requiredCapacity];
    }

    #endregion

    #endregion

}
