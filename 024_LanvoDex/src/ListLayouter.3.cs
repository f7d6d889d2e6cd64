using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Lays out ordered (PdfSortedList) and unordered (PdfList) lists, including nested levels,
/// over one or more pages.
/// </summary>
internal class ListLayouter : PageLayoutBase
{
	#region Fields

	private PdfCanvas canvas;
	private bool layoutFinished;
	private PdfListBase currentList;
	private Stack<ListLevelState> cachedMarkers;
	private int layoutIndex;
	private float emptySpaceX;
	private float totalHeight;
	private RectangleF rectangle;
	private PdfPageBase currentPage;
	private SizeF layoutSize;
	private bool defaultLayoutingAbilityForNext;
	private PdfBrush currentBrush;
	private PdfPen currentPen;
	private PdfFontBase currentFont;
	private PdfStringFormat currentStringFormat;
	private float maximalNumbering;

	#endregion

	#region Constructors

	public ListLayouter(PdfListBase element)
		: base(element)
	{
		this.cachedMarkers = new Stack<ListLevelState>();
		this.defaultLayoutingAbilityForNext = true;
	}

	#endregion

	#region Properties

	/// <summary>
	/// The list being laid out
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return GetWidget() as PdfListBase;
		}
	}

	#endregion

	#region Methods

	#region Public Layouting Methods

	/// <summary>
	/// Lays out the list on a single page.
	/// </summary>
	/// <param name="canvas">A page canvas to use for layouting</param>
	/// <param name="x">A starting X coordinate</param>
	/// <param name="y">A starting Y coordinate</param>
	public void DrawAtCoordinates(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.DrawInRectangle(canvas, bounds);
	}

	/// <summary>
	/// Lays out the list on a single page.
	/// </summary>
	/// <param name="canvas">A page canvas to use for layouting</param>
	/// <param name="location">A starting position</param>
	public void DrawAtPoint(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.DrawInRectangle(canvas, bounds);
	}

	/// <summary>
	/// Lays out the list on a single page.
	/// </summary>
	/// <param name="canvas">A page canvas to use for layouting</param>
	/// <param name="bounds">A bounds to use for layouting</param>
	public void DrawInRectangle(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}

		this.canvas = canvas;

		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		param.Format = new PdfTextLayout();
		param.Format.Layout = PdfLayoutType.OnePage;

		LayoutCore(param);
	}

	/// <summary>
	/// The main layouting method - lays out the list page by page.
	/// </summary>
	/// <param name="param">A layout params</param>
	/// <returns>A resulting layout parameter</returns>
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		currentPage = param.Page;
		rectangle = param.Bounds;

		RectangleF cbounds = param.Bounds;
		if (cbounds.Size == SizeF.Empty && currentPage != null)
		{
			rectangle.Size = currentPage.GetClientSize();
			rectangle.Width -= rectangle.X;
			rectangle.Height -= rectangle.Y;
		}

		if (currentPage != null)
		{
			canvas = currentPage.Canvas;
		}

		LayoutState state = new LayoutState();
		state.IsBroken = false;
		state.Y = rectangle.Y;
		currentList = this.CurrentList;
		emptySpaceX = this.CurrentList.Indent;
		ResortCanvasAttributes(this.CurrentList);

		if (this.CurrentList.Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}

		if (this.CurrentList.Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}

		if (currentList is PdfSortedList)
		{
			maximalNumbering = LayoutSortedMarker(currentList as PdfSortedList, cachedMarkers);
		}

		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

		while (!layoutFinished)
		{
			bool cancel = RaiseBeginPageLayout(rectangle, currentPage, currentList);
			state.Y = rectangle.Y;
			ListEndPageLayoutEventArgs endArgs = null;

			if (!cancel)
			{
				state = LayoutItems(state);
				endArgs = OnEndPageLayouting(rectangle, currentPage, currentList);
				cancel = endArgs != null && endArgs.Cancel;
			}

			if (onePage || cancel)
			{
				break;
			}

			if (currentPage == null || layoutFinished)
			{
				continue;
			}

			// Next page retrieving
			//
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = FindNewPage(currentPage);
			}

			canvas = currentPage.Canvas;

			RectangleF pageBounds = param.Bounds;
			if (pageBounds.Size == SizeF.Empty)
			{
				rectangle.Size = currentPage.GetClientSize();
				rectangle.Width -= rectangle.X;
				rectangle.Height -= rectangle.Y;
			}

			if (param.Format != null
				&& param.Format.UsePaginateBounds
				&& defaultLayoutingAbilityForNext)
			{
				rectangle = param.Format.PaginateBounds;
			}
		}

		cachedMarkers.Clear();

		RectangleF region = new RectangleF(rectangle.X, state.Y, rectangle.Width, totalHeight);

		// A final point
		//
		return new PdfLayoutResult(currentPage, region);
	}

	#endregion

	#region Private Layouting Methods

	private float LayoutSortedMarker(PdfSortedList list, Stack<ListLevelState> cachedMarkers)
	{
		float localEmptySpaceX = -1.0f;

		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult res = RetrieveLayoutResult(list, list.Items[i], i + list.Marker.StartNumber, cachedMarkers, true);
			if (localEmptySpaceX < res.ActualSize.Width)
			{
				localEmptySpaceX = res.ActualSize.Width;
			}
		}

		return localEmptySpaceX;
	}

	private void ResortCanvasAttributes(PdfListBase element)
	{
		if (element.Font != null)
		{
			this.currentFont = element.Font;
		}

		if (element.Pen != null)
		{
			this.currentPen = element.Pen;
		}

		if (element.Brush != null)
		{
			this.currentBrush = element.Brush;
		}

		if (element.StringFormat != null)
		{
			this.currentStringFormat = element.StringFormat;
		}
	}

	private void ResortCanvasAttributes(PdfListItem element)
	{
		if (element.Font != null)
		{
			this.currentFont = element.Font;
		}

		if (element.Pen != null)
		{
			this.currentPen = element.Pen;
		}

		if (element.Brush != null)
		{
			this.currentBrush = element.Brush;
		}

		if (element.StringFormat != null)
		{
			this.currentStringFormat = element.StringFormat;
		}
	}

	/// <summary>
	/// Lays out the items of the current page, walking down into sublists and back.
	/// </summary>
	/// <param name="state">A current layout state</param>
	/// <returns>The updated layout state</returns>
	private LayoutState LayoutItems(LayoutState state)
	{
		float itemHeight = 0f;
		float itemsHeight = 0f;
		float y = rectangle.Y;
		float x = rectangle.X;

		layoutSize = rectangle.Size;
		layoutSize.Width -= emptySpaceX;

		while (true)
		{
			if (layoutIndex < currentList.Items.Count)
			{
				PdfListItem listItem = currentList.Items[layoutIndex];

				if (currentPage != null && !state.IsBroken)
				{
					BeginItemLayouting(listItem, currentPage);
				}

				LayoutItem(ref state, x, currentList, layoutIndex, emptySpaceX, cachedMarkers, listItem, ref itemHeight, ref y);
				itemsHeight += itemHeight;

				if (state.IsBroken)
				{
					return state;
				}

				if (currentPage != null)
				{
					EndItemLayouting(listItem, currentPage);
				}

				state.MarkerDrawn = false;

				// Sublevel branch
				//
				if (listItem.SubList != null && listItem.SubList.Items.Count > 0)
				{
					if (currentList is PdfSortedList)
					{
						PdfSortedList sortedList = currentList as PdfSortedList;
						sortedList.Marker.CurrentIndex = layoutIndex;

						ListLevelState backup = new ListLevelState(currentList, layoutIndex, sortedList.Marker.GetNextNumber());
						backup.BackupAttributes(currentBrush);
						backup.BackupAttributes(currentFont);
						backup.BackupAttributes(currentStringFormat);
						backup.BackupAttributes(currentPen);
						backup.MarkerWidth = maximalNumbering;
						cachedMarkers.Push(backup);
					}
					else
					{
						ListLevelState markerBackup = new ListLevelState(currentList, layoutIndex);
						markerBackup.BackupAttributes(currentBrush);
						markerBackup.BackupAttributes(currentFont);
						markerBackup.BackupAttributes(currentStringFormat);
						markerBackup.BackupAttributes(currentPen);
						cachedMarkers.Push(markerBackup);
					}

					currentList = listItem.SubList;

					if (currentList is PdfSortedList)
					{
						maximalNumbering = LayoutSortedMarker(currentList as PdfSortedList, cachedMarkers);
					}

					layoutIndex = -1;
					emptySpaceX += currentList.Indent;
					layoutSize.Width -= currentList.Indent;
					ResortCanvasAttributes(listItem);
					ResortCanvasAttributes(currentList);
				}

				layoutIndex++;
			}
			else if (cachedMarkers.Count != 0)
			{
				// Returning to the parent level
				//
				ListLevelState markerdBackup = cachedMarkers.Pop();

				layoutIndex = markerdBackup.GetIndex() + 1;
				emptySpaceX -= currentList.Indent;
				layoutSize.Width += currentList.Indent;
				maximalNumbering = markerdBackup.MarkerWidth;
				currentBrush = markerdBackup.GetBrush();
				currentPen = markerdBackup.GetPen();
				currentFont = markerdBackup.GetFont();
				currentStringFormat = markerdBackup.GetStringFormat();
				currentList = markerdBackup.GetList();
			}
			else
			{
				totalHeight = itemsHeight;
				layoutFinished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Lays out a single list item: its marker and its text.
	/// </summary>
	private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListLevelState> cachedMarkers, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerLayout = null;
		PdfStringLayoutResult managedLayout = null;
		bool markerDrawn = false;
		float textIndent = list.TextIndent;
		float currentY = height + y;
		float currentX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF resultSize = layoutSize;
		string resultLine = item.Text;
		string markerText = null;

		PdfBrush resultBrush = currentBrush;
		if (item.Brush != null)
		{
			resultBrush = item.Brush;
		}

		PdfPen resultPen = currentPen;
		if (item.Pen != null)
		{
			resultPen = item.Pen;
		}

		PdfFontBase resultFont = currentFont;
		if (item.Font != null)
		{
			resultFont = item.Font;
		}

		PdfStringFormat resultStringFormat = currentStringFormat;
		if (item.StringFormat != null)
		{
			resultStringFormat = item.StringFormat;
		}

		if (layoutSize.Width <= 0f || layoutSize.Width < resultFont.Size)
		{
			if (currentPage != null)
			{
				throw new Exception("The available width is too small to draw the list.");
			}
		}

		layoutSize.Height -= height;

		PdfMarkerBase marker = null;
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}

		// Continuing an item broken on the previous page
		//
		if (state.IsBroken)
		{
			resultLine = state.RemainingText;
			markerText = state.RemainingMarkerText;
		}

		bool fits = true;

		// Marker layouting
		//
		if (markerText != null
			&& marker is PdfMarker
			&& (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerLayout = layouter.Layout(markerText, retrieveMarkerFont(marker, item), retrieveMarkerFormat(marker, item), layoutSize);
			currentX += markerLayout.ActualSize.Width;
			state.MarkerWidth = markerLayout.ActualSize.Width;
			markerHeight = markerLayout.ActualSize.Height;
			fits = true;
		}
		else
		{
			markerLayout = RetrieveLayoutResult(index, list, cachedMarkers, item);

			if (markerLayout != null)
			{
				if (list is PdfSortedList)
				{
					currentX += maximalNumbering;
					state.MarkerWidth = maximalNumbering;
				}
				else
				{
					currentX += markerLayout.ActualSize.Width;
					state.MarkerWidth = markerLayout.ActualSize.Width;
				}

				markerHeight = markerLayout.ActualSize.Height;

				if (currentPage != null)
				{
					fits = markerHeight < layoutSize.Height;
				}

				if (markerLayout.Empty)
				{
					fits = false;
				}
			}
			else
			{
				PdfMarker unorderedMarker = marker as PdfMarker;
				currentX += unorderedMarker.Size.Width;
				state.MarkerWidth = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;

				if (currentPage != null)
				{
					fits = markerHeight < layoutSize.Height;
				}
			}
		}

		if (markerText == null || markerText == string.Empty)
		{
			fits = true;
		}

		// Item text layouting
		//
		if (resultLine != null && fits)
		{
			resultSize = layoutSize;
			resultSize.Width -= state.MarkerWidth;

			if (item.TextIndent != 0f)
			{
				resultSize.Width -= item.TextIndent;
			}
			else
			{
				resultSize.Width -= textIndent;
			}

			if (resultSize.Width <= 0f || resultSize.Width < resultFont.Size)
			{
				if (currentPage != null)
				{
					throw new Exception("The available width is too small to draw the list.");
				}
			}

			float textX = currentX;
			if (marker.RightToLeft)
			{
				textX -= state.MarkerWidth;

				if (resultStringFormat != null
					&& (resultStringFormat.Alignment == PdfTextAlignment.Right
						|| resultStringFormat.Alignment == PdfTextAlignment.Center))
				{
					textX -= indent;
				}
			}
			else
			{
				if (item.TextIndent != 0f)
				{
					textX += item.TextIndent;
				}
				else
				{
					textX += textIndent;
				}
			}

			if (currentPage == null && resultStringFormat != null)
			{
				resultStringFormat = resultStringFormat.Clone() as PdfStringFormat;
				resultStringFormat.Alignment = PdfTextAlignment.Left;
			}

			managedLayout = layouter.Layout(resultLine, resultFont, resultStringFormat, resultSize);
			RectangleF textBounds = new RectangleF(textX, currentY, resultSize.Width, resultSize.Height);
			canvas.DrawString(managedLayout, resultFont, resultPen, resultBrush, textBounds, resultStringFormat);
			y = currentY;
			textHeight = managedLayout.ActualSize.Height;
		}

		height = textHeight < markerHeight ? markerHeight : textHeight;

		// Page break checking
		//
		if ((managedLayout != null && !IsNullOrEmptyText(managedLayout.Remainder))
			|| (markerLayout != null && !IsNullOrEmptyText(markerLayout.Remainder))
			|| !fits)
		{
			y = 0f;
			height = 0f;

			if (managedLayout != null)
			{
				state.RemainingText = managedLayout.Remainder;

				if (managedLayout.Remainder == item.Text)
				{
					fits = false;
				}
			}
			else if (fits)
			{
				state.RemainingText = null;
			}
			else
			{
				state.RemainingText = item.Text;
			}

			state.RemainingMarkerText = markerLayout != null ? markerLayout.Remainder : null;

			state.IsBroken = true;
			state.Y = 0f;
			rectangle.Y = 0f;
		}
		else
		{
			state.IsBroken = false;
		}

		// Text position calculation
		//
		if (managedLayout != null)
		{
			state.TextX = currentX;

			if (resultStringFormat != null)
			{
				switch (resultStringFormat.Alignment)
				{
					case PdfTextAlignment.Center:
						state.TextX = currentX + resultSize.Width / 2f - managedLayout.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.TextX = currentX + resultSize.Width - managedLayout.ActualSize.Width;
						break;
				}
			}

			if (marker.RightToLeft)
			{
				state.TextX += managedLayout.ActualSize.Width;

				if (item.TextIndent != 0f)
				{
					state.TextX += item.TextIndent;
				}
				else
				{
					state.TextX += textIndent;
				}

				if (resultStringFormat != null
					&& (resultStringFormat.Alignment == PdfTextAlignment.Right
						|| resultStringFormat.Alignment == PdfTextAlignment.Center))
				{
					state.TextX -= indent;
				}
			}
		}

		// Marker drawing
		//
		if (marker is PdfMarker
			&& (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerLayout != null)
			{
				RetrieveLayoutClarification(list, item, markerLayout, currentY, state.TextX);
				state.MarkerDrawn = true;
				state.MarkerWidth = markerLayout.ActualSize.Width;
			}
			return;
		}

		if (fits && !state.MarkerDrawn)
		{
			markerDrawn = RetrieveLayoutClarification(list, item, markerLayout, currentY, state.TextX);
			state.MarkerDrawn = markerDrawn;

			if (list is PdfSortedList)
			{
				state.MarkerWidth = markerLayout.ActualSize.Width;
			}
			else
			{
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
			}
		}
	}

	private static bool IsNullOrEmptyText(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	/// <summary>
	/// Lays out a marker of an ordered or unordered list.
	/// </summary>
	/// <param name="levelLayoutIndex">A number of the item</param>
	/// <param name="list">A caller</param>
	/// <param name="cachedMarkers">A cache of parent levels</param>
	/// <param name="item">A current item</param>
	/// <returns>A layouting result</returns>
	private PdfStringLayoutResult RetrieveLayoutResult(int levelLayoutIndex, PdfListBase list, Stack<ListLevelState> cachedMarkers, PdfListItem item)
	{
		PdfStringLayoutResult res = null;

		if (list is PdfSortedList)
		{
			res = RetrieveLayoutResult(list, item, levelLayoutIndex, cachedMarkers, false);
		}
		else
		{
			SizeF plug = SizeF.Empty;
			res = RetrieveLayoutResult(list, item, ref plug);
		}

		return res;
	}

	/// <summary>
	/// Layouts unordered marker.
	/// </summary>
	/// <param name="list">A component list</param>
	/// <param name="item">A component list item</param>
	/// <param name="markerSize">A size of marker about to layout</param>
	/// <returns>Unordered marker layouting result.</returns>
	private PdfStringLayoutResult RetrieveLayoutResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		// Layouting an unordered list marker
		//
		PdfMarker curMark = (list as PdfList).Marker;

		// A default result
		//
		PdfStringLayoutResult res = null;
		PdfFontBase parentFont = retrieveMarkerFont(curMark, item);
		PdfStringFormat parentStringFormat = retrieveMarkerFormat(curMark, item);
		PdfStringLayouter layouter = new PdfStringLayouter();

		PdfUnorderedMarkerStyle markerStyle = curMark.Style;

		// Processing layouting corespondently to required type
		//
		switch (markerStyle)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				{
					// Item marker layouting
					//
					res = layouter.Layout(curMark.Text, parentFont, parentStringFormat, layoutSize);
					break;
				}
			case PdfUnorderedMarkerStyle.CustomImage:
				{
					markerSize = new SizeF(parentFont.Size, parentFont.Size);
					curMark.Size = markerSize;

					break;
				}
			case PdfUnorderedMarkerStyle.CustomTemplate:
				{
					// Item marker size setting
					//
					markerSize = new SizeF(parentFont.Size, parentFont.Size);
					curMark.Size = markerSize;

					break;
				}
			default:
				{
					// Standard bullets are drawn with a symbol font
					//
					PdfFont defaulFnt = new PdfFont(PdfFontFamily.ZapfDingbats, parentFont.Size);

					// Item marker layouting
					//
					res = layouter.Layout(curMark.GetMarkerText(), defaulFnt, null, layoutSize);
					curMark.Size = res.ActualSize;

					if (curMark.Pen != null)
					{
						res.actualSize = new SizeF(res.ActualSize.Width + 2.0f * curMark.Pen.Width, res.ActualSize.Height + 2.0f * curMark.Pen.Width);
					}
					break;
				}
		}

		// A final point
		//
		return res;
	}

	/// <summary>
	/// Layouting a marker string of an ordered list
	/// </summary>
	/// <param name="list">A caller</param>
	///	<param name="item">A current list item</param>
	///	<param name="levelLayoutIndex">A number of the item</param>
	///	<param name="cachedMarkers">A cache of parent levels for hierarchical numbering</param>
	///	<param name="measureOnly">True to measure only, without fitting into the marker column</param>
	///	<returns>A layouting result of the marker</returns>
	private PdfStringLayoutResult RetrieveLayoutResult(PdfListBase list, PdfListItem item, int levelLayoutIndex, Stack<ListLevelState> cachedMarkers, bool measureOnly)
	{
		// Getting a marker attributes
		// 
		PdfSortedList tempList = list as PdfSortedList;
		PdfOrderedMarker currentTempMarker = tempList.Marker;

		currentTempMarker.CurrentIndex = levelLayoutIndex;
		string number = string.Empty;

		if (tempList.Marker.Style != PdfNumberStyle.None)
		{
			number = string.Concat(tempList.Marker.GetNextNumber(), tempList.Marker.Suffix);
		}

		// Getting order numbers of parent levels for hierarchical markers
		//
		if (tempList.MarkerHierarchy)
		{
			ListLevelState[] elementsToCheck = cachedMarkers.ToArray();

			for (int i = 0; i < elementsToCheck.Length; i++)
			{
				ListLevelState info = elementsToCheck[i];
				PdfSortedList list1 = info.GetList() as PdfSortedList;

				if (list1 == null || list1.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}

				PdfOrderedMarker currMarker = list1.Marker;
				number = string.Concat(info.GetMarkerText(), currMarker.Delimiter, number);

				if (!list1.MarkerHierarchy)
				{
					break;
				}
			}
		}

		// Getting a suggested layouting result
		//
		PdfStringLayouter layouter = new PdfStringLayouter();

		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker curMarker = sortedList.Marker;

		// Getting a list item marker attributes for layouting
		//
		PdfFontBase managedLayoutFont = retrieveMarkerFont(curMarker, item);
		PdfStringFormat managedLayoutMarkerFormat = retrieveMarkerFormat(curMarker, item);
		SizeF managedLayoutSize = new SizeF(layoutSize.Width, layoutSize.Height);

		if (!measureOnly)
		{
			managedLayoutSize.Width = maximalNumbering;
			managedLayoutMarkerFormat = ParagraphAlignments(curMarker, managedLayoutMarkerFormat);
		}

		return layouter.Layout(number, managedLayoutFont, managedLayoutMarkerFormat, managedLayoutSize);
	}

	/// <summary>
	/// Centers a marker vertically against the list font and draws it
	/// </summary>
	/// <param name="list">A caller list</param>
	/// <param name="item">A current item</param>
	///	<param name="managedLayout">A marker layouting result</param>
	///	<param name="y">A marker Y coordinate</param>
	///	<param name="x">A marker X coordinate</param>
	///	<returns>Always true</returns>
	private bool RetrieveLayoutClarification(PdfListBase list, PdfListItem item, PdfStringLayoutResult managedLayout, float y, float x)
	{
		if (list.Font != null
			&& managedLayout != null
			&& list.Font.Size > managedLayout.actualSize.Height)
		{
			y += list.Font.Size / 2.0f - managedLayout.actualSize.Height / 2.0f;
			managedLayout.actualSize.Height += y;
		}

		// Drawing an item marker by a proper branch
		//
		if (list is PdfSortedList)
		{
			LayoutOrderedMarker(list, managedLayout, item, x, y);
		}
		else
		{
			DeploytextualDrawing(list, managedLayout, item, x, y);
		}

		return true;
	}

	/// <summary>
	/// Draws a marker of an unordered list.
	/// </summary>
	/// <param name="list">A component list</param>
	/// <param name="managedLayout">A marker layouting result or null</param>
	/// <param name="item">A component list item</param>
	/// <param name="x">Right position of the marker.</param>
	/// <param name="y">Top position of the marker.</param>
	/// <returns>Always null</returns>
	private PdfStringLayoutResult DeploytextualDrawing(PdfListBase list, PdfStringLayoutResult managedLayout, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;

		PdfFontBase regularFont = retrieveMarkerFont(marker, item);
		PdfPen regularPen = retrievePen(marker, item);
		PdfBrush regularBrush = retrieveBrush(marker, item);
		PdfStringFormat regularStringFormat = retrieveMarkerFormat(marker, item);

		if (managedLayout != null)
		{
			PointF regularMarkerPoint = new PointF(x - managedLayout.ActualSize.Width, y);
			marker.Size = managedLayout.ActualSize;

			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				canvas.DrawString(managedLayout, regularFont, regularPen, regularBrush, new RectangleF(regularMarkerPoint, managedLayout.ActualSize), regularStringFormat);
			}
			else
			{
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, regularFont.Size);
				marker.Draw(canvas, regularMarkerPoint, regularBrush, regularPen);
			}
		}
		else
		{
			marker.Size = new SizeF(regularFont.Size, regularFont.Size);
			PointF plainX = new PointF(x - regularFont.Size, y);
			marker.Draw(canvas, plainX, regularBrush, regularPen);
		}

		// A default result
		//
		return null;
	}

	/// <summary>
	/// Draws a marker of an ordered list.
	/// </summary>
	/// <param name="list">A component list</param>
	///	<param name="managedLayout">A marker layouting result</param>
	/// <param name="item">A list item</param>
	///	<param name="x">A suggested X coordinate</param>
	///	<param name="y">A suggested Y coordinate</param>
	///	<returns>The marker layouting result</returns>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfStringLayoutResult managedLayout, PdfListItem item, float x, float y)
	{
		// Getting a marker attributes
		// 
		PdfSortedList parent = list as PdfSortedList;
		PdfOrderedMarker parentMarker = parent.Marker;
		PdfFontBase regularFont = retrieveMarkerFont(parentMarker, item);
		PdfStringFormat markerFormat = retrieveMarkerFormat(parentMarker, item);
		PdfPen regularPen = retrievePen(parentMarker, item);
		PdfBrush regularBrush = retrieveBrush(parentMarker, item);

		// Layouting the item's marker
		//
		PointF regularMarkerPoint = new PointF(x - maximalNumbering, y);

		PdfStringLayoutResult markerLayout = managedLayout;

		RectangleF regularMarkerArea = new RectangleF(regularMarkerPoint, markerLayout.ActualSize);
		regularMarkerArea.Width = maximalNumbering;

		markerFormat = ParagraphAlignments(parentMarker, markerFormat);
		canvas.DrawString(markerLayout, regularFont, regularPen, regularBrush, regularMarkerArea, markerFormat);

		// A final point
		//
		return markerLayout;
	}

	/// <summary>
	/// Retrieve a marker font for a marker
	/// </summary>
	/// <param name="curMark">A container marker</param>
	///	<param name="item">A list item processed</param>
	/// <returns>A font used for the marker</returns>
	private PdfFontBase retrieveMarkerFont(PdfMarkerBase curMark, PdfListItem item)
	{
		PdfFontBase font = curMark.Font;
		if (font == null)
		{
			font = item.Font;
			if (font == null)
			{
				font = currentFont;
			}
		}
		curMark.Font = font;

		// A final processing
		//
		return font;
	}

	/// <summary>
	/// Retrieve a string format for a marker
	/// </summary>
	/// <param name="curMark">A container marker</param>
	///	<param name="item">A list item processed</param>
	/// <returns>A string format for drawing the marker</returns>
	private PdfStringFormat retrieveMarkerFormat(PdfMarkerBase curMark, PdfListItem item)
	{
		if (curMark.StringFormat != null)
		{
			return curMark.StringFormat;
		}

		if (item.StringFormat != null)
		{
			return item.StringFormat;
		}

		// A final processing
		//
		return currentStringFormat;
	}

	/// <summary>
	/// Aligns a copy of the marker string format within the marker column
	/// </summary>
	/// <param name="marker">An ordered marker</param>
	/// <param name="format">A marker string format or null</param>
	/// <returns>An aligned string format</returns>
	private PdfStringFormat ParagraphAlignments(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format != null)
		{
			format = format.Clone() as PdfStringFormat;
		}
		else
		{
			format = new PdfStringFormat();
		}

		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;

			if (marker.RightToLeft)
			{
				format.Alignment = PdfTextAlignment.Left;
			}
		}

		if (currentPage == null && format != null)
		{
			format = format.Clone() as PdfStringFormat;
			format.Alignment = PdfTextAlignment.Left;
		}

		return format;
	}

	/// <summary>
	/// Retrieve a pen for a marker
	/// </summary>
	/// <param name="curMark">A container marker</param>
	///	<param name="item">A list item processed</param>
	/// <returns>A pen for drawing the marker</returns>
	private PdfPen retrievePen(PdfMarkerBase curMark, PdfListItem item)
	{
		if (curMark.Pen != null)
		{
			return curMark.Pen;
		}

		if (item.Pen != null)
		{
			return item.Pen;
		}

		// A final processing
		//
		return currentPen;
	}

	/// <summary>
	/// Retrieve a brush for a marker
	/// </summary>
	/// <param name="curMark">A container marker</param>
	///	<param name="item">A list item processed</param>
	/// <returns>A brush for drawing the marker</returns>
	private PdfBrush retrieveBrush(PdfMarkerBase curMark, PdfListItem item)
	{
		if (curMark.Brush != null)
		{
			return curMark.Brush;
		}

		if (item.Brush != null)
		{
			return item.Brush;
		}

		// A final processing
		//
		return currentBrush;
	}

	#endregion

	#region Handlers

	private void EndItemLayouting(PdfListItem currentItem, PdfPageBase basePage)
	{
		EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(currentItem, basePage);
		this.CurrentList.RaiseItemLayout(e);
	}

	private void BeginItemLayouting(PdfListItem currentItem, PdfPageBase basePage)
	{
		BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(currentItem, basePage);
		this.CurrentList.RaiseItemLayout(e);
	}

	private ListEndPageLayoutEventArgs OnEndPageLayouting(RectangleF currentResult, PdfPageBase basePage, PdfListBase element)
	{
		// A default result
		//
		ListEndPageLayoutEventArgs args = null;

		// Checking for disabled page layouting events
		//
		if (this.CurrentList.RaiseEndPageLayout)
		{
			// Only if the client page is assigned
			//
			if (basePage != null)
			{
				PdfLayoutResult list = new PdfLayoutResult(basePage, currentResult);
				args = new ListEndPageLayoutEventArgs(list, element);

				// Event raising
				//
				this.CurrentList.OnPageLayout(args);
			}
		}

		// A final point
		//
		return args;
	}

	private bool RaiseBeginPageLayout(RectangleF currentResult, PdfPageBase basePage, PdfListBase element)
	{
		// A default setting
		//
		bool cancel = false;

		// Checking for disabled page layouting events
		//
		if (this.CurrentList.RaiseBeginPageLayout)
		{
			// Only if the client page is assigned
			//
			if (basePage != null)
			{
				ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(currentResult, basePage, element);
				this.CurrentList.OnPageLayout(args);
				cancel = args.Cancel;
				rectangle = args.Bounds;

				defaultLayoutingAbilityForNext = false;
			}
		}

		// A final point
		//
		return cancel;
	}

	#endregion

	#endregion
}
