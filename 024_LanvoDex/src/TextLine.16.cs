/*
 * Holds one line of recognized page text: main-line runs and inline objects in the base
 * collection, plus optional separate collections of superscript and subscript runs. Adding content
 * through the constructors, TryAdd, AddSuperscript or AddSubscript recalculates a cached bounding
 * rectangle that stretches the base bounds to cover the script elements. Wrap merges all three
 * groups into sorted segments and joins neighbours into output strings with computed spacing.
 * Text, Children and Location treat the scripts as part of the line. The font style is computed
 * lazily, and TryAdd resets it to Undefined whenever it accepts new content.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal class TextLine : ElementCollection
{
	/// <summary>
	/// A style counts for the whole line only when more than 70% of its characters carry it; see
	/// UpdateStyle.
	/// </summary>
	private const float StyleShareThreshold = 0.7f;
	/// <summary>
	/// Shared comparer that GetSegments uses to order segments before Wrap walks them.
	/// </summary>
	private static IComparer segmentComparer = ScriptSegment.CreateComparer();
	/// <summary>
	/// Set by the first AddSubscript or AddSuperscript call and never cleared; it guards each use
	/// of the matching collection, which stays null until then.
	/// </summary>
	private bool hasSubscript;
	private bool hasSuperscript;
	private ElementCollection superscripts;
	private ElementCollection subscripts;
	/// <summary>
	/// Cached union of the base bounds and all script bounds, refreshed by UpdateBounds and shifted
	/// directly by the Location setter.
	/// </summary>
	private RectangleF bounds;
	private FontStyle style;

	internal TextLine(ElementCollection elements)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			((IElementContainer)this).Add(elements[i]);
			// Bounds are recomputed after every added element, so the cache matches the contents
			// at each step.
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextLine(PageElementList elements)
	{
		foreach (ElementEntry entry in elements)
		{
			((IElementContainer)this).Add(entry.Element);
			// Detach is called on each entry after its element has been added here.
			entry.Detach();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements) : base(elements)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextLine(TextRun run) : base(run)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		DebugDrawing.DrawBounds(context, Bounds, DebugDrawing.LinePen);
		if (hasSubscript)
		{
			subscripts.Render(context);
			DebugDrawing.DrawBounds(context, subscripts.Bounds, DebugDrawing.SubscriptPen);
		}
		if (hasSuperscript)
		{
			superscripts.Render(context);
			DebugDrawing.DrawBounds(context, superscripts.Bounds, DebugDrawing.SuperscriptPen);
		}
	}

	/// <summary>
	/// Adds runs and inline objects directly, merges another TextLine together with its scripts,
	/// and flattens a collection or sequence into its elements. Any other element returns false and
	/// leaves bounds and style untouched.
	/// </summary>
	internal override bool TryAdd(FlowElement element)
	{
		bool added = true;
		if (element is TextRun || element is InlineObject)
		{
			base.TryAdd(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.Count; i++)
				{
					((IElementContainer)this).Add(line[i]);
				}
				// The merged line's scripts go through AddSubscript and AddSuperscript, so this
				// line's flags and collections are created as needed.
				if (line.hasSubscript)
				{
					for (int i = 0; i < line.subscripts.Count; i++)
					{
						AddSubscript(line.subscripts[i]);
					}
				}
				if (line.hasSuperscript)
				{
					for (int i = 0; i < line.superscripts.Count; i++)
					{
						AddSuperscript(line.superscripts[i]);
					}
				}
			}
			else
			{
				ElementCollection collection = element as ElementCollection;
				if (collection != null)
				{
					foreach (ElementEntry entry in collection)
					{
						((IElementContainer)this).Add(entry.Element);
					}
				}
				else
				{
					ElementSequence sequence = element as ElementSequence;
					if (sequence != null)
					{
						foreach (ElementEntry entry in sequence)
						{
							((IElementContainer)this).Add(entry.Element);
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		// Resetting the style makes the next Style read recompute it from the new contents.
		if (added)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// A TextLine argument is flattened: its base elements, subscripts and superscripts all become
	/// superscripts of this line. Any type other than TextRun or TextLine throws, but the flag is
	/// set before that check.
	/// </summary>
	internal void AddSuperscript(FlowElement element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementCollection();
		}
		if (element is TextRun)
		{
			((IElementContainer)superscripts).Add(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.Count; i++)
			{
				((IElementContainer)superscripts).Add(line[i]);
			}
			if (line.hasSubscript)
			{
				for (int i = 0; i < line.subscripts.Count; i++)
				{
					((IElementContainer)superscripts).Add(line.subscripts[i]);
				}
			}
			if (line.hasSuperscript)
			{
				for (int i = 0; i < line.superscripts.Count; i++)
				{
					((IElementContainer)superscripts).Add(line.superscripts[i]);
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Same as AddSuperscript, but everything lands in the subscript collection.
	/// </summary>
	internal void AddSubscript(FlowElement element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementCollection();
		}
		if (element is TextRun)
		{
			((IElementContainer)subscripts).Add(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.Count; i++)
			{
				((IElementContainer)subscripts).Add(line[i]);
			}
			if (line.hasSubscript)
			{
				for (int i = 0; i < line.subscripts.Count; i++)
				{
					((IElementContainer)subscripts).Add(line.subscripts[i]);
				}
			}
			if (line.hasSuperscript)
			{
				for (int i = 0; i < line.superscripts.Count; i++)
				{
					((IElementContainer)subscripts).Add(line.superscripts[i]);
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base collection's bounds and then grows them. Superscripts can raise the top
	/// and widen the left or right edge. Subscripts can lower the bottom and widen the left or
	/// right edge. For example, a base top of 100 with height 20 and a superscript top of 95 give
	/// top 95 and height 25.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		bounds = boundsBuilder.GetBounds();
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.Count; i++)
			{
				RectangleF elementBounds = superscripts[i].Bounds;
				if (bounds.Top > elementBounds.Top)
				{
					bounds.Height += bounds.Top - elementBounds.Top;
					bounds.Y = elementBounds.Y;
				}
				if (bounds.Left > elementBounds.Left)
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if (bounds.Right < elementBounds.Right)
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
		if (hasSubscript)
		{
			for (int i = 0; i < subscripts.Count; i++)
			{
				RectangleF elementBounds = subscripts[i].Bounds;
				if (bounds.Bottom < elementBounds.Bottom)
				{
					bounds.Height += elementBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > elementBounds.Left)
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if (bounds.Right < elementBounds.Right)
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Adds each base element's text length to the Regular, Bold and Italic tallies whose flag bits
	/// it carries, then divides by the total length. Each share above 0.7 is ORed into the style,
	/// and Mixed is used when none passes. For example, 8 bold characters out of 10 give 0.8, so
	/// Bold is set. Script elements are not counted.
	/// </summary>
	private void UpdateStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count; i++)
		{
			FlowElement element = base[i];
			if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += element.Text.Length;
			}
			if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += element.Text.Length;
			}
			if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += element.Text.Length;
			}
			totalLength += element.Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= totalLength;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > StyleShareThreshold)
			{
				switch (i)
				{
				case 0:
					style |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Produces output items: ScriptSegments whose Text has been extended with spacing, interleaved
	/// with InlineObjects, walked in sorted segment order. Each segment's text and the spacing
	/// before the next segment are buffered. When the next segment cannot join, the buffer becomes
	/// the current segment's text and that segment is emitted, so a joined run ends up on its last
	/// segment.
	/// </summary>
	internal ArrayList Wrap(bool mode, RecognitionMode complexMode, float lineStart, float lineWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList segments = GetSegments(mode);
		StringBuilder text = new StringBuilder(Count);
		ScriptSegment current = null;
		ScriptSegment previous = null;
		int spaceCount = 0;
		float tabOffset = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			ScriptSegment segment = segments[index] as ScriptSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first segment gets leading spacing, measured from lineStart.
					string leading = segment.GetSpacing(lineStart, lineWidth, ref tabOffset);
					if (leading.Length > 0)
					{
						segment.Text = leading + segment.Text;
					}
				}
				if (current != null)
				{
					text.Append(current.Text);
					// Spacing is measured from the right edge of the previous segment, and
					// tabOffset carries tab state across calls.
					string spacing = segment.GetSpacing(current.Left + current.Size.Width, lineWidth, ref tabOffset);
					spaceCount += spacing.Length;
					if (spacing.Length > 0)
					{
						text.Append(spacing);
					}
					if (!segment.CanJoin(current))
					{
						current.Text = text.ToString();
						current.SpaceCount += spaceCount;
						text.Length = 0;
						spaceCount = 0;
						// An emitted superscript or subscript segment takes the anchor of the
						// segment that follows it.
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							current.Anchor = segment.Anchor;
						}
						result.Add(current);
					}
				}
			}
			else
			{
				InlineObject inlineObject = segments[index] as InlineObject;
				if (inlineObject != null)
				{
					if (current != null)
					{
						text.Append(current.Text);
						// In Normal mode, the gap to the inline object is turned into spaces.
						// Units above 0.6 are floored, and one space is added when the fraction
						// exceeds 0.6. For example, a gap of 25 with SpaceWidth 10 gives 2.5,
						// which becomes 2 spaces; 2.7 becomes 3; 0.5 becomes none.
						if (complexMode == RecognitionMode.Normal)
						{
							StringBuilder spaces = new StringBuilder();
							float gap = inlineObject.Bounds.Right - current.Bounds.Right;
							double spaceUnits = gap / current.SpaceWidth;
							if (spaceUnits > 0.6f)
							{
								int wholeUnits = (int)Math.Floor(spaceUnits);
								int spaceTotal = spaceUnits - wholeUnits > 0.6f ? wholeUnits + 1 : wholeUnits;
								for (int i = 0; i < spaceTotal; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.Text = text.ToString();
						current.SpaceCount += spaceCount;
						result.Add(current);
					}
					// After an inline object, joining restarts from scratch, because previous
					// stays null and current is cleared.
					previous = null;
					current = null;
					result.Add(inlineObject);
					text.Length = 0;
					spaceCount = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		// Ends with only what was emitted so far when the walk finishes on an inline object.
		if (current == null)
		{
			return result;
		}
		// A non-empty buffer means the last segments were joined. The buffered text and spacing
		// are prepended to the final segment before it is emitted.
		if (text.Length != 0 && previous != null)
		{
			string spacing = previous.GetSpacing(current.Left + current.Size.Width, lineWidth, ref tabOffset);
			if (spacing == LanvoDex.Actions.PdfNamedAction.b("", 14))
			{
				spaceCount++;
			}
			current.SpaceCount += spaceCount;
			current.Text = text.ToString() + spacing + current.Text;
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Wraps superscript runs, then subscript runs, then base runs as ScriptSegments tagged with
	/// their state, and adds base inline objects unchanged. Script elements that are not TextRuns
	/// are skipped. The combined list is then sorted with segmentComparer.
	/// </summary>
	private ArrayList GetSegments(bool mode)
	{
		ArrayList segments = new ArrayList();
		if (hasSuperscript)
		{
			foreach (ElementEntry entry in superscripts)
			{
				TextRun run = entry.Element as TextRun;
				if (run != null)
				{
					segments.Add(new ScriptSegment(run, mode, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (ElementEntry entry in subscripts)
			{
				TextRun run = entry.Element as TextRun;
				if (run != null)
				{
					segments.Add(new ScriptSegment(run, mode, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementEntry entry in this)
		{
			TextRun run = entry.Element as TextRun;
			if (run != null)
			{
				segments.Add(new ScriptSegment(run, mode, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineObject inlineObject = entry.Element as InlineObject;
				if (inlineObject != null)
				{
					segments.Add(inlineObject);
				}
			}
		}
		segments.Sort(segmentComparer);
		return segments;
	}

	/// <summary>
	/// Builds a new list holding only the script entries, subscripts first; base elements are not
	/// included.
	/// </summary>
	internal PageElementList Children
	{
		get
		{
			PageElementList children = new PageElementList();
			if (hasSubscript)
			{
				foreach (ElementEntry entry in subscripts)
				{
					children.Add(entry);
				}
			}
			if (hasSuperscript)
			{
				foreach (ElementEntry entry in superscripts)
				{
					children.Add(entry);
				}
			}
			return children;
		}
	}

	/// <summary>
	/// Without scripts, this is the base text. Otherwise base, subscript and superscript elements
	/// are gathered, sorted by position with LayoutHelper, concatenated, and followed by a fixed
	/// suffix.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(hasSubscript || hasSuperscript))
			{
				return base.Text;
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < Count; i++)
			{
				elements.Add(base[i]);
			}
			if (hasSubscript)
			{
				for (int i = 0; i < subscripts.Count; i++)
				{
					elements.Add(subscripts[i]);
				}
			}
			if (hasSuperscript)
			{
				for (int i = 0; i < superscripts.Count; i++)
				{
					elements.Add(superscripts[i]);
				}
			}
			LayoutHelper.SortByPosition(elements);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
			{
				stringBuilder.Append(((FlowElement)elements[i]).Text);
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Computed on the first read after construction or after TryAdd reset it to Undefined.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (style == FontStyle.Undefined)
			{
				UpdateStyle();
			}
			return style;
		}
	}

	/// <summary>
	/// Uses the base location when there are base elements, otherwise the first subscript, then the
	/// first superscript; a line with none of these throws.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (Count != 0)
			{
				return base.Location;
			}
			if (hasSubscript)
			{
				return subscripts[0].Location;
			}
			if (hasSuperscript)
			{
				return superscripts[0].Location;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		// Shifts the base elements and both script collections by the difference from the current
		// base location. The cached bounds are moved by the same offset instead of being
		// recalculated.
		set
		{
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(offset);
			if (hasSubscript)
			{
				subscripts.Offset(offset);
			}
			if (hasSuperscript)
			{
				superscripts.Offset(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasSubscript
	{
		get
		{
			return hasSubscript;
		}
	}

	internal bool HasSuperscript
	{
		get
		{
			return hasSuperscript;
		}
	}
}
