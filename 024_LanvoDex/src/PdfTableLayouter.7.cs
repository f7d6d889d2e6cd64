/*
 * Lays a table's string rows out as drawn cells, page by page. LayoutCore checks the column range,
 * computes column widths once, then calls LayoutOnPage for each page, moving to the page returned
 * by jdc and resuming from the row index the last page ended at, until no rows remain, an event
 * cancels or a one-page format stops it. LayoutOnPage pulls header and body rows, and DrawRow
 * measures each one through MeasureRow and paints each cell through DrawCell. Text that overflows
 * a cell is kept in jdd, which GetRowValues returns first on the next page so that row continues
 * there. The page, bounds, widths and span map live in fields shared by these methods for the
 * whole run.
 */
using System;
using spr = LanvoDex;
using sprd = LanvoDex.Graphics;

class PdfTableLayouter : GridLayoutBase
{
	public spr::Tables.PdfTable Table
	{
		get
		{
			// An as-cast, so this is null when jcz() returns some other type.
			return jcz() as spr::Tables.PdfTable;
		}
	}


	internal PdfTableLayouter(spr::Tables.PdfTable A_0):base(A_0)
	{
	}


	public void LayoutAt(sprd::PdfCanvas canvas,System.Drawing.PointF location)
	{
		// A zero size makes LayoutCore widen the width to the page's right edge and, when a page
		// exists, makes LayoutOnPage extend the height to the page bottom.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location,System.Drawing.SizeF.Empty);
		this.Layout(canvas,bounds);
	}


	public void Layout(sprd::PdfCanvas canvas,System.Drawing.RectangleF bounds)
	{
		int key=5;
		if(canvas == null)
		{
			throw new System.ArgumentNullException(spr::Actions.PdfNamedAction.b("",key));
		}
		sprd::PdfLayoutParams layoutParams = new sprd::PdfLayoutParams();
		layoutParams.Bounds=bounds;
		// Stored in jdi, which every drawing step uses when no page is set.
		jdi=canvas;
		jdc(layoutParams);
	}



	protected override sprd::PdfLayoutResult LayoutCore(sprd::PdfLayoutParams param)
	{
		int key=17;
		if(param == null)
		{
			throw new System.ArgumentNullException(spr::Actions.PdfNamedAction.b("",key));
		}
		spr::Tables.PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
		if(format != null)
		{
			// Without a format, jdn and jdo keep whatever range they already hold.
			jdn=format.StartColumnIndex;
			jdo=format.EndColumnIndex;
		}
		// An end index of 0 is taken as unset and widened to the last column, e.g. 5 columns give
		// 4.
		if(jdo == 0)
		{
			jdo=Table.Columns.Count-1;
		}
		if(jdo < jdn)
		{
			throw new spr::Tables.PdfTableException(spr::Actions.PdfNamedAction.b("",key));
		}
		int columnCount = Table.Columns.Count;
		// With 5 columns, a start of 1 and an end of 5 throws, as does any negative start.
		if(jdn < 0 || jdn >= columnCount || jdo >= columnCount || jdo - jdn > columnCount)
		{
			throw new spr::Tables.PdfTableException(spr::Actions.PdfNamedAction.b("",key));
		}
		// -2 matches no row, so the first row that overflows in MeasureRow is deferred once before
		// it is ever split.
		jdm=-2;
		jdd=null;
		jde=null;
		jdg=param.Page;
		// Without a page, the canvas client size limits the layout.
		jdh=jdg != null?jdg.GetClientSize():jdi.ClientSize;
		jdj=param.Bounds;
		PageLayoutState state = null;
		if(format != null && param.Format.UsePaginateBounds)
		{
			jdj=jcz(param);
		}
		// A zero or negative width is filled from X to the right edge, e.g. client width 595 at X
		// 40 gives 555; an X past the edge throws.
		if(jdj.Width <= 0f)
		{
			float width = jdh.Width-jdj.X;
			if(width < 0f)
			{
				throw new spr::Tables.PdfTableException(spr::Actions.PdfNamedAction.b("",key));
			}
			jdj.Width=width;
		}
		param.Bounds=jdj;
		spr::Tables.PdfTableStyle style = Table.Style;
		jdk=style.CellSpacing;
		// Header rows taken from the body are not laid out again as data, so body layout starts
		// after them.
		int startRow = style.HeaderSource == spr::Tables.PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
		// Widths come from the first page's bounds and are reused on every later page.
		jdf=GetColumnWidths(param.Bounds);
		bool firstPage = true;
		while(true)
		{
			// A handler may cancel the page, or move its bounds and start row before it is laid
			// out.
			bool cancel = OnBeginPageLayout(jdg,ref jdj,ref startRow);
			spr::Tables.LightTableEndPageLayoutEventArgs endArgs = null;
			if(!cancel)
			{
				state=LayoutOnPage(startRow,param,firstPage);
				endArgs=OnEndPageLayout(state);
				cancel=endArgs != null && endArgs.Cancel;
			}
			if(cancel || state.Finished)
			{
				break;
			}
			jdg=jdc(jdg);
			jdh=jdg != null?jdg.GetClientSize():jdi.ClientSize;
			firstPage=false;
			// The next page resumes at the row that ended this one; if jdd holds a remainder, that
			// same row continues.
			startRow=state.EndRowIndex;
			jdj=jcz(param);
			// A zero height lets LayoutOnPage use the whole page from the top.
			if(jdj.Height == 0f)
			{
				jdj.Y=0f;
			}
		}
		return GetLayoutResult(state);
	}



