using System;
using System.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class BiffRecordReader2 : IDisposable
{
	#region Base properties
	private const int DefaultRecordLimit = 1536;

	private Stream m_stream;

	private BinaryReader m_iterator;

	private bool m_dispose = false;
	private bool m_bIsValueType = false;
	private int m_iLength;

	private byte[] m_pArray = null;
	private DataProvider m_pProvider = null;
    public System.IO.Stream BaseStream
    {
        get
        {
            return m_stream;
        }
    }
    public System.IO.BinaryReader Reader
    {
        get
        {
            return m_iterator;
        }
    }
    public int RecordLimit
    {
        get
        {
            return m_iLength;
        }
        set
        {
            m_iLength = value;
        }
    }
    public byte[] Buffer
    {
        get
        {
            return m_pArray;
        }
    }
    public MellaRio.Core.Parser.Biff_Records.DataProvider DataProvider
    {
        get
        {
            return m_pProvider;
        }
    }
	#endregion

	#region	Methods
	/// <summary>
	/// Initializes a new instance of the <see cref="BiffRecordReader2"/> class.
	/// </summary>
	private BiffRecordReader2()
	{
		this.m_iLength = DefaultRecordLimit;
		this.m_pArray = new byte[8228];
		this.m_pProvider = new ByteArrayDataProvider(this.m_pArray);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BiffRecordReader2"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <exception cref="ArgumentNullException">
	/// 	<paramref name="stream"/> is null.
	/// </exception>
	public BiffRecordReader2(Stream  stream) : this()
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		this.m_stream = stream;
		this.m_iterator = new BinaryReader(m_stream);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BiffRecordReader2"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <param name="dispose">if set to <c>true</c> [dispose].</param>
	public BiffRecordReader2(Stream  stream, bool dispose) : this(stream)
	{
		this.m_dispose = dispose;
	}

	/// <summary>
	/// Releases unmanaged and - optionally - managed resources
	/// </summary>
	public void Dispose()
	{
		if (!m_bIsValueType)
		{
			m_bIsValueType = true;
			if (m_dispose)
			{
				m_iterator.Close();
				m_stream.Close();
			}
			m_stream = null;
			m_iterator = null;
			m_pArray = null;
			if (m_pProvider != null)
			{
				m_pProvider.Dispose();
				m_pProvider = null;
			}

		}
	}

    /// <summary>
    /// Gets a value indicating whether this instance is end.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is end; otherwise, <c>false</c>.
    /// </value>
    public bool IsAtEnd
    {
        get
        {
            bool isEnd;
            int recordType;
            if (this.m_stream == null)
            {
                throw new ArgumentNullException("m_stream");
            }
            try
            {
                if (this.m_stream.Position == this.m_stream.Length)
                {
                    isEnd = true;
                }
                else
                {
                    recordType = this.m_iterator.ReadInt16();
                    this.m_iterator.BaseStream.Position = this.m_iterator.BaseStream.Position - 2L;
                    isEnd = recordType == 0;
                }
            }
            catch (Exception)
            {
                isEnd = true;
            }
            return isEnd;
        }
    }

	/// <summary>
	/// Reads the record.
	/// </summary>
	/// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="m_stream"/> is null.
    /// </exception>
	public BiffRecordRaw ReadRecord()
	{
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		return RecordFactory.ReadRecord(this.m_iterator, this.m_pProvider, this.m_pArray);
	}

	/// <summary>
	/// Reads the record.
	/// </summary>
	/// <param name="pDecryptor">The decrypt handler.</param>
	/// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="m_stream"/> is null.
    /// </exception>
	public BiffRecordRaw ReadDecryptedRecord(IDecryptor pDecryptor)
	{
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		return RecordFactory.ReadRecord(this.m_iterator, this.m_pProvider, pDecryptor, this.m_pArray);
	}

	/// <summary>
	/// Peeks the record.
	/// </summary>
	/// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="m_stream"/> is null.
    /// </exception>
	public BiffRecordRaw PeekRecord()
	{
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		long pos = this.m_stream.Position;
		BiffRecordRaw record = this.ReadRecord();
		this.m_stream.Position = pos;
		return record;
	}

	/// <summary>
	/// Peeks the type of the record.
	/// </summary>
	/// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="m_stream"/> is null.
    /// </exception>
	public TBIFFRecord PeekRecordType()
	{
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		long pos = this.m_stream.Position;
		TBIFFRecord recordType = (TBIFFRecord)RecordFactory.PeekRecordId(this.m_iterator);
		this.m_stream.Position = pos;
		return recordType;
	}
	/// <summary>
	/// Searches for the next beginning-of-file record, checks its version and reads it.
	/// </summary>
	/// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="m_stream"/> is null.
    /// </exception>
	public BiffRecordRaw ReadNextRecord()
	{
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		BiffRecordRaw record = null;
		int recordType = 0, recordVersion = 0;
		byte[] recordBuffer = new byte[2];
		while (record == null)
		{
			this.m_stream.Read(recordBuffer, 0, 2);
			recordType = recordBuffer[0] + (recordBuffer[1] << 8);
			if (recordType == (int)TBIFFRecord.BOF || recordType == (int)TBIFFRecord.BOF2)
			{
				this.m_stream.Position += 2;
				this.m_stream.Read(recordBuffer, 0, 2);
				recordVersion = recordBuffer[0] + (recordBuffer[1] << 8);
				if (recordVersion < this.RecordLimit)
				{
					throw new FormatException(string.Concat(new object[] { "Unsupported format, required version: ", this.RecordLimit, ", found: ", recordVersion }));
				}
				this.m_stream.Position -= 6L;
				record = RecordFactory.ReadRecord(this.m_iterator, this.m_pProvider, this.m_pArray);
			}
			if (this.m_stream.Position >= this.m_stream.Length)
			{
				return null;
			}
		}
		return record;

	}
	/// <summary>
	/// Reads the record.
	/// </summary>
	/// <param name="recordType">Type of the record.</param>
	/// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="m_stream"/> is null.
    /// </exception>
	public BiffRecordRaw ReadRecordOfType(TBIFFRecord recordType)
	{
		int code;
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		BiffRecordRaw record = null;
		while (record == null)
		{
			code = (this.m_stream.ReadByte() & 0xFF) + ((this.m_stream.ReadByte() & 0xFF) << 8);
			if (code == (int)recordType)
			{
				record = RecordFactory.ReadRecord(this.m_iterator, this.m_pProvider, this.m_pArray);
			}
			if (this.m_stream.Position >= this.m_stream.Length)
			{
				return null;
			}
		}
		return record;
	}

	/// <summary>
	/// Returns a default record when a non-empty record follows, without moving the stream.
	/// </summary>
	/// <returns></returns>
	protected BiffRecordRaw ReadRawRecord()
	{
		if (this.m_stream == null)
		{
			throw new ArgumentNullException("m_stream");
		}
		Stream iterator = this.m_iterator.BaseStream;
		long pos = iterator.Position;
		BiffRecordRaw record = null;
		int size = this.m_iterator.ReadInt16();
		if (size > 0)
		{
			record = RawBiffRecord.DefaultRecord();
		}
		iterator.Position = pos;
		return record;
	}
	#endregion
}
