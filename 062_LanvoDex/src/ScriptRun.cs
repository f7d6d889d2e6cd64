/*
 * Builds a run of layout elements made of main elements plus optional subscript and superscript
 * collections, and derives its bounds, text, font style and per-line segments from all three.
 * Elements enter through the constructors and the Add methods: AddElement, AddSubscript and
 * AddSuperscript flatten nested runs, and every successful addition ends by recomputing the cached
 * bounds with UpdateBounds. The font style is cached and recomputed lazily by FontStyle whenever
 * the constructors or AddElement reset it to Undefined. SplitIntoLines walks the position-sorted
 * segments from CollectSegments and merges them into per-line text with inferred spacing, and
 * SetPosition moves all three collections and the cached bounds together.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal partial class ScriptRun : PointCollection
{
	/// <summary>
	/// Copies elements one at a time through AddElement so nested runs and containers are
	/// flattened. Bounds are recomputed after each element, and the style reset at the end makes
	/// FontStyle recompute on first use.
	/// </summary>
	internal ScriptRun(PointCollection A_0)
	{
		for (int i = 0; i < A_0.PointCount(); i++)
		{
			this.AddElement(A_0.GetElement(i));
			this.UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Same flattening as the PointCollection constructor, unwrapping each ElementWrapper first.
	/// </summary>
	internal ScriptRun(ElementList A_0)
	{
		foreach (ElementWrapper v in A_0)
		{
			this.AddElement(v.Element());
			v.Bounds();
			this.UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Elements go straight to the base constructor without AddElement's flattening or type
	/// filtering; only the bounds are computed afterwards.
	/// </summary>
	internal ScriptRun(System.Collections.ArrayList A_0) : base(A_0)
	{
		this.UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Starts the run from a single text element held by the base collection.
	/// </summary>
	internal ScriptRun(TextElement A_0) : base((LayoutElement)A_0)
	{
		this.UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main elements, then outlines the run's bounds and, when present, renders and
	/// outlines the subscript and superscript collections with their own pens.
	/// </summary>
	internal override void Render(RenderContext A_0)
	{
		base.Render(A_0);
		ElementDispatch.DrawBounds(A_0, Bounds(), ElementDispatch.BoundsPen);
		if (this.hasSubscripts)
		{
			this.subscripts.Render(A_0);
			ElementDispatch.DrawBounds(A_0, this.subscripts.Bounds(), ElementDispatch.SubscriptPen);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.Render(A_0);
			ElementDispatch.DrawBounds(A_0, this.superscripts.Bounds(), ElementDispatch.SuperscriptPen);
		}
	}

	/// <summary>
	/// Text and space elements are stored directly. A nested run is flattened, with its main
	/// elements added here and its scripts routed through AddSubscript and AddSuperscript, and
	/// other point collections and block elements are unpacked element by element. Any other type
	/// returns false and leaves the bounds and cached style untouched. Each recursive call also
	/// recomputes bounds, so deep nesting recomputes many times.
	/// </summary>
	internal override bool AddElement(LayoutElement A_0)
	{
		bool result = true;
		if (A_0 is TextElement || A_0 is SpaceElement)
		{
			base.AddElement(A_0);
		}
		else
		{
			ScriptRun run = A_0 as ScriptRun;
			if (run != null)
			{
				for (int i = 0; i < run.PointCount(); i++)
				{
					this.AddElement(run.GetElement(i));
				}
				if (run.hasSubscripts)
				{
					for (int k = 0; k < run.subscripts.PointCount(); k++)
					{
						this.AddSubscript(run.subscripts.GetElement(k));
					}
				}
				if (run.hasSuperscripts)
				{
					for (int l = 0; l < run.superscripts.PointCount(); l++)
					{
						this.AddSuperscript(run.superscripts.GetElement(l));
					}
				}
			}
			else
			{
				PointCollection collection = A_0 as PointCollection;
				if (collection != null)
				{
					foreach (ElementWrapper v in collection)
					{
						this.AddElement(v.Element());
					}
				}
				else
				{
					BlockElement block = A_0 as BlockElement;
					if (block != null)
					{
						foreach (ElementWrapper v in block)
						{
							this.AddElement(v.Element());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		// Resetting the style to Undefined forces FontStyle to recount the new mix of characters.
		if (result)
		{
			this.UpdateBounds();
			this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Accepts a text element, or a run whose main, subscript and superscript elements all become
	/// superscripts here; any other type throws. The flag and the collection are set before the
	/// type check, so they remain after a throw.
	/// </summary>
	internal void AddSuperscript(LayoutElement A_0)
	{
		this.hasSuperscripts = true;
		if (this.superscripts == null)
		{
			this.superscripts = new PointCollection();
		}
		if (A_0 is TextElement)
		{
			this.superscripts.AddElement(A_0);
		}
		else if (A_0 is ScriptRun)
		{
			ScriptRun run = (ScriptRun)A_0;
			for (int i = 0; i < run.PointCount(); i++)
			{
				this.superscripts.AddElement(run.GetElement(i));
			}
			if (run.hasSubscripts)
			{
				for (int j = 0; j < run.subscripts.PointCount(); j++)
				{
					this.superscripts.AddElement(run.subscripts.GetElement(j));
				}
			}
			if (run.hasSuperscripts)
			{
				for (int k = 0; k < run.superscripts.PointCount(); k++)
				{
					this.superscripts.AddElement(run.superscripts.GetElement(k));
				}
			}
		}
		else
		{
			throw new System.InvalidOperationException("Invalid element class: ");
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSuperscript: every element of a given run, including its superscripts, lands in
	/// the subscript collection.
	/// </summary>
	internal void AddSubscript(LayoutElement A_0)
	{
		this.hasSubscripts = true;
		if (this.subscripts == null)
		{
			this.subscripts = new PointCollection();
		}
		if (A_0 is TextElement)
		{
			this.subscripts.AddElement(A_0);
		}
		else if (A_0 is ScriptRun)
		{
			ScriptRun run = (ScriptRun)A_0;
			for (int i = 0; i < run.PointCount(); i++)
			{
				this.subscripts.AddElement(run.GetElement(i));
			}
			if (run.hasSubscripts)
			{
				for (int j = 0; j < run.subscripts.PointCount(); j++)
				{
					this.subscripts.AddElement(run.subscripts.GetElement(j));
				}
			}
			if (run.hasSuperscripts)
			{
				for (int k = 0; k < run.superscripts.PointCount(); k++)
				{
					this.subscripts.AddElement(run.superscripts.GetElement(k));
				}
			}
		}
		else
		{
			throw new System.InvalidOperationException("Invalid element class: ");
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from RectangleUtils.Empty() and only widens. Superscripts can raise the top,
	/// subscripts can lower the bottom, and both can extend the left or right edge.
	/// </summary>
	private void UpdateBounds()
	{
		base.ResetState();
		this.bounds = RectangleUtils.Empty();
		if (this.hasSuperscripts)
		{
			for (int i = 0; i < this.superscripts.PointCount(); i++)
			{
				RectangleF rect = this.superscripts.GetElement(i).Bounds();
				if (this.bounds.Top > rect.Top)
				{
					// Height grows by the amount the top moves, so the bottom edge stays fixed.
					// Example: Top 10 and Height 20 with a superscript Top of 4 gives Height 26
					// and Y 4.
					this.bounds.Height = this.bounds.Height + (this.bounds.Top - rect.Top);
					this.bounds.Y = rect.Y;
				}
				if (this.bounds.Left > rect.Left)
				{
					// Width grows before X moves so the right edge stays put. Example: Left 10,
					// Width 30 and rect.Left 6 give Width 34 and X 6, with Right still 40.
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - rect.Left);
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width = this.bounds.Width + (rect.Right - this.bounds.Right);
				}
			}
		}
		if (this.hasSubscripts)
		{
			for (int i = 0; i < this.subscripts.PointCount(); i++)
			{
				RectangleF rect = this.subscripts.GetElement(i).Bounds();
				if (this.bounds.Bottom < rect.Bottom)
				{
					this.bounds.Height = this.bounds.Height + (rect.Bottom - this.bounds.Bottom);
				}
				if (this.bounds.Left > rect.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - rect.Left);
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width = this.bounds.Width + (rect.Right - this.bounds.Right);
				}
			}
		}
	}

	/// <summary>
	/// Counts, over the main elements only, the characters of elements flagged Regular, Bold or
	/// Italic and divides each count by the total character count. Every style whose share exceeds
	/// spacingThreshold (0.7) is set. Example: 10 characters, 8 bold and 2 regular, give shares 0.8
	/// and 0.2, so only Bold is set. If no share passes, the style becomes Mixed. With zero
	/// characters the float divisions give NaN, which fails every comparison and also yields Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < this.PointCount(); i++)
		{
			// The three checks are independent, so an element that is both bold and italic counts
			// toward both shares.
			if ((this.GetElement(i).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += (float)this.GetElement(i).Text().Length;
			}
			if ((this.GetElement(i).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += (float)this.GetElement(i).Text().Length;
			}
			if ((this.GetElement(i).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += (float)this.GetElement(i).Text().Length;
			}
			num += this.GetElement(i).Text().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			array[i] /= (float)num;
		}
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			if (array[i] > ScriptRun.spacingThreshold)
			{
				switch (i)
				{
				case 0:
					this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the rectangle cached by UpdateBounds and SetPosition without recomputing it.
	/// </summary>
	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// Consecutive segments on the same line are merged into one buffer. The buffered text is
	/// written into a segment and emitted when the next segment starts a new line, when a space
	/// element arrives, or at the end. Spacing strings come from GetSpacing, with num2 shared by
	/// reference across all calls. num tracks the inserted spacing characters, which are added to
	/// the emitted segment's char count. A run with empty rows yields an empty list.
	/// </summary>
	internal ArrayList SplitIntoLines(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList result = new ArrayList();
		if (this.HasEmptyRows())
		{
			return result;
		}
		ArrayList list = this.CollectSegments(A_0);
		StringBuilder sb = new StringBuilder(this.PointCount());
		TextSegment current = null;
		TextSegment previous = null;
		int num = 0;
		float num2 = 0f;
		for (int i = 0; i < list.Count; i++)
		{
			TextSegment segment = list[i] as TextSegment;
			if (segment == null)
			{
				SpaceElement space = list[i] as SpaceElement;
				if (space != null)
				{
					if (current != null)
					{
						sb.Append(current.Text());
						// In the default recognition mode, the gap up to the space element is
						// converted into space characters using the pending segment's space width.
						if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = space.Bounds().Right - current.Bounds().Right;
							double ratio = gap / current.SpaceWidth();
							// Example: a ratio of 2.7 gives floor 2 with a remainder of 0.7, so 3
							// spaces. A ratio of 2.5 gives 2, 0.7 gives 1, and 0.6 or less gives
							// none.
							if (ratio > 0.6f)
							{
								int count = (int)Math.Floor(ratio);
								if (ratio - count > 0.6f)
								{
									count++;
								}
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							sb.Append(spaces.ToString());
						}
						current.SetText(sb.ToString());
						current.SetCharCount(current.CharCount() + num);
						if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.Baseline());
						}
						result.Add(current);
					}
					// The space element is emitted after the pending segment and clears all
					// buffered state, so text never merges across a space element.
					previous = null;
					current = null;
					result.Add(space);
					sb.Length = 0;
					num = 0;
				}
			}
			else
			{
				// Only the first sorted item gets leading spacing, measured from A_2.
				if (i == 0)
				{
					string text = segment.GetSpacing(A_2, A_3, ref num2);
					if (text.Length > 0)
					{
						segment.SetText(text + segment.Text());
					}
				}
				if (current != null)
				{
					sb.Append(current.Text());
					// Spacing is measured from the pending segment's right edge, Left plus width,
					// to this segment.
					string text2 = segment.GetSpacing(current.Left() + current.Size().Width, A_3, ref num2);
					num += text2.Length;
					if (text2.Length > 0)
					{
						sb.Append(text2);
					}
					if (!segment.IsSameLine(current))
					{
						current.SetText(sb.ToString());
						current.SetCharCount(current.CharCount() + num);
						sb.Length = 0;
						num = 0;
						if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.Baseline());
						}
						result.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After a space element, segment is null here, so this also leaves current cleared.
			current = segment;
		}
		// The final segment receives any text still buffered plus spacing measured from the
		// previous segment. When that spacing is empty, one extra character is still counted.
		if (current != null)
		{
			if (sb.Length != 0 && previous != null)
			{
				string text = previous.GetSpacing(current.Left() + current.Size().Width, A_3, ref num2);
				if (text == "")
				{
					num++;
				}
				current.SetCharCount(current.CharCount() + num);
				current.SetText(sb.ToString() + text + current.Text());
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Wraps superscript, subscript and main text elements as TextSegments tagged with their script
	/// state. Spaces come only from the main collection, and non-text script elements are skipped.
	/// The final sort by the TextSegment comparer, not insertion order, fixes the order
	/// SplitIntoLines walks.
	/// </summary>
	private ArrayList CollectSegments(bool A_0)
	{
		ArrayList list = new ArrayList();
		if (this.hasSuperscripts)
		{
			foreach (ElementWrapper current in this.superscripts)
			{
				TextElement text = current.Element() as TextElement;
				if (text != null)
				{
					list.Add(new TextSegment(text, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts)
		{
			foreach (ElementWrapper current2 in this.subscripts)
			{
				TextElement text = current2.Element() as TextElement;
				if (text != null)
				{
					list.Add(new TextSegment(text, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper current3 in this)
		{
			TextElement text2 = current3.Element() as TextElement;
			if (text2 != null)
			{
				list.Add(new TextSegment(text2, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				SpaceElement space = current3.Element() as SpaceElement;
				if (space != null)
				{
					list.Add(space);
				}
			}
		}
		list.Sort(ScriptRun.elementComparer);
		return list;
	}

	/// <summary>
	/// Returns the subscript wrappers followed by the superscript wrappers; main elements are not
	/// included.
	/// </summary>
	internal ElementList Children()
	{
		ElementList list = new ElementList();
		if (this.hasSubscripts)
		{
			foreach (ElementWrapper current in this.subscripts)
			{
				list.Add(current);
			}
		}
		if (this.hasSuperscripts)
		{
			foreach (ElementWrapper current2 in this.superscripts)
			{
				list.Add(current2);
			}
		}
		return list;
	}

	/// <summary>
	/// With scripts present, main, subscript and superscript elements are pooled and sorted by
	/// position before their texts are joined. Script text therefore appears in position order
	/// rather than after the main text.
	/// </summary>
	internal override string Text()
	{
		string result;
		if (this.hasSubscripts | this.hasSuperscripts)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.PointCount(); i++)
			{
				arrayList.Add(base.GetElement(i));
			}
			if (this.hasSubscripts)
			{
				for (int i = 0; i < this.subscripts.PointCount(); i++)
				{
					arrayList.Add(this.subscripts.GetElement(i));
				}
			}
			if (this.hasSuperscripts)
			{
				for (int i = 0; i < this.superscripts.PointCount(); i++)
				{
					arrayList.Add(this.superscripts.GetElement(i));
				}
			}
			ElementSorter.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < arrayList.Count; i++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[i]).Text());
			}
			stringBuilder.Append("");
			result = stringBuilder.ToString();
		}
		else
		{
			result = base.Text();
		}
		return result;
	}

	/// <summary>
	/// Undefined marks the cached style as stale and triggers a recount.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
	{
		if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			this.ComputeFontStyle();
		}
		return this.fontStyle;
	}

	/// <summary>
	/// Falls back to the first subscript, then to the first superscript, when the main collection
	/// is empty, and throws if no element exists.
	/// </summary>
	internal override PointF Position()
	{
		if (this.PointCount() != 0)
		{
			return base.Position();
		}
		if (this.hasSubscripts)
		{
			return this.subscripts.GetElement(0).Position();
		}
		if (this.hasSuperscripts)
		{
			return this.superscripts.GetElement(0).Position();
		}
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// The offset is the target minus the base position, and the same offset moves main elements,
	/// both script collections and the cached bounds, so the bounds stay consistent without a
	/// recompute. Example: a base at (10,5) moved to (12,8) shifts everything by (2,3).
	/// </summary>
	internal override void SetPosition(PointF A_0)
	{
		PointF offset = new PointF(A_0.X - base.Position().X, A_0.Y - base.Position().Y);
		this.Offset(offset);
		if (this.hasSubscripts)
		{
			this.subscripts.Offset(offset);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.Offset(offset);
		}
		this.bounds.X = this.bounds.X + offset.X;
		this.bounds.Y = this.bounds.Y + offset.Y;
	}

	internal bool HasSubscripts()
	{
		return this.hasSubscripts;
	}

	internal bool HasSuperscripts()
	{
		return this.hasSuperscripts;
	}

	/// <summary>
	/// spacingThreshold is the minimum share ComputeFontStyle needs to set a style, and the
	/// comparer orders segments in CollectSegments.
	/// </summary>
	static ScriptRun()
	{
		ScriptRun.spacingThreshold = 0.7f;
		ScriptRun.elementComparer = TextSegment.CreateComparer();
	}
}
