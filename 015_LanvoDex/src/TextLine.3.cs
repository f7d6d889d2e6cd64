internal partial class TextLine : ElementGroup
{
	/// <summary>
	/// Copies every item of the group into this line through the base collection's AddElement (the
	/// cast skips this class's type-dispatching override) and recomputes the cached bounds after
	/// each one. At the end it resets the style to Undefined so GetFontStyle recomputes it lazily.
	/// </summary>
	internal TextLine(ElementGroup group)
	{
		int index = 0;
		while (true)
		{
			// With an empty group the loop exits at once and UpdateBounds is never called here.
			if (index >= group.Count())
			{
				break;
			}
			((ElementCollectionBase)this).AddElement(group.GetItem(index));
			this.UpdateBounds();
			index++;
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Moves each node's element into this line, then detaches the node, so the element is read
	/// before the node leaves its list.
	/// </summary>
	internal TextLine(NodeList nodes)
	{
		ElementNode node;
		// A hand-written enumerator with try/finally, so the enumerator is disposed when it
		// supports IDisposable even if adding an element throws.
		System.Collections.IEnumerator enumerator = nodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				node = (ElementNode)enumerator.Current;
				((ElementCollectionBase)this).AddElement(node.Element());
				node.Detach();
				this.UpdateBounds();
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the items, and this constructor then recomputes the bounds and
	/// clears the style cache.
	/// </summary>
	internal TextLine(System.Collections.ArrayList items) : base(items)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Wraps a single container as the line's only base item.
	/// </summary>
	internal TextLine(Container container) : base((Element2)container)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the base content and a frame around the cached line bounds, then lays out and frames
	/// the elements group or the segments group only when the matching flag shows that group
	/// exists.
	/// </summary>
	internal override void Draw(IPageCanvas canvas)
	{
		base.Draw(canvas);
		FramePainter.DrawFrame(canvas, this.GetBounds(), FramePainter.LinePen);
		if (this.startsLine)
		{
			((Element2)this.elements).ApplyLayout(canvas);
			FramePainter.DrawFrame(canvas, this.elements.GetBounds(), FramePainter.ElementsPen);
		}
		if (this.endsLine)
		{
			((Element2)this.segments).ApplyLayout(canvas);
			FramePainter.DrawFrame(canvas, this.segments.GetBounds(), FramePainter.SegmentsPen);
		}
	}

	/// <summary>
	/// Dispatches on the element's type. Containers and breaks use the base add. A TextLine is
	/// merged with its elements and segments kept in their own groups. Other groups and layouters
	/// are flattened node by node. Any other type returns false and leaves the bounds and cached
	/// style as they were.
	/// </summary>
	internal override bool AddElement(Element2 element)
	{
		bool result = true;
		if (element is Container || element is BreakElement)
		{
			base.AddElement(element);
		}
		else
		{
			// The TextLine test must come before the ElementGroup test, because a TextLine is an
			// ElementGroup and would otherwise lose its elements and segments.
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.Count(); i++)
				{
					((ElementCollectionBase)this).AddElement(line.GetItem(i));
				}
				if (line.startsLine)
				{
					for (int i = 0; i < line.elements.Count(); i++)
					{
						this.AddElement2(line.elements.GetItem(i));
					}
				}
				if (line.endsLine)
				{
					for (int i = 0; i < line.segments.Count(); i++)
					{
						this.AddToSegments(line.segments.GetItem(i));
					}
				}
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					foreach (ElementNode node in group)
					{
						((ElementCollectionBase)this).AddElement(node.Element());
					}
				}
				else
				{
					PageLayouter layouter = element as PageLayouter;
					if (layouter != null)
					{
						foreach (ElementNode node in layouter)
						{
							((ElementCollectionBase)this).AddElement(node.Element());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		// Only a successful add refreshes the bounds and marks the style as stale.
		if (result)
		{
			this.UpdateBounds();
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Sets endsLine and creates the segments group on first use, both before the type check. A
	/// call that throws on an unsupported type therefore still leaves the flag set and the group
	/// allocated.
	/// </summary>
	internal void AddToSegments(Element2 element)
	{
		this.endsLine = true;
		if (this.segments == null)
		{
			this.segments = new ElementGroup();
		}
		if (element is Container)
		{
			((ElementCollectionBase)this.segments).AddElement(element);
		}
		else
		{
			// A TextLine argument is flattened: its main items, elements and segments all go into
			// this line's single segments group.
			if (!(element is TextLine))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
			}
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.Count(); i++)
			{
				((ElementCollectionBase)this.segments).AddElement(line.GetItem(i));
			}
			if (line.startsLine)
			{
				for (int i = 0; i < line.elements.Count(); i++)
				{
					((ElementCollectionBase)this.segments).AddElement(line.elements.GetItem(i));
				}
			}
			if (line.endsLine)
			{
				for (int i = 0; i < line.segments.Count(); i++)
				{
					((ElementCollectionBase)this.segments).AddElement(line.segments.GetItem(i));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddToSegments but fills the elements group and sets startsLine. Neither method
	/// resets the cached style, which ComputeStyle derives from the main items only.
	/// </summary>
	internal void AddElement2(Element2 element)
	{
		this.startsLine = true;
		if (this.elements == null)
		{
			this.elements = new ElementGroup();
		}
		if (element is Container)
		{
			((ElementCollectionBase)this.elements).AddElement(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
			}
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.Count(); i++)
			{
				((ElementCollectionBase)this.elements).AddElement(line.GetItem(i));
			}
			if (line.startsLine)
			{
				for (int i = 0; i < line.elements.Count(); i++)
				{
					((ElementCollectionBase)this.elements).AddElement(line.elements.GetItem(i));
				}
			}
			if (line.endsLine)
			{
				for (int i = 0; i < line.segments.Count(); i++)
				{
					((ElementCollectionBase)this.elements).AddElement(line.segments.GetItem(i));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Invalidates the base cache, starts from GeometryHelper.DefaultBounds and widens that
	/// rectangle. Segments can move the top, left and right edges, and elements can move the
	/// bottom, left and right edges. Main items are not visited here.
	/// </summary>
	private void UpdateBounds()
	{
		base.Invalidate();
		this.bounds = GeometryHelper.DefaultBounds();
		if (this.endsLine)
		{
			for (int i = 0; i < this.segments.Count(); i++)
			{
				// Raising the top keeps the bottom fixed: with Top 100 and Height 20, a segment at
				// Top 90 gives Height 30 and Y 90, so the bottom stays at 120.
				if (this.bounds.Top > this.segments.GetItem(i).Bounds().Top)
				{
					this.bounds.Height += this.bounds.Top - this.segments.GetItem(i).Bounds().Top;
					this.bounds.Y = this.segments.GetItem(i).Bounds().Y;
				}
				if (this.bounds.Left > this.segments.GetItem(i).Bounds().Left)
				{
					this.bounds.Width += this.bounds.Left - this.segments.GetItem(i).Bounds().Left;
					this.bounds.X = this.segments.GetItem(i).Bounds().X;
				}
				if (this.bounds.Right < this.segments.GetItem(i).Bounds().Right)
				{
					this.bounds.Width += this.segments.GetItem(i).Bounds().Right - this.bounds.Right;
				}
			}
		}
		if (this.startsLine)
		{
			for (int i = 0; i < this.elements.Count(); i++)
			{
				// Elements only push the bottom down; growing Height leaves Top unchanged.
				if (this.bounds.Bottom < this.elements.GetItem(i).Bounds().Bottom)
				{
					this.bounds.Height += this.elements.GetItem(i).Bounds().Bottom - this.bounds.Bottom;
				}
				// With Left 50 and Width 200, an element at Left 40 gives Width 210 and X 40, so
				// the right edge stays at 250.
				if (this.bounds.Left > this.elements.GetItem(i).Bounds().Left)
				{
					this.bounds.Width += this.bounds.Left - this.elements.GetItem(i).Bounds().Left;
					this.bounds.X = this.elements.GetItem(i).Bounds().X;
				}
				if (this.bounds.Right < this.elements.GetItem(i).Bounds().Right)
				{
					this.bounds.Width += this.elements.GetItem(i).Bounds().Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the text lengths of the main items under each of the Regular, Bold and Italic flags and
	/// turns each sum into a share of the total length. Every flag whose share exceeds spaceRatio
	/// is OR-ed into the style, and Mixed is used when no flag does. For example, a bold "Hello"
	/// (5) and a regular "ab" (2) give a bold share of 5/7 ≈ 0.714 &gt; 0.7, so the style becomes
	/// Bold.
	/// </summary>
	private void ComputeStyle()
	{
		float[] lengths = new float[3];
		int total = 0;
		for (int index = 0; index < this.Count(); index++)
		{
			if ((base.GetItem(index).StyleFlags() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				lengths[0] += base.GetItem(index).Text().Length;
			}
			if ((base.GetItem(index).StyleFlags() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				lengths[1] += base.GetItem(index).Text().Length;
			}
			if ((base.GetItem(index).StyleFlags() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				lengths[2] += base.GetItem(index).Text().Length;
			}
			total += base.GetItem(index).Text().Length;
		}
		// An item can carry several flags, so the shares can add up to more than 1 and more than
		// one flag can pass.
		for (int k = 0; k < 3; k++)
		{
			lengths[k] /= total;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (lengths[k] > TextLine.spaceRatio)
			{
				switch (k)
				{
				case 0:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override System.Drawing.RectangleF GetBounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// Returns an empty list when AllItemsNonEmpty() is true. Otherwise it walks the sorted runs
	/// and breaks, joining text into runs and emitting a run whenever the next one is not IsSameAs
	/// it. Accumulated text and padding, the count of inserted space characters, are carried
	/// forward and added to the emitted run's text and spacing.
	/// </summary>
	internal System.Collections.ArrayList WrapText(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float charWidth)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		if (this.AllItemsNonEmpty())
		{
			return result;
		}
		System.Collections.ArrayList runs = this.CollectRuns(option);
		System.Text.StringBuilder text = new System.Text.StringBuilder(this.Count());
		MeasuredRun current = null;
		MeasuredRun previous = null;
		int padding = 0;
		// carry is passed by reference through every LeadingSpaces call, so whatever that method
		// stores in it carries over from run to run across the whole line.
		float carry = 0f;
		for (int index = 0; index < runs.Count; index++)
		{
			MeasuredRun run = runs[index] as MeasuredRun;
			if (run == null)
			{
				BreakElement lineBreak = runs[index] as BreakElement;
				if (lineBreak != null)
				{
					if (current != null)
					{
						text.Append(current.Text());
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Normal)
						{
							System.Text.StringBuilder spaces = new System.Text.StringBuilder();
							System.Drawing.RectangleF breakBounds = lineBreak.Bounds();
							// The gap from the run's right edge to the break's right edge is
							// measured in space widths. A gap of 25 with width 10 gives 2.5, so 2
							// spaces; 27 gives 2.7, so 3; 5 gives 0.5, so none.
							float gap = breakBounds.Right - current.Bounds().Right;
							float spaceWidth = current.SpaceWidth();
							double count = gap / spaceWidth;
							if (count > 0.6f)
							{
								int whole = (int)System.Math.Floor(count);
								int total = count - whole > 0.6f ? whole + 1 : whole;
								for (int k = 0; k < total; k++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetSpacing(current.Spacing() + padding);
						if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor());
						}
						result.Add(current);
					}
					// After a break, the pending run and the break are emitted in order, and the
					// accumulators restart for the next segment.
					previous = null;
					current = null;
					result.Add(lineBreak);
					text.Length = 0;
					padding = 0;
				}
			}
			else
			{
				// Only the first sorted entry gets leading spaces measured from lineStart.
				if (index == 0)
				{
					string lead = run.LeadingSpaces(lineStart, charWidth, ref carry);
					if (lead.Length > 0)
					{
						run.SetText(string.Concat(lead, run.Text()));
					}
				}
				if (current != null)
				{
					text.Append(current.Text());
					// The gap is measured from the current run's right edge (X plus width) to this
					// run.
					string gapText = run.LeadingSpaces(current.X() + current.Size().Width, charWidth, ref carry);
					padding += gapText.Length;
					if (gapText.Length > 0)
					{
						text.Append(gapText);
					}
					// Runs that match the current one are not emitted; their text stays in the
					// builder and is joined to a later run.
					if (!run.IsSameAs(current))
					{
						current.SetText(text.ToString());
						current.SetSpacing(current.Spacing() + padding);
						text.Length = 0;
						padding = 0;
						if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor());
						}
						result.Add(current);
					}
				}
			}
			// previous keeps the last non-null run; after a break, current becomes null again
			// because run is null there.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		// Flushes the last run, joining any pending text and the gap text measured from the
		// previous run before its own text.
		if (current != null)
		{
			if (text.Length != 0 && previous != null)
			{
				string tail = previous.LeadingSpaces(current.X() + current.Size().Width, charWidth, ref carry);
				// A tail equal to this fixed string adds one to the padding.
				if (tail == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
				{
					padding++;
				}
				current.SetSpacing(current.Spacing() + padding);
				current.SetText(string.Concat(text.ToString(), tail, current.Text()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Wraps each container in a MeasuredRun. Segments are tagged Superscript, elements Subscript
	/// and main items Regular. Breaks from the main items are kept and other element types are
	/// dropped, and the mixed list is then sorted with the shared comparer.
	/// </summary>
	private System.Collections.ArrayList CollectRuns(bool option)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		if (this.endsLine)
		{
			foreach (ElementNode node in this.segments)
			{
				Container container = node.Element() as Container;
				if (container != null)
				{
					result.Add(new MeasuredRun(container, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.startsLine)
		{
			foreach (ElementNode node in this.elements)
			{
				Container container = node.Element() as Container;
				if (container != null)
				{
					result.Add(new MeasuredRun(container, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementNode node in this)
		{
			Container container = node.Element() as Container;
			if (container != null)
			{
				result.Add(new MeasuredRun(container, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				BreakElement lineBreak = node.Element() as BreakElement;
				if (lineBreak != null)
				{
					result.Add(lineBreak);
				}
			}
		}
		result.Sort(TextLine.comparer);
		return result;
	}

	/// <summary>
	/// Returns the element nodes first and then the segment nodes; the main items are not included.
	/// </summary>
	internal NodeList ExtractElements()
	{
		NodeList result = new NodeList();
		if (this.startsLine)
		{
			foreach (ElementNode node in this.elements)
			{
				result.Add(node);
			}
		}
		if (this.endsLine)
		{
			foreach (ElementNode node in this.segments)
			{
				result.Add(node);
			}
		}
		return result;
	}

	/// <summary>
	/// Without elements or segments it falls back to the base text. Otherwise it sorts all three
	/// sets together with ElementSorter, joins their texts and appends a fixed suffix.
	/// </summary>
	internal override string GetText()
	{
		if (!(this.startsLine || this.endsLine))
		{
			return base.GetText();
		}
		System.Collections.ArrayList items = new System.Collections.ArrayList();
		for (int i = 0; i < this.Count(); i++)
		{
			items.Add(base.GetItem(i));
		}
		if (this.startsLine)
		{
			for (int i = 0; i < this.elements.Count(); i++)
			{
				items.Add(this.elements.GetItem(i));
			}
		}
		if (this.endsLine)
		{
			for (int i = 0; i < this.segments.Count(); i++)
			{
				items.Add(this.segments.GetItem(i));
			}
		}
		ElementSorter.Sort(items);
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		for (int i = 0; i < items.Count; i++)
		{
			builder.Append(((Element2)items[i]).Text());
		}
		builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
		return builder.ToString();
	}

	internal System.Drawing.RectangleF GetFirstBounds()
	{
		return base.GetFirstBounds();
	}

	/// <summary>
	/// Undefined marks the cache as stale. The constructors and successful AddElement calls set it,
	/// so the style is recomputed only on demand.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
	{
		if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			this.ComputeStyle();
		}
		return this.style;
	}

	/// <summary>
	/// Uses the main items when there are any, otherwise the first element, then the first segment,
	/// and throws when all of them are empty.
	/// </summary>
	internal override System.Drawing.PointF GetOrigin()
	{
		if (this.Count() != 0)
		{
			return base.GetOrigin();
		}
		if (this.startsLine)
		{
			return this.elements.GetItem(0).Location();
		}
		if (this.endsLine)
		{
			return this.segments.GetItem(0).Location();
		}
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
	}

	internal override void SetOrigin(System.Drawing.PointF origin)
	{
		// The offset is measured against the main items' origin. Moving from (10,20) to (15,18)
		// gives (5,-2), which is applied to every group.
		System.Drawing.PointF offset = new System.Drawing.PointF(origin.X - base.GetOrigin().X, origin.Y - base.GetOrigin().Y);
		this.Offset(offset);
		if (this.startsLine)
		{
			this.elements.Offset(offset);
		}
		if (this.endsLine)
		{
			this.segments.Offset(offset);
		}
		// bounds is a cached field, so it is shifted by hand to stay in step with the moved items.
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool IsStartOfLine()
	{
		return this.startsLine;
	}

	internal bool IsEndOfLine()
	{
		return this.endsLine;
	}

	/// <summary>
	/// spaceRatio is the share threshold used in ComputeStyle, and comparer orders the runs built
	/// in CollectRuns.
	/// </summary>
	static TextLine()
	{
		TextLine.spaceRatio = 0.7f;
		TextLine.comparer = MeasuredRun.CreateComparer();
	}
}
