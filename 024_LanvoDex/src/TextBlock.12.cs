/*
 * Groups page items into a text line whose main items sit in the base list, with separate lists
 * for raised items filled by AddToPrimary and lowered items filled by AddToSecondary. Add flattens
 * nested blocks, lists and groups into these three lists, and each change recomputes a bounding
 * box that covers all of them. BuildSegments wraps the collected items as ScriptSegment objects,
 * sorts them and merges neighbours into text runs, inserting gap text and spaces before object
 * runs. FontStyle is computed lazily from the share of text length per style and cached until Add
 * clears it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : CompositeItemList
{
	/// <summary>
	/// Share of total text length, above 0.7, that a style needs before DetermineFontStyle reports
	/// it.
	/// </summary>
	private static float styleThreshold;

	/// <summary>
	/// Comparer from ScriptSegment.pum() that CollectSegments uses, so segment order comes from it
	/// and not from insertion order.
	/// </summary>
	private static IComparer segmentComparer;

	private CompositeItemList superscripts;

	private CompositeItemList subscripts;

	private bool hasSuperscripts;

	private bool hasSubscripts;

	private RectangleF bounds;

	private FontStyle fontStyle;

	static TextBlock()
	{
		styleThreshold = 0.7f;
		segmentComparer = ScriptSegment.pum();
	}

	internal TextBlock(CompositeItemList list) : base()
	{
		// Copies items by index and refreshes the bounds after each one.
		int num = 0;
		while (num < list.GetItemCount())
		{
			this.Add(list.__n5feceb66ffc86f38d952786c(num));
			this.UpdateBounds();
			num++;
		}
		this.fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(ItemList items) : base()
	{
		foreach (ElementWrapper obj in items)
		{
			this.Add(obj.nau());
			// naq is called on each wrapper only after its item has been added.
			obj.naq();
			this.UpdateBounds();
		}
		this.fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items) : base(items)
	{
		this.UpdateBounds();
		this.fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(FlowBlock block) : base((PageItem)block)
	{
		this.UpdateBounds();
		this.fontStyle = FontStyle.Undefined;
	}

	internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor)
	{
		// Visits the main items first, then subscripts, then superscripts, each followed by its
		// bounds and its own ElementWriter marker.
		base.kns(visitor);
		ElementWriter.akzp(visitor, this.Bounds, ElementWriter.akzj);
		if (this.hasSubscripts)
		{
			this.subscripts.__n5feceb66ffc86f38d952786c(visitor);
			ElementWriter.akzp(visitor, this.subscripts.Bounds, ElementWriter.akzk);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.__n5feceb66ffc86f38d952786c(visitor);
			ElementWriter.akzp(visitor, this.superscripts.Bounds, ElementWriter.akzl);
		}
	}

	internal override bool Add(PageItem item)
	{
		bool added = true;
		// FlowBlock and ObjectRun are leaves and are stored directly; every other accepted type is
		// flattened by recursing into Add.
		if (item is FlowBlock || item is ObjectRun)
		{
			base.Add(item);
		}
		else
		{
			// TextBlock must be tested before CompositeItemList, which it derives from; the
			// generic branch would only see the main items, and the scripts would be lost.
			TextBlock block = item as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.GetItemCount(); i++)
				{
					this.Add(((CompositeItemList)block).__n5feceb66ffc86f38d952786c(i));
				}
				// Nested subscripts stay subscripts and nested superscripts stay superscripts, so
				// one level of scripts survives the merge.
				if (block.hasSubscripts)
				{
					for (int j = 0; j < block.subscripts.GetItemCount(); j++)
					{
						this.AddToSecondary(block.subscripts.__n5feceb66ffc86f38d952786c(j));
					}
				}
				if (block.hasSuperscripts)
				{
					for (int k = 0; k < block.superscripts.GetItemCount(); k++)
					{
						this.AddToPrimary(block.superscripts.__n5feceb66ffc86f38d952786c(k));
					}
				}
			}
			else
			{
				CompositeItemList list = item as CompositeItemList;
				if (list != null)
				{
					foreach (ElementWrapper wrapper in list)
					{
						this.Add(wrapper.nau());
					}
				}
				else
				{
					ElementGroup group = item as ElementGroup;
					if (group != null)
					{
						foreach (ElementWrapper wrapper in group)
						{
							this.Add(wrapper.nau());
						}
					}
					else
					{
						// Any other type is rejected without changing the block, and the caller
						// sees false.
						added = false;
					}
				}
			}
		}
		if (added)
		{
			this.UpdateBounds();
			// Clearing the style forces FontStyle to recount after the contents change.
			this.fontStyle = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Fills the superscript list. A TextBlock argument is flattened, so its main items, subscripts
	/// and superscripts all become superscripts. Any type other than FlowBlock or TextBlock throws
	/// InvalidOperationException, but only after hasSuperscripts has been set.
	/// </summary>
	internal void AddToPrimary(PageItem item)
	{
		this.hasSuperscripts = true;
		if (this.superscripts == null)
		{
			this.superscripts = new CompositeItemList();
		}
		if (item is FlowBlock)
		{
			this.superscripts.Add(item);
		}
		else
		{
			if (!(item is TextBlock))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 15));
			}
			TextBlock block = (TextBlock)item;
			for (int i = 0; i < block.GetItemCount(); i++)
			{
				this.superscripts.Add(((CompositeItemList)block).__n5feceb66ffc86f38d952786c(i));
			}
			if (block.hasSubscripts)
			{
				for (int j = 0; j < block.subscripts.GetItemCount(); j++)
				{
					this.superscripts.Add(block.subscripts.__n5feceb66ffc86f38d952786c(j));
				}
			}
			if (block.hasSuperscripts)
			{
				for (int k = 0; k < block.superscripts.GetItemCount(); k++)
				{
					this.superscripts.Add(block.superscripts.__n5feceb66ffc86f38d952786c(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddToPrimary for the subscript list. Every part of a TextBlock argument becomes a
	/// subscript, and any type other than FlowBlock or TextBlock throws after hasSubscripts is set.
	/// </summary>
	internal void AddToSecondary(PageItem item)
	{
		this.hasSubscripts = true;
		if (this.subscripts == null)
		{
			this.subscripts = new CompositeItemList();
		}
		if (item is FlowBlock)
		{
			this.subscripts.Add(item);
		}
		else
		{
			if (!(item is TextBlock))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 19));
			}
			TextBlock block = (TextBlock)item;
			for (int i = 0; i < block.GetItemCount(); i++)
			{
				this.subscripts.Add(((CompositeItemList)block).__n5feceb66ffc86f38d952786c(i));
			}
			if (block.hasSubscripts)
			{
				for (int j = 0; j < block.subscripts.GetItemCount(); j++)
				{
					this.subscripts.Add(block.subscripts.__n5feceb66ffc86f38d952786c(j));
				}
			}
			if (block.hasSuperscripts)
			{
				for (int k = 0; k < block.superscripts.GetItemCount(); k++)
				{
					this.subscripts.Add(block.superscripts.__n5feceb66ffc86f38d952786c(k));
				}
			}
		}
		this.UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.__neb1e33e8a81b697b75855af6();
		// The cached box starts from GeometryFactory.aqyy() and is then grown by the script lists
		// only.
		this.bounds = GeometryFactory.aqyy();
		if (this.hasSuperscripts)
		{
			for (int i = 0; i < this.superscripts.GetItemCount(); i++)
			{
				RectangleF rect = this.superscripts.__n5feceb66ffc86f38d952786c(i).Bounds;
				// Superscripts can extend the box up, left and right, but never down. Example: Top
				// 10 and Height 20 with a superscript at Top 6 gives Y 6 and Height 24, so Bottom
				// stays at 30.
				if (this.bounds.Top > rect.Top)
				{
					this.bounds.Height = this.bounds.Height + (this.bounds.Top - rect.Top);
					this.bounds.Y = rect.Y;
				}
				if (this.bounds.Left > rect.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - rect.Left);
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width = this.bounds.Width + (rect.Right - this.bounds.Right);
				}
			}
		}
		if (this.hasSubscripts)
		{
			for (int j = 0; j < this.subscripts.GetItemCount(); j++)
			{
				RectangleF rect = this.subscripts.__n5feceb66ffc86f38d952786c(j).Bounds;
				// Subscripts can extend the box down, left and right, but never up.
				if (this.bounds.Bottom < rect.Bottom)
				{
					this.bounds.Height = this.bounds.Height + (rect.Bottom - this.bounds.Bottom);
				}
				if (this.bounds.Left > rect.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - rect.Left);
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width = this.bounds.Width + (rect.Right - this.bounds.Right);
				}
			}
		}
	}

	private void DetermineFontStyle()
	{
		// Indexes 0, 1 and 2 hold the Regular, Bold and Italic lengths. An item carrying several
		// flags counts toward each of them.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < this.GetItemCount(); i++)
		{
			if ((base.__n5feceb66ffc86f38d952786c(i).FontStyle & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).FontStyle & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).FontStyle & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			totalLength += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// Float division, so an empty block gives 0/0 = NaN. NaN never passes the threshold,
			// and the result is Mixed.
			shares[j] /= totalLength;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			// Example: 8 bold characters out of 10 gives 0.8, so Bold is set. A 6 to 4 split
			// passes no test and falls through to Mixed.
			if (shares[k] > styleThreshold)
			{
				switch (k)
				{
				case 0:
					this.fontStyle |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					this.fontStyle |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					this.fontStyle |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			this.fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	internal ArrayList BuildSegments(bool flag, RecognitionMode mode, float startPosition, float factor)
	{
		ArrayList result = new ArrayList();
		// When kof() is true, the result is an empty list.
		if (this.kof())
		{
			return result;
		}
		ArrayList segments = this.CollectSegments(flag);
		StringBuilder stringBuilder = new StringBuilder(this.GetItemCount());
		ScriptSegment current = null;
		ScriptSegment previous = null;
		int extraOffset = 0;
		float cursor = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			ScriptSegment segment = segments[index] as ScriptSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Text returned for the first segment, measured from startPosition, is put in
					// front of that segment's own text.
					string leading = segment.pum(startPosition, factor, ref cursor);
					if (leading.Length > 0)
					{
						segment.pum(string.Concat(leading, segment.pup()));
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.pup());
					// Gap text comes from the distance between the previous segment's end, pur()
					// plus puw().Width, and this segment. Its length is added to extraOffset so
					// that the flushed segment's offset covers the inserted characters.
					string gap = segment.pum(current.pur() + current.puw().Width, factor, ref cursor);
					extraOffset += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// When this segment does not merge with the previous one, the text gathered so
					// far is written to the previous segment and that segment is emitted.
					if (!segment.pum((object)current))
					{
						current.pum(stringBuilder.ToString());
						current.pum(current.puo() + extraOffset);
						stringBuilder.Length = 0;
						extraOffset = 0;
						if (current.pus() != SuperscriptStateEnum.Regular)
						{
							current.pum(segment.pun());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				ObjectRun run = segments[index] as ObjectRun;
				if (run != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.pup());
						// Spaces are added only for the default RecognitionMode. The count is the
						// gap divided by the character width from puz(), rounded up only if the
						// fraction exceeds 0.6. Example: a ratio of 2.5 gives 2 spaces, 2.7 gives
						// 3, and 0.5 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float distance = run.Bounds.Right - current.puw().Right;
							float charWidth = current.puz();
							double ratio = distance / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.pum(stringBuilder.ToString());
						current.pum(current.puo() + extraOffset);
						if (current.pus() != SuperscriptStateEnum.Regular)
						{
							current.pum(segment.pun());
						}
						result.Add(current);
					}
					// An object run ends the current text run, so the builder, the offset and both
					// segment references are reset before the run is emitted.
					previous = null;
					current = null;
					result.Add(run);
					stringBuilder.Length = 0;
					extraOffset = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// For an ObjectRun, segment is null here, so current also becomes null.
			current = segment;
		}
		if (current == null)
		{
			return result;
		}
		// The final segment gets the remaining buffered text plus tail text measured from
		// previous. A tail equal to the constant adds one more to the offset.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string tail = previous.pum(current.pur() + current.puy().Width, factor, ref cursor);
			if (tail == PdfNamedAction.b("", 17))
			{
				extraOffset++;
			}
			current.pum(current.puo() + extraOffset);
			current.pum(string.Concat(stringBuilder.ToString(), tail, current.pup()));
		}
		result.Add(current);
		return result;
	}

	private ArrayList CollectSegments(bool flag)
	{
		ArrayList arrayList = new ArrayList();
		// Only FlowBlock items from the script lists become segments, tagged Superscript or
		// Subscript. Other items in those lists are dropped.
		if (this.hasSuperscripts)
		{
			foreach (ElementWrapper wrapper in this.superscripts)
			{
				FlowBlock block = wrapper.nau() as FlowBlock;
				if (block != null)
				{
					arrayList.Add(new ScriptSegment(block, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts)
		{
			foreach (ElementWrapper wrapper in this.subscripts)
			{
				FlowBlock block = wrapper.nau() as FlowBlock;
				if (block != null)
				{
					arrayList.Add(new ScriptSegment(block, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper wrapper in this)
		{
			FlowBlock block = wrapper.nau() as FlowBlock;
			if (block != null)
			{
				arrayList.Add(new ScriptSegment(block, flag, SuperscriptStateEnum.Regular));
			}
			else
			{
				ObjectRun run = wrapper.nau() as ObjectRun;
				if (run != null)
				{
					arrayList.Add(run);
				}
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Holds only the script items, with subscripts before superscripts. The main items are left
	/// out.
	/// </summary>
	internal ItemList ChildItems
	{
		get
		{
			ItemList items = new ItemList();
			if (this.hasSubscripts)
			{
				foreach (ElementWrapper wrapper in this.subscripts)
				{
					items.Add(wrapper);
				}
			}
			if (this.hasSuperscripts)
			{
				foreach (ElementWrapper wrapper in this.superscripts)
				{
					items.Add(wrapper);
				}
			}
			return items;
		}
	}

	internal override string Text
	{
		get
		{
			// Without scripts this is just the base text. Otherwise main, subscript and
			// superscript items are pooled, passed through ListHelper.afgd, concatenated and ended
			// with a constant string.
			if (!(this.hasSubscripts | this.hasSuperscripts))
			{
				return base.Text;
			}
			ArrayList items = new ArrayList();
			for (int i = 0; i < this.GetItemCount(); i++)
			{
				items.Add(base.__n5feceb66ffc86f38d952786c(i));
			}
			if (this.hasSubscripts)
			{
				for (int j = 0; j < this.subscripts.GetItemCount(); j++)
				{
					items.Add(this.subscripts.__n5feceb66ffc86f38d952786c(j));
				}
			}
			if (this.hasSuperscripts)
			{
				for (int k = 0; k < this.superscripts.GetItemCount(); k++)
				{
					items.Add(this.superscripts.__n5feceb66ffc86f38d952786c(k));
				}
			}
			ListHelper.afgd(items);
			StringBuilder stringBuilder = new StringBuilder();
			for (int n = 0; n < items.Count; n++)
			{
				stringBuilder.Append(((PageItem)items[n]).Text);
			}
			stringBuilder.Append(PdfNamedAction.b("", 16));
			return stringBuilder.ToString();
		}
	}

	internal RectangleF LayoutBounds
	{
		get
		{
			// Comes from GetBounds, unlike Bounds, which returns the cached box that includes the
			// scripts.
			return this.GetBounds();
		}
	}

	internal override FontStyle FontStyle
	{
		get
		{
			if (this.fontStyle == FontStyle.Undefined)
			{
				this.DetermineFontStyle();
			}
			return this.fontStyle;
		}
	}

	internal override PointF Position
	{
		get
		{
			if (this.GetItemCount() != 0)
			{
				return base.GetLocation();
			}
			// An empty main list falls back to the first subscript, then the first superscript.
			// With neither, InvalidOperationException is thrown.
			if (this.hasSubscripts)
			{
				return this.subscripts.__n5feceb66ffc86f38d952786c(0).GetLocation();
			}
			if (this.hasSuperscripts)
			{
				return this.superscripts.__n5feceb66ffc86f38d952786c(0).GetLocation();
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 16));
		}
		set
		{
			// The offset is taken from the main list's location and applied to all three lists.
			// The cached bounds are shifted by the same amount instead of being recomputed.
			PointF offset = new PointF(value.X - base.GetLocation().X, value.Y - base.GetLocation().Y);
			this.Translate(offset);
			if (this.hasSubscripts)
			{
				this.subscripts.Translate(offset);
			}
			if (this.hasSuperscripts)
			{
				this.superscripts.Translate(offset);
			}
			this.bounds.X += offset.X;
			this.bounds.Y += offset.Y;
		}
	}

	internal bool HasBreakBefore
	{
		get
		{
			// Returns true once AddToSecondary has been called.
			return this.hasSubscripts;
		}
	}

	internal bool HasContent
	{
		get
		{
			// Returns true once AddToPrimary has been called.
			return this.hasSuperscripts;
		}
	}
}
