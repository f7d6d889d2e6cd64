/*
 * Holds a text block made of the main page items plus two optional side groups, left items tagged
 * as superscript and right items tagged as subscript. Every way of adding items goes through
 * UpdateBounds, which merges the side groups into the cached bounds, and resets fontStyle to
 * Undefined so that FontStyle works out the style again on its next read. BuildSegments turns the
 * block into output text: CollectSegments wraps every item in a TextSegment or keeps it as a
 * space, sorts them together, and then neighbouring segments are joined into runs with gap spaces
 * between them. Text, Location and Clone each read the main items and the side groups together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class TextBlock : ElementSequence
{
	/// <summary>
	/// Copies the sequence's items one at a time and widens the bounds after each one, so the
	/// bounds always cover everything added so far.
	/// </summary>
	internal TextBlock(ElementSequence sequence)
	{
		int i = 0;
		while (i < sequence.PointCount)
		{
			((ElementGroup)this).TryAdd(sequence.GetPoint(i));
			this.UpdateBounds();
			i++;
		}
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Walks the collection by hand and disposes the enumerator in the finally block if it is
	/// disposable, so it is released even when adding an item throws. Each wrapper is measured
	/// after its element is added and before the bounds are recalculated.
	/// </summary>
	internal TextBlock(ElementCollection collection)
	{
		IEnumerator enumerator = collection.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				IElementWrapper item = (IElementWrapper)enumerator.Current;
				((ElementGroup)this).TryAdd(item.GetElement());
				item.Measure();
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
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the items, so only the bounds and the cached style need setting
	/// here.
	/// </summary>
	internal TextBlock(ArrayList items) : base(items)
	{
		this.UpdateBounds();
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(BlockElement element) : base((PageItem)element)
	{
		this.UpdateBounds();
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main items and then each side group, and outlines every part with its own debug
	/// style.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		DebugPainter.DrawBounds(context, this.Bounds, DebugPainter.BlockStyle);
		if (this.hasRight)
		{
			this.rightItems.Render(context);
			DebugPainter.DrawBounds(context, this.rightItems.Bounds, DebugPainter.SubscriptStyle);
		}
		if (this.hasLeft)
		{
			this.leftItems.Render(context);
			DebugPainter.DrawBounds(context, this.leftItems.Bounds, DebugPainter.SuperscriptStyle);
		}
	}

	/// <summary>
	/// Accepts a block element or a space directly. Other blocks and sequences are flattened into
	/// their items, and a nested TextBlock also brings its side groups into the matching side. Any
	/// other type is rejected and returns false, and then neither the bounds nor the cached style
	/// change.
	/// </summary>
	internal override bool TryAdd(PageItem element)
	{
		bool result = true;
		if (element is BlockElement || element is SpaceElement)
		{
			base.TryAdd(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.PointCount; i++)
				{
					((ElementGroup)this).TryAdd(block.GetPoint(i));
				}
				if (block.hasRight)
				{
					for (int j = 0; j < block.rightItems.PointCount; j++)
					{
						this.AddToRight(block.rightItems.GetPoint(j));
					}
				}
				if (block.hasLeft)
				{
					for (int k = 0; k < block.leftItems.PointCount; k++)
					{
						this.AddToLeft(block.leftItems.GetPoint(k));
					}
				}
			}
			else
			{
				ElementSequence sequence = element as ElementSequence;
				if (sequence != null)
				{
					foreach (IElementWrapper item in sequence)
					{
						((ElementGroup)this).TryAdd(item.GetElement());
					}
				}
				else
				{
					TextBlock2 otherBlock = element as TextBlock2;
					if (otherBlock != null)
					{
						foreach (IElementWrapper item in otherBlock)
						{
							((ElementGroup)this).TryAdd(item.GetElement());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		if (result)
		{
			this.UpdateBounds();
			this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Sets hasLeft before the list exists and creates the list lazily. Only a BlockElement or a
	/// TextBlock is accepted, and any other type throws InvalidOperationException.
	/// </summary>
	internal void AddToLeft(PageItem element)
	{
		this.hasLeft = true;
		if (this.leftItems == null)
		{
			this.leftItems = new ElementSequence();
		}
		if (element is BlockElement)
		{
			((ElementGroup)this.leftItems).TryAdd(element);
		}
		else
		{
			if (!(element is TextBlock))
			{
				throw new InvalidOperationException();
			}
			// Every item of the TextBlock is flattened into the left list, including the main
			// items and both of its side groups, so the nested block's own script split is not
			// kept.
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.PointCount; i++)
			{
				((ElementGroup)this.leftItems).TryAdd(block.GetPoint(i));
			}
			if (block.hasRight)
			{
				for (int j = 0; j < block.rightItems.PointCount; j++)
				{
					((ElementGroup)this.leftItems).TryAdd(block.rightItems.GetPoint(j));
				}
			}
			if (block.hasLeft)
			{
				for (int k = 0; k < block.leftItems.PointCount; k++)
				{
					((ElementGroup)this.leftItems).TryAdd(block.leftItems.GetPoint(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Works like AddToLeft but fills the right list, and with the same rules for accepted types.
	/// </summary>
	internal void AddToRight(PageItem element)
	{
		this.hasRight = true;
		if (this.rightItems == null)
		{
			this.rightItems = new ElementSequence();
		}
		if (element is BlockElement)
		{
			((ElementGroup)this.rightItems).TryAdd(element);
		}
		else
		{
			if (!(element is TextBlock))
			{
				throw new InvalidOperationException();
			}
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.PointCount; i++)
			{
				((ElementGroup)this.rightItems).TryAdd(block.GetPoint(i));
			}
			if (block.hasRight)
			{
				for (int j = 0; j < block.rightItems.PointCount; j++)
				{
					((ElementGroup)this.rightItems).TryAdd(block.rightItems.GetPoint(j));
				}
			}
			if (block.hasLeft)
			{
				for (int k = 0; k < block.leftItems.PointCount; k++)
				{
					((ElementGroup)this.rightItems).TryAdd(block.leftItems.GetPoint(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from the main items' bounds. Left items can only push the top, the left or the right
	/// edge outward, and right items can only push the bottom, the left or the right edge outward.
	/// For example, bounds with Y=20 and Height=10 and a left item whose top is 15 become Y=15 and
	/// Height=15, so the bottom stays at 30.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		this.bounds = BoundsProvider.GetBounds();
		if (this.hasLeft)
		{
			for (int i = 0; i < this.leftItems.PointCount; i++)
			{
				RectangleF itemBounds = this.leftItems.GetPoint(i).Bounds;
				if (this.bounds.Top > itemBounds.Top)
				{
					// Height grows by the amount the top moves up, so the bottom edge stays where
					// it was.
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
		if (this.hasRight)
		{
			for (int j = 0; j < this.rightItems.PointCount; j++)
			{
				RectangleF itemBounds = this.rightItems.GetPoint(j).Bounds;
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
	/// Counts how many characters are regular, bold and italic, weighting each item by its text
	/// length, and turns the counts into shares of the total. An item can add to more than one
	/// share. Each share above scriptRatio (0.7) adds its flag. For example, 8 bold characters out
	/// of 10 give 0.8, so the style is Bold. If no share is above the limit, the style is Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < this.PointCount; i++)
		{
			PageItem item = base.GetPoint(i);
			if ((item.FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += item.Text.Length;
			}
			if ((item.FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += item.Text.Length;
			}
			if ((item.FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += item.Text.Length;
			}
			total += item.Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= total;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > scriptRatio)
			{
				switch (k)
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
	/// Returns the cached rectangle from UpdateBounds, which includes the side groups, and not the
	/// base bounds.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Joins the sorted segments into runs. The pending buffer collects the text of the earlier
	/// segments in the current run, and inserted counts the gap characters that were added. A run
	/// is closed when the next segment cannot merge with it or when a space element comes. At the
	/// end, the last segment gets any text still pending put in front of its own. The carry value
	/// is passed by ref through every gap calculation.
	/// </summary>
	internal ArrayList BuildSegments(bool useFontMetrics, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList arrayList = new ArrayList();
		if (this.IsBlank())
		{
			return arrayList;
		}
		ArrayList segments = this.CollectSegments(useFontMetrics);
		StringBuilder pending = new StringBuilder(this.PointCount);
		TextSegment current = null;
		TextSegment previous = null;
		int inserted = 0;
		float carry = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment != null)
			{
				// Only the first segment gets a leading gap, measured from startX.
				if (index == 0)
				{
					string leading = segment.GetGapText(startX, spaceWidth, ref carry);
					if (leading.Length > 0)
					{
						segment.Text = leading + segment.Text;
					}
				}
				if (current != null)
				{
					pending.Append(current.Text);
					// The gap is measured from the right edge of the previous segment to this
					// segment.
					string gap = segment.GetGapText(current.Left + current.Size.Width, spaceWidth, ref carry);
					inserted += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When the segments cannot be merged, the run so far is stored in current and
					// emitted, and the buffer starts again for the new segment.
					if (!segment.CanMergeWith(current))
					{
						current.Text = pending.ToString();
						current.InsertedCount = current.InsertedCount + inserted;
						pending.Length = 0;
						inserted = 0;
						if (current.ScriptState != SuperscriptStateEnum.Regular)
						{
							current.Baseline = segment.Baseline;
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				SpaceElement space = segments[index] as SpaceElement;
				if (space != null)
				{
					if (current != null)
					{
						pending.Append(current.Text);
						// In Default mode the distance to the space is turned into space
						// characters. For example, a gap of 13.5 with a space width of 5 gives a
						// ratio of about 2.7, so 2 whole spaces plus 1 more because the fraction
						// is above 0.6, which makes 3. A ratio of 0.6 or less adds none.
						if (mode == RecognitionMode.Default)
						{
							StringBuilder stringBuilder = new StringBuilder();
							float gapWidth = space.Bounds.Right - current.Bounds.Right;
							double ratio = gapWidth / current.SpaceWidth;
							if (ratio > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									stringBuilder.Append(' ');
								}
							}
							pending.Append(stringBuilder.ToString());
						}
						current.Text = pending.ToString();
						current.InsertedCount = current.InsertedCount + inserted;
						if (current.ScriptState != SuperscriptStateEnum.Regular)
						{
							current.Baseline = segment.Baseline;
						}
						arrayList.Add(current);
					}
					// A space element always ends the run, and the space element itself is kept in
					// the output between the runs.
					previous = null;
					current = null;
					arrayList.Add(space);
					pending.Length = 0;
					inserted = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// For a space element, segment is null, so current becomes null and the next text
			// segment starts a new run.
			current = segment;
		}
		if (current != null)
		{
			if (pending.Length != 0 && previous != null)
			{
				string tail = previous.GetGapText(current.Left + current.Size.Width, spaceWidth, ref carry);
				if (tail == "")
				{
					inserted++;
				}
				current.InsertedCount = current.InsertedCount + inserted;
				current.Text = pending.ToString() + tail + current.Text;
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// The left items are tagged Superscript and the right items Subscript. Main items that are
	/// neither a block element nor a space element are dropped. The single sort with segmentOrder
	/// puts all three sources together in one order.
	/// </summary>
	private ArrayList CollectSegments(bool useFontMetrics)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasLeft)
		{
			foreach (IElementWrapper item in this.leftItems)
			{
				BlockElement element = item.GetElement() as BlockElement;
				if (element != null)
				{
					arrayList.Add(new TextSegment(element, useFontMetrics, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasRight)
		{
			foreach (IElementWrapper item in this.rightItems)
			{
				BlockElement element = item.GetElement() as BlockElement;
				if (element != null)
				{
					arrayList.Add(new TextSegment(element, useFontMetrics, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IElementWrapper item in this)
		{
			BlockElement element = item.GetElement() as BlockElement;
			if (element != null)
			{
				arrayList.Add(new TextSegment(element, useFontMetrics, SuperscriptStateEnum.Regular));
			}
			else
			{
				SpaceElement space = item.GetElement() as SpaceElement;
				if (space != null)
				{
					arrayList.Add(space);
				}
			}
		}
		arrayList.Sort(segmentOrder);
		return arrayList;
	}

	/// <summary>
	/// Holds only the right and then the left wrappers. The main items are not included.
	/// </summary>
	internal ElementCollection Clone
	{
		get
		{
			ElementCollection collection = new ElementCollection();
			if (this.hasRight)
			{
				foreach (IElementWrapper item in this.rightItems)
				{
					collection.Add(item);
				}
			}
			if (this.hasLeft)
			{
				foreach (IElementWrapper item in this.leftItems)
				{
					collection.Add(item);
				}
			}
			return collection;
		}
	}

	/// <summary>
	/// With no side groups it returns the base text unchanged. Otherwise it sorts all items
	/// together with ElementSorter, joins their text and adds a carriage return at the end.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(this.hasRight | this.hasLeft))
			{
				return base.Text;
			}
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.PointCount; i++)
			{
				arrayList.Add(base.GetPoint(i));
			}
			if (this.hasRight)
			{
				for (int j = 0; j < this.rightItems.PointCount; j++)
				{
					arrayList.Add(this.rightItems.GetPoint(j));
				}
			}
			if (this.hasLeft)
			{
				for (int k = 0; k < this.leftItems.PointCount; k++)
				{
					arrayList.Add(this.leftItems.GetPoint(k));
				}
			}
			ElementSorter.Sort(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int m = 0; m < arrayList.Count; m++)
			{
				stringBuilder.Append(((PageItem)arrayList[m]).Text);
			}
			stringBuilder.Append('\r');
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Undefined marks the cached style as out of date. Every constructor and every successful
	/// TryAdd sets it, so the style is worked out again only when it is read.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle
	{
		get
		{
			if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				this.ComputeFontStyle();
			}
			return this.fontStyle;
		}
	}

	/// <summary>
	/// With no main items it falls back to the first right item and then the first left item, and
	/// throws if the block is empty.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (this.PointCount != 0)
			{
				return base.Location;
			}
			if (this.hasRight)
			{
				return this.rightItems.GetPoint(0).Location;
			}
			if (this.hasLeft)
			{
				return this.leftItems.GetPoint(0).Location;
			}
			throw new InvalidOperationException();
		}
		set
		{
			// The offset is taken from the base location, and then the main items, both side
			// groups and the cached bounds are all moved by it, so they stay in line.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			this.Offset(offset);
			if (this.hasRight)
			{
				this.rightItems.Offset(offset);
			}
			if (this.hasLeft)
			{
				this.leftItems.Offset(offset);
			}
			this.bounds.X += offset.X;
			this.bounds.Y += offset.Y;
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
	/// Sets the shared ratio threshold used by ComputeFontStyle and the comparer used to sort
	/// segments in CollectSegments.
	/// </summary>
	static TextBlock()
	{
		scriptRatio = 0.7f;
		segmentOrder = TextSegment.CreateComparer();
	}
}
