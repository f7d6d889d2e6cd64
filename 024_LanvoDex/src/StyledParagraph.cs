/*
 * Groups text elements into a paragraph-like sequence with an optional prefix run (treated as
 * superscript) and an optional suffix run (treated as subscript) kept apart from the body. Every
 * way of adding content flattens nested paragraphs, sequences and groups into individual elements,
 * then recomputes the cached bounds and clears the cached font style so it is rebuilt lazily on
 * the next read. BreakLines turns body, prefix and suffix elements into sorted LineBox objects and
 * merges consecutive continuation lines into one content string with computed spacing. Text,
 * Location, Children and SetLocation each combine the body with whichever of the prefix and suffix
 * runs exist.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledParagraph : PathSequence
{
	internal StyledParagraph(PathSequence sequence)
	{
		for (int i = 0; i < sequence.SegmentCount; i++)
		{
			((ElementContainer)this).Add(sequence.GetElement(i));
			// Bounds are recomputed after every copied element, so they are current once the loop
			// ends.
			UpdateBounds();
		}
		_fontStyle = FontStyle.Undefined;
	}

	internal StyledParagraph(ElementCollection items)
	{
		foreach (ElementItem item in items)
		{
			((ElementContainer)this).Add(item.Element);
			// Each source item is marked consumed as it is copied into this paragraph.
			item.MarkConsumed();
			UpdateBounds();
		}
		_fontStyle = FontStyle.Undefined;
	}

	internal StyledParagraph(ArrayList line)
		: base(line)
	{
		UpdateBounds();
		_fontStyle = FontStyle.Undefined;
	}

	internal StyledParagraph(TextElement element)
		: base((PageElement2)element)
	{
		UpdateBounds();
		_fontStyle = FontStyle.Undefined;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		// The body outline is drawn after the base content; the suffix and prefix are then each
		// rendered and outlined with their own style.
		RenderHelper.DrawBounds(context, Bounds, RenderHelper.BodyStyle);
		if (_hasSuffix)
		{
			((PageElement2)_suffix).Render(context);
			RenderHelper.DrawBounds(context, _suffix.Bounds, RenderHelper.SuffixStyle);
		}
		if (_hasPrefix)
		{
			((PageElement2)_prefix).Render(context);
			RenderHelper.DrawBounds(context, _prefix.Bounds, RenderHelper.PrefixStyle);
		}
	}

	/// <summary>
	/// Returns false and leaves the paragraph unchanged when the element is none of the handled
	/// types; only a successful add refreshes bounds and the font style cache.
	/// </summary>
	internal override bool Add(PageElement2 element)
	{
		bool added = true;
		if (element is TextElement || element is TextBlock)
		{
			base.Add(element);
		}
		else
		{
			// A nested paragraph is flattened: its body joins this body, while its suffix and
			// prefix elements go through AddSuffix and AddPrefix so they keep their role.
			StyledParagraph paragraph = element as StyledParagraph;
			if (paragraph != null)
			{
				for (int i = 0; i < paragraph.SegmentCount; i++)
				{
					((ElementContainer)this).Add(paragraph.GetElement(i));
				}
				if (paragraph._hasSuffix)
				{
					for (int i = 0; i < paragraph._suffix.SegmentCount; i++)
					{
						AddSuffix(paragraph._suffix.GetElement(i));
					}
				}
				if (paragraph._hasPrefix)
				{
					for (int i = 0; i < paragraph._prefix.SegmentCount; i++)
					{
						AddPrefix(paragraph._prefix.GetElement(i));
					}
				}
			}
			else
			{
				PathSequence sequence = element as PathSequence;
				if (sequence != null)
				{
					foreach (ElementItem item in sequence)
					{
						((ElementContainer)this).Add(item.Element);
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementItem item in group)
						{
							((ElementContainer)this).Add(item.Element);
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
			// Resetting to Undefined makes the FontStyle getter recompute the dominant style from
			// the new content.
			_fontStyle = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Accepts only a TextElement or a StyledParagraph; a paragraph's body, suffix and prefix
	/// elements are all flattened into this prefix, and any other type throws.
	/// </summary>
	internal void AddPrefix(PageElement2 element)
	{
		_hasPrefix = true;
		if (_prefix == null)
		{
			_prefix = new PathSequence();
		}
		if (element is TextElement)
		{
			((ElementContainer)_prefix).Add(element);
		}
		else if (element is StyledParagraph)
		{
			StyledParagraph paragraph = (StyledParagraph)element;
			for (int i = 0; i < paragraph.SegmentCount; i++)
			{
				((ElementContainer)_prefix).Add(paragraph.GetElement(i));
			}
			if (paragraph._hasSuffix)
			{
				for (int i = 0; i < paragraph._suffix.SegmentCount; i++)
				{
					((ElementContainer)_prefix).Add(paragraph._suffix.GetElement(i));
				}
			}
			if (paragraph._hasPrefix)
			{
				for (int i = 0; i < paragraph._prefix.SegmentCount; i++)
				{
					((ElementContainer)_prefix).Add(paragraph._prefix.GetElement(i));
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
	/// Mirrors AddPrefix but collects into the suffix run, again merging all three runs of a nested
	/// paragraph into it.
	/// </summary>
	internal void AddSuffix(PageElement2 element)
	{
		_hasSuffix = true;
		if (_suffix == null)
		{
			_suffix = new PathSequence();
		}
		if (element is TextElement)
		{
			((ElementContainer)_suffix).Add(element);
		}
		else if (element is StyledParagraph)
		{
			StyledParagraph paragraph = (StyledParagraph)element;
			for (int i = 0; i < paragraph.SegmentCount; i++)
			{
				((ElementContainer)_suffix).Add(paragraph.GetElement(i));
			}
			if (paragraph._hasSuffix)
			{
				for (int i = 0; i < paragraph._suffix.SegmentCount; i++)
				{
					((ElementContainer)_suffix).Add(paragraph._suffix.GetElement(i));
				}
			}
			if (paragraph._hasPrefix)
			{
				for (int i = 0; i < paragraph._prefix.SegmentCount; i++)
				{
					((ElementContainer)_suffix).Add(paragraph._prefix.GetElement(i));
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
	/// Starts from RectangleHelper.CreateEmpty and grows only from prefix and suffix elements:
	/// prefix elements may raise the top edge, suffix elements may lower the bottom edge, and both
	/// may widen left and right.
	/// </summary>
	private void UpdateBounds()
	{
		base.InvalidateLayout();
		_bounds = RectangleHelper.CreateEmpty();
		if (_hasPrefix)
		{
			for (int i = 0; i < _prefix.SegmentCount; i++)
			{
				RectangleF elementBounds = _prefix.GetElement(i).Bounds;
				if (_bounds.Top > elementBounds.Top)
				{
					// Moving the top up keeps the bottom edge fixed, so the height grows by the
					// same amount the top moves.
					_bounds.Height += _bounds.Top - elementBounds.Top;
					_bounds.Y = elementBounds.Y;
				}
				if (_bounds.Left > elementBounds.Left)
				{
					_bounds.Width += _bounds.Left - elementBounds.Left;
					_bounds.X = elementBounds.X;
				}
				if (_bounds.Right < elementBounds.Right)
				{
					_bounds.Width += elementBounds.Right - _bounds.Right;
				}
			}
		}
		if (_hasSuffix)
		{
			for (int i = 0; i < _suffix.SegmentCount; i++)
			{
				RectangleF elementBounds = _suffix.GetElement(i).Bounds;
				if (_bounds.Bottom < elementBounds.Bottom)
				{
					_bounds.Height += elementBounds.Bottom - _bounds.Bottom;
				}
				if (_bounds.Left > elementBounds.Left)
				{
					_bounds.Width += _bounds.Left - elementBounds.Left;
					_bounds.X = elementBounds.X;
				}
				if (_bounds.Right < elementBounds.Right)
				{
					_bounds.Width += elementBounds.Right - _bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Weighs each style by character count: with 100 characters of which 75 are bold, the bold
	/// ratio is 0.75, which exceeds 0.7, so Bold is set.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] ratios = new float[3];
		int totalLength = 0;
		for (int i = 0; i < SegmentCount; i++)
		{
			// Styles are tested as flags, so one element can count toward several ratios at once.
			if ((base.GetElement(i).FontStyle & FontStyle.Regular) == FontStyle.Regular)
			{
				ratios[0] += base.GetElement(i).Text.Length;
			}
			if ((base.GetElement(i).FontStyle & FontStyle.Bold) == FontStyle.Bold)
			{
				ratios[1] += base.GetElement(i).Text.Length;
			}
			if ((base.GetElement(i).FontStyle & FontStyle.Italic) == FontStyle.Italic)
			{
				ratios[2] += base.GetElement(i).Text.Length;
			}
			totalLength += base.GetElement(i).Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			ratios[i] /= totalLength;
		}
		bool flag = false;
		// More than one style can pass the threshold and be combined with OR; when none passes,
		// the result is Mixed.
		for (int i = 0; i < 3; i++)
		{
			if (ratios[i] > DominantStyleRatio)
			{
				switch (i)
				{
					case 0:
						_fontStyle |= FontStyle.Regular;
						flag = true;
						break;
					case 1:
						_fontStyle |= FontStyle.Bold;
						flag = true;
						break;
					case 2:
						_fontStyle |= FontStyle.Italic;
						flag = true;
						break;
				}
			}
		}
		if (!flag)
		{
			_fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return _bounds;
		}
	}

	/// <summary>
	/// Returns body, prefix and suffix lines in sorted order, with consecutive continuation lines
	/// merged into one LineBox and TextBlocks passed through as separators.
	/// </summary>
	internal ArrayList BreakLines(bool subset, RecognitionMode status, float pageWidth, float xPlus)
	{
		ArrayList result = new ArrayList();
		// When AllElementsNonEmpty is true, an empty list is returned without building any lines.
		if (AllElementsNonEmpty)
		{
			return result;
		}
		ArrayList list = CollectLines(subset);
		StringBuilder stringBuilder = new StringBuilder(SegmentCount);
		LineBox current = null;
		LineBox previous = null;
		int extraLength = 0;
		float widthExceptionVal = 0f;
		for (int index = 0; index < list.Count; index++)
		{
			LineBox line = list[index] as LineBox;
			if (line != null)
			{
				if (index == 0)
				{
					// Only the first line gets leading spacing, measured against the page width.
					string leading = line.GetSpacing(pageWidth, xPlus, ref widthExceptionVal);
					if (leading.Length > 0)
					{
						line.SetContent(leading + line.Content);
					}
				}
				if (current != null)
				{
					// The previous line's content and the spacing up to this line are buffered;
					// the previous line is emitted only once this line is not its continuation.
					stringBuilder.Append(current.Content);
					string spacing = line.GetSpacing(current.Left + current.Size.Width, xPlus, ref widthExceptionVal);
					extraLength += spacing.Length;
					if (spacing.Length > 0)
					{
						stringBuilder.Append(spacing);
					}
					if (!line.IsContinuationOf(current))
					{
						current.SetContent(stringBuilder.ToString());
						current.SetExtraLength(current.ExtraLength + extraLength);
						stringBuilder.Length = 0;
						extraLength = 0;
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(line.Baseline);
						}
						result.Add(current);
					}
				}
			}
			else
			{
				TextBlock block = list[index] as TextBlock;
				if (block != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Content);
						// Padding spaces are added only when status equals the default
						// RecognitionMode.
						if (status == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = block.Bounds.Right - current.Bounds.Right;
							float charWidth = current.AverageCharWidth;
							// The gap is measured in average character widths: a gap of 11 with
							// width 4 gives 2.75, whose fraction exceeds 0.6, so 3 spaces; a gap
							// of 10 gives 2.5, so 2 spaces; a ratio of 0.6 or less adds none.
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetContent(stringBuilder.ToString());
						current.SetExtraLength(current.ExtraLength + extraLength);
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(line.Baseline);
						}
						result.Add(current);
					}
					// A TextBlock ends any pending merge, so the next line starts a fresh run.
					previous = null;
					current = null;
					result.Add(block);
					stringBuilder.Length = 0;
					extraLength = 0;
				}
			}
			// previous always trails current by one line, which the final merge below relies on.
			if (current != null)
			{
				previous = current;
			}
			current = line;
		}
		if (current == null)
		{
			return result;
		}
		// With nothing buffered, or no earlier line, the last line is emitted as it is.
		if (stringBuilder.Length == 0 || previous == null)
		{
			result.Add(current);
			return result;
		}
		string trailing = previous.GetSpacing(current.Left + current.Size.Width, xPlus, ref widthExceptionVal);
		if (trailing == "")
		{
			extraLength++;
		}
		current.SetExtraLength(current.ExtraLength + extraLength);
		// The buffered text, the trailing spacing and the last line's own content are joined into
		// the last line.
		current.SetContent(stringBuilder.ToString() + trailing + current.Content);
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Prefix elements become Superscript lines, suffix elements Subscript lines and body text
	/// Regular lines; body TextBlocks are kept as they are and other elements are dropped before
	/// sorting with LineComparer.
	/// </summary>
	private ArrayList CollectLines(bool subset)
	{
		ArrayList arrayList = new ArrayList();
		if (_hasPrefix)
		{
			foreach (ElementItem item in _prefix)
			{
				TextElement textElement = item.Element as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new LineBox(textElement, subset, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (_hasSuffix)
		{
			foreach (ElementItem item in _suffix)
			{
				TextElement textElement = item.Element as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new LineBox(textElement, subset, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementItem item in this)
		{
			TextElement textElement = item.Element as TextElement;
			if (textElement != null)
			{
				arrayList.Add(new LineBox(textElement, subset, SuperscriptStateEnum.Regular));
			}
			else
			{
				TextBlock textBlock = item.Element as TextBlock;
				if (textBlock != null)
				{
					arrayList.Add(textBlock);
				}
			}
		}
		arrayList.Sort(LineComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns suffix items followed by prefix items; body elements are not included.
	/// </summary>
	internal ElementCollection Children
	{
		get
		{
			ElementCollection result = new ElementCollection();
			if (_hasSuffix)
			{
				foreach (ElementItem item in _suffix)
				{
					result.Add(item);
				}
			}
			if (_hasPrefix)
			{
				foreach (ElementItem item in _prefix)
				{
					result.Add(item);
				}
			}
			return result;
		}
	}

	internal override string Text
	{
		get
		{
			// Without prefix or suffix the base text is used unchanged; otherwise all three runs
			// are sorted by position so that the text follows the page layout.
			if (!(_hasSuffix | _hasPrefix))
			{
				return base.Text;
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < SegmentCount; i++)
			{
				elements.Add(base.GetElement(i));
			}
			if (_hasSuffix)
			{
				for (int i = 0; i < _suffix.SegmentCount; i++)
				{
					elements.Add(_suffix.GetElement(i));
				}
			}
			if (_hasPrefix)
			{
				for (int i = 0; i < _prefix.SegmentCount; i++)
				{
					elements.Add(_prefix.GetElement(i));
				}
			}
			ElementUtil.SortByPosition(elements);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
			{
				stringBuilder.Append(((PageElement2)elements[i]).Text);
			}
			stringBuilder.Append("");
			return stringBuilder.ToString();
		}
	}

	internal new RectangleF ContentBounds
	{
		get
		{
			return base.ContentBounds;
		}
	}

	internal override FontStyle FontStyle
	{
		get
		{
			if (_fontStyle == FontStyle.Undefined)
			{
				ComputeFontStyle();
			}
			return _fontStyle;
		}
	}

	/// <summary>
	/// Falls back to the first suffix element and then the first prefix element when the body is
	/// empty, and throws when no run exists.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (SegmentCount != 0)
			{
				return base.Location;
			}
			if (_hasSuffix)
			{
				return _suffix.GetElement(0).Location;
			}
			if (_hasPrefix)
			{
				return _prefix.GetElement(0).Location;
			}
			throw new InvalidOperationException("SPRInline elements not containing any elements");
		}
	}

	internal override void SetLocation(PointF location)
	{
		// The offset is taken from the base location, then applied to the body, the suffix, the
		// prefix and the cached bounds alike.
		PointF offset = new PointF(location.X - base.Location.X, location.Y - base.Location.Y);
		Offset(offset);
		if (_hasSuffix)
		{
			_suffix.Offset(offset);
		}
		if (_hasPrefix)
		{
			_prefix.Offset(offset);
		}
		_bounds.X += offset.X;
		_bounds.Y += offset.Y;
	}

	internal bool HasSuffix
	{
		get
		{
			return _hasSuffix;
		}
	}

	internal bool HasPrefix
	{
		get
		{
			return _hasPrefix;
		}
	}

	static StyledParagraph()
	{
		// The dominant-style threshold is a fraction of the total character count.
		DominantStyleRatio = 0.7f;
		LineComparer = LineBox.CreateComparer();
	}

	private static float DominantStyleRatio;
	private static IComparer LineComparer;
	private bool _hasPrefix;
	private bool _hasSuffix;
	private PathSequence _prefix;
	private PathSequence _suffix;
	private RectangleF _bounds;
	/// <summary>
	/// Undefined marks the cached style as stale; FontStyle recomputes it on the next read.
	/// </summary>
	private FontStyle _fontStyle;
}
