/// <summary>
/// Groups layout elements into one unit that also carries two side collections, superscripts and
/// subscripts, and keeps a bounding box covering all three. Constructors and MergeWith fill the
/// main sequence, while CollectLeft and CollectRight flatten incoming elements into the superscript
/// and subscript collections; each of these paths calls UpdateBounds so the cached box stays
/// current. Wrap turns the text pieces of all three collections into WordRun objects, sorts them
/// with the shared comparer and joins neighbouring runs into longer runs with computed spacing.
/// Style is derived lazily from character-count shares and is reset to Undefined by constructors
/// and by every successful merge.
/// </summary>
internal class CompositeElement : ElementSequence
{
	/// <summary>
	/// Minimum fraction of characters a style must cover, above 0.7, before DetermineStyle adopts
	/// it.
	/// </summary>
	private static readonly float styleShareThreshold;

	/// <summary>
	/// Comparer from WordRun.CreateComparer that orders the runs gathered by CollectRuns before
	/// Wrap joins them.
	/// </summary>
	private static readonly System.Collections.IComparer runComparer;

	/// <summary>
	/// Set only by CollectRight and never cleared; it guards every access to subscripts, which
	/// stays null until that first call.
	/// </summary>
	private bool hasSubscripts;

	private bool hasSuperscripts;

	/// <summary>
	/// Holds elements added by CollectLeft, flattened so it contains only text elements or the main
	/// children of merged composites.
	/// </summary>
	private ElementSequence superscripts;

	private ElementSequence subscripts;

	/// <summary>
	/// Cached box returned by Bounds; rebuilt by UpdateBounds and shifted in place by the Location
	/// setter.
	/// </summary>
	private System.Drawing.RectangleF bounds;

