/*
 * Groups the text elements of a page line into a run that also holds separate superscript and
 * subscript lines. It keeps one combined bounding rectangle and a lazily computed dominant font
 * style. Adding content recomputes the combined bounds through UpdateBounds, and Add also clears
 * the cached style so that GetFontStyle recomputes it from character counts on its next call.
 * BreakLines merges main and script elements into one sorted list and joins neighbouring pieces of
 * the same run into text with inferred spaces, emitting element groups unchanged between them.
 * Move, Draw, Text and StartPoint handle the script lines alongside the main items, reading them
 * only while their flags are set.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ScriptedRun : TextLine
{
	/// <summary>
	/// Share of a run's characters that a style must exceed in DetermineFontStyle to be reported;
	/// the static constructor sets it to 0.7.
	/// </summary>
	private static float styleThreshold;

	/// <summary>
	/// Orders the mixed list of ScriptPiece and ElementGroup objects built in CollectPieces;
	/// ScriptPiece.CreateComparer creates it once.
	/// </summary>
	private static System.Collections.IComparer pieceComparer;

	/// <summary>
	/// Cached result of GetFontStyle. Undefined means it must be recomputed, and every constructor
	/// and every successful Add resets it to that value.
	/// </summary>
	private FontStyle fontStyle;

	/// <summary>
	/// Set by AddSuperscript. The superscripts line stays null until the first superscript arrives,
	/// so this flag guards every read of it.
	/// </summary>
	private bool hasSuperscripts;

	/// <summary>
	/// Same guard role for the subscripts line, set by AddSubscript.
	/// </summary>
	private bool hasSubscripts;

	private TextLine subscripts;

	private TextLine superscripts;

	/// <summary>
	/// Combined rectangle of the main items and both script lines. Bounds returns it, and Move
	/// shifts it directly.
	/// </summary>
	private System.Drawing.RectangleF bounds;

	/// <summary>
	/// Copies the line's elements one at a time and recomputes bounds after each one; an empty line
	/// never reaches UpdateBounds.
	/// </summary>
	internal ScriptedRun(TextLine line)
	{
		int num = 0;
		while (true)
		{
			if (num >= line.ItemCount())
			{
				break;
			}
			((IElementContainer)this).Add(line[num]);
			UpdateBounds();
			num++;
		}
		fontStyle = FontStyle.Undefined;
	}

	internal ScriptedRun(ElementCollection items)
	{
		foreach (ChildItem item in items)
		{
			((IElementContainer)this).Add(item.GetElement());
			item.GetBounds();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The base class takes the elements, then bounds are computed once.
	/// </summary>
	internal ScriptedRun(System.Collections.ArrayList elements)
		:
		base(elements)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal ScriptedRun(PageTextElement element)
		:
		base((LayoutElement)element)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main items with a line outline, then each present script line with its own
	/// outline, superscripts before subscripts.
	/// </summary>
	internal override void Draw(IRenderContext context)
	{
		base.Draw(context);
		RenderContext.DrawOutline(context, Bounds(), RenderContext.LineOutline);
		if (hasSuperscripts)
		{
			superscripts.Draw(context);
			RenderContext.DrawOutline(context, superscripts.Bounds(), RenderContext.SuperscriptOutline);
		}
		if (hasSubscripts)
		{
			subscripts.Draw(context);
			RenderContext.DrawOutline(context, subscripts.Bounds(), RenderContext.SubscriptOutline);
		}
	}

	/// <summary>
	/// Page text and groups are added directly. A nested ScriptedRun is unpacked into its main
	/// items, and its script elements are re-added through AddSuperscript and AddSubscript so they
	/// stay scripts. TextLine and TextBlock are unpacked into their child elements. Any other type
	/// returns false and leaves bounds and cached style untouched.
	/// </summary>
	internal override bool Add(LayoutElement element)
	{
		bool result = true;
		if (element is PageTextElement || element is ElementGroup)
		{
			base.Add(element);
		}
		else
		{
			ScriptedRun run = element as ScriptedRun;
			if (run != null)
			{
				int count = run.ItemCount();
				for (int i = 0; i < count; i++)
				{
					((IElementContainer)this).Add(run[i]);
				}
				if (run.hasSuperscripts)
				{
					int count2 = run.superscripts.ItemCount();
					for (int j = 0; j < count2; j++)
					{
						AddSuperscript(run.superscripts[j]);
					}
				}
				if (run.hasSubscripts)
				{
					int count3 = run.subscripts.ItemCount();
					for (int k = 0; k < count3; k++)
					{
						AddSubscript(run.subscripts[k]);
					}
				}
			}
			else if (element is TextLine line)
			{
				foreach (ChildItem item2 in line)
				{
					((IElementContainer)this).Add(item2.GetElement());
				}
			}
			else if (element is TextBlock block)
			{
				foreach (ChildItem item3 in block)
				{
					((IElementContainer)this).Add(item3.GetElement());
				}
			}
			else
			{
				result = false;
			}
		}
		// An accepted element can change both the extent and the style mix, so bounds are
		// recomputed and the style cache is cleared.
		if (result)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Collects elements into the subscript line, creating that line on first use. A nested
	/// ScriptedRun is flattened: its main items, superscripts and subscripts all land in this run's
	/// subscripts. Any other type throws.
	/// </summary>
	internal void AddSubscript(LayoutElement element)
	{
		// The flag and the line are set before the type check, so both stay set even when the call
		// throws.
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new TextLine();
		}
		if (element is PageTextElement)
		{
			((IElementContainer)subscripts).Add(element);
		}
		else if (element is ScriptedRun)
		{
			ScriptedRun run = (ScriptedRun)element;
			int count = run.ItemCount();
			for (int i = 0; i < count; i++)
			{
				((IElementContainer)subscripts).Add(run[i]);
			}
			if (run.hasSuperscripts)
			{
				for (int j = 0; j < run.superscripts.ItemCount(); j++)
				{
					((IElementContainer)subscripts).Add(run.superscripts[j]);
				}
			}
			if (run.hasSubscripts)
			{
				for (int k = 0; k < run.subscripts.ItemCount(); k++)
				{
					((IElementContainer)subscripts).Add(run.subscripts[k]);
				}
			}
		}
		else
		{
			throw new System.InvalidOperationException(PdfNamedAction.b("ᵭ", 7));
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddSubscript: a nested run's main, superscript and subscript elements all become
	/// superscripts here.
	/// </summary>
	internal void AddSuperscript(LayoutElement element)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new TextLine();
		}
		if (element is PageTextElement)
		{
			((IElementContainer)superscripts).Add(element);
		}
		else if (element is ScriptedRun)
		{
			ScriptedRun run = (ScriptedRun)element;
			int count = run.ItemCount();
			for (int i = 0; i < count; i++)
			{
				((IElementContainer)superscripts).Add(run[i]);
			}
			if (run.hasSuperscripts)
			{
				for (int j = 0; j < run.superscripts.ItemCount(); j++)
				{
					((IElementContainer)superscripts).Add(run.superscripts[j]);
				}
			}
			if (run.hasSubscripts)
			{
				for (int k = 0; k < run.subscripts.ItemCount(); k++)
				{
					((IElementContainer)superscripts).Add(run.subscripts[k]);
				}
			}
		}
		else
		{
			throw new System.InvalidOperationException(PdfNamedAction.b("ᵵ", 12));
		}
		UpdateBounds();
	}

	/// <summary>
	/// After the base recomputes its own bounds, the rectangle is widened for script elements.
	/// Subscripts can move the top edge and either side; superscripts can move the bottom edge and
	/// either side.
	/// </summary>
	private void UpdateBounds()
	{
		base.UpdateBounds();
		bounds = GeometryHelper.GetRectangle();
		if (hasSubscripts)
		{
			for (int i = 0; i < subscripts.ItemCount(); i++)
			{
				if (bounds.Top > subscripts[i].Bounds().Top)
				{
					// Example: Top 100 and height 20 with a subscript Top of 95 gives height 25
					// and Y 95, so the bottom stays at 120.
					bounds.Height += bounds.Top - subscripts[i].Bounds().Top;
					bounds.Y = subscripts[i].Bounds().Y;
				}
				if (bounds.Left > subscripts[i].Bounds().Left)
				{
					bounds.Width += bounds.Left - subscripts[i].Bounds().Left;
					bounds.X = subscripts[i].Bounds().X;
				}
				if (bounds.Right < subscripts[i].Bounds().Right)
				{
					// Example: Right 200 and a script Right of 210 widens the rectangle by 10
					// while X stays put.
					bounds.Width += subscripts[i].Bounds().Right - bounds.Right;
				}
			}
		}
		if (hasSuperscripts)
		{
			for (int j = 0; j < superscripts.ItemCount(); j++)
			{
				if (bounds.Bottom < superscripts[j].Bounds().Bottom)
				{
					bounds.Height += superscripts[j].Bounds().Bottom - bounds.Bottom;
				}
				if (bounds.Left > superscripts[j].Bounds().Left)
				{
					bounds.Width += bounds.Left - superscripts[j].Bounds().Left;
					bounds.X = superscripts[j].Bounds().X;
				}
				if (bounds.Right < superscripts[j].Bounds().Right)
				{
					bounds.Width += superscripts[j].Bounds().Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts characters per style across the main items only, ignoring scripts. It turns the
	/// counts into shares of the total and ORs in every style whose share exceeds styleThreshold.
	/// If none does, the style becomes Mixed. An item whose style combines several flags counts
	/// toward each of them.
	/// </summary>
	private void DetermineFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		int num2 = 0;
		while (num2 < ItemCount())
		{
			if ((base[num2].GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += base[num2].Text().Length;
			}
			if ((base[num2].GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += base[num2].Text().Length;
			}
			if ((base[num2].GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += base[num2].Text().Length;
			}
			num += base[num2].Text().Length;
			num2++;
		}
		int num3 = 0;
		while (num3 < 3)
		{
			// Example: "Hello" in Bold and "ab" in Regular give a total of 7. Bold at 5/7≈0.714
			// exceeds 0.7 and is set; Regular at 2/7≈0.286 is not.
			array[num3] /= num;
			num3++;
		}
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			if (array[i] > styleThreshold)
			{
				switch (i)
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

	internal override System.Drawing.RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Returns ScriptPiece and ElementGroup objects in comparer order. Consecutive pieces of one
	/// run are folded into the last piece of that run, with gaps turned into spaces by GetSpacing.
	/// The buffer holds the accumulated text and "added" counts the inserted spacing characters
	/// until the run ends. "spacing" is passed by reference to every GetSpacing call, so its value
	/// carries over from piece to piece.
	/// </summary>
	internal System.Collections.ArrayList BreakLines(bool flag, RecognitionMode mode, float startX, float tolerance)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		System.Collections.ArrayList pieces = CollectPieces(flag);
		System.Text.StringBuilder buffer = new System.Text.StringBuilder(ItemCount());
		ScriptPiece current = null;
		ScriptPiece previous = null;
		int added = 0;
		float spacing = 0f;
		for (int index = 0; index < pieces.Count; index++)
		{
			ScriptPiece piece = pieces[index] as ScriptPiece;
			if (piece == null)
			{
				// A group closes the pending piece: that piece's text is flushed and emitted, then
				// the group is emitted and all accumulation state is reset.
				ElementGroup group = pieces[index] as ElementGroup;
				if (group != null)
				{
					if (current != null)
					{
						buffer.Append(current.GetText());
						if (mode == RecognitionMode.Flow)
						{
							System.Text.StringBuilder padding = new System.Text.StringBuilder();
							float gap = group.Bounds().Right - current.GetBounds().Right;
							float charWidth = current.GetCharWidth();
							// Flow mode pads by the gap in character widths. Example: a gap of 25
							// with a width of 10 gives a ratio of 2.5.
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)System.Math.Floor(ratio);
								// A remainder above 0.6 rounds up: a ratio of 2.7 gives 3 spaces,
								// 2.5 gives 2, and a ratio of 0.6 or less adds none.
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									padding.Append(' ');
								}
							}
							buffer.Append(padding.ToString());
						}
						current.SetText(buffer.ToString());
						current.SetCharCount(current.GetCharCount() + added);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetEnd(piece.GetEnd());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(group);
					buffer.Length = 0;
					added = 0;
				}
			}
			else
			{
				// Only the first item gets leading spacing, measured from startX.
				if (index == 0)
				{
					string text = piece.GetSpacing(startX, tolerance, ref spacing);
					if (text.Length > 0)
					{
						piece.SetText(text + piece.GetText());
					}
				}
				if (current != null)
				{
					buffer.Append(current.GetText());
					// Measures the gap from the previous piece's right edge (left plus width) to
					// this piece.
					string text2 = piece.GetSpacing(current.GetLeft() + current.GetSize().Width, tolerance, ref spacing);
					added += text2.Length;
					if (text2.Length > 0)
					{
						buffer.Append(text2);
					}
					// When the run changes, the buffered text replaces current's text and current
					// is emitted. While the run continues, current is not emitted; its text waits
					// in the buffer for the next piece.
					if (!piece.IsSameRun(current))
					{
						current.SetText(buffer.ToString());
						current.SetCharCount(current.GetCharCount() + added);
						buffer.Length = 0;
						added = 0;
						// Script pieces take their end from the following piece.
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetEnd(piece.GetEnd());
						}
						result.Add(current);
					}
				}
			}
			// previous trails current by one piece so the tail step can measure spacing between
			// them.
			if (current != null)
			{
				previous = current;
			}
			current = piece;
		}
		// The last piece absorbs any buffered text from earlier pieces of its run, plus the
		// spacing between them, and is then emitted.
		if (current != null)
		{
			if (buffer.Length != 0 && previous != null)
			{
				string text3 = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, tolerance, ref spacing);
				if (text3 == PdfNamedAction.b("", 2))
				{
					added++;
				}
				current.SetCharCount(current.GetCharCount() + added);
				current.SetText(buffer.ToString() + text3 + current.GetText());
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Wraps each PageTextElement from the subscript line, the superscript line and the main items
	/// in a ScriptPiece tagged with a script state. Groups from the main items are kept as they
	/// are, and the mixed list is sorted with pieceComparer. Non-text elements in the script lines
	/// are dropped.
	/// </summary>
	private System.Collections.ArrayList CollectPieces(bool flag)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (hasSubscripts)
		{
			foreach (ChildItem item in subscripts)
			{
				PageTextElement element = item.GetElement() as PageTextElement;
				if (element != null)
				{
					arrayList.Add(new ScriptPiece(element, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSuperscripts)
		{
			foreach (ChildItem item2 in superscripts)
			{
				PageTextElement element2 = item2.GetElement() as PageTextElement;
				if (element2 != null)
				{
					arrayList.Add(new ScriptPiece(element2, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ChildItem item3 in this)
		{
			PageTextElement element3 = item3.GetElement() as PageTextElement;
			if (element3 != null)
			{
				arrayList.Add(new ScriptPiece(element3, flag, SuperscriptStateEnum.Regular));
				continue;
			}
			ElementGroup group = item3.GetElement() as ElementGroup;
			if (group != null)
			{
				arrayList.Add(group);
			}
		}
		arrayList.Sort(pieceComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the script elements, superscripts before subscripts; main items are excluded.
	/// The result is empty when neither flag is set.
	/// </summary>
	internal ElementCollection Flatten()
	{
		ElementCollection collection = new ElementCollection();
		if (hasSuperscripts)
		{
			foreach (ChildItem item in superscripts)
			{
				collection.AddItem(item);
			}
		}
		if (hasSubscripts)
		{
			foreach (ChildItem item2 in subscripts)
			{
				collection.AddItem(item2);
			}
		}
		return collection;
	}

	/// <summary>
	/// Without scripts, the base text is used. With scripts, main and script elements are merged,
	/// ordered by ElementHelper.SortElements, concatenated and followed by a fixed suffix.
	/// </summary>
	internal override string Text()
	{
		string result = null;
		if (hasSuperscripts | hasSubscripts)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			for (int i = 0; i < ItemCount(); i++)
			{
				arrayList.Add(base[i]);
			}
			if (hasSuperscripts)
			{
				for (int j = 0; j < superscripts.ItemCount(); j++)
				{
					arrayList.Add(superscripts[j]);
				}
			}
			if (hasSubscripts)
			{
				for (int k = 0; k < subscripts.ItemCount(); k++)
				{
					arrayList.Add(subscripts[k]);
				}
			}
			ElementHelper.SortElements(arrayList);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int m = 0; m < arrayList.Count; m++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[m]).Text());
			}
			stringBuilder.Append(PdfNamedAction.b("ᵭ", 8));
			result = stringBuilder.ToString();
		}
		else
		{
			result = base.Text();
		}
		return result;
	}

	internal override FontStyle GetFontStyle()
	{
		// The style is computed only while the cache is Undefined; the constructors and Add reset
		// it to that value.
		if (fontStyle == FontStyle.Undefined)
		{
			DetermineFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// When the main line is empty, falls back to the first superscript, then the first subscript.
	/// A run with no elements at all throws.
	/// </summary>
	internal override System.Drawing.PointF StartPoint()
	{
		System.Drawing.PointF result = default(System.Drawing.PointF);
		if (ItemCount() != 0)
		{
			result = base.StartPoint();
		}
		else if (hasSuperscripts)
		{
			result = superscripts[0].StartPoint();
		}
		else if (hasSubscripts)
		{
			result = subscripts[0].StartPoint();
		}
		else
		{
			int num = 6;
			throw new System.InvalidOperationException(PdfNamedAction.b("ᵭ", num));
		}
		return result;
	}

	/// <summary>
	/// The offset is measured from base.StartPoint. The same offset then moves the main items, both
	/// script lines and the cached bounds, so nothing needs recomputing.
	/// </summary>
	internal override void Move(System.Drawing.PointF location)
	{
		System.Drawing.PointF offset = new System.Drawing.PointF(location.X - base.StartPoint().X, location.Y - base.StartPoint().Y);
		Translate(offset);
		if (hasSuperscripts)
		{
			superscripts.Translate(offset);
		}
		if (hasSubscripts)
		{
			subscripts.Translate(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool IsSuperscripted()
	{
		return hasSuperscripts;
	}

	internal bool IsSubscripted()
	{
		return hasSubscripts;
	}

	static ScriptedRun()
	{
		styleThreshold = 0.7f;
		pieceComparer = ScriptPiece.CreateComparer();
	}
}
