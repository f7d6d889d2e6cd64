/*
 * TextLine gathers text runs and inline objects into one line and keeps separate lazily created
 * groups for superscript and subscript elements. It also caches a rectangle that covers all three
 * groups. Adding elements flattens nested lines, groups and sequences into their leaf elements.
 * Adds to the main line also reset the cached font style, which Style recomputes on demand.
 * BuildLines wraps every run in a TextSegment, sorts segments and inline objects together, merges
 * neighbouring matching segments with computed gap text between them, and splits its output at
 * each inline object.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextLine : ElementGroup
{
	/// <summary>
	/// Share of a line's characters that one style flag must exceed before ComputeFontStyle assigns
	/// it; for example 8 bold characters out of 10 gives 0.8, which passes.
	/// </summary>
	private static readonly float ErrorRate;
	/// <summary>
	/// Orders the mixed list of TextSegment and InlineObject items in CollectSegments.
	/// </summary>
	private static readonly IComparer segmentComparer;

	/// <summary>
	/// Set only by the Append methods; every access to superscripts or subscripts is guarded by
	/// these flags, because the groups stay null until the first append.
	/// </summary>
	private bool hasSuperscript;
	private bool hasSubscript;
	private ElementGroup superscripts;
	private ElementGroup subscripts;
	/// <summary>
	/// Covers the main elements plus any script elements; the Location setter shifts it directly
	/// instead of recalculating it.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Undefined marks the cache as stale; Style fills it on first read.
	/// </summary>
	private FontStyle fontStyle;

	static TextLine()
	{
		ErrorRate = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}

	#region constructor

	/// <summary>
	/// Elements are added one at a time, and bounds are recalculated after each add.
	/// </summary>
	internal TextLine(ElementGroup source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			((IElementSink)this).AddElement(source.GetElement(i));
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Each wrapper is released once its element has been taken into this line.
	/// </summary>
	internal TextLine(ElementWrapperList list)
	{
		foreach (ElementWrapper item in list)
		{
			((IElementSink)this).AddElement(item.Element);
			item.Release();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextLine(ArrayList list)
		: base(list)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextLine(TextRun run)
		: base((PageElementBase)run)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	#endregion

	/// <summary>
	/// The main content is drawn and framed first; each script group is then drawn with a frame in
	/// its own colour.
	/// </summary>
	internal override void Draw(GraphicsContext context)
	{
		base.Draw(context);
		OutlinePainter.DrawFrame(context, Bounds, OutlinePainter.LineColor);

		if (hasSubscript)
		{
			((PageElementBase)subscripts).Draw(context);
			OutlinePainter.DrawFrame(context, subscripts.Bounds, OutlinePainter.SubscriptColor);
		}

		if (hasSuperscript)
		{
			((PageElementBase)superscripts).Draw(context);
			OutlinePainter.DrawFrame(context, superscripts.Bounds, OutlinePainter.SuperscriptColor);
		}
	}

	/// <summary>
	/// Text runs and inline objects are stored directly. A nested TextLine is flattened, and its
	/// script elements stay scripts. Groups and sequences are unpacked element by element. Any
	/// other type returns false and leaves bounds and the style cache untouched.
	/// </summary>
	internal override bool AddElement(PageElementBase element)
	{
		bool added = true;

		if (element is TextRun || element is InlineObject)
		{
			base.AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.Count; i++)
				{
					((IElementSink)this).AddElement(line.GetElement(i));
				}

				if (line.hasSubscript)
				{
					for (int i = 0; i < line.subscripts.Count; i++)
					{
						AppendSubscript(line.subscripts.GetElement(i));
					}
				}

				if (line.hasSuperscript)
				{
					for (int i = 0; i < line.superscripts.Count; i++)
					{
						AppendSuperscript(line.superscripts.GetElement(i));
					}
				}
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					foreach (ElementWrapper item in group)
					{
						((IElementSink)this).AddElement(item.Element);
					}
				}
				else
				{
					ElementSequence sequence = element as ElementSequence;
					if (sequence != null)
					{
						foreach (ElementWrapper item in sequence)
						{
							((IElementSink)this).AddElement(item.Element);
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
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// A TextLine argument has its main, subscript and superscript elements all placed in
	/// superscripts, so their original script level is lost. The flag is set before the type check,
	/// so a throwing call still leaves hasSuperscript true. The font style cache is not reset here.
	/// </summary>
	internal void AppendSuperscript(PageElementBase element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementGroup();
		}

		if (element is TextRun)
		{
			((IElementSink)superscripts).AddElement(element);
		}
		else if (element is TextLine)
		{
			TextLine line = (TextLine)element;

			for (int i = 0; i < line.Count; i++)
			{
				((IElementSink)superscripts).AddElement(line.GetElement(i));
			}

			if (line.hasSubscript)
			{
				for (int i = 0; i < line.subscripts.Count; i++)
				{
					((IElementSink)superscripts).AddElement(line.subscripts.GetElement(i));
				}
			}

			if (line.hasSuperscript)
			{
				for (int i = 0; i < line.superscripts.Count; i++)
				{
					((IElementSink)superscripts).AddElement(line.superscripts.GetElement(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("");
		}

		RecalculateBounds();
	}

	/// <summary>
	/// Mirrors AppendSuperscript: main, subscript and superscript elements of a TextLine all land
	/// in subscripts, and the flag is set before the type check.
	/// </summary>
	internal void AppendSubscript(PageElementBase element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementGroup();
		}

		if (element is TextRun)
		{
			((IElementSink)subscripts).AddElement(element);
		}
		else if (element is TextLine)
		{
			TextLine line = (TextLine)element;

			for (int i = 0; i < line.Count; i++)
			{
				((IElementSink)subscripts).AddElement(line.GetElement(i));
			}

			if (line.hasSubscript)
			{
				for (int i = 0; i < line.subscripts.Count; i++)
				{
					((IElementSink)subscripts).AddElement(line.subscripts.GetElement(i));
				}
			}

			if (line.hasSuperscript)
			{
				for (int i = 0; i < line.superscripts.Count; i++)
				{
					((IElementSink)subscripts).AddElement(line.superscripts.GetElement(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("");
		}

		RecalculateBounds();
	}

	/// <summary>
	/// Superscripts can only widen the rectangle upward, leftward or rightward, and subscripts only
	/// downward, leftward or rightward; for example Y=10, Height=20 with a superscript top at 6
	/// becomes Y=6, Height=24.
	/// </summary>
	private void RecalculateBounds()
	{
		base.RefreshBounds();
		bounds = RectangleBuilder.GetBounds();

		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.Count; i++)
			{
				RectangleF item = superscripts.GetElement(i).Bounds;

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

		if (hasSubscript)
		{
			for (int i = 0; i < subscripts.Count; i++)
			{
				RectangleF item = subscripts.GetElement(i).Bounds;

				if (bounds.Bottom < item.Bottom)
				{
					bounds.Height += item.Bottom - bounds.Bottom;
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
	}

	/// <summary>
	/// Only main-line elements are counted, never scripts. For example, 6 bold and 4 regular
	/// characters give 0.6 and 0.4, so neither passes 0.7 and the result is Mixed. With zero total
	/// characters each share is NaN, every comparison is false, and the result is also Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] len = new float[3];
		int totalLength = 0;

		for (int i = 0; i < Count; i++)
		{
			if ((base.GetElement(i).Style & FontStyle.Regular) == FontStyle.Regular)
				len[0] += base.GetElement(i).Text.Length;

			if ((base.GetElement(i).Style & FontStyle.Bold) == FontStyle.Bold)
				len[1] += base.GetElement(i).Text.Length;

			if ((base.GetElement(i).Style & FontStyle.Italic) == FontStyle.Italic)
				len[2] += base.GetElement(i).Text.Length;

			totalLength += base.GetElement(i).Text.Length;
		}
		// Turns character counts into fractions of the line's total text length.
		for (int i = 0; i < 3; i++)
			len[i] /= totalLength;

		bool canBeSet = false;
		for (int index = 0; index < 3; index++)
		{
			if (len[index] > ErrorRate)
			{
				switch (index)
				{
					case 0:
						fontStyle |= FontStyle.Regular; canBeSet = true; break;
					case 1:
						fontStyle |= FontStyle.Bold; canBeSet = true; break;
					case 2:
						fontStyle |= FontStyle.Italic; canBeSet = true; break;
				}
			}
		}

		if (!canBeSet)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get { return bounds; }
	}

	/// <summary>
	/// Returns segments and inline objects in comparer order. Text of a run of matching segments
	/// accumulates in the buffer and is written onto the first non-matching neighbour's predecessor
	/// when the run breaks. carry is shared by reference across every GetGapText call in one pass.
	/// </summary>
	internal ArrayList BuildLines(bool isInternal, RecognitionMode mode, float startX, float referenceWidth)
	{
		ArrayList lines = new ArrayList();

		if (IsEmpty)
			return lines;

		ArrayList segments = CollectSegments(isInternal);
		StringBuilder text = new StringBuilder(Count);
		TextSegment current = null;
		TextSegment previous = null;
		// Counts gap characters added to the buffer; it is added to the emitted segment's
		// PaddingLength and then cleared.
		int padding = 0;
		float carry = 0f;

		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;

			if (segment == null)
			{
				// An inline object flushes the pending segment and is emitted as its own item,
				// which starts a fresh buffer.
				InlineObject inline = segments[index] as InlineObject;
				if (inline != null)
				{
					if (current != null)
					{
						text.Append(current.Text);

						if (mode == RecognitionMode.RecognizeAll)
						{
							StringBuilder spaces = new StringBuilder();
							// Spaces fill the distance between the right edges. For example, a gap
							// of 15 with space width 4 gives rate 3.75; the fraction 0.75 exceeds
							// 0.6, so 4 spaces are added, while a rate of 3.5 gives 3.
							float gap = inline.Bounds.Right - current.Bounds.Right;
							float spaceWidth = current.SpaceWidth;
							double rate = gap / spaceWidth;

							if (rate > 0.6f)
							{
								int whole = (int)Math.Floor(rate);
								int spaceCount = (rate - whole > 0.6f) ? whole + 1 : whole;

								for (int i = 0; i < spaceCount; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}

						current.Text = text.ToString();
						current.PaddingLength = current.PaddingLength + padding;

						if (current.State != SuperscriptStateEnum.Regular)
						{
							current.AttachTo(segment.GetAnchor());
						}
						lines.Add(current);
					}

					previous = null;
					current = null;
					lines.Add(inline);
					text.Length = 0;
					padding = 0;
				}
			}
			else
			{
				// Only the first sorted item gets leading gap text, measured from startX.
				if (index == 0)
				{
					string leading = segment.GetGapText(startX, referenceWidth, ref carry);
					if (leading.Length > 0)
					{
						segment.Text = string.Concat(leading, segment.Text);
					}
				}

				if (current != null)
				{
					text.Append(current.Text);
					// The gap is measured from the current segment's right edge, its Left plus its
					// width.
					string gapText = segment.GetGapText(current.Left + current.Size.Width, referenceWidth, ref carry);
					padding += gapText.Length;
					if (gapText.Length > 0)
					{
						text.Append(gapText);
					}

					// A segment that does not match ends the run, so current receives all buffered
					// text and is emitted; a matching segment lets the buffer keep growing.
					if (!segment.Matches(current))
					{
						current.Text = text.ToString();
						current.PaddingLength = current.PaddingLength + padding;
						text.Length = 0;
						padding = 0;

						if (current.State != SuperscriptStateEnum.Regular)
						{
							current.AttachTo(segment.GetAnchor());
						}
						lines.Add(current);
					}
				}
			}

			// previous trails current by one segment and is needed for the final tail gap.
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}

		// The last segment is always emitted. When text is still buffered, that text and the tail
		// gap are prepended to it, and an empty tail still adds one to padding.
		if (current != null)
		{
			if (text.Length != 0 && previous != null)
			{
				string tail = previous.GetGapText(current.Left + current.Size.Width, referenceWidth, ref carry);
				if (tail == "")
				{
					padding++;
				}
				current.PaddingLength = current.PaddingLength + padding;
				current.Text = string.Concat(text.ToString(), tail, current.Text);
			}
			lines.Add(current);
		}

		return lines;
	}

	/// <summary>
	/// Superscript and subscript runs are tagged with their state, main runs are tagged Regular,
	/// and inline objects are added unchanged. Script elements that are not text runs are dropped.
	/// The final sort sets the order, not the order of adding.
	/// </summary>
	private ArrayList CollectSegments(bool isInternal)
	{
		ArrayList list = new ArrayList();

		if (hasSuperscript)
		{
			foreach (ElementWrapper item in superscripts)
			{
				TextRun run = item.Element as TextRun;
				if (run != null)
				{
					list.Add(new TextSegment(run, isInternal, SuperscriptStateEnum.Superscript));
				}
			}
		}

		if (hasSubscript)
		{
			foreach (ElementWrapper item in subscripts)
			{
				TextRun run = item.Element as TextRun;
				if (run != null)
				{
					list.Add(new TextSegment(run, isInternal, SuperscriptStateEnum.Subscript));
				}
			}
		}

		foreach (ElementWrapper item in this)
		{
			TextRun run = item.Element as TextRun;
			if (run != null)
			{
				list.Add(new TextSegment(run, isInternal, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineObject inline = item.Element as InlineObject;
				if (inline != null)
				{
					list.Add(inline);
				}
			}
		}

		list.Sort(segmentComparer);
		return list;
	}

	/// <summary>
	/// Only subscript wrappers and then superscript wrappers are returned, never the main elements;
	/// the list is empty when there are no scripts.
	/// </summary>
	internal ElementWrapperList Elements
	{
		get
		{
			ElementWrapperList list = new ElementWrapperList();

			if (hasSubscript)
			{
				foreach (ElementWrapper item in subscripts)
				{
					list.Add(item);
				}
			}

			if (hasSuperscript)
			{
				foreach (ElementWrapper item in superscripts)
				{
					list.Add(item);
				}
			}

			return list;
		}
	}

	#region override

	/// <summary>
	/// With scripts present, the main, subscript and superscript elements are pooled and ordered by
	/// SegmentOrdering.Arrange before their text is joined.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(hasSubscript | hasSuperscript))
				return base.Text;

			ArrayList list = new ArrayList();

			for (int i = 0; i < Count; i++)
			{
				list.Add(base.GetElement(i));
			}

			if (hasSubscript)
			{
				for (int i = 0; i < subscripts.Count; i++)
				{
					list.Add(subscripts.GetElement(i));
				}
			}

			if (hasSuperscript)
			{
				for (int i = 0; i < superscripts.Count; i++)
				{
					list.Add(superscripts.GetElement(i));
				}
			}

			SegmentOrdering.Arrange(list);

			StringBuilder builder = new StringBuilder();

			for (int i = 0; i < list.Count; i++)
			{
				builder.Append(((PageElementBase)list[i]).Text);
			}
			builder.Append("");

			return builder.ToString();
		}
	}

	internal new RectangleF ContentBounds
	{
		get { return base.ContentBounds; }
	}

	internal override FontStyle Style
	{
		get
		{
			if (fontStyle == FontStyle.Undefined)
			{
				ComputeFontStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// The first main element is used first, then the first subscript, then the first superscript;
	/// a line with none of these throws.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (Count != 0)
				return base.Location;

			if (hasSubscript)
				return subscripts.GetElement(0).Location;

			if (hasSuperscript)
				return superscripts.GetElement(0).Location;

			throw new InvalidOperationException("");
		}
		set
		{
			// The delta from the main line's location is applied to all three groups, and the
			// cached bounds are shifted by the same amount without a recalculation.
			PointF changed = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(changed);

			if (hasSubscript)
			{
				subscripts.Offset(changed);
			}

			if (hasSuperscript)
			{
				superscripts.Offset(changed);
			}

			bounds.X += changed.X;
			bounds.Y += changed.Y;
		}
	}

	internal bool HasSubscript
	{
		get { return hasSubscript; }
	}

	internal bool HasSuperscript
	{
		get { return hasSuperscript; }
	}

	#endregion
}