	/// <summary>
	/// Cached aggregate style; the Style getter recomputes it only while it equals the enum's
	/// default value.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	internal CompositeElement(ElementSequence source)
	{
		int num = 0;
		// Adds the source items one by one and recomputes bounds after each, so the box grows with
		// every element.
		while (true)
		{
			if (num >= source.Count())
			{
				break;
			}
			((ElementContainer)this).Add(source.ElementAt(num));
			UpdateBounds();
			num++;
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeElement(FragmentList fragments)
	{
		foreach (ElementWrapper wrapper in fragments)
		{
			((ElementContainer)this).Add(wrapper.Element());
			// The wrapper is detached only after its element is added here, moving each fragment
			// out of its previous owner.
			wrapper.Detach();
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeElement(System.Collections.ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeElement(TextElement text)
		: base((LayoutElement)text)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(RenderContext context)
	{
		// The base content is drawn first; frames for the body, then subscripts, then superscripts
		// are drawn over it.
		base.Render(context);
		ElementPainter.DrawFrame(context, Bounds, ElementPainter.BodyFrame);
		if (hasSubscripts)
		{
			((LayoutElement)subscripts).Render(context);
			ElementPainter.DrawFrame(context, subscripts.Bounds, ElementPainter.SubscriptFrame);
		}
		if (hasSuperscripts)
		{
			((LayoutElement)superscripts).Render(context);
			ElementPainter.DrawFrame(context, superscripts.Bounds, ElementPainter.SuperscriptFrame);
		}
	}

	internal override bool MergeWith(LayoutElement element)
	{
		bool result = true;
		// Text and inline pieces go through the base merge, and this method still reports true for
		// them.
		if (element is TextElement || element is InlineElement)
		{
			base.MergeWith(element);
		}
		else
		{
			CompositeElement composite = element as CompositeElement;
			if (composite != null)
			{
				for (int i = 0; i < composite.Count(); i++)
				{
					((ElementContainer)this).Add(((ElementSequence)composite).ElementAt(i));
				}
				// The other composite's subscripts are added through CollectRight and its
				// superscripts through CollectLeft, so each lands in the matching collection here.
				if (composite.hasSubscripts)
				{
					for (int i = 0; i < composite.subscripts.Count(); i++)
					{
						CollectRight(composite.subscripts.ElementAt(i));
					}
				}
				if (composite.hasSuperscripts)
				{
					for (int i = 0; i < composite.superscripts.Count(); i++)
					{
						CollectLeft(composite.superscripts.ElementAt(i));
					}
				}
			}
			else
			{
				ElementSequence sequence = element as ElementSequence;
				if (sequence != null)
				{
					foreach (ElementWrapper wrapper in sequence)
					{
						((ElementContainer)this).Add(wrapper.Element());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementWrapper wrapper in group)
						{
							((ElementContainer)this).Add(wrapper.Element());
						}
					}
					else
					{
						// Any other kind is refused; nothing is added and bounds and style stay as
						// they were.
						result = false;
					}
				}
			}
		}
		// A successful merge changes the contents, so bounds are rebuilt and the cached style is
		// reset for lazy recomputation.
		if (result)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	internal void CollectLeft(LayoutElement element)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new ElementSequence();
		}
		// Text goes in directly; a composite is flattened so that its main, subscript and
		// superscript elements all land in superscripts, and any other type throws.
		if (element is TextElement)
		{
			((ElementContainer)superscripts).Add(element);
		}
		else
		{
			if (!(element is CompositeElement))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decrypt("⚷◥♔╭", 12));
			}
			CompositeElement composite = (CompositeElement)element;
			for (int i = 0; i < composite.Count(); i++)
			{
				((ElementContainer)superscripts).Add(((ElementSequence)composite).ElementAt(i));
			}
			if (composite.hasSubscripts)
			{
				for (int i = 0; i < composite.subscripts.Count(); i++)
				{
					((ElementContainer)superscripts).Add(composite.subscripts.ElementAt(i));
				}
			}
			if (composite.hasSuperscripts)
			{
				for (int i = 0; i < composite.superscripts.Count(); i++)
				{
					((ElementContainer)superscripts).Add(composite.superscripts.ElementAt(i));
				}
			}
		}
		UpdateBounds();
	}

	internal void CollectRight(LayoutElement element)
	{
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new ElementSequence();
		}
		// Same flattening as CollectLeft, but into the subscript collection, so a merged
		// composite's superscripts end up here too.
		if (element is TextElement)
		{
			((ElementContainer)subscripts).Add(element);
		}
		else
		{
			if (!(element is CompositeElement))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decrypt("⚷◥♔╭", 19));
			}
			CompositeElement composite = (CompositeElement)element;
			for (int i = 0; i < composite.Count(); i++)
			{
				((ElementContainer)subscripts).Add(((ElementSequence)composite).ElementAt(i));
			}
			if (composite.hasSubscripts)
			{
				for (int i = 0; i < composite.subscripts.Count(); i++)
				{
					((ElementContainer)subscripts).Add(composite.subscripts.ElementAt(i));
				}
			}
			if (composite.hasSuperscripts)
			{
				for (int i = 0; i < composite.superscripts.Count(); i++)
				{
					((ElementContainer)subscripts).Add(composite.superscripts.ElementAt(i));
				}
			}
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		// Starts from the main content area and only grows it: superscripts may raise the top,
		// subscripts may lower the bottom, and both may widen left or right. Example: box Y=10,
		// Height=20, superscript top at 6 gives Height 24 and Y 6.
		base.RecalculateBounds();
		bounds = contentArea.ToRectangle();
		if (hasSuperscripts)
		{
			for (int i = 0; i < superscripts.Count(); i++)
			{
				System.Drawing.RectangleF part = superscripts.ElementAt(i).Bounds;
				if (bounds.Top > part.Top)
				{
					bounds.Height += bounds.Top - part.Top;
					bounds.Y = part.Y;
				}
				if (bounds.Left > part.Left)
				{
					bounds.Width += bounds.Left - part.Left;
					bounds.X = part.X;
				}
				if (bounds.Right < part.Right)
				{
					bounds.Width += part.Right - bounds.Right;
				}
			}
		}
		if (hasSubscripts)
		{
			for (int i = 0; i < subscripts.Count(); i++)
			{
				System.Drawing.RectangleF part = subscripts.ElementAt(i).Bounds;
				if (bounds.Bottom < part.Bottom)
				{
					bounds.Height += part.Bottom - bounds.Bottom;
				}
				if (bounds.Left > part.Left)
				{
					bounds.Width += bounds.Left - part.Left;
					bounds.X = part.X;
				}
				if (bounds.Right < part.Right)
				{
					bounds.Width += part.Right - bounds.Right;
				}
			}
		}
	}

	private void DetermineStyle()
	{
		// Slots 0, 1 and 2 count characters in Regular, Bold and Italic elements; a bold italic
		// element counts toward both slots 1 and 2.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count(); i++)
		{
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += base.ElementAt(i).Text.Length;
			}
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += base.ElementAt(i).Text.Length;
			}
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += base.ElementAt(i).Text.Length;
			}
			totalLength += base.ElementAt(i).Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Turns counts into fractions of all characters. Example: 8 bold and 2 regular
			// characters give Bold 0.8 and Regular 0.2, so only Bold passes the threshold. With no
			// text every share becomes NaN, nothing passes and the style becomes Mixed.
			shares[i] /= totalLength;
		}
		bool matched = false;
		for (int i = 0; i < 3; i++)
		{
			if (!(shares[i] > styleShareThreshold))
			{
				continue;
			}
			switch (i)
			{
			case 0:
				// Flags are OR-ed onto the current style value, so more than one can be set when
				// shares overlap.
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				matched = true;
				break;
			case 1:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				matched = true;
				break;
			case 2:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				matched = true;
				break;
			}
		}
		if (!matched)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override System.Drawing.RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal System.Collections.ArrayList Wrap(bool preserveLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceWidth)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		// An empty composite yields an empty list without building runs.
		if (IsEmpty())
		{
			return result;
		}
		System.Collections.ArrayList runs = CollectRuns(preserveLayout);
		System.Text.StringBuilder pending = new System.Text.StringBuilder(Count());
		// current is the last run seen; pending collects its text, plus any gap text, while
		// following runs continue the same word.
		WordRun current = null;
		WordRun previous = null;
		int spacingLength = 0;
		float carry = 0f;
		for (int index = 0; index < runs.Count; index++)
		{
			WordRun run = runs[index] as WordRun;
			if (run == null)
			{
				InlineElement inline = runs[index] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						pending.Append(current.Text());
						// Padding is only added in the default recognition mode.
						if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							System.Text.StringBuilder padding = new System.Text.StringBuilder();
							// Converts the gap into spaces by character widths; the right edges of
							// the inline element and the run are compared. Example: gap 10 and
							// width 4 give ratio 2.5, so 2 spaces; gap 11 gives 2.75, so 3.
							float gap = inline.Bounds.Right - current.Bounds().Right;
							float charWidth = current.CharacterWidth();
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)System.Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							pending.Append(padding.ToString());
						}
						current.SetText(pending.ToString());
						current.SetCharacterCount(current.CharacterCount() + spacingLength);
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetReferencePosition(run.ReferencePosition());
						}
						result.Add(current);
					}
					// An inline element closes the current word: buffers are cleared and the
					// inline is emitted after it.
					previous = null;
					current = null;
					result.Add(inline);
					pending.Length = 0;
					spacingLength = 0;
				}
			}
			else
			{
				// Only the first run gets spacing measured from lineStart; carry is passed by
				// reference through every SpacingBefore call in this method.
				if (index == 0)
				{
					string leading = run.SpacingBefore(lineStart, spaceWidth, ref carry);
					if (leading.Length > 0)
					{
						run.SetText(string.Concat(leading, run.Text()));
					}
				}
				if (current != null)
				{
					pending.Append(current.Text());
					string gapText = run.SpacingBefore(current.Left() + current.Size().Width, spaceWidth, ref carry);
					spacingLength += gapText.Length;
					if (gapText.Length > 0)
					{
						pending.Append(gapText);
					}
					// When the new run does not follow current, the accumulated text plus spacing
					// count is written into current and it is emitted; otherwise pending keeps
					// growing.
					if (!run.Follows(current))
					{
						current.SetText(pending.ToString());
						current.SetCharacterCount(current.CharacterCount() + spacingLength);
						pending.Length = 0;
						spacingLength = 0;
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetReferencePosition(run.ReferencePosition());
						}
						result.Add(current);
					}
				}
			}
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
		// The last run is emitted with any remaining pending text and a joint computed through
		// previous placed in front of its own text; a single-space joint is added to the character
		// count.
		if (pending.Length != 0 && previous != null)
		{
			string joint = previous.SpacingBefore(current.Left() + current.Size().Width, spaceWidth, ref carry);
			if (joint == " ")
			{
				spacingLength++;
			}
			current.SetCharacterCount(current.CharacterCount() + spacingLength);
			current.SetText(string.Concat(pending.ToString(), joint, current.Text()));
		}
		result.Add(current);
		return result;
	}

	private System.Collections.ArrayList CollectRuns(bool preserveLayout)
	{
		System.Collections.ArrayList runs = new System.Collections.ArrayList();
		// Superscript, then subscript, then main text become WordRuns tagged with their script
		// state; inline elements are kept as they are, and the comparer then orders everything
		// together.
		if (hasSuperscripts)
		{
			foreach (ElementWrapper wrapper in superscripts)
			{
				TextElement text = wrapper.Element() as TextElement;
				if (text != null)
				{
					runs.Add(new WordRun(text, preserveLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscripts)
		{
			foreach (ElementWrapper wrapper in subscripts)
			{
				TextElement text = wrapper.Element() as TextElement;
				if (text != null)
				{
					runs.Add(new WordRun(text, preserveLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper wrapper in this)
		{
			TextElement text = wrapper.Element() as TextElement;
			if (text != null)
			{
				runs.Add(new WordRun(text, preserveLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = wrapper.Element() as InlineElement;
				if (inline != null)
				{
					runs.Add(inline);
				}
			}
		}
		runs.Sort(runComparer);
		return runs;
	}

	internal FragmentList Leaves
	{
		get
		{
			// Returns the wrappers of the subscript and superscript collections only, subscripts
			// first; main elements are not included.
			FragmentList leaves = new FragmentList();
			if (hasSubscripts)
			{
				foreach (ElementWrapper wrapper in subscripts)
				{
					leaves.Add(wrapper);
				}
			}
			if (hasSuperscripts)
			{
				foreach (ElementWrapper wrapper in superscripts)
				{
					leaves.Add(wrapper);
				}
			}
			return leaves;
		}
	}

	internal override string Text
	{
		get
		{
			// Without side parts the base text is used; otherwise all pieces are sorted by
			// position via ElementOrdering before their text is joined.
			if (!(hasSubscripts | hasSuperscripts))
			{
				return base.Text;
			}
			System.Collections.ArrayList parts = new System.Collections.ArrayList();
			for (int i = 0; i < Count(); i++)
			{
				parts.Add(base.ElementAt(i));
			}
			if (hasSubscripts)
			{
				for (int i = 0; i < subscripts.Count(); i++)
				{
					parts.Add(subscripts.ElementAt(i));
				}
			}
			if (hasSuperscripts)
			{
				for (int i = 0; i < superscripts.Count(); i++)
				{
					parts.Add(superscripts.ElementAt(i));
				}
			}
			ElementOrdering.SortByPosition(parts);
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			for (int i = 0; i < parts.Count; i++)
			{
				builder.Append(((LayoutElement)parts[i]).Text);
			}
			builder.Append(LanvoDex.Actions.PdfNamedAction.Decrypt("", 10));
			return builder.ToString();
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			// Computed on first read after construction or merge, then served from the cache.
			if (style == default(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle))
			{
				DetermineStyle();
			}
			return style;
		}
	}

	internal override System.Drawing.PointF Location
	{
		get
		{
			// With an empty main sequence the first subscript, then the first superscript, gives
			// the location; with all three empty it throws.
			if (Count() != 0)
			{
				return base.Location;
			}
			if (hasSubscripts)
			{
				return subscripts.ElementAt(0).Location;
			}
			if (hasSuperscripts)
			{
				return superscripts.ElementAt(0).Location;
			}
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decrypt("", 10));
		}
		set
		{
			// Moves by the difference from the base location. Example: base at (5,5) and target
			// (8,2) give an offset of (3,-3), applied to the main content, the subscripts and the
			// superscripts.
			float x = value.X;
			System.Drawing.PointF pointF = base.Location;
			float x2 = x - pointF.X;
			float y = value.Y;
			System.Drawing.PointF pointF2 = base.Location;
			System.Drawing.PointF location = new System.Drawing.PointF(x2, y - pointF2.Y);
			Offset(location);
			if (hasSubscripts)
			{
				subscripts.Offset(location);
			}
			if (hasSuperscripts)
			{
				superscripts.Offset(location);
			}
			// The cached box is shifted rather than rebuilt, which matches the offset applied to
			// every part.
			bounds.X += location.X;
			bounds.Y += location.Y;
		}
	}

	internal bool HasLeftPart
	{
		get
		{
			// Reports whether the subscript collection is in use.
			return hasSubscripts;
		}
	}

	internal bool HasRightPart
	{
		get
		{
			// Reports whether the superscript collection is in use.
			return hasSuperscripts;
		}
	}

	static CompositeElement()
	{
		// The comparer is created once and shared by every instance's CollectRuns call.
		styleShareThreshold = 0.7f;
		runComparer = WordRun.CreateComparer();
	}
}
