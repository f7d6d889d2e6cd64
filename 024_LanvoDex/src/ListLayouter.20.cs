using System;
using System.Drawing;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Lays out the items of PdfList.
/// </summary>
internal class ListLayouter : LayouterBase
{
	#region fields
	private PdfCanvas canvas;
	private bool finish;
	private PdfListBase currentList;
	private Stack<ListLevelState> indents;
	private int index;
	private float indent;
	private float height;
	private RectangleF currentBounds;
	private PdfPageBase page;
	private SizeF layoutSize;
	private bool isFirstPaging;
	private PdfBrush currentBrush;
	private PdfPen currentPen;
	private PdfFontBase currentFont;
	private PdfStringFormat currentFormat;
	private float markerMaxWidth;
	#endregion

	#region constructor
	/// <summary>
	/// Create ListLayouter for the specified list.
	/// </summary>
	/// <param name="list">List which will be laid out.</param>
	public ListLayouter(PdfListBase list)
		:
		base(list)
	{
		this.indents = new Stack<ListLevelState>();
		isFirstPaging = true;
	}
	#endregion

	#region properties
	/// <summary>
	/// Gets the list which is laid out.
	/// </summary>
	public PdfListBase List
	{
		get { return Element as PdfListBase; }
	}
	#endregion

	#region methods
	/// <summary>
	/// Draws one-page list layout.
	/// </summary>
	/// <param name="graphics">The graphics.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void LayoutAtCoordinates(PdfCanvas graphics, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutInBounds(graphics, bounds);
	}
	/// <summary>
	/// Draws one-page list layout.
	/// </summary>
	/// <param name="graphics">The graphics.</param>
	/// <param name="point">The point at which list is painted.</param>
	public void LayoutAtPoint(PdfCanvas graphics, PointF point)
	{
		RectangleF bounds = new RectangleF(point, SizeF.Empty);
		LayoutInBounds(graphics, bounds);
	}
	/// <summary>
	/// Draws one-page list layout.
	/// </summary>
	/// <param name="graphics">The graphics.</param>
	/// <param name="bounds">The bounds of the list.</param>
	public void LayoutInBounds(PdfCanvas graphics,
		RectangleF bounds)
	{
		if (graphics == null) {
			throw new ArgumentNullException("graphics");
		}
		canvas = graphics;

		PdfLayoutParams parameters = new PdfLayoutParams();
		parameters.Bounds = bounds;
		parameters.Format = new PdfTextLayout();
		parameters.Format.Layout = PdfLayoutType.OnePage;
		LayoutElement(parameters);
	}
	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		//set first page
		page = param.Page;
		currentBounds = param.Bounds;
		RectangleF bounds = param.Bounds;
		if (bounds.Size == SizeF.Empty && page != null)
		{
			currentBounds.Size = page.GetClientSize();
			currentBounds.Width -= currentBounds.X;
			currentBounds.Height -= currentBounds.Y;
		}
		//get canvas
		if (page != null) {
			canvas = page.Canvas;
		}
		LayoutState state = new LayoutState();
		state.IsSplit = false;
		state.Y = currentBounds.Y;
		currentList = List;
		//store indent
		indent = List.Indent;
		LayoutListBase(List);
		if (List.Brush == null) {
			currentBrush = PdfBrushes.Black;
		}
		if (List.Font == null) {
			currentFont = PdfNewDocument.DefaultFont;
		}
		if (currentList is PdfSortedList) {
			markerMaxWidth = LayoutList(currentList as PdfSortedList, indents);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!finish)
		{
			bool cancel = BeginPageLayout(currentBounds, page, currentList);
			state.Y = currentBounds.Y;
			ListEndPageLayoutEventArgs endLayout = null;
			if (!cancel)
			{
				state = LayoutItems(state);
				endLayout = EndPageLayout(currentBounds, page, currentList);
				cancel = endLayout != null && endLayout.Cancel;
			}
			if (onePage || cancel) {
				break;
			}
			if (page == null || finish) {
				continue;
			}
			//layout following pages
			if (endLayout != null && endLayout.NextPage != null) {
				page = endLayout.NextPage;
			}
			else {
				page = GetNextPage(page);
			}
			canvas = page.Canvas;
			if (param.Bounds.Size == SizeF.Empty)
			{
				currentBounds.Size = page.GetClientSize();
				currentBounds.Width -= currentBounds.X;
				currentBounds.Height -= currentBounds.Y;
			}
			if (param.Format != null
				&& param.Format.UsePaginateBounds
				&& isFirstPaging)
			{
				currentBounds = param.Format.PaginateBounds;
			}
		}
		indents.Clear();
		return new PdfLayoutResult(page,
			new RectangleF(currentBounds.X, state.Y, currentBounds.Width, height));
	}
	/// <summary>
	/// Lays out the items of the current list and its sub lists until
	/// all items are drawn or an item has to be continued on the next page.
	/// </summary>
	/// <param name="state">The layout state.</param>
	/// <returns>The layout state after the items are drawn.</returns>
	private LayoutState LayoutItems(LayoutState state)
	{
		float itemHeight = 0;
		float totalHeight = 0;
		float stringY = currentBounds.Y;
		float x = currentBounds.X;
		layoutSize = currentBounds.Size;
		layoutSize.Width -= indent;
		while (true)
		{
			if (index < currentList.Items.Count)
			{
				PdfListItem item = currentList.Items[index];
				if (page != null && !state.IsSplit) {
					ApplyBeginItemLayout(item, page);
				}
				LayoutListItem(ref state, x, currentList, index, indent,
					indents, item, ref itemHeight, ref stringY);
				totalHeight += itemHeight;
				if (state.IsSplit) {
					return state;
				}
				if (page != null) {
					ApplyEndItemLayout(item, page);
				}
				state.MarkerDrawn = false;
				if (item.SubList != null
					&& item.SubList.Items.Count > 0)
				{
					ListLevelState level;
					if (currentList is PdfSortedList)
					{
						PdfSortedList sortedList = currentList as PdfSortedList;
						sortedList.Marker.CurrentIndex = index;
						level = new ListLevelState(currentList, index, sortedList.Marker.GetNumber());
						level.Brush = currentBrush;
						level.Font = currentFont;
						level.Format = currentFormat;
						level.Pen = currentPen;
						level.MarkerWidth = markerMaxWidth;
					}
					else
					{
						level = new ListLevelState(currentList, index);
						level.Brush = currentBrush;
						level.Font = currentFont;
						level.Format = currentFormat;
						level.Pen = currentPen;
					}
					indents.Push(level);
					currentList = item.SubList;
					if (currentList is PdfSortedList) {
						markerMaxWidth = LayoutList(currentList as PdfSortedList, indents);
					}
					index = -1;
					indent += currentList.Indent;
					layoutSize.Width -= currentList.Indent;
					LayoutListItem(item);
					LayoutListBase(currentList);
				}
				index++;
			}
			else if (indents.Count != 0)
			{
				ListLevelState level = indents.Pop();
				index = level.Index + 1;
				indent -= currentList.Indent;
				layoutSize.Width += currentList.Indent;
				markerMaxWidth = level.MarkerWidth;
				currentBrush = level.Brush;
				currentPen = level.Pen;
				currentFont = level.Font;
				currentFormat = level.Format;
				currentList = level.List;
			}
			else
			{
				break;
			}
		}
		height = totalHeight;
		finish = true;
		return state;
	}
	/// <summary>
	/// Takes over the font, brush, pen and string format set on the list.
	/// </summary>
	/// <param name="list">The list.</param>
	private void LayoutListBase(PdfListBase list)
	{
		if (list.Font != null) {
			currentFont = list.Font;
		}
		if (list.Brush != null) {
			currentBrush = list.Brush;
		}
		if (list.Pen != null) {
			currentPen = list.Pen;
		}
		if (list.StringFormat != null) {
			currentFormat = list.StringFormat;
		}
	}
	/// <summary>
	/// Takes over the font, brush, pen and string format set on the list item.
	/// </summary>
	/// <param name="item">The PDF list item.</param>
	private void LayoutListItem(PdfListItem item)
	{
		if (item.Font != null) {
			currentFont = item.Font;
		}
		if (item.Pen != null) {
			currentPen = item.Pen;
		}
		if (item.Brush != null) {
			currentBrush = item.Brush;
		}
		if (item.StringFormat != null) {
			currentFormat = item.StringFormat;
		}
	}
	/// <summary>
	/// Perform layouting list item.
	/// </summary>
	/// <param name="state">The layout state.</param>
	/// <param name="x">The location x of the list.</param>
	/// <param name="currentList">The List.</param>
	/// <param name="localItemIndex">Index of the item in its list.</param>
	/// <param name="indent">The Current List's indent.</param>
	/// <param name="indents">The List indent information.</param>
	/// <param name="item">The list item that will be layout.</param>
	/// <param name="itemLayoutHeight">The height of item layouted.</param>
	/// <param name="stringY">The location y of the item text.</param>
	private void LayoutListItem(
		ref LayoutState state,
		float x,
		PdfListBase currentList,
		int localItemIndex,
		float indent,
		Stack<ListLevelState> indents,
		PdfListItem item,
		ref float itemLayoutHeight,
		ref float stringY)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = currentList.TextIndent;
		float offset = itemLayoutHeight + stringY;
		float textX = indent + x;
		float textHeight = 0;
		float markerHeight = 0;
		SizeF textSize = layoutSize;
		string text = item.Text;
		string markerText = null;
		PdfBrush brush1 = currentBrush;
		PdfPen itemPen = currentPen;
		PdfFontBase itemFont = currentFont;
		PdfStringFormat itemFormat = currentFormat;
		float textLeft = 0;
		bool fits;
		if (item.Brush != null) {
			brush1 = item.Brush;
		}
		if (item.Pen != null) {
			itemPen = item.Pen;
		}
		if (item.Font != null) {
			itemFont = item.Font;
		}
		if (item.StringFormat != null) {
			itemFormat = item.StringFormat;
		}
		if ((layoutSize.Width <= 0 || layoutSize.Width < itemFont.Size)
			&& page != null)
		{
			throw new Exception("");
		}
		layoutSize.Height -= itemLayoutHeight;
		PdfMarkerBase marker;
		if (currentList is PdfList) {
			marker = (currentList as PdfList).Marker;
		}
		else {
			marker = (currentList as PdfSortedList).Marker;
		}
		if (state.IsSplit) {
			text = state.ItemText;
			markerText = state.MarkerText;
		}
		fits = true;
		PdfMarker unorderedMarker = marker as PdfMarker;
		if (markerText != null
			&& unorderedMarker != null
			&& unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetFont(marker, item), GetFormat(marker, item), layoutSize);
			textX += markerResult.ActualSize.Width;
			state.MarkerWidth = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			fits = true;
		}
		else
		{
			markerResult = CreateMarkerResult(localItemIndex, currentList, indents, item);
			if (markerResult != null)
			{
				if (currentList is PdfSortedList) {
					textX += markerMaxWidth;
					state.MarkerWidth = markerMaxWidth;
				}
				else {
					textX += markerResult.ActualSize.Width;
					state.MarkerWidth = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (page != null) {
					fits = markerHeight < layoutSize.Height;
				}
				if (markerResult.Empty) {
					fits = false;
				}
			}
			else
			{
				textX += unorderedMarker.Size.Width;
				state.MarkerWidth = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (page != null) {
					fits = markerHeight < layoutSize.Height;
				}
			}
		}
		if (IsEmptyText(markerText)) {
			fits = true;
		}
		if (text != null && fits)
		{
			textSize = layoutSize;
			textSize.Width -= state.MarkerWidth;
			if (item.TextIndent != 0) {
				textSize.Width -= item.TextIndent;
			}
			else {
				textSize.Width -= textIndent;
			}
			if ((textSize.Width <= 0 || textSize.Width < itemFont.Size)
				&& page != null)
			{
				throw new Exception("");
			}
			textLeft = textX;
			if (marker.RightToLeft)
			{
				textLeft -= state.MarkerWidth;
				if (itemFormat != null
					&& (itemFormat.Alignment == PdfTextAlignment.Right
					|| itemFormat.Alignment == PdfTextAlignment.Center))
				{
					textLeft -= indent;
				}
			}
			else
			{
				if (item.TextIndent != 0) {
					textLeft += item.TextIndent;
				}
				else {
					textLeft += textIndent;
				}
			}
			if (page == null && itemFormat != null) {
				itemFormat = (PdfStringFormat)itemFormat.Clone();
				itemFormat.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, itemFont, itemFormat, textSize);
			RectangleF textBounds = new RectangleF(textLeft, offset, textSize.Width, textSize.Height);
			canvas.DrawString(textResult, itemFont, itemPen, brush1, textBounds, itemFormat);
			stringY = offset;
			textHeight = textResult.ActualSize.Height;
		}
		itemLayoutHeight = textHeight < markerHeight ? markerHeight : textHeight;
		bool hasRemainder = (textResult != null && !IsEmptyText(textResult.Remainder))
			|| (markerResult != null && !IsEmptyText(markerResult.Remainder));
		if (!hasRemainder && fits)
		{
			state.IsSplit = false;
		}
		else
		{
			stringY = 0;
			itemLayoutHeight = 0;
			if (textResult != null)
			{
				state.ItemText = textResult.Remainder;
				if (textResult.Remainder == item.Text) {
					fits = false;
				}
			}
			else if (fits) {
				state.ItemText = null;
			}
			else {
				state.ItemText = item.Text;
			}
			if (markerResult != null) {
				state.MarkerText = markerResult.Remainder;
			}
			else {
				state.MarkerText = null;
			}
			state.IsSplit = true;
			state.Y = 0;
			currentBounds.Y = 0;
		}
		if (textResult != null)
		{
			state.MarkerX = textX;
			if (itemFormat != null)
			{
				switch (itemFormat.Alignment)
				{
					case PdfTextAlignment.Center:
						state.MarkerX = textX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.MarkerX = textX + textSize.Width - textResult.ActualSize.Width;
						break;
				}
			}
			if (marker.RightToLeft)
			{
				state.MarkerX += textResult.ActualSize.Width;
				if (item.TextIndent != 0) {
					state.MarkerX += item.TextIndent;
				}
				else {
					state.MarkerX += textIndent;
				}
				if (itemFormat != null
					&& (itemFormat.Alignment == PdfTextAlignment.Right
					|| itemFormat.Alignment == PdfTextAlignment.Center))
				{
					state.MarkerX -= indent;
				}
			}
		}
		if (unorderedMarker != null
			&& unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				LayoutOrDrawString(currentList, markerResult, item, offset, state.MarkerX);
				state.MarkerDrawn = true;
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
			return;
		}
		if (fits && !state.MarkerDrawn)
		{
			state.MarkerDrawn = LayoutOrDrawString(currentList, markerResult, item, offset, state.MarkerX);
			if (currentList is PdfSortedList) {
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
			else {
				state.MarkerWidth = unorderedMarker.Size.Width;
			}
		}
	}
	/// <summary>
	/// Checks whether the text is null or empty.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns>True if there is no text.</returns>
	private static bool IsEmptyText(string text)
	{
		return text == null || text == string.Empty;
	}
	/// <summary>
	/// Measures the widest marker of the ordered list.
	/// </summary>
	/// <param name="list">The list.</param>
	/// <param name="digitList">The list indent information.</param>
	/// <returns>The width of the widest marker.</returns>
	private float LayoutList(
					PdfSortedList list,
					Stack<ListLevelState> digitList)
	{
		float layoutWidth = -1f;
		int j = 0;
		while (j < list.Items.Count)
		{
			PdfStringLayoutResult wordResult =
				CreateLayoutResult(list,
				list.Items[j],
				j + list.Marker.StartNumber,
				digitList,
				true);

			if (layoutWidth < wordResult.ActualSize.Width) {
				layoutWidth = wordResult.ActualSize.Width;
			}
			j++;
		}
		return layoutWidth;
	}
	/// <summary>
	/// Creates the layout result of the marker of the list item.
	/// </summary>
	/// <param name="localItemIndex">Index of the item in its list.</param>
	/// <param name="list">The list.</param>
	/// <param name="indents">The List indent information.</param>
	/// <param name="item">The list item.</param>
	/// <returns>The result of the layouter.</returns>
	private PdfStringLayoutResult CreateMarkerResult(
						int localItemIndex,
						PdfListBase list,
						Stack<ListLevelState> indents,
						PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList) {
			result = CreateLayoutResult(list, item, localItemIndex, indents, false);
		}
		else {
			SizeF markerSize = SizeF.Empty;
			result = CreateLayoutResult(list, item, ref markerSize);
		}
		return result;
	}
	/// <summary>
	/// Calculate the size of Pdf list item.
	/// </summary>
	/// <param name="list">the marker which contains layout information.</param>
	/// <param name="item">The list item which will be layouted.</param>
	/// <param name="digitSize">The digit size.</param>
	/// <returns>The result of the layouter.</returns>
	private PdfStringLayoutResult CreateLayoutResult(
					PdfListBase list,
					PdfListItem item,
					ref SizeF digitSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetFont(marker, item);
		PdfStringFormat format = GetFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfUnorderedMarkerStyle markerStyle = marker.Style;
		switch (markerStyle)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				{
					result = layouter.Layout(marker.Text, font, format, layoutSize);
					break;
				}
			case PdfUnorderedMarkerStyle.CustomImage:
				{
					result = null;
					digitSize = new SizeF(font.Size, font.Size);
					marker.Size = digitSize;
					break;
				}
			case PdfUnorderedMarkerStyle.CustomTemplate:
				{
					result = null;
					digitSize = new SizeF(font.Size, font.Size);
					marker.Size = digitSize;
					break;
				}
			default:
				{
					PdfFont destFont = new PdfFont(
						PdfFontFamily.ZapfDingbats,
						font.Size);
					result = layouter.Layout(marker.GetMarkerText(), destFont, null, layoutSize);
					marker.Size = result.ActualSize;
					if (marker.Pen != null) {
						result.actualSize = new SizeF(
							result.ActualSize.Width + 2f * marker.Pen.Width,
							result.ActualSize.Height + 2f * marker.Pen.Width);
					}
					break;
				}
		}
		return result;
	}
	/// <summary>
	/// Calculate the size of the ordered list item.
	/// </summary>
	/// <param name="list">The list which the item belonges to.</param>
	/// <param name="item">The list item.</param>
	/// <param name="globalItemIndex">Index of the global item.</param>
	/// <param name="listDigitNumbers">The list digit numbers.</param>
	/// <param name="measureOnly">True to measure the marker without width limit.</param>
	/// <returns>The result of the layouter.</returns>
	private PdfStringLayoutResult CreateLayoutResult(
							PdfListBase list,
							PdfListItem item,
							int globalItemIndex,
							Stack<ListLevelState> listDigitNumbers,
							bool measureOnly)
	{
		PdfSortedList sortList = list as PdfSortedList;
		PdfOrderedMarker marker = sortList.Marker;
		marker.CurrentIndex = globalItemIndex;
		string digit = string.Empty;
		if (sortList.Marker.Style != PdfNumberStyle.None)
		{
			digit = sortList.Marker.GetNumber() + sortList.Marker.Suffix;
		}
		if (sortList.MarkerHierarchy)
		{
			ListLevelState[] digitNumArray = listDigitNumbers.ToArray();
			for (int i = 0; i < digitNumArray.Length; i++)
			{
				ListLevelState level = digitNumArray[i];
				sortList = level.List as PdfSortedList;
				if (sortList == null
					|| sortList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = sortList.Marker;
				digit = level.Number + marker.Delimiter + digit;
				if (!sortList.MarkerHierarchy) {
					break;
				}
			}
		}
		PdfStringLayouter pdf_string = new PdfStringLayouter();
		sortList = list as PdfSortedList;
		marker = sortList.Marker;
		PdfFontBase font = GetFont(marker, item);
		PdfStringFormat format = GetFormat(marker, item);
		SizeF size = new SizeF(layoutSize.Width, layoutSize.Height);
		if (!measureOnly) {
			size.Width = markerMaxWidth;
			format = AdjustFormat(marker, format);
		}
		return pdf_string.Layout(digit, font, format, size);
	}
	/// <summary>
	/// Gets the string format used for the number of the ordered list.
	/// </summary>
	/// <param name="marker">The marker.</param>
	/// <param name="format">The string format.</param>
	/// <returns>The adjusted string format.</returns>
	private PdfStringFormat AdjustFormat(PdfOrderedMarker marker,
		PdfStringFormat format)
	{
		if (format != null) {
			format = (PdfStringFormat)format.Clone();
		}
		else {
			format = new PdfStringFormat();
		}
		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft) {
				format.Alignment = PdfTextAlignment.Left;
			}
		}
		if (page == null) {
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}
	/// <summary>
	/// Draws the marker of the list item, centred on the height of the list font.
	/// </summary>
	/// <param name="list">The list.</param>
	/// <param name="result">The layout result of the marker.</param>
	/// <param name="item">The list item.</param>
	/// <param name="indentHeight">The location y of the marker.</param>
	/// <param name="indent">The location x of the marker.</param>
	/// <returns>True when the marker is drawn.</returns>
	private bool LayoutOrDrawString(PdfListBase list,
		PdfStringLayoutResult result,
		PdfListItem item,
		float indentHeight,
		float indent)
	{
		if (list.Font != null
			&& result != null
			&& list.Font.Size > result.actualSize.Height)
		{
			indentHeight += list.Font.Size / 2f - result.actualSize.Height / 2f;
			result.actualSize.Height += indentHeight;
		}
		if (list is PdfSortedList) {
			DrawDigitString(list, result, item, indent, indentHeight);
		}
		else {
			DrawItemString(list, result, item, indent, indentHeight);
		}
		return true;
	}

	/// <summary>
	/// Raises the event before the list item is laid out.
	/// </summary>
	/// <param name="item">The list item.</param>
	/// <param name="page">The page.</param>
	private void ApplyBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		List.OnBeginItemLayout(args);
	}
	/// <summary>
	/// Raises the event after the list item is laid out.
	/// </summary>
	/// <param name="item">The list item.</param>
	/// <param name="page">The page.</param>
	private void ApplyEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		List.OnEndItemLayout(args);
	}
	/// <summary>
	/// Raises the event after the page is laid out.
	/// </summary>
	/// <param name="bounds">The bounds.</param>
	/// <param name="page">The page.</param>
	/// <param name="list">The list.</param>
	/// <returns>The event arguments, or null if no event was raised.</returns>
	private ListEndPageLayoutEventArgs EndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;
		if (List.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, bounds);
			args = new ListEndPageLayoutEventArgs(result, list);
			List.OnEndPageLayout(args);
		}
		return args;
	}
	/// <summary>
	/// Raises the event before the page is laid out.
	/// </summary>
	/// <param name="bounds">The bounds.</param>
	/// <param name="page">The page.</param>
	/// <param name="list">The list.</param>
	/// <returns>True if the layout is cancelled.</returns>
	private bool BeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (List.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			List.OnBeginPageLayout(args);
			cancel = args.Cancel;
			currentBounds = args.Bounds;
			isFirstPaging = false;
		}
		return cancel;
	}

	/// <summary>
	/// Draws the marker of the unordered list.
	/// </summary>
	/// <param name="list">The LIst.</param>
	/// <param name="result">The layout result.</param>
	/// <param name="item">The item of list.</param>
	/// <param name="indent">The location x of the marker's right edge.</param>
	/// <param name="itemIndent">The location y of the marker.</param>
	/// <returns>Always null.</returns>
	private PdfStringLayoutResult DrawItemString(PdfListBase list,
		PdfStringLayoutResult result,
		PdfListItem item,
		float indent,
		float itemIndent)
	{
		PdfList list1 = list as PdfList;
		PdfMarker marker = list1.Marker;
		PdfFontBase font = GetFont(marker, item);
		PdfPen pen = GetPen(marker, item);
		PdfBrush brush = GetBrush(marker, item);
		PdfStringFormat format = GetFormat(marker, item);
		if (result != null)
		{
			PointF point = new PointF(indent - result.ActualSize.Width, itemIndent);
			marker.Size = result.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF textBounds = new RectangleF(point, result.ActualSize);
				canvas.DrawString(result, font, pen, brush, textBounds, format);
			}
			else
			{
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				marker.Draw(canvas, point, brush, pen);
			}
		}
		else
		{
			marker.Size = new SizeF(font.Size, font.Size);
			PointF location = new PointF(indent - font.Size, itemIndent);
			marker.Draw(canvas, location, brush, pen);
		}
		return null;
	}
	/// <summary>
	/// Draws the number of the ordered list.
	/// </summary>
	/// <param name="list">The LIst.</param>
	/// <param name="result">The layout result.</param>
	/// <param name="item">The item of list.</param>
	/// <param name="indent">The location x of the number's right edge.</param>
	/// <param name="itemIndent">The location y of the number.</param>
	/// <returns>layout result</returns>
	private PdfStringLayoutResult DrawDigitString(PdfListBase list,
		PdfStringLayoutResult result,
		PdfListItem item,
		float indent,
		float itemIndent)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker sortedListMarker = sortedList.Marker;
		PdfFontBase font = GetFont(sortedListMarker, item);
		PdfStringFormat format = GetFormat(sortedListMarker, item);
		PdfPen pen = GetPen(sortedListMarker, item);
		PdfBrush brush = GetBrush(sortedListMarker, item);
		PointF point = new PointF(indent - markerMaxWidth, itemIndent);
		RectangleF layoutRect = new RectangleF(point, result.ActualSize);
		layoutRect.Width = markerMaxWidth;
		format = AdjustFormat(sortedListMarker, format);
		canvas.DrawString(result, font, pen, brush, layoutRect, format);
		return result;
	}

	/// <summary>
	/// Gets the font of current item and sets it on the marker.
	/// </summary>
	/// <param name="marker">The marker.</param>
	/// <param name="item">The item.</param>
	/// <returns>Which font will be used.</returns>
	private PdfFontBase GetFont(PdfMarkerBase marker,
			PdfListItem item)
	{
		PdfFontBase ItemFont;
		if (marker.Font != null) {
			ItemFont = marker.Font;
		}
		else if (item.Font != null) {
			ItemFont = item.Font;
		}
		else {
			ItemFont = currentFont;
		}
		marker.Font = ItemFont;
		return ItemFont;
	}
	/// <summary>
	/// Gets the string format.
	/// </summary>
	/// <param name="marker">The marker.</param>
	/// <param name="item">The item.</param>
	/// <returns>Which format will be used.</returns>
	private PdfStringFormat GetFormat(PdfMarkerBase marker,
							PdfListItem item)
	{
		PdfStringFormat format;
		if (marker.StringFormat != null) {
			format = marker.StringFormat;
		}
		else if (item.StringFormat != null) {
			format = item.StringFormat;
		}
		else {
			format = currentFormat;
		}
		return format;
	}
	/// <summary>
	/// Gets the pen.
	/// </summary>
	/// <param name="marker">The marker.</param>
	/// <param name="item">The item.</param>
	/// <returns>Which pen will be used</returns>
	private PdfPen GetPen(PdfMarkerBase marker,
		PdfListItem item)
	{
		if (marker.Pen != null) {
			return marker.Pen;
		}
		else if (item.Pen != null) {
			return item.Pen;
		}
		else {
			return currentPen;
		}
	}
	/// <summary>
	/// Gets the brush.
	/// </summary>
	/// <param name="marker">The marker.</param>
	/// <param name="item">The item.</param>
	/// <returns>Which brush will be used</returns>
	private PdfBrush GetBrush(PdfMarkerBase marker,
						PdfListItem item)
	{
		PdfBrush ItemBrush;
		if (marker.Brush != null) {
			ItemBrush = marker.Brush;
		}
		else if (item.Brush != null) {
			ItemBrush = item.Brush;
		}
		else {
			ItemBrush = currentBrush;
		}
		return ItemBrush;
	}
	#endregion
}
