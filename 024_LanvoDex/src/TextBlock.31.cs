/*
 * Groups path items into one text block: main items sit in the base list, plus two optional side
 * lists, one primary and one secondary. CollectChunks tags the primary items as superscript and
 * the secondary items as subscript. Constructors and adders append items and then call
 * UpdateBounds, which rebuilds the cached rectangle. Style is computed lazily and reset to
 * Undefined on each change. Split turns all items into position-sorted TextChunk objects, rebuilds
 * spacing from gaps and character width, and interleaves them with object elements. Render, Text
 * and StartPoint check the has-flags first, because each side list stays null until its first add.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : PathNodeList
{
	/// <summary>
	/// Cached result of Style; Undefined marks it stale, so each constructor and each successful
	/// Add resets it and ComputeStyle runs on the next read.
	/// </summary>
	internal FontStyle fontStyle;

	/// <summary>
	/// Set by AddSecondaryElement; guards every read of secondaryItems, which is null until that
	/// first call.
	/// </summary>
	private bool hasSecondary;

	/// <summary>
	/// Created on first AddPrimaryElement; these items can raise the top of the bounds, while
	/// secondary ones can only lower the bottom.
	/// </summary>
	private PathNodeList primaryItems;

	private PathNodeList secondaryItems;

	private bool hasPrimary;

	/// <summary>
	/// Cached rectangle returned by Bounds, rebuilt by UpdateBounds and shifted in place by the
	/// StartPoint setter.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Fraction of the text length above which a style counts as dominant; 0.7, set in the static
	/// constructor.
	/// </summary>
	private static readonly float DominantStyleRatio;

	private static readonly IComparer chunkComparer;

	internal TextBlock(PathNodeList items)
	{
		// Bounds are recomputed after every item rather than once after the loop.
		for (int i = 0; i < items.Count; i++)
		{
			((ElementCollection)this).AddElement(items.ItemAt(i));
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(RunList runs)
	{
		foreach (PathRange range in runs)
		{
			((ElementCollection)this).AddElement(range.GetItem());
			range.GetBounds();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items)
		: base(items)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(PathPoint point)
		: base((PathItem)point)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal override void Render(RenderTarget target)
	{
		// Draws base items and the block outline first, then each side list with its own pen, so
		// side outlines are drawn over the block outline.
		base.Render(target);
		StyleWriter.DrawBounds(target, Bounds, StyleWriter.BlockPen);
		if (hasSecondary)
		{
			((PathItem)secondaryItems).Render(target);
			StyleWriter.DrawBounds(target, secondaryItems.Bounds, StyleWriter.SecondaryPen);
		}
		if (hasPrimary)
		{
			((PathItem)primaryItems).Render(target);
			StyleWriter.DrawBounds(target, primaryItems.Bounds, StyleWriter.PrimaryPen);
		}
	}

	internal override bool Add(PathItem item)
	{
		bool result = true;
		// Points and object elements go to base Add; blocks and lists are flattened element by
		// element; anything else returns false and leaves bounds and style unchanged.
		if (item is PathPoint || item is ObjectElement)
		{
			base.Add(item);
		}
		else
		{
			TextBlock block = item as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.Count; i++)
				{
					((ElementCollection)this).AddElement(((PathNodeList)block).ItemAt(i));
				}
				// Side items of a merged block keep their role, and each one triggers its own
				// bounds recomputation.
				if (block.hasSecondary)
				{
					for (int i = 0; i < block.secondaryItems.Count; i++)
					{
						AddSecondaryElement(block.secondaryItems.ItemAt(i));
					}
				}
				if (block.hasPrimary)
				{
					for (int i = 0; i < block.primaryItems.Count; i++)
					{
						AddPrimaryElement(block.primaryItems.ItemAt(i));
					}
				}
			}
			else
			{
				PathNodeList list = item as PathNodeList;
				if (list != null)
				{
					foreach (PathRange range in list)
					{
						((ElementCollection)this).AddElement(range.GetItem());
					}
				}
				else
				{
					ItemList items = (object)item as ItemList;
					if (items != null)
					{
						foreach (PathRange range in items)
						{
							((ElementCollection)this).AddElement(range.GetItem());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		if (result)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	internal void AddPrimaryElement(PathItem item)
	{
		hasPrimary = true;
		if (primaryItems == null)
		{
			primaryItems = new PathNodeList();
		}
		if (item is PathPoint)
		{
			((ElementCollection)primaryItems).AddElement(item);
		}
		else
		{
			// A nested block is flattened so that its main, secondary and primary items all land
			// in primaryItems; any item that is neither a point nor a block throws.
			if (!(item is TextBlock))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 14));
			}
			TextBlock block = (TextBlock)item;
			for (int i = 0; i < block.Count; i++)
			{
				((ElementCollection)primaryItems).AddElement(((PathNodeList)block).ItemAt(i));
			}
			if (block.hasSecondary)
			{
				for (int i = 0; i < block.secondaryItems.Count; i++)
				{
					((ElementCollection)primaryItems).AddElement(block.secondaryItems.ItemAt(i));
				}
			}
			if (block.hasPrimary)
			{
				for (int i = 0; i < block.primaryItems.Count; i++)
				{
					((ElementCollection)primaryItems).AddElement(block.primaryItems.ItemAt(i));
				}
			}
		}
		UpdateBounds();
	}

	internal void AddSecondaryElement(PathItem item)
	{
		hasSecondary = true;
		if (secondaryItems == null)
		{
			secondaryItems = new PathNodeList();
		}
		if (item is PathPoint)
		{
			((ElementCollection)secondaryItems).AddElement(item);
		}
		else
		{
			// Same flattening as the primary case, so a nested block's primary items end up in the
			// secondary list here.
			if (!(item is TextBlock))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 10));
			}
			TextBlock block = (TextBlock)item;
			for (int i = 0; i < block.Count; i++)
			{
				((ElementCollection)secondaryItems).AddElement(((PathNodeList)block).ItemAt(i));
			}
			if (block.hasSecondary)
			{
				for (int i = 0; i < block.secondaryItems.Count; i++)
				{
					((ElementCollection)secondaryItems).AddElement(block.secondaryItems.ItemAt(i));
				}
			}
			if (block.hasPrimary)
			{
				for (int i = 0; i < block.primaryItems.Count; i++)
				{
					((ElementCollection)secondaryItems).AddElement(block.primaryItems.ItemAt(i));
				}
			}
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.RecalculateBounds();
		// The cached rectangle starts from BoundsHelper's initial value and then only grows
		// outward to cover the side items.
		bounds = BoundsHelper.GetInitialBounds();
		if (hasPrimary)
		{
			for (int i = 0; i < primaryItems.Count; i++)
			{
				RectangleF itemBounds = primaryItems.ItemAt(i).Bounds;
				// Primary items can move the top up and widen left or right, but never move the
				// bottom. Example: top 10 and height 20 with an item at top 4 gives Y 4 and height
				// 26, and the bottom stays at 30.
				if (bounds.Top > itemBounds.Top)
				{
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
		if (hasSecondary)
		{
			for (int i = 0; i < secondaryItems.Count; i++)
			{
				RectangleF itemBounds = secondaryItems.ItemAt(i).Bounds;
				// Secondary items can move the bottom down and widen, but never move the top.
				if (bounds.Bottom < itemBounds.Bottom)
				{
					bounds.Height += itemBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
	}

	private void ComputeStyle()
	{
		// Index 0 is regular, 1 bold and 2 italic, each weighted by text length; an item carrying
		// several flags counts toward each of them.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count; i++)
		{
			PathItem item = base.ItemAt(i);
			if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += item.Text.Length;
			}
			if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += item.Text.Length;
			}
			if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += item.Text.Length;
			}
			totalLength += item.Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= totalLength;
		}
		bool dominant = false;
		// Example: 100 characters with 75 bold and 30 italic gives shares of 0.75 and 0.3, so only
		// Bold passes 0.7. Several styles can pass at once and are then OR-ed together; if none
		// passes, the style becomes Mixed.
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > DominantStyleRatio)
			{
				switch (i)
				{
				case 0:
					fontStyle |= FontStyle.Regular;
					dominant = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					dominant = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					dominant = true;
					break;
				}
			}
		}
		if (!dominant)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal ArrayList Split(bool preserveFormatting, RecognitionMode mode, float lineStart, float charWidth)
	{
		ArrayList result = new ArrayList();
		// An empty block yields an empty list.
		if (IsEmpty())
		{
			return result;
		}
		ArrayList chunks = CollectChunks(preserveFormatting);
		// text collects the pending text of merged chunks, and padding counts the spacing
		// characters inserted into it.
		StringBuilder text = new StringBuilder(Count);
		TextChunk current = null;
		TextChunk previous = null;
		int padding = 0;
		float carry = 0f;
		for (int index = 0; index < chunks.Count; index++)
		{
			TextChunk chunk = chunks[index] as TextChunk;
			if (chunk == null)
			{
				// An object element closes the pending chunk: the chunk is flushed with its
				// accumulated text and then the element is added after it.
				ObjectElement element = chunks[index] as ObjectElement;
				if (element != null)
				{
					if (current != null)
					{
						text.Append(current.GetText());
						if (mode == RecognitionMode.Flow)
						{
							StringBuilder spaces = new StringBuilder();
							float gap = element.Bounds.Right - current.GetBounds().Right;
							// The gap is measured in space widths. More than 0.6 of a space gives
							// at least one space, and the fraction rounds up only above 0.6.
							// Example: a gap of 13.5 with a space width of 5 gives 2.7, so 3
							// spaces; a gap of 12 gives 2.4, so 2 spaces; a gap of 2 gives 0.4, so
							// none.
							double ratio = gap / current.GetSpaceWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetPadding(current.GetPadding() + padding);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(chunk.GetBaseline());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(element);
					text.Length = 0;
					padding = 0;
				}
			}
			else
			{
				if (index == 0)
				{
					// Only the first chunk gets leading spacing measured from lineStart. carry is
					// passed by ref so that fractional spacing carries over into later calls.
					string leading = chunk.SpacingBefore(lineStart, charWidth, ref carry);
					if (leading.Length > 0)
					{
						chunk.SetText(string.Concat(leading, chunk.GetText()));
					}
				}
				if (current != null)
				{
					text.Append(current.GetText());
					// Spacing is measured from the previous chunk's right edge, which is its left
					// plus its width. Non-merging chunks flush the accumulated text into current;
					// merging chunks keep accumulating.
					string gap = chunk.SpacingBefore(current.GetLeft() + current.GetSize().Width, charWidth, ref carry);
					padding += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!chunk.MergesWith(current))
					{
						current.SetText(text.ToString());
						current.SetPadding(current.GetPadding() + padding);
						text.Length = 0;
						padding = 0;
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(chunk.GetBaseline());
						}
						result.Add(current);
					}
				}
			}
			// For an object element, chunk is null, so current is reset to null here.
			if (current != null)
			{
				previous = current;
			}
			current = chunk;
		}
		if (current == null)
		{
			return result;
		}
		// Leftover merged text and the trailing spacing are prepended to the last chunk; a
		// trailing value equal to a fixed string adds one to padding.
		if (text.Length != 0 && previous != null)
		{
			string trailing = previous.SpacingBefore(current.GetLeft() + current.GetSize().Width, charWidth, ref carry);
			if (trailing == PdfNamedAction.b("", 8))
			{
				padding++;
			}
			current.SetPadding(current.GetPadding() + padding);
			current.SetText(string.Concat(text.ToString(), trailing, current.GetText()));
		}
		result.Add(current);
		return result;
	}

	private ArrayList CollectChunks(bool preserveFormatting)
	{
		ArrayList chunks = new ArrayList();
		// Primary points become Superscript chunks, secondary points become Subscript chunks and
		// main points become Regular chunks. Object elements are taken only from the main list,
		// and the comparer then orders everything.
		if (hasPrimary)
		{
			foreach (PathRange range in primaryItems)
			{
				PathPoint point = range.GetItem() as PathPoint;
				if (point != null)
				{
					chunks.Add(new TextChunk(point, preserveFormatting, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSecondary)
		{
			foreach (PathRange range in secondaryItems)
			{
				PathPoint point = range.GetItem() as PathPoint;
				if (point != null)
				{
					chunks.Add(new TextChunk(point, preserveFormatting, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (PathRange range in this)
		{
			PathPoint point = range.GetItem() as PathPoint;
			if (point != null)
			{
				chunks.Add(new TextChunk(point, preserveFormatting, SuperscriptStateEnum.Regular));
			}
			else
			{
				ObjectElement element = range.GetItem() as ObjectElement;
				if (element != null)
				{
					chunks.Add(element);
				}
			}
		}
		chunks.Sort(chunkComparer);
		return chunks;
	}

	internal RunList FlattenElements
	{
		get
		{
			// Contains only the side items, secondary before primary; the main items are not
			// included.
			RunList runs = new RunList();
			if (hasSecondary)
			{
				foreach (PathRange range in secondaryItems)
				{
					runs.Append(range);
				}
			}
			if (hasPrimary)
			{
				foreach (PathRange range in primaryItems)
				{
					runs.Append(range);
				}
			}
			return runs;
		}
	}

	internal override string Text
	{
		get
		{
			// With no side lists the base text is used. Otherwise all items are merged, sorted by
			// position and concatenated, and a fixed suffix is appended.
			if (!(hasSecondary | hasPrimary))
			{
				return base.Text;
			}
			ArrayList items = new ArrayList();
			for (int i = 0; i < Count; i++)
			{
				items.Add(base.ItemAt(i));
			}
			if (hasSecondary)
			{
				for (int i = 0; i < secondaryItems.Count; i++)
				{
					items.Add(secondaryItems.ItemAt(i));
				}
			}
			if (hasPrimary)
			{
				for (int i = 0; i < primaryItems.Count; i++)
				{
					items.Add(primaryItems.ItemAt(i));
				}
			}
			TextLayout.SortByPosition(items);
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				builder.Append(((PathItem)items[i]).Text);
			}
			builder.Append(PdfNamedAction.b("", 16));
			return builder.ToString();
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (fontStyle == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return fontStyle;
		}
	}

	internal override PointF StartPoint
	{
		get
		{
			// Prefers the main items, then the first secondary item, then the first primary item;
			// a block with no items at all throws.
			if (Count != 0)
			{
				return base.StartPoint;
			}
			if (hasSecondary)
			{
				return secondaryItems.ItemAt(0).StartPoint;
			}
			if (hasPrimary)
			{
				return primaryItems.ItemAt(0).StartPoint;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 3));
		}
		set
		{
			// The offset is taken from base.StartPoint, not from the getter's fallback, and is
			// applied to all three lists; the cached bounds are shifted rather than recomputed.
			PointF offset = new PointF(value.X - base.StartPoint.X, value.Y - base.StartPoint.Y);
			Translate(offset);
			if (hasSecondary)
			{
				secondaryItems.Translate(offset);
			}
			if (hasPrimary)
			{
				primaryItems.Translate(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasSecondary
	{
		get
		{
			return hasSecondary;
		}
	}

	internal bool HasPrimary
	{
		get
		{
			return hasPrimary;
		}
	}

	static TextBlock()
	{
		// Comparer used by CollectChunks to sort chunks; it comes from TextChunk.
		DominantStyleRatio = 0.7f;
		chunkComparer = TextChunk.CreateComparer();
	}
}