	private spr::Tables.PdfTableLayoutFormat GetTableLayoutFormat(sprd::PdfTextLayout format)
	{
		// Any other text layout is wrapped into a table format; null stays null.
		spr::Tables.PdfTableLayoutFormat tableFormat = format as spr::Tables.PdfTableLayoutFormat;
		if(format != null && tableFormat == null)
		{
			tableFormat=new spr::Tables.PdfTableLayoutFormat(format);
		}
		return tableFormat;
	}



	private spr::Tables.PdfTableLayoutResult GetLayoutResult(PageLayoutState state)
	{
		// Without a state, the current page and empty bounds are reported; jde carries the string
		// results of the last measured row.
		spr::PdfPageBase page = state != null ? state.Page : jdg;
		System.Drawing.RectangleF bounds = state != null ? state.Bounds : System.Drawing.RectangleF.Empty;
		return new spr::Tables.PdfTableLayoutResult(page,bounds,state.EndRowIndex,jde);
	}



	private PageLayoutState LayoutOnPage(int startRow,sprd::PdfLayoutParams param,bool firstPage)
	{
		int row = startRow;
		System.Drawing.RectangleF bounds = jdj;
		// A zero height on a real page means all the space below Y.
		if(bounds.Height == 0f && jdg != null)
		{
			bounds.Height=jdh.Height-bounds.Y;
		}
		// The bounds before border insets are kept so the reported height includes the border.
		System.Drawing.RectangleF pageBounds = bounds;
		spr::Tables.PdfTableStyle style = Table.Style;
		sprd::PdfPen borderPen = style.BorderPen;
		if(borderPen != null)
		{
			bounds=ApplyBorder(bounds,borderPen,style.BorderOverlapStyle);
		}
		// One spacing is reserved at the right and bottom; each row adds its own leading spacing.
		bounds.Height-=jdk;
		bounds.Width-=jdk;
		float rowHeight = 0f;
		PageLayoutState state = new PageLayoutState();
		bool noRoom = false;
		// Headers show on the first page, and on later pages only when RepeatHeader is set.
		bool header = style.ShowHeader && (firstPage || style.RepeatHeader);
		bool columnHeader = style.HeaderSource != spr::Tables.PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// Headers taken from body rows start at row 0; with no such rows no header is drawn.
		if(header && !columnHeader)
		{
			if(headerRowCount <= 0)
			{
				header=false;
			}
			else
			{
				row=0;
			}
		}
		// The pending remainder is set aside while headers draw, so header rows are fetched fresh,
		// and restored once they finish.
		string[] savedRemainder = jdd;
		if(header)
		{
			jdd=null;
		}
		sprd::PdfCanvas canvas = jdg != null ? jdg.Canvas : jdi;
		while(true)
		{
			string[] values;
			// Column headers use row index -1; when asrq yields nothing, layout moves straight to
			// the body rows.
			if(header && columnHeader)
			{
				row=-1;
				values=Table.asrq();
				if(values == null)
				{
					header=false;
					row=startRow;
					jdd=savedRemainder;
					continue;
				}
				values=GetVisibleColumns(values);
			}
			else
			{
				values=GetRowValues(row,param);
			}
			bool pageDone = values == null;
			if(values == null)
			{
				state.Finished=true;
			}
			else
			{
				bounds.Y+=jdk;
				bounds.Height-=jdk;
				// DrawRow returns whether the row overflowed, and its out flag carries the row
				// events' cancel answer.
				bool full = DrawRow(param,ref row,values,bounds,out rowHeight,header,out pageDone);
				bounds.Y+=rowHeight;
				bounds.Height-=rowHeight;
				pageDone|=full;
				// A zero-height row at the page's first row or in the header means it cannot fit
				// even on a fresh page, which throws below.
				noRoom|=rowHeight <= 0f && (startRow == row || header);
				pageDone|=noRoom;
			}
			if(pageDone)
			{
				break;
			}
			// A column header is a single row; body-sourced headers end when row reaches
			// headerRowCount, e.g. 2 header rows end after rows 0 and 1.
			if(header && (columnHeader || row >= headerRowCount))
			{
				header=false;
				row=startRow;
				jdd=savedRemainder;
			}
		}
		if(rowHeight > 0f)
		{
			bounds.Y+=jdk;
		}
		if(borderPen != null)
		{
			bounds.Y+=borderPen.Width;
		}
		state.Page=jdg;
		state.StartRowIndex=startRow;
		state.EndRowIndex=row;
		state.Bounds=pageBounds;
		// The state height runs from the page top to the bottom of the last row, border included.
		state.Bounds.Height=bounds.Y-pageBounds.Y;
		System.Drawing.RectangleF borderBounds = state.Bounds;
		if(borderPen != null)
		{
			if(style.BorderOverlapStyle == spr::PdfBorderOverlapStyle.Overlap)
			{
				// With Overlap, half the pen width comes off the bottom before the outline is
				// inset.
				borderBounds.Height-=borderPen.Width/2f;
			}
			borderBounds=ApplyBorder(borderBounds,borderPen,spr::PdfBorderOverlapStyle.Overlap);
			// The outline is skipped when its bottom would pass the client height.
			if(borderBounds.Bottom < jdh.Height)
			{
				// Pen alpha is scaled to 0..1, e.g. alpha 128 gives about 0.5.
				float transparency = borderPen.Color.A/255f;
				canvas.Save();
				canvas.SetTransparency(transparency);
				canvas.DrawRectangle(borderPen,borderBounds);
				canvas.Restore();
			}
		}
		// Without a format, or with OnePage, layout ends after this page.
		bool onePage = param.Format == null || param.Format.Layout == sprd::PdfLayoutType.OnePage;
		state.Finished|=onePage;
		// Throws when nothing fits, or when a header row still has overflow text left.
		if(noRoom || (jdd != null && header))
		{
			throw new spr::Tables.PdfTableException(spr::Actions.PdfNamedAction.b("",13));
		}
		return state;
	}



