/*
 * Groups layout elements into one text block that keeps its main run list plus two extra lists,
 * one filled by AddSuperscript and one by AddSubscript, and a bounding rectangle covering all
 * three. Every change to the contents goes through FreshRectangle, which recomputes the rectangle;
 * additions through the constructors or Add also reset fontStyle to Undefined, so the Style getter
 * recomputes it later from the character shares of the main elements. GetSuperSub turns the block
 * into an ordered list of TextSegment and TextFragment items. Judge sorts the items, and then
 * consecutive segments are merged and spacing text is inserted between them from their gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : ElementList
{
	/// <summary>
	/// Share of characters, from 0 to 1, that one style must exceed in GetSpilt before the block is
	/// tagged with that style.
	/// </summary>
	private static float spacingThreshold = 0.7f;
	/// <summary>
	/// Orders the mixed TextSegment/TextFragment list that Judge builds before GetSuperSub walks
	/// it.
	/// </summary>
	private static readonly IComparer elementComparer = TextSegment.CreateComparer();
	internal FontStyle fontStyle;
	internal bool subscripted;
	internal bool superscripted;
	/// <summary>
	/// Filled only by AddSubscript and guarded by subscripted; it stays null until the first call.
	/// </summary>
	internal ElementList baseElements;
	/// <summary>
	/// Filled only by AddSuperscript and guarded by superscripted; it stays null until the first
	/// call.
	/// </summary>
	internal ElementList scriptElements;
	internal RectangleF bounds;
	/// <summary>
	/// Copies each element of the given list in order and recomputes the bounds after each one.
	/// </summary>
	internal TextBlock(ElementList para)
	{
		int iL = 0;
		while (iL < para.Count)
		{
			((IElementContainer)this).Add(para.GetElement(iL));
			this.FreshRectangle();
			iL++;
		}
		this.fontStyle = FontStyle.Undefined;
	}
	/// <summary>
	/// Each run's content is added and then the run is detached, so the runs leave their former
	/// owner as they are consumed.
	/// </summary>
	internal TextBlock(RunCollection para)
	{
		foreach (Run run in para)
		{
			((IElementContainer)this).Add(run.Content);
			run.Detach();
			this.FreshRectangle();
		}
		this.fontStyle = FontStyle.Undefined;
	}
	internal TextBlock(ArrayList chars) : base(chars)
	{
		this.FreshRectangle();
		this.fontStyle = FontStyle.Undefined;
	}
	internal TextBlock(TextLine span) : base((LayoutElement)span)
	{
		this.FreshRectangle();
		this.fontStyle = FontStyle.Undefined;
	}
	/// <summary>
	/// Draws the main elements and a frame around the whole block, then each script list with its
	/// own frame pen.
	/// </summary>
	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		RenderHelper.DrawFrame(context, this.Bounds, RenderHelper.BlockPen);
		if (this.superscripted)
		{
			this.scriptElements.Draw(context);
			RenderHelper.DrawFrame(context, this.scriptElements.Bounds, RenderHelper.ScriptPen);
		}
		if (this.subscripted)
		{
			this.baseElements.Draw(context);
			RenderHelper.DrawFrame(context, this.baseElements.Bounds, RenderHelper.BasePen);
		}
	}
	/// <summary>
	/// Accepts lines and fragments directly, and flattens blocks, element lists and run groups into
	/// their contents. A nested block's script lists go to AddSuperscript/AddSubscript. Any other
	/// type returns false and leaves the bounds and style untouched.
	/// </summary>
	internal override bool Add(LayoutElement span)
	{
		bool flag = true;
		if (span is TextLine || span is TextFragment)
		{
			base.Add(span);
		}
		else
		{
			TextBlock block = span as TextBlock;
			if (block != null)
			{
				int iL = 0;
				while (iL < block.Count)
				{
					((IElementContainer)this).Add(block.GetElement(iL));
					iL++;
				}
				if (block.superscripted)
				{
					for (int i = 0; i < block.scriptElements.Count; i++)
					{
						this.AddSuperscript(block.scriptElements.GetElement(i));
					}
				}
				if (block.subscripted)
				{
					for (int i = 0; i < block.baseElements.Count; i++)
					{
						this.AddSubscript(block.baseElements.GetElement(i));
					}
				}
			}
			else
			{
				ElementList list = span as ElementList;
				if (list != null)
				{
					foreach (Run run in list)
					{
						((IElementContainer)this).Add(run.Content);
					}
				}
				else
				{
					RunGroup group = span as RunGroup;
					if (group != null)
					{
						foreach (Run run in group)
						{
							((IElementContainer)this).Add(run.Content);
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			this.FreshRectangle();
			this.fontStyle = FontStyle.Undefined;
		}
		return flag;
	}
	/// <summary>
	/// Flattens a line, or all three lists of a block, into the subscript list. The flag and list
	/// are set before the type check, so an unsupported type throws with subscripted already true.
	/// </summary>
	internal void AddSubscript(LayoutElement span)
	{
		this.subscripted = true;
		if (this.baseElements == null)
		{
			this.baseElements = new ElementList();
		}
		if (span is TextLine)
		{
			((IElementContainer)this.baseElements).Add(span);
		}
		else if (span is TextBlock)
		{
			TextBlock block = (TextBlock)span;
			for (int i = 0; i < block.Count; i++)
			{
				((IElementContainer)this.baseElements).Add(block.GetElement(i));
			}
			if (block.superscripted)
			{
				for (int i = 0; i < block.scriptElements.Count; i++)
				{
					((IElementContainer)this.baseElements).Add(block.scriptElements.GetElement(i));
				}
			}
			if (block.subscripted)
			{
				for (int i = 0; i < block.baseElements.Count; i++)
				{
					((IElementContainer)this.baseElements).Add(block.baseElements.GetElement(i));
				}
			}
		}
		else
		{
			throw (new InvalidOperationException(PdfNamedAction.DecodeString("犱牦散眫樫啭", 16)));
		}
		this.FreshRectangle();
	}
	/// <summary>
	/// Same as AddSubscript but for the superscript list. A nested block's own subscript and
	/// superscript parts all end up in this one list.
	/// </summary>
	internal void AddSuperscript(LayoutElement span)
	{
		this.superscripted = true;
		if (this.scriptElements == null)
		{
			this.scriptElements = new ElementList();
		}
		if (span is TextLine)
		{
			((IElementContainer)this.scriptElements).Add(span);
		}
		else if (span is TextBlock)
		{
			TextBlock block = (TextBlock)span;
			for (int i = 0; i < block.Count; i++)
			{
				((IElementContainer)this.scriptElements).Add(block.GetElement(i));
			}
			if (block.superscripted)
			{
				for (int i = 0; i < block.scriptElements.Count; i++)
				{
					((IElementContainer)this.scriptElements).Add(block.scriptElements.GetElement(i));
				}
			}
			if (block.subscripted)
			{
				for (int i = 0; i < block.baseElements.Count; i++)
				{
					((IElementContainer)this.scriptElements).Add(block.baseElements.GetElement(i));
				}
			}
		}
		else
		{
			throw (new InvalidOperationException(PdfNamedAction.DecodeString("", 0)));
		}
		this.FreshRectangle();
	}
	/// <summary>
	/// Starts from the main list's bounds, then grows the rectangle for the script lists. Subscript
	/// elements can raise the top and widen left or right. Superscript elements can lower the
	/// bottom and widen left or right.
	/// </summary>
	private void FreshRectangle()
	{
		base.ComputeBounds();
		bounds = RectangleFactory.Create();
		if (this.subscripted)
		{
			for (int i = 0; i < this.baseElements.Count; i++)
			{
				// Moving the top up by d adds d to the height, so the bottom edge stays where it
				// was.
				if (bounds.Top > this.baseElements.GetElement(i).Bounds.Top)
				{
					bounds.Height = bounds.Height + (bounds.Top - this.baseElements.GetElement(i).Bounds.Top);
					bounds.Y = this.baseElements.GetElement(i).Bounds.Y;
				}
				if (bounds.Left > this.baseElements.GetElement(i).Bounds.Left)
				{
					bounds.Width = bounds.Width + (bounds.Left - this.baseElements.GetElement(i).Bounds.Left);
					bounds.X = this.baseElements.GetElement(i).Bounds.X;
				}
				if (bounds.Right < this.baseElements.GetElement(i).Bounds.Right)
				{
					bounds.Width = bounds.Width + (this.baseElements.GetElement(i).Bounds.Right - bounds.Right);
				}
			}
		}
		if (this.superscripted)
		{
			for (int i = 0; i < this.scriptElements.Count; i++)
			{
				if (bounds.Bottom < this.scriptElements.GetElement(i).Bounds.Bottom)
				{
					bounds.Height = bounds.Height + (this.scriptElements.GetElement(i).Bounds.Bottom - bounds.Bottom);
				}
				if (bounds.Left > this.scriptElements.GetElement(i).Bounds.Left)
				{
					bounds.Width = bounds.Width + (bounds.Left - this.scriptElements.GetElement(i).Bounds.Left);
					bounds.X = this.scriptElements.GetElement(i).Bounds.X;
				}
				if (bounds.Right < this.scriptElements.GetElement(i).Bounds.Right)
				{
					bounds.Width = bounds.Width + (this.scriptElements.GetElement(i).Bounds.Right - bounds.Right);
				}
			}
		}
	}
	/// <summary>
	/// Sums text length per style flag over the main elements and divides by the total length. For
	/// example, 8 bold characters and 2 regular ones give Bold 0.8 and Regular 0.2, so only Bold is
	/// set. An element can count toward several flags.
	/// </summary>
	private void GetSpilt()
	{
		float[] array = new float[3];
		int num3 = 0;
		for (int num = 0; num < this.Count; num++)
		{
			if ((this.GetElement(num).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += this.GetElement(num).Text.Length;
			}
			if ((this.GetElement(num).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += this.GetElement(num).Text.Length;
			}
			if ((this.GetElement(num).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += this.GetElement(num).Text.Length;
			}
			num3 += this.GetElement(num).Text.Length;
		}
		for (int num = 0; num < 3; num++)
		{
			// With no text, num3 is 0 and each share becomes NaN; NaN never exceeds the threshold,
			// so the block ends up Mixed.
			array[num] /= num3;
		}
		bool flag = false;
		for (int num4 = 0; num4 < 3; num4++)
		{
			if (array[num4] > spacingThreshold)
			{
				switch (num4)
				{
				case 0:
					this.fontStyle |= FontStyle.Regular;
					flag = true;
					break;
				case 1:
					this.fontStyle |= FontStyle.Bold;
					flag = true;
					break;
				case 2:
					this.fontStyle |= FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		// No style passed the threshold, for example a 6/4 split, so the block is marked Mixed.
		if (!flag)
		{
			this.fontStyle = FontStyle.Mixed;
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
	/// Walks the sorted items and holds back the previous segment (textSpan) while its text and the
	/// spacing to the next segment build up in stringBuilder. A segment is emitted when the next
	/// one cannot merge with it or a fragment interrupts it. num counts the inserted spacing
	/// characters, which are later added to SpaceCount. angle is passed by ref through every
	/// GetSpacing call, so a value one call stores is seen by the next.
	/// </summary>
	internal ArrayList GetSuperSub(bool isfontIcon, RecognitionMode recMode, float percent, float ratio)
	{
		ArrayList arrayList2 = new ArrayList();
		if (IsEmpty())
		{
			return arrayList2;
		}
		ArrayList arrayList = Judge(isfontIcon);
		StringBuilder stringBuilder = new StringBuilder(Count);
		TextSegment textSpan = null;
		TextSegment textSpan2 = null;
		int num = 0;
		float angle = 0f;
		for (int index = 0; index < arrayList.Count; index++)
		{
			TextSegment segment = arrayList[index] as TextSegment;
			if (segment == null)
			{
				TextFragment fragment = arrayList[index] as TextFragment;
				if (fragment != null)
				{
					if (textSpan != null)
					{
						stringBuilder.Append(textSpan.Text);
						if (recMode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							// The gap is measured right edge to right edge and converted to
							// spaces. For example, a gap of 27 with SpaceWidth 10 gives 2.7, which
							// rounds up to 3 because the fraction is over 0.6. A gap of 25 gives
							// 2.5 and stays 2.
							float gap = fragment.Bounds.Right - textSpan.Bounds.Right;
							double count = gap / textSpan.SpaceWidth;
							if (count > 0.6f)
							{
								int whole = (int)Math.Floor(count);
								int spaceCount = (count - whole > 0.6f) ? whole + 1 : whole;
								for (int i = 0; i < spaceCount; i++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						textSpan.Text = stringBuilder.ToString();
						textSpan.SpaceCount = textSpan.SpaceCount + num;
						if (textSpan.ScriptState != SuperscriptStateEnum.Regular)
						{
							textSpan.Baseline = segment.Baseline;
						}
						arrayList2.Add(textSpan);
					}
					// A fragment breaks the merge chain: the pending text and counters are
					// cleared, and the fragment itself is emitted in order.
					textSpan2 = null;
					textSpan = null;
					arrayList2.Add(fragment);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			else
			{
				// Only the first item in sorted order gets leading spacing, computed from percent.
				if (index == 0)
				{
					string value = segment.GetSpacing(percent, ratio, ref angle);
					if (value.Length > 0)
					{
						segment.Text = string.Concat(value, segment.Text);
					}
				}
				if (textSpan != null)
				{
					stringBuilder.Append(textSpan.Text);
					string text = segment.GetSpacing(textSpan.X + textSpan.Size.Width, ratio, ref angle);
					num += text.Length;
					if (text.Length > 0)
					{
						stringBuilder.Append(text);
					}
					if (!segment.CanMerge(textSpan))
					{
						textSpan.Text = stringBuilder.ToString();
						textSpan.SpaceCount = textSpan.SpaceCount + num;
						stringBuilder.Length = 0;
						num = 0;
						if (textSpan.ScriptState != SuperscriptStateEnum.Regular)
						{
							textSpan.Baseline = segment.Baseline;
						}
						arrayList2.Add(textSpan);
					}
				}
			}
			if (textSpan != null)
			{
				// textSpan2 keeps the segment before the current one so that the spacing for the
				// final segment can be computed after the loop.
				textSpan2 = textSpan;
			}
			textSpan = segment;
		}
		if (textSpan == null)
		{
			return arrayList2;
		}
		// The last segment is always emitted, prefixed with any merged text still pending and its
		// spacing. A matching spacing string counts one extra space.
		if (stringBuilder.Length != 0 && textSpan2 != null)
		{
			string value = textSpan2.GetSpacing(textSpan.X + textSpan.Size.Width, ratio, ref angle);
			if (value == PdfNamedAction.DecodeString("봓삤漉嘈", 6))
			{
				num++;
			}
			textSpan.SpaceCount = textSpan.SpaceCount + num;
			textSpan.Text = string.Concat(stringBuilder.ToString(), value, textSpan.Text);
		}
		arrayList2.Add(textSpan);
		return arrayList2;
	}
	/// <summary>
	/// Wraps every line of the three lists as a TextSegment tagged with a script state and keeps
	/// fragments from the main list as they are. The combined list is then sorted with
	/// elementComparer.
	/// </summary>
	private ArrayList Judge(bool wordSpansOnly)
	{
		ArrayList arrayList = new ArrayList();
		if (this.subscripted)
		{
			foreach (Run run in this.baseElements)
			{
				TextLine textLine = run.Content as TextLine;
				if (textLine != null)
				{
					arrayList.Add(new TextSegment(textLine, wordSpansOnly, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.superscripted)
		{
			foreach (Run run in this.scriptElements)
			{
				TextLine textLine = run.Content as TextLine;
				if (textLine != null)
				{
					arrayList.Add(new TextSegment(textLine, wordSpansOnly, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Run run in this)
		{
			TextLine textLine2 = run.Content as TextLine;
			if (textLine2 != null)
			{
				arrayList.Add(new TextSegment(textLine2, wordSpansOnly, SuperscriptStateEnum.Regular));
			}
			else
			{
				TextFragment fragment = run.Content as TextFragment;
				if (fragment != null)
				{
					arrayList.Add(fragment);
				}
			}
		}
		arrayList.Sort(elementComparer);
		return arrayList;
	}
	/// <summary>
	/// Returns a new collection with the superscript runs first, then the subscript runs; the
	/// block's own lists are not changed.
	/// </summary>
	internal RunCollection ScriptRuns
	{
		get
		{
			RunCollection runs = new RunCollection();
			if (this.superscripted)
			{
				foreach (Run run in this.scriptElements)
				{
					runs.Add(run);
				}
			}
			if (this.subscripted)
			{
				foreach (Run run in this.baseElements)
				{
					runs.Add(run);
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
			// With script parts present, the text of all three lists is merged in ElementSorter
			// order rather than list order, and a decoded suffix is appended.
			if (this.superscripted | this.subscripted)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.Count; i++)
				{
					arrayList.Add(this.GetElement(i));
				}
				if (this.superscripted)
				{
					for (int i = 0; i < this.scriptElements.Count; i++)
					{
						arrayList.Add(this.scriptElements.GetElement(i));
					}
				}
				if (this.subscripted)
				{
					for (int i = 0; i < this.baseElements.Count; i++)
					{
						arrayList.Add(this.baseElements.GetElement(i));
					}
				}
				ElementSorter.Sort(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < arrayList.Count; i++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[i]).Text);
				}
				stringBuilder.Append(PdfNamedAction.DecodeString("", 1));
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text;
			}
			return result;
		}
	}
	internal override FontStyle Style
	{
		get
		{
			// Computed lazily. Add and the constructors reset the style to Undefined so the next
			// read recomputes it.
			if (this.fontStyle == FontStyle.Undefined)
			{
				this.GetSpilt();
			}
			return this.fontStyle;
		}
	}
	internal override PointF Location
	{
		get
		{
			PointF result;
			// Falls back to the first script element when the main list is empty, and throws when
			// there is nothing to take a location from.
			if (this.Count != 0)
			{
				result = base.Location;
			}
			else if (this.superscripted)
			{
				result = this.scriptElements.GetElement(0).Location;
			}
			else if (this.subscripted)
			{
				result = this.baseElements.GetElement(0).Location;
			}
			else
			{
				throw (new InvalidOperationException(PdfNamedAction.DecodeString("", 3)));
			}
			return result;
		}
		set
		{
			// The shift is measured from the main list's location and applied equally to every
			// list and to the cached bounds, so their relative layout is kept without recomputing
			// the rectangle.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			this.Offset(offset);
			if (this.superscripted)
			{
				this.scriptElements.Offset(offset);
			}
			if (this.subscripted)
			{
				this.baseElements.Offset(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}
	internal bool IsSuperscripted
	{
		get
		{
			return this.superscripted;
		}
	}
	internal bool IsSubscripted
	{
		get
		{
			return this.subscripted;
		}
	}
}
