/*
 * Groups flow elements into one unit with a main list plus optional leading and trailing side
 * lists, and keeps a combined bounding rectangle and a lazily computed dominant font style.
 * Elements come in through the constructors, Add, AddLeading and AddTrailing, and nested groups
 * are flattened into the lists as they arrive. After each change UpdateBounds widens the rectangle
 * to cover the side lists. BuildSegments and CollectSegments turn all three lists into sorted text
 * segments tagged Superscript, Subscript or Regular, merge adjacent runs, and keep object elements
 * as separate entries.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal class FlowGroup : ElementCollection
{
	/// <summary>
	/// Share of text length, from 0 to 1, that one style flag must exceed before DetermineStyle
	/// adopts it.
	/// </summary>
	private static float styleThreshold;
	/// <summary>
	/// Ordering used by CollectSegments to sort segments and object elements together.
	/// </summary>
	private static IComparer segmentComparer;

	/// <summary>
	/// These flags guard every access to leadingItems and trailingItems, which stay null until the
	/// first AddLeading or AddTrailing call.
	/// </summary>
	private bool hasLeading;
	private bool hasTrailing;
	private ElementCollection leadingItems;
	private ElementCollection trailingItems;
	/// <summary>
	/// Cached rectangle covering the main items and both side lists; it is rebuilt by UpdateBounds
	/// and shifted directly when the group is moved.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Cached dominant style; Undefined means it must be recomputed on the next Style() call.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	static FlowGroup()
	{
		styleThreshold = 0.7f;
		segmentComparer = TextSegment.pbe();
	}

	internal FlowGroup(ElementCollection elements)
	{
		// Each element goes through this.Add, so nested groups and collections are flattened
		// rather than stored as one entry.
		int index = 0;
		while (true)
		{
			if (index >= elements.vqh())
			{
				break;
			}
			this.Add(elements.__n5feceb66ffc86f38d952786c(index));
			this.UpdateBounds();
			index++;
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal FlowGroup(ElementList elements)
	{
		foreach (IFlowElement element in elements)
		{
			this.Add(element.mna());
			// mmw() is called on each source element only after its mna() result has been added
			// here.
			element.mmw();
			this.UpdateBounds();
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal FlowGroup(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal FlowGroup(ContainerElement container) : base((FlowElement)container)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void __n5feceb66ffc86f38d952786c(RenderContext context)
	{
		// The main content goes through base.kdc first, and then each side list that exists is
		// passed to its own render call and to Painter.aicq with its own bounds and marker.
		base.kdc(context);
		Painter.aicq(context, this.Bounds(), Painter.aick);
		if (this.hasTrailing)
		{
			this.trailingItems.__n5feceb66ffc86f38d952786c(context);
			Painter.aicq(context, this.trailingItems.Bounds(), Painter.aicl);
		}
		if (this.hasLeading)
		{
			this.leadingItems.__n5feceb66ffc86f38d952786c(context);
			Painter.aicq(context, this.leadingItems.Bounds(), Painter.aicm);
		}
	}

	internal override bool Add(FlowElement element)
	{
		bool result = true;
		// Containers and objects are stored as they are, and anything composite is unpacked.
		// FlowGroup is tested before ElementCollection because a FlowGroup is also a collection,
		// and the plain collection branch would drop its leading and trailing lists.
		if (element is ContainerElement || element is ObjectElement)
		{
			base.Add(element);
		}
		else
		{
			FlowGroup group = element as FlowGroup;
			if (group != null)
			{
				for (int i = 0; i < group.vqh(); i++)
				{
					this.Add(group.__n5feceb66ffc86f38d952786c(i));
				}
				// The nested group's side items go into the matching side lists here, so their
				// placement is kept.
				if (group.hasTrailing)
				{
					for (int i = 0; i < group.trailingItems.vqh(); i++)
					{
						this.AddTrailing(group.trailingItems.__n5feceb66ffc86f38d952786c(i));
					}
				}
				if (group.hasLeading)
				{
					for (int i = 0; i < group.leadingItems.vqh(); i++)
					{
						this.AddLeading(group.leadingItems.__n5feceb66ffc86f38d952786c(i));
					}
				}
			}
			else
			{
				ElementCollection collection = element as ElementCollection;
				if (collection != null)
				{
					foreach (IFlowElement item in collection)
					{
						this.Add(item.mna());
					}
				}
				else
				{
					ElementSequence sequence = element as ElementSequence;
					if (sequence != null)
					{
						foreach (IFlowElement item in sequence)
						{
							this.Add(item.mna());
						}
					}
					else
					{
						// Unsupported element types are rejected, and bounds and the cached style
						// stay as they were.
						result = false;
					}
				}
			}
		}
		if (result)
		{
			this.UpdateBounds();
			// New content can change the style proportions, so the cache is cleared; AddLeading
			// and AddTrailing do not clear it.
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	internal void AddLeading(FlowElement element)
	{
		// The flag and the list are set up before the type check, so they are already in place
		// when the exception is thrown.
		this.hasLeading = true;
		if (this.leadingItems == null)
		{
			this.leadingItems = new ElementCollection();
		}
		if (element is ContainerElement)
		{
			this.leadingItems.Add(element);
		}
		else if (element is FlowGroup)
		{
			// Everything from a nested group, including its main, trailing and leading items, ends
			// up in this group's leading list.
			FlowGroup group = (FlowGroup)element;
			for (int i = 0; i < group.vqh(); i++)
			{
				this.leadingItems.Add(group.__n5feceb66ffc86f38d952786c(i));
			}
			if (group.hasTrailing)
			{
				for (int i = 0; i < group.trailingItems.vqh(); i++)
				{
					this.leadingItems.Add(group.trailingItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (group.hasLeading)
			{
				for (int i = 0; i < group.leadingItems.vqh(); i++)
				{
					this.leadingItems.Add(group.leadingItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ḵἯ搱椳簵汷琹瘻厽㠿剁︃浅渇藉囋䇍倏䖑奓㦕屗嚙氛㾝嶟儡噣ꆥই㪧৩५තಯऱरᄿᓁꑃॅभয᷏᷉ᝑ叓嬕嬗嚙军槜", 0));
		}
		this.UpdateBounds();
	}

	internal void AddTrailing(FlowElement element)
	{
		this.hasTrailing = true;
		if (this.trailingItems == null)
		{
			this.trailingItems = new ElementCollection();
		}
		if (element is ContainerElement)
		{
			this.trailingItems.Add(element);
		}
		else if (element is FlowGroup)
		{
			// Same flattening as AddLeading, but every item from the nested group lands in the
			// trailing list.
			FlowGroup group = (FlowGroup)element;
			for (int i = 0; i < group.vqh(); i++)
			{
				this.trailingItems.Add(group.__n5feceb66ffc86f38d952786c(i));
			}
			if (group.hasTrailing)
			{
				for (int i = 0; i < group.trailingItems.vqh(); i++)
				{
					this.trailingItems.Add(group.trailingItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (group.hasLeading)
			{
				for (int i = 0; i < group.leadingItems.vqh(); i++)
				{
					this.trailingItems.Add(group.leadingItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ḵἯ搱椳簵汷琹瘻厽㠿剁︃浅渇藉囋䇍倏䖑奓㦕屗嚙氛㾝嶟儡噣ꆥই㪧৩५තಯऱरᄿᓁꑃॅभয᷏᷉ᝑ叓嬕嬗嚙军槜", 1));
		}
		this.UpdateBounds();
	}

	private void UpdateBounds()
	{
		// Bounds start from the base value, and the side lists can only grow them. Leading items
		// may extend the top, left and right edges, and trailing items may extend the bottom, left
		// and right edges.
		base.__neb1e33e8a81b697b75855af6();
		this.bounds = RectangleProvider.anno();
		if (this.hasLeading)
		{
			for (int i = 0; i < this.leadingItems.vqh(); i++)
			{
				RectangleF itemBounds = this.leadingItems.__n5feceb66ffc86f38d952786c(i).Bounds();
				if (this.bounds.Top > itemBounds.Top)
				{
					// Growing upward changes both Y and Height so that Bottom stays put. For
					// example, with Y=10, Height=20 and an item Top of 6, Height becomes 24 and Y
					// becomes 6, so Bottom stays at 30.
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
		if (this.hasTrailing)
		{
			for (int i = 0; i < this.trailingItems.vqh(); i++)
			{
				RectangleF itemBounds = this.trailingItems.__n5feceb66ffc86f38d952786c(i).Bounds();
				if (this.bounds.Bottom < itemBounds.Bottom)
				{
					// Growing downward changes only Height. For example, with a Bottom of 30 and
					// an item Bottom of 35, Height grows by 5.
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

	private void DetermineStyle()
	{
		// The slots hold Regular, Bold and Italic in that order. The flags are not exclusive, so
		// one element can add its length to several slots.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < this.vqh(); i++)
		{
			LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle elementStyle = base.__n5feceb66ffc86f38d952786c(i).Style();
			int length = base.__n5feceb66ffc86f38d952786c(i).Text().Length;
			if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += length;
			}
			if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += length;
			}
			if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += length;
			}
			totalLength += length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Each sum becomes a share of the total text length, so each share is between 0 and 1.
			shares[i] /= totalLength;
		}
		bool dominant = false;
		for (int i = 0; i < 3; i++)
		{
			// Example: with 80 of 100 characters bold and 20 regular, the bold share is 0.8, which
			// exceeds 0.7, so Bold is set. More than one flag can pass and be combined.
			if (shares[i] > styleThreshold)
			{
				switch (i)
				{
				case 0:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					dominant = true;
					break;
				case 1:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					dominant = true;
					break;
				case 2:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					dominant = true;
					break;
				}
			}
		}
		// If no share passes the threshold, the style becomes Mixed.
		if (!dominant)
		{
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	internal ArrayList BuildSegments(bool segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float factor)
	{
		ArrayList arrayList = new ArrayList();
		// When kdp() is true, the result is an empty list.
		if (this.kdp())
		{
			return arrayList;
		}
		ArrayList segments = this.CollectSegments(segmentOption);
		StringBuilder stringBuilder = new StringBuilder(this.vqh());
		TextSegment current = null;
		TextSegment previous = null;
		int extraLength = 0;
		float spacing = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first segment gets a prefix, computed from startX and factor. The
					// ref spacing value is carried through every later separator call.
					string prefix = segment.pbe(startX, factor, ref spacing);
					if (prefix.Length > 0)
					{
						segment.pbe(string.Concat(prefix, segment.pbh()));
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.pbh());
					// The separator depends on where the previous segment ends, which is its pbj()
					// plus the width of pbq(). Its length is counted in extraLength and added to
					// the segment's pbg() value when the run is emitted.
					string separator = segment.pbe(current.pbj() + current.pbq().Width, factor, ref spacing);
					extraLength += separator.Length;
					if (separator.Length > 0)
					{
						stringBuilder.Append(separator);
					}
					// When the new segment does not continue the run, the accumulated text is
					// written into the last segment of the run, that segment is emitted, and the
					// buffer and extra length are reset.
					if (!segment.pbe((object)current))
					{
						current.pbe(stringBuilder.ToString());
						current.pbe(current.pbg() + extraLength);
						stringBuilder.Length = 0;
						extraLength = 0;
						if (current.pbk() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.pbe(segment.pbf());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				ObjectElement objectElement = segments[index] as ObjectElement;
				if (objectElement != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.pbh());
						// Padding is added only when mode equals the enum's default value. It
						// turns the gap up to the object's right edge into a number of spaces
						// based on pbr().
						if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							float gap = objectElement.Bounds().Right - current.pbo().Right;
							float charWidth = current.pbr();
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								// The ratio is rounded down unless its fraction exceeds 0.6. For
								// example, a ratio of 2.5 gives 2 spaces and 2.7 gives 3. A ratio
								// of 0.7 gives 1 space, and anything up to 0.6 gives none.
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < count; i++)
								{
									padding.Append(' ');
								}
							}
							stringBuilder.Append(padding.ToString());
						}
						current.pbe(stringBuilder.ToString());
						current.pbe(current.pbg() + extraLength);
						if (current.pbk() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.pbe(segment.pbf());
						}
						arrayList.Add(current);
					}
					// An object always ends the current run and is output as its own entry in
					// sorted position.
					previous = null;
					current = null;
					arrayList.Add(objectElement);
					stringBuilder.Length = 0;
					extraLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		if (current == null)
		{
			return arrayList;
		}
		// If buffered text remains, the last segment receives it together with a separator
		// computed from the previous segment.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string separator = previous.pbe(current.pbj() + current.pbq().Width, factor, ref spacing);
			if (separator == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				extraLength++;
			}
			current.pbe(current.pbg() + extraLength);
			current.pbe(string.Concat(stringBuilder.ToString(), separator, current.pbh()));
		}
		arrayList.Add(current);
		return arrayList;
	}

	private ArrayList CollectSegments(bool segmentOption)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasLeading)
		{
			foreach (IFlowElement item in this.leadingItems)
			{
				ContainerElement container = item.mna() as ContainerElement;
				if (container != null)
				{
					// Leading items become Superscript segments, trailing items become Subscript
					// segments, and main items become Regular segments. Object elements are
					// collected only from the main list.
					arrayList.Add(new TextSegment(container, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasTrailing)
		{
			foreach (IFlowElement item in this.trailingItems)
			{
				ContainerElement container = item.mna() as ContainerElement;
				if (container != null)
				{
					arrayList.Add(new TextSegment(container, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IFlowElement item in this)
		{
			ContainerElement container = item.mna() as ContainerElement;
			if (container != null)
			{
				arrayList.Add(new TextSegment(container, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				ObjectElement objectElement = item.mna() as ObjectElement;
				if (objectElement != null)
				{
					arrayList.Add(objectElement);
				}
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the side items, trailing ones first and then leading ones; main items are not
	/// included.
	/// </summary>
	internal ElementList ChildElements()
	{
		ElementList list = new ElementList();
		if (this.hasTrailing)
		{
			foreach (IFlowElement item in this.trailingItems)
			{
				list.Add(item);
			}
		}
		if (this.hasLeading)
		{
			foreach (IFlowElement item in this.leadingItems)
			{
				list.Add(item);
			}
		}
		return list;
	}

	internal override string Text()
	{
		// With no side items, the base text is returned unchanged.
		if (!(this.hasTrailing || this.hasLeading))
		{
			return base.Text();
		}
		ArrayList elements = new ArrayList();
		for (int i = 0; i < this.vqh(); i++)
		{
			elements.Add(base.__n5feceb66ffc86f38d952786c(i));
		}
		if (this.hasTrailing)
		{
			for (int i = 0; i < this.trailingItems.vqh(); i++)
			{
				elements.Add(this.trailingItems.__n5feceb66ffc86f38d952786c(i));
			}
		}
		if (this.hasLeading)
		{
			for (int i = 0; i < this.leadingItems.vqh(); i++)
			{
				elements.Add(this.leadingItems.__n5feceb66ffc86f38d952786c(i));
			}
		}
		// All three lists are merged and sorted by ElementSorter.acvh before concatenation, so
		// side items fall into position among the main items instead of being appended at the end.
		ElementSorter.acvh(elements);
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < elements.Count; i++)
		{
			builder.Append(((FlowElement)elements[i]).Text());
		}
		builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
		return builder.ToString();
	}

	internal RectangleF ContentBounds()
	{
		return this.vqf();
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		// The style is computed only when the cache has been cleared, which happens at
		// construction and on a successful Add.
		if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			this.DetermineStyle();
		}
		return this.style;
	}

	internal override PointF Position()
	{
		// The position comes from the main list first, then from the first trailing item, then
		// from the first leading item. It throws when vqh() is zero and neither side list exists.
		if (this.vqh() != 0)
		{
			return base.__nd4735e3a265e16eee03f5971();
		}
		if (this.hasTrailing)
		{
			return this.trailingItems.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		if (this.hasLeading)
		{
			return this.leadingItems.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF position)
	{
		// The offset is the target minus the current base position. For example, moving from
		// (90,40) to (100,50) gives (10,10). That offset is applied to the main items, both side
		// lists and the cached bounds, so they stay aligned without calling UpdateBounds.
		PointF offset = new PointF(position.X - base.__nd4735e3a265e16eee03f5971().X, position.Y - base.__nd4735e3a265e16eee03f5971().Y);
		this.vqe(offset);
		if (this.hasTrailing)
		{
			this.trailingItems.vqe(offset);
		}
		if (this.hasLeading)
		{
			this.leadingItems.vqe(offset);
		}
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool HasTrailingItems()
	{
		return this.hasTrailing;
	}

	internal bool HasLeadingItems()
	{
		return this.hasLeading;
	}
}
