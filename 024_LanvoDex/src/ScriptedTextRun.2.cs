/*
 * Holds a text run made of main elements plus separate superscript and subscript lists, and keeps
 * one bounding rectangle that covers all three. The constructors and TryMerge fill the main list,
 * while AddSuperscript and AddSubscript fill the script lists. Each of these paths ends in
 * UpdateBounds so the cached rectangle follows the content, and merging also resets the cached
 * font style so Style recomputes it lazily. BuildLines wraps every element as a TextRun tagged
 * with its script state, sorts the runs, and joins neighbouring runs into line items with gap text
 * between them; inline elements break the joining.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal partial class ScriptedTextRun : ElementList
{
	/// <summary>
	/// Copies each element of source by index, recalculating bounds after every add. Undefined
	/// style makes the first Style read compute it.
	/// </summary>
	internal ScriptedTextRun(ElementList source)
	{
		for (int i = 0; i < source.ElementCount(); i++)
		{
			Add(source.ElementAt(i));
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Adds each entry's element, and calls Refresh on the source entry only after its element has
	/// been added here.
	/// </summary>
	internal ScriptedTextRun(EntryCollection entries)
	{
		foreach (ElementEntry item in entries)
		{
			Add(item.GetElement());
			item.Refresh();
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base list is built from the elements directly, so bounds are computed once afterwards.
	/// </summary>
	internal ScriptedTextRun(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptedTextRun(TextElement element)
		: base(element)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main elements and a frame around the combined bounds. Each script list is drawn
	/// with its own frame and pen, but only when its flag is set.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		Painter.DrawFrame(context, Bounds, Painter.LinePen);
		if (hasSubscripts)
		{
			((LayoutElement)subscripts).Render(context);
			Painter.DrawFrame(context, subscripts.Bounds, Painter.SubscriptPen);
		}
		if (hasSuperscripts)
		{
			((LayoutElement)superscripts).Render(context);
			Painter.DrawFrame(context, superscripts.Bounds, Painter.SuperscriptPen);
		}
	}

	/// <summary>
	/// Reports whether the element could be merged. Text and inline elements go to the base merge;
	/// its result is ignored, so merged stays true. A ScriptedTextRun adds its main elements and
	/// routes its scripts through AddSubscript and AddSuperscript. A plain ElementList or
	/// ElementGroup adds its entries' elements to the main list. Any other type returns false.
	/// </summary>
	internal override bool TryMerge(LayoutElement element)
	{
		bool merged = true;
		if (element is TextElement || element is InlineElement)
		{
			base.TryMerge(element);
		}
		else
		{
			ScriptedTextRun other = element as ScriptedTextRun;
			if (other != null)
			{
				for (int i = 0; i < other.ElementCount(); i++)
				{
					// The cast makes ElementAt resolve to the ElementList version.
					Add(((ElementList)other).ElementAt(i));
				}
				if (other.hasSubscripts)
				{
					for (int j = 0; j < other.subscripts.ElementCount(); j++)
					{
						AddSubscript(other.subscripts.ElementAt(j));
					}
				}
				if (other.hasSuperscripts)
				{
					for (int k = 0; k < other.superscripts.ElementCount(); k++)
					{
						AddSuperscript(other.superscripts.ElementAt(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementEntry item in list)
					{
						Add(item.GetElement());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementEntry item2 in group)
						{
							Add(item2.GetElement());
						}
					}
					else
					{
						merged = false;
					}
				}
			}
		}
		// Bounds and the style cache are refreshed only when content actually changed.
		if (merged)
		{
			UpdateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return merged;
	}

	/// <summary>
	/// Creates the list on first use. A TextElement is stored directly. A ScriptedTextRun is
	/// flattened, so its main, subscript and superscript elements all become superscripts here. Any
	/// other type throws, but the flag and the empty list are already set by then.
	/// </summary>
	internal void AddSuperscript(LayoutElement element)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (element is TextElement)
		{
			superscripts.Add(element);
		}
		else if (element is ScriptedTextRun)
		{
			ScriptedTextRun other = (ScriptedTextRun)element;
			for (int i = 0; i < other.ElementCount(); i++)
			{
				superscripts.Add(((ElementList)other).ElementAt(i));
			}
			if (other.hasSubscripts)
			{
				for (int j = 0; j < other.subscripts.ElementCount(); j++)
				{
					superscripts.Add(other.subscripts.ElementAt(j));
				}
			}
			if (other.hasSuperscripts)
			{
				for (int k = 0; k < other.superscripts.ElementCount(); k++)
				{
					superscripts.Add(other.superscripts.ElementAt(k));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 8));
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSuperscript for the subscript list. Superscripts of a flattened run also become
	/// subscripts here.
	/// </summary>
	internal void AddSubscript(LayoutElement element)
	{
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (element is TextElement)
		{
			subscripts.Add(element);
		}
		else if (element is ScriptedTextRun)
		{
			ScriptedTextRun other = (ScriptedTextRun)element;
			for (int i = 0; i < other.ElementCount(); i++)
			{
				subscripts.Add(((ElementList)other).ElementAt(i));
			}
			if (other.hasSubscripts)
			{
				for (int j = 0; j < other.subscripts.ElementCount(); j++)
				{
					subscripts.Add(other.subscripts.ElementAt(j));
				}
			}
			if (other.hasSuperscripts)
			{
				for (int k = 0; k < other.superscripts.ElementCount(); k++)
				{
					subscripts.Add(other.superscripts.ElementAt(k));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 9));
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base bounds of the main elements and widens them until every script element
	/// fits. Superscripts may extend the rectangle left, right or up; subscripts may extend it
	/// left, right or down. Example: X=10 and Width=50 (right edge 60), with a superscript spanning
	/// 5 to 70. The left step gives X=5 and Width=55, keeping the right edge at 60. The right step
	/// then adds 10, giving a right edge of 70.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		bounds = BoundsCalculator.GetBounds();
		if (hasSuperscripts)
		{
			for (int i = 0; i < superscripts.ElementCount(); i++)
			{
				if (bounds.Left > superscripts.ElementAt(i).Bounds.Left)
				{
					// Width grows before X moves so the right edge stays where it was.
					bounds.Width += bounds.Left - superscripts.ElementAt(i).Bounds.Left;
					bounds.X = superscripts.ElementAt(i).Bounds.X;
				}
				if (bounds.Right < superscripts.ElementAt(i).Bounds.Right)
				{
					bounds.Width += superscripts.ElementAt(i).Bounds.Right - bounds.Right;
				}
				if (bounds.Top > superscripts.ElementAt(i).Bounds.Top)
				{
					// Height grows before Y moves so the bottom edge stays where it was.
					bounds.Height += bounds.Top - superscripts.ElementAt(i).Bounds.Top;
					bounds.Y = superscripts.ElementAt(i).Bounds.Y;
				}
			}
		}
		// Returning here skips only the subscript pass; the superscript widening above is kept.
		if (!hasSubscripts)
		{
			return;
		}
		for (int j = 0; j < subscripts.ElementCount(); j++)
		{
			if (bounds.Left > subscripts.ElementAt(j).Bounds.Left)
			{
				bounds.Width += bounds.Left - subscripts.ElementAt(j).Bounds.Left;
				bounds.X = subscripts.ElementAt(j).Bounds.X;
			}
			if (bounds.Right < subscripts.ElementAt(j).Bounds.Right)
			{
				bounds.Width += subscripts.ElementAt(j).Bounds.Right - bounds.Right;
			}
			if (bounds.Bottom < subscripts.ElementAt(j).Bounds.Bottom)
			{
				bounds.Height += subscripts.ElementAt(j).Bounds.Bottom - bounds.Bottom;
			}
		}
	}

	/// <summary>
	/// Counts the plain-text length of each main element toward Regular, Bold and Italic when its
	/// Style contains that flag. Each share is divided by the total length, and every flag whose
	/// share exceeds dominantStyleRatio (0.7) is ORed into fontStyle. Example: 8 bold characters
	/// out of 10 gives 0.8, which sets Bold; 6 out of 10 would not. One element can count toward
	/// several shares. Script elements are not counted.
	/// </summary>
	private void ComputeStyle()
	{
		float[] styleShares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < ElementCount(); i++)
		{
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				styleShares[0] += base.ElementAt(i).PlainText.Length;
			}
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				styleShares[1] += base.ElementAt(i).PlainText.Length;
			}
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				styleShares[2] += base.ElementAt(i).PlainText.Length;
			}
			totalLength += base.ElementAt(i).PlainText.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			styleShares[j] /= totalLength;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (styleShares[k] > dominantStyleRatio)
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
		// When no style reaches the ratio, the run is marked Mixed.
		if (!found)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the rectangle cached by UpdateBounds, which covers the script elements as well.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Returns TextRun and InlineElement items in sorted order. The first run gets leading gap text
	/// measured from lineStart. For each later run, the current run's text and the gap to the new
	/// run are accumulated in pendingText. When the new run does not continue the current one, the
	/// accumulated text is written into the current run and that run is emitted. addedChars counts
	/// the gap characters inserted, so they can be added to the run's own count.
	/// </summary>
	internal ArrayList BuildLines(bool keepLayout, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}
		ArrayList runs = CollectRuns(keepLayout);
		StringBuilder pendingText = new StringBuilder(ElementCount());
		TextRun current = null;
		TextRun previous = null;
		int addedChars = 0;
		// The same gapState is passed by ref to every BuildGap call, so it carries over from one
		// gap to the next.
		float gapState = 0f;
		for (int i = 0; i < runs.Count; i++)
		{
			TextRun run = runs[i] as TextRun;
			if (run != null)
			{
				if (i == 0)
				{
					string leading = run.BuildGap(lineStart, spaceWidth, ref gapState);
					if (leading.Length > 0)
					{
						run.SetText(leading + run.GetText());
					}
				}
				if (current != null)
				{
					pendingText.Append(current.GetText());
					string gap = run.BuildGap(current.GetX() + current.GetSize().Width, spaceWidth, ref gapState);
					addedChars += gap.Length;
					if (gap.Length > 0)
					{
						pendingText.Append(gap);
					}
					if (!run.Continues(current))
					{
						current.SetText(pendingText.ToString());
						current.SetAddedCharCount(current.GetAddedCharCount() + addedChars);
						pendingText.Length = 0;
						addedChars = 0;
						// A script run takes the anchor of the run that follows it.
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.GetAnchor());
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				// An inline element flushes the current run, is emitted itself, and clears the
				// accumulation.
				InlineElement inline = runs[i] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						pendingText.Append(current.GetText());
						// In the default mode, spaces represent the distance from the current
						// run's right edge to the inline element's right edge. Example: a distance
						// of 25 with a space width of 10 gives a ratio of 2.5. The floor is 2 and
						// the fraction 0.5 is not above 0.6, so 2 spaces are added; a ratio of 2.7
						// would give 3. A ratio of 0.6 or less adds none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							RectangleF inlineBounds = inline.Bounds;
							float inlineRight = inlineBounds.Right;
							RectangleF currentBounds = current.GetBounds();
							float distance = inlineRight - currentBounds.Right;
							float runSpaceWidth = current.GetSpaceWidth();
							double spaceRatio = distance / runSpaceWidth;
							if (spaceRatio > 0.6000000238418579)
							{
								int wholeSpaces = (int)Math.Floor(spaceRatio);
								int spaceCount = ((spaceRatio - wholeSpaces > 0.6000000238418579) ? (wholeSpaces + 1) : wholeSpaces);
								for (int j = 0; j < spaceCount; j++)
								{
									spaces.Append(' ');
								}
							}
							pendingText.Append(spaces.ToString());
						}
						current.SetText(pendingText.ToString());
						current.SetAddedCharCount(current.GetAddedCharCount() + addedChars);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.GetAnchor());
						}
						lines.Add(current);
					}
					// Clearing both references means the next run starts a new line item.
					previous = null;
					current = null;
					lines.Add(inline);
					pendingText.Length = 0;
					addedChars = 0;
				}
			}
			// previous trails current by one step. current becomes the run just seen, which is
			// null when the item was inline.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		// The last run is always emitted. If text is still pending, it is prefixed with that text
		// and a gap built by the previous run. The added count grows by one when that gap equals
		// one particular string.
		if (current != null)
		{
			if (pendingText.Length != 0 && previous != null)
			{
				string tail = previous.BuildGap(current.GetX() + current.GetSize().Width, spaceWidth, ref gapState);
				if (tail == PdfNamedAction.b("", 19))
				{
					addedChars++;
				}
				current.SetAddedCharCount(current.GetAddedCharCount() + addedChars);
				current.SetText(pendingText.ToString() + tail + current.GetText());
			}
			lines.Add(current);
		}
		return lines;
	}

	/// <summary>
	/// Wraps superscript, subscript and main TextElements as TextRuns tagged with their script
	/// state and passes InlineElements through unchanged. Other elements are skipped. Sorting with
	/// runComparer means the order in which the lists were added does not decide the result.
	/// </summary>
	private ArrayList CollectRuns(bool keepLayout)
	{
		ArrayList runs = new ArrayList();
		if (hasSuperscripts)
		{
			foreach (ElementEntry item in superscripts)
			{
				TextElement superscriptText = item.GetElement() as TextElement;
				if (superscriptText != null)
				{
					runs.Add(new TextRun(superscriptText, keepLayout, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscripts)
		{
			foreach (ElementEntry item2 in subscripts)
			{
				TextElement subscriptText = item2.GetElement() as TextElement;
				if (subscriptText != null)
				{
					runs.Add(new TextRun(subscriptText, keepLayout, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementEntry item3 in this)
		{
			TextElement text = item3.GetElement() as TextElement;
			if (text != null)
			{
				runs.Add(new TextRun(text, keepLayout, SuperscriptStateEnum.Regular));
				continue;
			}
			InlineElement inline = item3.GetElement() as InlineElement;
			if (inline != null)
			{
				runs.Add(inline);
			}
		}
		runs.Sort(runComparer);
		return runs;
	}

	/// <summary>
	/// Builds a new collection holding subscript entries and then superscript entries. Main
	/// elements are not included.
	/// </summary>
	internal EntryCollection FlattenEntries
	{
		get
		{
			EntryCollection entries = new EntryCollection();
			if (hasSubscripts)
			{
				foreach (ElementEntry item in subscripts)
				{
					entries.AddEntry(item);
				}
			}
			if (hasSuperscripts)
			{
				foreach (ElementEntry item2 in superscripts)
				{
					entries.AddEntry(item2);
				}
			}
			return entries;
		}
	}

	/// <summary>
	/// Without scripts, returns the base text. Otherwise it collects subscripts, main elements and
	/// superscripts, sorts them with ElementSorter, concatenates their texts and appends a fixed
	/// trailing string.
	/// </summary>
	internal override string PlainText
	{
		get
		{
			if (!hasSubscripts && !hasSuperscripts)
			{
				return base.PlainText;
			}
			ArrayList parts = new ArrayList();
			if (hasSubscripts)
			{
				for (int i = 0; i < subscripts.ElementCount(); i++)
				{
					parts.Add(subscripts.ElementAt(i));
				}
			}
			for (int j = 0; j < ElementCount(); j++)
			{
				parts.Add(base.ElementAt(j));
			}
			if (hasSuperscripts)
			{
				for (int k = 0; k < superscripts.ElementCount(); k++)
				{
					parts.Add(superscripts.ElementAt(k));
				}
			}
			ElementSorter.Sort(parts);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < parts.Count; l++)
			{
				stringBuilder.Append(((LayoutElement)parts[l]).PlainText);
			}
			stringBuilder.Append(PdfNamedAction.b("", 16));
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Undefined marks the style as not yet computed; the constructors and successful merges reset
	/// it to that value.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// Uses the main list's position when it is non-empty, then the first subscript, then the first
	/// superscript, and throws when all are empty.
	/// </summary>
	internal override PointF Position
	{
		get
		{
			if (ElementCount() != 0)
			{
				return base.Position;
			}
			if (hasSubscripts)
			{
				return subscripts.ElementAt(0).Position;
			}
			if (hasSuperscripts)
			{
				return superscripts.ElementAt(0).Position;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 10));
		}
		// The offset is measured from the base position and applied to the main list, both script
		// lists and the cached bounds, so the rectangle stays valid without recalculation.
		set
		{
			PointF offset = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
			Offset(offset);
			if (hasSubscripts)
			{
				subscripts.Offset(offset);
			}
			if (hasSuperscripts)
			{
				superscripts.Offset(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	/// <summary>
	/// Becomes true on the first AddSubscript call, even if that call then throws.
	/// </summary>
	internal bool SubscriptsEnabled
	{
		get
		{
			return hasSubscripts;
		}
	}

	/// <summary>
	/// Becomes true on the first AddSuperscript call, even if that call then throws.
	/// </summary>
	internal bool SuperscriptsEnabled
	{
		get
		{
			return hasSuperscripts;
		}
	}

	/// <summary>
	/// Sets the style threshold and run comparer shared by every instance.
	/// </summary>
	static ScriptedTextRun()
	{
		dominantStyleRatio = 0.7f;
		runComparer = TextRun.CreateComparer();
	}
}