	private string[] GetVisibleColumns(string[] values)
	{
		if(values == null)
		{
			return values;
		}
		// Both indexes 0 returns the values unchanged; otherwise the jdn..jdo slice is copied,
		// e.g. start 1 and end 3 copy 3 values from index 1.
		if(jdo == 0 && jdn == 0)
		{
			return values;
		}
		int count = jdo - jdn + 1;
		string[] visible = new string[count];
		System.Array.Copy(values,jdn,visible,0,count);
		return visible;
	}



	/// <summary>
	/// Insets bounds so a border of the pen width fits: Overlap centres it on the edge, e.g. width
	/// 2 moves X and Y by 1 and shrinks the size by 2, while Inside moves them by 2 and shrinks by
	/// 4. Other styles throw, and a null pen leaves the bounds as they are.
	/// </summary>
	private static System.Drawing.RectangleF ApplyBorder(System.Drawing.RectangleF bounds,sprd::PdfPen pen,spr::PdfBorderOverlapStyle overlapStyle)
	{
		if(pen == null)
		{
			return bounds;
		}
		float width = pen.Width;
		if(overlapStyle == spr::PdfBorderOverlapStyle.Overlap)
		{
			float half = width/2f;
			bounds.X+=half;
			bounds.Y+=half;
			bounds.Width-=width;
			bounds.Height-=width;
		}
		else if(overlapStyle == spr::PdfBorderOverlapStyle.Inside)
		{
			float twice = width*2f;
			bounds.X+=width;
			bounds.Y+=width;
			bounds.Width-=twice;
			bounds.Height-=twice;
		}
		else
		{
			throw new System.ArgumentException(spr::Actions.PdfNamedAction.b("",8));
		}
		return bounds;
	}

