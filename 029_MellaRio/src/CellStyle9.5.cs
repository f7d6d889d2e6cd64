/*
 * Reads and writes an object's size and position values through its view, and converts between row
 * positions and pixel distances. Each size getter and setter picks a path by state. A parent view
 * gets raw values. A Both-source picture is scaled against its current image part. A protected
 * object uses either a 0–4000 relative scale against the styled cell's pixel size, or differences
 * between paired view values. LayoutRowRange walks down by a pixel distance from a row and offset.
 * MeasureRowSpan and MeasureColumnSpan sum pixel heights between two positions, using stored row
 * tracks where present and the default height elsewhere.
 */
using System;

internal partial class CellStyle9
{
	public int GetLayoutWidth()
	{
		return GetAlignedOffset();
	}

	public void SetLayoutWidth( int value )
	{
		SetAlignedOffset( value );
	}

	public int GetZoomPercent()
	{
		if ( Source() == RecordKind.Both )
		{
			Picture2 picture = (Picture2)(object)this;
			// Percent of current width over the image part's anpu() value; for example, width 1500
			// over 1000 gives 150. Sources other than Both always report 100.
			return (int)( GetWidthTwips() * 100 / picture.CurrentImagePart().anpu() + 0.5 );
		}
		return 100;
	}

	public void ScaleByPercent( int value )
	{
		if ( HasParentView() )
		{
			// A parent view scales its own efl() value, so the percent is relative to the current
			// size, not to an image.
			GetView().atzc().efh( (int)( GetView().atzc().efl() * value / 100f + 0.5 ) );
		}
		else if ( Source() == RecordKind.Both )
		{
			Picture2 picture = (Picture2)(object)this;
			// For Both sources the base is the image part, so repeated calls with 50 stay at half
			// size instead of halving again.
			int width = (int)( picture.CurrentImagePart().anpu() * value / 100f + 0.5 );
			SetWidthTwips( width );
		}
		else
		{
			// Other sources scale the current width, so two calls with 50 leave a quarter of it.
			int width = (int)( GetWidthTwips() * value / 100f + 0.5 );
			SetWidthTwips( width );
		}
	}

	public int GetFitPercent()
	{
		if ( Source() == RecordKind.Both )
		{
			Picture2 picture = (Picture2)(object)this;
			return (int)( GetHeightTwips() * 100 / picture.CurrentImagePart().anqd() + 0.5 );
		}
		return 100;
	}

	public void SetZoomPercent( int value )
	{
		// Zero or negative percents are rejected before any value is written.
		if ( value > 0 )
		{
			if ( HasParentView() )
			{
				// This uses integer arithmetic, so the product is truncated rather than rounded as
				// in the other branches.
				GetView().atzc().efk( GetView().atzc().eez() * value / 100 );
			}
			else if ( Source() == RecordKind.Both )
			{
				Picture2 picture = (Picture2)(object)this;
				int height = (int)( picture.CurrentImagePart().anqd() * value / 100f + 0.5 );
				SetHeightTwips( height );
			}
			else
			{
				int height = (int)( GetHeightTwips() * value / 100f + 0.5 );
				SetHeightTwips( height );
			}
		}
		else
		{
			throw new ArgumentException( "The value must be more than 0" );
		}
	}

	public int GetHeaderHeight()
	{
		if ( IsProtected() || HasParentView() )
		{
			return GetView().atzc().efg();
		}
		return 0;
	}

	public void SetCellOffset( int value )
	{
		// Objects that are neither protected nor under a parent view ignore the call without
		// validating the value.
		if ( !IsProtected() && !HasParentView() )
		{
			return;
		}
		if ( value < 0 || value > 4000 )
		{
			throw new ArgumentException();
		}
		// In Fixed mode the gap eez() minus efg() is kept: with eez 3000, efg 1000 and value 500,
		// efb gets 500 and efk gets 2500.
		if ( Mode() == Alignment5.Fixed )
		{
			int size = GetView().atzc().eez() - GetView().atzc().efg();
			GetView().atzc().efb( value );
			GetView().atzc().efk( value + size );
		}
		else
		{
			GetView().atzc().efb( value );
		}
	}

	public int GetRowHeight2()
	{
		if ( IsProtected() || HasParentView() )
		{
			return GetView().atzc().efi();
		}
		return 0;
	}

