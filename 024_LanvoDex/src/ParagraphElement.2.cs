/*
 * Holds a paragraph as a main list of layout elements plus separate superscript and subscript
 * lists. Added paragraphs, child lists and column layouts are unpacked into their collections and
 * block elements. Every successful add recomputes the cached bounds and clears the cached font
 * style, which CommonFontStyle then rebuilds lazily from character-weighted style shares.
 * BuildWordRuns wraps every collection from all three lists in a WordRun through CollectRuns and
 * sorts them. It then joins neighbouring runs with gap text measured from horizontal distance,
 * with block elements acting as separators. Rendering, TextContent, Anchor and repositioning all
 * combine the script lists with the main items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ParagraphElement : ChildList
{
	internal ParagraphElement(ChildList source)
	{
		for (int i = 0; i < source.ItemCount(); i++)
		{
			this.AddElement(source.ItemAt(i));
			this.UpdateBounds();
		}
		// Undefined marks the style cache as stale, so the first CommonFontStyle call computes it.
		this.styleFlags = FontStyle.Undefined;
	}

	internal ParagraphElement(ElementBoxList boxes)
	{
		// The enumerator is disposed in the finally block if it is disposable. Each box is marked
		// used only after its element has been taken in.
		IEnumerator enumerator = boxes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementBox box = (ElementBox)enumerator.Current;
				this.AddElement(box.Element());
				box.MarkUsed();
				this.UpdateBounds();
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
		this.styleFlags = FontStyle.Undefined;
	}

	internal ParagraphElement(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.styleFlags = FontStyle.Undefined;
	}

	internal ParagraphElement(ElementCollection collection) : base((LayoutElement)collection)
	{
		this.UpdateBounds();
		this.styleFlags = FontStyle.Undefined;
	}

	internal override void RenderTo(DrawContext context)
	{
		base.RenderTo(context);
		// The paragraph frame is drawn after the base children and before the script lists and
		// their own frames.
		RenderHelper.DrawFrame(context, this.Bounds(), RenderHelper.ParagraphFrame);
		if (this.hasSubscripts)
		{
			this.subscripts.RenderTo(context);
			RenderHelper.DrawFrame(context, this.subscripts.Bounds(), RenderHelper.SubscriptFrame);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.RenderTo(context);
			RenderHelper.DrawFrame(context, this.superscripts.Bounds(), RenderHelper.SuperscriptFrame);
		}
	}

	internal override bool AddElement(LayoutElement element)
	{
		bool added = true;
		// Collections and blocks are stored as they are. Any other accepted kind is unpacked
		// recursively, so items reaching the main list through this method are only those two
		// kinds.
		if (element is ElementCollection || element is BlockElement)
		{
			base.AddElement(element);
		}
		else
		{
			ParagraphElement paragraph = element as ParagraphElement;
			if (paragraph != null)
			{
				for (int i = 0; i < paragraph.ItemCount(); i++)
				{
					this.AddElement(paragraph.ItemAt(i));
				}
				// The nested paragraph's subscripts and superscripts stay scripts here instead of
				// joining the main list.
				if (paragraph.hasSubscripts)
				{
					for (int j = 0; j < paragraph.subscripts.ItemCount(); j++)
					{
						this.AddSubscript(paragraph.subscripts.ItemAt(j));
					}
				}
				if (paragraph.hasSuperscripts)
				{
					for (int k = 0; k < paragraph.superscripts.ItemCount(); k++)
					{
						this.AddSuperscript(paragraph.superscripts.ItemAt(k));
					}
				}
			}
			else
			{
				ChildList list = element as ChildList;
				if (list != null)
				{
					foreach (ElementBox box in list)
					{
						this.AddElement(box.Element());
					}
				}
				else
				{
					ColumnLayout layout = element as ColumnLayout;
					if (layout == null)
					{
						// For an unrecognised type, nothing is stored, the bounds and style cache
						// stay unchanged, and false is returned.
						added = false;
					}
					else
					{
						foreach (ElementBox box2 in layout)
						{
							this.AddElement(box2.Element());
						}
					}
				}
			}
		}
		if (added)
		{
			this.UpdateBounds();
			this.styleFlags = FontStyle.Undefined;
		}
		return added;
	}

	internal void AddSuperscript(LayoutElement element)
	{
		// The list is created on first use; the flag is what the rest of the class checks before
		// touching the list.
		this.hasSuperscripts = true;
		if (this.superscripts == null)
		{
			this.superscripts = new ChildList();
		}
		if (element is ElementCollection)
		{
			this.superscripts.AddElement(element);
		}
		else
		{
			// A nested paragraph is flattened completely. Its main items and both of its script
			// lists all become superscripts here, so their own sub/superscript distinction is
			// lost. Any other non-collection type throws.
			if (!(element is ParagraphElement))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 4));
			}
			ParagraphElement paragraph = (ParagraphElement)element;
			for (int i = 0; i < paragraph.ItemCount(); i++)
			{
				this.superscripts.AddElement(paragraph.ItemAt(i));
			}
			if (paragraph.hasSubscripts)
			{
				for (int j = 0; j < paragraph.subscripts.ItemCount(); j++)
				{
					this.superscripts.AddElement(paragraph.subscripts.ItemAt(j));
				}
			}
			if (paragraph.hasSuperscripts)
			{
				for (int k = 0; k < paragraph.superscripts.ItemCount(); k++)
				{
					this.superscripts.AddElement(paragraph.superscripts.ItemAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	internal void AddSubscript(LayoutElement element)
	{
		this.hasSubscripts = true;
		if (this.subscripts == null)
		{
			this.subscripts = new ChildList();
		}
		if (element is ElementCollection)
		{
			this.subscripts.AddElement(element);
		}
		else
		{
			// Same flattening as AddSuperscript: every item of a nested paragraph, in all three of
			// its lists, ends up as a subscript.
			if (!(element is ParagraphElement))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 18));
			}
			ParagraphElement paragraph = (ParagraphElement)element;
			for (int i = 0; i < paragraph.ItemCount(); i++)
			{
				this.subscripts.AddElement(paragraph.ItemAt(i));
			}
			if (paragraph.hasSubscripts)
			{
				for (int j = 0; j < paragraph.subscripts.ItemCount(); j++)
				{
					this.subscripts.AddElement(paragraph.subscripts.ItemAt(j));
				}
			}
			if (paragraph.hasSuperscripts)
			{
				for (int k = 0; k < paragraph.superscripts.ItemCount(); k++)
				{
					this.subscripts.AddElement(paragraph.superscripts.ItemAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from the reset rectangle and widens it only from the script lists. Superscripts can
	/// pull the top up and the sides out, and subscripts can push the bottom down and the sides
	/// out. Example: top 10 and a superscript top of 6 add 4 to the height and set Y to 6.
	/// </summary>
	private void UpdateBounds()
	{
		base.InvalidateLayout();
		this.bounds = RectangleUtil.EmptyBounds();
		if (this.hasSuperscripts)
		{
			for (int i = 0; i < this.superscripts.ItemCount(); i++)
			{
				RectangleF rect = this.superscripts.ItemAt(i).Bounds();
				if (this.bounds.Top > rect.Top)
				{
					this.bounds.Height += this.bounds.Top - rect.Top;
					this.bounds.Y = rect.Y;
				}
				if (this.bounds.Left > rect.Left)
				{
					this.bounds.Width += this.bounds.Left - rect.Left;
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width += rect.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasSubscripts)
		{
			for (int j = 0; j < this.subscripts.ItemCount(); j++)
			{
				RectangleF rect2 = this.subscripts.ItemAt(j).Bounds();
				if (this.bounds.Bottom < rect2.Bottom)
				{
					this.bounds.Height += rect2.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > rect2.Left)
				{
					this.bounds.Width += this.bounds.Left - rect2.Left;
					this.bounds.X = rect2.X;
				}
				if (this.bounds.Right < rect2.Right)
				{
					this.bounds.Width += rect2.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Each item's text length counts toward every style bit that item carries, and shares are
	/// fractions of the total character count. Example: 100 characters with 80 bold and 20 regular
	/// gives bold 0.8 &gt; 0.7, so Bold is set, while regular at 0.2 is not.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < this.ItemCount(); i++)
		{
			FontStyle style = base.ItemAt(i).CommonFontStyle();
			int length = base.ItemAt(i).TextContent().Length;
			if ((style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += (float)length;
			}
			if ((style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += (float)length;
			}
			if ((style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += (float)length;
			}
			totalLength += length;
		}
		for (int j = 0; j < 3; j++)
		{
			shares[j] /= (float)totalLength;
		}
		bool matched = false;
		// More than one flag can be set. Text that is 90% bold and 90% italic gets Bold and
		// Italic. Mixed replaces the flags only when no share passes the threshold.
		for (int k = 0; k < 3; k++)
		{
			if (shares[k] > threshold)
			{
				switch (k)
				{
				case 0:
					this.styleFlags |= FontStyle.Regular;
					matched = true;
					break;
				case 1:
					this.styleFlags |= FontStyle.Bold;
					matched = true;
					break;
				case 2:
					this.styleFlags |= FontStyle.Italic;
					matched = true;
					break;
				}
			}
		}
		if (!matched)
		{
			this.styleFlags = FontStyle.Mixed;
		}
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	internal ArrayList BuildWordRuns(bool option, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		// A paragraph whose children are all empty yields an empty list.
		if (this.AllChildrenEmpty())
		{
			return result;
		}
		ArrayList list = this.CollectRuns(option);
		StringBuilder stringBuilder = new StringBuilder(this.ItemCount());
		WordRun current = null;
		WordRun previous = null;
		int added = 0;
		// The carry is shared by reference across every GapText call, so leftover fractional
		// spacing flows from one gap to the next.
		float carry = 0f;
		for (int index = 0; index < list.Count; index++)
		{
			WordRun run = list[index] as WordRun;
			if (run != null)
			{
				// Only the first run gets leading gap text, measured from startX.
				if (index == 0)
				{
					string leading = run.GapText(startX, spaceWidth, ref carry);
					if (leading.Length > 0)
					{
						run.Set(leading + run.Text());
					}
				}
				// The previous run's text goes into the builder, followed by gap text measured
				// from that run's right edge. The count of inserted gap characters is kept so the
				// run's character count can be raised by it when flushed.
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					string gap = run.GapText(current.Left() + current.Box().Width, spaceWidth, ref carry);
					added += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// When the runs do not merge, the accumulated text is written into the
					// previous run, the builder and counter reset, and that run is emitted.
					if (!run.MergesWith(current))
					{
						current.Set(stringBuilder.ToString());
						current.Set(current.CharCount() + added);
						stringBuilder.Length = 0;
						added = 0;
						// A superscript or subscript run takes its attributes from the run that
						// follows it.
						if (current.ScriptState() != SuperscriptStateEnum.Regular)
						{
							current.Set(run.Attributes());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				BlockElement block = list[index] as BlockElement;
				if (block != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						// In Default mode, spaces are padded up to the block's right edge, with
						// the count rounded up only when the fraction exceeds 0.6. Example: 3.7
						// space widths give 4 spaces, 3.4 give 3, and 0.5 or less gives none.
						if (mode == RecognitionMode.Default)
						{
							StringBuilder padding = new StringBuilder();
							float distance = block.Bounds().Right - current.Box().Right;
							float width = current.SpaceWidth();
							double spaces = distance / width;
							if (spaces > 0.6f)
							{
								int whole = (int)Math.Floor(spaces);
								int count = (spaces - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									padding.Append(' ');
								}
							}
							stringBuilder.Append(padding.ToString());
						}
						current.Set(stringBuilder.ToString());
						current.Set(current.CharCount() + added);
						if (current.ScriptState() != SuperscriptStateEnum.Regular)
						{
							current.Set(run.Attributes());
						}
						result.Add(current);
					}
					// A block breaks the chain, so text never joins across it.
					previous = null;
					current = null;
					result.Add(block);
					stringBuilder.Length = 0;
					added = 0;
				}
			}
			// previous keeps the last non-null run, and current moves to this item, which is null
			// for a block.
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
		// Text still in the builder comes from merged runs that were never flushed. It is placed
		// before the last run, joined by the tail gap. When the tail equals a fixed string, one
		// more inserted character is counted.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string tail = previous.GapText(current.Left() + current.Size().Width, spaceWidth, ref carry);
			if (tail == PdfNamedAction.b("", 6))
			{
				added++;
			}
			current.Set(current.CharCount() + added);
			current.Set(stringBuilder.ToString() + tail + current.Text());
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Superscripts, subscripts and main collections become WordRuns tagged with their script
	/// state, and blocks pass through. Other element kinds are dropped. The final order comes from
	/// the shared comparer.
	/// </summary>
	private ArrayList CollectRuns(bool option)
	{
		ArrayList runs = new ArrayList();
		if (this.hasSuperscripts)
		{
			foreach (ElementBox box in this.superscripts)
			{
				ElementCollection collection = box.Element() as ElementCollection;
				if (collection != null)
				{
					runs.Add(new WordRun(collection, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts)
		{
			foreach (ElementBox box2 in this.subscripts)
			{
				ElementCollection collection2 = box2.Element() as ElementCollection;
				if (collection2 != null)
				{
					runs.Add(new WordRun(collection2, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementBox box3 in this)
		{
			ElementCollection collection3 = box3.Element() as ElementCollection;
			if (collection3 != null)
			{
				runs.Add(new WordRun(collection3, option, SuperscriptStateEnum.Regular));
			}
			else
			{
				BlockElement block = box3.Element() as BlockElement;
				if (block != null)
				{
					runs.Add(block);
				}
			}
		}
		runs.Sort(comparer);
		return runs;
	}

	[SpecialName]
	internal ElementBoxList ScriptBoxes()
	{
		// Subscript boxes come first, then superscript boxes.
		ElementBoxList boxes = new ElementBoxList();
		if (this.hasSubscripts)
		{
			foreach (ElementBox box in this.subscripts)
			{
				boxes.AddBox(box);
			}
		}
		if (this.hasSuperscripts)
		{
			foreach (ElementBox box2 in this.superscripts)
			{
				boxes.AddBox(box2);
			}
		}
		return boxes;
	}

	[SpecialName]
	internal override string TextContent()
	{
		// Without scripts, the base text is used. Otherwise all three lists are merged, ordered by
		// LineUtil.SortElements, concatenated, and ended with a fixed suffix.
		if (!this.hasSubscripts && !this.hasSuperscripts)
		{
			return base.TextContent();
		}
		ArrayList elements = new ArrayList();
		for (int i = 0; i < this.ItemCount(); i++)
		{
			elements.Add(base.ItemAt(i));
		}
		if (this.hasSubscripts)
		{
			for (int j = 0; j < this.subscripts.ItemCount(); j++)
			{
				elements.Add(this.subscripts.ItemAt(j));
			}
		}
		if (this.hasSuperscripts)
		{
			for (int k = 0; k < this.superscripts.ItemCount(); k++)
			{
				elements.Add(this.superscripts.ItemAt(k));
			}
		}
		LineUtil.SortElements(elements);
		StringBuilder stringBuilder = new StringBuilder();
		for (int m = 0; m < elements.Count; m++)
		{
			stringBuilder.Append(((LayoutElement)elements[m]).TextContent());
		}
		stringBuilder.Append(PdfNamedAction.b("", 0));
		return stringBuilder.ToString();
	}

	[SpecialName]
	internal RectangleF ContentBounds()
	{
		return base.ContentBounds();
	}

	[SpecialName]
	internal override FontStyle CommonFontStyle()
	{
		if (this.styleFlags == FontStyle.Undefined)
		{
			this.ComputeStyle();
		}
		return this.styleFlags;
	}

	[SpecialName]
	internal override PointF Anchor()
	{
		// With an empty main list, the anchor falls back to the first subscript, then the first
		// superscript. With all lists empty, it throws.
		if (this.ItemCount() != 0)
		{
			return base.Anchor();
		}
		if (this.hasSubscripts)
		{
			return this.subscripts.ItemAt(0).Anchor();
		}
		if (this.hasSuperscripts)
		{
			return this.superscripts.ItemAt(0).Anchor();
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 16));
	}

	[SpecialName]
	internal override void Anchor(PointF point)
	{
		// The delta from the current base anchor is applied to the main items, both script lists
		// and the cached bounds, so everything keeps its relative position. Example: moving from
		// (10,20) to (15,18) shifts everything by (5,-2).
		float x = point.X;
		PointF pointF = base.Anchor();
		float deltaX = x - pointF.X;
		float y = point.Y;
		pointF = base.Anchor();
		PointF delta = new PointF(deltaX, y - pointF.Y);
		this.Offset(delta);
		if (this.hasSubscripts)
		{
			this.subscripts.Offset(delta);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.Offset(delta);
		}
		this.bounds.X += delta.X;
		this.bounds.Y += delta.Y;
	}

	[SpecialName]
	internal bool HasSubscripts()
	{
		return this.hasSubscripts;
	}

	[SpecialName]
	internal bool HasSuperscripts()
	{
		return this.hasSuperscripts;
	}

	static ParagraphElement()
	{
		// A style must cover more than 70% of the characters to be reported by ComputeStyle.
		ParagraphElement.threshold = 0.7f;
		ParagraphElement.comparer = WordRun.CreateComparer();
	}

	/// <summary>
	/// Cached rectangle returned by Bounds and rebuilt by UpdateBounds.
	/// </summary>
	private RectangleF bounds;

	private ChildList subscripts;

	private ChildList superscripts;

	/// <summary>
	/// These flags guard every access to the lazily created script lists.
	/// </summary>
	private bool hasSubscripts;

	private bool hasSuperscripts;

	private FontStyle styleFlags;

	private static float threshold;

	private static IComparer comparer;
}
