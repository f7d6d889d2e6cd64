/*
 * Lays out a cell's rich text as rows of styled runs and turns each run into a positioned text
 * segment on a drawing layer. The constructor splits items at newline characters, then keeps
 * building TextRow objects from the front of the item list until it is empty. It then records the
 * widest row and the summed height, and AlignRows places each row. ResolveAlignment must run
 * before ApplyRotation, which swaps the available sizes and the two scale factors for rotated
 * text. DrawRows later reads the rows, scales and alignment flags. The static helpers rewrite an
 * item list in place by tokenizing it or splitting it into characters or pattern matches.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class RichTextLayout2
{
	internal float AvailableWidth;

	internal float AvailableHeight;

	/// <summary>
	/// Starts as the widest row's width; AlignRows may replace it in distributed mode and then adds
	/// the zoom level.
	/// </summary>
	internal float ContentWidth;

	internal float TotalHeight;

	internal Alignment2 HorizontalAlign;

	/// <summary>
	/// Chooses the per-row placement in AlignRows and the drawing branch in DrawRows.
	/// </summary>
	internal Alignment2 VerticalAlign;

	internal ArrayList rows;

	/// <summary>
	/// Caller's factors, copied; index 1 scales font sizes and vertical offsets, index 0 scales
	/// widths in distributed mode, and the two are swapped for rotated text.
	/// </summary>
	private double[] scales;

	internal bool IsRightAligned;

	internal bool UseScaledOffset;

	private static Regex tokenPattern;

	private static Regex splitPattern;

	/// <summary>
	/// For every non-empty run, builds a font from its style, picks an x position by mode (mirrored
	/// right-aligned, distributed, scaled offset, or a running cursor), and adds the segment unless
	/// the run is hidden.
	/// </summary>
	internal void DrawRows(BarLayer layer)
	{
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			TextRow row = (TextRow)rows[rowIndex];
			// Counts non-empty runs, hidden ones included, and multiplies the row's RunSpacing.
			int runIndex = 0;
			float cursorX = row.OffsetX;
			IEnumerator enumerator = row.Runs.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					StyledRun run = (StyledRun)enumerator.Current;
					if (run == null)
					{
						continue;
					}
					// Alpha is forced to 255, so run colors are always opaque.
					Color color = Color.FromArgb(255, run.Item.Font.GetColor());
					FontStyle fontStyle = (run.Item.Font.IsBold() ? FontStyle.Bold : FontStyle.Regular)
						| (run.Item.Font.IsItalic() ? FontStyle.Italic : FontStyle.Regular)
						| (run.Item.Font.HasNoScript() ? FontStyle.Strikeout : FontStyle.Regular)
						| (((int)run.Item.Font.GetFamilyType() != 0) ? FontStyle.Underline : FontStyle.Regular);
					// Carriage returns become spaces on the stored item itself, not just for
					// drawing.
					run.Item.Text = run.Item.Text.Replace('\r', ' ');
					float x = 0f;
					string text = run.Item.Text;
					if (text.Length == 0)
					{
						continue;
					}
					TextSegment segment;
					if (IsRightAligned)
					{
						// Size is floored at 0.1; raised or lowered runs shrink to 60%, so size 11
						// at scale 1 becomes 6.6.
						float size = Math.Max(0.1f, run.Item.Font.GetWholeSize() * (float)scales[1]);
						if (run.Item.Font.HasNegativeOffset() || run.Item.Font.HasPositiveOffset())
						{
							size *= 0.6f;
						}
						CachedFont cachedFont = CachedFont.GetOrCreate(run.Item.Font.GetFontName(), size, fontStyle);
						// Measured from the right edge: ContentWidth 100, run offset 10, width 20,
						// scale 1, spacing 0 gives 100 - 30 - 2 = 68.
						x = ContentWidth - (run.OffsetX + run.Width) * (float)scales[1] - runIndex * row.RunSpacing - 2f;
						segment = new TextSegment(cachedFont.ToSnapshot(), color, new PointF(x, row.BaselineY - row.Descent * (float)scales[1]), text, run.Item.Font.HasPositiveOffset(), run.Item.Font.HasNegativeOffset());
					}
					else
					{
						x = row.OffsetX + run.OffsetX;
						if (VerticalAlign == Alignment2.Distributed || VerticalAlign == Alignment2.Far)
						{
							float size = Math.Max(0.1f, run.Item.Font.GetWholeSize() * (float)scales[1]);
							if (run.Item.Font.HasNegativeOffset() || run.Item.Font.HasPositiveOffset())
							{
								size *= 0.6f;
							}
							CachedFont cachedFont = CachedFont.GetOrCreate(run.Item.Font.GetFontName(), size, fontStyle);
							// Spreads the width gained between the two scales over text.Length + 1
							// gaps: width 30, scales 1.2 and 1.0, five characters give 30 * 0.2 /
							// 6 = 1.
							float spacing = run.Width * (float)(scales[0] - scales[1]) / (text.Length + 1);
							segment = new TextSegment(cachedFont.ToSnapshot(), color, new PointF(x * (float)scales[0] + runIndex * row.RunSpacing, row.BaselineY - row.Descent * (float)scales[1]), text, run.Item.Font.HasPositiveOffset(), run.Item.Font.HasNegativeOffset());
							segment.SetCharacterSpacing(spacing);
						}
						else if (UseScaledOffset)
						{
							float size = Math.Max(0.1f, run.Item.Font.GetWholeSize() * (float)scales[1]);
							if (run.Item.Font.HasNegativeOffset() || run.Item.Font.HasPositiveOffset())
							{
								size *= 0.6f;
							}
							CachedFont cachedFont = CachedFont.GetOrCreate(run.Item.Font.GetFontName(), size, fontStyle);
							segment = new TextSegment(cachedFont.ToSnapshot(), color, new PointF(x * (float)scales[1], row.BaselineY - row.Descent * (float)scales[1]), text, run.Item.Font.HasPositiveOffset(), run.Item.Font.HasNegativeOffset());
						}
						else
						{
							float size = Math.Max(0.1f, run.Item.Font.GetWholeSize() * (float)scales[1]);
							if (run.Item.Font.HasNegativeOffset() || run.Item.Font.HasPositiveOffset())
							{
								size *= 0.6f;
							}
							CachedFont cachedFont = CachedFont.GetOrCreate(run.Item.Font.GetFontName(), size, fontStyle);
							// Runs are laid end to end from row.OffsetX, ignoring each run's own
							// offset.
							segment = new TextSegment(cachedFont.ToSnapshot(), color, new PointF(cursorX, row.BaselineY - row.Descent * (float)scales[1]), text, run.Item.Font.HasPositiveOffset(), run.Item.Font.HasNegativeOffset());
							cursorX += run.Width * (float)scales[1];
							// Only a single-run row gets the stretched character spacing here.
							if (row.Runs.Count == 1)
							{
								segment.SetCharacterSpacing((float)(run.Width * (scales[0] - scales[1]) / (run.Item.Text.Length + 1)));
							}
						}
					}
					segment.UnderlineStyle = (int)run.Item.Font.GetFamilyType();
					// Hidden runs still advance runIndex, so they keep their share of spacing.
					if (run.Item.Flags != TokenFlags.Hidden)
					{
						((IElementContainer)layer).AddElement(segment);
					}
					runIndex++;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the list with one item per tokenPattern match. A group-1 match sets joined, which
	/// then stays set for all later items, marking the token NoBreak and possibly the preceding
	/// token; group-2 tokens are NoBreak when joined or forceJoin holds.
	/// </summary>
	internal static void MergeLineBreaks(ArrayList items, bool forceJoin)
	{
		ArrayList arrayList = new ArrayList();
		bool joined = false;
		for (int i = 0; i < items.Count; i++)
		{
			CellItem item = (CellItem)items[i];
			ExcelFont font = item.Font;
			int length = item.Text.Length;
			int position = 0;
			while (position < length)
			{
				Match match = tokenPattern.Match(item.Text.Substring(position));
				position += match.Length;
				CellItem piece = new CellItem();
				if (match.Groups[1].Success)
				{
					if (!joined && arrayList.Count > 0)
					{
						CellItem previous = (CellItem)arrayList[arrayList.Count - 1];
						if (previous.Text.StartsWith(""))
						{
							previous.Flags |= TokenFlags.NoBreak;
						}
					}
					joined = true;
					piece.Flags |= TokenFlags.NoBreak;
				}
				if (match.Groups[2].Success && (forceJoin || joined))
				{
					piece.Flags |= TokenFlags.NoBreak;
				}
				piece.Text = match.Value;
				piece.Font = font;
				// Pieces carry the font but start with default flags, unlike the other splitters.
				arrayList.Add(piece);
			}
		}
		items.Clear();
		items.AddRange(arrayList);
	}

	/// <summary>
	/// Produces one item per character with the source's font and flags; empty texts leave nothing
	/// behind.
	/// </summary>
	internal static void SplitCharacters(ArrayList items)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < items.Count; i++)
		{
			CellItem source = (CellItem)items[i];
			string text = source.Text;
			int length = text.Length;
			int num = 0;
			for (; num < length; num++)
			{
				char value = text[num];
				CellItem cellItem = new CellItem();
				cellItem.Text = value.ToString();
				cellItem.Font = source.Font;
				cellItem.Flags = source.Flags;
				arrayList.Add(cellItem);
			}
		}
		items.Clear();
		items.AddRange(arrayList);
	}

	/// <summary>
	/// Each search starts where the last match ended; text after the last successful match is not
	/// carried over.
	/// </summary>
	internal static void SplitByPattern(ArrayList items)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < items.Count; i++)
		{
			CellItem source = (CellItem)items[i];
			ExcelFont font = source.Font;
			int length = source.Text.Length;
			int num = 0;
			while (num < length)
			{
				Match match = splitPattern.Match(source.Text, num);
				if (!match.Success)
				{
					break;
				}
				CellItem cellItem = new CellItem();
				cellItem.Text = match.Value;
				cellItem.Font = font;
				cellItem.Flags = source.Flags;
				arrayList.Add(cellItem);
				num += match.Length;
			}
		}
		items.Clear();
		items.AddRange(arrayList);
	}

	internal RichTextLayout2(ArrayList items, SheetView view, float width, float height, double[] scaleFactors, bool rightAligned)
	{
		rows = new ArrayList();
		AvailableWidth = width;
		AvailableHeight = height;
		// Cloned so the swap in ApplyRotation does not change the caller's array.
		scales = (double[])scaleFactors.Clone();
		ResolveAlignment(view);
		ApplyRotation(view);
		IsRightAligned = rightAligned;
		// Splitting inserts head and a line-break marker before the item, so the next iterations
		// visit the marker and then the remainder; "a\nb\nc" becomes "a", break, "b", break, "c".
		for (int i = 0; i < items.Count; i++)
		{
			CellItem item = (CellItem)items[i];
			// Null or empty items are left in the list unsplit.
			if (item == null || item.Text == null || item.Text.Length == 0)
			{
				continue;
			}
			item.Text = item.Text.Replace('\r', ' ');
			int num = item.Text.IndexOf('\n');
			if (num < 0)
			{
				continue;
			}
			CellItem head = new CellItem();
			head.Font = item.Font;
			head.Text = item.Text.Substring(0, num);
			item.Text = item.Text.Substring(num + 1);
			CellItem lineBreak = new CellItem();
			lineBreak.Font = item.Font;
			lineBreak.Text = "";
			lineBreak.Flags = TokenFlags.LineBreak;
			items.Insert(i, lineBreak);
			items.Insert(i, head);
		}
		while (items.Count > 0)
		{
			// Ends only because each TextRow takes items from the list; only the first row is
			// flagged, and width is reduced by the zoom level.
			rows.Add(new TextRow(items, rows.Count == 0, AvailableWidth - view.ZoomLevel(), VerticalAlign, view, scales));
		}
		IEnumerator enumerator = rows.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				TextRow row = (TextRow)enumerator.Current;
				if (ContentWidth < row.Width)
				{
					ContentWidth = row.Width;
				}
				TotalHeight += row.Height;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Needs the final ContentWidth from the loop above.
		AlignRows(view);
	}

	/// <summary>
	/// For rotated text, sets HorizontalAlign from the cell's vertical alignment (Near to General
	/// and Far to End when positive, reversed when negative) and swaps the available sizes and
	/// scale factors; otherwise copies the horizontal alignment.
	/// </summary>
	private void ApplyRotation(SheetView view)
	{
		if (view.CellRange().Rotation() > 0)
		{
			switch (view.CellRange().VerticalAlignment())
			{
			case Alignment2.Near:
				HorizontalAlign = Alignment2.General;
				break;
			case Alignment2.Far:
				HorizontalAlign = Alignment2.End;
				break;
			default:
				HorizontalAlign = view.CellRange().VerticalAlignment();
				break;
			}
			float width = AvailableHeight;
			AvailableHeight = AvailableWidth;
			AvailableWidth = width;
			double scale = scales[0];
			scales[0] = scales[1];
			scales[1] = scale;
		}
		else if (view.CellRange().Rotation() < 0)
		{
			switch (view.CellRange().VerticalAlignment())
			{
			case Alignment2.Near:
				HorizontalAlign = Alignment2.End;
				break;
			case Alignment2.Far:
				HorizontalAlign = Alignment2.General;
				break;
			default:
				HorizontalAlign = view.CellRange().VerticalAlignment();
				break;
			}
			float width = AvailableHeight;
			AvailableHeight = AvailableWidth;
			AvailableWidth = width;
			double scale = scales[0];
			scales[0] = scales[1];
			scales[1] = scale;
		}
		else
		{
			HorizontalAlign = view.CellRange().HorizontalAlignment();
		}
	}

	/// <summary>
	/// Starts from view.Kind(); rotated text instead derives it from the horizontal alignment,
	/// General and End mapping to Near and Far for positive rotation and the other way for
	/// negative. Unrotated Justify becomes Distributed and Fill becomes Near.
	/// </summary>
	private void ResolveAlignment(SheetView view)
	{
		VerticalAlign = view.Kind();
		if (view.CellRange().Rotation() > 0)
		{
			Alignment2 horizontal = view.CellRange().HorizontalAlignment();
			if (horizontal == Alignment2.General)
			{
				VerticalAlign = Alignment2.Near;
			}
			else if (horizontal != Alignment2.End)
			{
				VerticalAlign = view.CellRange().HorizontalAlignment();
			}
			else
			{
				VerticalAlign = Alignment2.Far;
			}
		}
		else if (view.CellRange().Rotation() < 0)
		{
			Alignment2 horizontal = view.CellRange().HorizontalAlignment();
			if (horizontal == Alignment2.General)
			{
				VerticalAlign = Alignment2.Far;
			}
			else if (horizontal != Alignment2.End)
			{
				VerticalAlign = view.CellRange().HorizontalAlignment();
			}
			else
			{
				VerticalAlign = Alignment2.Near;
			}
		}
		else
		{
			switch (VerticalAlign)
			{
			case Alignment2.Justify:
			case Alignment2.Distributed:
				VerticalAlign = Alignment2.Distributed;
				break;
			case Alignment2.Fill:
				VerticalAlign = Alignment2.Near;
				break;
			}
		}
	}

	/// <summary>
	/// Walks rows bottom-up so each BaselineY moves up by the heights of the rows after it; with
	/// heights 10 then 12, the last row stays put and the first moves up 12.
	/// </summary>
	private void AlignRows(SheetView view)
	{
		float offset = 0f;
		for (int index = rows.Count - 1; index >= 0; index--)
		{
			TextRow row = (TextRow)rows[index];
			row.BaselineY -= offset;
			offset += row.Height;
			switch (VerticalAlign)
			{
			case Alignment2.Center:
			case Alignment2.CenterAcrossSelection:
				row.OffsetX = (ContentWidth - row.Width) / 2f;
				break;
			case Alignment2.Distributed:
				row.OffsetX = 1f;
				// Converts the width from 96 to 72 units times scales[0]: 96 at scale 1 gives 72.
				ContentWidth = AvailableWidth / 96f * 72f * (float)scales[0];
				if (row.Runs.Count >= 2)
				{
					row.RunSpacing = (ContentWidth - 2f - row.Width) / (row.Runs.Count - 1);
				}
				// The last row keeps zero extra spacing unless the computed spacing is negative.
				if (row.RunSpacing >= 0f && index == rows.Count - 1)
				{
					row.RunSpacing = 0f;
				}
				break;
			case Alignment2.Near:
				row.OffsetX = 1f + view.ZoomLevel();
				break;
			case Alignment2.Far:
				row.OffsetX = ContentWidth - row.Width - 1f - view.ZoomLevel();
				break;
			}
		}
		ContentWidth += view.ZoomLevel();
	}

	/// <summary>
	/// Both patterns are built once and shared by every call of the static helpers.
	/// </summary>
	static RichTextLayout2()
	{
		tokenPattern = new Regex("");
		splitPattern = new Regex("");
	}
}
