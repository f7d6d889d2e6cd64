/*
 * Groups page elements into one text segment for flow-document layout, with optional head and tail
 * lists that hold superscript and subscript pieces next to the main elements. Every append or
 * construction recomputes the cached bounding rectangle through UpdateBounds and clears the cached
 * font style, which Style() rebuilds lazily from character counts. WrapLines turns the segment
 * into an ordered list of merged TextRun objects and spacers by sorting the collected runs and
 * padding gaps with spaces. Text(), Location() and Move() fold head and tail contents into the
 * main elements whenever the flags say they exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextSegment : ElementIndexList
{
	/// <summary>
	/// A style counts as dominant only when its share of the segment's characters is strictly above
	/// this fraction.
	/// </summary>
	private static readonly float StyleThreshold = 0.7f;

	private static readonly IComparer RunComparer = TextRun.CreateComparer();

	/// <summary>
	/// Guards every read of headElements, which stays null until AppendToHead first runs.
	/// </summary>
	private bool hasHead;

	/// <summary>
	/// Guards every read of tailElements, which is created lazily by AppendToTail.
	/// </summary>
	private bool hasTail;

	private ElementIndexList headElements;

	private ElementIndexList tailElements;

	/// <summary>
	/// Cached bounds returned by Bounds(); UpdateBounds rebuilds it and Move shifts it in place.
	/// </summary>
	private RectangleF rect;

	private FontStyle fontStyle;

	internal TextSegment(ElementIndexList list)
	{
		// Bounds are recomputed after each element, so rect is current for every prefix of the
		// list.
		for (int i = 0; i < list.ElementCount(); i++)
		{
			AddElement(list.GetChildAt(i));
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextSegment(ElementBuffer buffer)
	{
		foreach (ElementEntry entry in buffer)
		{
			AddElement(entry.Element());
			// Each consumed buffer entry is flagged through MarkUsed as it is copied in.
			entry.MarkUsed();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextSegment(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextSegment(ImageElement image)
		: base(image)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main elements, then outlines the segment, the tail and the head in their own
	/// colors.
	/// </summary>
	internal override void WriteTo(LayoutCanvas canvas)
	{
		base.WriteTo(canvas);
		LayoutPrinter.DrawBounds(canvas, Bounds(), LayoutPrinter.SegmentColor);
		if (hasTail)
		{
			tailElements.WriteTo(canvas);
			LayoutPrinter.DrawBounds(canvas, tailElements.Bounds(), LayoutPrinter.TailColor);
		}
		if (hasHead)
		{
			headElements.WriteTo(canvas);
			LayoutPrinter.DrawBounds(canvas, headElements.Bounds(), LayoutPrinter.HeadColor);
		}
	}

	/// <summary>
	/// Returns false and leaves the segment unchanged for any element type that is not handled
	/// here.
	/// </summary>
	internal override bool TryAppend(ElementSequenceBase element)
	{
		bool appended = true;
		if (element is ImageElement || element is SpacerElement)
		{
			base.TryAppend(element);
		}
		else
		{
			// Must be tested before the ElementIndexList case, because a TextSegment is also one
			// and would otherwise lose its head and tail elements.
			TextSegment segment = element as TextSegment;
			if (segment != null)
			{
				for (int i = 0; i < segment.ElementCount(); i++)
				{
					AddElement(segment.GetChildAt(i));
				}
				if (segment.hasTail)
				{
					for (int i = 0; i < segment.tailElements.ElementCount(); i++)
					{
						AppendToTail(segment.tailElements.GetChildAt(i));
					}
				}
				if (segment.hasHead)
				{
					for (int i = 0; i < segment.headElements.ElementCount(); i++)
					{
						AppendToHead(segment.headElements.GetChildAt(i));
					}
				}
			}
			else
			{
				ElementIndexList list = element as ElementIndexList;
				if (list != null)
				{
					foreach (ElementEntry entry in list)
					{
						AddElement(entry.Element());
					}
				}
				else
				{
					ParagraphLayout paragraph = element as ParagraphLayout;
					if (paragraph != null)
					{
						foreach (ElementEntry entry in paragraph)
						{
							AddElement(entry.Element());
						}
					}
					else
					{
						appended = false;
					}
				}
			}
		}
		if (appended)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return appended;
	}

	/// <summary>
	/// Flattens an incoming segment's main, tail and head elements into this head list, in that
	/// order; only images and segments are accepted.
	/// </summary>
	internal void AppendToHead(ElementSequenceBase element)
	{
		hasHead = true;
		if (headElements == null)
		{
			headElements = new ElementIndexList();
		}
		if (element is ImageElement)
		{
			headElements.AddElement(element);
		}
		else if (element is TextSegment)
		{
			TextSegment segment = (TextSegment)element;
			for (int i = 0; i < segment.ElementCount(); i++)
			{
				headElements.AddElement(segment.GetChildAt(i));
			}
			if (segment.hasTail)
			{
				for (int i = 0; i < segment.tailElements.ElementCount(); i++)
				{
					headElements.AddElement(segment.tailElements.GetChildAt(i));
				}
			}
			if (segment.hasHead)
			{
				for (int i = 0; i < segment.headElements.ElementCount(); i++)
				{
					headElements.AddElement(segment.headElements.GetChildAt(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("");
		}
		UpdateBounds();
	}

	/// <summary>
	/// Same flattening as AppendToHead, but every piece lands in the tail list.
	/// </summary>
	internal void AppendToTail(ElementSequenceBase element)
	{
		hasTail = true;
		if (tailElements == null)
		{
			tailElements = new ElementIndexList();
		}
		if (element is ImageElement)
		{
			tailElements.AddElement(element);
		}
		else if (element is TextSegment)
		{
			TextSegment segment = (TextSegment)element;
			for (int i = 0; i < segment.ElementCount(); i++)
			{
				tailElements.AddElement(segment.GetChildAt(i));
			}
			if (segment.hasTail)
			{
				for (int i = 0; i < segment.tailElements.ElementCount(); i++)
				{
					tailElements.AddElement(segment.tailElements.GetChildAt(i));
				}
			}
			if (segment.hasHead)
			{
				for (int i = 0; i < segment.headElements.ElementCount(); i++)
				{
					tailElements.AddElement(segment.headElements.GetChildAt(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("");
		}
		UpdateBounds();
	}

	/// <summary>
	/// Head elements may extend the box upward, leftward and rightward, while tail elements may
	/// only extend it downward, leftward and rightward. Example: rect Top 10, Height 20 and a head
	/// child with Top 4 gives Height 26 and Y 4, so the bottom stays at 30.
	/// </summary>
	private void UpdateBounds()
	{
		base.OnInvalidated();
		rect = LayoutGeometry.InitialBounds();
		if (hasHead)
		{
			for (int i = 0; i < headElements.ElementCount(); i++)
			{
				RectangleF bounds = headElements.GetChildAt(i).Bounds();
				if (rect.Top > bounds.Top)
				{
					rect.Height += rect.Top - bounds.Top;
					rect.Y = bounds.Y;
				}
				if (rect.Left > bounds.Left)
				{
					rect.Width += rect.Left - bounds.Left;
					rect.X = bounds.X;
				}
				if (rect.Right < bounds.Right)
				{
					rect.Width += bounds.Right - rect.Right;
				}
			}
		}
		if (hasTail)
		{
			for (int i = 0; i < tailElements.ElementCount(); i++)
			{
				RectangleF bounds = tailElements.GetChildAt(i).Bounds();
				if (rect.Bottom < bounds.Bottom)
				{
					rect.Height += bounds.Bottom - rect.Bottom;
				}
				if (rect.Left > bounds.Left)
				{
					rect.Width += rect.Left - bounds.Left;
					rect.X = bounds.X;
				}
				if (rect.Right < bounds.Right)
				{
					rect.Width += bounds.Right - rect.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts characters per style flag, divides by the total and ORs in each flag whose share
	/// exceeds StyleThreshold. Example: 10 characters with 8 bold and 2 regular give shares 0.2 and
	/// 0.8, so only Bold is set. If no share passes, the style becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < ElementCount(); i++)
		{
			FontStyle style = GetChildAt(i).Style();
			int length = GetChildAt(i).Text().Length;
			if ((style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += length;
			}
			if ((style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += length;
			}
			if ((style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += length;
			}
			total += length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= total;
		}
		bool dominant = false;
		for (int i = 0; i < 3; i++)
		{
			if (!(shares[i] > StyleThreshold))
			{
				continue;
			}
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
		if (!dominant)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return rect;
	}

	/// <summary>
	/// Sorted runs are joined left to right: pending collects the text of runs waiting to be merged
	/// plus the spaces FillGap inserts between them, and when the next run cannot merge, the
	/// collected text is written into current and current is emitted. A spacer always ends the
	/// current line piece and is emitted itself.
	/// </summary>
	internal ArrayList WrapLines(bool strict, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (IsBlank())
		{
			return result;
		}
		ArrayList runs = CollectRuns(strict);
		StringBuilder pending = new StringBuilder(ElementCount());
		TextRun current = null;
		TextRun previous = null;
		int inserted = 0;
		// Shared by reference with every FillGap call for this line.
		float remainder = 0f;
		for (int index = 0; index < runs.Count; index++)
		{
			TextRun run = runs[index] as TextRun;
			if (run != null)
			{
				// Only the first run receives padding from lineStart.
				if (index == 0)
				{
					string leading = run.FillGap(lineStart, spaceWidth, ref remainder);
					if (leading.Length > 0)
					{
						run.SetText(leading + run.Text());
					}
				}
				if (current != null)
				{
					pending.Append(current.Text());
					string gap = run.FillGap(current.Left() + current.Size().Width, spaceWidth, ref remainder);
					inserted += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					if (!run.CanMerge(current))
					{
						current.SetText(pending.ToString());
						// inserted counts the characters added by gap filling since the last flush
						// and is added to the run's own count.
						current.SetInsertedCount(current.InsertedCount() + inserted);
						pending.Length = 0;
						inserted = 0;
						if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				SpacerElement spacer = runs[index] as SpacerElement;
				if (spacer != null)
				{
					if (current != null)
					{
						pending.Append(current.Text());
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							// Measures the gap to the spacer's right edge in space widths.
							// Example: a ratio of 2.7 gives whole 2 and fraction 0.7, which is
							// above 0.6, so 3 spaces are added; a ratio of 0.5 adds none.
							double ratio = (spacer.Bounds().Right - current.Bounds().Right) / current.SpaceWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.SetText(pending.ToString());
						current.SetInsertedCount(current.InsertedCount() + inserted);
						if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(spacer);
					pending.Length = 0;
					inserted = 0;
				}
			}
			// previous keeps the last non-null run, so the tail step below can still reach it
			// after current moves on.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		if (current == null)
		{
			return result;
		}
		// Whatever is left in pending is placed in front of the last run's text, with any trailing
		// gap text between them.
		if (pending.Length != 0 && previous != null)
		{
			string trailing = previous.FillGap(current.Left() + current.Size().Width, spaceWidth, ref remainder);
			if (trailing == "")
			{
				inserted++;
			}
			current.SetInsertedCount(current.InsertedCount() + inserted);
			current.SetText(pending.ToString() + trailing + current.Text());
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Head images become superscript runs, tail images subscript runs and main images regular
	/// runs. Spacers pass through unchanged; other head or tail entries are dropped. All runs are
	/// sorted with RunComparer before WrapLines walks them.
	/// </summary>
	private ArrayList CollectRuns(bool strict)
	{
		ArrayList runs = new ArrayList();
		if (hasHead)
		{
			foreach (ElementEntry entry in headElements)
			{
				ImageElement image = entry.Element() as ImageElement;
				if (image != null)
				{
					runs.Add(new TextRun(image, strict, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTail)
		{
			foreach (ElementEntry entry in tailElements)
			{
				ImageElement image = entry.Element() as ImageElement;
				if (image != null)
				{
					runs.Add(new TextRun(image, strict, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementEntry entry in this)
		{
			ImageElement image = entry.Element() as ImageElement;
			if (image != null)
			{
				runs.Add(new TextRun(image, strict, SuperscriptStateEnum.Regular));
				continue;
			}
			SpacerElement spacer = entry.Element() as SpacerElement;
			if (spacer != null)
			{
				runs.Add(spacer);
			}
		}
		runs.Sort(RunComparer);
		return runs;
	}

	/// <summary>
	/// Returns only the tail entries followed by the head entries, never the main elements.
	/// </summary>
	internal ElementBuffer Children()
	{
		ElementBuffer children = new ElementBuffer();
		if (hasTail)
		{
			foreach (ElementEntry entry in tailElements)
			{
				children.Add(entry);
			}
		}
		if (hasHead)
		{
			foreach (ElementEntry entry in headElements)
			{
				children.Add(entry);
			}
		}
		return children;
	}

	internal override string Text()
	{
		// Without head or tail, the base text is returned unchanged and gets no suffix.
		if (!(hasTail | hasHead))
		{
			return base.Text();
		}
		ArrayList elements = new ArrayList();
		for (int i = 0; i < ElementCount(); i++)
		{
			elements.Add(GetChildAt(i));
		}
		if (hasTail)
		{
			for (int i = 0; i < tailElements.ElementCount(); i++)
			{
				elements.Add(tailElements.GetChildAt(i));
			}
		}
		if (hasHead)
		{
			for (int i = 0; i < headElements.ElementCount(); i++)
			{
				elements.Add(headElements.GetChildAt(i));
			}
		}
		// Main, tail and head elements are sorted together so that their texts join in position
		// order.
		ElementSorter.Sort(elements);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (ElementSequenceBase element in elements)
		{
			stringBuilder.Append(element.Text());
		}
		stringBuilder.Append("ด");
		return stringBuilder.ToString();
	}

	internal RectangleF LayoutBounds()
	{
		return base.FirstBounds();
	}

	internal override FontStyle Style()
	{
		// The style is computed only while fontStyle holds the enum's default value; after that
		// the cached value is returned.
		if (fontStyle == default(FontStyle))
		{
			ComputeStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Falls back to the first tail element, then the first head element, and throws if the segment
	/// has no elements at all.
	/// </summary>
	internal override PointF Location()
	{
		if (ElementCount() != 0)
		{
			return base.Location();
		}
		if (hasTail)
		{
			return tailElements.GetChildAt(0).Location();
		}
		if (hasHead)
		{
			return headElements.GetChildAt(0).Location();
		}
		throw new InvalidOperationException("");
	}

	internal override void Move(PointF location)
	{
		// The offset is taken from the main elements' location and then applied to the main, tail
		// and head lists alike.
		PointF offset = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
		Offset(offset);
		if (hasTail)
		{
			tailElements.Offset(offset);
		}
		if (hasHead)
		{
			headElements.Offset(offset);
		}
		// rect is shifted rather than recomputed, because every child moved by the same offset.
		rect.X += offset.X;
		rect.Y += offset.Y;
	}

	internal bool HasTail()
	{
		return hasTail;
	}

	internal bool HasHead()
	{
		return hasHead;
	}
}
