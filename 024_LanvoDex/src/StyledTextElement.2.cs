/*
 * Holds the text runs of one line together with separate lists of raised (leading) and lowered
 * (trailing) runs, and caches a bounding box that spans all three lists. Elements arrive through
 * the constructors, AppendElements, BuildLeadingRuns and BuildTrailingRuns, and each of these
 * refreshes the cached bounds. AppendElements also resets the cached style, which Style then
 * recomputes on its next read. BreakLines wraps every run in a ScriptedRun sorted by the shared
 * comparer, merges runs on the same line into one text with spaces derived from horizontal gaps,
 * and splits the output at inline elements. MoveBy shifts all three lists and the cached bounds by
 * one offset.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// 表示同一行中具有样式的文本块，包含其上标和下标部分
/// </summary>
internal class StyledTextElement : ElementList
{
	/// <summary>
	/// A style must cover more than this share of characters in ComputeStyle to count for the whole
	/// element; for example, 8 bold characters out of 10 gives 0.8, so Bold is set.
	/// </summary>
	private static readonly float scriptRatio = 0.7f;
	/// <summary>
	/// One comparer is shared by all instances; CollectRuns uses it to order runs before BreakLines
	/// walks them.
	/// </summary>
	private static readonly IComparer runComparer = ScriptedRun.CreateComparer();

	/// <summary>
	/// The leading and trailing lists stay null until BuildLeadingRuns or BuildTrailingRuns first
	/// runs, so every read of those lists is guarded by these flags.
	/// </summary>
	private bool hasLeading;
	private bool hasTrailing;
	private ElementList leadingRuns;
	private ElementList trailingRuns;
	/// <summary>
	/// Cached union of the main, leading and trailing bounds; UpdateBounds rebuilds it and MoveBy
	/// shifts it in place.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Undefined means the style has not been computed yet; the Style getter uses it as the trigger
	/// for ComputeStyle.
	/// </summary>
	private FontStyle styleFlags;

	#region 构造函数
	/// <summary>
	/// 构造函数，参数是一个ElementList
	/// </summary>
	internal StyledTextElement(ElementList list)
	{
		// Bounds are recomputed after each added element, so they always match the elements added
		// so far.
		for (int index = 0; index < list.Count; index++)
		{
			((IElementContainer)this).AddElement(list.GetItem(index));
			this.UpdateBounds();
		}
		this.styleFlags = FontStyle.Undefined;
	}

	/// <summary>
	/// 构造函数，参数是一个ElementCollection2
	/// </summary>
	internal StyledTextElement(ElementCollection2 collection)
	{
		foreach (ElementWrapper wrapper in collection)
		{
			((IElementContainer)this).AddElement(wrapper.Element);
			// The element is taken from the wrapper and added before the wrapper is released.
			wrapper.Release();
			this.UpdateBounds();
		}
		this.styleFlags = FontStyle.Undefined;
	}

	/// <summary>
	/// 构造函数，参数是一个ArrayList
	/// </summary>
	internal StyledTextElement(ArrayList items) : base(items)
	{
		// The base constructor has already taken the items, so only the bounds and style cache
		// need setting here.
		this.UpdateBounds();
		this.styleFlags = FontStyle.Undefined;
	}

	/// <summary>
	/// 构造函数，参数是一个ContentItem
	/// </summary>
	internal StyledTextElement(ContentItem item) : base((LayoutElement)item)
	{
		this.UpdateBounds();
		this.styleFlags = FontStyle.Undefined;
	}
	#endregion

	#region 属性
	/// <summary>
	/// 返回一个RectangleF结构，代表这个对象在页面的坐标及大小
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// 返回所有文字块按位置排列后的文本
	/// </summary>
	internal override string Text
	{
		get
		{
			// Main, trailing and leading runs are gathered into one list and sorted with
			// LayoutUtils.SortByPosition, so script text is ordered by page position instead of
			// being appended after the main text.
			if (this.hasTrailing | this.hasLeading)
			{
				ArrayList items = new ArrayList();
				for (int index = 0; index < this.Count; index++)
				{
					items.Add(base.GetItem(index));
				}
				if (this.hasTrailing)
				{
					for (int index = 0; index < this.trailingRuns.Count; index++)
					{
						items.Add(this.trailingRuns.GetItem(index));
					}
				}
				if (this.hasLeading)
				{
					for (int index = 0; index < this.leadingRuns.Count; index++)
					{
						items.Add(this.leadingRuns.GetItem(index));
					}
				}
				LayoutUtils.SortByPosition(items);
				StringBuilder sb = new StringBuilder();
				for (int index = 0; index < items.Count; index++)
				{
					sb.Append(((LayoutElement)items[index]).Text);
				}
				sb.Append(PdfNamedAction.b("", 0));
				return sb.ToString();
			}
			// Without script parts, the base text is returned unchanged.
			return base.Text;
		}
	}

	/// <summary>
	/// 返回文本的字形，第一次访问时计算
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (this.styleFlags == FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.styleFlags;
		}
	}

	/// <summary>
	/// 返回第一个文字块的位置
	/// </summary>
	internal override PointF Origin
	{
		get
		{
			// Falls back to the first trailing run, then the first leading run, when the main list
			// is empty; if all three are empty it throws.
			if (this.Count != 0)
			{
				return base.Origin;
			}
			if (this.hasTrailing)
			{
				return this.trailingRuns.GetItem(0).Origin;
			}
			if (this.hasLeading)
			{
				return this.leadingRuns.GetItem(0).Origin;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 14));
		}
	}

	/// <summary>
	/// 是否包含下标部分
	/// </summary>
	internal bool HasTrailing
	{
		get
		{
			return this.hasTrailing;
		}
	}

	/// <summary>
	/// 是否包含上标部分
	/// </summary>
	internal bool HasLeading
	{
		get
		{
			return this.hasLeading;
		}
	}

	/// <summary>
	/// 返回下标和上标部分的所有子对象
	/// </summary>
	internal ElementCollection2 FlattenElements
	{
		get
		{
			// Only the script wrappers are returned, trailing first and then leading; the main
			// items are not included.
			ElementCollection2 result = new ElementCollection2();
			if (this.hasTrailing)
			{
				foreach (ElementWrapper wrapper in this.trailingRuns)
				{
					result.Add(wrapper);
				}
			}
			if (this.hasLeading)
			{
				foreach (ElementWrapper wrapper in this.leadingRuns)
				{
					result.Add(wrapper);
				}
			}
			return result;
		}
	}
	#endregion

	#region 处理函数
	/// <summary>
	/// 绘制这个对象及其上标和下标部分的边框
	/// </summary>
	internal override void Render(RenderContext context)
	{
		// Draws the main content and the outline of the combined bounds, then each script list
		// with its own pen.
		base.Render(context);
		ElementRenderer.DrawRectangle(context, this.Bounds, ElementRenderer.RegularPen);
		if (this.hasTrailing)
		{
			((LayoutElement)this.trailingRuns).Render(context);
			ElementRenderer.DrawRectangle(context, this.trailingRuns.Bounds, ElementRenderer.TrailingPen);
		}
		if (this.hasLeading)
		{
			((LayoutElement)this.leadingRuns).Render(context);
			ElementRenderer.DrawRectangle(context, this.leadingRuns.Bounds, ElementRenderer.LeadingPen);
		}
	}

	/// <summary>
	/// 向这个对象添加子对象，返回是否添加成功
	/// </summary>
	internal override bool AppendElements(LayoutElement element)
	{
		// ContentItem and InlineElement go straight to the base list. A StyledTextElement is
		// merged, with its script parts routed into this element's script lists. ElementList and
		// ElementGroup are flattened. Any other type is rejected: the method returns false and
		// bounds and style stay untouched.
		bool added = true;
		if (element is ContentItem || element is InlineElement)
		{
			base.AppendElements(element);
		}
		else
		{
			StyledTextElement styled = element as StyledTextElement;
			if (styled != null)
			{
				for (int index = 0; index < styled.Count; index++)
				{
					((IElementContainer)this).AddElement(styled.GetItem(index));
				}
				if (styled.hasTrailing)
				{
					for (int index = 0; index < styled.trailingRuns.Count; index++)
					{
						// Goes through BuildTrailingRuns so the flag is set and the list is
						// created before items are added.
						this.BuildTrailingRuns(styled.trailingRuns.GetItem(index));
					}
				}
				if (styled.hasLeading)
				{
					for (int index = 0; index < styled.leadingRuns.Count; index++)
					{
						this.BuildLeadingRuns(styled.leadingRuns.GetItem(index));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementWrapper wrapper in list)
					{
						((IElementContainer)this).AddElement(wrapper.Element);
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementWrapper wrapper in group)
						{
							((IElementContainer)this).AddElement(wrapper.Element);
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
			this.UpdateBounds();
			// Clearing the style makes the next Style read recompute it over the new contents.
			this.styleFlags = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// 添加上标部分
	/// </summary>
	internal void BuildLeadingRuns(LayoutElement element)
	{
		// The flag is set before the type check. A StyledTextElement is flattened: its main,
		// trailing and leading parts all land in leadingRuns, so nested scripts lose their own
		// level. The style cache is not reset here.
		this.hasLeading = true;
		if (this.leadingRuns == null)
		{
			this.leadingRuns = new ElementList();
		}
		if (element is ContentItem)
		{
			((IElementContainer)this.leadingRuns).AddElement(element);
		}
		else if (element is StyledTextElement)
		{
			StyledTextElement styled = (StyledTextElement)element;
			for (int index = 0; index < styled.Count; index++)
			{
				((IElementContainer)this.leadingRuns).AddElement(styled.GetItem(index));
			}
			if (styled.hasTrailing)
			{
				for (int index = 0; index < styled.trailingRuns.Count; index++)
				{
					((IElementContainer)this.leadingRuns).AddElement(styled.trailingRuns.GetItem(index));
				}
			}
			if (styled.hasLeading)
			{
				for (int index = 0; index < styled.leadingRuns.Count; index++)
				{
					((IElementContainer)this.leadingRuns).AddElement(styled.leadingRuns.GetItem(index));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("添加的对象类型错误！");
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// 添加下标部分
	/// </summary>
	internal void BuildTrailingRuns(LayoutElement element)
	{
		// Mirrors BuildLeadingRuns: every part of a StyledTextElement, including its own leading
		// runs, goes into trailingRuns.
		this.hasTrailing = true;
		if (this.trailingRuns == null)
		{
			this.trailingRuns = new ElementList();
		}
		if (element is ContentItem)
		{
			((IElementContainer)this.trailingRuns).AddElement(element);
		}
		else if (element is StyledTextElement)
		{
			StyledTextElement styled = (StyledTextElement)element;
			for (int index = 0; index < styled.Count; index++)
			{
				((IElementContainer)this.trailingRuns).AddElement(styled.GetItem(index));
			}
			if (styled.hasTrailing)
			{
				for (int index = 0; index < styled.trailingRuns.Count; index++)
				{
					((IElementContainer)this.trailingRuns).AddElement(styled.trailingRuns.GetItem(index));
				}
			}
			if (styled.hasLeading)
			{
				for (int index = 0; index < styled.leadingRuns.Count; index++)
				{
					((IElementContainer)this.trailingRuns).AddElement(styled.leadingRuns.GetItem(index));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("添加的对象类型错误！");
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// 把这个对象移动到指定位置
	/// </summary>
	internal override void MoveBy(PointF location)
	{
		// The offset is the target minus the first main element's origin; for example, origin
		// (10,20) and location (15,18) give (5,-2). The same offset is applied to every list and
		// to the cached bounds instead of recomputing them.
		PointF offset = new PointF(location.X - base.Origin.X, location.Y - base.Origin.Y);
		this.Offset(offset);
		if (this.hasTrailing)
		{
			this.trailingRuns.Offset(offset);
		}
		if (this.hasLeading)
		{
			this.leadingRuns.Offset(offset);
		}
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	/// <summary>
	/// 把所有文字块切分为带有上标或下标属性的文本块，并按间距补充空格
	/// </summary>
	/// <param name="useOcr">是否识别上标或下标</param>
	/// <param name="mode">识别模式</param>
	/// <returns>处理之后的对象集合</returns>
	internal ArrayList BreakLines(bool useOcr, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		// An empty element yields an empty list.
		if (this.IsEmpty)
		{
			return result;
		}
		ArrayList runs = this.CollectRuns(useOcr);
		// pending collects the text merged into the run being built; extra counts the gap
		// characters inserted into it.
		StringBuilder pending = new StringBuilder(this.Count);
		ScriptedRun current = null;
		ScriptedRun previous = null;
		int extra = 0;
		// carry is passed by reference through every GetGapText call, so a leftover from one gap
		// can affect the next.
		float carry = 0f;
		for (int i = 0; i < runs.Count; i++)
		{
			ScriptedRun run = runs[i] as ScriptedRun;
			if (run != null)
			{
				// For the first run, the gap from lineStart is turned into leading text and
				// prepended.
				if (i == 0)
				{
					string prefix = run.GetGapText(lineStart, spaceWidth, ref carry);
					if (prefix.Length > 0)
					{
						run.SetText(prefix + run.Text);
					}
				}
				// current is the run before this one: its text is queued, then the gap from
				// current's right edge to this run.
				if (current != null)
				{
					pending.Append(current.Text);
					string gap = run.GetGapText(current.Left + current.Size.Width, spaceWidth, ref carry);
					extra += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When the new run is not on current's line, the queued text is committed to
					// current and emitted. A superscript or subscript current takes the following
					// run's baseline.
					if (!run.IsSameLine(current))
					{
						current.SetText(pending.ToString());
						current.SetExtraLength(current.ExtraLength + extra);
						pending.Length = 0;
						extra = 0;
						if (current.ScriptState != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(run.Baseline);
						}
						result.Add(current);
					}
				}
			}
			else
			{
				// An inline element closes the run being built, emits it, then emits the inline
				// element itself and clears all pending state.
				InlineElement inline = runs[i] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						pending.Append(current.Text);
						if (mode == RecognitionMode.Default)
						{
							StringBuilder spaces = new StringBuilder();
							// The gap to the inline element is measured in character widths. For
							// example, 2.7 gives 2 whole plus a fraction of 0.7 > 0.6, so 3
							// spaces; 1.3 gives 1 space; 0.5 gives none.
							double ratio = (inline.Bounds.Right - current.TextBounds.Right) / current.CharWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.SetText(pending.ToString());
						current.SetExtraLength(current.ExtraLength + extra);
						if (current.ScriptState != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(run.Baseline);
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(inline);
					pending.Length = 0;
					extra = 0;
				}
			}
			// previous keeps the run before current. After an inline element, run is null, so
			// current is cleared as well.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		if (current != null)
		{
			// Queued text is placed in front of the last run, separated by the gap computed from
			// previous to current's right edge.
			if (pending.Length != 0 && previous != null)
			{
				string tail = previous.GetGapText(current.Left + current.Size.Width, spaceWidth, ref carry);
				if (tail == PdfNamedAction.b("", 9))
				{
					extra++;
				}
				current.SetExtraLength(current.ExtraLength + extra);
				current.SetText(pending.ToString() + tail + current.Text);
			}
			// The final run is always emitted, whether or not text was merged into it.
			result.Add(current);
		}
		return result;
	}
	#endregion

	#region 其它函数
	/// <summary>
	/// 重新计算这个对象的边界，包含上标和下标部分
	/// </summary>
	private void UpdateBounds()
	{
		// Starts from the main bounds. Leading runs can extend the top, left and right; trailing
		// runs can extend the bottom, left and right. For example, Y=100 and height 12 with a
		// leading top of 95 becomes Y=95 and height 17.
		this.bounds = base.Bounds;
		if (this.hasLeading)
		{
			for (int index = 0; index < this.leadingRuns.Count; index++)
			{
				RectangleF item = this.leadingRuns.GetItem(index).Bounds;
				if (this.bounds.Top > item.Top)
				{
					this.bounds.Height += this.bounds.Top - item.Top;
					this.bounds.Y = item.Y;
				}
				if (this.bounds.Left > item.Left)
				{
					this.bounds.Width += this.bounds.Left - item.Left;
					this.bounds.X = item.X;
				}
				if (this.bounds.Right < item.Right)
				{
					this.bounds.Width += item.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasTrailing)
		{
			for (int index = 0; index < this.trailingRuns.Count; index++)
			{
				RectangleF item = this.trailingRuns.GetItem(index).Bounds;
				if (this.bounds.Bottom < item.Bottom)
				{
					this.bounds.Height += item.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > item.Left)
				{
					this.bounds.Width += this.bounds.Left - item.Left;
					this.bounds.X = item.X;
				}
				if (this.bounds.Right < item.Right)
				{
					this.bounds.Width += item.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// 按字符数统计各字形所占比例，确定整体字形
	/// </summary>
	private void ComputeStyle()
	{
		// Counts characters per style flag. An item carrying several flags adds its length to each
		// of them, so the shares can sum above 1.
		float[] weights = new float[3];
		int total = 0;
		for (int index = 0; index < this.Count; index++)
		{
			LayoutElement item = base.GetItem(index);
			if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				weights[0] += item.Text.Length;
			}
			if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				weights[1] += item.Text.Length;
			}
			if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				weights[2] += item.Text.Length;
			}
			total += item.Text.Length;
		}
		for (int k = 0; k < 3; k++)
		{
			weights[k] /= total;
		}
		bool found = false;
		// Every flag above the threshold is OR-ed in; if none passes, the result is Mixed. For
		// example, 6 regular and 4 bold characters give 0.6 and 0.4, which is Mixed.
		for (int k = 0; k < 3; k++)
		{
			if (weights[k] > scriptRatio)
			{
				switch (k)
				{
					case 0:
						this.styleFlags |= FontStyle.Regular;
						found = true;
						break;
					case 1:
						this.styleFlags |= FontStyle.Bold;
						found = true;
						break;
					case 2:
						this.styleFlags |= FontStyle.Italic;
						found = true;
						break;
				}
			}
		}
		if (!found)
		{
			this.styleFlags = FontStyle.Mixed;
		}
	}

	/// <summary>
	/// 收集上标、下标和正文的文本块，并按位置排序
	/// </summary>
	private ArrayList CollectRuns(bool useOcr)
	{
		// Leading items become Superscript runs, trailing items Subscript runs and main items
		// Regular runs. Inline elements in the main list are kept as they are, and any other
		// element type is dropped.
		ArrayList runs = new ArrayList();
		if (this.hasLeading)
		{
			foreach (ElementWrapper wrapper in this.leadingRuns)
			{
				ContentItem item = wrapper.Element as ContentItem;
				if (item != null)
				{
					runs.Add(new ScriptedRun(item, useOcr, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasTrailing)
		{
			foreach (ElementWrapper wrapper in this.trailingRuns)
			{
				ContentItem item = wrapper.Element as ContentItem;
				if (item != null)
				{
					runs.Add(new ScriptedRun(item, useOcr, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper wrapper in this)
		{
			ContentItem item = wrapper.Element as ContentItem;
			if (item != null)
			{
				runs.Add(new ScriptedRun(item, useOcr, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = wrapper.Element as InlineElement;
				if (inline != null)
				{
					runs.Add(inline);
				}
			}
		}
		// The list is sorted with the shared comparer, which sets the order in which BreakLines
		// merges and splits runs.
		runs.Sort(runComparer);
		return runs;
	}
	#endregion
}
