/*
 * Groups layout elements into one styled text block that can also hold separate lists of subscript
 * and superscript elements. The constructors and AddElement copy children in, then call
 * RecalculateBounds so the cached bounds field also covers the script lists. Any change resets
 * fontStyle to Undefined, and Style recomputes it lazily from how much text carries each flag.
 * BreakIntoLines sorts regular and script runs together with the shared comparer and joins the
 * runs on each line into one TextLayout, keeping embedded elements as separate entries. Location
 * moves the main children, the script lists and the cached bounds by the same offset.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledTextBlock : ElementList
{
	/// <summary>
	/// Copies each child of the given list without detaching it, recomputing bounds after every
	/// addition.
	/// </summary>
	internal StyledTextBlock(ElementList view)
	{
		for (int i = 0; i < view.ElementCount(); i++)
		{
			((ContainerElement)this).AddChild(view.GetElement(i));
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Unlike the ElementList overload, detaches each holder once its element has been added here.
	/// </summary>
	internal StyledTextBlock(ChildCollection view)
	{
		foreach (IElementHolder item in view)
		{
			((ContainerElement)this).AddChild(item.Element());
			item.Detach();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(ArrayList list)
		: base(list)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(TextElement gdi)
		: base((LayoutElement)gdi)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the base content and the block outline, then each script list and its outline with
	/// that list's own pen.
	/// </summary>
	internal override void Write(ElementVisitor context)
	{
		base.Write(context);
		Painter.DrawBounds(context, Bounds, Painter.BlockPen);
		if (hasSubscript)
		{
			((LayoutElement)subscripts).Write(context);
			Painter.DrawBounds(context, subscripts.Bounds, Painter.SubscriptPen);
		}
		if (hasSuperscript)
		{
			((LayoutElement)superscripts).Write(context);
			Painter.DrawBounds(context, superscripts.Bounds, Painter.SuperscriptPen);
		}
	}

	/// <summary>
	/// Text elements and embedded enumerators go through the base add. Another StyledTextBlock is
	/// merged child by child, and its scripts stay scripts. Plain lists and document layouts
	/// contribute their children. Any other type returns false and changes nothing, so bounds and
	/// style are left as they were.
	/// </summary>
	internal override bool AddElement(LayoutElement obj)
	{
		bool added = true;
		if (obj is TextElement || obj is ElementEnumerator)
		{
			base.AddElement(obj);
		}
		else
		{
			StyledTextBlock block = obj as StyledTextBlock;
			if (block != null)
			{
				for (int num = 0; num < block.ElementCount(); num++)
				{
					((ContainerElement)this).AddChild(((ElementList)block).GetElement(num));
				}
				if (block.hasSubscript)
				{
					for (int j = 0; j < block.subscripts.ElementCount(); j++)
					{
						AddSubscript(block.subscripts.GetElement(j));
					}
				}
				if (block.hasSuperscript)
				{
					for (int k = 0; k < block.superscripts.ElementCount(); k++)
					{
						AddSuperscript(block.superscripts.GetElement(k));
					}
				}
			}
			else if (obj is ElementList list)
			{
				IEnumerator enumerator = list.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IElementHolder item = (IElementHolder)enumerator.Current;
						((ContainerElement)this).AddChild(item.Element());
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
			}
			else if (obj is DocumentElementLayout layout)
			{
				IEnumerator enumerator = layout.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IElementHolder item2 = (IElementHolder)enumerator.Current;
						((ContainerElement)this).AddChild(item2.Element());
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable2)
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
		// Runs only on success, so the cached style is recomputed from the new content on the next
		// Style read.
		if (added)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Flattens a StyledTextBlock argument: its regular, subscript and superscript elements all
	/// become superscripts here. Any type other than TextElement or StyledTextBlock throws.
	/// </summary>
	internal void AddSuperscript(LayoutElement obj)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (obj is TextElement)
		{
			((ContainerElement)superscripts).AddChild(obj);
		}
		else if (obj is StyledTextBlock val)
		{
			for (int i = 0; i < val.ElementCount(); i++)
			{
				((ContainerElement)superscripts).AddChild(((ElementList)val).GetElement(i));
			}
			if (val.hasSubscript)
			{
				for (int j = 0; j < val.subscripts.ElementCount(); j++)
				{
					((ContainerElement)superscripts).AddChild(val.subscripts.GetElement(j));
				}
			}
			if (val.hasSuperscript)
			{
				for (int k = 0; k < val.superscripts.ElementCount(); k++)
				{
					((ContainerElement)superscripts).AddChild(val.superscripts.GetElement(k));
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
	/// Mirror of AddSuperscript: everything from a StyledTextBlock argument, including its
	/// superscripts, is added as subscripts.
	/// </summary>
	internal void AddSubscript(LayoutElement obj)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (obj is TextElement)
		{
			((ContainerElement)subscripts).AddChild(obj);
		}
		else if (obj is StyledTextBlock val)
		{
			for (int i = 0; i < val.ElementCount(); i++)
			{
				((ContainerElement)subscripts).AddChild(((ElementList)val).GetElement(i));
			}
			if (val.hasSubscript)
			{
				for (int j = 0; j < val.subscripts.ElementCount(); j++)
				{
					((ContainerElement)subscripts).AddChild(val.subscripts.GetElement(j));
				}
			}
			if (val.hasSuperscript)
			{
				for (int k = 0; k < val.superscripts.ElementCount(); k++)
				{
					((ContainerElement)subscripts).AddChild(val.superscripts.GetElement(k));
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
	/// After the base update, the bounds field is reset to RectangleUtil's empty rectangle and
	/// widened by each script element.
	/// </summary>
	private void RecalculateBounds()
	{
		base.UpdateBounds();
		bounds = RectangleUtil.EmptyRectangle();
		// Superscripts may widen the box leftward, rightward or upward, but never move its bottom.
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.ElementCount(); i++)
			{
				RectangleF aabb = superscripts.GetElement(i).Bounds;
				if (bounds.Left > aabb.Left)
				{
					bounds.Width += bounds.Left - aabb.Left;
					bounds.X = aabb.X;
				}
				if (bounds.Top > aabb.Top)
				{
					bounds.Height += bounds.Top - aabb.Top;
					bounds.Y = aabb.Y;
				}
				if (bounds.Right < aabb.Right)
				{
					bounds.Width += aabb.Right - bounds.Right;
				}
			}
		}
		if (!hasSubscript)
		{
			return;
		}
		// Subscripts may widen the box leftward, rightward or downward, but never move its top.
		for (int j = 0; j < subscripts.ElementCount(); j++)
		{
			RectangleF aabb2 = subscripts.GetElement(j).Bounds;
			if (bounds.Left > aabb2.Left)
			{
				bounds.Width += bounds.Left - aabb2.Left;
				bounds.X = aabb2.X;
			}
			if (bounds.Right < aabb2.Right)
			{
				bounds.Width += aabb2.Right - bounds.Right;
			}
			if (bounds.Bottom < aabb2.Bottom)
			{
				bounds.Height += aabb2.Bottom - bounds.Bottom;
			}
		}
	}

	/// <summary>
	/// Counts characters per flag across the main children only, then divides by the total length.
	/// A flag whose share exceeds scriptRatio (0.7) is ORed into fontStyle. For example, 8 bold
	/// characters out of 10 give 0.8, so Bold is set. A run can count toward several flags, so more
	/// than one flag may be set. If none passes, the result is Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int num3 = 0; num3 < ElementCount(); num3++)
		{
			if ((base.GetElement(num3).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += base.GetElement(num3).Text.Length;
			}
			if ((base.GetElement(num3).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += base.GetElement(num3).Text.Length;
			}
			if ((base.GetElement(num3).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += base.GetElement(num3).Text.Length;
			}
			num += base.GetElement(num3).Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			array[i] /= num;
		}
		bool flag = false;
		for (int j = 0; j < 3; j++)
		{
			if (array[j] > scriptRatio)
			{
				switch (j)
				{
				case 0:
					fontStyle |= FontStyle.Regular;
					flag = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					flag = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			fontStyle = FontStyle.Mixed;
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
	/// Returns lines of TextLayout and embedded ElementEnumerator entries in comparer order. The
	/// list is empty when the block is empty.
	/// </summary>
	internal ArrayList BreakIntoLines(bool bgColorState, RecognitionMode mode, float allowedMaxElementHeight, float allowedMaxElementWidth)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}
		ArrayList arrayList = CollectRuns(bgColorState);
		StringBuilder stringBuilder = new StringBuilder(ElementCount());
		// okElement is the previous text run and okElement2 the run before it. num counts the gap
		// characters added since the last flush.
		TextLayout okElement = null;
		TextLayout okElement2 = null;
		int num = 0;
		float emSize = 0f;
		for (int num3 = 0; num3 < arrayList.Count; num3++)
		{
			TextLayout okElement3 = arrayList[num3] as TextLayout;
			if (okElement3 != null)
			{
				// Only the first run gets leading gap text, which is prefixed to its own text.
				if (num3 == 0)
				{
					string leading = okElement3.GapText(allowedMaxElementHeight, allowedMaxElementWidth, ref emSize);
					if (leading.Length > 0)
					{
						okElement3.SetText(leading + okElement3.Separator());
					}
				}
				// A run on the same line is not emitted by itself. Its separator and the gap to
				// the next run keep building up in the builder until a line change.
				if (okElement != null)
				{
					stringBuilder.Append(okElement.Separator());
					string text = okElement3.GapText(okElement.Left() + okElement.Size().Width, allowedMaxElementWidth, ref emSize);
					num += text.Length;
					if (text.Length > 0)
					{
						stringBuilder.Append(text);
					}
					// On a line change, the last run before the break takes the built-up text and
					// gap count and becomes the line entry. A script run takes the format of the
					// run that starts the next line.
					if (!okElement3.SameLine(okElement))
					{
						okElement.SetText(stringBuilder.ToString());
						okElement.SetCharCount(okElement.CharCount() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (okElement.ScriptState() != SuperscriptStateEnum.Regular)
						{
							okElement.SetFormat(okElement3.Format());
						}
						lines.Add(okElement);
					}
				}
			}
			else
			{
				ElementEnumerator embedded = arrayList[num3] as ElementEnumerator;
				if (embedded != null)
				{
					// An embedded element flushes any pending run before it and then starts fresh,
					// with no previous run.
					if (okElement != null)
					{
						stringBuilder.Append(okElement.Separator());
						// In Default mode the horizontal gap is filled with spaces counted in
						// character widths, rounding up only above 0.6. A 25-unit gap with 10-unit
						// characters gives 2.5, so 2 spaces. A 27-unit gap gives 2.7, so 3 spaces.
						if (mode == RecognitionMode.Default)
						{
							StringBuilder stringBuilder2 = new StringBuilder();
							float num4 = embedded.Bounds.Right - okElement.LayoutBounds().Right;
							float num5 = okElement.CharWidth();
							double num6 = num4 / num5;
							if (num6 > 0.6f)
							{
								int num7 = (int)Math.Floor(num6);
								if (num6 - num7 > 0.6f)
								{
									num7++;
								}
								for (int i = 0; i < num7; i++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						okElement.SetText(stringBuilder.ToString());
						okElement.SetCharCount(okElement.CharCount() + num);
						if (okElement.ScriptState() != SuperscriptStateEnum.Regular)
						{
							okElement.SetFormat(okElement3.Format());
						}
						lines.Add(okElement);
					}
					okElement2 = null;
					okElement = null;
					lines.Add(embedded);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (okElement != null)
			{
				okElement2 = okElement;
			}
			okElement = okElement3;
		}
		// Null here means no run is pending, for example when the last entry was embedded.
		if (okElement == null)
		{
			return lines;
		}
		// Trailing gap text is measured from the second-to-last run. An empty result still counts
		// as one character.
		if (stringBuilder.Length != 0 && okElement2 != null)
		{
			string tail = okElement2.GapText(okElement.Left() + okElement.Size().Width, allowedMaxElementWidth, ref emSize);
			if (tail == "")
			{
				num++;
			}
			okElement.SetCharCount(okElement.CharCount() + num);
			okElement.SetText(stringBuilder.ToString() + tail + okElement.Separator());
		}
		lines.Add(okElement);
		return lines;
	}

	/// <summary>
	/// Wraps superscript and subscript text elements as TextLayouts tagged with their state and
	/// drops non-text script entries. Own children are added as Regular layouts, or as-is when they
	/// are embedded enumerators. The sort then interleaves all of them by sortComparer.
	/// </summary>
	private ArrayList CollectRuns(bool bgcolorState)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSuperscript)
		{
			foreach (IElementHolder item in superscripts)
			{
				TextElement textElement = item.Element() as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new TextLayout(textElement, bgcolorState, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (IElementHolder item2 in subscripts)
			{
				if (item2.Element() is TextElement gdi)
				{
					arrayList.Add(new TextLayout(gdi, bgcolorState, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IElementHolder item3 in this)
		{
			if (item3.Element() is TextElement gdi2)
			{
				arrayList.Add(new TextLayout(gdi2, bgcolorState, SuperscriptStateEnum.Regular));
			}
			else if (item3.Element() is ElementEnumerator subElement)
			{
				arrayList.Add(subElement);
			}
		}
		arrayList.Sort(sortComparer);
		return arrayList;
	}

	/// <summary>
	/// Builds a new collection holding only the subscript holders, then the superscript holders.
	/// The main children are not included.
	/// </summary>
	internal ChildCollection Runs
	{
		get
		{
			ChildCollection runs = new ChildCollection();
			if (hasSubscript)
			{
				foreach (IElementHolder item in subscripts)
				{
					runs.Add(item);
				}
			}
			if (hasSuperscript)
			{
				foreach (IElementHolder item2 in superscripts)
				{
					runs.Add(item2);
				}
			}
			return runs;
		}
	}

	internal override string Text
	{
		get
		{
			string result;
			// With scripts present, the main, subscript and superscript elements are sorted
			// together by position before their texts are joined, so scripts land inline.
			if (hasSubscript || hasSuperscript)
			{
				ArrayList list = new ArrayList();
				for (int i = 0; i < ElementCount(); i++)
				{
					list.Add(base.GetElement(i));
				}
				if (hasSubscript)
				{
					for (int j = 0; j < subscripts.ElementCount(); j++)
					{
						list.Add(subscripts.GetElement(j));
					}
				}
				if (hasSuperscript)
				{
					for (int k = 0; k < superscripts.ElementCount(); k++)
					{
						list.Add(superscripts.GetElement(k));
					}
				}
				ElementUtil.SortByPosition(list);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < list.Count; l++)
				{
					stringBuilder.Append(((LayoutElement)list[l]).Text);
				}
				stringBuilder.Append("");
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text;
			}
			return result;
		}
	}

	internal RectangleF ContentBounds
	{
		get
		{
			return base.ContentBounds;
		}
	}

	/// <summary>
	/// Computed only when the cache is Undefined, which the constructors and a successful
	/// AddElement set.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (fontStyle == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return fontStyle;
		}
	}

	internal override PointF Location
	{
		get
		{
			// Falls back to the first subscript, then the first superscript, when there are no
			// main children. It throws if all three are empty.
			PointF result = default(PointF);
			if (ElementCount() != 0)
			{
				result = base.Location;
			}
			else if (hasSubscript)
			{
				result = subscripts.GetElement(0).Location;
			}
			else if (hasSuperscript)
			{
				result = superscripts.GetElement(0).Location;
			}
			else
			{
				ElementCount();
				throw new InvalidOperationException("");
			}
			return result;
		}
		set
		{
			// The offset is taken from the main children's current location before anything moves.
			// For example, (10,5) moved to (15,5) gives (5,0).
			PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Translate(pointF);
			if (hasSubscript)
			{
				subscripts.Translate(pointF);
			}
			if (hasSuperscript)
			{
				superscripts.Translate(pointF);
			}
			// The cached bounds are shifted by the same offset rather than recalculated.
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
	/// scriptRatio is the share threshold used by ComputeStyle, and sortComparer is the run
	/// ordering used by CollectRuns.
	/// </summary>
	static StyledTextBlock()
	{
		scriptRatio = 0.7f;
		sortComparer = TextLayout.CreateComparer();
	}
}