	public void SetRowHeight2( int value )
	{
		if ( !IsProtected() && !HasParentView() )
		{
			return;
		}
		if ( value < 0 || value > 4000 )
		{
			throw new ArgumentException();
		}
		// The Fixed path keeps the efl() minus efi() span: with efl 900, efi 100 and value 300,
		// efi becomes 300 and efh becomes 1100.
		if ( Mode() == Alignment5.Fixed )
		{
			int size = GetView().atzc().efl() - GetView().atzc().efi();
			GetView().atzc().efi( value );
			GetView().atzc().efh( size + value );
		}
		else
		{
			GetView().atzc().efi( value );
		}
	}

	public int GetColumnWidth()
	{
		if ( HasParentView() )
		{
			return GetView().atzc().efl();
		}
		if ( !IsProtected() )
		{
			return 0;
		}
		// Non-relative modes report the span between the two view values instead of a scaled
		// figure.
		if ( Mode() != Alignment5.Relative )
		{
			return GetView().atzc().efl() - GetView().atzc().efi();
		}
		SheetContext sheet = (SheetContext)GetBook().tpa();
		// Relative mode maps pixels onto a 0–4000 scale of the styled cell's width. For example,
		// efl 300 in a 1200-pixel cell gives 1000. Results above 4000 are capped.
		int width = (int)( GetView().atzc().efl() * 4000f / sheet.StyledCell.GetWidthPixels() + 0.5 );
		if ( width > 4000 )
		{
			return 4000;
		}
		return width;
	}

	public void SetWidthAdjust( int value )
	{
		if ( value < 0 || value > 4000 )
		{
			throw new ArgumentException();
		}
		// A parent view takes the value unchanged, and the protected branches below can then write
		// efh again.
		if ( HasParentView() )
		{
			GetView().atzc().efh( value );
		}
		if ( !IsProtected() )
		{
			return;
		}
		if ( Mode() == Alignment5.Relative )
		{
			SheetContext sheet = (SheetContext)GetBook().tpa();
			// This is the inverse of GetColumnWidth's relative case: 1000 on a 1200-pixel cell
			// gives 300 pixels.
			GetView().atzc().efh( (int)( value * sheet.StyledCell.GetWidthPixels() / 4000f + 0.5 ) );
		}
		else
		{
			// Non-relative values are measured from efi(), matching GetColumnWidth's efl() minus
			// efi().
			GetView().atzc().efh( value + GetView().atzc().efi() );
		}
	}

	public int GetTotalHeight()
	{
		if ( HasParentView() )
		{
			return GetView().atzc().eez();
		}
		if ( !IsProtected() )
		{
			return 0;
		}
		if ( Mode() != Alignment5.Relative )
		{
			return GetView().atzc().eez() - GetView().atzc().efg();
		}
		SheetContext sheet = (SheetContext)GetBook().tpa();
		// Same relative scale as GetColumnWidth, but against the styled cell's height: eez 200 in
		// an 800-pixel cell gives 1000.
		int height = (int)( GetView().atzc().eez() * 4000f / sheet.StyledCell.GetHeightPixels() + 0.5 );
		if ( height > 4000 )
		{
			return 4000;
		}
		return height;
	}

	public void SetHeightAdjust( int value )
	{
		if ( value < 0 || value > 4000 )
		{
			throw new ArgumentException();
		}
		if ( HasParentView() )
		{
			GetView().atzc().efk( value );
		}
		if ( !IsProtected() )
		{
			return;
		}
		if ( Mode() == Alignment5.Relative )
		{
			SheetContext sheet = (SheetContext)GetBook().tpa();
			// Converts a 0–4000 relative value back to pixels, so GetTotalHeight on the result
			// returns roughly the same value.
			int height = (int)( value * sheet.StyledCell.GetHeightPixels() / 4000f + 0.5 );
			GetView().atzc().efk( height );
		}
		else
		{
			GetView().atzc().efk( value + GetView().atzc().efg() );
		}
	}

	public ContainerNode GetOwner()
	{
		if ( HasParentView() )
		{
			// Context is treated as the owner only when a parent view exists. Otherwise the result
			// is null.
			return (ContainerNode)Context;
		}
		return null;
	}

	public ShapeKind5 GetDocument()
	{
		return Style2();
	}

	public bool GetIsVisible()
	{
		return Appearance.aaqy();
	}

	public void SetIsVisible( bool value )
	{
		Appearance.aaqz( value );
	}

	public bool GetIsLocked()
	{
		return Shading.mex();
	}

	public void SetIsLocked( bool value )
	{
		Shading.mer( value );
	}

