/*
 * Groups the elements of one text block into a main collection plus separate superscript and
 * subscript collections, and caches a bounding rectangle and a dominant font style for the group.
 * Constructors and mutators add elements and then call UpdateBounds so Bounds() stays current,
 * while the style is cleared so Style() can recompute it lazily from the text-length shares of the
 * main runs. SplitLines turns all three collections into one position-sorted list of ScriptSegment
 * and LineBreak objects and joins the segments of each visual line into text with computed gap
 * padding. Text(), Location() and SetLocation() treat the main, subscript and superscript elements
 * as one unit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ScriptedText : ElementCollection2
{
	/// <summary>
	/// Fraction of the main runs' total text length that a style must exceed in ComputeStyle to be
	/// reported; the static constructor sets it to 0.7.
	/// </summary>
	private static float styleThreshold;

	/// <summary>
	/// Ordering used by CollectSegments on a list that mixes ScriptSegment and LineBreak objects,
	/// so it has to accept both.
	/// </summary>
	private static IComparer segmentComparer;

	/// <summary>
	/// Created on the first AddSuperscript call and null before that; hasSuperscript guards every
	/// read of it.
	/// </summary>
	private ElementCollection2 superscripts;

	/// <summary>
	/// Same lifetime as superscripts, driven by AddSubscript and hasSubscript.
	/// </summary>
	private ElementCollection2 subscripts;

	private bool hasSuperscript;

	private bool hasSubscript;

	/// <summary>
	/// Cached extent returned by Bounds(); UpdateBounds rebuilds it after content changes, and
	/// SetLocation shifts it directly.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Cached result of ComputeStyle. The constructors and TryAddElement set it to
	/// FontStyle.Undefined, and Style() recomputes it only while it equals the enum's default
	/// value.
	/// </summary>
	private FontStyle style;

	internal ScriptedText(ElementCollection2 A_0)
	{
		for (int i = 0; i < A_0.Count(); i++)
		{
			((IElementSink)this).Add(A_0.ItemAt(i));
			// UpdateBounds runs after every added element, so n elements rebuild the rectangle n
			// times and only the last result is kept.
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal ScriptedText(ItemCollection A_0)
	{
		foreach (IFlowItem currPair in A_0)
		{
			((IElementSink)this).Add(currPair.Element());
			// Each item is detached from its source after its element has been copied into this
			// collection.
			currPair.Detach();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal ScriptedText(ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal ScriptedText(TextRun A_0)
		: base((FlowElement)A_0)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal override void Render(RenderTarget A_0)
	{
		base.Render(A_0);
		ElementRenderer.DrawFrame(A_0, Bounds(), ElementRenderer.TextPen);
		if (hasSubscript)
		{
			((FlowElement)subscripts).Render(A_0);
			ElementRenderer.DrawFrame(A_0, subscripts.Bounds(), ElementRenderer.SubscriptPen);
		}
		if (hasSuperscript)
		{
			((FlowElement)superscripts).Render(A_0);
			ElementRenderer.DrawFrame(A_0, superscripts.Bounds(), ElementRenderer.SuperscriptPen);
		}
	}

	/// <summary>
	/// Returns false only when the argument is none of the handled types; bounds and style are then
	/// left unchanged. For TextRun and LineBreak, the base call's result is ignored and true is
	/// returned.
	/// </summary>
	internal override bool TryAddElement(FlowElement A_0)
	{
		bool added = true;
		if (A_0 is TextRun || A_0 is LineBreak)
		{
			base.TryAddElement(A_0);
		}
		else
		{
			// ScriptedText is tested before ElementCollection2 because it is one; the generic
			// branch would enumerate it as a plain collection and lose its scripts.
			ScriptedText scripted = A_0 as ScriptedText;
			if (scripted != null)
			{
				for (int i = 0; i < scripted.Count(); i++)
				{
					((IElementSink)this).Add(((ElementCollection2)scripted).ItemAt(i));
				}
				// Merged scripts keep their role here, unlike AddSuperscript and AddSubscript,
				// which fold everything into one collection.
				if (scripted.hasSubscript)
				{
					for (int j = 0; j < scripted.subscripts.Count(); j++)
					{
						AddSubscript(scripted.subscripts.ItemAt(j));
					}
				}
				if (scripted.hasSuperscript)
				{
					for (int k = 0; k < scripted.superscripts.Count(); k++)
					{
						AddSuperscript(scripted.superscripts.ItemAt(k));
					}
				}
			}
			else
			{
				ElementCollection2 collection = A_0 as ElementCollection2;
				if (collection != null)
				{
					foreach (IFlowItem item in collection)
					{
						((IElementSink)this).Add(item.Element());
					}
				}
				else
				{
					ElementSequence sequence = A_0 as ElementSequence;
					if (sequence != null)
					{
						foreach (IFlowItem item2 in sequence)
						{
							((IElementSink)this).Add(item2.Element());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		if (added)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Puts a TextRun straight into superscripts. A ScriptedText is flattened, so its main,
	/// subscript and superscript runs all become superscripts. Any other type throws
	/// InvalidOperationException after hasSuperscript is already set and the collection has been
	/// created.
	/// </summary>
	internal void AddSuperscript(FlowElement A_0)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementCollection2();
		}
		if (A_0 is TextRun)
		{
			((IElementSink)superscripts).Add(A_0);
		}
		else
		{
			if (!(A_0 is ScriptedText))
			{
				throw new InvalidOperationException("Appended object is unsupported.");
			}
			ScriptedText scripted = (ScriptedText)A_0;
			for (int i = 0; i < scripted.Count(); i++)
			{
				((IElementSink)superscripts).Add(((ElementCollection2)scripted).ItemAt(i));
			}
			if (scripted.hasSubscript)
			{
				for (int j = 0; j < scripted.subscripts.Count(); j++)
				{
					((IElementSink)superscripts).Add(scripted.subscripts.ItemAt(j));
				}
			}
			if (scripted.hasSuperscript)
			{
				for (int k = 0; k < scripted.superscripts.Count(); k++)
				{
					((IElementSink)superscripts).Add(scripted.superscripts.ItemAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddSuperscript for the subscript collection: the superscripts of a nested
	/// ScriptedText become subscripts too.
	/// </summary>
	internal void AddSubscript(FlowElement A_0)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementCollection2();
		}
		if (A_0 is TextRun)
		{
			((IElementSink)subscripts).Add(A_0);
		}
		else
		{
			if (!(A_0 is ScriptedText))
			{
				throw new InvalidOperationException("Appended object is unsupported.");
			}
			ScriptedText scripted = (ScriptedText)A_0;
			for (int i = 0; i < scripted.Count(); i++)
			{
				((IElementSink)subscripts).Add(((ElementCollection2)scripted).ItemAt(i));
			}
			if (scripted.hasSubscript)
			{
				for (int j = 0; j < scripted.subscripts.Count(); j++)
				{
					((IElementSink)subscripts).Add(scripted.subscripts.ItemAt(j));
				}
			}
			if (scripted.hasSuperscript)
			{
				for (int k = 0; k < scripted.superscripts.Count(); k++)
				{
					((IElementSink)subscripts).Add(scripted.superscripts.ItemAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Rebuilds the cached rectangle starting from RectangleFactory.Empty(). Superscripts can only
	/// move its top edge up and widen it, and subscripts can only move its bottom edge down and
	/// widen it. Example: with Top 10 and Height 5, a superscript whose Top is 6 gives Y 6 and
	/// Height 9, so the bottom stays at 15.
	/// </summary>
	private void UpdateBounds()
	{
		base.ResetBounds();
		bounds = RectangleFactory.Empty();
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.Count(); i++)
			{
				RectangleF item = superscripts.ItemAt(i).Bounds();
				if (bounds.Top > item.Top)
				{
					bounds.Height += bounds.Top - item.Top;
					bounds.Y = item.Y;
				}
				if (bounds.Left > item.Left)
				{
					bounds.Width += bounds.Left - item.Left;
					bounds.X = item.X;
				}
				if (bounds.Right < item.Right)
				{
					bounds.Width += item.Right - bounds.Right;
				}
			}
		}
		if (!hasSubscript)
		{
			return;
		}
		for (int j = 0; j < subscripts.Count(); j++)
		{
			RectangleF item2 = subscripts.ItemAt(j).Bounds();
			if (bounds.Bottom < item2.Bottom)
			{
				bounds.Height += item2.Bottom - bounds.Bottom;
			}
			if (bounds.Left > item2.Left)
			{
				bounds.Width += bounds.Left - item2.Left;
				bounds.X = item2.X;
			}
			if (bounds.Right < item2.Right)
			{
				bounds.Width += item2.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Sums the text length of main runs for each of the Regular, Bold and Italic flags (a run with
	/// several flags counts toward each) and divides each sum by the total length. Each share above
	/// styleThreshold is ORed into style, and if none passes the style becomes Mixed. Example: 8
	/// bold and 2 regular characters give shares 0.2, 0.8 and 0, so only Bold is set.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count(); i++)
		{
			if ((base.ItemAt(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += base.ItemAt(i).Text().Length;
			}
			if ((base.ItemAt(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += base.ItemAt(i).Text().Length;
			}
			if ((base.ItemAt(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += base.ItemAt(i).Text().Length;
			}
			totalLength += base.ItemAt(i).Text().Length;
		}
		// With no main text totalLength is 0, so every share becomes NaN; no comparison succeeds
		// and the result is Mixed.
		for (int j = 0; j < 3; j++)
		{
			shares[j] /= totalLength;
		}
		bool matched = false;
		for (int k = 0; k < 3; k++)
		{
			if (!(shares[k] > styleThreshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				style |= FontStyle.Regular;
				matched = true;
				break;
			case 1:
				style |= FontStyle.Bold;
				matched = true;
				break;
			case 2:
				style |= FontStyle.Italic;
				matched = true;
				break;
			}
		}
		if (!matched)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Returns one entry per visual line plus each LineBreak, in sorted order. The buffer collects
	/// each segment's text together with the gap text to its successor. When a segment starts a new
	/// line, the previous segment receives the whole buffer and is added as that line's
	/// representative; earlier segments of the line are not added themselves. A_2 positions only
	/// the first segment's leading gap, A_3 goes to every GapText call, and carry is shared by
	/// reference across all of those calls.
	/// </summary>
	internal ArrayList SplitLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}
		ArrayList segments = CollectSegments(A_0);
		StringBuilder text = new StringBuilder(Count());
		ScriptSegment current = null;
		ScriptSegment previous = null;
		int addedChars = 0;
		float carry = 0f;
		for (int i = 0; i < segments.Count; i++)
		{
			ScriptSegment segment = segments[i] as ScriptSegment;
			if (segment == null)
			{
				LineBreak lineBreak = segments[i] as LineBreak;
				if (lineBreak != null)
				{
					if (current != null)
					{
						text.Append(current.Text());
						// In the default recognition mode, trailing spaces fill the distance to
						// the line break, measured in the segment's char width. Spaces are added
						// only when the ratio exceeds 0.6, and the fraction rounds up only above
						// 0.6: a ratio of 2.5 gives 2 spaces, 2.7 gives 3, and 0.5 gives none.
						if (A_1 == default(RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							float gapWidth = lineBreak.Bounds().Right - current.Area().Right;
							float charWidth = current.CharWidth();
							double spaces = gapWidth / charWidth;
							if (spaces > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(spaces);
								int count = ((spaces - whole > 0.6000000238418579) ? (whole + 1) : whole);
								for (int j = 0; j < count; j++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.SetText(text.ToString());
						current.SetCharCount(current.CharCount() + addedChars);
						if (current.State() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.Baseline());
						}
						lines.Add(current);
					}
					// No segment carries over a line break, so the next segment starts a fresh
					// buffer and is not compared with the previous line.
					previous = null;
					current = null;
					lines.Add(lineBreak);
					text.Length = 0;
					addedChars = 0;
				}
			}
			else
			{
				// Only the very first list entry gets leading gap text measured from A_2; a
				// segment that follows a LineBreak does not.
				if (i == 0)
				{
					string lead = segment.GapText(A_2, A_3, ref carry);
					if (lead.Length > 0)
					{
						segment.SetText(lead + segment.Text());
					}
				}
				if (current != null)
				{
					text.Append(current.Text());
					string gap = segment.GapText(current.StartX() + current.Area().Width, A_3, ref carry);
					// addedChars counts the characters inserted by gaps, so the representative
					// segment's char count includes them when it is flushed.
					addedChars += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					// When the segment stays on the same line, current is not added; its text
					// already sits in the buffer and travels on to a later segment.
					if (!segment.IsOnSameLine(current))
					{
						current.SetText(text.ToString());
						current.SetCharCount(current.CharCount() + addedChars);
						text.Length = 0;
						addedChars = 0;
						if (current.State() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.Baseline());
						}
						lines.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		// current is null here when the list ends with a LineBreak, which has already been added.
		if (current == null)
		{
			return lines;
		}
		// The last segment takes the remaining buffer plus a tail gap computed from previous. Only
		// a tail of exactly "\r" is added to the char count.
		if (text.Length != 0 && previous != null)
		{
			string tail = previous.GapText(current.StartX() + current.Size().Width, A_3, ref carry);
			if (tail == "\r")
			{
				addedChars++;
			}
			current.SetCharCount(current.CharCount() + addedChars);
			current.SetText(text.ToString() + tail + current.Text());
		}
		lines.Add(current);
		return lines;
	}

	/// <summary>
	/// Wraps superscript, subscript and main TextRuns as ScriptSegment objects tagged with their
	/// script state, and adds main LineBreaks as they are. Any other element types are dropped
	/// before the comparer orders the mixed list.
	/// </summary>
	private ArrayList CollectSegments(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSuperscript)
		{
			foreach (IFlowItem item in superscripts)
			{
				TextRun run = item.Element() as TextRun;
				if (run != null)
				{
					arrayList.Add(new ScriptSegment(run, A_0, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (IFlowItem item2 in subscripts)
			{
				TextRun run2 = item2.Element() as TextRun;
				if (run2 != null)
				{
					arrayList.Add(new ScriptSegment(run2, A_0, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IFlowItem item3 in this)
		{
			TextRun run3 = item3.Element() as TextRun;
			if (run3 != null)
			{
				arrayList.Add(new ScriptSegment(run3, A_0, SuperscriptStateEnum.Regular));
				continue;
			}
			LineBreak lineBreak = item3.Element() as LineBreak;
			if (lineBreak != null)
			{
				arrayList.Add(lineBreak);
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the script items, subscripts first and then superscripts; the main collection's
	/// items are not included.
	/// </summary>
	internal ItemCollection FlatItems()
	{
		ItemCollection items = new ItemCollection();
		if (hasSubscript)
		{
			foreach (IFlowItem item in subscripts)
			{
				items.AddItem(item);
			}
		}
		if (hasSuperscript)
		{
			foreach (IFlowItem item2 in superscripts)
			{
				items.AddItem(item2);
			}
		}
		return items;
	}

	/// <summary>
	/// Without scripts this defers to the base text. Otherwise the main, subscript and superscript
	/// elements are merged, ordered by ElementOrdering.Sort, concatenated, and terminated with
	/// "\r\n".
	/// </summary>
	internal override string Text()
	{
		StringBuilder stringBuilder = null;
		if (!(hasSubscript || hasSuperscript))
		{
			return base.Text();
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < Count(); i++)
		{
			arrayList.Add(base.ItemAt(i));
		}
		if (hasSubscript)
		{
			for (int j = 0; j < subscripts.Count(); j++)
			{
				arrayList.Add(subscripts.ItemAt(j));
			}
		}
		if (hasSuperscript)
		{
			for (int k = 0; k < superscripts.Count(); k++)
			{
				arrayList.Add(superscripts.ItemAt(k));
			}
		}
		ElementOrdering.Sort(arrayList);
		stringBuilder = new StringBuilder();
		for (int m = 0; m < arrayList.Count; m++)
		{
			stringBuilder.Append(((FlowElement)arrayList[m]).Text());
		}
		stringBuilder.Append("\r\n");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Forwards to the base collection's content extent, which is separate from the cached bounds
	/// field returned by Bounds().
	/// </summary>
	internal RectangleF ContentBounds()
	{
		return base.ContentBounds();
	}

	internal override FontStyle Style()
	{
		// ComputeStyle ORs flags into the current value instead of replacing it.
		if (style == default(FontStyle))
		{
			ComputeStyle();
		}
		return style;
	}

	/// <summary>
	/// Falls back to the first subscript and then the first superscript when the main collection is
	/// empty; with no elements at all it throws.
	/// </summary>
	internal override PointF Location()
	{
		if (Count() != 0)
		{
			return base.Location();
		}
		if (hasSubscript)
		{
			return subscripts.ItemAt(0).Location();
		}
		if (hasSuperscript)
		{
			return superscripts.ItemAt(0).Location();
		}
		throw new InvalidOperationException("There must be at least one element in the container.");
	}

	internal override void SetLocation(PointF A_0)
	{
		// The shift is measured from the main collection's location and is applied to the main,
		// subscript and superscript elements alike.
		PointF offset = new PointF(A_0.X - base.Location().X, A_0.Y - base.Location().Y);
		Offset(offset);
		if (hasSubscript)
		{
			subscripts.Offset(offset);
		}
		if (hasSuperscript)
		{
			superscripts.Offset(offset);
		}
		// The cached bounds are moved by the same offset instead of being rebuilt, because every
		// member moves together.
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool HasSubscript()
	{
		return hasSubscript;
	}

	internal bool HasSuperscript()
	{
		return hasSuperscript;
	}

	static ScriptedText()
	{
		styleThreshold = 0.7f;
		segmentComparer = ScriptSegment.CreateComparer();
	}
}
