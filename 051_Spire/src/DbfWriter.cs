/*
 * Writes a DBF table to the output stream, with a memo file for memo fields. Each field descriptor
 * is registered with AddDBFRowHeader, then WriteHeader builds the table header from them and opens
 * the memo file when needed. Records are written field by field with AddRowValue, starting at
 * index 0, while AddSQLRowValueEditor copies the current row's value into memo blocks. Close
 * stores the final block counter at the start of the memo file.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Text;
using Spire.DataExport.Common;
using Spire.DataExport.DBF;

internal class DbfWriter: TextExportWriter
{
	private const byte HEADER_LENGTH = 32;
	private const string TRUE_VALUE = "TRUE";
	private const string FALSE_VALUE = "FALSE";
	private const char TRUE_CHAR = 'T';
	private const char FALSE_CHAR = 'F';

	private bool _hasDisposed = false;

	private HeaderRecord _dbfHeader = new HeaderRecord();

	#region IDisposable Members

	private ArrayList _rows = new ArrayList(); // для хранения DBFRowHeader

	#region Memo
	private bool _isMemo;
	private FileStream _memo;
	/// <summary>
	/// 512-byte buffer reused for each memo block; it stays null unless WriteHeader created the
	/// memo file.
	/// </summary>
	private byte[] _header;
	private int _blockIndex;
	#endregion

	public DbfWriter(ExportBase parent, Stream stream, TextWriter writer) : base(parent, stream, writer)
	{
	}

	/// <summary>
	/// The flag makes repeated calls do nothing; the base class is disposed in finally even if
	/// clearing the list fails.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!_hasDisposed)
		{
			try
			{
				if (disposing)
				{
					_rows.Clear();
				}
				_hasDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

	#endregion

	#region Protected
	protected DBFExport GetDbfExport
	{
		get {return Exporter() as DBFExport;}
	}
	#endregion

	#region Private
	private void writeDotSymbol(byte[] bytes)
	{
		Stream().Write(bytes, 0, bytes.Length);
	}

	private byte[] fillBytes(int length)
	{
		byte[] bytes = new byte[length];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = 32;
		}
		return bytes;
	}
	#endregion

	/// <summary>
	/// Call this for every field in column order before WriteHeader: header sizes come from this
	/// list and AddRowValue finds fields by position.
	/// </summary>
	public void AddDBFRowHeader(TrailerRecord value)
	{
		#region Выяснить, есть ли типы, записанные в мемо-файл
		_isMemo |= value.Flag == (byte)'M';
		#endregion

		this._rows.Add(value);
	}

	public void WriteHeader()
	{
		_dbfHeader.Reset();

		DateTime currentDateTime = DateTime.Today;

		// A memo file is opened only for DBF export to a FileStream with a memo field; its zeroed
		// first block is overwritten in Close.
		if(Exporter() is DBFExport && Stream() is FileStream && _isMemo)
		{
			// ведущий байт таблицы
			_dbfHeader.Type = 131;
			_memo = new FileStream((Exporter() as DBFExport).DbtFileName, FileMode.Create);
			_header = new byte[512];

			Array.Clear(_header, 0, _header.Length);

			_memo.Write(_header, 0, _header.Length);

			_blockIndex = 1;
		}
		else
		{
			_dbfHeader.Type = 3;
		}

		// Stores the last two digits of the year, then the month and day, e.g. 2024 gives 24.
		_dbfHeader.Reserved = Convert.ToByte(currentDateTime.Year.ToString().Substring(2));
		_dbfHeader.Version = (byte)currentDateTime.Month;
		_dbfHeader.Mode = (byte)currentDateTime.Day;
		// Header length covers the table header, a 32-byte descriptor per field and a terminator
		// byte, e.g. 3 fields give 4 * 32 + 1 = 129; record size starts at 1 for the marker byte
		// AddRowValue writes, so depths 10 and 8 give 19.
		_dbfHeader.Count = (ushort)((_rows.Count + 1) * HEADER_LENGTH + 1);
		_dbfHeader.Size = 1;

		foreach (TrailerRecord item in _rows)
		{
			_dbfHeader.Size += item.Depth;
		}

		byte[] headerBytes = _dbfHeader.ToBytes ();
		Stream().Write(headerBytes, 0, headerBytes.Length);
		// Записать в поток заголовки строк
		byte[] bytes;
		foreach (TrailerRecord item in _rows)
		{
			bytes = item.ToBytes();
			Stream().Write(bytes, 0, bytes.Length);
		}

		Stream().Write(new byte[]{13}, 0, 1);
	}

	/// <summary>
	/// Writes the block counter as four bytes at the start of the memo file; does nothing when
	/// there is no memo file.
	/// </summary>
	public void Close()
	{
		byte[] hardwareBlockIndex;
		if(_memo != null)
		{
			// Записать значение количества блоков в памяти
			_memo.Seek(0, SeekOrigin.Begin);
			hardwareBlockIndex = System.BitConverter.GetBytes(_blockIndex);
			_memo.Write(hardwareBlockIndex, 0, hardwareBlockIndex.Length);
			_memo.Close();
		}
	}

	/// <summary>
	/// Index 0 begins a new record. The value is converted by the field's flag into a space-filled
	/// buffer of the field's depth, so an empty value writes only spaces.
	/// </summary>
	public void AddRowValue(int index, string value)
	{
		if(index < 0)
		{
			throw new ArgumentOutOfRangeException(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("CollectionEditors.HyperlinksCollectionEditor.COLLECTIONSTRID_InvalidValueEditor"), index));
		}

		if(index >= this._rows.Count)
		{
			throw new ArgumentOutOfRangeException(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("CollectionEditors.HyperlinksCollectionEditor.COLLECTIONSTRID_InvalidValueEditor"), index));
		}

		if(this._rows[index] == null)
		{
			throw new ArgumentNullException(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 13));
		}

		byte[] bytesTmp = null;
		ASCIIEncoding code = new ASCIIEncoding();
		byte[] bytes = fillBytes((this._rows[index] as TrailerRecord).Depth);

		// Проверка соблюдений требований стандарта dBASE, FOX при конвертировании типов.
		if(value.Length > 0)
		{
			byte b = (this._rows[index] as TrailerRecord).Flag;
			switch(b)
			{
				// Encoded text is cut to 255 bytes; shorter values keep trailing space padding.
				case (byte)'C':
					bytesTmp = (Exporter() as TextExport).CurrentEncoding.GetBytes(value);
					if(bytesTmp.Length > 255)
					{
						bytes = fillBytes(255);
						System.Array.Copy(bytesTmp, bytes, 255);
					}
					else
					{
						if(bytesTmp.Length > bytes.Length)
						{
							bytes = fillBytes(bytesTmp.Length);
						}
						System.Array.Copy(bytesTmp, bytes, bytesTmp.Length);
					}
					break;
				case (byte)'D':
					try
					{
						DateTime date = DateTime.Parse(value);
						value = date.ToString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 13));
						bytes = code.GetBytes(value);
					}
					catch
					{
						// An unparsable date writes eight spaces.
						bytes = fillBytes(8);
					}
					break;
				// TRUE is tested first, so text containing both gives T; anything else leaves a
				// space.
				case (byte)'L':
					if(value.ToUpper().IndexOf(TRUE_VALUE) > -1)
					{
						bytes[0] = (byte)TRUE_CHAR;
					}
					else if(value.ToUpper().IndexOf(FALSE_VALUE) > -1)
					{
						bytes[0] = (byte)FALSE_CHAR;
					}
					else
					{
						bytes[0] = 32;
					}
					break;
				// Numbers are right-aligned: depth 5 and value 42 give three spaces then 42; a
				// longer value throws.
				case (byte)'N':
					bytesTmp = code.GetBytes(value);
					if(bytesTmp.Length > bytes.Length)
					{
						throw new System.Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("CollectionEditors.HyperlinksCollectionEditor.COLLECTIONSTRID_InvalidValueColumn"), bytesTmp.Length));
					}
					System.Array.Copy(bytesTmp, 0, bytes, bytes.Length - bytesTmp.Length, bytesTmp.Length);
					break;
			}
		}

		// Writes the space marker byte, then adds one to the 32-bit record count at header offset
		// 4 and restores the position, so the stream must be seekable and readable.
		if(index == 0)
		{
			byte[] counter = System.BitConverter.GetBytes((short)32);
			Stream().Write(counter, 0, 1);
			long position = Stream().Position;
			Stream().Position = 4;
			counter = new byte[4];
			Stream().Read(counter, 0, 4);
			int recordCount = System.BitConverter.ToInt32(counter, 0);
			recordCount++;
			Stream().Position = 4;
			counter = System.BitConverter.GetBytes(recordCount);
			Stream().Write(counter, 0, counter.Length);
			Stream().Position = position;
		}

		string str = string.Empty;
		// Non-text fields go to the stream as raw bytes; text is decoded with the export encoding
		// and sent through Write.
		if((this._rows[index] as TrailerRecord).Flag != (byte)'C')
		{
			this.writeDotSymbol(bytes);
			return;
		}
		str = (Exporter() as TextExport).CurrentEncoding.GetString(bytes);
		Write(str);
	}

	/// <summary>
	/// Returns the first memo block used for the current row's value, or -1 when nothing is
	/// written; throws unless WriteHeader created the memo buffer.
	/// </summary>
	public int AddSQLRowValueEditor ( ColExport columnExport )
	{
		if ( _header == null )
		{
			throw new NullReferenceException(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 0));
		}

		int memoBlockIndex = -1;

		if ( !(Exporter() is DBFExport) )
		{
			return memoBlockIndex;
		}

		byte[] bytes = null;

		ColumnExport columnExport2 = GetDbfExport.ColumnsExport [ columnExport.ColumnIndex ];
		ExportSource type = (Exporter() as DBFExport).DataSource;

		switch ( type )
		{
			case ExportSource.SqlCommand:
				if ( ReaderState.CurrentReader == null )
				{
					throw new NullReferenceException(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 0));
				}
				if ( ReaderState.CurrentReader.IsClosed )
				{
					throw new ArgumentException(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 0));
				}
				System.Data.IDataReader sdr = ReaderState.CurrentReader;
				if ( sdr.IsDBNull ( columnExport2.Index ) )
				{
					return memoBlockIndex;
				}
				if ( columnExport2.ColExportType == ColExportType.Binary )
				{
					int length = (int)sdr.GetBytes ( columnExport2.Index, 0, null, 0, int.MaxValue );
					bytes = new byte[length];
					sdr.GetBytes ( columnExport2.Index, 0, bytes, 0, length );
				}
				else if ( columnExport2.ColExportType == ColExportType.String )
				{
					string text = sdr.GetString ( columnExport2.Index );
					bytes = (Exporter() as DBFExport).CurrentEncoding.GetBytes(text);
				}
				break;
			case ExportSource.DataTable:
				if ( ReaderState.CurrentRow == null )
				{
					throw new NullReferenceException(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 0));
				}
				DataRow row = ReaderState.CurrentRow;
				object cellValue = row [ columnExport2.Index ];
				// Empty DataRow cells hold DBNull.Value, not null; it gives a null or empty byte
				// array, so the method still returns -1.
				if ( cellValue == null )
				{
					return memoBlockIndex;
				}
				if ( columnExport2.ColExportType == ColExportType.Binary )
				{
					bytes = cellValue as byte[];
				}
				else if ( columnExport2.ColExportType == ColExportType.String )
				{
					bytes = (Exporter() as DBFExport).CurrentEncoding.GetBytes(cellValue.ToString());
				}
				break;
			default:
				return memoBlockIndex;
		}

		if (bytes == null)
		{
			return memoBlockIndex;
		}

		if (bytes.Length == 0)
		{
			return memoBlockIndex;
		}

		MemoryStream memoStream = new MemoryStream();

		try
		{
			memoStream.Write ( bytes, 0, bytes.Length );

			byte bb = 26;
			byte[] tmpB = System.BitConverter.GetBytes ( bb );
			memoStream.Write ( tmpB, 0, 1 );
			memoStream.Write ( tmpB, 0, 1 );

			memoStream.Position = 0;
			memoBlockIndex = _blockIndex;

			int numOfBytesRead = 0;
			// The entry is split into 512-byte blocks, the last one zero-padded: 1000 data bytes
			// plus the two bytes of value 26 make 1002, filling two blocks and advancing the
			// counter by 2.
			while ( (numOfBytesRead = memoStream.Read ( _header, 0, _header.Length )) > 0 )
			{
				if ( numOfBytesRead < _header.Length )
				{
					Array.Clear ( _header, numOfBytesRead, _header.Length - numOfBytesRead );
				}
				_memo.Write	( _header, 0, _header.Length );
				_blockIndex++;
			}
		}
		finally
		{
			memoStream.Close();
		}
		return memoBlockIndex;
	}
}