	public bool GetIsPrinting()
	{
		return GetView().atzd().alrb();
	}

	public void SetIsPrinting( bool value )
	{
		GetView().atzd().alqt( value );
	}

	public bool GetIsSelected()
	{
		return GetView().atzd().alqv();
	}

	public void SetIsDirty( bool value )
	{
		GetView().atzd().alra( value );
	}

	internal int[] LayoutRowRange( int row, int offset, int pixels )
	{
		// Returns {row, offset}, with the offset in Units.eem parts of that row. A zero distance
		// returns the start unchanged.
		int[] cell = new int[2];

		if ( pixels == 0 )
		{
			cell[0] = row;
			cell[1] = offset;
			return cell;
		}

		int rowHeightInPixels = 0;
		SheetDataWriter rows = GetMetrics().jsq();

		//
		// First pass what is left of the starting row
		//
		if ( offset != 0 )
		{
			rowHeightInPixels = rows.GetRowHeightTwips( row );
			// Pixels left below the offset in the starting row. For a 20-pixel row at half of eem,
			// this is 10.
			int pixelsOverHeight = (int)( rowHeightInPixels - rowHeightInPixels * offset / Units.eem + 0.5 );

			if ( pixels <= pixelsOverHeight )
			{
				cell[0] = row;
				// If the distance fits inside that row, only the offset moves, proportionally to
				// the row height.
				cell[1] = (int)( pixels * Units.eem / rowHeightInPixels + offset + 0.5 );
				return cell;
			}

			row++;
			pixels -= pixelsOverHeight;
		}

		// The default row height from GetHeightInPoints(), scaled by rdr()/72 and rounded, is used
		// for every row without a stored track.
		int heightInPixels = (int)( rows.GetHeightInPoints() * GetFormat().rdr() / 72d + 0.5 );
		int index = 0;

		if ( rows.GetCellStore().Count == 0 )
		{
			// Without stored rows, whole default rows are taken at once. For 50 pixels at 20 per
			// row, n is 3 and row advances 2. Pixels end at -10, which marks the unused half of
			// the last row.
			int n = (int)Math.Ceiling( (double)pixels / (double)heightInPixels );
			row += n - 1;
			pixels -= heightInPixels * n;
			rowHeightInPixels = heightInPixels;
		}
		else
		{
			rows.GetCellStore().ttd( row, out index );

			if ( index < rows.GetCellStore().Count )
			{
				Track track = rows.GetCellStore().tte( index );

				while ( row <= 1048575 )
				{
					// Rows between stored tracks are not in the store and take the default height.
					// The track is only advanced after a matching row is consumed.
					if ( track.channel != row )
					{
						//
						// Row is not in collection, apply standard height
						//
						rowHeightInPixels = heightInPixels;
						pixels -= rowHeightInPixels;
						if ( pixels <= 0 )
						{
							break;
						}
					}
					else
					{
						rowHeightInPixels = (int)( track.Seconds() * GetFormat().rdr() / 72d + 0.5 );
						pixels -= rowHeightInPixels;
						if ( pixels <= 0 )
						{
							break;
						}

						index++;
						if ( index >= rows.GetCellStore().Count )
						{
							// After the last stored track, the remaining rows are default height
							// and are taken in one step. Row advances n because the current row
							// was already consumed.
							int n = (int)Math.Ceiling( (double)pixels / (double)heightInPixels );
							row += n;
							pixels -= heightInPixels * n;
							rowHeightInPixels = heightInPixels;
							break;
						}
						track = rows.GetCellStore().tte( index );
					}

					row++;
				}
			}
			else
			{
				int n = (int)Math.Ceiling( (double)pixels / (double)heightInPixels );
				row += n - 1;
				pixels -= heightInPixels * n;
				rowHeightInPixels = heightInPixels;
			}
		}

		// Positive pixels left over mean the walk passed the row cap, so the result clamps to the
		// cap with a full offset.
		if ( pixels > 0 )
		{
			cell[0] = 1048575;
			cell[1] = (int)Units.eem;
			return cell;
		}

		if ( pixels != 0 )
		{
			cell[0] = row;
			// A negative remainder is the unused part of the last row. Adding the row height gives
			// the part used, so -10 on a 20-pixel row yields half of eem.
			cell[1] = (int)( ( pixels + rowHeightInPixels ) * Units.eem / rowHeightInPixels + 0.5 );
			return cell;
		}

		if ( row == 1048575 )
		{
			cell[0] = 1048575;
			cell[1] = (int)Units.eem;
			return cell;
		}

		// Landing exactly on a row boundary puts the end at the next row with offset 0, the
		// array's default, except at the cap.
		cell[0] = row + 1;
		return cell;
	}