	/// <summary>
	/// Measures and draws one row, replacing values with each cell's overflow text, and returns
	/// true when a cell or the page could not hold all of it. rowIndex advances only when the row
	/// completes; cancel holds the begin-row answer until the row is drawn, then the end-row
	/// answer.
	/// </summary>
	private bool DrawRow(sprd::PdfLayoutParams param,ref int rowIndex,string[] values,System.Drawing.RectangleF bounds,out float height,bool header,out bool cancel)
	{
		int columnCount = jdf.Length;
		sprd::PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		spr::Tables.PdfCellStyle cellStyle = GetCellStyle(rowIndex,header,out isHeaderStyle);
		spr::Tables.BeginRowLayoutEventArgs rowArgs = OnBeginRowLayout(rowIndex,cellStyle);
		bool skipRow = false;
		jdl=null;
		height=0f;
		if(rowArgs == null)
		{
			cancel=false;
		}
		else
		{
			cancel=rowArgs.Cancel;
			skipRow=rowArgs.Skip;
			jdl=rowArgs.ColumnSpanMap;
			cellStyle=rowArgs.CellStyle;
			// The span map from the handler is expanded so covered columns read -1 before
			// measuring.
			ApplyColumnSpans();
			height=System.Math.Max(rowArgs.MinimalHeight,height);
		}
		if(!cancel)
		{
			float measuredHeight = MeasureRow(param,rowIndex,values,bounds,out results,cellStyle);
			// MinimalHeight is a floor that a positive measurement can only raise; a height of 0
			// or less replaces it so the row counts as not fitting.
			if(measuredHeight > 0f)
			{
				height=System.Math.Max(measuredHeight,height);
			}
			else
			{
				height=measuredHeight;
			}
			jde=results;
		}
		// Nothing is drawn; the row counts as full if it was not measured, a cell overflowed, or Y
		// is at or past the page bottom.
		if(height <= 0f || cancel)
		{
			bool full = HasRemainder(results);
			full|=jdh.Height - bounds.Y <= 0f;
			return full;
		}
		bounds.Height=height;
		float bottom = bounds.Y+bounds.Height;
		// A row taller than the space left on a real page is left undrawn for the next page.
		if(bottom > jdh.Height && jdg != null)
		{
			return true;
		}
		bool hasRemainder = false;
		System.Drawing.RectangleF cellBounds = bounds;
		sprd::PdfCanvas canvas = jdg != null ? jdg.Canvas : jdi;
		int skippedCells = 0;
		if(skipRow)
		{
			height=0f;
		}
		else
		{
			for(int column=0;column < columnCount;column++)
			{
				cellBounds.Width=GetColumnWidth(column);
				// Columns covered by a span get no spacing, no cell events and no step in X.
				bool spanned = jdl != null && jdl[column] < 0;
				string value = values[column];
				bool skipCell = false;
				if(!spanned)
				{
					cellBounds.X+=jdk;
					spr::Tables.BeginCellLayoutEventArgs cellArgs = OnBeginCellLayout(canvas,rowIndex,column,cellBounds,value);
					if(cellArgs != null)
					{
						skipCell=cellArgs.Skip;
					}
					if(skipCell)
					{
						skippedCells++;
					}
				}
				sprd::PdfStringLayoutResult cellResult = results[column];
				if(!skipCell)
				{
					bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
					// Header rows drawn in the header style ignore column formats.
					if(header && isHeaderStyle)
					{
						ignoreColumnFormat=true;
					}
					cellResult=DrawCell(cellResult,cellBounds,rowIndex,column,cellStyle,ignoreColumnFormat);
				}
				if(!spanned)
				{
					OnEndCellLayout(canvas,rowIndex,column,cellBounds,value);
				}
				string remainder = cellResult.Remainder;
				if(!string.IsNullOrEmpty(remainder))
				{
					hasRemainder=true;
				}
				// Each value becomes its remainder, so a stored jdd holds only text still to draw.
				values[column]=remainder;
				if(!spanned)
				{
					cellBounds.X+=cellBounds.Width;
				}
			}
		}
		// When every cell is skipped, the row takes no height.
		if(skippedCells == columnCount)
		{
			height=0f;
		}
		if(hasRemainder)
		{
			jdd=values;
		}
		else
		{
			jdd=null;
			rowIndex=rowIndex+1;
		}
		cancel=OnEndRowLayout(rowIndex,!hasRemainder,bounds);
		return hasRemainder;
	}



