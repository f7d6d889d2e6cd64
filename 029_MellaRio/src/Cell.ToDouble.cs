/*
 * Converts a cell's stored value to double, float or bool, and builds CellFormat7 objects bound to
 * this cell's index. The conversions first unwrap an Entry2 wrapper. A missing value or an
 * unsupported type throws CriteriaException with StatusCode.InvalidCast. Refresh re-parses
 * non-formula cells from their own display text. GetRangeCells fills each empty border edge of a
 * new format from the facing edge of the adjacent cell, unless the cell lies on that side of the
 * given range or at the row or column limit the code checks.
 */
using System;

internal partial class Cell
{
	#region conversions

	public double ToDouble()
	{
		if ( this.Value == null )
		{
			throw new CriteriaException( StatusCode.InvalidCast, "RecordTable.Exception1" + Address() );
		}
		object current = this.Value;
		// An Entry2 wrapper is replaced by its Content, and a null Content fails the same way as a
		// null Value.
		if ( current is Entry2 )
		{
			current = ( (Entry2) current ).Content;
			if ( current == null )
			{
				throw new CriteriaException( StatusCode.InvalidCast, "RecordTable.Exception1" + Address() );
			}
		}
		// Only Int32, Double and DateTime convert, so an int 5 returns 5.0, while a string or long
		// value reaches the final throw.
		switch ( Type.GetTypeCode( current.GetType() ) )
		{
		case TypeCode.Int32:
			return (int) current;
		case TypeCode.Double:
			return (double) current;
		case TypeCode.DateTime:
			// A DateTime becomes a serial date number, and the workbook's 1904 date setting
			// decides which base date is used.
			return FormatDetector.ToSerialDate( (DateTime) current, context.Context().GetWorkbook().GetSettings().IsDate1904() );
		}
		throw new CriteriaException( StatusCode.InvalidCast, "RecordTable.Exception1" + Address() );
	}

	public float ToSingle()
	{
		double val = ToDouble();
		// The negated comparisons also reject NaN, because every comparison with NaN is false.
		// Values equal to float.MaxValue or float.MinValue are rejected too, so 1e39 throws here
		// instead of becoming infinity.
		if ( !( val < float.MaxValue ) || !( val > float.MinValue ) )
		{
			throw new CriteriaException( StatusCode.InvalidCast, "RecordTable.Exception2" );
		}
		return (float) val;
	}

	public bool ToBoolean()
	{
		if ( this.Value == null )
		{
			throw new CriteriaException( StatusCode.InvalidCast, "RecordTable.Exception1" + Address() );
		}
		object current = this.Value;
		if ( current is Entry2 )
		{
			current = ( (Entry2) current ).Content;
		}
		if ( !( current is bool ) )
		{
			throw new CriteriaException( StatusCode.InvalidCast, "RecordTable.Exception1" + Address() );
		}
		return (bool) current;
	}

	#endregion

	#region Refresh

	internal void Refresh()
	{
		// Formula cells are left alone. Any other cell is parsed again from its display text,
		// which can change the type stored in Value.
		if ( ValueKind2() != FillMode3.Formula )
		{
			ParseAndSetText( DisplayText() );
		}
	}

	#endregion

	#region formats

	internal CellFormat7 CreateCellRange()
	{
		CellFormat7 format = new CellFormat7( context.Context() );
		// Each call builds and attaches a new format, so callers never share the returned object.
		format.AttachTo( context.Context(), ComputeIndex() );
		return format;
	}

	internal CellFormat7 GetRangeCells( int firstRow, int firstColumn, int lastRow, int lastColumn )
	{
		CellFormat7 format = new CellFormat7( context.Context() );
		format.AttachTo( context.Context(), ComputeIndex() );
		// Passing shared as false lets the core edit this freshly attached format in place.
		format = this.GetRangeCellsCore( format, firstRow, firstColumn, lastRow, lastColumn, false );
		return format;
	}

