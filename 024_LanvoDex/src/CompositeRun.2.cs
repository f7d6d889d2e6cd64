/*
 * Groups a main run of page elements with optional superscript (left) and subscript (right) runs,
 * and turns them into text lines. Elements enter through the constructors, AddElement,
 * AddLeftElement and AddRightElement. Each of these recomputes the cached frame through
 * UpdateFrame, and the constructors and AddElement also reset the cached font style so the Style
 * getter recomputes it. CollectSegments wraps glyph runs from all three groups as ScriptSegment
 * objects tagged with their script state and sorts them. BuildLines walks that sorted list, merges
 * neighbouring segments, inserts gap text and splits at TextElement items.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CompositeRun : ElementList
{
	/// <summary>
	/// Returns only the right items followed by the left items; main items are not included. Each
	/// holder is added as it is, in list order.
	/// </summary>
	internal sprḝ ChildCollection
	{
		get
		{
			sprḝ children = new sprḝ();
			if (hasRightRun)
			{
				IEnumerator enumerator = rightItems.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IElementHolder holder = (IElementHolder)enumerator.Current;
						children.ᜄ(holder);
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
			if (hasLeftRun)
			{
				IEnumerator enumerator2 = leftItems.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						IElementHolder holder = (IElementHolder)enumerator2.Current;
						children.ᜄ(holder);
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator2 as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
			}
			return children;
		}
	}

	/// <summary>
	/// Wraps every GlyphRun from the left list as Superscript, from the right list as Subscript and
	/// from the main list as Regular. Main TextElement items are added unwrapped, and other
	/// elements are dropped. The result is sorted with the shared comparer, so the insertion order
	/// here does not decide the final order. flag is passed to every ScriptSegment.
	/// </summary>
	private ArrayList CollectSegments(bool flag)
	{
		ArrayList segments = new ArrayList();
		if (hasLeftRun)
		{
			IEnumerator enumerator = leftItems.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IElementHolder holder = (IElementHolder)enumerator.Current;
					GlyphRun run = holder.ᜇ() as GlyphRun;
					if (run != null)
					{
						segments.Add(new ScriptSegment(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
					}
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
		if (hasRightRun)
		{
			IEnumerator enumerator2 = rightItems.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					IElementHolder holder = (IElementHolder)enumerator2.Current;
					GlyphRun run = holder.ᜇ() as GlyphRun;
					if (run != null)
					{
						segments.Add(new ScriptSegment(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
					}
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
		}
		IEnumerator enumerator3 = GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				IElementHolder holder = (IElementHolder)enumerator3.Current;
				GlyphRun run = holder.ᜇ() as GlyphRun;
				if (run != null)
				{
					segments.Add(new ScriptSegment(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				}
				else
				{
					TextElement element = holder.ᜇ() as TextElement;
					if (element != null)
					{
						segments.Add(element);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable3 = enumerator3 as IDisposable;
			if (disposable3 != null)
			{
				disposable3.Dispose();
			}
		}
		segments.Sort(itemComparer);
		return segments;
	}

	/// <summary>
	/// Returns an empty list when ᜠ() is true. Otherwise it walks the sorted segments, collects the
	/// text of segments that stay joined in pending, and writes it into the last segment of each
	/// group. padding counts characters of inserted gap text, so each flushed segment's ᜅ value
	/// grows by that amount. A TextElement ends the current group and is added to the result by
	/// itself. position is threaded by ref through every gap-text call.
	/// </summary>
	internal ArrayList BuildLines(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float start, float factor)
	{
		ArrayList lines = new ArrayList();
		if (ᜠ())
		{
			return lines;
		}
		ArrayList items = CollectSegments(flag);
		// The argument sets capacity only; the builder starts empty.
		StringBuilder pending = new StringBuilder(ᜍ());
		ScriptSegment current = null;
		ScriptSegment previous = null;
		int padding = 0;
		float position = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			ScriptSegment segment = items[i] as ScriptSegment;
			if (segment == null)
			{
				TextElement element = items[i] as TextElement;
				if (element != null)
				{
					// The open segment is flushed before the TextElement, so the result order
					// follows the sorted order.
					if (current != null)
					{
						pending.Append(current.ᜊ());
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.RecognizeByPositions)
						{
							StringBuilder spaces = new StringBuilder();
							// The gap is measured in units of current.ᜆ(). Example: 2.7 gives
							// whole 2 and a remainder of 0.7, which is above the threshold, so 3
							// spaces; 2.3 gives 2 spaces; 0.5 gives none. The threshold is 0.6f
							// widened to double.
							double gap = (element.Frame.Right - current.ᜋ().Right) / current.ᜆ();
							if (gap > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(gap);
								int count = (gap - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + padding);
						if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(segment.ᜁ());
						}
						lines.Add(current);
					}
					// Clearing current and previous here means the TextElement starts a fresh
					// group, and the next segment gets no gap text from the one before it.
					previous = null;
					current = null;
					lines.Add(element);
					pending.Length = 0;
					padding = 0;
				}
			}
			else
			{
				// Only the very first sorted item gets leading text from start; if the first item
				// is a TextElement, no lead is produced.
				if (i == 0)
				{
					string lead = segment.ᜀ(start, factor, ref position);
					if (lead.Length > 0)
					{
						segment.ᜀ(lead + segment.ᜊ());
					}
				}
				if (current != null)
				{
					pending.Append(current.ᜊ());
					// Gap text between current and this segment is added to pending even when the
					// group is then split, so the flushed segment carries it as trailing text.
					string gapText = segment.ᜀ(current.ᜌ() + current.ᜄ().Width, factor, ref position);
					padding += gapText.Length;
					if (gapText.Length > 0)
					{
						pending.Append(gapText);
					}
					// When segment.ᜀ reports that the two do not belong together, the group ending
					// at current is written out and the counters reset. Otherwise pending keeps
					// growing, and its text moves on to a later segment.
					if (!segment.ᜀ((object)current))
					{
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + padding);
						pending.Length = 0;
						padding = 0;
						if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(segment.ᜁ());
						}
						lines.Add(current);
					}
				}
			}
			// previous ends up as the segment before the last one, which the closing step uses to
			// compute the tail text.
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		// current is null when the list was empty or the last sorted item was a TextElement.
		if (current == null)
		{
			return lines;
		}
		// This runs only while a group is still open: pending already holds earlier text and gaps,
		// and the tail plus the last segment's own text are appended. An empty tail still counts
		// one character of padding.
		if (pending.Length != 0 && previous != null)
		{
			string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, factor, ref position);
			if (tail == "")
			{
				padding++;
			}
			current.ᜀ(current.ᜅ() + padding);
			current.ᜀ(pending.ToString() + tail + current.ᜊ());
		}
		lines.Add(current);
		return lines;
	}

	/// <summary>
	/// Copies every item of source one by one and recomputes the frame after each; the style is
	/// left Undefined so Style computes it on first read.
	/// </summary>
	internal CompositeRun(ElementList source)
	{
		for (int i = 0; i < source.ᜍ(); i++)
		{
			((IElementSink)this).ᜀ(source.ᜀ(i));
			UpdateFrame();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeRun(sprḝ holders)
	{
		IEnumerator enumerator = holders.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				IElementHolder holder = (IElementHolder)enumerator.Current;
				((IElementSink)this).ᜀ(holder.ᜇ());
				// Called on each holder after its element has been taken.
				holder.ᜆ();
				UpdateFrame();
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
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the items; the frame is computed once afterwards.
	/// </summary>
	internal CompositeRun(ArrayList items)
		: base(items)
	{
		UpdateFrame();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeRun(GlyphRun run)
		: base(run)
	{
		UpdateFrame();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the base content and this frame, then each optional run and its own frame, right
	/// before left, each frame with its own RenderHelper value.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		RenderHelper.ᜀ(context, Frame, RenderHelper.qyd);
		if (hasRightRun)
		{
			((sprὪ)rightItems).Render(context);
			RenderHelper.ᜀ(context, rightItems.Frame, RenderHelper.ᜁ);
		}
		if (hasLeftRun)
		{
			((sprὪ)leftItems).Render(context);
			RenderHelper.ᜀ(context, leftItems.Frame, RenderHelper.ᜂ);
		}
	}

	/// <summary>
	/// Returns false, and changes nothing, for types not handled below. The CompositeRun test must
	/// come before the ElementList test because CompositeRun is an ElementList; in the other order
	/// only its main items would be copied, and its left and right runs would be lost.
	/// </summary>
	internal override bool AddElement(sprὪ element)
	{
		bool added = true;
		if (element is GlyphRun || element is TextElement)
		{
			base.AddElement(element);
		}
		else
		{
			CompositeRun run = element as CompositeRun;
			if (run != null)
			{
				// A nested CompositeRun is flattened: its main, right and left items go to the
				// matching groups here.
				for (int i = 0; i < run.ᜍ(); i++)
				{
					((IElementSink)this).ᜀ(((ElementList)run).ᜀ(i));
				}
				if (run.hasRightRun)
				{
					for (int j = 0; j < run.rightItems.ᜍ(); j++)
					{
						AddRightElement(run.rightItems.ᜀ(j));
					}
				}
				if (run.hasLeftRun)
				{
					for (int k = 0; k < run.leftItems.ᜍ(); k++)
					{
						AddLeftElement(run.leftItems.ᜀ(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					IEnumerator enumerator = list.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							IElementHolder holder = (IElementHolder)enumerator.Current;
							((IElementSink)this).ᜀ(holder.ᜇ());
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
				else
				{
					ElementSequence sequence = element as ElementSequence;
					if (sequence != null)
					{
						IEnumerator enumerator2 = sequence.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								IElementHolder holder = (IElementHolder)enumerator2.Current;
								((IElementSink)this).ᜀ(holder.ᜇ());
							}
						}
						finally
						{
							IDisposable disposable2 = enumerator2 as IDisposable;
							if (disposable2 != null)
							{
								disposable2.Dispose();
							}
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		// A successful add invalidates both the cached frame and the cached style.
		if (added)
		{
			UpdateFrame();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Marks the left run as present and creates its list on first use. A GlyphRun is added
	/// directly. A CompositeRun is flattened, with its main, right and left items all placed into
	/// the left list, and any other type throws InvalidOperationException. Unlike AddElement, this
	/// does not reset the cached style.
	/// </summary>
	internal void AddLeftElement(sprὪ element)
	{
		hasLeftRun = true;
		if (leftItems == null)
		{
			leftItems = new ElementList();
		}
		if (element is GlyphRun)
		{
			((IElementSink)leftItems).ᜀ(element);
		}
		else
		{
			CompositeRun run = element as CompositeRun;
			if (run == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < run.ᜍ(); i++)
			{
				((IElementSink)leftItems).ᜀ(((ElementList)run).ᜀ(i));
			}
			if (run.hasRightRun)
			{
				for (int j = 0; j < run.rightItems.ᜍ(); j++)
				{
					((IElementSink)leftItems).ᜀ(run.rightItems.ᜀ(j));
				}
			}
			if (run.hasLeftRun)
			{
				for (int k = 0; k < run.leftItems.ᜍ(); k++)
				{
					((IElementSink)leftItems).ᜀ(run.leftItems.ᜀ(k));
				}
			}
		}
		UpdateFrame();
	}

	/// <summary>
	/// Mirrors AddLeftElement for the right list: every item of a given CompositeRun, from all
	/// three of its groups, lands in the right list.
	/// </summary>
	internal void AddRightElement(sprὪ element)
	{
		hasRightRun = true;
		if (rightItems == null)
		{
			rightItems = new ElementList();
		}
		if (element is GlyphRun)
		{
			((IElementSink)rightItems).ᜀ(element);
		}
		else
		{
			CompositeRun run = element as CompositeRun;
			if (run == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < run.ᜍ(); i++)
			{
				((IElementSink)rightItems).ᜀ(((ElementList)run).ᜀ(i));
			}
			if (run.hasRightRun)
			{
				for (int j = 0; j < run.rightItems.ᜍ(); j++)
				{
					((IElementSink)rightItems).ᜀ(run.rightItems.ᜀ(j));
				}
			}
			if (run.hasLeftRun)
			{
				for (int k = 0; k < run.leftItems.ᜍ(); k++)
				{
					((IElementSink)rightItems).ᜀ(run.leftItems.ᜀ(k));
				}
			}
		}
		UpdateFrame();
	}

	/// <summary>
	/// Starts from the frame given by PageGeometry.ᜌ() after the base call, then widens it. Left
	/// items may move the top up and widen either side but never lower the bottom. Right items may
	/// lower the bottom and widen either side but never raise the top. Example: a frame with Top 10
	/// and Height 20 and a left item with Top 4 gives Height 26 and Y 4.
	/// </summary>
	private void UpdateFrame()
	{
		base.__n8e460346e8391531988bbcb9();
		frame = PageGeometry.ᜌ();
		if (hasLeftRun)
		{
			for (int i = 0; i < leftItems.ᜍ(); i++)
			{
				if (frame.Top > leftItems.ᜀ(i).Frame.Top)
				{
					frame.Height += frame.Top - leftItems.ᜀ(i).Frame.Top;
					frame.Y = leftItems.ᜀ(i).Frame.Y;
				}
				if (frame.Left > leftItems.ᜀ(i).Frame.Left)
				{
					frame.Width += frame.Left - leftItems.ᜀ(i).Frame.Left;
					frame.X = leftItems.ᜀ(i).Frame.X;
				}
				if (frame.Right < leftItems.ᜀ(i).Frame.Right)
				{
					frame.Width += leftItems.ᜀ(i).Frame.Right - frame.Right;
				}
			}
		}
		if (hasRightRun)
		{
			for (int j = 0; j < rightItems.ᜍ(); j++)
			{
				if (frame.Bottom < rightItems.ᜀ(j).Frame.Bottom)
				{
					frame.Height += rightItems.ᜀ(j).Frame.Bottom - frame.Bottom;
				}
				if (frame.Left > rightItems.ᜀ(j).Frame.Left)
				{
					frame.Width += frame.Left - rightItems.ᜀ(j).Frame.Left;
					frame.X = rightItems.ᜀ(j).Frame.X;
				}
				if (frame.Right < rightItems.ᜀ(j).Frame.Right)
				{
					frame.Width += rightItems.ᜀ(j).Frame.Right - frame.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the text length of main items for each of the Regular, Bold and Italic bits and divides
	/// by the total length. Each share above shrinkRatio (0.7) ORs that style into fontStyle, and
	/// if none passes the result is Mixed. Example: 80 bold characters out of 100 give 0.8, so Bold
	/// is set. Left and right items are not counted. With no text, 0 divided by 0 is NaN, no
	/// comparison passes, and the result is Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] lengths = new float[3];
		int total = 0;
		for (int i = 0; i < ᜍ(); i++)
		{
			if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				lengths[0] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				lengths[1] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				lengths[2] += base.ᜀ(i).Text.Length;
			}
			total += base.ᜀ(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			lengths[j] /= total;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (lengths[k] > shrinkRatio)
			{
				switch (k)
				{
				case 0:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override System.Drawing.RectangleF Frame
	{
		get
		{
			return frame;
		}
	}

	internal override string Text
	{
		get
		{
			// Without sub- or superscript runs the base text is returned unchanged. Otherwise the
			// items of all three groups are gathered, passed to LayoutHelper.ᜁ, and their texts
			// joined in the resulting order.
			if (!(hasRightRun | hasLeftRun))
			{
				return base.Text;
			}
			ArrayList parts = new ArrayList();
			for (int i = 0; i < ᜍ(); i++)
			{
				parts.Add(base.ᜀ(i));
			}
			if (hasRightRun)
			{
				for (int j = 0; j < rightItems.ᜍ(); j++)
				{
					parts.Add(rightItems.ᜀ(j));
				}
			}
			if (hasLeftRun)
			{
				for (int k = 0; k < leftItems.ᜍ(); k++)
				{
					parts.Add(leftItems.ᜀ(k));
				}
			}
			LayoutHelper.ᜁ(parts);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < parts.Count; l++)
			{
				stringBuilder.Append(((sprὪ)parts[l]).Text);
			}
			stringBuilder.Append("");
			return stringBuilder.ToString();
		}
	}

	internal bool HasRightRun
	{
		get
		{
			return hasRightRun;
		}
	}

	internal bool HasLeftRun
	{
		get
		{
			return hasLeftRun;
		}
	}

	internal new System.Drawing.RectangleF Bounds
	{
		get
		{
			return base.Bounds;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			// Undefined marks the cached style as stale; the constructors and AddElement set it.
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return fontStyle;
		}
	}

	internal override System.Drawing.PointF Location
	{
		get
		{
			// Falls back to the first right item, then the first left item; with no items at all
			// it throws InvalidOperationException.
			if (ᜍ() != 0)
			{
				return base.Location;
			}
			if (hasRightRun)
			{
				return rightItems.ᜀ(0).Location;
			}
			if (hasLeftRun)
			{
				return leftItems.ᜀ(0).Location;
			}
			throw new InvalidOperationException("");
		}
		set
		{
			// The offset is taken from base.Location, and all three groups are moved by it. The
			// frame is shifted by the same offset rather than recomputed.
			System.Drawing.PointF offset = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			ᜁ(offset);
			if (hasRightRun)
			{
				rightItems.ᜁ(offset);
			}
			if (hasLeftRun)
			{
				leftItems.ᜁ(offset);
			}
			frame.X += offset.X;
			frame.Y += offset.Y;
		}
	}

	/// <summary>
	/// shrinkRatio is the share threshold used by ComputeStyle; itemComparer orders the output of
	/// CollectSegments.
	/// </summary>
	static CompositeRun()
	{
		shrinkRatio = 0.7f;
		itemComparer = ScriptSegment.ᜀ();
	}
}