	/// <summary>
	/// Marks columns covered by a span as -1, e.g. [3,1,1,1] becomes [3,-1,-1,1]; spans past the
	/// last column stop there. A negative entry from the handler throws.
	/// </summary>
	private void ApplyColumnSpans()
	{
		if(jdl == null)
		{
			return;
		}
		int count = jdl.Length;
		for(int column=0;column < count;column++)
		{
			int span = jdl[column];
			if(span > 1)
			{
				int end = span + column;
				column++;
				while(column < end && column < count)
				{
					jdl[column]=-1;
					column++;
				}
				column--;
			}
			else if(span < 0)
			{
				throw new spr::Tables.PdfTableException(spr::Actions.PdfNamedAction.b("",16));
			}
		}
	}



	private bool HasRemainder(sprd::PdfStringLayoutResult[] results)
	{
		// A null array counts as overflow, since it means MeasureRow did not run for this row.
		if(results == null)
		{
			return true;
		}
		for(int index=0;index < results.Length;index++)
		{
			sprd::PdfStringLayoutResult result = results[index];
			if(result.Remainder != null && result.Remainder != string.Empty)
			{
				return true;
			}
		}
		return false;
	}



	/// <summary>
	/// Lays out each cell's text in its column box, less border and padding, and returns the
	/// tallest cell with those added back, or 0 when the row is deferred or the box has no height.
	/// </summary>
	private float MeasureRow(sprd::PdfLayoutParams param,int rowIndex,string[] values,System.Drawing.RectangleF bounds,out sprd::PdfStringLayoutResult[] results,spr::Tables.PdfCellStyle cellStyle)
	{
		int count = values.Length;
		float height = 0f;
		if(jdg != null)
		{
			// On a page, the box height is the smaller of the space left on the page and the
			// bounds height.
			height=System.Math.Min(jdh.Height - bounds.Y,bounds.Height);
		}
		System.Drawing.SizeF cellSize = new System.Drawing.SizeF(jdf[0],height);
		float borderWidth = cellStyle.BorderPen.Width;
		float padding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == spr::PdfBorderOverlapStyle.Overlap;
		height=0f;
		cellSize.Height=Shrink(cellSize.Height,borderWidth,overlap);
		if(padding > 0f)
		{
			cellSize.Height=Shrink(cellSize.Height,padding,false);
		}
		results=new sprd::PdfStringLayoutResult[count];
		spr::Tables.PdfColumnCollection columns = Table.Columns;
		for(int column=0;column < count;column++)
		{
			sprd::PdfStringLayoutResult result = null;
			// Span-covered cells get an empty result and add no height.
			if(jdl != null && jdl[column] < 0)
			{
				result=new sprd::PdfStringLayoutResult();
				result.cbu=System.Drawing.SizeF.Empty;
			}
			else
			{
				string text = values[column];
				cellSize.Width=GetColumnWidth(column);
				cellSize.Width=Shrink(cellSize.Width,borderWidth,overlap);
				if(padding > 0f)
				{
					cellSize.Width=Shrink(cellSize.Width,padding,false);
				}
				if(text == null)
				{
					text=string.Empty;
				}
				sprd::PdfStringLayouter layouter = new sprd::PdfStringLayouter();
				sprd::PdfStringFormat format = columns[column].StringFormat;
				if(format == null)
				{
					format=cellStyle.StringFormat;
				}
				result=layouter.Layout(text,cellStyle.Font,format,cellSize);
				// With AllowCrossPages off, any overflow defers the row; with it on, only a
				// FitElement break does.
				bool split = param.Format != null && param.Format.Break == sprd::PdfLayoutBreakType.FitElement;
				string remainder = result.Remainder;
				if(!Table.AllowCrossPages)
				{
					split=!string.IsNullOrEmpty(remainder);
				}
				else
				{
					split&=!string.IsNullOrEmpty(remainder);
				}
				// The first overflow of a row rebuilds every result from its full value and
				// returns 0, so the row moves to the next page whole; jdm records the row so the
				// next attempt splits it and does not defer it again.
				if(split && jdm != rowIndex)
				{
					FillRemainders(results,count,values);
					jdm=rowIndex;
					height=0f;
					break;
				}
				// With no box height left on a page, the text is kept unmeasured with an empty
				// size.
				if(cellSize.Height > 0f || jdg == null)
				{
					height=System.Math.Max(result.ActualSize.Height,height);
				}
				else
				{
					result=new sprd::PdfStringLayoutResult();
					result.cbq=text;
					result.cbu=System.Drawing.SizeF.Empty;
				}
			}
			results[column]=result;
		}
		if(height > 0f)
		{
			if(jdg != null)
			{
				height=System.Math.Min(bounds.Height,height);
			}
			if(padding > 0f)
			{
				// Negative amounts add padding and border back, e.g. text 12 high, padding 2 and
				// border 1 without Overlap give 12+4+2 = 18.
				height=Shrink(height,-padding,false);
			}
			height=Shrink(height,-borderWidth,overlap);
		}
		return height;
	}



