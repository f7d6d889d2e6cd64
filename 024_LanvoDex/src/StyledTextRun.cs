/*
 * Groups page elements into one text run that can carry two side columns: paragraphs in the left
 * column are measured as superscript and those in the right column as subscript. Constructors and
 * TryAddChild fill the main element list, while AddToLeft and AddToRight fill the side columns.
 * Every filling path ends in UpdateBounds, which widens the main items' bounds to take in the side
 * columns. Style is cached and recomputed lazily after each main-list change. BuildRuns collects
 * and sorts all runs through CollectRuns, then merges neighbouring measured runs that match into
 * single runs, putting gap text between them.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal class StyledTextRun : Column
{
	static StyledTextRun()
	{
		// ComputeStyle marks a style only when its share of the characters is above this fraction;
		// 8 bold characters out of 10 give 0.8 and count as bold.
		StyledTextRun.styleThreshold = 0.7f;
		// Orders the mixed list of MeasuredRun and TextRun items built by CollectRuns before
		// BuildRuns walks it.
		StyledTextRun.runComparer = MeasuredRun.CreateComparer();
	}

	internal StyledTextRun(Column column)
	{
		// Bounds are recomputed after each added element; an empty column never reaches
		// UpdateBounds, so bounds stays the default empty rectangle.
		for (int i = 0; i < column.Count(); i++)
		{
			((ElementList)this).Add(column.ElementAt(i));
			this.UpdateBounds();
		}
		// Undefined marks the style as not yet computed, so the first read of Style runs
		// ComputeStyle.
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal StyledTextRun(ElementEntryCollection entries)
	{
		foreach (object obj in entries)
		{
			ElementEntry entry = (ElementEntry)obj;
			((ElementList)this).Add(entry.Element);
			// Each consumed entry is flagged so the caller can see it now belongs to this run.
			entry.MarkUsed();
			this.UpdateBounds();
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal StyledTextRun(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal StyledTextRun(ParagraphElement paragraph) : base((Element)paragraph)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(Canvas canvas)
	{
		base.Render(canvas);
		Painter.DrawRectangle(canvas, this.Bounds, Painter.BoundsPen);
		if (this.hasRight)
		{
			this.rightColumn.Render(canvas);
			Painter.DrawRectangle(canvas, this.rightColumn.Bounds, Painter.RightPen);
		}
		if (this.hasLeft)
		{
			this.leftColumn.Render(canvas);
			Painter.DrawRectangle(canvas, this.leftColumn.Bounds, Painter.LeftPen);
		}
	}

	internal override bool TryAddChild(Element element)
	{
		bool added = true;
		// Plain paragraphs and text runs go through the base rule; its result is ignored, so this
		// path always reports success.
		if (element is ParagraphElement || element is TextRun)
		{
			base.TryAddChild(element);
		}
		else
		{
			// This test must come before the Column test: StyledTextRun derives from Column, and
			// the Column branch would copy only the main entries and drop the side columns.
			StyledTextRun run = element as StyledTextRun;
			if (run != null)
			{
				for (int i = 0; i < run.Count(); i++)
				{
					((ElementList)this).Add(run.ElementAt(i));
				}
				// Side columns keep their side, and AddToRight or AddToLeft each recompute bounds
				// as they go.
				if (run.hasRight)
				{
					for (int j = 0; j < run.rightColumn.Count(); j++)
					{
						this.AddToRight(run.rightColumn.ElementAt(j));
					}
				}
				if (run.hasLeft)
				{
					for (int k = 0; k < run.leftColumn.Count(); k++)
					{
						this.AddToLeft(run.leftColumn.ElementAt(k));
					}
				}
			}
			else
			{
				Column column = element as Column;
				if (column != null)
				{
					foreach (object obj in column)
					{
						ElementEntry entry = (ElementEntry)obj;
						((ElementList)this).Add(entry.Element);
					}
				}
				else
				{
					PageCache cache = element as PageCache;
					if (cache != null)
					{
						foreach (object obj2 in cache)
						{
							ElementEntry entry2 = (ElementEntry)obj2;
							((ElementList)this).Add(entry2.Element);
						}
					}
					else
					{
						// Unsupported types are rejected without touching bounds or the cached
						// style.
						added = false;
					}
				}
			}
		}
		if (added)
		{
			this.UpdateBounds();
			// The main list changed, so the cached style is cleared for lazy recomputation.
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	internal void AddToLeft(Element element)
	{
		// The flag and the column are set before the type check, so an element that is then
		// rejected still leaves hasLeft true and possibly an empty leftColumn.
		this.hasLeft = true;
		if (this.leftColumn == null)
		{
			this.leftColumn = new Column();
		}
		if (element is ParagraphElement)
		{
			((ElementList)this.leftColumn).Add(element);
		}
		else if (element is StyledTextRun)
		{
			// A nested run is flattened: its main, right and left elements all land in this one
			// left column, in that order.
			StyledTextRun run = (StyledTextRun)element;
			for (int i = 0; i < run.Count(); i++)
			{
				((ElementList)this.leftColumn).Add(run.ElementAt(i));
			}
			if (run.hasRight)
			{
				for (int j = 0; j < run.rightColumn.Count(); j++)
				{
					((ElementList)this.leftColumn).Add(run.rightColumn.ElementAt(j));
				}
			}
			if (run.hasLeft)
			{
				for (int k = 0; k < run.leftColumn.Count(); k++)
				{
					((ElementList)this.leftColumn).Add(run.leftColumn.ElementAt(k));
				}
			}
		}
		else
		{
			// Only paragraphs and styled runs are accepted on a side.
			throw new InvalidOperationException("");
		}
		this.UpdateBounds();
	}

	internal void AddToRight(Element element)
	{
		this.hasRight = true;
		if (this.rightColumn == null)
		{
			this.rightColumn = new Column();
		}
		if (element is ParagraphElement)
		{
			((ElementList)this.rightColumn).Add(element);
		}
		else if (element is StyledTextRun)
		{
			// As in AddToLeft, the nested run's main, right and left elements are all flattened
			// into the right column.
			StyledTextRun run = (StyledTextRun)element;
			for (int i = 0; i < run.Count(); i++)
			{
				((ElementList)this.rightColumn).Add(run.ElementAt(i));
			}
			if (run.hasRight)
			{
				for (int j = 0; j < run.rightColumn.Count(); j++)
				{
					((ElementList)this.rightColumn).Add(run.rightColumn.ElementAt(j));
				}
			}
			if (run.hasLeft)
			{
				for (int k = 0; k < run.leftColumn.Count(); k++)
				{
					((ElementList)this.rightColumn).Add(run.leftColumn.ElementAt(k));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("");
		}
		this.UpdateBounds();
	}

	private void UpdateBounds()
	{
		// Starts from the main items' bounds, then grows them element by element; side columns
		// never shrink the rectangle.
		base.RefreshItems();
		this.bounds = this.items.GetBounds();
		if (this.hasLeft)
		{
			for (int i = 0; i < this.leftColumn.Count(); i++)
			{
				// Left-column elements may rise above the run: if Top is 100 and an element's top
				// is 92, Height grows by 8 and Y becomes 92, so Bottom stays where it was. They
				// never extend the bottom.
				if (this.bounds.Top > this.leftColumn.ElementAt(i).Bounds.Top)
				{
					this.bounds.Height += this.bounds.Top - this.leftColumn.ElementAt(i).Bounds.Top;
					this.bounds.Y = this.leftColumn.ElementAt(i).Bounds.Y;
				}
				// Height and X are updated before the Right check, so Right (X plus Width) is
				// already current when it is compared.
				if (this.bounds.Left > this.leftColumn.ElementAt(i).Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.leftColumn.ElementAt(i).Bounds.Left;
					this.bounds.X = this.leftColumn.ElementAt(i).Bounds.X;
				}
				if (this.bounds.Right < this.leftColumn.ElementAt(i).Bounds.Right)
				{
					this.bounds.Width += this.leftColumn.ElementAt(i).Bounds.Right - this.bounds.Right;
				}
			}
		}
		if (!this.hasRight)
		{
			return;
		}
		for (int j = 0; j < this.rightColumn.Count(); j++)
		{
			// Right-column elements may hang below the run, so only Bottom, Left and Right are
			// extended here, never Top.
			if (this.bounds.Bottom < this.rightColumn.ElementAt(j).Bounds.Bottom)
			{
				this.bounds.Height += this.rightColumn.ElementAt(j).Bounds.Bottom - this.bounds.Bottom;
			}
			if (this.bounds.Left > this.rightColumn.ElementAt(j).Bounds.Left)
			{
				this.bounds.Width += this.bounds.Left - this.rightColumn.ElementAt(j).Bounds.Left;
				this.bounds.X = this.rightColumn.ElementAt(j).Bounds.X;
			}
			if (this.bounds.Right < this.rightColumn.ElementAt(j).Bounds.Right)
			{
				this.bounds.Width += this.rightColumn.ElementAt(j).Bounds.Right - this.bounds.Right;
			}
		}
	}

	private void ComputeStyle()
	{
		// Slots 0, 1 and 2 hold the characters counted as Regular, Bold and Italic; an element
		// whose style carries several flags counts in each of them.
		float[] array = new float[3];
		int num = 0;
		// Only the main list is weighed; side-column text does not affect the style.
		for (int i = 0; i < this.Count(); i++)
		{
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += (float)base.ElementAt(i).Text.Length;
			}
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += (float)base.ElementAt(i).Text.Length;
			}
			if ((base.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += (float)base.ElementAt(i).Text.Length;
			}
			num += base.ElementAt(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// With no text, num is 0 and each share becomes 0/0, which is NaN; NaN is never above
			// the threshold, so the result is Mixed.
			array[j] /= (float)num;
		}
		bool found = false;
		// Flags are ORed together, so Bold and Italic can both be set when one set of elements
		// carries both and covers over 70% of the characters. Example: 6 bold and 4 regular
		// characters give 0.6 and 0.4, so no flag is set and the result is Mixed.
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > StyledTextRun.styleThreshold)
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

	internal override System.Drawing.RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Returns an empty list for an empty run. Otherwise each TextRun is passed through unchanged,
	/// and each stretch of consecutive matching measured runs is returned as one run whose text
	/// joins the pieces with gap text and whose SpaceCount includes the gap characters.
	/// </summary>
	internal ArrayList BuildRuns(bool preciseWidths, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spacing)
	{
		ArrayList arrayList = new ArrayList();
		if (this.IsEmpty())
		{
			return arrayList;
		}
		ArrayList arrayList2 = this.CollectRuns(preciseWidths);
		StringBuilder stringBuilder = new StringBuilder(this.Count());
		MeasuredRun current = null;
		MeasuredRun previous = null;
		// num counts gap characters gathered for the run being built; num2 is carried by reference
		// through every GapText call in this pass.
		int num = 0;
		float num2 = 0f;
		for (int i = 0; i < arrayList2.Count; i++)
		{
			MeasuredRun run = arrayList2[i] as MeasuredRun;
			if (run != null)
			{
				if (i == 0)
				{
					// Only a measured run in first place gets leading gap text measured from
					// lineStart.
					string leading = run.GapText(lineStart, spacing, ref num2);
					if (leading.Length > 0)
					{
						run.Text = leading + run.Text;
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text);
					// The gap is measured from the right edge of the previous run's text, and its
					// characters go into the builder after that text.
					string value = run.GapText(current.X + current.TextBounds.Width, spacing, ref num2);
					num += value.Length;
					if (value.Length > 0)
					{
						stringBuilder.Append(value);
					}
					// When the style no longer matches, the text gathered so far, with the gap
					// before the new run, is closed into the earlier run and that run is emitted.
					if (!run.Matches(current))
					{
						current.Text = stringBuilder.ToString();
						current.SpaceCount = current.SpaceCount + num;
						stringBuilder.Length = 0;
						num = 0;
						if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Baseline = run.Baseline;
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				TextRun textRun = arrayList2[i] as TextRun;
				if (textRun != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text);
						// Spaces are padded only when mode equals the enum's default value.
						if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							StringBuilder stringBuilder2 = new StringBuilder();
							float gap = textRun.Bounds.Right - current.TextBounds.Right;
							double count = gap / current.SpaceWidth;
							// Worked example: a gap of 13 with space width 4 gives 3.25, which is
							// 3 spaces; a gap of 15 gives 3.75, whose fraction is above 0.6, so 4
							// spaces.
							if (count > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(count);
								int length = (count - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int j = 0; j < length; j++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						current.Text = stringBuilder.ToString();
						current.SpaceCount = current.SpaceCount + num;
						if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Baseline = run.Baseline;
						}
						arrayList.Add(current);
					}
					// A TextRun breaks the chain: pending text is flushed and merging restarts
					// after it.
					previous = null;
					current = null;
					arrayList.Add(textRun);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		if (current == null)
		{
			return arrayList;
		}
		// Text is left in the builder only when the last runs matched. It is prefixed to the final
		// run, and an empty closing gap still adds one to the space count.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string value2 = previous.GapText(current.X + current.Size.Width, spacing, ref num2);
			if (value2 == "")
			{
				num++;
			}
			current.SpaceCount = current.SpaceCount + num;
			current.Text = stringBuilder.ToString() + value2 + current.Text;
		}
		arrayList.Add(current);
		return arrayList;
	}

	/// <summary>
	/// Paragraphs are tagged by origin: left as Superscript, right as Subscript, main as Regular.
	/// Main TextRuns are kept as they are, any other element type is skipped, and the combined list
	/// is sorted with runComparer.
	/// </summary>
	private ArrayList CollectRuns(bool preciseWidths)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasLeft)
		{
			foreach (object obj in this.leftColumn)
			{
				ElementEntry entry = (ElementEntry)obj;
				ParagraphElement paragraph = entry.Element as ParagraphElement;
				if (paragraph != null)
				{
					arrayList.Add(new MeasuredRun(paragraph, preciseWidths, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasRight)
		{
			foreach (object obj2 in this.rightColumn)
			{
				ElementEntry entry2 = (ElementEntry)obj2;
				ParagraphElement paragraph2 = entry2.Element as ParagraphElement;
				if (paragraph2 != null)
				{
					arrayList.Add(new MeasuredRun(paragraph2, preciseWidths, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (object obj3 in this)
		{
			ElementEntry entry3 = (ElementEntry)obj3;
			ParagraphElement paragraph3 = entry3.Element as ParagraphElement;
			if (paragraph3 != null)
			{
				arrayList.Add(new MeasuredRun(paragraph3, preciseWidths, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				TextRun item = entry3.Element as TextRun;
				if (item != null)
				{
					arrayList.Add(item);
				}
			}
		}
		arrayList.Sort(StyledTextRun.runComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns the entries of the right column and then the left column; main-list entries are not
	/// included.
	/// </summary>
	internal ElementEntryCollection Elements
	{
		get
		{
			ElementEntryCollection collection = new ElementEntryCollection();
			if (this.hasRight)
			{
				foreach (object obj in this.rightColumn)
				{
					ElementEntry entry = (ElementEntry)obj;
					collection.Add(entry);
				}
			}
			if (this.hasLeft)
			{
				foreach (object obj2 in this.leftColumn)
				{
					ElementEntry entry2 = (ElementEntry)obj2;
					collection.Add(entry2);
				}
			}
			return collection;
		}
	}

	internal override string Text
	{
		get
		{
			string text;
			// With side columns, all elements are sorted by LayoutHelper.SortByPosition and their
			// texts are joined with no separator.
			if (this.hasRight | this.hasLeft)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.Count(); i++)
				{
					arrayList.Add(base.ElementAt(i));
				}
				if (this.hasRight)
				{
					for (int j = 0; j < this.rightColumn.Count(); j++)
					{
						arrayList.Add(this.rightColumn.ElementAt(j));
					}
				}
				if (this.hasLeft)
				{
					for (int k = 0; k < this.leftColumn.Count(); k++)
					{
						arrayList.Add(this.leftColumn.ElementAt(k));
					}
				}
				LayoutHelper.SortByPosition(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				int num = 0;
				while (num < arrayList.Count)
				{
					stringBuilder.Append(((Element)arrayList[num]).Text);
					num++;
				}
				stringBuilder.Append("");
				text = stringBuilder.ToString();
			}
			else
			{
				text = base.Text;
			}
			return text;
		}
	}

	internal new System.Drawing.RectangleF LayoutBounds
	{
		get
		{
			return base.LayoutBounds;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			// Lazy cache: the style is computed on first read after construction or after
			// TryAddChild clears it.
			if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.style;
		}
	}

	internal override System.Drawing.PointF Position
	{
		get
		{
			// Falls back to the first right-column element and then the first left-column element;
			// with nothing in any list it throws.
			if (this.Count() != 0)
			{
				return base.Position;
			}
			if (this.hasRight)
			{
				return this.rightColumn.ElementAt(0).Position;
			}
			if (this.hasLeft)
			{
				return this.leftColumn.ElementAt(0).Position;
			}
			throw new InvalidOperationException("");
		}
		set
		{
			// The offset comes from the main list's position and is applied to all three lists.
			// The cached bounds are shifted by the same amount instead of being recomputed.
			System.Drawing.PointF offset = new System.Drawing.PointF(value.X - base.Position.X, value.Y - base.Position.Y);
			this.Offset(offset);
			if (this.hasRight)
			{
				this.rightColumn.Offset(offset);
			}
			if (this.hasLeft)
			{
				this.leftColumn.Offset(offset);
			}
			this.bounds.X = this.bounds.X + offset.X;
			this.bounds.Y = this.bounds.Y + offset.Y;
		}
	}

	internal bool HasRight
	{
		get
		{
			return this.hasRight;
		}
	}

	internal bool HasLeft
	{
		get
		{
			return this.hasLeft;
		}
	}

	/// <summary>
	/// Created on the first AddToLeft; it is read only when hasLeft is true.
	/// </summary>
	private Column leftColumn;

	private Column rightColumn;

	private bool hasLeft;

	private bool hasRight;

	/// <summary>
	/// Cached union of main and side-column bounds, kept current by UpdateBounds and by the
	/// Position setter.
	/// </summary>
	private System.Drawing.RectangleF bounds;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	private static float styleThreshold;

	private static IComparer runComparer;
}
