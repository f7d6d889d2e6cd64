using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.FormulaParser;
using MellaRio;
using System.Resources;
using System.Reflection.Emit;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Represent excel record (BIFF8.chm::/html/biffRec_Record_ARRAY.htm)
/// </summary>
/// <remarks>
/// It's abstract class, each record based on it
/// </remarks>
[CLSCompliant(false)]
internal abstract class RawDataRecord : BiffRecordRaw, IDisposable, IRecordStorage
{
	#region Data
	/// <summary>
	/// Array with record's data
	/// </summary>
	protected internal byte[] Data;
	private bool autoGrowData;
	#endregion

	#region Constructors and abstract members
	/// <summary>
	/// Fills the data array from the record's fields.
	/// </summary>
	/// <param name="version">The version of the spreadsheet application that the file is saved in</param>
	public abstract void InfillInternalData(ExcelVersion version);

	/// <summary>
	/// Parses the record's fields after the data array was loaded.
	/// </summary>
	public abstract void AfterDataLoaded();

	protected RawDataRecord()
	{
		if (NeedDataArray)
		{
			Data = new byte[0];
		}
	}

	protected RawDataRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	protected RawDataRecord(BinaryReader reader, out int itemSize)
		: base(reader.BaseStream, out itemSize)
	{
	}

