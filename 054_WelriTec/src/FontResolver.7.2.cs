/*
 * Positions laid-out items inside a line: it moves entities vertically to follow the paragraph's
 * text alignment, and moves items after tab stops horizontally, including decimal tabs in table
 * cells. ApplyTabStops and AlignDecimalTabs split a line's children into groups and hand each
 * group to ShiftItems with an offset from GetTabOffset. GetTabOffset finds that offset from
 * MeasureDecimalWidth, which uses FindDecimalItem to add up run widths up to the decimal
 * character. Available width comes from the cell's width minus its paddings, or from the owning
 * section's page setup. Each move replaces the item's Box with a new rectangle.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentLayouter, IDisposable {
	/// <summary>
	/// Sets the new Y coordinate of the layout item so that the
	/// entity is vertically aligned within its line.
	/// </summary>
	/// <param name="lineHeight">The height of the line.</param>
	/// <param name="entityHeight">The height of the paragraph item
	/// entity.</param>
	/// <param name="info">The layout information of the entity to
	/// align.</param>
	/// <param name="para">The paragraph containing the entity.</param>
	/// <param name="paraItemEntity">The line metrics of the entity to
	/// align.</param>
	private void AlignVertically(float lineHeight, float entityHeight, LayoutItem info,
			Paragraph para, LineMetrics paraItemEntity) {
		float down = 0;
		float ratio = 0;
		// Center and Bottom return early with a plain share of the free space; Top and any other
		// alignment fall to default and leave the box unchanged.
		switch (para.Format.TextAlignment) {
			case TextAlignment.Center: {
					// Example: lineHeight 20 and entityHeight 12 move the box down by 4.
					info.Box(new RectangleF(info.Box().X, info.Box().Y + (lineHeight
						- entityHeight) / 2f, info.Box().Width, info.Box().Height));
					return;
				}
			case TextAlignment.Bottom: {
					info.Box(new RectangleF(info.Box().X, info.Box().Y + (lineHeight
						- entityHeight), info.Box().Width, info.Box().Height));
					return;
				}
			case TextAlignment.Baseline:
			case TextAlignment.Auto: {
					// ratio is the share of the text height above the baseline; it is scaled by
					// lineHeight below to place the line's baseline.
					ratio = (float)(paraItemEntity.Ascent() / paraItemEntity.TextHeight());
					if (paraItemEntity.HasExtraHeight()) {
						// When the entity has extra height, only the below-baseline share (1 -
						// ratio) of the space beyond TextHeight counts toward down.
						down = (float)((paraItemEntity.MaxHeight() - paraItemEntity
							.TextHeight()) * (1 - ratio));
					}
					break;
				}
			default:
				return;
		}
		float entityBase = down;
		// Example: lineHeight 20, entityHeight 10, ascent 8, text height 10, descent 2, no extra
		// height gives ratio 0.8, shift 8 and Y += 16 - 8 = 8, so the entity's baseline sits at
		// 16, which is 0.8 of the line.
		float shift = entityHeight - (float)paraItemEntity.Descent()
			- entityBase;
		info.Box(new RectangleF(info.Box().X, info.Box().Y + (lineHeight
			 * ratio - shift), info.Box().Width, info.Box().Height));
	}

	/// <summary>
	/// Returns the tallest non-floating child's height, or 0 when there are no children or every
	/// child floats.
	/// </summary>
	private float GetMaxChildHeight(LayoutItem info) {
		float base2 = 0;
		for (int i = 0, count = info.Children().Count; i < count; i++) {
			LayoutItem child = info.Children().ItemAt(i);
			if (child.Owner().LayoutWidget().IsFloating()) {
				continue;
			}
			base2 = Math.Max(base2, child.Box().Height);
		}
		return base2;
	}

	private void ApplyTabStops(LayoutItem info) {
		// pending starts false, so a group never opens at index 0, and the ItemAt(index - 1) read
		// in GetTabOffset stays in range.
		bool pending = false;
		bool shiftTabs = false;
		int tabIndex = 0;
		float offset = 0f;
		for (int i = 0; i < info.Children().Count; i++) {
			LayoutItem child = info.Children().ItemAt(i);
			TabLayout tab = child.Owner().LayoutWidget() as TabLayout;
			// Any other child closes the group: ShiftItems moves the tab-kind children from
			// tabIndex to i only while shiftTabs is set, and otherwise moves nothing. Either way
			// it returns true, so pending is set again.
			if (child.Margin() != ItemKind.Tab || tab != null) {
				pending = this.ShiftItems(info, tabIndex, shiftTabs, i, offset, false);
				shiftTabs = false;
			}
			else if (pending) {
				// the tab starts a new group of items to move
				tabIndex = i;
				pending = false;
				shiftTabs = true;
				// Tab-kind children that follow while pending is false join this group and are
				// moved together when the next other child arrives.
				offset = this.GetTabOffset(info, tabIndex, false);
			}
			// The last child closes the group once more, so a group that reaches the end of the
			// line is moved too.
			if (i == info.Children().Count - 1) {
				pending = this.ShiftItems(info, tabIndex, shiftTabs, i, offset, false);
				// The width is set so that the tab's right edge lands on its stop position.
				if (tab != null && tab.ActiveStop.Kind() == ItemKind.Tab) {
					// stretch the last tab up to its stop position
					child.Box(new RectangleF(child.Box().X, child.Box().Y,
						tab.ActiveStop.Position() - child.Box().X, child.Box().Height));
				}
			}
		}
	}

	private void AlignDecimalTabs(LayoutItem info) {
		Paragraph paragraph = this.FindParagraph(info);
		if (paragraph == null) {
			return;
		}
		int start = 0;
		float leftWidth = 0;
		bool shifted = false;
		for (int i = 0; i < info.Children().Count; i++) {
			// The flag does not depend on i, so unless the paragraph is in a cell and its first
			// tab stop is decimal, the loop does nothing.
			bool flag = paragraph.IsInCell && paragraph.Format.Tabs.Count != 0
				&& paragraph.Format.Tabs[0].Justification == TabJustification.Decimal;
			if (!flag) {
				continue;
			}
			// Iterations alternate: after a shift, the next one computes leftWidth for the group
			// from start, and the one after that moves every child from start to i. With a single
			// child, i = 0 computes the offset here and the check below applies it to child 0.
			if (shifted || info.Children().Count == 1) {
				shifted = false;
				leftWidth = this.GetTabOffset(info, start, true);
			}
			else {
				// Shifts made before any offset is computed use leftWidth 0 and move nothing.
				shifted = this.ShiftItems(info, start, false, i, leftWidth, true);
				if (i > 0) {
					start = i + 1;
				}
			}
			if (i == 0) {
				shifted = this.ShiftItems(info, start, false, i, leftWidth, true);
			}
		}
	}

	private bool ShiftItems(LayoutItem info, int start, bool shiftTabs, int end,
		float offset, bool shiftAll) {
		// start is a copy, so the caller's index is not changed; end is inclusive.
		for (; start <= end; start++) {
			LayoutItem child = info.Children().ItemAt(start);
			if (shiftAll) {
				child.Box(new RectangleF(child.Box().X + offset, child.Box().Y,
					child.Box().Width, child.Box().Height));
			}
			else if (child.Margin() == ItemKind.Tab
				&& !(child.Owner().LayoutWidget() is TabLayout) && shiftTabs) {
				child.Box(new RectangleF(child.Box().X + offset, child.Box().Y,
					child.Box().Width, child.Box().Height));
			}
		}
		return true;
	}

	/// <summary>
	/// Gives the shift that puts the decimal character on the tab position, or the shift that
	/// pushes the group to the right edge when the part after the decimal would not fit.
	/// </summary>
	private float GetTabOffset(LayoutItem info, int index, bool inCell) {
		float offset = 0f;
		float width = 0f;
		float available = 0f;
		int last = this.GetLastItemIndex(info, index);
		Paragraph paragraph = this.FindParagraph(info);
		float decimalWidth = this.MeasureDecimalWidth(info, index, last);
		float tabPosition = paragraph.Format.Tabs.Count > 0
			? paragraph.Format.Tabs[0].Position : 0f;
		for (int i = index; i <= last; i++) {
			width += info.Children().ItemAt(i).Box().Width;
		}
		if (inCell) {
			TableCell cell = paragraph.Owner as TableCell;
			// In a cell the available width is the cell's layout width minus its left and right
			// paddings.
			available = (float)(cell.LayoutWidth - (cell.InternalFormat.Paddings().Left()
				+ cell.InternalFormat.Paddings().Right()));
		}
		else {
			available = this.GetSectionClientWidth(paragraph);
			TabLayout tab = info.Children().ItemAt(index - 1).Owner().LayoutWidget()
				as TabLayout;
			// Outside a cell, the stop of the TabLayout before the group is made relative to the X
			// of the group's first item.
			tabPosition = tab.ActiveStop.Position() - info.Children().ItemAt(index).Box().X;
		}
		// Example: tab at 100, decimal width 30, group width 50, available 200: 20 < 100, so the
		// offset is 70. With group width 200, 170 < 100 fails and the offset is 0 - 200 + 200 = 0.
		if (decimalWidth < tabPosition) {
			if (width - decimalWidth < available - tabPosition) {
				offset = tabPosition - decimalWidth;
			}
			else {
				offset = available - width;
			}
		}
		return offset;
	}

	/// <summary>
	/// Gets the client width of the section that contains the paragraph.
	/// </summary>
	/// <param name="paragraph">The paragraph to get its section width.</param>
	private float GetSectionClientWidth(Paragraph paragraph) {
		DocumentObject entity = paragraph;
		float width = 0;
		// Walks up the Owner chain; with no Section ancestor the width stays 0.
		while (!(entity is Section) && entity != null) {
			entity = entity.Owner;
		}
		if (entity is Section) {
			width = ((Section)entity).PageSetup.ClientWidth;
		}
		return width;
	}

	/// <summary>
	/// Gets the section's client width.
	/// </summary>
	/// <param name="section">The section to get its width.</param>
	internal float GetClientWidth(Section section) {
		float width = 0;
		if (section != null) {
			width = section.PageSetup.ClientWidth;
		}
		return width;
	}

	/// <summary>
	/// Gets the measured width from specified entity with detail text.
	/// The detail text is captured from entity's text.
	/// </summary>
	/// <param name="paragraph">The paragraph to measure.</param>
	/// <param name="index">The index of the first item to search.</param>
	/// <param name="end">The index of the last item to search.</param>
	/// <returns>The measured width.</returns>
	internal float MeasureDecimalWidth(Paragraph paragraph, int index, int end) {
		// The result is the width of the runs before the decimal run plus the width of that run's
		// text before the first decimal character. If no run matches, it is the width of the runs
		// scanned.
		float sum = 0;
		if (paragraph.ChildObjects.Count == 0) {
			return sum;
		}
		int decimalChar = 0;
		bool found = false;
		int itemIndex = this.FindDecimalItem(paragraph, index, end, ref sum,
			ref decimalChar, ref found);
		TextRange range = paragraph.ChildObjects[itemIndex] as TextRange;
		if (range == null || !found) {
			return sum;
		}
		// splits[0] is the text before the first decimal character, or the whole text when that
		// character is absent.
		string[] splits = range.Text.Split(new char[] { (char)decimalChar });
		SizeF size = this.MeasureRunSize(range, splits[0]);
		sum += size.Width;
		return sum;
	}

	internal float MeasureDecimalWidth(LayoutItem info, int index, int end) {
		float sum = 0;
		if (info.Children().Count == 0) {
			return sum;
		}
		int decimalChar = 0;
		bool found = false;
		int itemIndex = this.FindDecimalItem(info, index, end, ref sum,
			ref decimalChar, ref found);
		LayoutItem decimalItem = info.Children().ItemAt(itemIndex);
		TextRange range = decimalItem.Owner() as TextRange;
		string text = range != null ? range.Text : null;
		// For a field result, the style comes from its result element and the text from its result
		// text.
		if (decimalItem.Owner() is FieldResult) {
			range = (decimalItem.Owner() as FieldResult).ResultElement() as TextRange;
			text = (decimalItem.Owner() as FieldResult).ResultText();
		}
		if (range == null || !found) {
			return sum;
		}
		string[] splits = text.Split(new char[] { (char)decimalChar });
		SizeF size = this.MeasureRunSize(range, splits[0]);
		sum += size.Width;
		return sum;
	}

	/// <summary>
	/// lengthSum is the inclusive end index. Returns the index of the matching run, or 0 if none
	/// matches. The matching run's own width is not added to width.
	/// </summary>
	private int FindDecimalItem(Paragraph paragraph, int index, int lengthSum,
		ref float width, ref int decimalChar, ref bool findDecimalOrNumber) {
		char separator = CultureInfo.CurrentCulture.NumberFormat
			.NumberDecimalSeparator[0];
		// These flags are not reset for each run, so once any run has a digit, every later run is
		// passed to TryReadQuote.
		bool findDecimal = false;
		bool findNumber = false;
		int decimalIndex = 0;
		for (int i = index; i <= lengthSum; i++) {
			TextRange range = paragraph.ChildObjects[i] as TextRange;
			if (range == null) {
				continue;
			}
			decimalChar = 0;
			char[] strArray = range.Text.ToCharArray();
			for (int k = 0; k < strArray.Length; k++) {
				if (char.IsNumber(strArray[k])) {
					findNumber = true;
					break;
				}
			}
			if (findNumber) {
				findDecimal = this.TryReadQuote(strArray, ref decimalChar);
			}
			// A run with no digits falls back to the first character of the current culture's
			// decimal separator, and it matches only if it contains that character.
			if (!findNumber && !findDecimal) {
				if (range.Text.Contains(separator.ToString())) {
					findDecimal = true;
				}
				decimalChar = separator;
			}
			if (findDecimal) {
				decimalIndex = i;
				findDecimalOrNumber = true;
				break;
			}
			width += this.MeasureRunSize(range, range.Text).Width;
		}
		return decimalIndex;
	}

	/// <summary>
	/// Same search over layout children. Only items owned by a TextRange or FieldResult are
	/// checked; other items are skipped and add no width.
	/// </summary>
	private int FindDecimalItem(LayoutItem layoutInfo, int index, int lengthSum,
		ref float width, ref int decimalChar, ref bool findDecimalOrNumber) {
		char separator = CultureInfo.CurrentCulture.NumberFormat
			.NumberDecimalSeparator[0];
		bool findDecimal = false;
		bool findNumber = false;
		int decimalIndex = 0;
		for (int i = index; i <= lengthSum; i++) {
			LayoutItem item = layoutInfo.Children().ItemAt(i);
			if (!(item.Owner() is TextRange) && !(item.Owner() is FieldResult)) {
				continue;
			}
			decimalChar = 0;
			TextRange range;
			string text;
			if (item.Owner() is TextRange) {
				range = item.Owner() as TextRange;
				text = range.Text;
			}
			else {
				range = (item.Owner() as FieldResult).ResultElement() as TextRange;
				text = (item.Owner() as FieldResult).ResultText();
			}
			char[] chArray = text.ToCharArray();
			for (int k = 0; k < chArray.Length; k++) {
				if (char.IsNumber(chArray[k])) {
					findNumber = true;
					break;
				}
			}
			if (findNumber) {
				findDecimal = this.TryReadQuote(chArray, ref decimalChar);
			}
			if (!findNumber && !findDecimal) {
				if (text.Contains(separator.ToString())) {
					findDecimal = true;
				}
				decimalChar = separator;
			}
			if (findDecimal) {
				decimalIndex = i;
				findDecimalOrNumber = true;
				break;
			}
			width += this.MeasureRunSize(range, text).Width;
		}
		return decimalIndex;
	}
}
