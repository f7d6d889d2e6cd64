/*
 * Reads and writes a drawing object's lock flag, height, image data and position through its
 * Context. Context.Primary() holds numbered properties and Context.Table() holds the position
 * values. Most placement methods save the current ScaleMode with State(), then write the Margin,
 * Index, Height and Level slots and the Padding, Span, Width and Count slots. Afterwards they tag
 * the written values with Kind and call State with the saved mode. Pixel offsets are scaled
 * against row height and column width using RowFormat.DefaultHeight and DefaultWidth, and
 * BuildSummary scales them back to pixels.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DrawingObject
{
	#region Methods
	#region Public

	public bool Locked
	{
		get
		{
			// The default passed to axqi is true only for the text_frame and etext kinds and false
			// for every other kind; the setter writes the same 127/7 property with no default.
			bool defaultLocked = false;
			ShapeKind kind = Mode();
			if (kind == ShapeKind.text_frame || kind == ShapeKind.etext)
			{
				defaultLocked = true;
			}
			return get_Context().Primary().axqi(127, 7, defaultLocked);
		}
		set
		{
			get_Context().Primary().axqh(127, 7, value);
		}
	}

	public int Height
	{
		get
		{
			// The cast truncates toward zero, so a stored 12.7 reads back as 12.
			return (int)HeightValue;
		}
		set
		{
			SetHeightValue(value);
		}
	}

	public double HeightValue
	{
		get
		{
			return get_Context().Primary().axqi(4, 0f);
		}
	}

	public void SetHeightValue(double value)
	{
		// If the value is equal to the stored one, the method returns before any table slot is
		// touched.
		double current = this.HeightValue;
		if (current == value)
			return;
		// Position slots are left alone when the owner is a DrawingObject that has a hyperlink;
		// the raw height below is stored in every case.
		if (!IsNestedShape())
		{
			ScaleMode pre = State();
			// The mode is switched to pixels only for the writes below. The four values from
			// GetAngleBounds for the old height go into Index, Level, Span and Count, then the
			// four from GetInvertedAngleBounds for the new height go into the same slots, and
			// finally the saved mode is restored.
			State(ScaleMode.pixels);
			int[] redu = GetAngleBounds(current);
			this.Context.Table().Index(redu[0]);
			this.Context.Table().Level(redu[1]);
			this.Context.Table().Span(redu[2]);
			this.Context.Table().Count(redu[3]);

			int[] add = GetInvertedAngleBounds(value);
			this.Context.Table().Index(add[0]);
			this.Context.Table().Level(add[1]);
			this.Context.Table().Span(add[2]);
			this.Context.Table().Count(add[3]);
			State(pre);
		}
		SetRawHeight(value);
	}

	internal void SetRawHeight(double angle)
	{
		// The height is stored as a float, so precision beyond float is lost on the next
		// HeightValue read.
		get_Context().Primary().axqh(4, (float)angle);
	}

	internal Hyperlink AddImage(string value)
	{
		// A one-cell range at 0,0 to 1,1 is built around the value. Its first entry is stored
		// under property 50050, and flag 959/3 is set; ClearImage removes 50050 and clears the
		// same flag.
		RangeCollection sh = new RangeCollection(null);
		sh.AddOrFindRange(0, 0, 1, 1, value);

		get_Context().Primary().axqi((ushort)50050, PropertyKind.ole_obj, (object)sh.aqyr(0));
		get_Context().Primary().axqh(959, 3, true);
		return sh.aqyr(0);
	}

	public void ClearImage()
	{
		get_Context().Primary().axqg(50050);
		get_Context().Primary().axqh(959, 3, false);
	}

	internal Hyperlink GetImageData()
	{
		return get_Context().Primary().axqh();
	}

	internal object Tag
	{
		get{return Owner;}
		set{Owner = value;}
	}

	internal void CopyFrom(DrawingObject cbx, PropertyBag workbook)
	{
		// A new SheetInfo is created so the two objects never share one Offset instance.
		if (cbx.Offset != null)
		{
			this.Offset = new SheetInfo();
			Offset.Name = cbx.Offset.Name;
			Offset.SheetTitle = cbx.Offset.SheetTitle;
			Offset.StartIndex = cbx.Offset.StartIndex;
		}
		// Data is converted from the source object's GetColumnInfo context to this object's
		// context, not copied byte for byte.
		this.Data = CellFormulaCodec.ConvertBytesBetweenVersions(cbx.GetColumnInfo(), GetColumnInfo(), cbx.Data, 0, 0, 0);
		get_Context().CopyChunksFrom(cbx.get_Context());
		if(cbx.bindings != null)
		{
			this.Drawing().CopyFrom(cbx.bindings);
		}
		// A null Link on the source clears this object's Link; otherwise the source link is copied
		// into the Link this object already holds.
		if (cbx.get_Link() == null)
			set_Link(null);
		else
			get_Link().CopyFrom(cbx.get_Link());
		Caption(cbx.Caption());
		IsGrouped = cbx.IsGrouped;
		label = cbx.label;
		if (cbx.Body != null)
		{
			this.Body = new RangeSegmenter(this);
			Body.CopyFrom(cbx.Body);
		}
		if(cbx.cells != null)
		{
			this.cells = new BorderSet(Options());
			cells.CopyFrom(cbx.cells);
		}
		if(cbx.records != null)
		{
			if(cbx.records.entryList != null)
			{
				// Each entry is cloned and appended to whatever Style().Entries() already
				// contains, so existing entries are kept.
				foreach(StringPair op in cbx.records.entryList)
				{
					StringPair pair = new StringPair();
					pair.CopyFrom(op);
					Style().Entries().Add(pair);
				}
			}
		}
	}

	public void SetBounds(int row, int column, int lastRow, int lastColumn)
	{
		// Row goes to Height, column to Margin, lastColumn to Padding and lastRow to Width, and
		// all four offsets are zeroed. Kind and State are called only when the saved mode is not
		// cell.
		ScaleMode t = State();
		get_Context().Table().Margin(column);
		get_Context().Table().Index(0);
		get_Context().Table().Height(row);
		get_Context().Table().Level(0);
		get_Context().Table().Padding(lastColumn);
		get_Context().Table().Span(0);
		get_Context().Table().Width(lastRow);
		get_Context().Table().Count(0);
		if (t != ScaleMode.cell)
		{
			get_Context().Table().Kind(ScaleMode.cell);
			State(t);
		}
	}

	internal void ApplyAnchor(int row, int rowOffset, int column, int columnOffset)
	{
		ScaleMode t = State();
		// Offsets are scaled to fraction mode. An offset of 10 in a 20-pixel row becomes 10 ×
		// DefaultHeight / 20, half of DefaultHeight, with +0.5 rounding half up before truncation.
		State(ScaleMode.fraction);

		if (rowOffset == 0)
		{
			get_Context().Table().Height(row);
			get_Context().Table().Level(0);
		}
		else
		{
			int rowHeight = this.GetSheetLayout().Context().GetHeightPixels(row);
			rowOffset = (int)(rowOffset * RowFormat.DefaultHeight / rowHeight + 0.5);
			get_Context().Table().Height(row);
			get_Context().Table().Level(rowOffset);
		}

		if (columnOffset != 0)
		{
			int columnwidth = this.GetSheetLayout().Context().GetColumnWidthPixels(column);
			columnOffset = (int)(columnOffset * RowFormat.DefaultWidth / columnwidth + 0.5);
			get_Context().Table().Margin(column);
			get_Context().Table().Index(columnOffset);
		}
		else
		{
			get_Context().Table().Margin(column);
			get_Context().Table().Index(0);
		}

		State(t);
	}

	internal void SetSize(int left, int top, int width, int height)
	{
		ScaleMode t = State();
		get_Context().Table().Index(left);
		get_Context().Table().Level(top);
		// Span and Count get the right and bottom edges, capped at 4000. For example, left 100 and
		// width 3950 sum to 4050, so 4000 is stored.
		get_Context().Table().Span(width + left >= 4000 ? 4000 : width + left);
		get_Context().Table().Count(height + top >= 4000 ? 4000 : height + top);
		if (t != ScaleMode.cell)
		{
			get_Context().Table().Kind(ScaleMode.cell);
			State(t);
		}
	}

	internal void SetPlacement(int left, int top, int width, int height)
	{
		// Unlike the other setters, this method sets the Kind to pixels directly and neither reads
		// nor restores State.
		get_Context().Table().Kind(ScaleMode.pixels);
		get_Context().Table().Level(top);
		get_Context().Table().Index(left);
		get_Context().Table().Span(width);
		get_Context().Table().Count(height);
	}

	internal void GetPlacement(out int left, out int top, out int width, out int height)
	{
		// The mode is forced to cell only for the reads and is put back afterwards, so callers
		// always receive cell-mode values.
		ScaleMode t = State();
		if (t != ScaleMode.cell)
		{
			State(ScaleMode.cell);
		}
		left = get_Context().Table().Index();
		top = get_Context().Table().Level();
		width = get_Context().Table().Span();
		height = get_Context().Table().Count();
		if (t != ScaleMode.cell)
		{
			State(t);
		}
	}

	internal void SetCropBounds(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		ScaleMode t = State();
		get_Context().Table().Span(width);
		get_Context().Table().Count(height);
		get_Context().Table().Margin(column);
		get_Context().Table().Index(columnOffset);
		get_Context().Table().Height(row);
		get_Context().Table().Level(rowOffset);
		if (t != ScaleMode.fraction)
		{
			get_Context().Table().Kind(ScaleMode.fraction);
			State(t);
		}
	}

	internal void SetCropped(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		ScaleMode t = State();
		// In this case both offsets are zeroed. Outside fraction mode the size is scaled to the
		// 4000 range against the view: width 200 in an 800-pixel view gives 200 × 4000 / 800 =
		// 1000.
		if (IsAnchoredToCell())
		{
			this.get_Context().Table().Index(0);
			this.get_Context().Table().Level(0);
			if (t != ScaleMode.fraction)
			{
				StyledCell sheetView = ((SheetContext)Sheet.tro()).StyledCell;
				this.get_Context().Table().Span((int)(width * 4000f / sheetView.GetWidthPixels() + 0.5));
				this.get_Context().Table().Count((int)(height * 4000f / sheetView.GetHeightPixels() + 0.5));
				return;
			}
			this.get_Context().Table().Span(width);
			this.get_Context().Table().Count(height);
			return;
		}

		if (!IsGrouped2())
		{
			// Pixel offsets are converted to fractions of their row and column, as in ApplyAnchor,
			// before being stored with the fraction Kind.
			int size = this.GetSheetLayout().Context().GetHeightPixels(row);
			rowOffset = (int)(rowOffset * RowFormat.DefaultHeight / size + 0.5);
			size = this.GetSheetLayout().Context().GetColumnWidthPixels(column);
			columnOffset = (int)(columnOffset * RowFormat.DefaultWidth / size + 0.5);
			this.get_Context().Table().Span(width);
			this.get_Context().Table().Count(height);
			this.get_Context().Table().Margin(column);
			this.get_Context().Table().Index(columnOffset);
			this.get_Context().Table().Height(row);
			this.get_Context().Table().Level(rowOffset);
			if (t != ScaleMode.fraction)
			{
				this.get_Context().Table().Kind(ScaleMode.fraction);
				State(t);
			}
			return;
		}

		// The position is measured in pixels from the origin and compared with the view's first
		// visible extent. Each axis is then mapped onto the 0–4000 range, with 4000 used for both
		// start and size once a value lies beyond the computed bound.
		StyledCell st = ((SheetContext)Sheet.tro()).StyledCell;
		int firstLeft = st.ResolveWidth();
		int firstTop = st.GetFrozenExtent();
		int viewWidth = st.GetWidthPixels();
		int viewHeight = st.GetHeightPixels();
		int left = this.SumSpanHeight(0, 0, column, 0) + columnOffset;
		int top = ComputeSpanLength(0, 0, row, 0) + rowOffset;

		if (left > firstLeft)
		{
			if (left < firstLeft + width)
			{
				int visibleLeft = left - firstLeft;
				this.get_Context().Table().Index((int)(visibleLeft * 4000f / viewWidth + 0.5));
				if (visibleLeft + width < viewWidth)
					this.get_Context().Table().Span((int)(width * 4000f / viewWidth + 0.5));
				else
					this.get_Context().Table().Span(4000);
			}
			else
			{
				this.get_Context().Table().Index(4000);
				this.get_Context().Table().Span(4000);
			}
		}
		else
		{
			this.get_Context().Table().Index(0);
			if (width < viewWidth)
				this.get_Context().Table().Span((int)(width * 4000f / viewWidth + 0.5));
			else
				this.get_Context().Table().Span(4000);
		}

		if (top > firstTop)
		{
			if (top < firstTop + height)
			{
				int visibleTop = top - firstTop;
				this.get_Context().Table().Level((int)(visibleTop * 4000f / viewHeight + 0.5));
				if (visibleTop + height < viewHeight)
					this.get_Context().Table().Count((int)(height * 4000f / viewHeight + 0.5));
				else
					this.get_Context().Table().Count(4000);
			}
			else
			{
				this.get_Context().Table().Level(4000);
				this.get_Context().Table().Count(4000);
			}
		}
		else
		{
			this.get_Context().Table().Level(0);
			if (height < viewHeight)
				this.get_Context().Table().Count((int)(height * 4000f / viewHeight + 0.5));
			else
				this.get_Context().Table().Count(4000);
		}

		// This branch always ends tagged as cell and does not call State with the saved mode.
		this.get_Context().Table().Kind(ScaleMode.cell);
	}

	internal string BuildSummary()
	{
		ScaleMode pre = State();
		State(ScaleMode.cell);

		int column = get_Context().Table().Margin();
		int row = get_Context().Table().Height();
		// This is the inverse of ApplyAnchor's scaling: a Level of DefaultHeight / 2 in a 20-pixel
		// row becomes 10 pixels.
		int rowOffset = (int)(get_Context().Table().Level() * GetSheetLayout().Context().GetHeightPixels(row) / RowFormat.DefaultHeight + 0.5);
		int columnOffset = (int)(get_Context().Table().Index() * GetSheetLayout().Context().GetColumnWidthPixels(column) / RowFormat.DefaultWidth + 0.5);

		int lastColumn = get_Context().Table().Padding();
		int lastRow = get_Context().Table().Width();

		int lastRowOffset = (int)(get_Context().Table().Count() * GetSheetLayout().Context().GetHeightPixels(lastRow) / RowFormat.DefaultHeight + 0.5);
		int lastColumnOffset = (int)(get_Context().Table().Span() * GetSheetLayout().Context().GetColumnWidthPixels(lastColumn) / RowFormat.DefaultWidth + 0.5);
		State(pre);

		// The eight values are joined in the order column, columnOffset, row, rowOffset,
		// lastColumn, lastColumnOffset, lastRow, lastRowOffset, with the string returned by
		// RecordTableEnumerator.b placed between each pair.
		return column + RecordTableEnumerator.b("\x00", 17) + columnOffset + RecordTableEnumerator.b("\x00", 17) + row + RecordTableEnumerator.b("\x00", 17) + rowOffset + RecordTableEnumerator.b("\x00", 17) + lastColumn + RecordTableEnumerator.b("\x00", 17) + lastColumnOffset + RecordTableEnumerator.b("\x00", 17) + lastRow + RecordTableEnumerator.b("\x00", 17) + lastRowOffset;
	}

	internal void ApplyScaledBounds(int row, int rowOffset, int column, int columnOffset, int lastRow, int lastRowOffset, int lastColumn, int lastColumnOffset)
	{
		ScaleMode t = State();

		int size = this.GetSheetLayout().Context().GetHeightPixels(row);
		// An offset at or beyond the row's pixel size is clamped to the full DefaultHeight. For
		// example, offset 25 in a 20-pixel row stores DefaultHeight, while offset 5 stores
		// DefaultHeight / 4.
		if (size > rowOffset)
			rowOffset = (int)(rowOffset * RowFormat.DefaultHeight / size + 0.5);
		else
			rowOffset = (int)RowFormat.DefaultHeight;

		size = this.GetSheetLayout().Context().GetColumnWidthPixels(column);
		if (size > columnOffset)
			columnOffset = (int)(columnOffset * RowFormat.DefaultWidth / size + 0.5);
		else
			columnOffset = (int)RowFormat.DefaultWidth;

		this.get_Context().Table().Margin(column);
		this.get_Context().Table().Index(columnOffset);
		this.get_Context().Table().Height(row);
		this.get_Context().Table().Level(rowOffset);

		size = this.GetSheetLayout().Context().GetHeightPixels(lastRow);
		if (size > lastRowOffset)
			lastRowOffset = (int)(lastRowOffset * RowFormat.DefaultHeight / size + 0.5);
		else
			lastRowOffset = (int)RowFormat.DefaultHeight;

		// When lastColumn is 16383 or more, it is capped at 16383 and given the full DefaultWidth
		// without querying any column width.
		if (lastColumn >= 16383)
		{
			lastColumn = 16383;
			lastColumnOffset = (int)RowFormat.DefaultWidth;
		}
		else
		{
			size = this.GetSheetLayout().Context().GetColumnWidthPixels(lastColumn);
			if (size > lastColumnOffset)
				lastColumnOffset = (int)(lastColumnOffset * RowFormat.DefaultWidth / size + 0.5);
			else
				lastColumnOffset = (int)RowFormat.DefaultWidth;
		}

		this.get_Context().Table().Padding(lastColumn);
		this.get_Context().Table().Span(lastColumnOffset);
		this.get_Context().Table().Width(lastRow);
		this.get_Context().Table().Count(lastRowOffset);

		if (t != ScaleMode.cell)
		{
			this.get_Context().Table().Kind(ScaleMode.cell);
			State(t);
		}
	}

	#endregion

	#region Internal
	internal ShapeCollection Sheet
	{
		get { return Shapes; }
		set { Shapes = value; }
	}

	internal ushort ZOrder
	{
		get { return StateFlags; }
		set { StateFlags = value; }
	}

	internal WorkbookContext GetColumnInfo()
	{
		return Shapes.trr();
	}

	internal Worksheet2 GetSheetLayout()
	{
		return Shapes.trs();
	}

	internal ModelSerializer get_Context()
	{
		return Context;
	}

	internal Hyperlink2 get_Link()
	{
		return Link;
	}

	internal void set_Link(Hyperlink2 cell)
	{
		Link = cell;
	}

	public bool HasHyperlink()
	{
		// Returns true only when a Link exists and the shape kind is cell.
		if (get_Link() == null)
			return false;
		return Mode() == ShapeKind.cell;
	}

	internal bool IsGrouped2()
	{
		return Shapes.trq();
	}

	internal bool IsAnchoredToCell()
	{
		// Returns true only when trq() holds and the layout's PrintMode is Chart.
		if (Shapes.trq())
		{
			BoundSheetType status = GetSheetLayout().PrintMode();

			return (status == BoundSheetType.Chart);
		}
		return false;
	}

	internal bool IsVisibleInSheet()
	{
		return Shapes.tru();
	}

	internal bool IsNestedShape()
	{
		// A nested shape is one whose Owner is itself a DrawingObject that reports a hyperlink;
		// any other owner, including null, yields false.
		if (Owner is DrawingObject)
		{
			return ((DrawingObject)Owner).HasHyperlink();
		}
		return false;
	}

	internal int GetMaxWidth()
	{
		int width = 0;
		// Text frames get a fixed 0x5a. Otherwise the result is ComputeLength() + 8, plus another
		// 8 with a hyperlink, so length 40 gives 48 or 56.
		if (HasTextFrame())
		{
			return 0x5a;
		}
		width = get_Context().ComputeLength() + 8;
		if (HasHyperlink())
		{
			width += 8;
		}
		return width;
	}

	internal bool HasTextFrame()
	{
		// All three checks must pass: the kind is shape_text, the table is Flagged, and Source()
		// is non-null.
		if (Mode() != ShapeKind.shape_text)
		{
			return false;
		}
		if (!get_Context().Table().Flagged())
		{
			return false;
		}
		return ((SharedString)(object)this).Source() != null;
	}

	internal bool IsGroupShape()
	{
		ShapeKind ai = Mode();
		return ai == ShapeKind.etext;
	}

	public bool HasName()
	{
		string hyLink = get_Context().Primary().axqi(49344);

		// Both null and the empty string count as having no name.
		return hyLink != null && hyLink != "";
	}

	public ShadowSource CreateFormatter()
	{
		return new ShadowSource(this);
	}

	#endregion
	#endregion
}