	/// <summary>
	/// Builds a fresh result for every column from its current value with an empty size, replacing
	/// any results measured so far.
	/// </summary>
	private void FillRemainders(sprd::PdfStringLayoutResult[] results,int count,string[] values)
	{
		for(int index=0;index < count;index++)
		{
			sprd::PdfStringLayoutResult result = new sprd::PdfStringLayoutResult();
			result.cbq=values[index];
			result.cbu=System.Drawing.SizeF.Empty;
			results[index]=result;
		}
	}

	/// <summary>
	/// Widens a span's first column by each covered column plus one spacing, e.g. widths
	/// [100,80,60], span 2 at column 0 and spacing 2 give 182, and marks the covered columns -1. A
	/// map whose length differs from the widths is ignored.
	/// </summary>
	private float GetColumnWidth(int column)
	{
		float width = jdf[column];
		if(jdl == null || jdl.Length != jdf.Length)
		{
			return width;
		}
		int span = jdl[column];
		if(span <= 1)
		{
			return width;
		}
		int count = jdl.Length;
		int end = span + column;
		float spacing = Table.Style.CellSpacing;
		for(int next=column + 1;next < end && next < count;next++)
		{
			width+=jdf[next]+spacing;
			jdl[next]=-1;
		}
		return width;
	}

	/// <summary>
	/// Takes amount off once, or twice for both sides when once is false, clamping at 0; e.g. 20
	/// less padding 3 on both sides gives 14. A negative amount grows the value.
	/// </summary>
	private static float Shrink(float value,float amount,bool once)
	{
		if(once)
		{
			value-=amount;
		}
		else
		{
			value-=amount*2f;
		}
		if(value < 0f)
		{
			value=0f;
		}
		return value;
	}

	/// <summary>
	/// Paints a cell's background and border, then its text inside the border and padding, and
	/// returns the result it was given; span-covered cells return an empty result.
	/// </summary>
	private sprd::PdfStringLayoutResult DrawCell(sprd::PdfStringLayoutResult result,System.Drawing.RectangleF bounds,int rowIndex,int columnIndex,spr::Tables.PdfCellStyle cellStyle,bool ignoreColumnFormat)
	{
		sprd::PdfCanvas canvas = jdg != null ? jdg.Canvas : jdi;
		bool overlap = Table.Style.BorderOverlapStyle == spr::PdfBorderOverlapStyle.Overlap;
		float padding = Table.Style.CellPadding;
		sprd::PdfPen borderPen = cellStyle.BorderPen;
		sprd::PdfBrush background = cellStyle.BackgroundBrush;
		if(jdl != null && jdl[columnIndex] == -1)
		{
			return new sprd::PdfStringLayoutResult();
		}
		// Without Overlap the cell is first inset by half the pen so the border stays inside it.
		if(!overlap)
		{
			bounds=ApplyBorder(bounds,borderPen,spr::PdfBorderOverlapStyle.Overlap);
		}
		if(background != null)
		{
			float transparency = GetBrushTransparency(background);
			canvas.Save();
			canvas.SetTransparency(transparency);
			canvas.DrawRectangle((sprd::PdfPen)null,background,bounds);
			canvas.Restore();
		}
		if(borderPen != null)
		{
			float transparency = borderPen.Color.A/255f;
			canvas.Save();
			canvas.SetTransparency(transparency);
			canvas.DrawRectangle(borderPen,(sprd::PdfBrush)null,bounds);
			canvas.Restore();
		}
		// The text box is inset past the border, then by the padding on each side.
		bounds=ApplyBorder(bounds,borderPen,spr::PdfBorderOverlapStyle.Overlap);
		if(padding > 0f)
		{
			bounds.X+=padding;
			bounds.Y+=padding;
			bounds.Width-=padding*2f;
			bounds.Height-=padding*2f;
		}
		if(result.Empty)
		{
			return result;
		}
		spr::Tables.PdfColumn column = Table.Columns[columnIndex];
		sprd::PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
		if(format == null)
		{
			format=cellStyle.StringFormat;
		}
		System.Drawing.RectangleF textBounds = bounds;
		System.Drawing.RectangleF alignedBounds = canvas.bti(result.ActualSize,textBounds.X,textBounds.Y,format);
		// A collapsed width or height is replaced by the box bti returns for the measured size.
		if(textBounds.Width <= 0f)
		{
			textBounds.X=alignedBounds.X;
			textBounds.Width=alignedBounds.Width;
		}
		if(textBounds.Height <= 0f)
		{
			textBounds.Y=alignedBounds.Y;
			textBounds.Height=alignedBounds.Height;
		}
		canvas.bti(result,cellStyle.Font,cellStyle.TextPen,cellStyle.TextBrush,textBounds,format);
		return result;
	}

