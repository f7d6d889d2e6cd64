internal partial class ScriptLine : ElementCollection
{
	/// <summary>
	/// Copies each element of the given collection into this line and recomputes bounds after every
	/// addition. Style is reset to Undefined so the Style getter recomputes it on its next read.
	/// </summary>
	internal ScriptLine(ElementCollection elements)
	{
		for (int i = 0; i < elements.Count(); i++)
		{
			Add(elements.ElementAt(i));
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The fragment is detached right after its element is added, so the element stays only with
	/// this line while the fragment is dropped.
	/// </summary>
	internal ScriptLine(ItemList items)
	{
		foreach (Fragment item in items)
		{
			Add(item.GetElement());
			item.Detach();
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the list's contents, so bounds only need to be computed once
	/// afterwards.
	/// </summary>
	internal ScriptLine(System.Collections.ArrayList list)
		: base(list)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptLine(SourceGroup group)
		: base((LayoutElement)group)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Main content is drawn with its bounds first. Subscripts and superscripts are drawn only when
	/// their flags are set, each outlined in its own color.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		Painter.DrawRectangle(context, Bounds, Painter.LineColor);
		if (hasSubscript)
		{
			subscripts.Render(context);
			Painter.DrawRectangle(context, subscripts.Bounds, Painter.SubscriptColor);
		}
		if (hasSuperscript)
		{
			superscripts.Render(context);
			Painter.DrawRectangle(context, superscripts.Bounds, Painter.SuperscriptColor);
		}
	}

	/// <summary>
	/// Routes by element kind. SourceGroup and InlineElement go to the base TryAppend, whose result
	/// is not used here, so this path always reports success. A ScriptLine has its main elements
	/// copied, and its subscripts and superscripts passed one by one through FillSubscripts and
	/// FillSuperscripts. Other ElementCollection or TextColumn instances contribute the element
	/// behind each fragment. Any other kind returns false and leaves bounds and style untouched.
	/// </summary>
	internal override bool TryAppend(LayoutElement element)
	{
		bool appended = true;
		if (element is SourceGroup || element is InlineElement)
		{
			base.TryAppend(element);
		}
		else
		{
			ScriptLine line = element as ScriptLine;
			if (line != null)
			{
				for (int i = 0; i < line.Count(); i++)
				{
					Add(line.ElementAt(i));
				}
				if (line.hasSubscript)
				{
					for (int j = 0; j < line.subscripts.Count(); j++)
					{
						FillSubscripts(line.subscripts.ElementAt(j));
					}
				}
				if (line.hasSuperscript)
				{
					for (int k = 0; k < line.superscripts.Count(); k++)
					{
						FillSuperscripts(line.superscripts.ElementAt(k));
					}
				}
			}
			else
			{
				ElementCollection collection = element as ElementCollection;
				if (collection != null)
				{
					foreach (Fragment item in collection)
					{
						Add(item.GetElement());
					}
				}
				else
				{
					TextColumn column = element as TextColumn;
					if (column != null)
					{
						foreach (Fragment item2 in column)
						{
							Add(item2.GetElement());
						}
					}
					else
					{
						appended = false;
					}
				}
			}
		}
		// Style is reset only on success, so a rejected element does not force a new style
		// computation.
		if (appended)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return appended;
	}

	/// <summary>
	/// Sets the flag before the collection is created or the input is checked. A SourceGroup is
	/// added as is. A ScriptLine is flattened, so its main, subscript and superscript contents all
	/// land in the superscript collection. Any other kind throws InvalidOperationException.
	/// </summary>
	internal void FillSuperscripts(LayoutElement element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementCollection();
		}
		if (element is SourceGroup)
		{
			superscripts.Add(element);
		}
		else
		{
			if (!(element is ScriptLine))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.GetString("", 4));
			}
			ScriptLine line = (ScriptLine)element;
			for (int i = 0; i < line.Count(); i++)
			{
				superscripts.Add(line.ElementAt(i));
			}
			if (line.hasSubscript)
			{
				for (int j = 0; j < line.subscripts.Count(); j++)
				{
					superscripts.Add(line.subscripts.ElementAt(j));
				}
			}
			if (line.hasSuperscript)
			{
				for (int k = 0; k < line.superscripts.Count(); k++)
				{
					superscripts.Add(line.superscripts.ElementAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors FillSuperscripts but fills the subscript collection. A ScriptLine argument is
	/// flattened the same way, including its superscripts.
	/// </summary>
	internal void FillSubscripts(LayoutElement element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementCollection();
		}
		if (element is SourceGroup)
		{
			subscripts.Add(element);
		}
		else
		{
			if (!(element is ScriptLine))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.GetString("", 1));
			}
			ScriptLine line = (ScriptLine)element;
			for (int i = 0; i < line.Count(); i++)
			{
				subscripts.Add(line.ElementAt(i));
			}
			if (line.hasSubscript)
			{
				for (int j = 0; j < line.subscripts.Count(); j++)
				{
					subscripts.Add(line.subscripts.ElementAt(j));
				}
			}
			if (line.hasSuperscript)
			{
				for (int k = 0; k < line.superscripts.Count(); k++)
				{
					subscripts.Add(line.superscripts.ElementAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Sums text length per style bit and divides each sum by the total length. Every bit whose
	/// share exceeds styleThreshold (0.7) is OR-ed into style. An element carrying both Bold and
	/// Italic counts toward both shares, so the shares need not add up to one. For example, 10 bold
	/// characters out of 12 give 0.83 and set Bold. With 6 regular and 6 bold out of 12, both
	/// shares are 0.5, no bit passes and style becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < Count(); i++)
		{
			LayoutElement element = ElementAt(i);
			int length = element.Text.Length;
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += length;
			}
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += length;
			}
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += length;
			}
			total += length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= total;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			// The comparison is strict, so a share of exactly 0.7 does not set the bit.
			if (!(array[k] > styleThreshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				flag = true;
				break;
			case 1:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				flag = true;
				break;
			case 2:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the cached rectangle kept current by UpdateBounds and by the Position setter, not a
	/// fresh measurement.
	/// </summary>
	internal override System.Drawing.RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Turns the line into output pieces in comparer order. Text fragments are merged into runs
	/// while TryMerge succeeds, with their texts and computed spacing gathered in stringBuilder and
	/// num counting the inserted spacing characters. When a merge fails, or an inline element
	/// interrupts, the gathered text is written into the run's fragment and that fragment is
	/// emitted. Inline elements are emitted as separate items. An empty line yields an empty list.
	/// </summary>
	internal System.Collections.ArrayList SplitIntoFragments(bool preserveStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spaceWidth)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		System.Collections.ArrayList arrayList = BuildFragments(preserveStyle);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(Count());
		TextFragment current = null;
		TextFragment previous = null;
		int num = 0;
		float segmentableWidth = 0f;
		for (int i = 0; i < arrayList.Count; i++)
		{
			TextFragment fragment = arrayList[i] as TextFragment;
			if (fragment != null)
			{
				if (i == 0)
				{
					// Only the first fragment gets leading spacing, measured from startX.
					// segmentableWidth is threaded by reference through every GetSpacing call.
					string leading = fragment.GetSpacing(startX, spaceWidth, ref segmentableWidth);
					if (leading.Length > 0)
					{
						fragment.Text = leading + fragment.Text;
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text);
					// The gap is measured from the right edge of the previous fragment, Left plus
					// width.
					string gap = fragment.GetSpacing(current.Left + current.Size.Width, spaceWidth, ref segmentableWidth);
					num += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// On a successful merge nothing is emitted. The text stays in the builder and
					// the loop advances current to this fragment.
					if (!fragment.TryMerge(current))
					{
						current.Text = stringBuilder.ToString();
						current.SpaceCount = current.SpaceCount + num;
						stringBuilder.Length = 0;
						num = 0;
						if (current.State != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Baseline = fragment.Baseline;
						}
						result.Add(current);
					}
				}
			}
			else
			{
				InlineElement inline = arrayList[i] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text);
						// In Exact mode, the space between the run's right edge and the inline
						// element's right edge becomes padding. The ratio to the character width
						// is floored, plus one more space if the fraction exceeds 0.6, and no
						// padding is added at all if the ratio is 0.6 or less. For example, a gap
						// of 25 with a width of 10 gives 2.5, so 2 spaces. A gap of 27 gives 2.7,
						// so 3 spaces.
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Exact)
						{
							System.Text.StringBuilder padding = new System.Text.StringBuilder();
							float gapWidth = inline.Bounds.Right - current.Bounds.Right;
							float charWidth = current.CharWidth;
							double ratio = gapWidth / charWidth;
							if (ratio > 0.6f)
							{
								int count = (int)System.Math.Floor(ratio);
								if (ratio - count > 0.6f)
								{
									count++;
								}
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							stringBuilder.Append(padding.ToString());
						}
						current.Text = stringBuilder.ToString();
						current.SpaceCount = current.SpaceCount + num;
						if (current.State != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Baseline = fragment.Baseline;
						}
						result.Add(current);
					}
					// An inline element ends the current run, so all run state is cleared before
					// the inline element itself is emitted.
					previous = null;
					current = null;
					result.Add(inline);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After an inline element, fragment is null, so current becomes null and the next text
			// fragment starts a new run.
			current = fragment;
		}
		// Any text still pending in the builder is prefixed, together with the last gap, to the
		// final fragment before it is emitted.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string gap2 = previous.GetSpacing(current.Left + current.Size.Width, spaceWidth, ref segmentableWidth);
				if (gap2 == LanvoDex.Actions.PdfNamedAction.GetString("", 19))
				{
					num++;
				}
				current.SpaceCount = current.SpaceCount + num;
				current.Text = stringBuilder.ToString() + gap2 + current.Text;
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Wraps superscript, subscript and main SourceGroups as TextFragments tagged with their script
	/// state, and passes inline elements through unchanged. Elements of other kinds in the main
	/// content are dropped. Only SourceGroups are taken from the script collections. The final sort
	/// makes the shared comparer, not the insertion order, decide the sequence.
	/// </summary>
	private System.Collections.ArrayList BuildFragments(bool preserveStyle)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (hasSuperscript)
		{
			foreach (Fragment item in superscripts)
			{
				SourceGroup group = item.GetElement() as SourceGroup;
				if (group != null)
				{
					arrayList.Add(new TextFragment(group, preserveStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (Fragment item2 in subscripts)
			{
				SourceGroup group2 = item2.GetElement() as SourceGroup;
				if (group2 != null)
				{
					arrayList.Add(new TextFragment(group2, preserveStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Fragment item3 in this)
		{
			SourceGroup group3 = item3.GetElement() as SourceGroup;
			if (group3 != null)
			{
				arrayList.Add(new TextFragment(group3, preserveStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			InlineElement inline = item3.GetElement() as InlineElement;
			if (inline != null)
			{
				arrayList.Add(inline);
			}
		}
		arrayList.Sort(fragmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Builds a new list on each read holding only subscript then superscript fragments; main
	/// content is not included.
	/// </summary>
	internal ItemList Items
	{
		get
		{
			ItemList itemList = new ItemList();
			if (hasSubscript)
			{
				foreach (Fragment item in subscripts)
				{
					itemList.Add(item);
				}
			}
			if (hasSuperscript)
			{
				foreach (Fragment item2 in superscripts)
				{
					itemList.Add(item2);
				}
			}
			return itemList;
		}
	}

	/// <summary>
	/// With scripts present, all three groups are merged, sorted by position, concatenated and
	/// terminated with a newline. Otherwise the base text is used.
	/// </summary>
	internal override string Text
	{
		get
		{
			string result = null;
			if (hasSubscript || hasSuperscript)
			{
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
				for (int i = 0; i < Count(); i++)
				{
					arrayList.Add(ElementAt(i));
				}
				if (hasSubscript)
				{
					for (int j = 0; j < subscripts.Count(); j++)
					{
						arrayList.Add(subscripts.ElementAt(j));
					}
				}
				if (hasSuperscript)
				{
					for (int k = 0; k < superscripts.Count(); k++)
					{
						arrayList.Add(superscripts.ElementAt(k));
					}
				}
				ElementUtil.SortByPosition(arrayList);
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				for (int l = 0; l < arrayList.Count; l++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[l]).Text);
				}
				stringBuilder.Append(System.Environment.NewLine);
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text;
			}
			return result;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			// Computed lazily and cached until a constructor or a successful TryAppend resets it
			// to Undefined.
			if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}
	}

	/// <summary>
	/// Uses the base position when main content exists. Otherwise it falls back to the first
	/// subscript, then the first superscript, and throws if the line holds none of these.
	/// </summary>
	internal override System.Drawing.PointF Position
	{
		get
		{
			System.Drawing.PointF result = default(System.Drawing.PointF);
			if (Count() != 0)
			{
				result = base.Position;
			}
			else if (hasSubscript)
			{
				result = subscripts.ElementAt(0).Position;
			}
			else
			{
				if (!hasSuperscript)
				{
					throw new System.InvalidOperationException("This item contains no inner content. It is useless");
				}
				result = superscripts.ElementAt(0).Position;
			}
			return result;
		}
		// The offset is taken relative to the base position and applied to the main content, both
		// script collections and the cached bounds alike. For example, a base position of (10,5)
		// and a value of (12,8) move everything by (2,3).
		set
		{
			System.Drawing.PointF pointF = default(System.Drawing.PointF);
			pointF.X = value.X - base.Position.X;
			pointF.Y = value.Y - base.Position.Y;
			Translate(pointF);
			if (hasSubscript)
			{
				subscripts.Translate(pointF);
			}
			if (hasSuperscript)
			{
				superscripts.Translate(pointF);
			}
			bounds.X += pointF.X;
			bounds.Y += pointF.Y;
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

	/// <summary>
	/// The threshold and comparer are shared by every instance.
	/// </summary>
	static ScriptLine()
	{
		styleThreshold = 0.7f;
		fragmentComparer = TextFragment.CreateComparer();
	}
}
