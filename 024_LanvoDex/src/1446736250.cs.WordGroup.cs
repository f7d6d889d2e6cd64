/*
 * Holds the layout elements of one word on a page, keeping main-line runs in the base list and
 * raised or lowered runs in separate superscript and subscript lists. Each constructor and each
 * add or append recomputes a cached rectangle that widens the base extent to cover the script
 * runs, and the constructors and accepted appends also reset the cached font style so Style
 * recomputes it on demand from character shares. BuildRuns turns the group into output runs:
 * CollectRuns wraps styled runs with their script state and sorts them, then adjacent runs are
 * merged with gap text until a run does not continue the one before it. Text and Location also
 * take the script lists into account.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class WordGroup : ElementList
{
	/// <summary>
	/// Share of the group's characters a style flag must exceed to count as dominant in
	/// ComputeStyle; set to 0.7 in the static constructor.
	/// </summary>
	private static float dominantStyleThreshold;
	/// <summary>
	/// Orders the mixed list built by CollectRuns before BuildRuns walks it.
	/// </summary>
	private static IComparer runComparer;

	/// <summary>
	/// Set by AddSuperscript or AddSubscript and never cleared here; these flags guard the script
	/// lists, which stay null until the first add.
	/// </summary>
	private bool hasSuperscripts;
	private bool hasSubscripts;
	private ElementList superscripts;
	private ElementList subscripts;
	/// <summary>
	/// Union of the base extent and all script bounds; refreshed by UpdateBounds after changes,
	/// while the Location setter shifts it in place.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Undefined means not yet computed; the Style getter fills it in lazily.
	/// </summary>
	private FontStyle style;

	internal WordGroup(ElementList items)
	{
		for (int i = 0; i < items.GetCount(); i++)
		{
			((IElementSink)this).Add(items.GetItem(i));
			// Bounds are recomputed after every item added, not once after the loop.
			this.UpdateBounds();
		}
		this.style = FontStyle.Undefined;
	}

	internal WordGroup(ElementWrapperList wrappers)
	{
		IEnumerator enumerator = wrappers.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				((IElementSink)this).Add(wrapper.GetElement());
				// Each wrapper is detached once its element has been copied into this group.
				wrapper.Detach();
				this.UpdateBounds();
			}
		}
		finally
		{
			// Disposes the enumerator in the same way foreach would, even when Add throws.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.style = FontStyle.Undefined;
	}

	internal WordGroup(ArrayList items) : base(items)
	{
		this.UpdateBounds();
		this.style = FontStyle.Undefined;
	}

	internal WordGroup(StyledRun run) : base((LayoutItem)run)
	{
		this.UpdateBounds();
		this.style = FontStyle.Undefined;
	}

	/// <summary>
	/// Base items are drawn first with the group outline, then each script list with its own
	/// outline pen.
	/// </summary>
	internal override void Draw(DrawContext context)
	{
		base.Draw(context);
		Painter.DrawOutline(context, this.Bounds, Painter.GroupPen);
		if (this.hasSubscripts)
		{
			((LayoutItem)this.subscripts).Draw(context);
			Painter.DrawOutline(context, this.subscripts.Bounds, Painter.SubscriptPen);
		}
		if (this.hasSuperscripts)
		{
			((LayoutItem)this.superscripts).Draw(context);
			Painter.DrawOutline(context, this.superscripts.Bounds, Painter.SuperscriptPen);
		}
	}

	/// <summary>
	/// Runs go straight to the base list, WordGroups are flattened with their scripts kept in their
	/// roles, and ElementList or ElementGroup contents are copied element by element; any other
	/// type returns false and leaves bounds and style untouched.
	/// </summary>
	internal override bool Append(LayoutItem item)
	{
		bool accepted = true;
		if (item is StyledRun || item is TextRun)
		{
			base.Append(item);
		}
		else
		{
			WordGroup group = item as WordGroup;
			if (group != null)
			{
				for (int i = 0; i < group.GetCount(); i++)
				{
					((IElementSink)this).Add(group.GetItem(i));
				}
				// These go through AddSubscript and AddSuperscript so the flags get set and the
				// lists get created before use.
				if (group.hasSubscripts)
				{
					for (int i = 0; i < group.subscripts.GetCount(); i++)
					{
						this.AddSubscript(group.subscripts.GetItem(i));
					}
				}
				if (group.hasSuperscripts)
				{
					for (int i = 0; i < group.superscripts.GetCount(); i++)
					{
						this.AddSuperscript(group.superscripts.GetItem(i));
					}
				}
			}
			else
			{
				ElementList list = item as ElementList;
				if (list != null)
				{
					foreach (ElementWrapper wrapper in list)
					{
						((IElementSink)this).Add(wrapper.GetElement());
					}
				}
				else
				{
					ElementGroup elementGroup = item as ElementGroup;
					if (elementGroup != null)
					{
						foreach (ElementWrapper wrapper in elementGroup)
						{
							((IElementSink)this).Add(wrapper.GetElement());
						}
					}
					else
					{
						accepted = false;
					}
				}
			}
		}
		if (accepted)
		{
			this.UpdateBounds();
			this.style = FontStyle.Undefined;
		}
		return accepted;
	}

	/// <summary>
	/// A WordGroup is flattened so its base, subscript and superscript items all land in the
	/// superscript list, losing their nested roles. Any other type besides StyledRun throws
	/// InvalidOperationException, after the flag is already set and the list created. The cached
	/// style is not reset here.
	/// </summary>
	internal void AddSuperscript(LayoutItem item)
	{
		this.hasSuperscripts = true;
		if (this.superscripts == null)
		{
			this.superscripts = new ElementList();
		}
		if (item is StyledRun)
		{
			((IElementSink)this.superscripts).Add(item);
		}
		else if (item is WordGroup)
		{
			WordGroup group = (WordGroup)item;
			for (int i = 0; i < group.GetCount(); i++)
			{
				((IElementSink)this.superscripts).Add(group.GetItem(i));
			}
			if (group.hasSubscripts)
			{
				for (int i = 0; i < group.subscripts.GetCount(); i++)
				{
					((IElementSink)this.superscripts).Add(group.subscripts.GetItem(i));
				}
			}
			if (group.hasSuperscripts)
			{
				for (int i = 0; i < group.superscripts.GetCount(); i++)
				{
					((IElementSink)this.superscripts).Add(group.superscripts.GetItem(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 7));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Same as AddSuperscript but fills the subscript list, with the same flattening and the same
	/// exception for unsupported types.
	/// </summary>
	internal void AddSubscript(LayoutItem item)
	{
		this.hasSubscripts = true;
		if (this.subscripts == null)
		{
			this.subscripts = new ElementList();
		}
		if (item is StyledRun)
		{
			((IElementSink)this.subscripts).Add(item);
		}
		else if (item is WordGroup)
		{
			WordGroup group = (WordGroup)item;
			for (int i = 0; i < group.GetCount(); i++)
			{
				((IElementSink)this.subscripts).Add(group.GetItem(i));
			}
			if (group.hasSubscripts)
			{
				for (int i = 0; i < group.subscripts.GetCount(); i++)
				{
					((IElementSink)this.subscripts).Add(group.subscripts.GetItem(i));
				}
			}
			if (group.hasSuperscripts)
			{
				for (int i = 0; i < group.superscripts.GetCount(); i++)
				{
					((IElementSink)this.subscripts).Add(group.superscripts.GetItem(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 14));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from the base extent and grows it: superscripts may push the top, left and right
	/// edges out, subscripts the bottom, left and right. Example: base Y 10, height 12 and a
	/// superscript with top 6 give Y 6, height 16, bottom still 22.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateExtent();
		this.bounds = this.extent.ToRectangleF();
		if (this.hasSuperscripts)
		{
			for (int i = 0; i < this.superscripts.GetCount(); i++)
			{
				RectangleF itemBounds = this.superscripts.GetItem(i).Bounds;
				if (this.bounds.Top > itemBounds.Top)
				{
					// Height grows by the same amount Y moves up, so the bottom edge stays put.
					this.bounds.Height += this.bounds.Top - itemBounds.Top;
					this.bounds.Y = itemBounds.Y;
				}
				if (this.bounds.Left > itemBounds.Left)
				{
					this.bounds.Width += this.bounds.Left - itemBounds.Left;
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right)
				{
					this.bounds.Width += itemBounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasSubscripts)
		{
			for (int i = 0; i < this.subscripts.GetCount(); i++)
			{
				RectangleF itemBounds = this.subscripts.GetItem(i).Bounds;
				if (this.bounds.Bottom < itemBounds.Bottom)
				{
					this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > itemBounds.Left)
				{
					this.bounds.Width += this.bounds.Left - itemBounds.Left;
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right)
				{
					this.bounds.Width += itemBounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums text length per style flag over base items only; an item with several flags counts
	/// toward each. Each share is length divided by the total, and every share above the threshold
	/// ORs its flag into style, else style becomes Mixed. Example: 10 characters, 8 bold and 2
	/// regular give bold 0.8 and regular 0.2, so only Bold is added.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < this.GetCount(); i++)
		{
			LayoutItem item = this.GetItem(i);
			FontStyle itemStyle = item.Style;
			int length = item.Text.Length;
			if ((itemStyle & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += length;
			}
			if ((itemStyle & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += length;
			}
			if ((itemStyle & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += length;
			}
			totalLength += length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= totalLength;
		}
		bool dominant = false;
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > dominantStyleThreshold)
			{
				switch (i)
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
	/// lineStart is the x position from which the first entry's leading gap is measured; spaceWidth
	/// and the ref carry feed every GetGapText call, so carry accumulates across gaps. An empty
	/// group yields an empty list.
	/// </summary>
	internal ArrayList BuildRuns(bool detailed, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (this.IsEmpty())
		{
			return result;
		}
		ArrayList runs = this.CollectRuns(detailed);
		StringBuilder pending = new StringBuilder(this.GetCount());
		PositionedRun current = null;
		PositionedRun previous = null;
		int padding = 0;
		float carry = 0f;
		for (int index = 0; index < runs.Count; index++)
		{
			PositionedRun run = runs[index] as PositionedRun;
			if (run != null)
			{
				// Only the first sorted entry gets leading gap text prefixed to its own text.
				if (index == 0)
				{
					string leading = run.GetGapText(lineStart, spaceWidth, ref carry);
					if (leading.Length > 0)
					{
						run.SetText(string.Concat(leading, run.GetText()));
					}
				}
				// current is the entry before this one; its text and the gap to this run are
				// buffered in pending, and padding counts the gap characters.
				if (current != null)
				{
					pending.Append(current.GetText());
					string gap = run.GetGapText(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
					padding += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// A run that continues current keeps buffering, so a chain's combined text
					// ends up on its last run; otherwise the buffer is written into current, which
					// is emitted, and script runs take the next run's anchor.
					if (!run.IsContinuationOf(current))
					{
						current.SetText(pending.ToString());
						current.SetPadding(current.GetPadding() + padding);
						pending.Length = 0;
						padding = 0;
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.GetAnchor());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				// A TextRun ends any chain: the buffer is flushed into current, the TextRun is
				// emitted unchanged, and all state resets.
				TextRun textRun = runs[index] as TextRun;
				if (textRun != null)
				{
					if (current != null)
					{
						pending.Append(current.GetText());
						// Spaces come from gap width over current's space width; a ratio of 0.6 or
						// less adds none. Example: 14 over 4 is 3.5, giving 3 spaces; 15 over 4 is
						// 3.75, whose fraction exceeds 0.6, giving 4.
						if (mode == RecognitionMode.Flow)
						{
							StringBuilder spaces = new StringBuilder();
							float gapWidth = textRun.Bounds.Right - current.GetBounds().Right;
							float runSpaceWidth = current.GetSpaceWidth();
							double spaceCount = gapWidth / runSpaceWidth;
							if (spaceCount > 0.6f)
							{
								int whole = (int)Math.Floor(spaceCount);
								int count = spaceCount - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.SetText(pending.ToString());
						current.SetPadding(current.GetPadding() + padding);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.GetAnchor());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(textRun);
					pending.Length = 0;
					padding = 0;
				}
			}
			// previous keeps the entry before current for the final flush below.
			if (current != null)
			{
				previous = current;
			}
			// After a TextRun, run is null here, so merging restarts at the next entry.
			current = run;
		}
		// Final flush: leftover buffered text goes before current's text with the gap from
		// previous in between, and a gap matching a fixed comparison string adds one padding
		// character.
		if (current != null)
		{
			if (pending.Length != 0 && previous != null)
			{
				string gap = previous.GetGapText(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
				if (gap == PdfNamedAction.b("", 18))
				{
					padding++;
				}
				current.SetPadding(current.GetPadding() + padding);
				current.SetText(string.Concat(pending.ToString(), gap, current.GetText()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Superscripts, subscripts and base items are gathered in that order; only StyledRuns become
	/// PositionedRuns tagged with their state, and TextRuns are taken only from the base list.
	/// </summary>
	private ArrayList CollectRuns(bool detailed)
	{
		ArrayList runs = new ArrayList();
		if (this.hasSuperscripts)
		{
			foreach (ElementWrapper wrapper in this.superscripts)
			{
				StyledRun styledRun = wrapper.GetElement() as StyledRun;
				if (styledRun != null)
				{
					runs.Add(new PositionedRun(styledRun, detailed, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts)
		{
			foreach (ElementWrapper wrapper in this.subscripts)
			{
				StyledRun styledRun = wrapper.GetElement() as StyledRun;
				if (styledRun != null)
				{
					runs.Add(new PositionedRun(styledRun, detailed, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper wrapper in this)
		{
			StyledRun styledRun = wrapper.GetElement() as StyledRun;
			if (styledRun != null)
			{
				runs.Add(new PositionedRun(styledRun, detailed, SuperscriptStateEnum.Regular));
				continue;
			}
			TextRun textRun = wrapper.GetElement() as TextRun;
			if (textRun != null)
			{
				runs.Add(textRun);
			}
		}
		runs.Sort(runComparer);
		return runs;
	}

	/// <summary>
	/// Yields wrappers from the subscript list, then the superscript list; base items are not
	/// included.
	/// </summary>
	internal ElementWrapperList AllElements
	{
		get
		{
			ElementWrapperList elements = new ElementWrapperList();
			if (this.hasSubscripts)
			{
				foreach (ElementWrapper wrapper in this.subscripts)
				{
					elements.Add(wrapper);
				}
			}
			if (this.hasSuperscripts)
			{
				foreach (ElementWrapper wrapper in this.superscripts)
				{
					elements.Add(wrapper);
				}
			}
			return elements;
		}
	}

	/// <summary>
	/// Without scripts this is the base text; otherwise base, subscript and superscript items are
	/// sorted by position, their texts joined, and a fixed suffix appended.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(this.hasSubscripts | this.hasSuperscripts))
			{
				return base.Text;
			}
			ArrayList items = new ArrayList();
			for (int i = 0; i < this.GetCount(); i++)
			{
				items.Add(this.GetItem(i));
			}
			if (this.hasSubscripts)
			{
				for (int i = 0; i < this.subscripts.GetCount(); i++)
				{
					items.Add(this.subscripts.GetItem(i));
				}
			}
			if (this.hasSuperscripts)
			{
				for (int i = 0; i < this.superscripts.GetCount(); i++)
				{
					items.Add(this.superscripts.GetItem(i));
				}
			}
			ListHelper.SortByPosition(items);
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				builder.Append(((LayoutItem)items[i]).Text);
			}
			builder.Append(PdfNamedAction.b("", 1));
			return builder.ToString();
		}
	}

	internal override FontStyle Style
	{
		get
		{
			// Computed once, until a constructor or an accepted Append resets it to Undefined.
			if (this.style == FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.style;
		}
	}

	/// <summary>
	/// With an empty base list the getter falls back to the first subscript, then the first
	/// superscript, and throws InvalidOperationException when there are none.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (this.GetCount() != 0)
			{
				return base.Location;
			}
			if (this.hasSubscripts)
			{
				return this.subscripts.GetItem(0).Location;
			}
			if (this.hasSuperscripts)
			{
				return this.superscripts.GetItem(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 7));
		}
		set
		{
			// The offset is measured from the base location and applied to base items, both script
			// lists and the cached bounds, keeping them aligned without a full UpdateBounds.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			this.Offset(offset);
			if (this.hasSubscripts)
			{
				this.subscripts.Offset(offset);
			}
			if (this.hasSuperscripts)
			{
				this.superscripts.Offset(offset);
			}
			this.bounds.X += offset.X;
			this.bounds.Y += offset.Y;
		}
	}

	internal bool HasSubscripts
	{
		get
		{
			return this.hasSubscripts;
		}
	}

	internal bool HasSuperscripts
	{
		get
		{
			return this.hasSuperscripts;
		}
	}

	static WordGroup()
	{
		dominantStyleThreshold = 0.7f;
		runComparer = PositionedRun.CreateComparer();
	}
}
