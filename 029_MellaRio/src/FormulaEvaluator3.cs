/*
 * Evaluates parsed formula nodes against a workbook: EvaluateToken dispatches on node kind, and
 * EvaluateReference then dispatches on the first payload byte to handlers that evaluate their
 * children recursively through EvaluateToken. The three range handlers shown return an ErrorValue2
 * from the left child before the right child is evaluated. ReadBlock keeps a small cache of
 * rectangular value grids read from a sheet's cell runs, and LoadBlock trims a requested range to
 * a per-sheet row limit before reading. Reset empties the block and value caches and drops the
 * per-sheet limits, so GetSheetIndex rebuilds them on its next call.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	internal PrintOrientation Options;
	internal bool IsLoaded;
	private bool UseCache;
	/// <summary>
	/// Holds at most ten CachedRange entries in insertion order; the oldest is dropped first.
	/// </summary>
	private ArrayList CachedBlocks;
	private Hashtable valueCache;
	/// <summary>
	/// Per-sheet TotalSize values, clamped at zero, built lazily by GetSheetIndex; null means they
	/// must be rebuilt.
	/// </summary>
	private int[] ColumnLimits;
	private CustomFunctionHandler Listener;
	private int CurrentIndex;
	internal Workbook2 Context;
	private bool IsDirty;
	private Hashtable EntryTable;
	private int Offset;
	private ArrayList PendingItems = new ArrayList();

	internal FormulaEvaluator3( Workbook2 context )
	{
		Context = context;
		CachedBlocks = new ArrayList();
		valueCache = new Hashtable();
		Offset = context.Document().xjj();
	}

	internal void Attach( bool useCache , CustomFunctionHandler listener )
	{
		UseCache = useCache;
		Listener = listener;
	}

	internal void Reset()
	{
		CachedBlocks.Clear();
		valueCache.Clear();
		Listener = null;
		CurrentIndex = 0;
		// Nulling the limits makes the next GetSheetIndex call read every sheet's size again.
		ColumnLimits = null;
		if ( EntryTable != null )
			EntryTable.Clear();
	}

	/// <summary>
	/// Returns the cached TotalSize of the given sheet rather than an index, rebuilding the whole
	/// array whenever the sheet count no longer matches its length.
	/// </summary>
	internal int GetSheetIndex( int sheet )
	{
		int count = Context.Sheets().Count;
		if ( ColumnLimits == null || ColumnLimits.Length != count )
		{
			ColumnLimits = new int[count];
			for ( int i = 0 ; i < count ; i++ )
			{
				ColumnLimits[i] = Context.Sheets().GetSheet( i ).Context().TotalSize;
				if ( ColumnLimits[i] < 0 )
					ColumnLimits[i] = 0;
			}
		}
		return ColumnLimits[sheet];
	}

	/// <summary>
	/// Only the rows are put in order here; columns are passed through as given.
	/// </summary>
	internal CachedRange LoadBlock( CellAnchor anchor , bool create , bool fill , bool useLimits )
	{
		int sheet = anchor.SheetIndex;
		int firstRow = anchor.Range.FirstX;
		int firstColumn = anchor.Range.FirstY;
		int lastRow = anchor.Range.LastX;
		int lastColumn = anchor.Range.LastY;
		if ( firstRow > lastRow )
		{
			int swap = firstRow;
			firstRow = lastRow;
			lastRow = swap;
		}
		int limit;
		if ( useLimits )
			limit = GetSheetIndex( sheet );
		else
			limit = Context.Sheets().GetSheet( sheet ).Context().GetOffset( 0 );
		// Clamps only when the limit falls strictly inside the row span, e.g. rows 0..65535 with
		// limit 120 become 0..120, while a limit at or below the first row leaves the span
		// unchanged.
		if ( lastRow > limit && limit > firstRow )
			lastRow = limit;
		return ReadBlock( sheet , firstRow , firstColumn , lastRow , lastColumn , create , fill );
	}

	/// <summary>
	/// Finds or creates a cached block for the exact sheet and bounds, then fills its Tag with a
	/// row-major grid of values the first time it is asked to fill.
	/// </summary>
	internal CachedRange ReadBlock( int sheet , int firstRow , int firstColumn , int lastRow , int lastColumn , bool create , bool fill )
	{
		CachedRange block = null;
		bool found = false;
		for ( int i = 0 ; i < CachedBlocks.Count ; i++ )
		{
			block = (CachedRange)CachedBlocks[i];
			// The block's fields hold the key shifted by one: FirstRow holds the sheet,
			// FirstColumn the first row, LastRow the first column, LastColumn the last row and
			// Depth the last column.
			if ( block.FirstRow == sheet && block.FirstColumn == firstRow && block.LastRow == firstColumn && block.LastColumn == lastRow && block.Depth == lastColumn )
			{
				found = true;
				// A cache hit always takes the fill path, so its grid is built if it is not
				// already there.
				fill = true;
				break;
			}
		}
		if ( !found )
		{
			block = null;
			if ( create )
			{
				block = new CachedRange();
				block.FirstRow = sheet;
				block.FirstColumn = firstRow;
				block.LastRow = firstColumn;
				block.LastColumn = lastRow;
				block.Depth = lastColumn;
				// Eviction is by insertion order only; a hit does not move a block, so a
				// frequently used block can still be dropped.
				if ( CachedBlocks.Count >= 10 )
					CachedBlocks.RemoveAt( 0 );
				CachedBlocks.Add( block );
			}
		}
		// A block whose Tag is already set is returned as cached, without reading the sheet again.
		if ( !fill || block.Tag != null )
			return block;
		int rowCount = lastRow - firstRow + 1;
		int columnCount = lastColumn - firstColumn + 1;
		// Only row 0 is allocated up front; other rows stay null unless the sheet has a run for
		// that row. For rows 5..7 and columns 2..3 the grid is 3 by 2, and row 6 lands in
		// values[1].
		object[][] values = new object[rowCount][];
		values[0] = new object[columnCount];
		// Tag is set before reading, so an empty grid is still cached when no run falls in range.
		block.Tag = values;
		CellRunList runs = Context.Sheets().GetSheet( sheet ).Context().Cells();
		int index = runs.FindRowIndex( firstRow , lastRow );
		if ( index == -1 )
			return block;
		for ( ; index < runs.Count ; index++ )
		{
			Track track = runs.GetBlock( index );
			int row = track.Id();
			// Runs are walked in order from the first index found, and the loop stops at the first
			// run past the last row.
			if ( row > lastRow )
				return block;
			int rowOffset = row - firstRow;
			values[rowOffset] = new object[columnCount];
			for ( int column = 0 ; column < columnCount ; column++ )
			{
				Cell cell = track.FindEventAtOrAfter( firstColumn + column );
				if ( cell == null )
					continue;
				// Values are stored converted except for record cells whose Mode is not 2, which
				// are stored as the Cell itself.
				if ( !cell.IsRecord() || cell.Mode() == 2 )
					values[rowOffset][column] = cell.ConvertValue();
				else
					values[rowOffset][column] = cell;
			}
		}
		return block;
	}

	internal object EvaluateToken( DocumentNode node , Cell cell )
	{
		object result = null;
		bool isArray = false;
		if ( cell != null )
			isArray = cell.IsArray();
		if ( isArray )
		{
			byte[] data = cell.RawData();
			// For array cells the raw data holds the array's anchor row as a 16-bit value at
			// offset 3 and its column at offset 5.
			ushort row = BitConverter.ToUInt16( data , 3 );
			byte column = data[5];
			if ( row != cell.Row() || column != cell.Column() )
			{
				Cell anchor = cell.Context().GetCell( (int)row , (int)column , false );
				switch ( anchor.Mode() )
				{
				// Mode 0 evaluates the anchor's formula and spreads the result over its range,
				// then this cell's own stored value is returned; if parsing yields no node,
				// evaluation falls through to this cell's node.
				case 0:
				{
					DocumentNode anchorNode = Context.Sheets().rhn().ParseCellFormula( anchor );
					if ( anchorNode != null )
					{
						result = EvaluateToken( anchorNode , anchor );
						CellFormulaCodec.FillRangeValues( result , anchor );
						return cell.ConvertValue();
					}
				}
					break;
				case 1:
					return ErrorValue2.NotAvailable;
				case 2:
					return cell.ConvertValue();
				}
			}
		}
		if ( node == null )
			return null;
		switch ( node.Kind() )
		{
		case OperandKind2.Reference:
			result = ReadCellValue( node , cell );
			break;
		case OperandKind2.Operation:
			result = EvaluateReference( node , cell );
			break;
		case OperandKind2.Literal:
		case OperandKind2.Array:
			result = Evaluate( node , cell );
			break;
		case OperandKind2.Missing:
			break;
		}
		return result;
	}

	private object EvaluateReference( DocumentNode node , Cell cell )
	{
		// Codes grouped together share one handler; any code not listed yields null.
		byte code = node.Payload()[0];
		switch ( code )
		{
		case 3:
		case 18:
			return EvaluateOperand( node , cell );
		case 4:
		case 19:
			return EvaluateFunction( node , cell );
		case 5:
			return EvaluateProduct( node , cell );
		case 6:
			return EvaluateSum( node , cell );
		case 7:
			return EvaluatePair( node , cell );
		case 8:
			return EvaluateNode( node , cell );
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return EvaluateArrayOperation( node , cell );
		case 15:
			return EvaluateBinary( node , cell );
		case 16:
			return EvaluateRangeArray( node , cell );
		case 17:
			return EvaluateRangeComparison( node , cell );
		case 20:
			return EvaluateDouble( node , cell );
		case 21:
			// This code evaluates its first child with the same cell.
			return EvaluateToken( (DocumentNode)node.Children()[0] , cell );
		case 36:
		case 68:
		case 100:
			return ReadCellValue( node , cell );
		default:
			return null;
		}
	}

	private object EvaluateDouble( DocumentNode node , Cell cell )
	{
		DocumentNode operand = (DocumentNode)node.Children()[0];
		object value;
		switch ( operand.Kind() )
		{
		case OperandKind2.Reference:
			value = ReadCellValue( operand , cell );
			break;
		case OperandKind2.Operation:
			value = EvaluateReference( operand , cell );
			break;
		case OperandKind2.Literal:
			value = Evaluate( operand , cell );
			break;
		default:
			value = null;
			break;
		}
		// Text is parsed as a number using the workbook's 1904 date setting; a missing value
		// counts as 0.0.
		value = FormulaHelper.ParseNumericText( value , Context.Document().IsDate1904() );
		if ( value == null )
			return 0.0;
		if ( Type.GetTypeCode( value.GetType() ) == TypeCode.Double )
			return (double)value / 100.0;
		return ErrorValue2.Value;
	}

	private object EvaluateRangeArray( DocumentNode node , Cell cell )
	{
		DocumentNode left = (DocumentNode)node.Children()[0];
		DocumentNode right = (DocumentNode)node.Children()[1];
		object leftValue = EvaluateToken( left , cell );
		if ( leftValue is ErrorValue2 )
			return leftValue;
		object rightValue = EvaluateToken( right , cell );
		if ( rightValue is ErrorValue2 )
			return rightValue;
		// Both operands are flattened into one list and returned as a single row, so two values on
		// the left and three on the right give a 1 by 5 grid.
		ArrayList values = new ArrayList();
		FormulaHelper.FlattenValues( values , leftValue );
		FormulaHelper.FlattenValues( values , rightValue );
		object[][] result = new object[1][];
		result[0] = new object[values.Count];
		for ( int i = 0 ; i < values.Count ; i++ )
		{
			result[0][i] = values[i];
		}
		return result;
	}

	private object EvaluateRangeComparison( DocumentNode node , Cell cell )
	{
		DocumentNode left = (DocumentNode)node.Children()[0];
		DocumentNode right = (DocumentNode)node.Children()[1];
		object leftValue = EvaluateToken( left , cell );
		if ( leftValue is ErrorValue2 )
			return leftValue;
		object rightValue = EvaluateToken( right , cell );
		if ( rightValue is ErrorValue2 )
			return rightValue;
		// Without a cell the values are read as an array; with a cell its own array flag decides.
		bool asArray = true;
		if ( cell != null )
			asArray = cell.IsArray();
		// Two text operands are accepted only when both pass the cell-reference check; each is
		// parsed to a row and column and the pair is put in order.
		if ( leftValue is string )
		{
			if ( !( rightValue is string ) )
				return null;
			if ( !ObveRoc.IsCellReference( (string)leftValue ) )
				return null;
			if ( !ObveRoc.IsCellReference( (string)rightValue ) )
				return null;
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;
			FormatDetector.ParseCellAddress( (string)leftValue , out firstRow , out firstColumn );
			FormatDetector.ParseCellAddress( (string)rightValue , out lastRow , out lastColumn );
			if ( firstRow > lastRow )
			{
				int swap = firstRow;
				firstRow = lastRow;
				lastRow = swap;
			}
			if ( firstColumn > lastColumn )
			{
				int swap = lastColumn;
				lastColumn = firstColumn;
				firstColumn = swap;
			}
			return ReadRowValues( node , cell.Context().aect() , cell , firstRow , lastRow , firstColumn , lastColumn , asArray );
		}
		if ( !( leftValue is CellAnchor ) )
			return null;
		if ( !( rightValue is CellAnchor ) )
			return null;
		CellAnchor first = (CellAnchor)leftValue;
		CellAnchor second = (CellAnchor)rightValue;
		if ( first.SheetIndex != second.SheetIndex )
			return ErrorValue2.Value;
		// The result is the bounding box of both anchors: rows 1..2 by columns 1..2 with rows 4..5
		// by columns 3..4 give rows 1..5 by columns 1..4.
		int startRow = first.Range.FirstX >= second.Range.FirstX ? second.Range.FirstX : first.Range.FirstX;
		int startColumn = first.Range.FirstY >= second.Range.FirstY ? second.Range.FirstY : first.Range.FirstY;
		int endRow = first.Range.LastX >= second.Range.LastX ? first.Range.LastX : second.Range.LastX;
		int endColumn = first.Range.LastY >= second.Range.LastY ? first.Range.LastY : second.Range.LastY;
		// For a node with a parent whose name matches the decoded name, 1.0 is returned instead of
		// values, or #NULL! when the box is inverted.
		if ( node.Parent() != null && node.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode( "" , 16 ) )
		{
			if ( endColumn < startColumn || endRow < startRow )
				return ErrorValue2.Null;
			return 1.0;
		}
		if ( cell != null )
			return ReadRowValues( node , Context.Sheets().GetSheet( first.SheetIndex ) , cell , startRow , endRow , startColumn , endColumn , asArray );
		// With no cell to evaluate for, the bounding box itself is returned as a new anchor on the
		// first anchor's sheet.
		CellAnchor range = default( CellAnchor );
		range.SheetIndex = first.SheetIndex;
		range.Range.FirstX = startRow;
		range.Range.FirstY = startColumn;
		range.Range.LastX = endRow;
		range.Range.LastY = endColumn;
		return range;
	}

	private object EvaluateBinary( DocumentNode node , Cell cell )
	{
		DocumentNode left = (DocumentNode)node.Children()[0];
		DocumentNode right = (DocumentNode)node.Children()[1];
		object leftValue = EvaluateToken( left , cell );
		if ( leftValue is ErrorValue2 )
			return leftValue;
		object rightValue = EvaluateToken( right , cell );
		if ( rightValue is ErrorValue2 )
			return rightValue;
		if ( !( leftValue is CellAnchor ) )
			return null;
		if ( !( rightValue is CellAnchor ) )
			return null;
		CellAnchor first = (CellAnchor)leftValue;
		CellAnchor second = (CellAnchor)rightValue;
		if ( first.SheetIndex != second.SheetIndex )
			return ErrorValue2.Value;
		// A null intersection, meaning the ranges share no cell, gives #NULL!.
		object intersection = RangeUtilities.IntersectRanges( first.Range , second.Range );
		if ( intersection == null )
			return ErrorValue2.Null;
		if ( node.Parent() != null && node.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode( "" , 7 ) )
			return 1.0;
		RangeBounds bounds = (RangeBounds)intersection;
		// The overlapping rows and columns are read with the array flag off, regardless of the
		// cell.
		return ReadRowValues( node , Context.Sheets().GetSheet( first.SheetIndex ) , cell , bounds.FirstX , bounds.LastX , bounds.FirstY , bounds.LastY , false );
	}
}
