/*
 * Groups text runs and boxes into one flow element that holds a main list plus two side lists,
 * leading runs and trailing runs, and tracks a bounding rectangle that covers all three.
 * Constructors and the append methods fill these lists, call UpdateBounds after changes, and reset
 * the cached font style to Undefined so the Style getter recomputes it through DetermineStyle on
 * next read. SplitIntoLines turns every run into a ScriptSegment, sorts the segments with the
 * boxes, and merges neighbouring segments into text with inferred spacing, cutting the output at
 * each box. Moving the group through Location shifts all three lists by the same offset.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;

internal partial class TextRunGroup : ElementList
{
	/// <summary>
	/// Copies each item of A_0 into the main list, recomputing bounds after each add.
	/// </summary>
	internal TextRunGroup(ElementList A_0)
	{
		int num=0;
		while (true)
		{
			if (num >= A_0.Count()) break;
			((IElementSink)this).Add(A_0.GetItem(num));
			UpdateBounds();
			num++;
		}
		// Undefined means the style is not computed yet; the Style getter runs DetermineStyle on
		// the next read.
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Each item's element is read with GetElement before Detach is called on the item, so the
	/// element is already held by this group when the item is detached.
	/// </summary>
	internal TextRunGroup(RunCollection A_0)
	{
		IRunItem runItem;
		foreach (IRunItem item in A_0)
		{
			runItem =item;
			((IElementSink)this).Add(runItem.GetElement());
			runItem.Detach();
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor fills the main list from A_0; bounds are then computed once.
	/// </summary>
	internal TextRunGroup(ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextRunGroup(TextRun A_0)
		: base((FlowElement)A_0)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// With a threshold of 0.7, a style is dominant only when more than 70 percent of the main
	/// list's characters carry it.
	/// </summary>
	static TextRunGroup()
	{
		styleThreshold = 0.7f;
		segmentComparer = ScriptSegment.CreateComparer();
	}

	/// <summary>
	/// The base draws the main list; the group outline, subscript-coloured trailing runs and
	/// superscript-coloured leading runs are drawn on top of it.
	/// </summary>
	internal override void Draw(DrawingSurface A_0)
	{
		base.Draw(A_0);
		Painter.DrawBounds(A_0, Bounds, Painter.GroupColor);
		if (hasTrailing)
		{
			((FlowElement)trailingRuns).Draw(A_0);
			Painter.DrawBounds(A_0, trailingRuns.Bounds, Painter.SubscriptColor);
		}
		if (hasLeading)
		{
			((FlowElement)leadingRuns).Draw(A_0);
			Painter.DrawBounds(A_0, leadingRuns.Bounds, Painter.SuperscriptColor);
		}
	}

	/// <summary>
	/// A TextRun or BoxElement goes to the base append, and the result stays true whatever that
	/// call returns. A group is merged role by role: main items to the main list, trailing runs
	/// through AppendSecondary, leading runs through AppendPrimary. Any other ElementList or
	/// IRunSequence is flattened into the main list, and any other type returns false with nothing
	/// changed.
	/// </summary>
	internal override bool TryAppend(FlowElement A_0)
	{
		bool result=true;
		if (A_0 is TextRun || A_0 is BoxElement)
		{
			base.TryAppend(A_0);
		}
		else
		{
			TextRunGroup group = A_0 as TextRunGroup;
			if (group != null)
			{
				for (int i = 0; i < group.Count(); i++)
				{
					((IElementSink)this).Add(((ElementList)group).GetItem(i));
				}
				if (group.hasTrailing)
				{
					for (int j = 0; j < group.trailingRuns.Count(); j++)
					{
						AppendSecondary(group.trailingRuns.GetItem(j));
					}
				}
				if (group.hasLeading)
				{
					for (int k = 0; k < group.leadingRuns.Count(); k++)
					{
						AppendPrimary(group.leadingRuns.GetItem(k));
					}
				}
			}
			else
			{
				ElementList list = A_0 as ElementList;
				if (list != null)
				{
					foreach (IRunItem item in list)
					{
						IRunItem runItem =item;
						((IElementSink)this).Add(runItem.GetElement());
					}
				}
				else
				{
					IRunSequence sequence = A_0 as IRunSequence;
					if (sequence != null)
					{
						foreach (IRunItem item2 in sequence)
						{
							IRunItem runItem2 = item2;
							((IElementSink)this).Add(runItem2.GetElement());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		// Bounds and the cached style are refreshed only after a successful merge.
		if (result)
		{
			UpdateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Adds to the leading list. A TextRun is added as is; a TextRunGroup is flattened, so its
	/// main, trailing and leading items all land in the leading list and lose their separate roles.
	/// Any other type throws InvalidOperationException.
	/// </summary>
	internal void AppendPrimary(FlowElement A_0)
	{
		// The flag and the list are set before the type check, so they stay set even when the
		// exception is thrown.
		hasLeading = true;
		if (leadingRuns == null)
		{
			leadingRuns = new ElementList();
		}
		if (A_0 is TextRun)
		{
			((IElementSink)leadingRuns).Add(A_0);
		}
		else
		{
			if (!(A_0 is TextRunGroup))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
			}
			TextRunGroup group = (TextRunGroup)A_0;
			for (int i = 0; i < group.Count(); i++)
			{
				((IElementSink)leadingRuns).Add(((ElementList)group).GetItem(i));
			}
			if (group.hasTrailing)
			{
				for (int k = 0; k < group.trailingRuns.Count(); k++)
				{
					((IElementSink)leadingRuns).Add(group.trailingRuns.GetItem(k));
				}
			}
			if (group.hasLeading)
			{
				for (int j = 0; j < group.leadingRuns.Count(); j++)
				{
					((IElementSink)leadingRuns).Add(group.leadingRuns.GetItem(j));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AppendPrimary for the trailing list: a TextRun is added directly, a TextRunGroup
	/// is flattened into the trailing list, and any other type throws.
	/// </summary>
	internal void AppendSecondary(FlowElement A_0)
	{
		hasTrailing = true;
		if (trailingRuns == null)
		{
			trailingRuns = new ElementList();
		}
		if (A_0 is TextRun)
		{
			((IElementSink)trailingRuns).Add(A_0);
		}
		else
		{
			if (!(A_0 is TextRunGroup))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
			TextRunGroup group = (TextRunGroup)A_0;
			for (int i = 0; i < group.Count(); i++)
			{
				((IElementSink)trailingRuns).Add(((ElementList)group).GetItem(i));
			}
			if (group.hasTrailing)
			{
				for (int k = 0; k < group.trailingRuns.Count(); k++)
				{
					((IElementSink)trailingRuns).Add(group.trailingRuns.GetItem(k));
				}
			}
			if (group.hasLeading)
			{
				for (int j = 0; j < group.leadingRuns.Count(); j++)
				{
					((IElementSink)trailingRuns).Add(group.leadingRuns.GetItem(j));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Rebuilds bounds from an empty rectangle after the base refreshes its layout. Leading runs
	/// can move the top, left and right edges but never the bottom; trailing runs can move the
	/// bottom, left and right edges but never the top. Example: with bounds at Y 20 and height 12,
	/// a leading run whose top is 15 adds 5 to the height and sets Y to 15, so the bottom stays at
	/// 32.
	/// </summary>
	private void UpdateBounds()
	{
		base.RefreshLayout();
		bounds = GeometryHelper.EmptyRectangle();
		if (hasLeading)
		{
			for (int i = 0; i < leadingRuns.Count(); i++)
			{
				RectangleF rectangleF = leadingRuns.GetItem(i).Bounds;
				if (bounds.Top > rectangleF.Top)
				{
					bounds.Height += bounds.Top - rectangleF.Top;
					bounds.Y = rectangleF.Y;
				}
				if (bounds.Left > rectangleF.Left)
				{
					bounds.Width += bounds.Left - rectangleF.Left;
					bounds.X = rectangleF.X;
				}
				if (bounds.Right < rectangleF.Right)
				{
					bounds.Width += rectangleF.Right - bounds.Right;
				}
			}
		}
		if (hasTrailing)
		{
			for (int j = 0; j < trailingRuns.Count(); j++)
			{
				RectangleF rectangleF2 = trailingRuns.GetItem(j).Bounds;
				if (bounds.Bottom < rectangleF2.Bottom)
				{
					bounds.Height += rectangleF2.Bottom - bounds.Bottom;
				}
				if (bounds.Left > rectangleF2.Left)
				{
					bounds.Width += bounds.Left - rectangleF2.Left;
					bounds.X = rectangleF2.X;
				}
				if (bounds.Right < rectangleF2.Right)
				{
					bounds.Width += rectangleF2.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts the characters of main-list items that carry Regular, Bold or Italic, then divides
	/// each count by the total length; side lists are ignored. Example: "abc" bold plus "defghij"
	/// bold and italic gives bold 10/10 = 1.0 and italic 7/10 = 0.7, which is not above 0.7, so
	/// only Bold is set.
	/// </summary>
	private void DetermineStyle()
	{
		float[] array = new float[3];
		int num = 0;
		int num2 = 0;
		while (num2 < Count())
		{
			if ((base.GetItem(num2).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.GetItem(num2).Text.Length;
			}
			if ((base.GetItem(num2).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.GetItem(num2).Text.Length;
			}
			if ((base.GetItem(num2).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.GetItem(num2).Text.Length;
			}
			num += base.GetItem(num2).Text.Length;
			num2++;
		}
		for (int i = 0; i < 3; i++)
		{
			// When the total is zero, every ratio is NaN, no comparison succeeds, and the style
			// falls through to Mixed.
			array[i] /= num;
		}
		bool flag = false;
		for (int j = 0; j < 3; j++)
		{
			if (!(array[j] > styleThreshold))
			{
				continue;
			}
			switch (j)
			{
			case 0:
				fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				flag = true;
				break;
			case 1:
				fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				flag = true;
				break;
			case 2:
				fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				flag = true;
				break;
			}
		}
		// When no single style passes the threshold, the style is Mixed.
		if (!flag)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the rectangle kept by UpdateBounds, which covers the side runs too.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Returns an empty list for an empty group. Otherwise the segments from CollectSegments are
	/// walked in order: current holds the previous segment, and its text and spacing gather in the
	/// builder until a segment that is not a continuation of it appears. Then current gets the
	/// builder text, has the spacing characters added to its count, and is emitted. A non-regular
	/// segment takes the baseline of the segment after it.
	/// </summary>
	internal ArrayList SplitIntoLines(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty())
		{
			return arrayList;
		}
		ArrayList arrayList2 = CollectSegments(A_0);
		StringBuilder stringBuilder = new StringBuilder(Count());
		ScriptSegment current = null;
		ScriptSegment previous = null;
		int num = 0;
		float num2 = 0f;
		for (int i = 0; i < arrayList2.Count; i++)
		{
			ScriptSegment segment = arrayList2[i] as ScriptSegment;
			if (segment != null)
			{
				if (i == 0)
				{
					// Only the first segment gets a prefix, computed from the start position A_2.
					string text = segment.GetSpacing(A_2, A_3, ref num2);
					if (text.Length > 0)
					{
						segment.SetText(text + segment.GetText());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.GetText());
					string text2 = segment.GetSpacing(current.GetLeft() + current.GetBounds().Width, A_3, ref num2);
					num += text2.Length;
					if (text2.Length > 0)
					{
						stringBuilder.Append(text2);
					}
					if (!segment.IsContinuationOf(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.GetCharCount() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.GetState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.GetBaseline());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				// A box ends the pending text: current is flushed, and then the box itself is
				// emitted.
				BoxElement box = arrayList2[i] as BoxElement;
				if (box != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						// In Layout mode, the gap from current's right edge to the box's right
						// edge is turned into spaces. Example: a gap of 27 with a character width
						// of 10 gives a ratio of 2.7, so floor 2 plus one more because 0.7 exceeds
						// 0.6, which makes 3 spaces.
						if (A_1 == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Layout)
						{
							StringBuilder padding = new StringBuilder();
							float gap = box.Bounds.Right - current.GetBounds().Right;
							double ratio = gap / current.GetCharWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							stringBuilder.Append(padding.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.GetCharCount() + num);
						if (current.GetState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.GetBaseline());
						}
						arrayList.Add(current);
					}
					// Clearing current and previous makes the next segment start a new run of
					// text.
					previous = null;
					current = null;
					arrayList.Add(box);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		// The last segment is emitted alone when nothing is buffered. Otherwise it is prefixed
		// with the buffered text and with spacing measured from previous; one specific spacing
		// result adds one to its character count.
		if (current != null)
		{
			if (stringBuilder.Length == 0 || previous == null)
			{
				arrayList.Add(current);
			}
			else
			{
				string text3 = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, A_3, ref num2);
				if (text3 == LanvoDex.Actions.PdfNamedAction.b("", 11))
				{
					num++;
				}
				current.SetCharCount(current.GetCharCount() + num);
				current.SetText(stringBuilder.ToString() + text3 + current.GetText());
				arrayList.Add(current);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Tags leading runs as Superscript, trailing runs as Subscript and main-list runs as Regular.
	/// Boxes from the main list are kept as they are, and non-TextRun elements in the side lists
	/// are skipped. The comparer has to order ScriptSegments and BoxElements together.
	/// </summary>
	private ArrayList CollectSegments(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		TextRun textRun;
		if (hasLeading)
		{
			foreach (IRunItem item in leadingRuns)
			{
				IRunItem runItem =item;
				textRun = runItem.GetElement() as TextRun;
				if (textRun != null)
				{
					arrayList.Add(new ScriptSegment(textRun, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (IRunItem item2 in trailingRuns)
			{
				IRunItem runItem2 = item2;
				textRun = runItem2.GetElement() as TextRun;
				if (textRun != null)
				{
					arrayList.Add(new ScriptSegment(textRun, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IRunItem item3 in this)
		{
			IRunItem runItem3 = item3;
			textRun = runItem3.GetElement() as TextRun;
			if (textRun != null)
			{
				arrayList.Add(new ScriptSegment(textRun, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				BoxElement box = runItem3.GetElement() as BoxElement;
				if (box != null)
				{
					arrayList.Add(box);
				}
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Builds a new collection on each read, holding trailing runs first and then leading runs;
	/// main-list items are not included.
	/// </summary>
	internal RunCollection ChildRuns
	{
		get
		{
			RunCollection runCollection = new RunCollection();
			if (hasTrailing)
			{
				foreach (IRunItem item in trailingRuns)
				{
					IRunItem runItem =item;
					runCollection.Add(runItem);
				}
			}
			if (hasLeading)
			{
				foreach (IRunItem item2 in leadingRuns)
				{
					IRunItem runItem2 =item2;
					runCollection.Add(runItem2);
				}
			}
			return runCollection;
		}
	}

	/// <summary>
	/// With side runs present, all items are sorted by position and their texts are joined,
	/// followed by a fixed suffix; otherwise the base text is returned.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (hasTrailing || hasLeading)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < Count(); i++)
				{
					arrayList.Add(base.GetItem(i));
				}
				if (hasTrailing)
				{
					for (int j = 0; j < trailingRuns.Count(); j++)
					{
						arrayList.Add(trailingRuns.GetItem(j));
					}
				}
				if (hasLeading)
				{
					for (int m = 0; m < leadingRuns.Count(); m++)
					{
						arrayList.Add(leadingRuns.GetItem(m));
					}
				}
				LayoutUtil.SortByPosition(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int k = 0; k < arrayList.Count; k++)
				{
					stringBuilder.Append(((FlowElement)arrayList[k]).Text);
				}
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
				return stringBuilder.ToString();
			}
			return base.Text;
		}
	}

	/// <summary>
	/// Hides the base member and returns the base value, which unlike Bounds is not widened by the
	/// side runs.
	/// </summary>
	internal new RectangleF LayoutBounds
	{
		get
		{
			return base.LayoutBounds;
		}
	}

	/// <summary>
	/// Caches the style; the append methods leave the cache alone because DetermineStyle reads only
	/// the main list.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				DetermineStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// Uses the main list's location when it has items, then the first trailing run, then the first
	/// leading run, and throws when none of them applies.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (Count() != 0)
			{
				return base.Location;
			}
			if (hasTrailing)
			{
				return trailingRuns.GetItem(0).Location;
			}
			if (hasLeading)
			{
				return leadingRuns.GetItem(0).Location;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		set
		{
			// The offset comes from the base location, so base (5,5) moved to (8,4) shifts the
			// main list, both side lists and the cached bounds by (3,-1) without recomputing.
			PointF b=new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(b);
			if (hasTrailing)
			{
				trailingRuns.Offset(b);
			}
			if (hasLeading)
			{
				leadingRuns.Offset(b);
			}
			bounds.X += b.X;
			bounds.Y += b.Y;
		}
	}

	/// <summary>
	/// Once set, nothing in this class clears the side-list flags.
	/// </summary>
	internal bool HasTrailing
	{
		get
		{
			return hasTrailing;
		}
	}

	internal bool HasLeading
	{
		get
		{
			return hasLeading;
		}
	}
}
