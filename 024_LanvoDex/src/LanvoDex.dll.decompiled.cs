/*
 * Groups layout elements into one block made of main items plus two optional side collections:
 * leading items, which ToConbineScript tags as superscript, and trailing items, which it tags as
 * subscript. Each path that adds elements calls Update, which widens the base bounds to cover both
 * side collections. Constructing and absorbing also reset the cached style to Undefined, so
 * Style() recomputes it lazily through CalRecFont. ToList turns the block into output items: runs
 * are wrapped as sorted TextFragment objects, neighbours of the same style are merged with
 * computed gap text, and non-text elements stay as separate entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal class ParagraphBlock : ElementCollection
{
	/// <summary>
	/// Share of the main items' characters that a style flag must exceed for CalRecFont to record
	/// it, e.g. 71 bold characters of 100 qualifies.
	/// </summary>
	private static readonly float Threshold = 0.7f;

	/// <summary>
	/// Orders the mixed list of TextFragment and NonTextElement items built by ToConbineScript.
	/// </summary>
	private static readonly IComparer FragmentComparer = TextFragment.CreateComparer();

	/// <summary>
	/// Set once AppendToLeading has run; LeadingElements is only read while this is true, because
	/// it is created lazily.
	/// </summary>
	private bool SpacingPending;

	private ElementCollection LeadingElements;

	/// <summary>
	/// Set once AppendToTrailing has run; TrailingElements is only read while this is true.
	/// </summary>
	private ElementCollection TrailingElements;

	/// <summary>
	/// Cached union of the main bounds and both side collections, returned by Bounds() and rebuilt
	/// by Update.
	/// </summary>
	private RectangleF BoundingRect;

	private bool WrapPending;

	/// <summary>
	/// Undefined means not yet computed; Style() fills it on demand.
	/// </summary>
	private FontStyle TextStyle;

	internal ParagraphBlock(ElementCollection collection)
	{
		for (int i = 0; i < collection.Count(); i++)
		{
			((IElementSink)this).Add(collection.ItemAt(i));
			// Bounds are refreshed after every single add, so each step sees current geometry.
			Update();
		}
		TextStyle = FontStyle.Undefined;
	}

	internal ParagraphBlock(LineCollection lines)
	{
		foreach (ElementWrapper wrapper in lines)
		{
			((IElementSink)this).Add(wrapper.Element());
			// Each wrapper is detached once its element has been copied into this block.
			wrapper.Detach();
			Update();
		}
		TextStyle = FontStyle.Undefined;
	}

	internal ParagraphBlock(ArrayList textElementList)
		: base(textElementList)
	{
		Update();
		TextStyle = FontStyle.Undefined;
	}

	internal ParagraphBlock(TextRun run)
		: base((LayoutElement)run)
	{
		Update();
		TextStyle = FontStyle.Undefined;
	}

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		BoundsPainter.Draw(context, Bounds(), BoundsPainter.BlockPen);
		// Side collections are drawn and outlined with their own pens after the main block's
		// outline.
		if (WrapPending)
		{
			((LayoutElement)TrailingElements).Draw(context);
			BoundsPainter.Draw(context, TrailingElements.Bounds(), BoundsPainter.TrailingPen);
		}
		if (SpacingPending)
		{
			((LayoutElement)LeadingElements).Draw(context);
			BoundsPainter.Draw(context, LeadingElements.Bounds(), BoundsPainter.LeadingPen);
		}
	}

	internal override bool TryAbsorb(LayoutElement element)
	{
		bool absorbed = true;
		if (element is TextRun || element is NonTextElement)
		{
			// The result of the base call is ignored, so this branch always reports the element as
			// absorbed.
			base.TryAbsorb(element);
		}
		else
		{
			// This test must come before the general ElementCollection test, because a
			// ParagraphBlock is also an ElementCollection and would otherwise lose its side
			// collections.
			ParagraphBlock block = element as ParagraphBlock;
			if (block != null)
			{
				for (int i = 0; i < block.Count(); i++)
				{
					((IElementSink)this).Add(((ElementCollection)block).ItemAt(i));
				}
				if (block.WrapPending)
				{
					for (int j = 0; j < block.TrailingElements.Count(); j++)
					{
						AppendToTrailing(block.TrailingElements.ItemAt(j));
					}
				}
				if (block.SpacingPending)
				{
					for (int k = 0; k < block.LeadingElements.Count(); k++)
					{
						AppendToLeading(block.LeadingElements.ItemAt(k));
					}
				}
			}
			else
			{
				ElementCollection collection = element as ElementCollection;
				if (collection != null)
				{
					foreach (ElementWrapper wrapper in collection)
					{
						((IElementSink)this).Add(wrapper.Element());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementWrapper wrapper in group)
						{
							((IElementSink)this).Add(wrapper.Element());
						}
					}
					else
					{
						// Any other element type leaves this block unchanged, and no bounds or
						// style refresh happens.
						absorbed = false;
					}
				}
			}
		}
		if (absorbed)
		{
			Update();
			TextStyle = FontStyle.Undefined;
		}
		return absorbed;
	}

	internal void AppendToLeading(LayoutElement element)
	{
		// The flag is set before any type check, so an input that throws below still leaves it
		// set.
		SpacingPending = true;
		if (LeadingElements == null)
		{
			LeadingElements = new ElementCollection();
		}
		if (element is TextRun)
		{
			((IElementSink)LeadingElements).Add(element);
		}
		else
		{
			if (!(element is ParagraphBlock))
			{
				throw new InvalidOperationException("");
			}
			// A nested block is flattened: its main, trailing and leading items all land in this
			// block's leading collection, losing their own roles.
			ParagraphBlock block = (ParagraphBlock)element;
			for (int i = 0; i < block.Count(); i++)
			{
				((IElementSink)LeadingElements).Add(((ElementCollection)block).ItemAt(i));
			}
			if (block.WrapPending)
			{
				for (int j = 0; j < block.TrailingElements.Count(); j++)
				{
					((IElementSink)LeadingElements).Add(block.TrailingElements.ItemAt(j));
				}
			}
			if (block.SpacingPending)
			{
				for (int k = 0; k < block.LeadingElements.Count(); k++)
				{
					((IElementSink)LeadingElements).Add(block.LeadingElements.ItemAt(k));
				}
			}
		}
		Update();
	}

	internal void AppendToTrailing(LayoutElement element)
	{
		// Mirror of AppendToLeading: every item of a nested block goes into the trailing
		// collection.
		WrapPending = true;
		if (TrailingElements == null)
		{
			TrailingElements = new ElementCollection();
		}
		if (element is TextRun)
		{
			((IElementSink)TrailingElements).Add(element);
		}
		else
		{
			if (!(element is ParagraphBlock))
			{
				throw new InvalidOperationException("");
			}
			ParagraphBlock block = (ParagraphBlock)element;
			for (int i = 0; i < block.Count(); i++)
			{
				((IElementSink)TrailingElements).Add(((ElementCollection)block).ItemAt(i));
			}
			if (block.WrapPending)
			{
				for (int j = 0; j < block.TrailingElements.Count(); j++)
				{
					((IElementSink)TrailingElements).Add(block.TrailingElements.ItemAt(j));
				}
			}
			if (block.SpacingPending)
			{
				for (int k = 0; k < block.LeadingElements.Count(); k++)
				{
					((IElementSink)TrailingElements).Add(block.LeadingElements.ItemAt(k));
				}
			}
		}
		Update();
	}

	private void Update()
	{
		// The order is kept: the rectangle is read back from GeometryFactory straight after the
		// base bounds are recalculated.
		base.RecalculateBounds();
		BoundingRect = GeometryFactory.LastBounds();
		// Leading items can grow the box upward, left and right but never downward. Example: box
		// Y=100, Height=20, leading Top=95 gives Y=95, Height=25.
		if (SpacingPending)
		{
			for (int i = 0; i < LeadingElements.Count(); i++)
			{
				RectangleF bound = LeadingElements.ItemAt(i).Bounds();
				if (BoundingRect.Top > bound.Top)
				{
					BoundingRect.Height += BoundingRect.Top - bound.Top;
					BoundingRect.Y = bound.Y;
				}
				if (BoundingRect.Left > bound.Left)
				{
					BoundingRect.Width += BoundingRect.Left - bound.Left;
					BoundingRect.X = bound.X;
				}
				if (BoundingRect.Right < bound.Right)
				{
					BoundingRect.Width += bound.Right - BoundingRect.Right;
				}
			}
		}
		// Trailing items grow the box downward, left and right but never upward.
		if (WrapPending)
		{
			for (int j = 0; j < TrailingElements.Count(); j++)
			{
				RectangleF bound = TrailingElements.ItemAt(j).Bounds();
				if (BoundingRect.Bottom < bound.Bottom)
				{
					BoundingRect.Height += bound.Bottom - BoundingRect.Bottom;
				}
				if (BoundingRect.Left > bound.Left)
				{
					BoundingRect.Width += BoundingRect.Left - bound.Left;
					BoundingRect.X = bound.X;
				}
				if (BoundingRect.Right < bound.Right)
				{
					BoundingRect.Width += bound.Right - BoundingRect.Right;
				}
			}
		}
	}

	private void CalRecFont()
	{
		// Slots hold character counts for Regular, Bold and Italic; a run carrying several flags
		// counts toward each of them.
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < Count(); i++)
		{
			LayoutElement element = base.ItemAt(i);
			if ((element.Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += element.Text().Length;
			}
			if ((element.Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += element.Text().Length;
			}
			if ((element.Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += element.Text().Length;
			}
			num += element.Text().Length;
		}
		// Counts become shares of all main-item characters. With no characters the float division
		// gives NaN, every comparison below fails, and the result is Mixed.
		for (int j = 0; j < 3; j++)
		{
			array[j] /= num;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			// Several flags can pass, e.g. 0.8 bold and 0.9 italic sets both; if none passes, the
			// style is Mixed.
			if (!(array[k] > Threshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				TextStyle |= FontStyle.Regular;
				flag = true;
				break;
			case 1:
				TextStyle |= FontStyle.Bold;
				flag = true;
				break;
			case 2:
				TextStyle |= FontStyle.Italic;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			TextStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return BoundingRect;
	}

	internal ArrayList ToList(bool recIndent, RecognitionMode recMode, float recCharSize, float recCharSpace)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty())
		{
			return arrayList;
		}
		// The loop keeps the previous fragment in textItem and builds merged text in
		// stringBuilder. num counts the gap characters added since the last flush, so the stored
		// offset can be shifted by that amount.
		ArrayList fragments = ToConbineScript(recIndent);
		StringBuilder stringBuilder = new StringBuilder(Count());
		TextFragment textItem = null;
		TextFragment previous = null;
		int num = 0;
		float carry = 0f;
		for (int index = 0; index < fragments.Count; index++)
		{
			TextFragment fragment = fragments[index] as TextFragment;
			if (fragment != null)
			{
				if (index == 0)
				{
					// Only the first fragment gets leading gap text, measured from recCharSize.
					string lead = fragment.GapText(recCharSize, recCharSpace, ref carry);
					if (lead.Length > 0)
					{
						fragment.SetText(lead + fragment.Text());
					}
				}
				if (textItem != null)
				{
					stringBuilder.Append(textItem.Text());
					// Gap text between the pending fragment's right edge and this fragment is
					// appended to the pending text.
					string gap = fragment.GapText(textItem.Left() + textItem.Size().Width, recCharSpace, ref carry);
					num += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// A style change flushes the merged text onto the pending fragment. Example:
					// Regular A, Regular B, Bold C makes B carry the text A+gap+B+gap, then C
					// follows separately.
					if (!fragment.IsSameStyle(textItem))
					{
						textItem.SetText(stringBuilder.ToString());
						textItem.SetOffset(textItem.Offset() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (textItem.SuperscriptState() != SuperscriptStateEnum.Regular)
						{
							// Superscript and subscript pieces take the baseline of the fragment
							// that follows them.
							textItem.SetBaseline(fragment.Baseline());
						}
						arrayList.Add(textItem);
					}
				}
			}
			else
			{
				NonTextElement element = fragments[index] as NonTextElement;
				if (element != null)
				{
					if (textItem != null)
					{
						stringBuilder.Append(textItem.Text());
						// In Flow mode, padding spaces fill the distance to the element's right
						// edge in character widths. Example: ratio 2.5 gives 2 spaces, ratio 2.7
						// gives 3, and ratio 0.5 gives none.
						if (recMode == RecognitionMode.Flow)
						{
							StringBuilder padding = new StringBuilder();
							float distance = element.Bounds().Right - textItem.Bounds().Right;
							double ratio = distance / textItem.CharWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int spaces = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < spaces; i++)
								{
									padding.Append(' ');
								}
							}
							stringBuilder.Append(padding.ToString());
						}
						textItem.SetText(stringBuilder.ToString());
						textItem.SetOffset(textItem.Offset() + num);
						arrayList.Add(textItem);
					}
					// A non-text element ends the run, so merging restarts after it.
					previous = null;
					textItem = null;
					arrayList.Add(element);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (textItem != null)
			{
				previous = textItem;
			}
			// For non-text entries fragment is null, so no fragment stays pending.
			textItem = fragment;
		}
		if (textItem == null)
		{
			return arrayList;
		}
		// Text still buffered from same-style predecessors is prepended to the last fragment
		// together with a tail gap. The offset gains one extra when that tail is empty.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string tail = previous.GapText(textItem.Left() + textItem.Size().Width, recCharSpace, ref carry);
			if (tail == "")
			{
				num++;
			}
			textItem.SetOffset(textItem.Offset() + num);
			textItem.SetText(stringBuilder.ToString() + tail + textItem.Text());
		}
		arrayList.Add(textItem);
		return arrayList;
	}

	private ArrayList ToConbineScript(bool recIndent)
	{
		ArrayList arrayList = new ArrayList();
		// Leading runs become superscript fragments and trailing runs subscript fragments;
		// non-text items in these collections are dropped.
		if (SpacingPending)
		{
			foreach (ElementWrapper item in LeadingElements)
			{
				TextRun run = item.Element() as TextRun;
				if (run != null)
				{
					arrayList.Add(new TextFragment(run, recIndent, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (WrapPending)
		{
			foreach (ElementWrapper item in TrailingElements)
			{
				TextRun run = item.Element() as TextRun;
				if (run != null)
				{
					arrayList.Add(new TextFragment(run, recIndent, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper item in this)
		{
			TextRun run = item.Element() as TextRun;
			if (run != null)
			{
				arrayList.Add(new TextFragment(run, recIndent, SuperscriptStateEnum.Regular));
			}
			else
			{
				NonTextElement element = item.Element() as NonTextElement;
				if (element != null)
				{
					arrayList.Add(element);
				}
			}
		}
		// The sort merges all three sources into one order, so positions rather than insertion
		// order decide how ToList concatenates.
		arrayList.Sort(FragmentComparer);
		return arrayList;
	}

	internal LineCollection Flatten()
	{
		// Only the side collections are returned, trailing first; main items are not included.
		LineCollection lines = new LineCollection();
		if (WrapPending)
		{
			foreach (ElementWrapper item in TrailingElements)
			{
				lines.Append(item);
			}
		}
		if (SpacingPending)
		{
			foreach (ElementWrapper item in LeadingElements)
			{
				lines.Append(item);
			}
		}
		return lines;
	}

	internal override string Text()
	{
		// Without side collections the base text is used; otherwise all items are re-sorted by
		// position before their texts are joined.
		if (!(WrapPending | SpacingPending))
		{
			return base.Text();
		}
		ArrayList elements = new ArrayList();
		for (int i = 0; i < Count(); i++)
		{
			elements.Add(base.ItemAt(i));
		}
		if (WrapPending)
		{
			for (int j = 0; j < TrailingElements.Count(); j++)
			{
				elements.Add(TrailingElements.ItemAt(j));
			}
		}
		if (SpacingPending)
		{
			for (int k = 0; k < LeadingElements.Count(); k++)
			{
				elements.Add(LeadingElements.ItemAt(k));
			}
		}
		ElementSorter.SortByPosition(elements);
		StringBuilder stringBuilder = new StringBuilder();
		for (int l = 0; l < elements.Count; l++)
		{
			stringBuilder.Append(((LayoutElement)elements[l]).Text());
		}
		stringBuilder.Append("");
		return stringBuilder.ToString();
	}

	internal override FontStyle Style()
	{
		// The cached style is recomputed only while it is Undefined.
		if (TextStyle == FontStyle.Undefined)
		{
			CalRecFont();
		}
		return TextStyle;
	}

	internal override PointF Location()
	{
		// An empty main collection falls back to the first trailing item, then the first leading
		// item, and throws if neither exists.
		if (Count() != 0)
		{
			return base.Location();
		}
		if (WrapPending)
		{
			return TrailingElements.ItemAt(0).Location();
		}
		if (SpacingPending)
		{
			return LeadingElements.ItemAt(0).Location();
		}
		throw new InvalidOperationException("");
	}

	internal override void SetLocation(PointF location)
	{
		// The offset is computed from the main items before any translation, because translating
		// moves base.Location().
		PointF offset = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
		Translate(offset);
		if (WrapPending)
		{
			TrailingElements.Translate(offset);
		}
		if (SpacingPending)
		{
			LeadingElements.Translate(offset);
		}
		// The cached rectangle is shifted by the same offset instead of being rebuilt by Update.
		BoundingRect.X += offset.X;
		BoundingRect.Y += offset.Y;
	}

	internal bool IsWrapped()
	{
		return WrapPending;
	}

	internal bool IsSpaced()
	{
		return SpacingPending;
	}
}