	protected RawDataRecord(int length)
		: base(length)
	{
		if (length < 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		Data = new byte[length];
	}

	/// <summary>
	/// Releases the record when it was not disposed.
	/// </summary>
	~RawDataRecord()
	{
		Dispose();
	}
	#endregion

	#region Accessors
	/// <summary>
	/// Get Array with record's data
	/// </summary>
	public override byte[] GetRawData()
	{
		if (NeedInfill)
		{
			this.InfillInternalData(ExcelVersion.Version97to2003);
		}
		return Data;
	}

	/// <summary>
	/// Set Array with record's data, a null value is ignored
	/// </summary>
	public override void SetRawData(byte[] value)
	{
		if (value == null)
			return;
		Data = value;
	}

    public override bool GetAutoGrowData()
    {
        return autoGrowData;
    }

    public override void SetAutoGrowData(bool value)
    {
        autoGrowData = value;
    }
	#endregion

	#region IStreamable Members
    /// <summary>
    /// Writes the record header and data into a stream.
    /// </summary>
    /// <param name="temporaryWriter">The writer.</param>
    /// <param name="dataProvider">Originating data provider.</param>
    /// <param name="encryptor">The encryptor.</param>
    /// <param name="storedAtBytes">Position of the record in the stream.</param>
    /// <returns>
    /// The number of stored bytes.
    /// </returns>
    /// <remarks>This is a virtual method and can be overridden.</remarks>
    public override int Serialize(BinaryWriter temporaryWriter, DataProvider dataProvider, IEncryptor encryptor, int storedAtBytes)
    {
		return this.Serialize(temporaryWriter, encryptor, storedAtBytes);
	}

    // Fills the record's data before it is written (the step Serialize takes first; RecordTable3.Serialize calls it).
    internal void PrepareForSave(ExcelVersion version)
    {
        if (NeedInfill)
            this.InfillInternalData(version);
        else
            NeedInfill = true;
    }

    /// <summary>
    /// Writes the record header and data into a stream.
    /// </summary>
    /// <param name="temporaryWriter">The writer.</param>
    /// <param name="encryptor">The encryptor.</param>
    /// <param name="storedAtBytes">Position of the record in the stream.</param>
    /// <returns>
    /// The number of stored bytes.
    /// </returns>
    /// <remarks>This is a virtual method and can be overridden.</remarks>
    public virtual int Serialize(BinaryWriter temporaryWriter, IEncryptor encryptor, int storedAtBytes)
    {
        int length;

        if (temporaryWriter == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (NeedInfill)
            this.InfillInternalData(ExcelVersion.Version97to2003);
        else
            NeedInfill = true;

        if (m_iLength < 0)
            throw new ApplicationException("Unknown TypeCode " + TypeCode.ToString());

        temporaryWriter.Write((ushort)m_iCode);
        temporaryWriter.Write((ushort)m_iLength);
        storedAtBytes += 4;

        length = this.Data != null ? this.Data.Length : 0;
        if (length < m_iLength)
            throw new ApplicationException(RecordTableEnumerator.b("", 15) + GetType().Name);

        if (length > 0)
        {
            if (encryptor != null)
            {
                var decodingOffset = StartDecodingOffset;
                encryptor.Encrypt(new DataProvider(Data), decodingOffset, m_iLength - decodingOffset, storedAtBytes + decodingOffset);
            }
            temporaryWriter.Write(this.Data, 0, m_iLength);
        }
        return m_iLength + 4;
    }

	/// <summary>
	/// Parses object structure from array
	/// </summary>
	/// <param name="dataProvider">An instance of <see cref="DataProvider"/>.</param>
	/// <param name="offset">Where object starts in array</param>
	/// <param name="recordLength">Length of record's data</param>
	/// <param name="version">The version of the spreadsheet application that the file was saved in</param>
    /// <remarks>This is a virtual method and can be overridden.</remarks>
	public override void ParseStructure(DataProvider dataProvider, int offset, int recordLength, ExcelVersion version)
	{
        Data = new byte[recordLength];
        m_iLength = recordLength;
        dataProvider.CopyTo(offset, Data, 0, recordLength);
        AfterDataLoaded();

        if (!NeedDataArray)
        {
            Data = new byte[0];
            AutoGrowData = true;
        }
	}

	/// <summary>
	/// Infill internal structures before writing
	/// </summary>
	/// <param name="dataProvider">The DataProvider</param>
	/// <param name="offset">Excel file offset which this record instance will start at</param>
	/// <param name="version">The version of the spreadsheet application that the file was saved in</param>
    /// <remarks>This is a virtual method and can be overridden.</remarks>
	public override void InfillInternalData(DataProvider dataProvider, int offset, ExcelVersion version)
	{
		if (dataProvider == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

		this.InfillInternalData(ExcelVersion.Version97to2003);
		if (m_iLength > 0)
			dataProvider.WriteBytes(offset, this.Data, 0, m_iLength);
	}

	#endregion
	#region IRecordStorage Members
	/// <summary>
	/// Check value boundary (for GetX/SetX() methods)
	/// Throw if fails
	/// </summary>
    /// <param name="index">Index in array</param>
    /// <param name="needSize">Size (in bytes) that must be allocated in array</param>
	protected void ValidateRange(int index, int needSize)
	{
		int ac = this.Data.Length;

		if (index < 0 || index > ac)
			throw new ArgumentOutOfRangeException("", "");
		if (needSize < 0 || needSize > ac)
			throw new ArgumentOutOfRangeException("", "");
		if (index + needSize > ac)
			throw new ArgumentException("", "");
	}

	/// <summary>
	/// Return byte subarray from local array
	/// Allowed to set needSize = 0 which means that user required empty array
	/// </summary>
    /// <param name="index">Subarray start position</param>
    /// <param name="needSize">Subarray length</param>
    /// <returns>Return byte subarray from local array</returns>
	protected byte[] ReadBytes(int index, int needSize)
	{
		if (needSize == 0)
			return new byte[0];
		this.ValidateRange(index, needSize);
		byte[] ret = new byte[needSize];
		Buffer.BlockCopy(this.Data, index, ret, 0, needSize);
		return ret;
	}

	/// <summary>
	/// Return one byte from local array
	/// </summary>
    /// <param name="index">Byte position</param>
    /// <returns>Return one byte from local array</returns>
	protected byte ReadByte(int index)
	{
		this.ValidateRange(index, 1);
		return this.Data[index];
	}

	/// <summary>
	/// Return ushort from local array
	/// </summary>
    /// <param name="index">Unsigned short value start position</param>
    /// <returns>Return ushort from local array</returns>
	protected ushort ReadUInt16(int index)
	{
		this.ValidateRange(index, 2);
		return BitConverter.ToUInt16(this.Data, index);
	}

	/// <summary>
	/// Return Int16 from local array
	/// </summary>
    /// <param name="index">Short value start position</param>
    /// <returns>Return Int16 from local array</returns>
	protected short ReadInt16(int index)
	{
		this.ValidateRange(index, 2);
		return BitConverter.ToInt16(this.Data, index);
	}

	/// <summary>
	/// Return Int32 from local array
	/// </summary>
    /// <param name="index">Integer value start position</param>
    /// <returns>Return Int32 from local array</returns>
	protected int ReadInt32(int index)
	{
		this.ValidateRange(index, 4);
		return BitConverter.ToInt32(this.Data, index);
	}

	/// <summary>
	/// Return UInt32 from local array
	/// </summary>
    /// <param name="index">Unsigned integer value start position</param>
    /// <returns>Return UInt32 from local array</returns>
	protected uint ReadUInt32(int index)
	{
		this.ValidateRange(index, 4);
		return BitConverter.ToUInt32(this.Data, index);
	}

	/// <summary>
	/// Return Int64 from local array
	/// </summary>
    /// <param name="index">Long value start position</param>
    /// <returns>Return Int64 from local array</returns>
	protected long ReadInt64(int index)
	{
		this.ValidateRange(index, 8);
		return BitConverter.ToInt64(this.Data, index);
	}

	/// <summary>
	/// Return UInt64 from local array
	/// </summary>
    /// <param name="index">Unsigned long value start position</param>
    /// <returns>Return UInt64 from local array</returns>
	protected ulong ReadUInt64(int index)
	{
		this.ValidateRange(index, 8);
		return BitConverter.ToUInt64(this.Data, index);
	}

	/// <summary>
	/// Return Float from local array
	/// </summary>
    /// <param name="index">Float value start position</param>
    /// <returns>Return Float from local array</returns>
	protected float ReadSingle(int index)
	{
		this.ValidateRange(index, 4);
		return BitConverter.ToSingle(this.Data, index);
	}

	/// <summary>
	/// Return Double from local array
	/// </summary>
    /// <param name="index">Double value start position</param>
    /// <returns>Return Double from local array</returns>
	protected double ReadDouble(int index)
	{
		this.ValidateRange(index, 8);
		return BitConverter.ToDouble(this.Data, index);
	}

	/// <summary>
	/// Return Boolean value from local array
	/// </summary>
    /// <param name="index">Boolean value start position</param>
    /// <param name="bitPos">Boolean value position, can be a value between 0-7</param>
    /// <returns>Return Boolean value from local array</returns>
	protected bool ReadBit(int index, int bitPos)
	{
		if (bitPos < 0 || bitPos > 7)
			throw new ArgumentOutOfRangeException("");
		
		this.ValidateRange(index, 1);
		return (this.Data[index] & (1 << bitPos)) != 0;
	}


	/// <summary>
	/// String data with 16-bit length and some flags prepended to it
    /// </summary>
    /// <param name="index">String value start position</param>
    /// <param name="hasDoubleByteChars">Out param - true if string has DoubleByte chars, false otherwise</param>
    /// <returns>Return string data with 16-bit length and some flags prepended to it</returns>
	protected string ReadString(ref int index, out bool hasDoubleByteChars)
	{
		int length = this.ReadUInt16(index);
		index += 2;

		hasDoubleByteChars = false;
		if (length > 0)
		{
			int chLen;
			string ret = this.ReadCharacters(index, length, out chLen);

			index += (chLen + 1);
			hasDoubleByteChars = (chLen == length);
			return ret;
		}
		index += 1;
		return string.Empty;
	}

	/// <summary>
	/// String data with 16-bit length and some flags prepended to it
    /// </summary>
    /// <param name="index">Index in array</param>
    /// <returns>Return string data with 16-bit length and some flags prepended to it</returns>
    protected string ReadCompactString(ref int index)
	{
		bool noDoubleByteChars;
		return this.ReadString(ref index, out noDoubleByteChars);
	}

	/// <summary>
	/// String data with single/double byte chars according to flags variable
    /// </summary>
    /// <param name="index">Start position</param>
    /// <param name="length">Length</param>
    /// <returns>Return string data with single/double byte chars according to flags variable</returns>
	protected string ReadString(ref int index, int length)
	{
		if (length > 0)
		{
			int chLen;
			string ret = this.ReadCharacters(index, length, out chLen);
			
			index += (chLen + 1);
			return ret;
		}
		return string.Empty;
	}

	/// <summary>
	/// Return string prefixed with its 8-bit length
    /// </summary>
    /// <param name="index">Start position</param>
    /// <returns>Return string prefixed with its 8-bit length</returns>
    protected string ReadByteLengthString(int index)
	{
		byte num = this.Data[index];

		return this.ReadCharacters(index + 1, num);
	}

	/// <summary>
	/// Return string prefixed with its 8-bit length
    /// </summary>
    /// <param name="index">Start position</param>
    /// <param name="realLength">Out param which return the real length of string</param>
    /// <returns>Return string prefixed with its 8-bit length</returns>
    protected string ReadByteLengthString(int index, out int realLength)
	{
		byte num = this.Data[index];

		return this.ReadCharacters(index + 1, num, out realLength);
	}

	/// <summary>
	/// Return string data with single/double byte chars according to flags variable
    /// </summary>
    /// <param name="index">Start position</param>
    /// <param name="length">The whole length of the string</param>
    /// <returns>Return string data with single/double byte chars according to flags variable</returns>
	protected internal string ReadCharacters(int index, int length)
	{
		int temp;

		return this.ReadCharacters(index, length, out temp);
	}

	/// <summary>
	/// Return string data with single/double byte chars according to flags variable
    /// </summary>
    /// <param name="index">Start position</param>
    /// <param name="length">The whole length of the string</param>
    /// <param name="realLength">Out param which return the real length of string</param>
    /// <returns>return string data with single/double byte chars according to flags variable</returns>
    protected internal string ReadCharacters(int index, int length, out int realLength)
	{
		return this.ReadCharacters(index, length, out realLength, false);
	}

	/// <summary>
	/// Return string data with single/double byte chars according to flags variable.
    /// </summary>
    /// <param name="index">Start position</param>
    /// <param name="length">The whole length of the string</param>
    /// <param name="realLength">Out param which return the real length of string</param>
    /// <param name="isUInt16Length">Indicates whether the length already counts bytes of a double byte string</param>
    /// <returns>Return string data with single/double byte chars according to flags variable</returns>
    protected internal string ReadCharacters(int index, int length, out int realLength, bool isUInt16Length)
	{
		byte chFlags = Data[index];
		int byteCount = (chFlags == 0 || isUInt16Length) ? length : 2 * length;

		if (index + 1 + byteCount > m_iLength)
			throw new TableLoadException(string.Format(RecordTableEnumerator.b("", 4), TypeCode));

		if (chFlags == 0)
		{
			realLength = length;
			this.ValidateRange(index + 1, length);
			return LatinEncoding.GetString(Data, index + 1, length);
		}

		realLength = isUInt16Length ? length : length * 2;
		this.ValidateRange(index + 1, realLength);
		return Encoding.Unicode.GetString(Data, index + 1, realLength);
	}

        /// <summary>
        /// Return rich string data with single/double byte chars that may be split by record breaks
        /// </summary>
        /// <param name="index">Start position</param>
        /// <param name="offsets">The break offsets</param>
        /// <param name="pos">Current pos</param>
        /// <param name="runPos">Current break position</param>
        /// <param name="realLength">Out param which return the number of bytes read</param>
        /// <param name="formattingRuns">Out param which return the formatting runs of the string</param>
        /// <param name="extendedData">Out param which return the extended data of the string</param>
        /// <returns>return string data with single/double byte chars according to flags variable</returns>
        protected string ReadRichString(int index, IList<int> offsets, int pos, ref int runPos, out int realLength, out byte[] formattingRuns, out byte[] extendedData)
        {
            string prevcl = null;
            int byteCount = 3;
            formattingRuns = null;
            extendedData = null;
            int start = index;
            this.ValidateRange(start, 3);
            ushort length = BitConverter.ToUInt16(Data, start); // string length
            byte flags = Data[start + 2];
            bool wideChars = (flags & 0x1) == 1;
            bool extFileRefIncluded = (flags & 0x04) != 0;
            bool richStringIncluded = (flags & 0x08) != 0;
            int headerSize = 3;
            short noOfRunsInThisString = 0;
            int extendedRunByteCount = 0;

            if (richStringIncluded)
            {
                noOfRunsInThisString = ReadInt16(start + headerSize);
                headerSize += 2;
                byteCount += 2;
            }

            if (extFileRefIncluded)
            {
                extendedRunByteCount = ReadInt32(start + headerSize);
                headerSize += 4;
                byteCount += 4;
            }

            int position = start + headerSize;
            int readChars = 0;
            Encoding enc = wideChars ? Encoding.Unicode : LatinEncoding;

            while (readChars < length)
            {
                int remaining = wideChars ? (length - readChars) * 2 : length - readChars;
                int pos2 = FindNextBreak(offsets, pos, position, ref runPos);
                int len2 = pos2 - position;

                if (remaining <= len2)
                {
                    this.ValidateRange(position, remaining);
                    string clstr = enc.GetString(Data, position, remaining);
                    prevcl = prevcl == null ? clstr : prevcl + clstr;
                    byteCount += remaining;
                    break;
                }

                this.ValidateRange(position, len2);
                string part = enc.GetString(Data, position, len2);
                prevcl = prevcl == null ? part : prevcl + part;
                readChars += wideChars ? len2 / 2 : len2;

                this.ValidateRange(position + len2, 1);
                byte chunkFlag = Data[position + len2];
                if (len2 == 0 && chunkFlag != 0 && chunkFlag != 1)
                    throw new TableLoadException(string.Format(RecordTableEnumerator.b("", 4), TypeCode));
                if (chunkFlag == 0 || chunkFlag == 1)
                {
                    wideChars = chunkFlag == 1;
                    enc = wideChars ? Encoding.Unicode : LatinEncoding;
                    position++;
                    byteCount++;
                }

                position += len2;
                byteCount += len2;
            }

            if (richStringIncluded)
            {
                int runsSize = noOfRunsInThisString * 4;
                formattingRuns = ReadBytes(start + byteCount, runsSize);
                byteCount += runsSize;
            }

            if (extFileRefIncluded)
            {
                extendedData = ReadBytes(start + byteCount, extendedRunByteCount);
                byteCount += extendedRunByteCount;
            }

            realLength = byteCount;
            if (prevcl != null)
                return prevcl;
            return string.Empty;
        }

	/// <summary>
	/// Return TAddr structure from array
	/// </summary>
    /// <param name="index">Start index</param>
    /// <returns>Return TAddr structure from array</returns>
	protected TAddr ReadAddress(int index)
	{
		TAddr Addr = new TAddr();
		Addr.FirstRow = this.ReadUInt16(index);
		Addr.LastRow = this.ReadUInt16(index + 2);
		Addr.FirstCol = this.ReadUInt16(index + 4);
		Addr.LastCol = this.ReadUInt16(index + 6);
		return Addr;
	}

	/// <summary>
	/// Get rectangle from local array
        /// </summary>
        /// <param name="index">Start position</param>
        /// <returns>Return Rectangle structure from array</returns>
        protected Rectangle ReadRectangle(int index)
        {
            int top = this.ReadUInt16(index);
            int bottom = this.ReadUInt16(index + 2);
            int left = this.ReadUInt16(index + 4);
            int right = this.ReadUInt16(index + 6);

            // use FromLTRB instead of new Rectangle(LTWH) because of LastCol and LastRow is included in range.
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

	/// <summary>
	/// If local array is null, init it, else grow it to neccessary length
	/// Used by SetX methods to allocate memory if neccessary
        /// </summary>
        /// <param name="index">Start position</param>
        /// <param name="needSize">Length from start position</param>
	protected void GrowBuffer(int index, int needSize)
	{
		if (this.Data != null && index + needSize <= this.Data.Length)
			return;

		int oldLength = this.Data != null ? this.Data.Length : 0;
		int maxSizeMemory = System.Math.Min(index * 2 + needSize + 16, MaximumRecordSize);

		if (maxSizeMemory <= oldLength)
			return;

		byte[] newData = new byte[maxSizeMemory];

		if (oldLength > 0)
			System.Buffer.BlockCopy(this.Data, 0, newData, 0, oldLength);
		this.Data = newData;
	}

	/// <summary>
	/// Sets the size of the local array
        /// </summary>
        /// <param name="size">The new size of the array</param>
        protected internal void ResizeData(int size)
        {
            if (size < this.Data.Length)
                // It is already larger, can't do anything.
                return;

            var newData = new byte[size];

            Buffer.BlockCopy(this.Data, 0, newData, 0, Data.Length);

            this.Data = newData;
        }
	/// <summary>
	/// Copies input array into local array
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="array">Byte array</param>
        /// <param name="startIndex">Start position in input array</param>
        /// <param name="needSize">Total length for copy</param>
        protected internal void WriteBytes(int dataIndex, byte[] array, int startIndex, int needSize)
	{
		if (array == null)
			throw new ArgumentNullException("array");
		if (startIndex < 0)
			throw new ArgumentOutOfRangeException("start_index");
            if (needSize < 0)
                throw new ArgumentOutOfRangeException("need_size");
            if (startIndex + needSize > array.Length)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));

            if (AutoGrowData)
                this.GrowBuffer(dataIndex, needSize);
            else if (dataIndex + needSize > this.Data.Length)
                throw new ArgumentOutOfRangeException("data_index");
		
		Buffer.BlockCopy(array, startIndex, this.Data, dataIndex, needSize);
        }
        /// <summary>
        /// Writes array value to internal array
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="array">Byte array</param>
        protected internal void WriteByteArray(int dataIndex, byte[] array)
        {
            this.WriteBytes(dataIndex, array, 0, array.Length);
        }

        /// <summary>
        /// Writes byte value to internal array
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Byte value</param>
	protected internal void WriteByte(int dataIndex, byte value)
	{
            if(AutoGrowData)
                this.GrowBuffer(dataIndex, 1);

            Data[dataIndex] = value;
        }


        /// <summary>
        /// this function writes byte value to internal array multiple times
        /// used to add byte for e.g. space in a string
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Byte value</param>
        /// <param name="count">No of times to be added</param>
        protected internal void FillBytes(int dataIndex, byte value, int count)
        {
            byte[] array = new byte[count];

            for (int i = 0; i < count; i++)
            {
                array[i] = value;
            }

            this.WriteBytes(dataIndex, array, 0, count);

        }

        /// <summary>
	/// Writes ushort value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">UInt16 value</param>
	protected internal void WriteUInt16(int dataIndex, ushort value)
	{

            //high and low to store or use
		byte low, high;
            
            if (AutoGrowData)
                this.GrowBuffer(dataIndex, 2);

		low = (byte)(value & 0xFF);
		high = (byte)((value >> 8) & 0xFF);

            Data[dataIndex] = low;
            Data[dataIndex + 1] = high;
        }

	/// <summary>
	/// Writes short value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Int16 value</param>
	protected internal void WriteInt16(int dataIndex, short value)
	{
		this.WriteBytes(dataIndex, BitConverter.GetBytes(value), 0, 2);
        }

        /// <summary>
        /// Writes Integer value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Integer value</param>
	protected internal void WriteInt32(int dataIndex, int value)
	{
            if (AutoGrowData)
                this.GrowBuffer(dataIndex, 4);
            
            System.Buffer.BlockCopy(BitConverter.GetBytes(value), 0, Data, dataIndex, 4);
        }

        /// <summary>
        /// Writes Unsigned Int value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Integer value</param>
	protected internal void WriteUInt32(int dataIndex, uint value)
	{
		this.WriteBytes(dataIndex, BitConverter.GetBytes(value), 0, 4);
        }

        /// <summary>
        /// Writes Int64 value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Long value</param>
	protected internal void WriteInt64(int dataIndex, long value)
	{
		this.WriteBytes(dataIndex, BitConverter.GetBytes(value), 0, 8);
        }

        /// <summary>
        /// Writes UInt64 value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Long value</param>
	protected internal void WriteUInt64(int dataIndex, ulong value)
	{
		this.WriteBytes(dataIndex, BitConverter.GetBytes(value), 0, 8);
        }
        /// <summary>
        /// Writes Single (float) value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Float value</param>
	protected internal void WriteSingle(int dataIndex, float value)
	{
		this.WriteBytes(dataIndex, BitConverter.GetBytes(value), 0, 4);
        }

        /// <summary>
        /// Writes Double value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Double value</param>
	protected internal void WriteDouble(int dataIndex, double value)
	{
		this.WriteBytes(dataIndex, BitConverter.GetBytes(value), 0, 8);
        }
        /// <summary>
        /// Writes boolean value to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">Boolean value</param>
        /// <param name="bitPos">Boolean value position</param>
        protected internal void WriteBit(int dataIndex, bool value, int bitPos)
        {
            if (bitPos < 0 || bitPos > 7)
                throw new ArgumentOutOfRangeException("bit_pos");

            if (AutoGrowData)
                this.GrowBuffer(dataIndex, 1);
            
            if (value)
                this.Data[dataIndex] |= (byte)(1 << bitPos);
            else
                this.Data[dataIndex] &= (byte)(~(1 << bitPos));

        }

	/// <summary>
	/// Writes string data with a flag byte, nothing is written for an empty string
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        /// <param name="isCompressed">Indicate if string is written with single byte chars</param>
        protected internal void WriteStringWithFlag(ref int dataIndex, string value, bool isCompressed)
        {
            if (value == null || value.Length == 0)
                return;

            Encoding enc;
            byte[] arr;
		
            if (isCompressed)
            {
                enc = Encoding.ASCII;
            }
            else
            {
                enc = Encoding.Unicode;
            }
            arr = enc.GetBytes(value);

            this.WriteByte(dataIndex, (byte)(isCompressed ? 0 : 1));
            this.WriteBytes(dataIndex + 1, arr, 0, arr.Length);
            dataIndex = dataIndex + arr.Length + 1;

        }
        /// <summary>
        /// Writes string data with flag, compressed when it holds only ASCII chars
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        protected internal int WriteAdaptiveString(int dataIndex, string value)
        {
            if (IsAsciiString(value))
            {
                return WriteStringContentWithOptions(dataIndex, value, true, true);
            }
            else
            {
                return WriteStringContent(dataIndex, value);
            }
        }

        internal static bool IsAsciiString(string value)
        {
            if (value != null)
            {
                int totalLength = value.Length;
                for (int i = 0; i < totalLength; i++)
                {
                    if (value[i] > sbyte.MaxValue)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes unicode string data with flag
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        protected internal int WriteStringContent(int dataIndex, string value)
        {
            return WriteStringContentWithOptions(dataIndex, value, false, false);
        }

	/// <summary>
	/// Writes string data with flag
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        /// <param name="writeEmptyFlag">Indicate if a flag byte is written for an empty string</param>
        /// <param name="isCompressed">Indicate if string is written with single byte chars</param>
        protected internal int WriteStringContentWithOptions(int dataIndex, string value, bool writeEmptyFlag, bool isCompressed)
        {
            if (value == null || value.Length == 0)
            {
                if (!writeEmptyFlag)
                    return 0;
                this.WriteByte(dataIndex, 0);
                return 1;
            }

            Encoding enc;
            byte[] arr;
            byte num;
            if (isCompressed)
            {
                enc = Encoding.ASCII;
                num = 0;
            }
            else
            {
                enc = Encoding.Unicode;
                num = 1;
            }

            arr = enc.GetBytes(value);
            this.WriteByte(dataIndex, num);
            this.WriteBytes(dataIndex + 1, arr, 0, arr.Length);
            return arr.Length + 1;


        }

        /// <summary>
        /// Writes string value with 8-bit length to internal array
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        protected internal int WriteByteLengthString(int dataIndex, string value)
        {
            this.WriteByte(dataIndex, (byte)value.Length);
            return this.WriteStringContent(dataIndex + 1, value) + 1;
        }

        /// <summary>
        /// Writes unicode string for e.g. file name
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        protected internal int WriteUInt16LengthString(int dataIndex, string value)
        {
            ushort byteLen;

            if (value == null)
                byteLen = 0;
            else
                byteLen = (ushort)value.Length;

            this.WriteUInt16(dataIndex, byteLen);
            return 2 + this.WriteStringContent(dataIndex + 2, value);
        }

        /// <summary>
        /// Writes unicode string for e.g. file name
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="value">String value</param>
        /// <param name="writeEmptyFlag">Indicate if a flag byte is written for an empty string</param>
        /// <param name="isCompressed">Indicate if string is written with single byte chars</param>
        protected internal int WriteUInt16LengthString(int dataIndex, string value, bool writeEmptyFlag, bool isCompressed)
        {
            this.WriteUInt16(dataIndex, (ushort)value.Length);
            return 2 + this.WriteStringContentWithOptions(dataIndex + 2, value, writeEmptyFlag, isCompressed);
        }

        /// <summary>
        /// Writes string data with length and flags prepended to it
        /// </summary>
	protected internal void WriteUInt16LengthStringWithFlag(ref int dataIndex, string value)
        {
            this.WriteUInt16(dataIndex, (ushort)value.Length);
            dataIndex += 2;
            this.WriteStringWithFlag(ref dataIndex, value, false);
        }

        /// <summary>
        /// Writes string data with length and flags prepended to it
        /// </summary>
        protected internal void WriteUInt16LengthStringWithFlag(ref int dataIndex, string value, bool isCompressed)
        {
            this.WriteUInt16(dataIndex, (ushort)value.Length);
            dataIndex += 2;
            this.WriteStringWithFlag(ref dataIndex, value, isCompressed);
        }

	/// <summary>
	/// Writes TAddr structure object to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="addr">TAddr structure object</param>
        protected internal void WriteAddress(int dataIndex, TAddr addr)
	{
		this.WriteUInt16(dataIndex, (ushort)addr.FirstRow);
		this.WriteUInt16(dataIndex + 2, (ushort)addr.LastRow);
		this.WriteUInt16(dataIndex + 4, (ushort)addr.FirstCol);
		this.WriteUInt16(dataIndex + 6, (ushort)addr.LastCol);
	}

	/// <summary>
	/// Writes a rectangle to internal array.
        /// </summary>
        /// <param name="dataIndex">Start position in array</param>
        /// <param name="area">Address range.</param>
        protected internal void WriteRectangle(int dataIndex, Rectangle area)
        {
            this.WriteUInt16(dataIndex, (ushort)area.Top);
            this.WriteUInt16(dataIndex + 2, (ushort)area.Bottom);
            this.WriteUInt16(dataIndex + 4, (ushort)area.Left);
            this.WriteUInt16(dataIndex + 6, (ushort)area.Right);
        }

	/// <summary>
	/// Sorts relations' fields and returns fields positions
	/// </summary>
        /// <returns>Sorted field</returns>
        protected SortedList<FieldLayoutAttribute, FieldInfo> BuildFieldMap()
	{
		// Find cached structure
		SortedList<FieldLayoutAttribute, FieldInfo> fieldPositions;

		if (BiffRecordRaw.dsf.TryGetValue(m_iCode, out fieldPositions))
			return fieldPositions;

		//Sorting class fields according to attributes
		FieldInfo[] fieldCollection;
		{
			Type type = GetType();
			fieldCollection = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		}
		fieldPositions = new SortedList<FieldLayoutAttribute, FieldInfo>(new SortKeyComparer());
		for (int i = 0, count = fieldCollection.Length; i < count; ++i)
		{
			FieldInfo field = fieldCollection[i];
			object[] attributeCollection = field.GetCustomAttributes(typeof(FieldLayoutAttribute), true);
			if (attributeCollection.Length > 0)
				fieldPositions.Add((FieldLayoutAttribute)attributeCollection[0], field);
		}
		BiffRecordRaw.dsf[m_iCode] = fieldPositions;
		return fieldPositions;
	}

	/// <summary>
	/// Parses relative fields
	/// </summary>
	protected void ReadFieldValues()
	{
		// process attributes and infill instance by data from array
		SortedList<FieldLayoutAttribute, FieldInfo> fieldPositions = BuildFieldMap();
		Debug.IndentLevel = 1;
		IList<FieldLayoutAttribute> relations = fieldPositions.Keys;
		IList<FieldInfo> fields = fieldPositions.Values;
		for (int i = 0, count = fieldPositions.Count; i < count; ++i)
		{
			FieldLayoutAttribute relation = relations[i];
			FieldInfo field = fields[i];
			field.SetValue(this, GetStorageComponentValue(relation));
		}
		Debug.IndentLevel = 0;
	}

	/// <summary>
	/// Gets the value of the field described by the attribute
	/// </summary>
        /// <param name="value">FieldLayoutAttribute value</param>
        /// <returns>Value read from the array</returns>
        protected object GetStorageComponentValue(FieldLayoutAttribute value)
	{
		int index = value.Offset;

		if (value.IsBit)
			return ReadBit(value.Offset, value.Length);

		if (value.IsString)
		{
			byte length = Data[value.Offset];
			return ReadCharacters(value.Offset + 1, length);
		}

		if (value.IsString16Bit)
		{
			ushort len = ReadUInt16(value.Offset);
			if (len > 0)
				return ReadCharacters(value.Offset + 2, len);
			return string.Empty;
		}

		if (value.IsOemString)
		{
			byte len2 = Data[value.Offset];
			if (value.Offset + len2 > Data.Length)
				throw new TableLoadException(RecordTableEnumerator.b("", 19));
			if (len2 == 0)
				return "";
			return LatinEncoding.GetString(ReadBytes(value.Offset + 1, len2), 0, len2);
		}

		if (value.IsOemString16Bit)
		{
			ushort len3 = ReadUInt16(value.Offset);
			if (value.Offset + len3 + 2 > Data.Length)
				throw new TableLoadException(RecordTableEnumerator.b("", 19));
			if (len3 == 0)
				return "";
			return LatinEncoding.GetString(ReadBytes(value.Offset + 2, len3), 0, len3);
		}

		switch (value.Length)
		{
			case 1:
				return ReadByte(index);
			case 2:
				if (value.IsSigned)
					return ReadInt16(index);
				return ReadUInt16(index);
			case 4:
				if (value.IsFloat)
					return ReadSingle(index);
				if (value.IsSigned)
					return ReadInt32(index);
				return ReadUInt32(index);
			case 8:
				if (value.IsFloat)
					return ReadDouble(index);
				if (value.IsSigned)
					return ReadInt64(index);
				return ReadUInt64(index);
		}
		throw new ApplicationException("Unknown DataStorageType " + TypeCode + " in record " + RecordCode);
	}

	/// <summary>
	/// Writes the field values into the array and returns the length of the data
	/// </summary>
	protected int WriteFieldValues()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> columns = BuildFieldMap();

		//save and restore AutoGrow property
		bool tmp = AutoGrowData;
		AutoGrowData = true;

		int index = 0, position = 0;
		IList<FieldLayoutAttribute> relations = columns.Keys;
		IList<FieldInfo> fields = columns.Values;
		for (int i = 0, count = columns.Count; i < count; ++i)
		{
			FieldLayoutAttribute relation = relations[i];
			FieldInfo field = fields[i];
			object value = field.GetValue(this);
			index = SetStorageComponent(relation, value);
			position = Math.Max(position, relation.Offset + index);
		}

		AutoGrowData = tmp;

		return position;
	}

	/// <summary>
	/// Stores specified attribute's value in array
	/// </summary>
        /// <param name="information">Attribute</param>
        /// <param name="thatObj">Value</param>
        /// <returns>Length of stored data</returns>
        protected int SetStorageComponent(FieldLayoutAttribute information, object thatObj)
	{
		int position = information.Offset;

		if (information.IsOemString)
		{
			byte[] ansiByteCharacters = LatinEncoding.GetBytes((string)thatObj);
			WriteByte(position, (byte)ansiByteCharacters.Length);
			WriteBytes(position + 1, ansiByteCharacters, 0, ansiByteCharacters.Length);
			return 1 + ansiByteCharacters.Length;
		}

		if (information.IsOemString16Bit)
		{
			byte[] ansiWordCharacters = LatinEncoding.GetBytes((string)thatObj);
			WriteUInt16(position, (ushort)ansiWordCharacters.Length);
			WriteBytes(position + 2, ansiWordCharacters, 0, ansiWordCharacters.Length);
			return 2 + ansiWordCharacters.Length;
		}

		if (information.IsString)
		{
			string byteString = (string)thatObj;
			byte[] unicodeByteCharacters = Encoding.Unicode.GetBytes(byteString);

			WriteByte(position, (byte)byteString.Length);
			WriteByte(position + 1, 1);
			WriteBytes(position + 2, unicodeByteCharacters, 0, unicodeByteCharacters.Length);
			return 2 + unicodeByteCharacters.Length;
		}

		if (information.IsString16Bit)
		{
			string wordString = (string)thatObj;
			int charCount = wordString != null ? wordString.Length : 0;
			int length = 2;

			WriteUInt16(position, (ushort)charCount);
			if (charCount > 0)
			{
				byte[] unicodeWordCharacters = Encoding.Unicode.GetBytes(wordString);
				WriteByte(position + 2, 1);
				WriteBytes(position + 3, unicodeWordCharacters, 0, unicodeWordCharacters.Length);
				length = 3 + unicodeWordCharacters.Length;
			}
			return length;
		}

		if (information.IsBit)
		{
			WriteBit(position, (bool)thatObj, information.Length);
			return 0;
		}

		switch (information.Length)
		{
			case 1:
				WriteByte(position, (byte)thatObj);
				break;
			case 2:
				if (information.IsSigned)
					WriteInt16(position, (short)thatObj);
				else
					WriteUInt16(position, (ushort)thatObj);
				break;
			case 4:
				if (information.IsFloat)
					WriteSingle(position, (float)thatObj);
				else if (information.IsSigned)
					WriteInt32(position, (int)thatObj);
				else
					WriteUInt32(position, (uint)thatObj);
				break;
			case 8:
				if (information.IsFloat)
					WriteDouble(position, (double)thatObj);
				else if (information.IsSigned)
					WriteInt64(position, (long)thatObj);
				else
					WriteUInt64(position, (ulong)thatObj);
				break;
		}
		return information.Length;
	}
	#endregion


	#region protected virtual members

	/// <summary>
	/// Clears the record's data
        /// </summary>
	public override void ClearData()
	{
		this.Data = new byte[0];
	}

	public override bool IsEqual(BiffRecordRaw record)
	{
		RawDataRecord anotherRecord = record as RawDataRecord;

            if (anotherRecord == null)
                return false;

            this.InfillInternalData(ExcelVersion.Version2007);
            anotherRecord.InfillInternalData(ExcelVersion.Version2007);

            if (m_iLength != anotherRecord.m_iLength)
                return false;

            for (int i = 0; i < m_iLength; i++)
            {
                if (Data[i] != anotherRecord.Data[i])
                    return false;
            }

		return true;
	}

	/// <summary>
	/// Copies all data from local array to another record
        /// </summary>
        /// <param name="record">RawDataRecord object</param>
        public override void CopyTo(BiffRecordRaw record)
	{
		if (RecordCode != record.RecordCode)
			throw new ArgumentException("");

		RawDataRecord boundRecord = record as RawDataRecord;

            this.InfillInternalData(ExcelVersion.Version2007);

            boundRecord.Data = new byte[this.Length];
            Array.Copy(this.Data, 0, boundRecord.Data, 0, this.Length);
            boundRecord.m_iLength = this.m_iLength;

            boundRecord.AfterDataLoaded();
            
	}

	/// <summary>
	/// Saves passed array as record data and marks record as needing infill.
	/// </summary>
	/// <param name="destination">Array with new record data.</param>
	protected internal void SetInternalData(byte[] destination)
	{
		this.SetInternalData(destination, true);
	}

	/// <summary>
	/// Saves passed array as record data.
	/// </summary>
	/// <param name="destination">Array with new record data.</param>
        /// <param name="needToParse">Indicates whether the data needs to be infilled the next time they are accessed or not.</param>
	protected void SetInternalData(byte[] destination, bool needToParse)
	{
		this.Data = destination;
            this.NeedInfill = needToParse;
	}
        public override int GetStoreSize(ExcelVersion version)
        {
            int minimumSize = MinimumRecordSize;

            if (minimumSize == MaximumRecordSize)
            {
                return minimumSize;
            }

            if (NeedInfill)
            {
                this.InfillInternalData(version);
                NeedInfill = false;
            }

            return m_iLength;
        }
	/// <summary>
	/// Releases all resources used by this <see cref="RawDataRecord"/>.
	/// </summary>
	public virtual void Dispose()
	{
		ReleaseResources();
		this.Data = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Releases wrapped resources of derived records.
	/// </summary>
	/// <remarks>
	/// Never call this method directly!
	/// </remarks>
        protected virtual void ReleaseResources()
        {
        }
	#endregion
}
