/*
 * Places and sizes a drawing object's anchor on a sheet, and manages its note, context, annotation
 * flags and copying. Most placement methods save the current anchor mode from Mode() and write
 * cell indices and offsets into the view's shapes record. They then tag those shapes with the mode
 * the values were written in and reapply the saved mode. Pixel offsets become scaled offsets by
 * dividing by the anchor cell's row height or column width, and BuildSignature turns them back
 * into layout units. Book supplies the workbook, layout metrics and protection state, and
 * Annotation holds the locked and printable flags.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class CellStyle9
{
	public void ApplyZoom(double value)
	{
		double current = get_RotationDegrees();
		// An unchanged value returns at once, so neither the anchor offsets nor the stored layer
		// value are rewritten.
		if (current == value)
		{
			return;
		}
		// Anchors are only rewritten when the context is not an empty CellStyle9. The offsets are
		// written in Absolute mode and the saved mode is reapplied afterwards; the offsets from
		// ComputeLeftAnchors(value) are the last ones written.
		if (!HasParentView())
		{
			Alignment5 mode = Mode();
			SetMode(Alignment5.Absolute);
			int[] right = ComputeRightAnchors(current);
			Canvas.GetShapes().SetColumnOffset1(right[0]);
			Canvas.GetShapes().SetRowOffset1(right[1]);
			Canvas.GetShapes().SetColumnOffset2(right[2]);
			Canvas.GetShapes().SetRowOffset2(right[3]);
			int[] left = ComputeLeftAnchors(value);
			Canvas.GetShapes().SetColumnOffset1(left[0]);
			Canvas.GetShapes().SetRowOffset1(left[1]);
			Canvas.GetShapes().SetColumnOffset2(left[2]);
			Canvas.GetShapes().SetRowOffset2(left[3]);
			Mode(mode);
		}
		SetScale(value);
	}

	internal void SetScale(double value)
	{
		// The value is narrowed to float and stored in slot 4 of the view's layer.
		GetView().GetLayer().SetSingle(4, (float)value);
	}

	internal CellData2 AddNote(String name)
	{
		// A one-range collection named by the caller is built; its first entry is stored under key
		// 50050 and returned, and flag 959 bit 3 marks that a note is present.
		HyperlinkCollection a = new HyperlinkCollection(null);
		a.AddOrReuseRange(0, 0, 1, 1, name);
		GetView().GetLayer().SetValue(50050, DefaultKey.Reference, a[0]);
		GetView().GetLayer().SetFlag(959, 3, true);
		return a[0];
	}

	public void ClearNote()
	{
		// Removes key 50050 and clears the same flag bit that AddNote set.
		GetView().GetLayer().Remove(50050);
		GetView().GetLayer().SetFlag(959, 3, false);
	}

	internal CellData2 GetNote()
	{
		return GetView().GetLayer().GetCellData();
	}

	internal object GetContext()
	{
		return this.Context;
	}

	internal void SetContext(object value)
	{
		this.Context = value;
	}

	internal void CopyFrom(CellStyle9 source, CopyOptions clipboardOption)
	{
		// Nested parts are copied into new instances so the two objects share no Bounds, Shadow,
		// fill spec or protection entries.
		if (source.Bounds != null)
		{
			this.Bounds = new SheetInfo();
			this.Bounds.Name = source.Bounds.Name;
			this.Bounds.SheetTitle = source.Bounds.SheetTitle;
			this.Bounds.StartIndex = source.Bounds.StartIndex;
		}
		// The payload is re-extracted against this object's workbook rather than copied, since the
		// source workbook may differ.
		this.Payload = FormulaCodec.ExtractRange(source.GetFormat(), this.GetFormat(), source.Payload, 0, 0, 0);
		this.GetView().CopyChunksFrom(source.GetView());
		if (source.cellObject != null)
		{
			this.get_Cell().CopyFrom(source.cellObject);
		}
		if (source.GetAnnotation() != null)
		{
			// Copies into this object's existing annotation, so the target must already have one
			// when the source does.
			this.GetAnnotation().CopyFrom(source.GetAnnotation());
		}
		else
		{
			this.SetAnnotation(null);
		}
		this.Formula = source.Formula;
		this.Hidden = source.Hidden;
		this.caption2 = source.caption2;
		this.Hidden = source.Hidden;
		if (source.Shadow != null)
		{
			this.Shadow = new SheetRow(this);
			this.Shadow.CopyFrom(source.Shadow);
		}
		if (source.fillSpec != null)
		{
			this.fillSpec = new FillSpec3(this.Style2());
			this.fillSpec.CopyFrom(source.fillSpec);
		}
		// Without protection entries the copy ends here. Otherwise each entry is cloned and
		// appended to the entries this object already holds.
		if (source.protectionSet == null || source.protectionSet.Entries == null)
		{
			return;
		}
		foreach (TextPair value in source.protectionSet.Entries)
		{
			TextPair v = new TextPair();
			v.CopyFrom(value);
			this.get_Protection().GetEntries().Add(v);
		}
	}

	public void SetCellRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Alignment5 a = Mode();
		// Cell indices are written with zero offsets, so the region starts and ends exactly on
		// cell edges.
		GetView().GetShapes().SetColumn1(firstColumn);
		GetView().GetShapes().SetColumnOffset1(0);
		GetView().GetShapes().SetRow1(firstRow);
		GetView().GetShapes().SetRowOffset1(0);
		GetView().GetShapes().SetColumn2(lastColumn);
		GetView().GetShapes().SetColumnOffset2(0);
		GetView().GetShapes().SetRow2(lastRow);
		GetView().GetShapes().SetRowOffset2(0);
		// If the saved mode is already Relative the values are final; otherwise the shapes are
		// tagged Relative before the saved mode is reapplied.
		if (a == Alignment5.Relative)
		{
			return;
		}
		GetView().GetShapes().SetMode(Alignment5.Relative);
		Mode(a);
	}

	internal void SetOffsets(int row, int rowOffset, int column, int columnOffset)
	{
		Alignment5 a = Mode();
		SetMode(Alignment5.TwoCell);
		int b = 0;
		// A zero offset skips the row-height lookup. A nonzero pixel offset is scaled by RowScale
		// over the row's pixel height and rounded, so an offset of half the row height becomes
		// half of RowScale.
		if (rowOffset == 0)
		{
			GetView().GetShapes().SetRow1(row);
			GetView().GetShapes().SetRowOffset1(0);
		}
		else
		{
			b = GetMetrics().GetLayout().GetRowHeightPixels(row);
			rowOffset = (int)(rowOffset * Units.RowScale / b + 0.5);
			GetView().GetShapes().SetRow1(row);
			GetView().GetShapes().SetRowOffset1(rowOffset);
		}
		if (columnOffset == 0)
		{
			GetView().GetShapes().SetColumn1(column);
			GetView().GetShapes().SetColumnOffset1(0);
		}
		else
		{
			b = GetMetrics().GetLayout().GetColumnWidthPixels(column);
			columnOffset = (int)(columnOffset * Units.ColumnScale / b + 0.5);
			GetView().GetShapes().SetColumn1(column);
			GetView().GetShapes().SetColumnOffset1(columnOffset);
		}
		Mode(a);
	}

	/// <summary>
	/// Start offsets are written as given. End offsets are the start plus the size, capped at 4000:
	/// X=3000 with width=1500 gives 4500, stored as 4000.
	/// </summary>
	internal void SetPadding(int X, int Y, int width, int height)
	{
		Alignment5 a = Mode();
		GetView().GetShapes().SetColumnOffset1(X);
		GetView().GetShapes().SetRowOffset1(Y);
		GetView().GetShapes().SetColumnOffset2(width + X >= 4000 ? 4000 : width + X);
		GetView().GetShapes().SetRowOffset2(height + Y >= 4000 ? 4000 : height + Y);
		if (a == Alignment5.Relative)
		{
			return;
		}
		GetView().GetShapes().SetMode(Alignment5.Relative);
		Mode(a);
	}

	internal void SetBounds(int X, int Y, int width, int height)
	{
		// Writes the raw values in Absolute mode and, unlike most setters here, does not restore
		// the previous mode.
		GetView().GetShapes().SetMode(Alignment5.Absolute);
		GetView().GetShapes().SetRowOffset1(Y);
		GetView().GetShapes().SetColumnOffset1(X);
		GetView().GetShapes().SetColumnOffset2(width);
		GetView().GetShapes().SetRowOffset2(height);
	}

	internal void GetBounds(out int X, out int Y, out int width, out int height)
	{
		Alignment5 a = Mode();
		// Reads happen in Relative mode, so X, Y, width and height always come back as relative
		// offsets, whatever the stored mode is.
		if (a != Alignment5.Relative)
		{
			SetMode(Alignment5.Relative);
		}
		X = GetView().GetShapes().GetColumnOffset1();
		Y = GetView().GetShapes().GetRowOffset1();
		width = GetView().GetShapes().GetColumnOffset2();
		height = GetView().GetShapes().GetRowOffset2();
		if (a != Alignment5.Relative)
		{
			Mode(a);
		}
	}

	internal void SetExtents(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		Alignment5 a = Mode();
		// The values are taken as already scaled and written in TwoCell form; no pixel conversion
		// happens here.
		GetView().GetShapes().SetColumnOffset2(width);
		GetView().GetShapes().SetRowOffset2(height);
		GetView().GetShapes().SetColumn1(column);
		GetView().GetShapes().SetColumnOffset1(columnOffset);
		GetView().GetShapes().SetRow1(row);
		GetView().GetShapes().SetRowOffset1(rowOffset);
		if (a == Alignment5.TwoCell)
		{
			return;
		}
		GetView().GetShapes().SetMode(Alignment5.TwoCell);
		Mode(a);
	}

	internal void SetRegion(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		Alignment5 a = Mode();
		// IsFrozen implies protection, so it is tested first. Start offsets reset to 0; in TwoCell
		// mode the sizes are written as given, otherwise they become fractions of the page scaled
		// to 4000, e.g. width 200 on an 800-pixel page gives 1000.
		if (IsFrozen())
		{
			GetView().GetShapes().SetColumnOffset1(0);
			GetView().GetShapes().SetRowOffset1(0);
			if (a == Alignment5.TwoCell)
			{
				GetView().GetShapes().SetColumnOffset2(width);
				GetView().GetShapes().SetRowOffset2(height);
				return;
			}
			StyledCell pageSetup = ((SheetContext)GetBook().GetSheet()).StyledCell;
			GetView().GetShapes().SetColumnOffset2((int)(width * 4000f / pageSetup.GetWidthPixels() + 0.5));
			GetView().GetShapes().SetRowOffset2((int)(height * 4000f / pageSetup.GetHeightPixels() + 0.5));
			return;
		}
		// Unprotected books convert the pixel start offsets against the anchor cell's size, then
		// write in TwoCell form.
		if (!IsProtected())
		{
			int size = GetMetrics().GetLayout().GetRowHeightPixels(row);
			rowOffset = (int)(rowOffset * Units.RowScale / size + 0.5);
			size = GetMetrics().GetLayout().GetColumnWidthPixels(column);
			columnOffset = (int)(columnOffset * Units.ColumnScale / size + 0.5);
			GetView().GetShapes().SetColumnOffset2(width);
			GetView().GetShapes().SetRowOffset2(height);
			GetView().GetShapes().SetColumn1(column);
			GetView().GetShapes().SetColumnOffset1(columnOffset);
			GetView().GetShapes().SetRow1(row);
			GetView().GetShapes().SetRowOffset1(rowOffset);
			if (a != Alignment5.TwoCell)
			{
				GetView().GetShapes().SetMode(Alignment5.TwoCell);
				Mode(a);
			}
			return;
		}
		// Protected books position the object against the page origin from ResolveWidth and
		// GetFrozenExtent, using pixel positions measured from the sheet origin.
		StyledCell setup = ((SheetContext)GetBook().GetSheet()).StyledCell;
		int startX = setup.ResolveWidth();
		int startY = setup.GetFrozenExtent();
		int pageWidth = setup.GetWidthPixels();
		int pageHeight = setup.GetHeightPixels();
		int left = SumSpanReverse(0, 0, column, 0) + columnOffset;
		int top = MeasureRowSpan(0, 0, row, 0) + rowOffset;
		// An object past the origin but within one width of it gets a proportional start offset;
		// beyond that both offsets pin to 4000. One that starts at or before the origin starts at
		// 0.
		if (left > startX)
		{
			if (left < startX + width)
			{
				int x = left - startX;
				GetView().GetShapes().SetColumnOffset1((int)(x * 4000f / pageWidth + 0.5));
				if (x + width < pageWidth)
				{
					GetView().GetShapes().SetColumnOffset2((int)(width * 4000f / pageWidth + 0.5));
				}
				else
				{
					GetView().GetShapes().SetColumnOffset2(4000);
				}
			}
			else
			{
				GetView().GetShapes().SetColumnOffset1(4000);
				GetView().GetShapes().SetColumnOffset2(4000);
			}
		}
		else
		{
			GetView().GetShapes().SetColumnOffset1(0);
			if (width < pageWidth)
			{
				GetView().GetShapes().SetColumnOffset2((int)(width * 4000f / pageWidth + 0.5));
			}
			else
			{
				GetView().GetShapes().SetColumnOffset2(4000);
			}
		}
		if (top > startY)
		{
			if (top < startY + width)
			{
				int y = top - startY;
				GetView().GetShapes().SetRowOffset1((int)(y * 4000f / pageWidth + 0.5));
				if (y + height < pageHeight)
				{
					GetView().GetShapes().SetRowOffset2((int)(height * 4000f / pageHeight + 0.5));
				}
				else
				{
					GetView().GetShapes().SetRowOffset2(4000);
				}
			}
			else
			{
				GetView().GetShapes().SetRowOffset1(4000);
				GetView().GetShapes().SetRowOffset2(4000);
			}
		}
		else
		{
			GetView().GetShapes().SetRowOffset1(0);
			if (height < pageHeight)
			{
				GetView().GetShapes().SetRowOffset2((int)(height * 4000f / pageHeight + 0.5));
			}
			else
			{
				GetView().GetShapes().SetRowOffset2(4000);
			}
		}
		// The page-relative offsets are tagged Relative and the saved mode is not reapplied.
		GetView().GetShapes().SetMode(Alignment5.Relative);
	}

	internal String BuildSignature()
	{
		Alignment5 d = Mode();
		// Offsets are read in Relative mode and converted back to layout units using the row and
		// column sizes of each anchor cell. The result has the form "c1,co1,r1,ro1,c2,co2,r2,ro2",
		// for example "2,15,3,0,5,40,8,10".
		SetMode(Alignment5.Relative);
		int column1 = GetView().GetShapes().GetColumn1();
		int row1 = GetView().GetShapes().GetRow1();
		int size = GetMetrics().GetLayout().GetRowHeight(row1);
		int rowOffset1 = (int)(GetView().GetShapes().GetRowOffset1() * size / Units.RowScale + 0.5);
		size = GetMetrics().GetLayout().GetColumnWidth(column1);
		int columnOffset1 = (int)(GetView().GetShapes().GetColumnOffset1() * size / Units.ColumnScale + 0.5);
		int column2 = GetView().GetShapes().GetColumn2();
		int row2 = GetView().GetShapes().GetRow2();
		size = GetMetrics().GetLayout().GetRowHeight(row2);
		int rowOffset2 = (int)(GetView().GetShapes().GetRowOffset2() * size / Units.RowScale + 0.5);
		size = GetMetrics().GetLayout().GetColumnWidth(column2);
		int columnOffset2 = (int)(GetView().GetShapes().GetColumnOffset2() * size / Units.ColumnScale + 0.5);
		Mode(d);
		object[] a = { column1, ",", columnOffset1, ",", row1, ",", rowOffset1, ",", column2, ",", columnOffset2, ",", row2, ",", rowOffset2 };
		return string.Concat(a);
	}

	internal void ApplyRegion(int row1, int rowOffset1, int column1, int columnOffset1, int row2, int rowOffset2, int column2, int columnOffset2)
	{
		Alignment5 c = Mode();
		int b = GetMetrics().GetLayout().GetRowHeight(row1);
		// An offset at or beyond the cell size clamps to the full scale: an offset of 25 in a row
		// of height 20 stores RowScale.
		if (b > rowOffset1)
		{
			rowOffset1 = (int)(rowOffset1 * Units.RowScale / b + 0.5);
		}
		else
		{
			rowOffset1 = (int)Units.RowScale;
		}
		b = GetMetrics().GetLayout().GetColumnWidth(column1);
		if (b > columnOffset1)
		{
			columnOffset1 = (int)(columnOffset1 * Units.ColumnScale / b + 0.5);
		}
		else
		{
			columnOffset1 = (int)Units.ColumnScale;
		}
		GetView().GetShapes().SetColumn1(column1);
		GetView().GetShapes().SetColumnOffset1(columnOffset1);
		GetView().GetShapes().SetRow1(row1);
		GetView().GetShapes().SetRowOffset1(rowOffset1);
		b = GetMetrics().GetLayout().GetRowHeight(row2);
		if (b > rowOffset2)
		{
			rowOffset2 = (int)(rowOffset2 * Units.RowScale / b + 0.5);
		}
		else
		{
			rowOffset2 = (int)Units.RowScale;
		}
		// Columns at or past 16383 clamp to 16383 with a full offset, so no width lookup is made
		// for them.
		if (column2 >= 16383)
		{
			column2 = 16383;
			columnOffset2 = (int)Units.ColumnScale;
		}
		else
		{
			b = GetMetrics().GetLayout().GetColumnWidth(column2);
			if (b > columnOffset2)
			{
				columnOffset2 = (int)(columnOffset2 * Units.ColumnScale / b + 0.5);
			}
			else
			{
				columnOffset2 = (int)Units.ColumnScale;
			}
		}
		GetView().GetShapes().SetColumn2(column2);
		GetView().GetShapes().SetColumnOffset2(columnOffset2);
		GetView().GetShapes().SetRow2(row2);
		GetView().GetShapes().SetRowOffset2(rowOffset2);
		if (c == Alignment5.Relative)
		{
			return;
		}
		GetView().GetShapes().SetMode(Alignment5.Relative);
		Mode(c);
	}

	internal SheetContext2 GetBook()
	{
		return Book;
	}

	internal void SetBook(SheetContext2 value)
	{
		this.Book = value;
	}

	internal ushort GetStyle()
	{
		return Style;
	}

	internal void SetStyle(ushort value)
	{
		this.Style = value;
	}

	internal Workbook2 GetFormat()
	{
		return Book.GetWorkbook();
	}

	internal SheetContext GetMetrics()
	{
		return Book.GetContext();
	}

	internal TileSetWriter GetView()
	{
		return Canvas;
	}

	internal ChunkBuffer GetAnnotation()
	{
		return Annotation;
	}

	internal void SetAnnotation(ChunkBuffer value)
	{
		this.Annotation = value;
	}

	/// <summary>
	/// With no annotation the object never counts as empty; otherwise it is empty only when
	/// Source() is None.
	/// </summary>
	public bool IsEmpty()
	{
		if (GetAnnotation() == null)
		{
			return false;
		}
		return Source() == RecordKind.None;
	}

	internal bool IsProtected()
	{
		return Book.IsProtected();
	}

	internal bool IsFrozen()
	{
		// True only when the book is protected and the metrics' chart flag is Frozen.
		return (Book.IsProtected() && GetMetrics().GetChartFlag() == ChartFlag.Frozen);
	}

	internal bool IsPrinting()
	{
		return Book.IsPrinting();
	}

	internal bool HasParentView()
	{
		// True only when the context is another CellStyle9 that reports itself empty.
		if (Context is CellStyle9)
		{
			return ((CellStyle9)Context).IsEmpty();
		}
		return false;
	}

	internal int GetHeight()
	{
		// Visible pictures use a fixed 90. Otherwise the height is the view's size plus 8, plus 8
		// more when empty: a size of 100 gives 108, or 116.
		if (IsVisible())
		{
			return 90;
		}
		int id = GetView().ComputeSize() + 8;
		if (IsEmpty())
		{
			id += 8;
		}
		return id;
	}

	internal bool IsVisible()
	{
		// Needs a Picture source, attached shapes and a non-null parent; any one failing gives
		// false.
		if (Source() != RecordKind.Picture)
		{
			return false;
		}
		if (!GetView().GetShapes().IsAttached())
		{
			return false;
		}
		return ((Element3)(object)this).GetParent() != null;
	}

	internal bool IsDone()
	{
		RecordKind type = Source();
		if (type == RecordKind.Comment)
		{
			return true;
		}
		return false;
	}

	public bool HasCaption()
	{
		// True only for a non-null, non-empty string under key 49344.
		String formula = GetView().GetLayer().GetString(49344);
		if (formula != null)
		{
			return formula != "";
		}
		return false;
	}

	public FillSpec CreateEditor()
	{
		return new FillSpec(this);
	}

	internal ArcGeometry CreateOutline()
	{
		return new ArcGeometry(this);
	}

	public bool IsLocked()
	{
		// With no annotation the object reads as locked, and SetLocked does nothing.
		if (GetAnnotation() == null)
		{
			return true;
		}
		return GetAnnotation().Enabled();
	}

	public void SetLocked(bool value)
	{
		if (GetAnnotation() == null)
		{
			return;
		}
		GetAnnotation().Enabled(value);
	}

	public bool IsPrintable()
	{
		// With no annotation the object reads as printable, and SetDisplayed does nothing.
		if (GetAnnotation() == null)
		{
			return true;
		}
		return GetAnnotation().Dirty();
	}

	public void SetDisplayed(bool value)
	{
		if (GetAnnotation() == null)
		{
			return;
		}
		GetAnnotation().Dirty(value);
	}

	public bool CanPrint()
	{
		// Gives the same result as IsPrintable, including its default of true when there is no
		// annotation.
		return IsPrintable();
	}
}
