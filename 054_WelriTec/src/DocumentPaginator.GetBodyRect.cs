// Written from its callers: the column-area members DocumentPaginator.LayoutDocumentPages (Arrange/GetPageRect) calls and no built piece
// declares, after the twin piece DocumentLayouter.6 (GetColumnBounds, ResetLayoutState, GetBalancedColumnHeight,
// CalculateColumnBalance, GetFirstItemHeight, AreColumnWidthsEqual, ShouldStartNewSection) on the paginator's fields.
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocumentPaginator
{
	/// <summary>
	/// The area of the current column on the page; past the first column of a continuous section it starts below the content
	/// laid out above the break (contentWidth) and keeps the balanced height of the section's layout data.
	/// </summary>
	private RectangleF GetBodyRect(bool toDraw)
	{
		RectangleF bounds = RectangleF.Empty;
		LayoutInfo info = (GetSection() as IHasIdentity).Identity();

		if (GetSection().BreakCode != SectionBreakType.NoBreak || isFirstSectionPage)
		{
			bounds = GetActiveItem().GetColumnBounds(columnIndex, ref ColumnOffset);

			if (info.__n5f9c4ab08cac7457e9111a30() && info.__n35135aaa6cc23891b40cb3f3() > 0f)
			{
				if (isAutoFit || columnIndex <= 0 || columnIndex >= GetSection().Columns.Count - 1)
				{
					bounds.Height -= contentWidth;
				}
				else
				{
					bounds.Height = info.__n35135aaa6cc23891b40cb3f3();
				}
			}

			BottomMargin = bounds.Y;
			isAutoFit = false;
			isFirstSectionPage = false;
			columnWidth = bounds.Height;
		}
		else
		{
			if (isAutoFit)
			{
				bounds = GetActiveItem().GetColumnBounds(columnIndex, ref ColumnOffset);
				BottomMargin = bounds.Y;

				if (info.__n5f9c4ab08cac7457e9111a30() && info.__n35135aaa6cc23891b40cb3f3() > 0f)
				{
					bounds.Height = info.__n35135aaa6cc23891b40cb3f3();
				}
				else
				{
					columnWidth = bounds.Height;
				}
			}
			else
			{
				bounds = GetActiveItem().GetColumnBounds(columnIndex, ref ColumnOffset, isCompleted, toDraw);
			}

			bounds.Y = BottomMargin + contentWidth;

			if (info.__n5f9c4ab08cac7457e9111a30() && info.__n35135aaa6cc23891b40cb3f3() > 0f)
			{
				if (isAutoFit || columnIndex <= 0 || columnIndex >= GetSection().Columns.Count - 1)
				{
					bounds.Height -= contentWidth;
				}
				else
				{
					bounds.Height = info.__n35135aaa6cc23891b40cb3f3();
				}
			}
			else
			{
				bounds.Height = columnWidth - contentWidth;
			}
		}

		if (currentSection is WelriTec.Section && (currentSection as WelriTec.Section).TextDirection == TextDirection.RightToLeft)
		{
			bounds = new RectangleF(bounds.X, bounds.Y, bounds.Height, bounds.Width);
		}

		return bounds;
	}

	/// <summary>
	/// Clears the column-balance state when a new page starts.
	/// </summary>
	private void ResetPageState()
	{
		FloatPositions.Clear();
		elementHeights.Clear();
		FloatFlags.Clear();
		FloatSpacings.Clear();
		accumulatedHeight = 0f;
		contentWidth = 0f;
		PendingSpacing = 0f;
		isAutoFit = true;
		ContinuesFromPrevious = false;
		isCompleted = false;
		PageNumberRestarted = false;
	}

	/// <summary>
	/// The height of the balanced columns before a continuous section break: the page-wrap lists saved by UpdateSplitState
	/// go back to the floating layout, and the heights laid out are spread over the columns left.
	/// </summary>
	private float ComputePendingSpacing()
	{
		ColumnBalancer.floatingBounds = pageBounds;
		ColumnBalancer.floatingWrapStyles = wrappingStyles;
		pageBounds.Clear();
		wrappingStyles.Clear();

		int count = GetSection().Columns.Count;
		float height = 0f;

		if (GetSection().PageSetup.EqualColumnWidth || ShouldKeepColumnWidth())
		{
			foreach (float elementHeight in elementHeights)
			{
				height += elementHeight;

				if (height >= accumulatedHeight / (count - columnIndex))
					break;
			}
		}
		else
		{
			height = ComputeColumnBalance();
		}

		if (floatOffsets != null)
		{
			foreach (float offset in floatOffsets)
			{
				height += offset;
			}

			floatOffsets.Clear();
		}

		return (float)System.Math.Ceiling(height);
	}

	/// <summary>
	/// The balanced height when the columns have different widths, from the narrowest and the widest column.
	/// </summary>
	private float ComputeColumnBalance()
	{
		float result;
		int narrow = FindNarrowColumn();
		int widest = FindWidestColumn();
		float minimumHeight = GetMinimumHeight();
		float difference = GetSection().Columns[widest].Width - GetSection().Columns[narrow].Width;

		if (difference < GetSection().Columns[narrow].Width)
		{
			float baseHeight = lastColumnWidth * accumulatedHeight / GetSection().Columns[narrow].Width - accumulatedHeight;
			float spread = 0f;

			for (int i = 0; i < GetSection().Columns.Count; i++)
			{
				spread += (2 * GetSection().Columns.Count - 1) *
					System.Math.Abs(GetSection().Columns[i].Width - GetSection().Columns[narrow].Width);
			}

			return baseHeight - (GetSection().Columns.Count - 1) * spread;
		}

		if (widest >= narrow)
		{
			result = difference * accumulatedHeight / lastColumnWidth + difference * GetSection().Columns[narrow].Width /
				(GetSection().Columns.Count * GetSection().Columns[widest].Width);
			result -= minimumHeight;
		}
		else
		{
			result = difference * accumulatedHeight / lastColumnWidth + GetSection().Columns.Count * GetSection().Columns[widest].Width /
				(difference * GetSection().Columns[narrow].Width);
		}

		float ratio = GetSection().Columns[widest].Width / GetSection().Columns[narrow].Width;
		string[] parts = ratio.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
		float offset = 0f;

		if (parts.Length > 1)
			offset = (float)(System.Convert.ToDouble(parts[1]) * accumulatedHeight) / (GetSection().Columns.Count * (float)System.Math.Pow(10, parts[1].Length));

		return result - offset;
	}

	/// <summary>
	/// The height of one line of the section's first paragraph (or of the first row of its first table).
	/// </summary>
	private float GetMinimumHeight()
	{
		int keyIndex = 8;
		float height = 0f;
		SizeF size;

		if (GetSection().Body.Items.FirstItem is Paragraph)
		{
			Paragraph paragraph = GetSection().Body.Items.FirstItem as Paragraph;

			if (PendingPage.GetUsePsConversion())
				size = PendingPage.MeasureText(WelriTec.BookmarkStart.b("ɔ", keyIndex), PendingPage.ResolveDefaultFont(paragraph.BreakCharacterFormat), null);
			else
				size = PendingPage.MeasureTextWithFont(WelriTec.BookmarkStart.b("ɔ", keyIndex), paragraph.BreakCharacterFormat.Font, null);

			height = size.Height;
		}
		else if (GetSection().Body.Items.FirstItem is WelriTec.Table)
		{
			WelriTec.Table table = GetSection().Body.Items.FirstItem as WelriTec.Table;
			WelriTec.TableCell firstCell = table.Rows[0].Cells[0];
			Paragraph firstParagraph = firstCell.Paragraphs.Count > 0 ? firstCell.Paragraphs[0] : null;

			if (firstParagraph != null)
			{
				if (PendingPage.GetUsePsConversion())
					size = PendingPage.MeasureText(WelriTec.BookmarkStart.b("ɔ", keyIndex), PendingPage.ResolveDefaultFont(firstParagraph.BreakCharacterFormat), null);
				else
					size = PendingPage.MeasureTextWithFont(WelriTec.BookmarkStart.b("ɔ", keyIndex), firstParagraph.BreakCharacterFormat.Font, null);

				height = size.Height;
			}

			float rowHeight = table.Rows[0].Height >= 0f ? table.Rows[0].Height : -1f * table.Rows[0].Height;

			if (table.Rows[0].HeightType == TableRowHeightType.Exactly && rowHeight < height)
				return rowHeight;

			if (table.Rows[0].HeightType == TableRowHeightType.AtLeast && rowHeight > height)
				return rowHeight;
		}

		return height;
	}

	/// <summary>
	/// Whether all the section's columns have the same width.
	/// </summary>
	private bool ShouldKeepColumnWidth()
	{
		float width = GetSection().Columns[0].Width;

		foreach (Column column in GetSection().Columns)
		{
			if (width != column.Width)
			{
				return false;
			}

			width = column.Width;
		}

		return true;
	}

	/// <summary>
	/// Whether the section goes on in columns balanced before a continuous break: never (the return is false as in the twin),
	/// but before such a break the page-wrap lists of the floating layout are kept for ComputePendingSpacing.
	/// </summary>
	private bool UpdateSplitState(bool split)
	{
		int index = GetSection().Document.Sections.IndexOf(GetSection());

		if (GetSection().Document.Sections.Count - 1 <= index)
		{
			split = false;
			isCompleted = false;
			return split;
		}

		ISection next = GetSection().Document.Sections[index + 1];

		if (next.BreakCode != SectionBreakType.NoBreak || GetSection().Columns.Count <= 1)
		{
			split = false;
			isCompleted = false;
			return split;
		}

		split = false;

		if (pageBounds == null)
		{
			pageBounds = new System.Collections.Generic.List<RectangleF>();
		}

		pageBounds = ColumnBalancer.floatingBounds;

		if (wrappingStyles == null)
		{
			wrappingStyles = new System.Collections.Generic.List<TextWrappingStyle>();
		}

		wrappingStyles = ColumnBalancer.floatingWrapStyles;

		if (columnIndex == 0 && lastSectionIndex != index)
		{
			ContinuesFromPrevious = false;
			isCompleted = false;
			lastSectionIndex = index;
		}

		return split;
	}
}