	/// <summary>
	/// Header rows use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle; e.g. row 3
	/// is odd. A missing style falls back to DefaultStyle and then no longer counts as the header
	/// style.
	/// </summary>
	private spr::Tables.PdfCellStyle GetCellStyle(int rowIndex,bool header,out bool isHeaderStyle)
	{
		spr::Tables.PdfTableStyle style = Table.Style;
		isHeaderStyle=false;
		spr::Tables.PdfCellStyle cellStyle;
		if(header)
		{
			cellStyle=style.HeaderStyle;
			isHeaderStyle=true;
		}
		else if((rowIndex & 1) > 0)
		{
			cellStyle=style.AlternateStyle;
		}
		else
		{
			cellStyle=style.DefaultStyle;
		}
		if(cellStyle == null)
		{
			cellStyle=style.DefaultStyle;
			isHeaderStyle=false;
		}
		return cellStyle;
	}

	/// <summary>
	/// Removes one spacing per column plus one, and the border, from the width before asst divides
	/// it; e.g. width 500, 3 columns, spacing 2 and an Inside pen of 1 give 500 - 8 - 2 = 490.
	/// </summary>
	private float[] GetColumnWidths(System.Drawing.RectangleF bounds)
	{
		int count = jdo-jdn+1;
		spr::Tables.PdfTableStyle style = Table.Style;
		sprd::PdfPen borderPen = style.BorderPen;
		float borderWidth = borderPen != null ? borderPen.Width : 0f;
		if(style.BorderOverlapStyle == spr::PdfBorderOverlapStyle.Inside)
		{
			borderWidth*=2f;
		}
		float width = bounds.Width - style.CellSpacing*(count + 1) - borderWidth;
		return Table.Columns.asst(width,jdn,jdo);
	}

	private string[] GetRowValues(int rowIndex,sprd::PdfLayoutParams param)
	{
		string[] values;
		// A pending remainder is returned before any new row is fetched.
		if(jdd != null)
		{
			values=jdd;
			return values;
		}
		values=Table.asrp(ref rowIndex);
		values=GetVisibleColumns(values);
		return values;
	}

	/// <summary>
	/// Solid brushes use their color's alpha; gradients use the first linear color, or the first
	/// interpolation color when both linear colors are empty or fully transparent; any other brush
	/// gives 1.
	/// </summary>
	private float GetBrushTransparency(sprd::PdfBrush brush)
	{
		sprd::PdfSolidBrush solidBrush = brush as sprd::PdfSolidBrush;
		sprd::PdfLinearGradientBrush gradientBrush = brush as sprd::PdfLinearGradientBrush;
		float transparency = 1f;
		if(solidBrush != null)
		{
			transparency=solidBrush.Color.A/255f;
		}
		else if(gradientBrush != null)
		{
			sprd::PdfRGBColor first = new sprd::PdfRGBColor((byte)0,(byte)0,(byte)0);
			sprd::PdfRGBColor second = new sprd::PdfRGBColor((byte)0,(byte)0,(byte)0);
			sprd::PdfRGBColor[] colors = gradientBrush.LinearColors;
			if(colors != null)
			{
				first=colors[0];
				second=colors[1];
			}
			bool useInterpolation;
			if(first.IsEmpty && second.IsEmpty)
			{
				useInterpolation=true;
			}
			else
			{
				useInterpolation=first.A == 0 && second.A == 0;
			}
			if(useInterpolation)
			{
				first=gradientBrush.InterpolationColors.Colors[0];
			}
			transparency=first.A/255f;
		}
		return transparency;
	}

