using System;
using Spire.DataExport.XLS;
using Spire.DataExport.ResourceMgr;

/// <summary>
/// Base class for all objects based on Excel Binary File Format (BIFF)
/// </summary>	
internal class DataRecord : DisposabledObject
{

	#region Fields

	private bool m_blWasDisposed = false;
	
	/// <summary>
	/// Parent sheet
	/// </summary>
	private ExportSessionBase m_cSheet = null;

	/// <summary>
	/// Biff record identifier
	/// </summary>
	private UInt16 m_iID = 0;
	/// <summary>
	/// Length of data
	/// </summary>
	private UInt16 m_iLength = 0;
	/// <summary>
	/// Data in byte array.
	/// </summary>
	private byte[] m_arData = null;

	private FillRecord m_cBiffParser = null;

	private EventHandler OnError = null;

	#endregion Fields
	#region Ctors

	/// <summary>
	/// Creates new instance of <see cref="DataRecord"/>
	/// </summary>
	/// <param name="sheet">Parent sheet</param>
	/// <param name="id">Biff record identifier</param>
	/// <param name="length">Length of data</param>
	/// <param name="data">Biff record data</param>
	public DataRecord( ExportSessionBase sheet, UInt16 id, UInt16 length, byte[] data )
	{
		m_cSheet = sheet;

		m_iID = id;
		m_iLength = length;

		m_arData = data;
	}

	#endregion Ctors
	#region IDisposable members

	
	protected override void Dispose(bool disposing)
	{
		if( !m_blWasDisposed )
		{
			try
			{
				if( disposing == true )
				{
					OnNoBytes(this, new EventArgs());
					if( m_arData != null )
					{
						m_arData = null;
					}

					if( m_cBiffParser != null )
					{
						m_cBiffParser.Dispose();
						m_cBiffParser = null;
					}

				}

				m_blWasDisposed = true;
			}
			finally
			{
				base.Dispose( disposing );
			}
		}
	}
	private void OnNoBytes(object A_0, EventArgs A_1)
	{
		if(A_1 == null)
			throw new ArgumentNullException("WorkBook");
		if(OnError != null)
			OnError(A_0, A_1);
	}
	#endregion IDisposable members

	#region Methods

	/// <summary>
	/// Return size of record.
	/// </summary>
	/// <returns></returns>
	protected virtual unsafe int CalculateSize()
	{
		int ret = sizeof(RecordHeader) + m_iLength;
		if( m_cBiffParser != null )
			ret+= Continuation.TotalSize;
		return ret;
	}
	public void SetBiffParser(FillRecord parser)
	{
		if( m_cBiffParser != null )
			throw new Exception(ResManager.GetResourceManager().GetString("Global.InternalParserException"));
		m_cBiffParser = parser;

	}
	
	/// <summary>
	/// Writes Biff based object to the stream
	/// </summary>
	/// <param name="stream"><see cref="System.IO.Stream"/> stream to write data</param>
	public virtual void Serialize(System.IO.Stream stream)
	{
		if( stream == null )
			return;

		int bytesToWrite = 0;
		UInt16 length = 0;
		int startPos = 0;

		// Max length for one record is 8220 bytes
		UInt16 recordmaxlen = 8220;

		byte[] tempData;

		// Write record id
		tempData = BitConverter.GetBytes( m_iID );
		stream.Write( tempData, 0, tempData.Length );
		bytesToWrite = DataLength;

		if( bytesToWrite <= recordmaxlen )
		{
			length = (UInt16)bytesToWrite;
		}
		else
		{
			length = recordmaxlen;
		}

		// Write data length
		tempData = BitConverter.GetBytes( length );
		stream.Write( tempData, 0, tempData.Length );

		if( length > 0 )
		{
			// Write record data.
			stream.Write( m_arData, 0, (int)length );
			bytesToWrite -= length;
			startPos += length;

			// Write the rest as CONTINUE records
			while( bytesToWrite > 0 )
			{
				if( bytesToWrite <= recordmaxlen )
				{
					length = (UInt16)bytesToWrite;
				}
				else
				{
					length = recordmaxlen;
				}

				tempData = BitConverter.GetBytes( (UInt16)0x3C );
				stream.Write( tempData, 0, tempData.Length );
				tempData = BitConverter.GetBytes( length );
				stream.Write( tempData, 0, tempData.Length );
				stream.Write( m_arData, startPos, (int)length );
				bytesToWrite -= length;
				startPos += length;
			}
		}
		if( m_cBiffParser != null )
			m_cBiffParser.Serialize( stream );
	}
	
	/// <summary>
	/// Clears all data.
	/// </summary>
	public virtual void ClearData()
	{
		Array.Clear( m_arData, 0, m_iLength );
	}
	
	#endregion Methods

	#region Properties

	/// <summary>
	/// Parent sheet
	/// </summary>
	public ExportSessionBase Sheet
	{
		get
		{
			return m_cSheet;
		}
	}

	/// <summary>
	/// Palette of the parent workbook
	/// </summary>
	public PaletteTable Palette
	{
		get
		{
			return this.Sheet.Owner.Pipeline.Palette;
		}
	}

	/// <summary>
	/// Fonts of the parent workbook
	/// </summary>
	public SortedItemList3 Fonts
	{
		get 
		{
			return this.Sheet.Owner.Pipeline.Fonts;
		}
	}

	/// <summary>
	/// Formats of the parent workbook
	/// </summary>
	public StreamCollection Formats
	{
		get{return this.Sheet.Owner.Pipeline.Formats;}
	}

	public ushort RecordType
	{
		get { return m_iID; }
	}

	public virtual int DataLength
	{
		get { return m_iLength; }
		set { m_iLength = (ushort) value; }
	}

	public byte[] Data
	{
		get { return m_arData; }
	}

	public int TotalSize
	{
		get { return CalculateSize(); }
	}

	public FillRecord Continuation
	{
		get { return m_cBiffParser; }
	}

	public EventHandler ChangedHandler
	{
		get 
		{ 
			return OnError;
		}
		set
		{
			OnError = value;
		}
	}
	#endregion Properties
}
