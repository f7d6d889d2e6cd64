/*
 * Updates the text and size of page-number field blocks during layout and works out the rectangle
 * of each column a section is laid out into. Field blocks go through UpdateFieldResult: page
 * fields are relabelled and remeasured, page-count fields are passed to the layout context, and
 * `aborted` is set. The column method advances the shared `columnIndex`, finishes the current page
 * when columns run out or a break requires it, and caps the height when columns are balanced. The
 * height fields `accumulatedHeight` and `availableHeight` are shared with GetColumnBounds and are
 * reset by ResetColumnState after a page is finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentLayouter : LayoutBase2, IDisposable
{
	#region Methods
	#region Generate Field Result
	/// <summary>
	/// A non-field block returns early and may record the vkq() value plus one in the column
	/// counts. Hyperlinks also return early. Every other path ends by setting `aborted`.
	/// </summary>
	private void UpdateFieldResult(object layouter, LayoutBlock block)
	{
		TextRange textRange = null;
		DocumentPainter measurer = null;
		IField field = block.Owner() as IField;
		if (field == null)
		{
			if (IsRelayoutPending && ShouldKeepElement(block.Owner()))
			{
				GetColumnCounts().Add(GetLayoutContext().vkq() + 1);
			}
			return;
		}
		if (field.Type == FieldType.FieldHyperlink)
		{
			return;
		}
		if (field.Type == FieldType.FieldPage)
		{
			// A locked page field keeps the text already in its range. Otherwise the label is the
			// vkq() value plus one, so 0 becomes "1".
			if ((field as Field).IsLocked)
			{
				block.Label(GetFieldText(field as Field));
			}
			else
			{
				block.Label((GetLayoutContext().vkq() + 1).ToString());
			}
			if (IsFieldUpdatePending)
			{
				Field pageField = field as Field;
				int pageIndex = GetLayoutContext().vkq();
				pageField.crj((pageIndex + 1).ToString());
			}
			textRange = field as TextRange;
			if (textRange != null)
			{
				textRange.Text = block.Label();
			}
			// The section layouter's own measurer is preferred. When it is absent, a temporary
			// DocumentPainter is created and the finally block disposes of it even if measuring
			// throws.
			if (layouter is SectionLayouter && (layouter as SectionLayouter).__n5feceb66ffc86f38d952786c() != null)
			{
				SizeF size = (layouter as SectionLayouter).__n5feceb66ffc86f38d952786c().MeasureText(textRange, textRange.Text);
				block.Bounds(new RectangleF(block.Bounds().Location, size));
			}
			else
			{
				measurer = new DocumentPainter();
				try
				{
					SizeF size = measurer.MeasureText(textRange, textRange.Text);
					block.Bounds(new RectangleF(block.Bounds().Location, size));
				}
				finally
				{
					if (measurer != null)
					{
						((IDisposable)measurer).Dispose();
					}
				}
			}
		}
		else if (field.Type == FieldType.FieldNumPages)
		{
			GetLayoutContext().vkg(field);
		}
		else if (field.Type == FieldType.FieldTOCEntry && IsRelayoutPending && GetAutoFit())
		{
			GetColumnCounts().Add(GetLayoutContext().vkq() + 1);
		}
		// This is reached for every field type except hyperlinks, including page fields and field
		// types that matched no branch.
		aborted = true;
	}

	/// <summary>
	/// Joins the Text of every TextRange in the range's mru() sequence and skips other items. It
	/// returns an empty string when there are none.
	/// </summary>
	private string GetFieldText(Field field)
	{
		string text = string.Empty;
		IEnumerator paragraphItems = field.Range.mru().GetEnumerator();
		try
		{
			while (paragraphItems.MoveNext())
			{
				ParagraphBase item = (ParagraphBase)paragraphItems.Current;
				if (item is TextRange)
				{
					text += (item as TextRange).Text;
				}
			}
		}
		finally
		{
			if (paragraphItems is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return text;
	}
	#endregion

	#region PreMeasuring Utilities
	/// <summary>
	/// Each call yields the next column and then increments `columnIndex`. The page is finished
	/// first when the index has passed the last column or a section break was processed. It returns
	/// false only when the computed column rectangle is empty.
	/// </summary>
	bool LayoutBase2.__n5feceb66ffc86f38d952786c(out RectangleF pageBounds, out RectangleF columnBounds, ref int columnNumber, ref bool isSectionBreak, bool continueLayout)
	{
		int count = GetSection().Columns.Count;
		if (!continueLayout)
		{
			// A fresh layout restarts at the first column with no horizontal offset.
			columnIndex = 0;
			columnOffset = 0f;
		}
		bool breakFound = false;
		// With two columns, `columnIndex` 2 gives 2 > 1, so a new page is needed. With zero
		// columns, any index after the first forces one.
		bool newPage = count == 0 && columnIndex > 0;
		newPage = newPage || (count > 0 && columnIndex > count - 1);
		bool sectionBroken = ProcessSectionBreak(ref breakFound);
		newPage = newPage || sectionBroken;
		ResolveColumnBreaks();
		if ((newPage && (accumulatedHeight == availableHeight || (!isSectionBreak && !breakFound))) || hasPendingColumns)
		{
			LayoutCurrentPage();
			RenderHeadersFooters();
			ResetColumnState();
		}
		pageBounds = GetLayoutContext().vkz();
		columnBounds = GetFittedColumnBounds(continueLayout);
		isSectionBreak = TryAdvanceToNextSection(isSectionBreak);
		// When continuing after a section break on the first column of an unequal-width section
		// that is not being balanced, one column spanning all widths is used. For example, widths
		// 200 and 100 give 300.
		if (isSectionBreak && !balanceColumns && GetSection().Columns.Count > 1 && columnIndex == 0 && continueLayout
			&& !GetSection().PageSetup.EqualColumnWidth && !HasEqualColumnWidths())
		{
			float totalWidth = 0f;
			for (int i = 0; i < GetSection().Columns.Count; i++)
			{
				totalWidth += GetSection().Columns[i].Width;
			}
			columnBounds.Width = totalWidth;
			contentWidth = totalWidth;
		}
		if (balanceColumns)
		{
			// The balanced height is computed once at the first column and then reused to cap each
			// later column.
			if (columnIndex == 0)
			{
				lastColumnHeight = CalculateBalancedHeight();
			}
			isSectionBreak = false;
			if (columnBounds.Height > lastColumnHeight)
			{
				columnBounds.Height = lastColumnHeight;
			}
		}
		lastLocation = columnBounds.Location;
		columnNumber = columnIndex;
		columnIndex++;
		return !columnBounds.Equals(RectangleF.Empty);
	}

	/// <summary>
	/// In a continuous section where the remaining space is shorter than the first line, the page
	/// is finished and the bounds are recomputed on a new one.
	/// </summary>
	private RectangleF GetFittedColumnBounds(bool continueLayout)
	{
		RectangleF result = GetColumnBounds(continueLayout);
		float num = GetFirstLineHeight();
		if (result.Height < num && GetSection().BreakCode == SectionBreakType.NoBreak)
		{
			LayoutCurrentPage();
			RenderHeadersFooters();
			ResetColumnState();
			result = GetColumnBounds(continueLayout);
		}
		return result;
	}

	private RectangleF GetColumnBounds(bool continueLayout)
	{
		RectangleF result = RectangleF.Empty;
		// Non-continuous sections and pending column breaks take fresh bounds and reset `baseY`
		// and `availableHeight`. Continuous sections place the column below the content already
		// laid out.
		if (GetSection().BreakCode != SectionBreakType.NoBreak || columnBreakPending)
		{
			result = GetLayoutContext().vkg(columnIndex, ref columnOffset);
			baseY = result.Y;
			hasPendingBreak = false;
			columnBreakPending = false;
			availableHeight = result.Height;
		}
		else
		{
			if (hasPendingBreak)
			{
				result = GetLayoutContext().vkg(columnIndex, ref columnOffset);
				baseY = result.Y;
				if ((GetSection() as Section).ReLayout && (GetSection() as Section).Height > 0f)
				{
					result.Height = (GetSection() as Section).Height;
				}
				else
				{
					availableHeight = result.Height;
				}
			}
			else
			{
				result = GetLayoutContext().vkg(columnIndex, ref columnOffset, balanceColumns, continueLayout);
			}
			// With `baseY` 72, `accumulatedHeight` 200 and `availableHeight` 600, the column
			// starts at Y 272 with height 400.
			result.Y = baseY + accumulatedHeight;
			if ((GetSection() as Section).ReLayout && (GetSection() as Section).Height > 0f)
			{
				result.Height -= accumulatedHeight;
			}
			else
			{
				result.Height = availableHeight - accumulatedHeight;
			}
		}
		// For right-to-left text direction, width and height are swapped.
		if (currentSection is Section && (currentSection as Section).TextDirection == TextDirection.RightToLeft)
		{
			result = new RectangleF(result.X, result.Y, result.Height, result.Width);
		}
		return result;
	}

	/// <summary>
	/// Setting `hasPendingBreak` makes the next continuous GetColumnBounds call take fresh bounds
	/// instead of stacking below old content.
	/// </summary>
	private void ResetColumnState()
	{
		columnHeights.Clear();
		balancedHeights.Clear();
		columnFlags.Clear();
		columnHeights2.Clear();
		accumulatedHeight2 = 0f;
		accumulatedHeight = 0f;
		lastColumnHeight = 0f;
		hasPendingBreak = true;
		hasPendingColumns = false;
		balanceColumns = false;
		isFirstPass = false;
	}

	/// <summary>
	/// Result is rounded up with Math.Ceiling after any floating heights are added.
	/// </summary>
	private float CalculateBalancedHeight()
	{
		ColumnBalancer.huc = columnRects;
		ColumnBalancer.hud = wrappingStyles;
		columnRects.Clear();
		wrappingStyles.Clear();
		int count = GetSection().Columns.Count;
		float num = 0f;
		if (GetSection().PageSetup.EqualColumnWidth || HasEqualColumnWidths())
		{
			// Heights are summed until they reach this column's share of `accumulatedHeight2`. For
			// example, 300 over 3 remaining columns gives a target of 100, so heights 40, 40, 40
			// stop at 120.
			foreach (float item in balancedHeights)
			{
				num += item;
				if (num >= accumulatedHeight2 / (count - columnIndex))
				{
					break;
				}
			}
		}
		else
		{
			num = EstimateBalancedHeight();
		}
		if (floatingHeights != null)
		{
			foreach (float item in floatingHeights)
			{
				num += item;
			}
			floatingHeights.Clear();
		}
		return (float)Math.Ceiling(num);
	}

	/// <summary>
	/// The branch depends on whether the width spread is smaller than the narrowest column.
	/// </summary>
	private float EstimateBalancedHeight()
	{
		float result = 0f;
		int minIndex = GetMinColumnWidthIndex();
		int maxIndex = GetMaxColumnWidthIndex();
		float firstLineHeight = GetFirstLineHeight();
		int count = GetSection().Columns.Count;
		float minWidth = GetSection().Columns[minIndex].Width;
		float maxWidth = GetSection().Columns[maxIndex].Width;
		float widthDifference = maxWidth - minWidth;
		if (widthDifference < minWidth)
		{
			// With `contentWidth` 300, height 600 and widths 100 and 150, the limit is 300*600/100
			// - 600 = 1200, the deviation is 3*50 = 150, and the result is 1050.
			float limit = contentWidth * accumulatedHeight2 / minWidth - accumulatedHeight2;
			float deviation = 0f;
			for (int i = 0; i < GetSection().Columns.Count; i++)
			{
				deviation += (2 * GetSection().Columns.Count - 1) * Math.Abs(GetSection().Columns[i].Width - minWidth);
			}
			result = limit - (GetSection().Columns.Count - 1) * deviation;
		}
		else
		{
			if (maxIndex >= minIndex)
			{
				result = widthDifference * accumulatedHeight2 / contentWidth + widthDifference * minWidth / (count * maxWidth);
				result -= firstLineHeight;
			}
			else
			{
				result = widthDifference * accumulatedHeight2 / contentWidth + count * maxWidth / (widthDifference * minWidth);
			}
			// The fractional digits of the width ratio come from its string form. A ratio of 1.5
			// gives "5", so with height 600 and 2 columns the fraction is 5*600/(2*10) = 150.
			// Without a '.' the fraction stays 0.
			string[] array = (maxWidth / minWidth).ToString().Split('.');
			float fraction = 0f;
			if (array.Length > 1)
			{
				fraction = (float)(Convert.ToDouble(array[1]) * accumulatedHeight2) / (count * (float)Math.Pow(10.0, array[1].Length));
			}
			result -= fraction;
		}
		return result;
	}

	/// <summary>
	/// Measures a line in the first body item's font. For a table, the first row's height takes the
	/// place of the measured height when it is exact and smaller, or at-least and larger. Negative
	/// row heights count by their absolute value. Other items give 0.
	/// </summary>
	private float GetFirstLineHeight()
	{
		float num = 0f;
		if (GetSection().Body.Items.FirstItem is Paragraph)
		{
			Paragraph paragraph = GetSection().Body.Items.FirstItem as Paragraph;
			num = renderer.MeasureText(Spire.CompoundFile.Doc.ClipboardData.b("", 10), paragraph.BreakCharacterFormat.Font, null).Height;
		}
		else if (GetSection().Body.Items.FirstItem is Table)
		{
			Table table = GetSection().Body.Items.FirstItem as Table;
			SizeF size = renderer.MeasureText(Spire.CompoundFile.Doc.ClipboardData.b("", 10), table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font, null);
			num = size.Height;
			float rowHeight;
			if (table.Rows[0].Height >= 0f)
			{
				rowHeight = table.Rows[0].Height;
			}
			else
			{
				rowHeight = -1f * table.Rows[0].Height;
			}
			if (table.Rows[0].HeightType == TableRowHeightType.Exactly && rowHeight < num)
			{
				num = rowHeight;
			}
			else if (table.Rows[0].HeightType == TableRowHeightType.AtLeast && rowHeight > num)
			{
				num = rowHeight;
			}
		}
		return num;
	}

	private bool HasEqualColumnWidths()
	{
		// Indexes the first column, so the section must have at least one column. The method
		// returns true only if every width equals that first width.
		float num = GetSection().Columns[0].Width;
		bool result = true;
		IEnumerator enumerator = GetSection().Columns.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Column column = (Column)enumerator.Current;
				if (num != column.Width)
				{
					result = false;
					break;
				}
				num = column.Width;
			}
		}
		finally
		{
			(enumerator as IDisposable)?.Dispose();
		}
		return result;
	}
	#endregion
	#endregion
}
