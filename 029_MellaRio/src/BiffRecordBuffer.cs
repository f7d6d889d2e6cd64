using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Storage of records for rows.
/// </summary>
internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess
{
	[Flags]
	internal enum StorageOptions
	{
		None = 0,
		HasRKBlank = 0x01,
		HasMultiRKBlank = 0x02,
		Disposed = 0x04
	}

	#region Consts
	const int CapacityDefault = 128;

	const int HeaderSize = 6;
	const int MaxDifference = 2;

	static readonly short[] RecordCodes;

	static readonly TBIFFRecord[] BlankRecordTypes;
	#endregion




	#region Fields

	int firstRowIndex; //index of first row
	int lastRowIndex; //index of last row
	int dataLength; //Store size in bytes
	DataProvider dataProvider;
	StorageOptions options; //Storage options

	int cachedIndex;
	int cachedOffset;

	ExcelVersion excelVersion;
	XlsWorkbook workbook;
	IInternalWorksheet worksheet;
	int sheetIndex;
	string[] strings;
	bool dirtyFlag;
	ushort height;

	RowOptions.OptionFlags outlineFlags; //outline flags

	ushort xfIndex;

	#endregion




	#region Constructors

	public BiffRecordBuffer( int firstRow, int workBookBaseId, int internalBaseId )
	{
		const int stringsLength = 6;
		firstRowIndex = lastRowIndex = cachedIndex = cachedOffset = -1;
		excelVersion = ExcelVersion.Version97to2003;

		strings = new string[stringsLength];
		for( int i = 0; i < stringsLength; i++ )
		{
			strings[i] = string.Empty;
		}

		outlineFlags = RowOptions.OptionFlags.ShowOutlineGroups;

		this.height = unchecked(( ushort ) workBookBaseId);
		XfIndex( unchecked(( ushort ) internalBaseId) );
	}

	#endregion



	#region Methods

	/// <summary>
	/// Release unmanaged resources.
	/// </summary>
	public void Dispose()
	{
		if( IsDisposed() )
			return;

		if( dataProvider != null )
		{
			dataProvider.Dispose();
			dataProvider = null;
			firstRowIndex = lastRowIndex = dataLength = -1;
		}

		SetDisposed( true );
		GC.SuppressFinalize( this );
	}

	/// <summary>
	/// The destructor for the class
	/// </summary>
	~BiffRecordBuffer()
	{
		Dispose();
	}




	/// <summary>
	/// Index of first row with some data.
	/// </summary>
	public int FirstRow()
	{
		return firstRowIndex;
	}

	public void FirstRow( int value )
	{
		firstRowIndex = value;
	}

	/// <summary>
	/// Index of last row with some data.
	/// </summary>
	public int LastRow()
	{
		return lastRowIndex;
	}

	public void LastRow( int value )
	{
		lastRowIndex = value;
	}

	/// <summary>
	/// Total out data length.
	/// </summary>
	public int ByteLength()
	{
		return dataLength;
	}

	public int Capacity()
	{
		if( dataProvider == null )
			return 0;

		return dataProvider.Capacity;
	}

	public bool HasRkBlank()
	{
		return ( ( options & StorageOptions.HasRKBlank ) != 0 );
	}

	public void HasRkBlank( bool value )
	{
		if( value )
			options |= StorageOptions.HasRKBlank;
		else
			options &= ~StorageOptions.HasRKBlank;
	}

	public bool HasMultiRkBlank()
	{
		return ( ( options & StorageOptions.HasMultiRKBlank ) != 0 );
	}

	public void HasMultiRkBlank( bool value )
	{
		if( value )
			options |= StorageOptions.HasMultiRKBlank;
		else
			options &= ~StorageOptions.HasMultiRKBlank;
	}


	bool IsDisposed()
	{
		return ( ( options & StorageOptions.Disposed ) != 0 );
	}

	void SetDisposed( bool value )
	{
		if( value )
			options |= StorageOptions.Disposed;
		else
			options &= ~StorageOptions.Disposed;
	}


	public DataProvider Data()
	{
		return dataProvider;
	}


	/// <summary>
	/// Size in bytes of a pointer of the internal datastorage.
	/// </summary>
	public int PointerSize()
	{
		if( excelVersion != ExcelVersion.Version97to2003 )
			return 8;

		// Version97to2003
		return 4;
	}


	public ExcelVersion Version()
	{
		return excelVersion;
	}


	internal bool IsDirty()
	{
		return dirtyFlag;
	}

	internal void IsDirty( bool value )
	{
		dirtyFlag = value;
	}

	#endregion




	#region Records


	public IEnumerator GetRecordEnumerator( RecordExtractor rx )
	{
		if( rx == null )
			throw new ArgumentNullException( CellsColor.b( "", 10 ) );

		return new RowStorageEnumerator( this, rx );
	}

	/// <summary>
	/// Write a blank cell or change the format of an existing cell.
	/// </summary>
	/// <param name="row">Row of the cell.</param>
	/// <param name="column">Column of the cell.</param>
	/// <param name="xf">Cell format.</param>
	/// <param name="dbcellPosition">Address of the DBCell record.</param>
	public void WriteCellRecord( int row, int column, int xf, int dbcellPosition )
	{
		int frp = LocateRecord( column, out bool haf );

		if( haf )
		{
			TBIFFRecord type = ( TBIFFRecord ) dataProvider.ReadInt16( frp );

			if( type == TBIFFRecord.MulRK )
			{
				WriteSharedItem(
					frp,
					unchecked(( ushort ) xf),
					column,
					6 );
			}
			else if( type == TBIFFRecord.MulBlank )
			{
				WriteSharedItem(
					frp,
					unchecked(( ushort ) xf),
					column,
					2 );
			}
			else
			{
				WriteVersionedUInt16(
					frp,
					unchecked(( ushort ) xf) );
			}
		}
		else
		{
			BiffRecord2 blank = UtilityMethods.cmh(
				row,
				column,
				TBIFFRecord.Blank );
			blank.__n5feceb66ffc86f38d952786c( unchecked(( ushort ) xf) );

			WriteRecord( column, blank, dbcellPosition );
		}
	}

	/// <summary>
	/// Get a record by its internal index.
	/// </summary>
	/// <param name="rowIndex">Internal record index.</param>
	/// <returns>Deserialized record.</returns>
	[CLSCompliant( false )]
	public BiffRecordRaw GetRecord( int rowIndex )
	{
		if( ( rowIndex < 0 ) || ( rowIndex >= dataLength ) )
			throw new ArgumentOutOfRangeException( CellsColor.b( "", 1 ) );

		return RecordFactory.aqur(
			dataProvider,
			rowIndex,
			Version() );
	}

	/// <summary>
	/// Get a record by its row index.
	/// </summary>
	/// <param name="row">Physical row.</param>
	/// <param name="dbcellPosition">Address of the DBCell record.</param>
	/// <returns>Deserialized record, null when no record is found.</returns>
	[CLSCompliant( false )]
	public BiffRecord2 ReadRecord( int row, int dbcellPosition )
	{
		if( HasMultiRkBlank() )
			FlushBlock( false, dbcellPosition );

		if( ( firstRowIndex < 0 ) ||
			( row < firstRowIndex ) ||
			( row > lastRowIndex ) )
				return null;

		bool haf; //external found flag
		int internalIndex = LocateRecord( row, out haf );
		BiffRecordRaw record = null;

		if( haf )
		{
			int type = dataProvider.ReadInt16( internalIndex );
			int length = dataProvider.ReadInt16( internalIndex + 2 );

			record = RecordFactory.aqur( type );
			record.Length = length;

			record.ParseStructure(
				dataProvider,
				internalIndex + 4,
				length,
				Version() );
		}

		return record as BiffRecord2;
	}

	/// <summary>
	/// Get a record by its row index.
	/// </summary>
	/// <param name="row">Internal row.</param>
	/// <param name="dbcellPosition">Address of the DBCell record.</param>
	/// <param name="rx">A record extractor to create a record.</param>
	/// <returns>Deserialized record, null when no record is found.</returns>
	[CLSCompliant( false )]
	public BiffRecord2 ReadRecordWith( int row, int dbcellPosition, RecordExtractor rx )
	{
		if( HasMultiRkBlank() )
			FlushBlock( false, dbcellPosition );

		if( ( firstRowIndex < 0 ) ||
			( row < firstRowIndex ) ||
			( row > lastRowIndex ) )
				return null;

		bool haf; //external found flag
		int internalIndex = LocateRecord( row, out haf );
		BiffRecordRaw record = null;

		if( haf )
		{
			int type = dataProvider.ReadInt16( internalIndex );
			int length = dataProvider.ReadInt16( internalIndex + 2 );

			record = rx.cld( type );
			record.Length = length;

			record.ParseStructure(
				dataProvider,
				internalIndex + 4,
				length,
				Version() );
		}

		return record as BiffRecord2;
	}

	/// <summary>
	/// Add a record in the row storage.
	/// </summary>
	/// <param name="index">Record index.</param>
	/// <param name="record">A record to add.</param>
	/// <param name="dbcellPosition">Address of the DBCell record.</param>
	[CLSCompliant( false )]
	public void WriteRecord( int index, BiffRecord2 record, int dbcellPosition )
	{
		if( HasMultiRkBlank() )
			FlushBlock( false, dbcellPosition );

		ProcessRecordSequence( index, record, dbcellPosition );
	}

	/// <summary>
	/// Remove all records.
	/// </summary>
	public void Reset()
	{
		firstRowIndex = -1;
		lastRowIndex = -1;
		dataLength = 0;
		XfIndex( ( ushort ) 0 );
	}

	public void WriteString( int row, string text, int dbcellPosition )
	{
		int position;
		int lrp = SearchRecord( row, out position );

		if( text == null )
			return;

		if( lrp < 0 )
			throw new NotSupportedException( CellsColor.b( "", 9 ) );

		FormulaRecord.WriteStoredTimestamp( dataProvider, position, Version() );

		BiffRecordWriter str = ( BiffRecordWriter ) RecordFactory.aqur( TBIFFRecord.String );
		str.kmp( text );
		int strRecordLength = str.GetStoreSize( Version() ) + 4;

		ReplaceRecord( lrp, 0, strRecordLength, ( BiffRecordRaw ) str, dbcellPosition );
	}

	[CLSCompliant( false )]
	internal void WriteFormula( int row, ArrayFormulaRecord record, int dbcellPosition )
	{
		bool haf;
		int lrp = LocateRecord( row, out haf );

		if( !haf )
		{
			throw new ArgumentOutOfRangeException( CellsColor.b(
				"EBYEAEkOXR8TBDMZIkM7Xh5m8w==", 10 ), CellsColor.b( "oBKo9iCW+lIX940=", 10 ) );
		}

		TBIFFRecord type = ( TBIFFRecord ) dataProvider.ReadInt16( lrp );
		if( type != TBIFFRecord.Formula )
		{
			throw new ArgumentOutOfRangeException( CellsColor.b(
				"EBYEAEkOXR8TBDMZIkM7Xh5m8w==", 10 ), CellsColor.b( "oBKo9iCW+lIX940=", 10 ) );
		}

		lrp = SkipRecord( lrp );

		if( lrp < dataLength )
		{
			type = ( TBIFFRecord ) dataProvider.ReadInt16( lrp );
			if( type == TBIFFRecord.Array )
				CompactRecords( lrp );
		}

		if( record == null )
			return;

		//+4 is record header length
		int strRecordLength = 4 + record.GetStoreSize( Version() );
		ReplaceRecord( lrp, 0, strRecordLength, ( BiffRecordRaw ) record, dbcellPosition );
	}

	[CLSCompliant( false )]
	public ArrayFormulaRecord ReadFormula( int lrp )
	{
		TBIFFRecord type = ( TBIFFRecord ) dataProvider.ReadInt16( lrp );
		if( type != TBIFFRecord.Formula )
			return null;

		lrp = SkipRecord( lrp );
		if( lrp >= dataLength )
			return null;

		type = ( TBIFFRecord ) dataProvider.ReadInt16( lrp );
		if( type != TBIFFRecord.Array )
			return null;

		return ( ArrayFormulaRecord ) RecordFactory.aqur( dataProvider, lrp, Version() );
	}


	[CLSCompliant( false )]
	internal ArrayFormulaRecord ReadFormulaAt( int rowIndex )
	{
		bool hasDataAtColumn;
		int lrp = LocateRecord( rowIndex, out hasDataAtColumn );

		if( !hasDataAtColumn )
		{
			throw new ArgumentOutOfRangeException( CellsColor.b(
				"EBYEAEkOXR8TBDMZIkM7Xh5m8w==", 19 ), CellsColor.b( "oBKo9iCW+lIX940=", 19 ) );
		}

		return ReadFormula( lrp );
	}

	#endregion

	#region ICloneable Members

	/// <summary>
	/// Clone a storage.
	/// </summary>
	/// <returns>A new storage.</returns>
	public Object Clone()
	{
		nint p = GetHandle();
		return Duplicate( p );
	}



	/// <summary>
	/// Get the heap handle of the internal data storage.
	/// </summary>
	/// <returns>The heap handle, or zero when the storage does not use a heap.</returns>
	private nint GetHandle()
	{
		NativeBuffer2 dp = dataProvider as NativeBuffer2;

		if( dp == null )
		{
			return IntPtr.Zero;
		}

		return dp.ajnk();
	}

	/// <summary>
	/// Clone a storage into a given heap.
	/// </summary>
	/// <param name="heapPointer">A pointer to the heap for the data of the new storage.</param>
	/// <returns>A new storage object.</returns>
	public Object Duplicate( nint heapPointer )
	{
		BiffRecordBuffer r = new BiffRecordBuffer(
			0, height, xfIndex );

		if( ( dataProvider != null ) && ( dataLength > 0 ) && ( firstRowIndex >= 0 ) )
		{
			r.dataProvider = HeapBuffers.mio( heapPointer );
			r.EnsureBufferCapacity( Capacity(), 1 );
			dataProvider.CopyTo( 0, r.dataProvider, 0, dataLength );
		}

		// Copying attributes:
		r.firstRowIndex = firstRowIndex;
		r.lastRowIndex = lastRowIndex;
		r.dataLength = dataLength;

		r.options = options;

		r.outlineFlags = outlineFlags;
		r.excelVersion = excelVersion;
		r.xfIndex = xfIndex;

		return r;
	}

	#endregion

	#region Functional Methods

	public BiffRecordBuffer Slice( int firstRow, int lastRow, int dbcellPosition )
	{
		BiffRecordBuffer r = new BiffRecordBuffer( 0, height, xfIndex );

		r.options = options;
		r.outlineFlags = outlineFlags;
		r.excelVersion = excelVersion;
		r.xfIndex = xfIndex;

		if( dataLength > 0 )
		{
			firstRow = Math.Max( firstRowIndex, firstRow );
			lastRow = Math.Min( lastRowIndex, lastRow );

			if( firstRow > lastRow )
				return null;

			FlushBlock( false, dbcellPosition );

			// Finding portion of the storage:
			Point intervalPoint = FindCellRange( firstRow, lastRow, out firstRow, out lastRow );

			if( firstRow < 0 )
				return null;

			int startAddress = intervalPoint.X;
			int ending = intervalPoint.Y;
			int len = ending - startAddress;

			if( len > 0 )
			{
				r.AttachProvider( GetHandle() );
				r.EnsureBufferCapacity( len, dbcellPosition );
				dataProvider.CopyTo( startAddress, r.dataProvider, 0, len );
			}

			r.firstRowIndex = firstRow;
			r.lastRowIndex = lastRow;
			r.dataLength = len;
		}

		r.cachedIndex = r.cachedOffset = -1;

		return r;
	}

	/// <summary>
	/// Create a copy of the storage for another workbook.
	/// </summary>
	/// <param name="sst1"><see cref="SSTDictionary"/> of the source workbook.</param>
	/// <param name="sst2"><see cref="SSTDictionary"/> of the destination workbook.</param>
	/// <param name="formatsDictionary">Relation between old and new format indexes.</param>
	/// <param name="sheetNameRelation">A dictionary for creating relationship between old and new sheet names.</param>
	/// <param name="colRelation">Column relation.</param>
	/// <param name="colRowRelation">Column and row relation.</param>
	/// <param name="extRelationDict">Relation between external references.</param>
	/// <returns>New copy of the storage.</returns>
	public BiffRecordBuffer CopyWith(
		SSTDictionary sst1,
		SSTDictionary sst2,
		Dictionary<Int32, Int32> formatsDictionary,
		Dictionary<String, String> sheetNameRelation,
		Dictionary<Int32, Int32> colRelation,
		Dictionary<Int32, Int32> colRowRelation,
		Dictionary<Int32, Int32> extRelationDict )
	{
		HeapBuffers application = sst2.Workbook.AppImplementation;

		BiffRecordBuffer r = new BiffRecordBuffer( 0, application.mir(), xfIndex );

		r.firstRowIndex = firstRowIndex;
		r.lastRowIndex = lastRowIndex;
		r.dataLength = dataLength;

		r.options = options;
		r.height = height;
		r.outlineFlags = outlineFlags;
		r.excelVersion = excelVersion;
		r.xfIndex = xfIndex;

		if( ( dataProvider != null ) && ( dataLength > 0 ) && ( firstRowIndex >= 0 ) )
		{
			r.dataProvider = HeapBuffers.mio( sst2.Workbook.HeapHandle );
			r.dataProvider.EnsureCapacity( dataLength );
			dataProvider.CopyTo( 0, r.dataProvider, 0, dataLength );
		}

		r.RewriteSstStream( sst1, sst2, formatsDictionary, sheetNameRelation, colRelation, colRowRelation, extRelationDict );

		r.cachedIndex = r.cachedOffset = -1;

		return r;
	}

	/// <summary>
	/// Remove the records of a range of rows.
	/// </summary>
	/// <param name="firstRow">First row of the range.</param>
	/// <param name="lastRow">Last row of the range.</param>
	/// <param name="dbcellPosition">Address of the DBCell record.</param>
	public void CompactRange( int firstRow, int lastRow, int dbcellPosition )
	{
		if( firstRowIndex < 0 )
			return;

		firstRow = Math.Max( firstRowIndex, firstRow );
		lastRow = Math.Min( lastRowIndex, lastRow );

		if( firstRow > lastRow )
			return;

		FlushBlock( false, dbcellPosition );

		Point intervalPoint = FindCellRange( firstRow, lastRow, out firstRow, out lastRow );
		int startAddress = intervalPoint.X;
		int ending = intervalPoint.Y;
		int len = ending - startAddress;

		if( len <= 0 )
			return;

		int rest = dataLength - ending;
		if( rest > 0 )
			dataProvider.MoveMemory( startAddress, ending, rest );

		dataLength -= len;
		ReadRecords();
	}

	#endregion
}
