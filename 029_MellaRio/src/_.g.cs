internal partial class ImageRenderer : CanvasTarget {
	private static int FindRecordIndex(System.Collections.ArrayList records, CellRange4 range) {
		int result;
		result = -1;
		System.Collections.IEnumerator enumerator = records.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PageLayout record = (PageLayout)enumerator.Current;
				result++;
				if (record.Flags == range.Shape().Context().Document().Count())
				{
					if (record.Options.StartRow <= range.Row2())
					{
						if (record.Options.EndRow >= range.Row2())
						{
							if (record.Options.StartCol <= range.Column())
							{
								if (record.Options.EndCol >= range.Column())
								{
									return result;
								}
							}
						}
					}
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (!ReferenceEquals(disposable, null))
			{
				disposable.Dispose();
			}
		}
		return 0;
	}
	private void RenderCell(CellRange4 range) {
		CellFormat7 format;
		System.Drawing.Color color;
		Margins.Height = (float)range.SumValues(this.Book, range.Row2(), this.Layout.RowEnd, range.Span()) * (float)this.pageScale[1];
		Margins.GapY = range.CountValues(this.Book, range.Row2(), this.Layout.RowEnd, range.Span());
		Margins.CurrentSide = range.Format();
		Margins.AnchorSide = range.Parent().Alignment();
		if (this.Book.ActiveCell().BlackAndWhite())
		{
			this.Margins.IsPreview = true;
		}
		else if (this.ConverterSettings != null)
		{
			this.Margins.IsPreview = this.ConverterSettings.BlackAndWhite;
		}
		else
		{
			this.Margins.IsPreview = false;
		}
		format = range.Parent();
		if (format == null)
		{
			return;
		}
		color = ColorConverter2.GetBackColor(format);
		if (range.Provider() != null)
		{
			if (this.Hyperlinks != null && this.Hyperlinks.ContainsKey(range.Provider()))
			{
				Cell imgObj;
				imgObj = (Cell)this.Hyperlinks[range.Provider()];
				if (range.Shape() == null)
				{
					range.Shape(this.allocator.GetCellFlagged(range.Row2(), range.Column(), false));
				}
				this.LabelCells[range.Shape()] = imgObj;
				System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.Margins.X, this.Margins.Y, this.Margins.Width, this.Margins.Height);
				ChartLayoutItem label = new ChartLayoutItem(bounds, string.Concat(new object[]  {
					"CDataType:",
					range.Shape().Context().Document().RowCount(),
					";DataIndex:",
					range.Shape().Row(),
					";Row:",
					range.Shape().Column()
				}));
				this.Labels[range.Shape()] = label;
				((PaintTarget)this.Margins.OutputGroup).Add(label);
			}
			else
			{
				int nIndex;
				nIndex = range.Provider().ValidateAddress(this.Workbook.Sheets());
				switch (nIndex)
				{
				case 0:
				case 1:
					this.Margins.NeedsRedraw = true;
					this.Margins.Label = range.Provider().Address();
					break;
				}
			}
		}
		this.Margins.BorderColor = color;
		if (format.Rotation() != 255)
		{
			this.Margins.RotationAngle = format.Rotation();
		}
	}
	private void RenderSheetImage(Worksheet2 sheet) {
		System.IO.MemoryStream stream;
		SheetContext context;
		PageSetup2 pageSetup;
		this.Margins.OutputGroup = new ShapeGroup();
		context = this.Book.Children().ajws(0);
		pageSetup = this.Book.Children().ajws(0).pvw();
		this.Margins.TextMeasurer = this.Book.Context();
		this.Margins.ResetDrawState();
		this.Margins.EnsureOverlay();
		this.Margins.Segments = null;
		this.Margins.OffsetX = 0f;
		this.Margins.OffsetY = 0f;
		this.Margins.Scale = this.pageScale;
		float ptfEme = (float)(context.StyledCell.GetWidthPoints() * this.pageScale[0]);
		float ptfEmj = (float)(context.StyledCell.GetHeightPoints() * this.pageScale[1]);
		float vSizeRatio = (float)System.Math.Min((this.PageDimensions[0] - (pageSetup.LeftMargin() + pageSetup.RightMargin()) * 72d) / ptfEme, (this.PageDimensions[1] - (pageSetup.TopMargin() + pageSetup.BottomMargin()) * 72d) / ptfEmj);
		this.Margins.Width = ptfEme * vSizeRatio;
		this.Margins.Height = ptfEmj * vSizeRatio;
		this.Layout.Scale = this.PageDimensions[0];
		this.Layout.Zoom = this.PageDimensions[1];
		if (this.Margins.Height * this.Margins.Width != 0f)
		{
			stream = new System.IO.MemoryStream();
			context.SaveToImage(stream, this.Canvas.ImageFormat);
			stream.Seek(0L, System.IO.SeekOrigin.Begin);
			if (stream.Length > 0L)
			{
				this.Margins.AddImage(stream);
			}
		}
		this.Margins.RenderPages();
		this.Margins.Render(0f, 0f);
	}
	public ShapeGroup RenderSheetPreview() {
		this.allocator = this.Book.Context();
		PageLayout layout = this.Layout;
		this.layoutMode = layout.Flags;
		this.Book = this.Workbook.Sheets().rgm(this.layoutMode);
		this.pageScale = layout.Values;
		this.RowOffset = layout.Options.StartRow;
		this.ColumnOffset = layout.Options.EndRow;
		this.StartColumn = layout.Options.StartCol;
		this.StartRow = layout.Options.StartRow;
		this.LeftMargin = layout.Width;
		this.TopMargin = layout.Height;
		this.ContentWidth = layout.Scale;
		this.ContentHeight = layout.Zoom;
		this.FirstPage = layout.FirstPage;
		this.Bottom = layout.LastPage;
		this.ClipStartColumn = layout.PageCount;
		this.ClipEndColumn = layout.PageIndex;
		this.breaks = layout.Breaks;
		this.pages = layout.Pages;
		float y = layout.Bounds.Y;
		float x = layout.Bounds.X;
		if (this.Book.PrintMode() == BoundSheetType.Chart)
		{
			try
			{
				this.RenderSheetImage(this.Book);
				return this.Margins.OutputGroup;
			}
			catch
			{
			}
		}
		CellRange5 range = CellRange5.FromCoordinates(this.StartColumn, this.RowOffset, layout.Options.EndCol, this.ColumnOffset);
		this.DrawRangeAt(range, x, y);
		return this.Margins.OutputGroup;
	}
	public ShapeGroup RenderRange() {
		this.allocator = this.Book.Context();
		PageLayout layout = this.Layout;
		this.layoutMode = layout.Flags;
		this.Book = this.Workbook.Sheets().rgm(this.layoutMode);
		this.pageScale = layout.Values;
		this.RowOffset = layout.Options.StartRow;
		this.ColumnOffset = layout.Options.EndRow;
		this.StartColumn = System.Math.Min(layout.Options.StartCol, this.StartColumn);
		this.StartRow = System.Math.Min(layout.Options.StartRow, this.StartRow);
		this.LeftMargin = layout.Width;
		this.TopMargin = layout.Height;
		this.ContentWidth = layout.Scale;
		this.ContentHeight = layout.Zoom;
		this.FirstPage = layout.FirstPage;
		this.Bottom = layout.LastPage;
		this.ClipStartColumn = layout.PageCount;
		this.ClipEndColumn = layout.PageIndex;
		this.breaks = layout.Breaks;
		this.pages = layout.Pages;
		this.RowOffset = layout.Options.StartRow;
		this.ColumnOffset = layout.Options.EndRow;
		float y = layout.Bounds.Y;
		float x = layout.Bounds.X;
		if (this.Book.PrintMode() == BoundSheetType.Chart)
		{
			try
			{
				this.RenderSheetImage(this.Book);
				return this.Margins.OutputGroup;
			}
			catch
			{
			}
		}
		CellRange5 range;
		range = CellRange5.FromCoordinates(layout.Options.StartCol, this.RowOffset, layout.Options.EndCol, this.ColumnOffset);
		this.DrawRangeAt(range, x, y);
		return this.Margins.OutputGroup;
	}
	public ShapeGroup Render() {
		if (this.Book.ActiveCell().PrintArea != null && this.Book.ActiveCell().PrintArea.Length > 0)
		{
			return this.RenderSheetPreview();
		}
		return this.RenderRange();
	}
	public ShapeGroup RenderWithLayoutWriter() {
		this.Margins.OutputGroup = new ShapeGroup();
		this.Margins.ResetCaches();
		this.Margins.CreateFrameGroup();
		this.Margins.ResetDrawState();
		this.Margins.EnsureOverlay();
		this.formatBuilder = new FormatBuilder(this.Workbook, this.Margins);
		this.formatBuilder.ApplyRecord(this.Book, this.PageNumber, this.PageColumn, this.Layout);
		this.Margins.FlushOutput();
		this.Margins.FlushFrame();
		this.Margins.RenderPages();
		return this.Margins.OutputGroup;
	}
	public ShapeGroup LayoutRows(ref System.Drawing.RectangleF bounds) {
		float totalWidth;
		float totalHeight;
		ShapeGroup group;
		totalWidth = 0f;
		totalHeight = 0f;
		group = new ShapeGroup();
		this.Margins.OutputGroup = group;
		this.originY = 0f;
		this.originX = 0f;
		this.Margins.X = 0f;
		this.Margins.Y = 0f;
		bounds.Width = 0f;
		bounds.Height = 0f;
		if (this.ClipStartColumn < 0 || this.ClipEndColumn < 0 || this.ClipStartColumn >= this.range.StartCol)
		{
			return group;
		}
		for (int j = this.ClipStartColumn; j <= this.ClipEndColumn; j++)
		{
			totalWidth += (float)(this.Book.Context().GetColumnWidthInches(j) * 72.0 * this.pageScale[0]);
		}
		for (int k = this.range.StartRow; k <= this.range.EndRow; k++)
		{
			totalHeight += (float)(this.Book.Context().GetRowHeight(k) * this.pageScale[1]);
		}
		for (int i = this.FirstPage; i <= this.Bottom && i >= 0; i++)
		{
			if (i < this.range.StartRow || i > this.range.EndRow)
			{
				totalHeight += (float)(this.Book.Context().GetWidthInInches(i) * 72.0 * this.pageScale[1]);
			}
		}
		this.Margins.StartRow = this.range.StartRow;
		this.Margins.StartColumn = System.Math.Min(this.range.StartCol, this.ClipStartColumn);
		this.Margins.EndRow = this.range.EndRow;
		this.Margins.EndColumn = System.Math.Max(this.range.EndCol, this.ClipEndColumn);
		this.Margins.TextMeasurer = this.Book.Context();
		this.Margins.ResetCaches();
		this.Margins.CreateFrameGroup();
		this.Margins.ResetDrawState();
		this.Margins.EnsureOverlay();
		this.Margins.IsPrinting = true;
		this.originY = 0f;
		this.originX = 0f;
		this.Margins.Scale = this.pageScale;
		for (int row = this.FirstPage; row <= this.Bottom && row >= 0; row++)
		{
			if (row < this.range.StartRow || row > this.range.EndRow)
			{
				double rowHeight = this.Book.Context().GetWidthInInches(row);
				this.LayoutPageSpan(row, this.range.StartRow, this.ClipStartColumn, this.range.EndRow, this.ClipEndColumn);
				this.Margins.Y += (float)(rowHeight * 72.0 * this.pageScale[1]);
			}
		}
		for (int row = this.range.StartRow; row <= this.range.EndRow; row++)
		{
			double rowHeight = this.Book.Context().GetWidthInInches(row);
			this.LayoutPageSpan(row, this.range.StartRow, this.ClipStartColumn, this.range.EndRow, this.ClipEndColumn);
			this.Margins.Y += (float)(rowHeight * 72.0 * this.pageScale[1]);
		}
		for (int column = this.ClipStartColumn; column <= this.ClipEndColumn; column++)
		{
			this.Canvas.ColumnIndexes.Add(column);
		}
		bounds.X = 0f;
		bounds.Y = 0f;
		bounds.Width = totalWidth;
		bounds.Height = totalHeight;
		CellRange5 range = CellRange5.FromCoordinates(this.Margins.StartColumn, this.Margins.StartRow, this.Margins.EndColumn, this.Margins.EndRow);
		this.LayoutCells(range, true);
		this.Margins.LayoutCells(this.originX, this.originY, this);
		this.Margins.LayoutRows(this.originX, this.originY, this);
		this.Margins.FlushOutput();
		this.Margins.FlushFrame();
		this.Margins.Render(0f, 0f);
		this.Margins.RenderPages();
		this.Margins.IsPrinting = false;
		return group;
	}
	public ShapeGroup LayoutColumns(ref System.Drawing.RectangleF bounds) {
		float totalWidth;
		float totalHeight;
		ShapeGroup group;
		totalWidth = 0f;
		totalHeight = 0f;
		group = new ShapeGroup();
		this.Margins.OutputGroup = group;
		this.originY = 0f;
		this.originX = 0f;
		this.Margins.X = 0f;
		this.Margins.Y = 0f;
		bounds.Width = 0f;
		bounds.Height = 0f;
		if (this.FirstPage < 0 || this.Bottom < 0 || this.FirstPage >= this.range.StartRow)
		{
			return group;
		}
		for (int j = this.range.StartCol; j <= this.range.EndCol; j++)
		{
			totalWidth += (float)(this.Book.Context().GetColumnWidthInches(j) * 72.0 * this.pageScale[0]);
		}
		for (int j = this.ClipStartColumn; j <= this.ClipEndColumn && j >= 0; j++)
		{
			totalWidth += (float)(this.Book.Context().GetColumnWidthInches(j) * 72.0 * this.pageScale[0]);
		}
		for (int k = this.FirstPage; k <= this.Bottom && k >= 0; k++)
		{
			totalHeight += (float)(this.Book.Context().GetWidthInInches(k) * 72.0 * this.pageScale[1]);
		}
		bounds.X = 0f;
		bounds.Y = 0f;
		bounds.Width = totalWidth;
		bounds.Height = totalHeight;
		this.Margins.StartRow = System.Math.Min(this.FirstPage, this.range.StartRow);
		this.Margins.StartColumn = this.range.StartCol;
		this.Margins.EndRow = System.Math.Max(this.Bottom, this.range.EndRow);
		this.Margins.EndColumn = this.range.EndCol;
		this.Margins.TextMeasurer = this.Book.Context();
		this.Margins.ResetCaches();
		this.Margins.CreateFrameGroup();
		this.Margins.ResetDrawState();
		this.Margins.EnsureOverlay();
		this.originX = 0f;
		this.originY = 0f;
		this.Margins.Scale = this.pageScale;
		this.Margins.IsPrinting = true;
		for (int row = this.FirstPage; row <= this.Bottom; row++)
		{
			double rowHeight = this.Book.Context().GetWidthInInches(row);
			this.Canvas.RowIndexes.Add(row);
			this.LayoutPageSpan(row, this.FirstPage, this.range.StartCol, this.Bottom, this.range.EndCol);
			this.Margins.Y += (float)(rowHeight * 72.0 * this.pageScale[1]);
		}
		bounds.Width = totalWidth;
		bounds.Height = totalHeight;
		CellRange5 range = CellRange5.FromCoordinates(this.Margins.StartColumn, this.Margins.StartRow, this.Margins.EndColumn, this.Margins.EndRow);
		this.LayoutCells(range, true);
		this.Margins.LayoutCells(this.originX, this.originY, this);
		this.Margins.LayoutRows(this.originX, this.originY, this);
		this.Margins.FlushOutput();
		this.Margins.FlushFrame();
		this.Margins.Render(0f, 0f);
		this.Margins.RenderPages();
		this.Margins.IsPrinting = false;
		return group;
	}
	public ClipRegion GetPageSize() {
		return new ClipRegion(this.Layout.Bounds);
	}
	private sealed partial class ItemIterator : System.Collections.Generic.IEnumerable<CellLayout>, System.Collections.Generic.IEnumerator<CellLayout> {
		private CellLayout current;
		private int state;
		private int initialThreadId;
		public ImageRenderer owner;
		public System.Collections.ArrayList Items;
		public System.Collections.ArrayList SourceItems;
		public CellLayout item;
		public CellLayout nextItem;
		public System.Collections.IEnumerator listEnumerator;
		public System.IDisposable Disposable;
		public System.Collections.Generic.IEnumerator<CellLayout> NodeEnumerator;
		[System.Diagnostics.DebuggerHidden]
		System.Collections.Generic.IEnumerator<CellLayout> System.Collections.Generic.IEnumerable<CellLayout>.GetEnumerator() {
			ImageRenderer.ItemIterator result;
			if (this.state == -2 && System.Threading.Thread.CurrentThread.ManagedThreadId == this.initialThreadId)
			{
				this.state = 0;
				result = this;
			}
			else
			{
				result = new ImageRenderer.ItemIterator(0);
				result.owner = this.owner;
			}
			result.Items = this.SourceItems;
			return result;
		}
		[System.Diagnostics.DebuggerHidden]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return ((System.Collections.Generic.IEnumerable<CellLayout>)this).GetEnumerator();
		}
	}
}
