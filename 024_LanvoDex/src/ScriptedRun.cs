/*
 * Groups the text elements of a run with separate superscript and subscript containers, so that
 * they can be drawn, measured and turned back into text together. Elements arrive through the
 * constructors, AddChildren, AddSuperscript and AddSubscript, and each of these paths ends in
 * UpdateBounds, which rebuilds a cached rectangle around the script elements. Style is worked out
 * lazily from the main elements' text lengths and stays cached until a constructor or AddChildren
 * resets it to Undefined. SplitLines reads all three groups as fragments sorted by one shared
 * comparer, then merges neighbouring fragments into line fragments, filling gaps with spaces and
 * breaking at table cells.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal class ScriptedRun : ElementContainer
{
	internal ScriptedRun(ElementContainer container)
	{
		// Copies the other container's elements into this run's main group and recalculates bounds
		// after each one; no scripts exist yet at this point.
		for (int i = 0; i < container.ElementCount(); i++)
		{
			((IElementSink)this).AddElement(container.ElementAt(i));
			this.UpdateBounds();
		}
		this.style = FontStyle.Undefined;
	}

	internal ScriptedRun(LayoutCellList cells)
	{
		// Each cell is released once its element has been moved into this run.
		foreach (ILayoutCell cell in cells)
		{
			((IElementSink)this).AddElement(cell.Element);
			cell.Release();
			this.UpdateBounds();
		}
		this.style = FontStyle.Undefined;
	}

	internal ScriptedRun(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.style = FontStyle.Undefined;
	}

	internal ScriptedRun(ITextElement element) : base((ILayoutElement)element)
	{
		this.UpdateBounds();
		this.style = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main elements first, then frames the whole run, then draws and frames each script
	/// group with its own pen.
	/// </summary>
	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		ElementRenderer.DrawFrame(context, this.Bounds, ElementRenderer.RunPen);
		if (this.hasSubscript)
		{
			((ILayoutElement)this.subscripts).Draw(context);
			ElementRenderer.DrawFrame(context, this.subscripts.Bounds, ElementRenderer.SubscriptPen);
		}
		if (this.hasSuperscript)
		{
			((ILayoutElement)this.superscripts).Draw(context);
			ElementRenderer.DrawFrame(context, this.superscripts.Bounds, ElementRenderer.SuperscriptPen);
		}
	}

	/// <summary>
	/// Text elements and table cells go through the base container. A ScriptedRun is merged so that
	/// each of its elements keeps its role (main, subscript or superscript). Other containers and
	/// paragraphs are flattened into main elements. Any other type is refused with false, and then
	/// bounds and style are left untouched.
	/// </summary>
	internal override bool AddChildren(ILayoutElement element)
	{
		bool result = true;
		if (element is ITextElement || element is TableCell)
		{
			base.AddChildren(element);
		}
		else
		{
			ScriptedRun run = element as ScriptedRun;
			if (run != null)
			{
				for (int i = 0; i < run.ElementCount(); i++)
				{
					((IElementSink)this).AddElement(run.ElementAt(i));
				}
				if (run.hasSubscript)
				{
					for (int j = 0; j < run.subscripts.ElementCount(); j++)
					{
						this.AddSubscript(run.subscripts.ElementAt(j));
					}
				}
				if (run.hasSuperscript)
				{
					for (int k = 0; k < run.superscripts.ElementCount(); k++)
					{
						this.AddSuperscript(run.superscripts.ElementAt(k));
					}
				}
			}
			else
			{
				ElementContainer container = element as ElementContainer;
				if (container != null)
				{
					foreach (ILayoutCell cell in container)
					{
						((IElementSink)this).AddElement(cell.Element);
					}
				}
				else
				{
					ParagraphLayout paragraph = element as ParagraphLayout;
					if (paragraph != null)
					{
						foreach (ILayoutCell cell in paragraph)
						{
							((IElementSink)this).AddElement(cell.Element);
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		// Added elements can change the style mix, so the cached style is reset and recomputed on
		// the next read of Style.
		if (result)
		{
			this.UpdateBounds();
			this.style = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// A ScriptedRun passed here is flattened, so its main elements, its subscripts and its
	/// superscripts all become superscripts of this run. Any element that is neither a text element
	/// nor a ScriptedRun throws. Style is not reset, because ComputeStyle counts only the main
	/// elements.
	/// </summary>
	internal void AddSuperscript(ILayoutElement element)
	{
		this.hasSuperscript = true;
		if (this.superscripts == null)
		{
			this.superscripts = new ElementContainer();
		}
		if (element is ITextElement)
		{
			((IElementSink)this.superscripts).AddElement(element);
		}
		else
		{
			ScriptedRun run = element as ScriptedRun;
			if (run == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 0));
			}
			for (int i = 0; i < run.ElementCount(); i++)
			{
				((IElementSink)this.superscripts).AddElement(run.ElementAt(i));
			}
			if (run.hasSubscript)
			{
				for (int j = 0; j < run.subscripts.ElementCount(); j++)
				{
					((IElementSink)this.superscripts).AddElement(run.subscripts.ElementAt(j));
				}
			}
			if (run.hasSuperscript)
			{
				for (int k = 0; k < run.superscripts.ElementCount(); k++)
				{
					((IElementSink)this.superscripts).AddElement(run.superscripts.ElementAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Works like AddSuperscript but fills the subscript group: every part of a ScriptedRun passed
	/// here, its superscripts included, becomes a subscript.
	/// </summary>
	internal void AddSubscript(ILayoutElement element)
	{
		this.hasSubscript = true;
		if (this.subscripts == null)
		{
			this.subscripts = new ElementContainer();
		}
		if (element is ITextElement)
		{
			((IElementSink)this.subscripts).AddElement(element);
		}
		else
		{
			ScriptedRun run = element as ScriptedRun;
			if (run == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 2));
			}
			for (int i = 0; i < run.ElementCount(); i++)
			{
				((IElementSink)this.subscripts).AddElement(run.ElementAt(i));
			}
			if (run.hasSubscript)
			{
				for (int j = 0; j < run.subscripts.ElementCount(); j++)
				{
					((IElementSink)this.subscripts).AddElement(run.subscripts.ElementAt(j));
				}
			}
			if (run.hasSuperscript)
			{
				for (int k = 0; k < run.superscripts.ElementCount(); k++)
				{
					((IElementSink)this.subscripts).AddElement(run.superscripts.ElementAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from GeometryHelper.DefaultRectangle and grows it to enclose the scripts.
	/// Superscripts can widen it and raise its top, and subscripts can widen it and lower its
	/// bottom. For example, a top of 10 and a superscript top of 6 add 4 to the height and set Y to
	/// 6.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		this.bounds = GeometryHelper.DefaultRectangle();
		if (this.hasSuperscript)
		{
			for (int i = 0; i < this.superscripts.ElementCount(); i++)
			{
				RectangleF rect = this.superscripts.ElementAt(i).Bounds;
				if (this.bounds.Top > rect.Top)
				{
					// Height is increased before Y moves, so that the bottom edge stays where it
					// was.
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
		if (this.hasSubscript)
		{
			for (int j = 0; j < this.subscripts.ElementCount(); j++)
			{
				RectangleF rect = this.subscripts.ElementAt(j).Bounds;
				if (this.bounds.Bottom < rect.Bottom)
				{
					this.bounds.Height += rect.Bottom - this.bounds.Bottom;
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
	}

	/// <summary>
	/// Adds up, for the regular, bold and italic flags, the text length of the main elements that
	/// carry each flag, then divides each sum by the total length. Each flag whose share is above
	/// ScriptScale (0.7) is ORed into the style, and if no flag passes, the style is Mixed. For
	/// example, 8 bold characters out of 10 give a share of 0.8, so Bold is set.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			ILayoutElement element = base.ElementAt(i);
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
			total += element.Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// If the total is 0, each share becomes 0/0, which is NaN in float arithmetic. NaN
			// never passes the threshold, so the result is Mixed.
			shares[j] /= total;
		}
		bool dominant = false;
		for (int k = 0; k < 3; k++)
		{
			if (shares[k] > ScriptedRun.ScriptScale)
			{
				switch (k)
				{
				case 0:
					this.style |= FontStyle.Regular;
					dominant = true;
					break;
				case 1:
					this.style |= FontStyle.Bold;
					dominant = true;
					break;
				case 2:
					this.style |= FontStyle.Italic;
					dominant = true;
					break;
				}
			}
		}
		if (!dominant)
		{
			this.style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Returns line fragments and table cells in sorted order. Each fragment that does not continue
	/// its predecessor ends a line, and that line holds the text gathered in pending. The carry
	/// value is passed by reference to every BuildGap call, so the call order affects the spacing.
	/// </summary>
	internal ArrayList SplitLines(bool exact, RecognitionMode mode, float lineStart, float threshold)
	{
		ArrayList lines = new ArrayList();
		if (this.IsEmpty())
		{
			return lines;
		}
		ArrayList fragments = this.CollectFragments(exact);
		StringBuilder pending = new StringBuilder(this.ElementCount());
		TextFragment current = null;
		TextFragment previous = null;
		int appended = 0;
		float carry = 0f;
		for (int index = 0; index < fragments.Count; index++)
		{
			TextFragment fragment = fragments[index] as TextFragment;
			if (fragment == null)
			{
				TableCell cell = fragments[index] as TableCell;
				if (cell != null)
				{
					if (current != null)
					{
						pending.Append(current.GetText());
						// Only the default recognition mode pads the text before a cell with
						// spaces up to the cell's right edge.
						if (mode == default(RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							float gap = cell.Bounds.Right - current.GetBounds().Right;
							float spaceWidth = current.GetSpaceWidth();
							// The gap is measured in space widths: more than 0.6 of a space gives
							// padding, and a fraction above 0.6 rounds up. For example, a gap of
							// 25 with a space width of 10 gives 2.5, which is 2 spaces, and a gap
							// of 27 gives 2.7, which is 3 spaces.
							double spaces = gap / spaceWidth;
							if (spaces > 0.6f)
							{
								int whole = (int)Math.Floor(spaces);
								int count = (spaces - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									padding.Append(' ');
								}
							}
							pending.Append(padding.ToString());
						}
						current.SetText(pending.ToString());
						current.SetAppendedLength(current.GetAppendedLength() + appended);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(fragment.GetBaseline());
						}
						lines.Add(current);
					}
					// A table cell always ends the current line, so the merge state is cleared
					// before the next text fragment.
					previous = null;
					current = null;
					lines.Add(cell);
					pending.Length = 0;
					appended = 0;
				}
			}
			else
			{
				// Only the first fragment gets leading spacing measured from lineStart.
				if (index == 0)
				{
					string leading = fragment.BuildGap(lineStart, threshold, ref carry);
					if (leading.Length > 0)
					{
						fragment.SetText(string.Concat(leading, fragment.GetText()));
					}
				}
				if (current != null)
				{
					pending.Append(current.GetText());
					// The gap is measured from the right edge of the previous fragment; appended
					// counts the characters inserted this way.
					string gapText = fragment.BuildGap(current.GetLeft() + current.GetSize().Width, threshold, ref carry);
					appended += gapText.Length;
					if (gapText.Length > 0)
					{
						pending.Append(gapText);
					}
					// A fragment that continues the current one keeps gathering text in pending.
					// Otherwise the gathered text is written into the current fragment, which is
					// emitted as a line.
					if (!fragment.ContinuesFrom(current))
					{
						current.SetText(pending.ToString());
						current.SetAppendedLength(current.GetAppendedLength() + appended);
						pending.Length = 0;
						appended = 0;
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(fragment.GetBaseline());
						}
						lines.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = fragment;
		}
		// The last fragment is always emitted. If text is still pending, it is put in front of
		// this fragment with a final gap between them.
		if (current != null)
		{
			if (pending.Length != 0 && previous != null)
			{
				string tail = previous.BuildGap(current.GetLeft() + current.GetSize().Width, threshold, ref carry);
				if (tail == PdfNamedAction.b("", 1))
				{
					appended++;
				}
				current.SetAppendedLength(current.GetAppendedLength() + appended);
				current.SetText(string.Concat(pending.ToString(), tail, current.GetText()));
			}
			lines.Add(current);
		}
		return lines;
	}

	/// <summary>
	/// Superscripts and subscripts become fragments tagged with their script state, and main text
	/// elements are tagged Regular. Main table cells are kept as they are, and other elements are
	/// dropped. Sorting afterwards makes the order in which they are added here irrelevant.
	/// </summary>
	private ArrayList CollectFragments(bool exact)
	{
		ArrayList fragments = new ArrayList();
		if (this.hasSuperscript)
		{
			foreach (ILayoutCell cell in this.superscripts)
			{
				ITextElement text = cell.Element as ITextElement;
				if (text != null)
				{
					fragments.Add(new TextFragment(text, exact, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscript)
		{
			foreach (ILayoutCell cell in this.subscripts)
			{
				ITextElement text = cell.Element as ITextElement;
				if (text != null)
				{
					fragments.Add(new TextFragment(text, exact, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ILayoutCell cell in this)
		{
			ITextElement text = cell.Element as ITextElement;
			if (text != null)
			{
				fragments.Add(new TextFragment(text, exact, SuperscriptStateEnum.Regular));
			}
			else
			{
				TableCell tableCell = cell.Element as TableCell;
				if (tableCell != null)
				{
					fragments.Add(tableCell);
				}
			}
		}
		fragments.Sort(ScriptedRun.ElementComparer);
		return fragments;
	}

	/// <summary>
	/// Returns only the script cells, subscripts first; the main elements are not included.
	/// </summary>
	internal LayoutCellList GetElements()
	{
		LayoutCellList cells = new LayoutCellList();
		if (this.hasSubscript)
		{
			foreach (ILayoutCell cell in this.subscripts)
			{
				cells.AddCell(cell);
			}
		}
		if (this.hasSuperscript)
		{
			foreach (ILayoutCell cell in this.superscripts)
			{
				cells.AddCell(cell);
			}
		}
		return cells;
	}

	internal override string Text
	{
		get
		{
			// When scripts exist, all elements are merged, sorted by position and concatenated,
			// and a trailing space is appended; otherwise the base text is returned as it is.
			if (this.hasSubscript || this.hasSuperscript)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.ElementCount(); i++)
				{
					arrayList.Add(base.ElementAt(i));
				}
				if (this.hasSubscript)
				{
					for (int j = 0; j < this.subscripts.ElementCount(); j++)
					{
						arrayList.Add(this.subscripts.ElementAt(j));
					}
				}
				if (this.hasSuperscript)
				{
					for (int k = 0; k < this.superscripts.ElementCount(); k++)
					{
						arrayList.Add(this.superscripts.ElementAt(k));
					}
				}
				ElementHelper.SortByPosition(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < arrayList.Count; l++)
				{
					stringBuilder.Append(((ILayoutElement)arrayList[l]).Text);
				}
				stringBuilder.Append(' ');
				return stringBuilder.ToString();
			}
			return base.Text;
		}
	}

	internal RectangleF OuterBounds
	{
		get
		{
			return base.OuterBounds;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (this.style == FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.style;
		}
	}

	/// <summary>
	/// Uses the main elements when there are any, then the first subscript, then the first
	/// superscript; a run with no elements at all throws.
	/// </summary>
	internal override PointF GetLocation()
	{
		if (this.ElementCount() != 0)
		{
			return base.GetLocation();
		}
		if (this.hasSubscript)
		{
			return this.subscripts.ElementAt(0).GetLocation();
		}
		if (this.hasSuperscript)
		{
			return this.superscripts.ElementAt(0).GetLocation();
		}
		throw new InvalidOperationException("Collectionejected.");
	}

	internal override void SetLocation(PointF location)
	{
		// The shift is measured from the main elements' location and applied to all three groups
		// and to the cached bounds, so they move together.
		PointF point = new PointF(location.X - base.GetLocation().X, location.Y - base.GetLocation().Y);
		this.Offset(point);
		if (this.hasSubscript)
		{
			this.subscripts.Offset(point);
		}
		if (this.hasSuperscript)
		{
			this.superscripts.Offset(point);
		}
		this.bounds.X += point.X;
		this.bounds.Y += point.Y;
	}

	internal bool HasSubscript
	{
		get
		{
			return this.hasSubscript;
		}
	}

	internal bool HasSuperscript
	{
		get
		{
			return this.hasSuperscript;
		}
	}

	private FontStyle style;

	private bool hasSuperscript;

	private bool hasSubscript;

	private ElementContainer subscripts;

	private ElementContainer superscripts;

	private RectangleF bounds;

	/// <summary>
	/// Used only as the share a flag must exceed in ComputeStyle.
	/// </summary>
	private static float ScriptScale = 0.7f;

	/// <summary>
	/// One comparer shared by every instance to order fragments in CollectFragments.
	/// </summary>
	private static IComparer ElementComparer = TextFragment.CreateComparer();
}
