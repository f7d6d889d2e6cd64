using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordBuffer
{
	#region MeasureRecords

	/// <summary>
	/// Replaces every stored index that is not below the given limit.
	/// </summary>
	/// <param name="limit">Smallest index that is replaced.</param>
	/// <param name="replacement">Index written instead.</param>
	public void MeasureRecords( int limit, int replacement )
	{
		int curPos	= 0;

		while( curPos<dataLength )
		{
			TBIFFRecord recCode	= (TBIFFRecord)dataProvider.ReadInt16( curPos );
			int recLen	= (ushort)dataProvider.ReadInt16( curPos + 2 );

			if( recCode!=TBIFFRecord.Array && recCode!=TBIFFRecord.String )
			{
				int value	= ReadVersionedUInt16( curPos, false );
				if( value>=limit )
					WriteVersionedUInt16( curPos, (ushort)replacement );
			}

			curPos	+= recLen + 4;
		}
	}

	#endregion

	#region ForEachLabelSst

	/// <summary>
	/// Replaces the shared string indexes of all LABELSST records by the mapped ones.
	/// </summary>
	/// <param name="sstIndexMap">Map: old index -> new index.</param>
	/// <param name="callback">Called with each new index written.</param>
	public void ForEachLabelSst( Dictionary< int, int > sstIndexMap, IndexCallback callback )
	{
		if( sstIndexMap==null )
			throw new ArgumentNullException( nameof( sstIndexMap ) );

		if( sstIndexMap.Count==0 )
			return;

		int curPos	= 0;

		while( curPos<dataLength )
		{
			TBIFFRecord recCode	= (TBIFFRecord)dataProvider.ReadInt16( curPos );
			int recLen	= (ushort)dataProvider.ReadInt16( curPos + 2 );

			if( recCode==TBIFFRecord.LabelSST )
			{
				int sstIndex	= StoredValueRecord.ReadValueAt( dataProvider, curPos, Version() );
				int newIndex;
				if( sstIndexMap.TryGetValue( sstIndex, out newIndex ) )
				{
					StoredValueRecord.WriteValueAt( dataProvider, curPos, newIndex, Version() );
					callback( newIndex );
				}
			}

			curPos	+= recLen + 4;
		}
	}

	#endregion

	#region Write records

	/// <summary>
	/// Appends a record with header to the end of the storage.
	/// </summary>
	public void WriteRecord( short code, short length, BiffRecordRaw record, int blockSize )
	{
		EnsureBufferCapacity( dataLength + 4 + length, blockSize );

		dataProvider.WriteInt16( dataLength, code );
		dataLength	+= 2;
		dataProvider.WriteInt16( dataLength, length );
		dataLength	+= 2;
		record.InfillInternalData( dataProvider, dataLength, Version() );
		dataLength	+= length;
	}

	/// <summary>
	/// Appends raw record data with header to the end of the storage.
	/// </summary>
	[CLSCompliant(false)]
	public void WriteRawRecord( short code, short length, byte[] data, int blockSize )
	{
		EnsureBufferCapacity( dataLength + 4 + length, blockSize );

		dataProvider.WriteInt16( dataLength, code );
		dataLength	+= 2;
		dataProvider.WriteInt16( dataLength, length );
		dataLength	+= 2;
		dataProvider.WriteBytes( dataLength, data, 0, (int)length );
		dataLength	+= length;
	}

	/// <summary>
	/// Appends bytes to the end of the storage.
	/// </summary>
	public void AppendBytes( int length, byte[] data, int blockSize )
	{
		EnsureBufferCapacity( dataLength + length, blockSize );

		dataProvider.WriteBytes( dataLength, data, 0, length );
		dataLength	+= length;
	}

	/// <summary>
	/// Inserts bytes at the position of the given index.
	/// </summary>
	public void InsertBytes( int index, int length, byte[] data, int blockSize )
	{
		EnsureBufferCapacity( dataLength + length, blockSize );

		bool found;
		int curPos	= LocateRecord( index, out found );

		if( found )
		{
			CompactRecords( curPos );
			InsertBytes( index, length, data, blockSize );
			return;
		}

		dataProvider.MoveMemory( curPos + length, curPos, dataLength - curPos );
		dataProvider.WriteBytes( curPos, data, 0, length );
		dataLength	+= length;
	}

	/// <summary>
	/// Appends all records of the array.
	/// </summary>
	[CLSCompliant(false)]
	public void WriteRecordArray( BiffRecordRaw[] records, byte[] buffer, bool flag, int blockSize )
	{
		int count	= records.Length;
		int size	= 0;

		for( int i = 0; i<count; i++ )
		{
			BiffRecordRaw record	= records[ i ];
			size	+= 4 + record.GetStoreSize( Version() );
		}

		EnsureBufferCapacity( dataLength + size, blockSize );

		for( int i = 0; i<count; i++ )
		{
			BiffRecordRaw record	= records[ i ];
			WriteRecord( (short)record.RecordCode, (short)record.GetStoreSize( Version() ), record, blockSize );
		}
	}

	/// <summary>
	/// Splits MULRK and MULBLANK records, if there are any.
	/// </summary>
	public void FlushBlock( bool flag, int blockSize )
	{
		if( !HasMultiRkBlank() )
			return;

		MulBlankRecord mulBlank	= (MulBlankRecord)RecordFactory.GetRecord( TBIFFRecord.MulBlank );
		CellRowRecord mulRk	= (CellRowRecord)RecordFactory.GetRecord( TBIFFRecord.MulRK );
		int extraSize;
		List< int > offsets	= ComputeCellOffsets( mulBlank, mulRk, out extraSize );

		if( extraSize==0 )
			return;

		EnsureBufferCapacity( dataLength + extraSize, blockSize );
		ShiftRecords( offsets, extraSize, mulBlank, mulRk, flag );
		HasMultiRkBlank(false);
		HasRkBlank(true);
		cachedIndex	= -1;
		cachedOffset	= -1;
	}

	/// <summary>
	/// Joins single cell records again when the storage holds any.
	/// </summary>
	public void Finish()
	{
		if( dataLength<=0 )
			return;

		if( !HasRkBlank() )
			return;

		OffsetRange range	= new OffsetRange();
		range.Position	= 0;

		RecordAction copySequence	= new RecordAction( CopyRecordSequence );
		RecordAction writeSequence	= new RecordAction( WriteRecordSequence );
		RecordAction copyRecord	= new RecordAction( CopyRecord );

		InvokeRecordCallbacks( copySequence, writeSequence, copyRecord, (object)range );
		dataLength	= range.Position;
		HasRkBlank(false);
	}

	#endregion

	#region LoadStringTable

	/// <summary>
	/// Registers shared strings and collects shared formulas of the storage.
	/// </summary>
	/// <param name="sst">Shared string table.</param>
	/// <param name="sharedFormulas">Shared formulas by cell index; created when needed.</param>
	/// <returns>False if the records are corrupted.</returns>
	public bool LoadStringTable( SSTDictionary sst, ref Dictionary< long, CellRangeInfo > sharedFormulas )
	{
		if( sst==null )
			throw new ArgumentNullException( nameof( sst ) );

		int rowIndex	= -1;
		int columnIndex	= -1;
		int curPos	= 0;
		List< int > sharedPositions	= new List< int >();
		bool result	= true;

		while( curPos<dataLength )
		{
			if( curPos<0 )
			{
				result	= false;
				break;
			}

			int header	= dataProvider.ReadInt32( curPos );
			TBIFFRecord recCode	= (TBIFFRecord)( header & 0xFFFF );
			int recLen	= ( header >> 16 ) & 0xFFFF;

			switch( recCode )
			{
			case TBIFFRecord.Formula:
				rowIndex	= ReadCellReference( curPos );
				columnIndex	= ReadRecordField( curPos );
				break;

			case TBIFFRecord.MulRK:
			case TBIFFRecord.MulBlank:
				options	|= StorageOptions.HasMultiRKBlank;
				break;

			case TBIFFRecord.LabelSST:
				{
					int sstIndex	= dataProvider.ReadInt32( curPos + 6 + 4 );
					sst.AddIncrease( sstIndex );
					break;
				}

			case TBIFFRecord.SharedFormula2:
				{
					sharedPositions.Add( curPos );
					if( sharedFormulas==null )
						sharedFormulas	= new Dictionary< long, CellRangeInfo >();

					CellRangeInfo info	= (CellRangeInfo)RecordFactory.GetRecord( dataProvider, curPos, Version() );
					long key	= CellAddressEncoder.GetCellIndex( columnIndex, rowIndex );
					sharedFormulas.Add( key, info );
					break;
				}
			}

			curPos	+= recLen + 4;
		}

		for( int i = sharedPositions.Count - 1; i>=0; i-- )
		{
			CompactRecords( sharedPositions[ i ] );
		}

		return result;
	}

	#endregion

	#region Row info

	/// <summary>
	/// Takes height, options and format of the row record.
	/// </summary>
	[CLSCompliant(false)]
	internal void ReadRowInfo( RowOptions row, bool readColumns )
	{
		if( readColumns )
		{
			firstColumn	= row.FirstColumn;
			lastColumn	= row.LastColumn;
		}

		rowOptions	= (RowOptions.OptionFlags)row.Options;
		height	= row.Height;
		xfIndex	= row.XfIndex;
	}

	/// <summary>
	/// Creates a ROW record from this storage.
	/// </summary>
	[CLSCompliant(false)]
	internal RowOptions CreateRowRecord( XlsWorkbook workbook )
	{
		RowOptions row	= (RowOptions)RecordFactory.GetRecord( TBIFFRecord.Row );
		row.FirstColumn	= (ushort)Math.Max( 0, firstColumn );
		row.LastColumn	= (ushort)Math.Max( 0, lastColumn );
		row.Height	= height;
		row.Options	= (int)rowOptions;
		row.XfIndex	= xfIndex<=workbook.MaxXFCount ? xfIndex : (ushort)workbook.DefaultXFIndex;
		return row;
	}

	/// <summary>
	/// Copies height, options and format of another storage.
	/// </summary>
	public void CopyFrom( BiffRecordBuffer source )
	{
		height	= source.height;
		rowOptions	= source.rowOptions;
		xfIndex	= source.XfIndex;
	}

	public void ResetOutlineFlags()
	{
		rowOptions	= RowOptions.OptionFlags.ShowOutlineGroups;
	}

	/// <summary>
	/// Extends the used column range.
	/// </summary>
	public void UpdateRowRange( int first, int last )
	{
		if( dataLength!=0 && firstColumn>=0 )
			firstColumn	= Math.Min( firstColumn, first );
		else
			firstColumn	= first;

		lastColumn	= Math.Max( last, lastColumn );
	}

	#endregion

	#region Versions

	public void ApplyVersionSettings( int pointerSize, int blockSize, ExcelVersion version )
	{
		if( PointerSize()==pointerSize )
			return;

		switch( pointerSize )
		{
		case 4:
			CompactRecords();
			break;
		case 8:
			RebuildBuffer( blockSize );
			break;
		default:
			throw new NotSupportedException();
		}

		excelVersion	= version;
	}

	public int ReadIndexValue( int index )
	{
		bool found;
		bool flag;
		int curPos	= ScanRecord( index, out found, out flag, true );

		if( !found )
			return int.MinValue;

		return ReadVersionedUInt16( curPos, flag );
	}

	/// <summary>
	/// Registers the shared strings of all LABELSST records.
	/// </summary>
	public void CollectStrings( SSTDictionary sst )
	{
		int curPos	= 0;

		while( curPos<dataLength )
		{
			TBIFFRecord recCode	= (TBIFFRecord)dataProvider.ReadInt16( curPos );
			int recLen	= (ushort)dataProvider.ReadInt16( curPos + 2 );

			if( recCode==TBIFFRecord.LabelSST )
			{
				int sstIndex	= StoredValueRecord.ReadValueAt( dataProvider, curPos, Version() );
				sst.AddIncrease( sstIndex );
			}

			curPos	+= recLen + 4;
		}
	}

	public void SetVersion( ExcelVersion version, int blockSize )
	{
		if( Version()==version )
			return;

		switch( version )
		{
		case ExcelVersion.Version97to2003:
			CompactRecords();
			break;
		case ExcelVersion.Version2007:
		case ExcelVersion.Version2010:
		case ExcelVersion.Version2013:
			RebuildBuffer( blockSize );
			break;
		default:
			throw new ArgumentOutOfRangeException( nameof( version ) );
		}

		excelVersion	= version;
	}

	#endregion

	#region Reading

	/// <summary>
	/// Finds the first and last used column of the stored cell records.
	/// </summary>
	private void ReadRecords()
	{
		firstColumn	= -1;
		lastColumn	= -1;
		int curPos	= 0;

		while( curPos<dataLength )
		{
			short code	= dataProvider.ReadInt16( curPos );
			TBIFFRecord recCode	= (TBIFFRecord)code;
			int recLen	= (ushort)dataProvider.ReadInt16( curPos + 2 );
			int column	= ReadRecordField( curPos );

			if( recCode!=TBIFFRecord.Array && recCode!=TBIFFRecord.String )
			{
				TrackIndexRange( column );

				if( recCode==TBIFFRecord.MulRK || recCode==TBIFFRecord.MulBlank )
				{
					int lastCol	= dataProvider.ReadInt16( curPos + recLen + 4 - 2 );
					TrackIndexRange( lastCol );
				}
			}

			curPos	+= recLen + 4;
		}
	}

	/// <summary>
	/// Calls the handler for each record of the storage.
	/// </summary>
	public void VisitRecords( RecordHandler handler, object state )
	{
		int curPos	= 0;

		while( curPos<dataLength )
		{
			TBIFFRecord recCode	= (TBIFFRecord)dataProvider.ReadInt16( curPos );
			int recLen	= (ushort)dataProvider.ReadInt16( curPos + 2 );
			handler( recCode, curPos, state );
			curPos	+= recLen + 4;
		}
	}

	#endregion
}