	private bool OnBeginPageLayout(spr::PdfPageBase page,ref System.Drawing.RectangleF bounds,ref int startRow)
	{
		bool cancel = false;
		// Raised only when enabled; the handler's bounds and start row are copied back.
		if(jcz().RaiseBeginPageLayout)
		{
			spr::Tables.LightTableBeginPageLayoutEventArgs args = new spr::Tables.LightTableBeginPageLayoutEventArgs(bounds,page,startRow);
			jcz().bik(args);
			cancel=args.Cancel;
			bounds=args.Bounds;
			startRow=args.StartRowIndex;
		}
		return cancel;
	}

	private spr::Tables.LightTableEndPageLayoutEventArgs OnEndPageLayout(PageLayoutState state)
	{
		spr::Tables.LightTableEndPageLayoutEventArgs args = null;
		if(jcz().RaiseEndPageLayout)
		{
			spr::Tables.PdfTableLayoutResult result = GetLayoutResult(state);
			int endRow = state.EndRowIndex;
			// Without a remainder, EndRowIndex is one past the last finished row, so the reported
			// end is one lower.
			if(jdd == null)
			{
				endRow--;
			}
			args=new spr::Tables.LightTableEndPageLayoutEventArgs(result,state.StartRowIndex,endRow);
			jcz().bik(args);
		}
		return args;
	}

	private spr::Tables.BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex,spr::Tables.PdfCellStyle cellStyle)
	{
		// Null when the event is off, which DrawRow treats as no cancel, no skip and no spans.
		spr::Tables.BeginRowLayoutEventArgs args = null;
		if(Table.RaiseBeginRowLayout)
		{
			args=new spr::Tables.BeginRowLayoutEventArgs(rowIndex,cellStyle);
			Table.asrp(args);
		}
		return args;
	}

	private bool OnEndRowLayout(int rowIndex,bool completed,System.Drawing.RectangleF bounds)
	{
		// False when the event is off; otherwise the handler's cancel.
		bool cancel = false;
		if(Table.RaiseEndRowLayout)
		{
			spr::Tables.EndRowLayoutEventArgs args = new spr::Tables.EndRowLayoutEventArgs(rowIndex,completed,bounds);
			Table.asrp(args);
			cancel=args.Cancel;
		}
		return cancel;
	}

	private spr::Tables.BeginCellLayoutEventArgs OnBeginCellLayout(sprd::PdfCanvas canvas,int rowIndex,int columnIndex,System.Drawing.RectangleF bounds,string value)
	{
		// Null when the event is off, so the cell is drawn.
		spr::Tables.BeginCellLayoutEventArgs args = null;
		if(Table.RaiseBeginCellLayout)
		{
			args=new spr::Tables.BeginCellLayoutEventArgs(canvas,rowIndex,columnIndex,bounds,value);
			Table.asrp(args);
		}
		return args;
	}

	private void OnEndCellLayout(sprd::PdfCanvas canvas,int rowIndex,int columnIndex,System.Drawing.RectangleF bounds,string value)
	{
		if(!Table.RaiseEndCellLayout)
		{
			return;
		}
		spr::Tables.EndCellLayoutEventArgs args = new spr::Tables.EndCellLayoutEventArgs(canvas,rowIndex,columnIndex,bounds,value);
		Table.asrp(args);
	}

	/// <summary>
	/// One page's outcome: its page, its table bounds, the first row laid out, the row to resume
	/// at, and whether no further page is needed.
	/// </summary>
	private class PageLayoutState
	{
		public spr::PdfPageBase Page;
		public System.Drawing.RectangleF Bounds;
		public int StartRowIndex;
		public int EndRowIndex;
		public bool Finished;
	}

}
