using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Write the data to a file
/// </summary>
[CLSCompliant(false)]
internal class BiffStreamWriter : IDisposable
{
	#region Base properties
	private Stream m_stream;

	private BinaryWriter m_iterator;

	private bool m_dispose = false;

	bool m_bIsValueType = false;

	private byte[] m_pBuffer = null;

	private DataProvider m_pProvider = null;
    public System.IO.Stream BaseStream
    {
        get
        {
            return m_stream;
        }
    }
    public byte[] Buffer
    {
        get
        {
            return m_pBuffer;
        }
    }
	#endregion

	#region Methods
	/// <summary>
	/// Initializes a new instance of the <see cref="BiffStreamWriter"/> class.
	/// </summary>
	private BiffStreamWriter()
	{
		this.m_pBuffer = new byte[8228];
		this.m_pProvider = new ByteArrayDataProvider(this.m_pBuffer);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BiffStreamWriter"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public BiffStreamWriter(Stream  stream) : this(stream, false)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BiffStreamWriter"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <param name="dispose">if set to <c>true</c> [dispose].</param>
	public BiffStreamWriter(Stream  stream, bool dispose) : this()
	{
		this.m_dispose = dispose;
		this.m_stream = stream;
		this.m_iterator = new BinaryWriter(this.m_stream);
	}

	/// <summary>
	/// Releases unmanaged and - optionally - managed resources
	/// </summary>
	public void Dispose()
	{
		if (!m_bIsValueType)
		{
			m_bIsValueType = true;
			this.m_iterator.Flush();
			if (this.m_dispose)
			{
				this.m_stream.SetLength(this.m_stream.Position);
				this.m_stream.Close();
			}
			this.m_stream = null;
			this.m_pProvider = null;
		}
	}

	/// <summary>
	/// Writes the record.
	/// </summary>
	/// <param name="record">The record.</param>
	/// <param name="pEncryptor">The encrypt handler.</param>
	/// <exception cref="ArgumentNullException">
	/// 	<paramref name="record"/> is null.
	/// </exception>
	public void WriteRecord(BiffRecordRaw record, IEncryptor  pEncryptor)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		record.FillStream(m_iterator, this.m_pProvider, pEncryptor, (int)m_iterator.BaseStream.Position);
		if (!record.NeedDataArray)
		{
			record.ClearData();
			record.NeedInfill = true;
		}
	}

	/// <summary>
	/// Writes the recordlist.
	/// </summary>
	/// <param name="recordlist">The records.</param>
	/// <param name="pEncryptor">The encrypt handler.</param>
	/// <exception cref="ArgumentNullException">
	/// 	<paramref name="recordlist"/> is null.
	/// </exception>
	[CLSCompliant(false)]
	public void WriteRecordList(RecordArrayList recordlist, IEncryptor  pEncryptor)
	{
		if (recordlist == null)
		{
			throw new ArgumentNullException("recordlist");
		}
		int pos = (int)m_iterator.BaseStream.Position;
		int i = 0, length = recordlist.Count;
		while (i < length)
		{
			IRecordStorage iStroge = recordlist[i];
			pos += ((IRecordStreamWriter)iStroge).FillStream(m_iterator, m_pProvider, pEncryptor, pos);
			if (iStroge is RawDataRecord && iStroge.NeedDataArray == false)
			{
				RawDataRecord record = iStroge as RawDataRecord;
				record.Data = new Byte[0];
				record.NeedInfill = true;
			}
			i++;
		}
	}

	/// <summary>
	/// Writes the list.
	/// </summary>
	/// <param name="list">The list.</param>
	/// <param name="pEncryptor">The encrypt handler.</param>
	/// <exception cref="ArgumentNullException">
	/// 	<paramref name="list"/> is null.
	/// </exception>
	public void WriteCollection(ICollection list, IEncryptor  pEncryptor)
	{
		if (list == null)
		{
			throw new ArgumentNullException("list");
		}
		int pos = (int)m_iterator.BaseStream.Position;
		foreach (BiffRecordRaw record in list)
		{
			pos += record.FillStream(m_iterator, this.m_pProvider, pEncryptor, pos);
			if (record.NeedDataArray == false)
			{
				record.Data = new Byte[0];
				record.NeedInfill = true;
			}
		}
	}
	#endregion
}