	internal int MeasureRowSpan( int startRow, int startOffset, int endRow, int endOffset )
	{
		int height = 0;
		int rowHeightInPixels = 0;
		SheetDataWriter rows = GetMetrics().jsq();

		// Offsets beyond a full row are clamped to eem, so a position never reaches past its own
		// row.
		if ( startOffset >= Units.eem )
		{
			startOffset = (int)Units.eem;
		}

		if ( endOffset >= Units.eem )
		{
			endOffset = (int)Units.eem;
		}

		if ( endRow == startRow )
		{
			rowHeightInPixels = rows.GetRowHeightTwips( startRow );
			return (int)( ( endOffset - startOffset ) * rowHeightInPixels / Units.eem + 0.5 );
		}

		if ( endRow < startRow )
		{
			return 0;
		}

		//
		// What is left of the first row
		//
		rowHeightInPixels = rows.GetRowHeightTwips( startRow );
		// Start with the part of the first row below startOffset. Stored rows strictly between the
		// two rows are added next, and then the used part of endRow.
		height += rowHeightInPixels - (int)( startOffset * rowHeightInPixels / Units.eem + 0.5 );

		int firstRow = startRow;
		startRow++;

		int index = 0;
		int counted = 0;
		rows.GetCellStore().ttd( startRow, out index );

		for ( ; index < rows.GetCellStore().Count; index++ )
		{
			Track track = rows.GetCellStore().tte( index );

			// Tracks before the first inner row are skipped, and the loop stops at endRow because
			// endRow is only partly covered, below.
			if ( track.channel < startRow )
			{
				continue;
			}

			if ( track.channel >= endRow )
			{
				break;
			}

			counted++;
			height += (int)( track.Seconds() * GetFormat().rdr() / 72d + 0.5 );
		}

		//
		// Rows not in collection get the standard height
		//
		int remainingRows = endRow - firstRow - 1 - counted;
		if ( remainingRows > 0 && !rows.IsProtected )
		{
			height += remainingRows * (int)( rows.GetHeightInPoints() * GetFormat().rdr() / 72d + 0.5 );
		}

		rowHeightInPixels = rows.GetRowHeightTwips( endRow );
		height += (int)( endOffset * rowHeightInPixels / Units.eem + 0.5 );

		return height;
	}

	internal int MeasureColumnSpan( int startRow, int startOffset, int endRow, int endOffset )
	{
		int height = 0;
		int rowHeightInPixels = 0;
		SheetDataWriter rows = GetMetrics().jsq();

		// Same walk as MeasureRowSpan, but row heights come from GetRowHeightPixels, and stored
		// tracks use Duration() scaled by rdr()/1440. Offsets are not clamped, and reversed ranges
		// get no early return.
		if ( endRow == startRow )
		{
			rowHeightInPixels = rows.GetRowHeightPixels( startRow );
			return (int)( ( endOffset - startOffset ) * rowHeightInPixels / Units.eem + 0.5 );
		}

		//
		// What is left of the first row
		//
		rowHeightInPixels = rows.GetRowHeightPixels( startRow );
		height += rowHeightInPixels - (int)( startOffset * rowHeightInPixels / Units.eem + 0.5 );

		int firstRow = startRow;
		startRow++;

		int index = 0;
		int counted = 0;
		rows.GetCellStore().ttd( startRow, out index );

		for ( ; index < rows.GetCellStore().Count; index++ )
		{
			Track track = rows.GetCellStore().tte( index );

			if ( track.channel < startRow )
			{
				continue;
			}

			if ( track.channel >= endRow )
			{
				break;
			}

			counted++;
			height += (int)( track.Duration() * GetFormat().rdr() / 1440 + 0.5 );
		}

		//
		// Rows not in collection get the standard height
		//
		int remainingRows = endRow - firstRow - 1 - counted;
		// Unlike MeasureRowSpan, default-height rows are added regardless of rows.IsProtected.
		if ( remainingRows > 0 )
		{
			height += remainingRows * (int)( rows.GetHeightInPoints() * GetFormat().rdr() / 72d + 0.5 );
		}

		rowHeightInPixels = rows.GetRowHeightPixels( endRow );
		height += (int)( endOffset * rowHeightInPixels / Units.eem + 0.5 );

		return height;
	}
}