	/// <summary>
	/// Each of the four edges is handled the same way: skip it if the cell is on that side of the
	/// range, at the sheet limit, or already has a non-zero line style there; otherwise copy the
	/// line style and colour from the facing edge of the adjacent cell. When shared is true, the
	/// first edge written replaces format with a new CellFormat7, so the caller's object is not
	/// changed.
	/// </summary>
	private CellFormat7 GetRangeCellsCore( CellFormat7 format, int firstRow, int firstColumn, int lastRow, int lastColumn, bool shared )
	{
		// top edge from the cell above
		if ( rowIndex != firstRow && rowIndex != 0
			&& ( format.Annotation() == null || format.Annotation2().GetBorder( BorderEdge.Top ).LineStyle() == 0 ) )
		{
			Track above = context.Cells().FindOrInsertBlock( rowIndex - 1, true, false );
			// Rows for which IsSelected is true are not used as a border source.
			if ( above != null && !above.IsSelected() )
			{
				Cell cell = above.FindEventAtOrAfter( columnIndex );
				if ( cell != null )
				{
					CellFormat7 neighbour = cell.GetRecord2();
					if ( neighbour.Annotation() != null && neighbour.Annotation2().GetBorder( BorderEdge.Bottom ).LineStyle() != 0 )
					{
						if ( shared )
						{
							format = new CellFormat7( format.Workbook() );
							shared = false;
						}
						format.Annotation2().GetBorder( BorderEdge.Top ).SetLineStyle( neighbour.Annotation2().GetBorder( BorderEdge.Bottom ).LineStyle() );
						format.Annotation2().GetBorder( BorderEdge.Top ).LineColor.CopyFrom( neighbour.Annotation2().GetBorder( BorderEdge.Bottom ).LineColor );
					}
				}
			}
		}

		// bottom edge from the cell below
		if ( rowIndex != lastRow && rowIndex != 1048575
			&& ( format.Annotation() == null || format.Annotation2().GetBorder( BorderEdge.Bottom ).LineStyle() == 0 ) )
		{
			Track below = context.Cells().FindOrInsertBlock( rowIndex + 1, true, false );
			if ( below != null && !below.IsSelected() )
			{
				Cell cell = below.FindEventAtOrAfter( columnIndex );
				if ( cell != null )
				{
					CellFormat7 neighbour = cell.GetRecord2();
					if ( neighbour.Annotation() != null && neighbour.Annotation2().GetBorder( BorderEdge.Top ).LineStyle() != 0 )
					{
						if ( shared )
						{
							format = new CellFormat7( format.Workbook() );
							shared = false;
						}
						format.Annotation2().GetBorder( BorderEdge.Bottom ).SetLineStyle( neighbour.Annotation2().GetBorder( BorderEdge.Top ).LineStyle() );
						format.Annotation2().GetBorder( BorderEdge.Bottom ).LineColor.CopyFrom( neighbour.Annotation2().GetBorder( BorderEdge.Top ).LineColor );
					}
				}
			}
		}

		// left edge from the cell on the left
		Track track = null;
		// The index is -1 when the row was not searched, 0 when it was searched and no row was
		// found, and otherwise the search result. The right-edge step reuses it to avoid a second
		// lookup.
		int index = -1;
		if ( columnIndex != firstColumn && columnIndex != 0
			&& ( format.Annotation() == null || format.Annotation2().GetBorder( BorderEdge.Left ).LineStyle() == 0 ) )
		{
			track = context.Cells().FindOrInsertBlock( rowIndex, true, false );
			if ( track == null )
			{
				index = 0;
			}
			else
			{
				index = track.BinarySearchEvent( columnIndex, 0, track.Count() - 1 );
				// Only a positive index has an earlier element, and that element counts only if it
				// sits exactly one column to the left.
				if ( index > 0 )
				{
					Cell left = track.GetEvent( index - 1 );
					if ( left.columnIndex == columnIndex - 1 )
					{
						CellFormat7 neighbour = left.GetRecord2();
						if ( neighbour.Annotation() != null && neighbour.Annotation2().GetBorder( BorderEdge.Right ).LineStyle() != 0 )
						{
							if ( shared )
							{
								format = new CellFormat7( format.Workbook() );
								shared = false;
							}
							// The left border is copied only if the column's format-table entry is
							// enabled or this format already has a border on some edge.
							if ( left.Worksheet().GetAllocator().FormatTable().IsEntryEnabled( left.Column() )
								|| ( format.Annotation() != null
									&& ( format.Annotation2().GetBorder( BorderEdge.Right ).LineStyle() != 0
										|| format.Annotation2().GetBorder( BorderEdge.Left ).LineStyle() != 0
										|| format.Annotation2().GetBorder( BorderEdge.Top ).LineStyle() != 0
										|| format.Annotation2().GetBorder( BorderEdge.Bottom ).LineStyle() != 0 ) ) )
							{
								format.Annotation2().GetBorder( BorderEdge.Left ).SetLineStyle( neighbour.Annotation2().GetBorder( BorderEdge.Right ).LineStyle() );
								format.Annotation2().GetBorder( BorderEdge.Left ).LineColor.CopyFrom( neighbour.Annotation2().GetBorder( BorderEdge.Right ).LineColor );
							}
						}
					}
				}
			}
		}

		// right edge from the cell on the right
		if ( columnIndex != lastColumn && columnIndex != 16383
			&& ( format.Annotation() == null || format.Annotation2().GetBorder( BorderEdge.Right ).LineStyle() == 0 ) )
		{
			Cell right = null;
			if ( track != null )
			{
				// The next element after this cell is reused as the right neighbour. For example,
				// if this cell is at column 4 and index 2, the element at index 3 counts only if
				// its column is 5.
				if ( index >= 0 )
				{
					index++;
					if ( index < track.Count() )
					{
						right = track.GetEvent( index );
						if ( right.columnIndex != columnIndex + 1 )
						{
							right = null;
						}
					}
				}
				else
				{
					// The earlier search did not give a usable position, so column + 1 is searched
					// directly.
					index = track.BinarySearchEvent( columnIndex + 1, 0, track.Count() - 1 );
					if ( index >= 0 )
					{
						right = track.GetEvent( index );
					}
				}
			}
			else if ( index < 0 )
			{
				// The left step was skipped, so the row is looked up here. When index is 0, the
				// row was already found missing and nothing is done.
				track = context.Cells().FindOrInsertBlock( rowIndex, true, false );
				if ( track != null )
				{
					index = track.BinarySearchEvent( columnIndex + 1, 0, track.Count() - 1 );
					if ( index >= 0 )
					{
						right = track.GetEvent( index );
					}
				}
			}

			if ( right != null )
			{
				CellFormat7 neighbour = right.GetRecord2();
				if ( neighbour.Annotation() != null && neighbour.Annotation2().GetBorder( BorderEdge.Left ).LineStyle() != 0 )
				{
					if ( shared )
					{
						format = new CellFormat7( format.Workbook() );
						shared = false;
					}
					// This uses the same enabled-column-or-existing-border condition as the left
					// edge.
					if ( right.Worksheet().GetAllocator().FormatTable().IsEntryEnabled( right.Column() )
						|| ( format.Annotation() != null
							&& ( format.Annotation2().GetBorder( BorderEdge.Right ).LineStyle() != 0
								|| format.Annotation2().GetBorder( BorderEdge.Left ).LineStyle() != 0
								|| format.Annotation2().GetBorder( BorderEdge.Top ).LineStyle() != 0
								|| format.Annotation2().GetBorder( BorderEdge.Bottom ).LineStyle() != 0 ) ) )
					{
						format.Annotation2().GetBorder( BorderEdge.Right ).SetLineStyle( neighbour.Annotation2().GetBorder( BorderEdge.Left ).LineStyle() );
						format.Annotation2().GetBorder( BorderEdge.Right ).LineColor.CopyFrom( neighbour.Annotation2().GetBorder( BorderEdge.Left ).LineColor );
					}
				}
			}
		}

		return format;
	}

	public virtual CellFormat7 CloneRange()
	{
		CellFormat7 format = new CellFormat7( context.Context() );
		format.AttachTo( context.Context(), ComputeIndex() );
		format = this.ResolveRecord( format, false );
		return format;
	}

	public CellFormat7 CreateRange( bool resolve )
	{
		CellFormat7 format = new CellFormat7( context.Context() );
		format.AttachTo( context.Context(), ComputeIndex() );
		if ( resolve )
		{
			// When resolve is false, the result is the same as CreateCellRange.
			format = this.ResolveRecord( format, false );
		}
		return format;
	}

	#endregion
}
