/*
 * Groups page elements into one text unit: a main collection plus two optional script collections,
 * which CollectSegments turns into superscript (first) and subscript (second) segments. Add
 * flattens nested groups, collections and sequences down to font runs and layouts, then rebuilds
 * the cached bounds, which first children can extend upward and sideways and second children
 * downward and sideways. FontStyle derives a dominant style from the main elements' text lengths
 * on demand, and every successful Add clears it so it is computed again. BuildSegments merges the
 * sorted segments into text runs with spacing and emits layouts as separators, while ToText joins
 * all parts in position order.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledGroup : ElementCollection
{
	/// <summary>
	/// Each element goes through Add, so groups, collections and sequences inside source are
	/// flattened the same way a direct Add would flatten them.
	/// </summary>
	internal StyledGroup(ElementCollection source)
	{
		int i = 0;
		while (i < source.TotalCount())
		{
			this.Add(source.ElementAt(i));
			this.UpdateBounds();
			i++;
		}
		// Undefined makes the first FontStyle call compute the style from the collected text.
		this.style = PageFontStyle.Undefined;
	}

	/// <summary>
	/// Every cursor's current element passes through Add before AddDefaultItem is called on that
	/// cursor.
	/// </summary>
	internal StyledGroup(ElementGroup2 source)
	{
		foreach (CellCursor cursor in source)
		{
			this.Add(cursor.Current());
			cursor.AddDefaultItem();
			this.UpdateBounds();
		}
		this.style = PageFontStyle.Undefined;
	}

	/// <summary>
	/// The list goes straight to the base constructor without Add's flattening, so bounds are
	/// computed once from whatever it already holds.
	/// </summary>
	internal StyledGroup(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.style = PageFontStyle.Undefined;
	}

	internal StyledGroup(FontRunEnumerator run) : base((Element3)run)
	{
		this.UpdateBounds();
		this.style = PageFontStyle.Undefined;
	}

	/// <summary>
	/// Bounds3 is the combined extent, so the light-green fill spans the script children too; the
	/// subscript and superscript areas are filled after it, in that order.
	/// </summary>
	internal override void Draw(Canvas4 canvas)
	{
		base.Paint(canvas);
		ColorPalette2.DrawFilledRectangle(canvas, this.Bounds3(), ColorPalette2.LightGreenColor);
		if (this.hasSecond)
		{
			this.secondChildren.Draw(canvas);
			ColorPalette2.DrawFilledRectangle(canvas, this.secondChildren.Bounds3(), ColorPalette2.SecondGroupColor);
		}
		if (this.hasFirst)
		{
			this.firstChildren.Draw(canvas);
			ColorPalette2.DrawFilledRectangle(canvas, this.firstChildren.Bounds3(), ColorPalette2.LightSeaGreenColor);
		}
	}

	/// <summary>
	/// Font runs and layouts are stored directly; containers are unpacked recursively, and a nested
	/// StyledGroup also hands its script children to AddSecond and AddFirst so they keep their
	/// level.
	/// </summary>
	internal override bool Add(Element3 item)
	{
		bool added = true;
		if (item is FontRunEnumerator || item is ElementLayout)
		{
			base.Add(item);
		}
		else
		{
			// StyledGroup is itself an ElementCollection, so this test has to run before the
			// ElementCollection test, or a nested group's script children would be dropped.
			StyledGroup group = item as StyledGroup;
			if (group != null)
			{
				for (int i = 0; i < group.TotalCount(); i++)
				{
					this.Add(group.ElementAt(i));
				}
				if (group.hasSecond)
				{
					for (int i = 0; i < group.secondChildren.TotalCount(); i++)
					{
						this.AddSecond(group.secondChildren.ElementAt(i));
					}
				}
				if (group.hasFirst)
				{
					for (int i = 0; i < group.firstChildren.TotalCount(); i++)
					{
						this.AddFirst(group.firstChildren.ElementAt(i));
					}
				}
			}
			else
			{
				ElementCollection collection = item as ElementCollection;
				if (collection != null)
				{
					foreach (CellCursor cursor in collection)
					{
						this.Add(cursor.Current());
					}
				}
				else
				{
					ElementSequence sequence = item as ElementSequence;
					if (sequence != null)
					{
						foreach (CellCursor cursor in sequence)
						{
							this.Add(cursor.Current());
						}
					}
					else
					{
						// Unsupported types change neither bounds nor style, and the caller gets
						// false.
						added = false;
					}
				}
			}
		}
		if (added)
		{
			this.UpdateBounds();
			this.style = PageFontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// A font run is stored as is; for a StyledGroup, its main, second and first elements all land
	/// in firstChildren, so its levels collapse into one, and any other type throws. Style is left
	/// alone because ComputeFontStyle reads only main elements.
	/// </summary>
	internal void AddFirst(Element3 item)
	{
		this.hasFirst = true;
		if (this.firstChildren == null)
		{
			this.firstChildren = new ElementCollection();
		}
		if (item is FontRunEnumerator)
		{
			this.firstChildren.Add(item);
		}
		else
		{
			StyledGroup group = item as StyledGroup;
			if (group == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < group.TotalCount(); i++)
			{
				this.firstChildren.Add(group.ElementAt(i));
			}
			if (group.hasSecond)
			{
				for (int i = 0; i < group.secondChildren.TotalCount(); i++)
				{
					this.firstChildren.Add(group.secondChildren.ElementAt(i));
				}
			}
			if (group.hasFirst)
			{
				for (int i = 0; i < group.firstChildren.TotalCount(); i++)
				{
					this.firstChildren.Add(group.firstChildren.ElementAt(i));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Same rules as AddFirst, applied to the subscript collection.
	/// </summary>
	internal void AddSecond(Element3 item)
	{
		this.hasSecond = true;
		if (this.secondChildren == null)
		{
			this.secondChildren = new ElementCollection();
		}
		if (item is FontRunEnumerator)
		{
			this.secondChildren.Add(item);
		}
		else
		{
			StyledGroup group = item as StyledGroup;
			if (group == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < group.TotalCount(); i++)
			{
				this.secondChildren.Add(group.ElementAt(i));
			}
			if (group.hasSecond)
			{
				for (int i = 0; i < group.secondChildren.TotalCount(); i++)
				{
					this.secondChildren.Add(group.secondChildren.ElementAt(i));
				}
			}
			if (group.hasFirst)
			{
				for (int i = 0; i < group.firstChildren.TotalCount(); i++)
				{
					this.secondChildren.Add(group.firstChildren.ElementAt(i));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from the main elements' region, then widens it by the script children.
	/// </summary>
	private void UpdateBounds()
	{
		base.InvalidateLayout();
		this.bounds = this.Region.GetBounds();
		// First children can raise the top: with Y=20, Height=10 and a child whose top is 15,
		// Height becomes 15 and Y becomes 15, so the bottom stays at 30; these children never move
		// the bottom.
		if (this.hasFirst)
		{
			for (int j = 0; j < this.firstChildren.TotalCount(); j++)
			{
				RectangleF childBounds = this.firstChildren.ElementAt(j).Bounds3();
				if (this.bounds.Top > childBounds.Top)
				{
					this.bounds.Height += this.bounds.Top - childBounds.Top;
					this.bounds.Y = childBounds.Y;
				}
				if (this.bounds.Left > childBounds.Left)
				{
					this.bounds.Width += this.bounds.Left - childBounds.Left;
					this.bounds.X = childBounds.X;
				}
				if (this.bounds.Right < childBounds.Right)
				{
					this.bounds.Width += childBounds.Right - this.bounds.Right;
				}
			}
		}
		// Second children can only push the bottom down, never lift the top.
		if (this.hasSecond)
		{
			for (int i = 0; i < this.secondChildren.TotalCount(); i++)
			{
				RectangleF childBounds = this.secondChildren.ElementAt(i).Bounds3();
				if (this.bounds.Bottom < childBounds.Bottom)
				{
					this.bounds.Height += childBounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > childBounds.Left)
				{
					this.bounds.Width += this.bounds.Left - childBounds.Left;
					this.bounds.X = childBounds.X;
				}
				if (this.bounds.Right < childBounds.Right)
				{
					this.bounds.Width += childBounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums text length per style flag over the main elements, so an element with several flags
	/// counts toward each; any ratio above ratioThreshold sets that flag. With 10 characters, 8
	/// bold and 2 regular, bold is 0.8 and is set, while regular is 0.2 and is not.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < this.TotalCount(); i++)
		{
			Element3 element = base.ElementAt(i);
			if ((element.FontStyle() & PageFontStyle.Regular) == PageFontStyle.Regular)
			{
				array[0] += element.ToText().Length;
			}
			if ((element.FontStyle() & PageFontStyle.Bold) == PageFontStyle.Bold)
			{
				array[1] += element.ToText().Length;
			}
			if ((element.FontStyle() & PageFontStyle.Italic) == PageFontStyle.Italic)
			{
				array[2] += element.ToText().Length;
			}
			num += element.ToText().Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// With no main text, num is 0 and each ratio is 0/0, which is NaN; NaN fails every
			// threshold test, so the style ends as Mixed.
			array[j] /= num;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > StyledGroup.ratioThreshold)
			{
				switch (k)
				{
				case 0:
					this.style |= PageFontStyle.Regular;
					flag = true;
					break;
				case 1:
					this.style |= PageFontStyle.Bold;
					flag = true;
					break;
				case 2:
					this.style |= PageFontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		// No single flag covered more than 70% of the text.
		if (!flag)
		{
			this.style = PageFontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds3()
	{
		return this.bounds;
	}

	/// <summary>
	/// Walks the sorted segments, holding each run of continuing segments in stringBuilder until a
	/// break, then writes the joined text, with spaces for the gaps, into the run's last segment
	/// and outputs it; layouts end any pending run and go to the output in place.
	/// </summary>
	internal ArrayList BuildSegments(bool keepSpaces, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList arrayList = new ArrayList();
		if (this.AllSlotsEmpty())
		{
			return arrayList;
		}
		ArrayList arrayList2 = this.CollectSegments(keepSpaces);
		StringBuilder stringBuilder = new StringBuilder(this.TotalCount());
		TextSegment previous = null;
		TextSegment beforePrevious = null;
		int num = 0;
		// carry is shared by reference across every BuildGap call in this pass.
		float carry = 0f;
		for (int i = 0; i < arrayList2.Count; i++)
		{
			TextSegment current = arrayList2[i] as TextSegment;
			if (current != null)
			{
				// The first segment is prefixed with spacing measured from startX.
				if (i == 0)
				{
					string lead = current.BuildGap(startX, spaceWidth, ref carry);
					if (lead.Length > 0)
					{
						current.SetText(lead + current.GetText());
					}
				}
				if (previous != null)
				{
					stringBuilder.Append(previous.GetText());
					// The gap is measured from the previous segment's right edge (left plus box
					// width), and its length is counted as padding.
					string gap = current.BuildGap(previous.GetLeft() + previous.GetBox().Width, spaceWidth, ref carry);
					num += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// At a break, the pending text, including the gap just appended, becomes the
					// previous segment's text.
					if (!current.ContinuesFrom(previous))
					{
						previous.SetText(stringBuilder.ToString());
						previous.SetPaddingCount(previous.GetPaddingCount() + num);
						stringBuilder.Length = 0;
						num = 0;
						// A superscript or subscript segment is given the baseline of the segment
						// after it.
						if (previous.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							previous.SetBaseline(current.GetBaseline());
						}
						arrayList.Add(previous);
					}
				}
			}
			else
			{
				// Layouts only come from CollectSegments, which never adds any other type, so
				// every non-segment entry is one.
				ElementLayout layout = arrayList2[i] as ElementLayout;
				if (layout != null)
				{
					if (previous != null)
					{
						stringBuilder.Append(previous.GetText());
						if (mode == RecognitionMode.Accurate)
						{
							StringBuilder stringBuilder2 = new StringBuilder();
							float distance = layout.GetBounds().Right - previous.GetBox().Right;
							// Spaces are distance divided by character width, rounded up only past
							// 0.6: 25 over 10 gives 2.5, so 2 spaces; 2.7 gives 3; 0.5 gives none.
							double num2 = distance / previous.GetCharWidth();
							if (num2 > 0.6f)
							{
								int num3 = (int)Math.Floor(num2);
								if (num2 - num3 > 0.6f)
								{
									num3++;
								}
								for (int k = 0; k < num3; k++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						previous.SetText(stringBuilder.ToString());
						previous.SetPaddingCount(previous.GetPaddingCount() + num);
						if (previous.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							previous.SetBaseline(current.GetBaseline());
						}
						arrayList.Add(previous);
					}
					// Clearing previous stops text from merging across the layout.
					beforePrevious = null;
					previous = null;
					arrayList.Add(layout);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			// beforePrevious trails one segment behind previous for the final step below.
			if (previous != null)
			{
				beforePrevious = previous;
			}
			previous = current;
		}
		if (previous == null)
		{
			return arrayList;
		}
		// If text is still pending, the last segment continued the ones before it, so that text
		// and a gap are put in front of it before it is output.
		if (stringBuilder.Length != 0 && beforePrevious != null)
		{
			string text = beforePrevious.BuildGap(previous.GetLeft() + previous.GetSize().Width, spaceWidth, ref carry);
			if (text == "")
			{
				num++;
			}
			previous.SetPaddingCount(previous.GetPaddingCount() + num);
			previous.SetText(stringBuilder.ToString() + text + previous.GetText());
		}
		arrayList.Add(previous);
		return arrayList;
	}

	/// <summary>
	/// First children become superscript segments, second children subscript segments and main font
	/// runs regular segments; layouts pass through, and any other element is left out.
	/// </summary>
	private ArrayList CollectSegments(bool keepSpaces)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasFirst)
		{
			foreach (CellCursor cursor in this.firstChildren)
			{
				FontRunEnumerator run = cursor.Current() as FontRunEnumerator;
				if (run != null)
				{
					arrayList.Add(new TextSegment(run, keepSpaces, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSecond)
		{
			foreach (CellCursor cursor in this.secondChildren)
			{
				FontRunEnumerator run = cursor.Current() as FontRunEnumerator;
				if (run != null)
				{
					arrayList.Add(new TextSegment(run, keepSpaces, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (CellCursor cursor in this)
		{
			FontRunEnumerator run = cursor.Current() as FontRunEnumerator;
			if (run != null)
			{
				arrayList.Add(new TextSegment(run, keepSpaces, SuperscriptStateEnum.Regular));
			}
			else
			{
				ElementLayout layout = cursor.Current() as ElementLayout;
				if (layout != null)
				{
					arrayList.Add(layout);
				}
			}
		}
		// Sorting puts script segments among the main ones before BuildSegments merges them.
		arrayList.Sort(StyledGroup.sortComparer);
		return arrayList;
	}

	/// <summary>
	/// Collects the cursors of both script collections, subscripts first, without the main
	/// elements.
	/// </summary>
	internal ElementGroup2 Children()
	{
		ElementGroup2 group = new ElementGroup2();
		if (this.hasSecond)
		{
			foreach (CellCursor cursor in this.secondChildren)
			{
				group.Add(cursor);
			}
		}
		if (this.hasFirst)
		{
			foreach (CellCursor cursor in this.firstChildren)
			{
				group.Add(cursor);
			}
		}
		return group;
	}

	/// <summary>
	/// Without script children this is the base text; otherwise all three collections are merged
	/// and sorted by position, so script text sits where it appears on the page.
	/// </summary>
	internal override string ToText()
	{
		string result;
		if (!this.hasSecond && !this.hasFirst)
		{
			result = base.ToText();
		}
		else
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.TotalCount(); i++)
			{
				arrayList.Add(base.ElementAt(i));
			}
			if (this.hasSecond)
			{
				for (int i = 0; i < this.secondChildren.TotalCount(); i++)
				{
					arrayList.Add(this.secondChildren.ElementAt(i));
				}
			}
			if (this.hasFirst)
			{
				for (int i = 0; i < this.firstChildren.TotalCount(); i++)
				{
					arrayList.Add(this.firstChildren.ElementAt(i));
				}
			}
			ElementHelper.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < arrayList.Count; i++)
			{
				stringBuilder.Append(((Element3)arrayList[i]).ToText());
			}
			stringBuilder.Append("");
			result = stringBuilder.ToString();
		}
		return result;
	}

	/// <summary>
	/// Returns the base Bounds2 rather than the script-extended bounds cached for Bounds3.
	/// </summary>
	internal RectangleF ExtentBounds()
	{
		return this.Bounds2();
	}

	/// <summary>
	/// The cached style stays valid until an Add sets it back to Undefined.
	/// </summary>
	internal override PageFontStyle FontStyle()
	{
		if (this.style == PageFontStyle.Undefined)
		{
			this.ComputeFontStyle();
		}
		return this.style;
	}

	/// <summary>
	/// Falls back to the first subscript, then the first superscript, when the main collection is
	/// empty, and throws when all three are empty.
	/// </summary>
	internal override PointF Origin()
	{
		if (this.TotalCount() != 0)
		{
			return base.Origin();
		}
		if (this.hasSecond)
		{
			return this.secondChildren.ElementAt(0).Origin();
		}
		if (this.hasFirst)
		{
			return this.firstChildren.ElementAt(0).Origin();
		}
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// The offset is taken from the main elements' origin before anything moves; all parts and the
	/// cached bounds are then shifted by it instead of being measured again.
	/// </summary>
	internal override void SetOrigin(PointF origin)
	{
		PointF offset = new PointF(origin.X - base.Origin().X, origin.Y - base.Origin().Y);
		this.OffsetBy(offset);
		if (this.hasSecond)
		{
			this.secondChildren.OffsetBy(offset);
		}
		if (this.hasFirst)
		{
			this.firstChildren.OffsetBy(offset);
		}
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool HasSecond()
	{
		return this.hasSecond;
	}

	internal bool HasFirst()
	{
		return this.hasFirst;
	}

	/// <summary>
	/// Set only in AddFirst, which also creates firstChildren, so a true value means the collection
	/// exists.
	/// </summary>
	private bool hasFirst;

	private bool hasSecond;

	private ElementCollection firstChildren;

	private ElementCollection secondChildren;

	private RectangleF bounds;

	private PageFontStyle style;

	/// <summary>
	/// Share of the main text a flag must exceed to count as the group's style.
	/// </summary>
	private static readonly float ratioThreshold = 0.7f;

	/// <summary>
	/// Created once and reused by every CollectSegments call.
	/// </summary>
	private static readonly IComparer sortComparer = TextSegment.CreateComparer();
}
