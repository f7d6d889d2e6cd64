/*
 * Groups page elements into one composite with two extra child lists, which CollectSegments tags
 * as superscript (primary) and subscript (secondary) text, and keeps a bounding rectangle that
 * covers all three lists. Add flattens nested composites, lists and groups into the main list and
 * routes a nested composite's script children to the matching list, while AddToPrimary and
 * AddToSecondary pour everything into one script list. Each change recomputes bounds through
 * UpdateBounds, and Add also clears the cached font style that Style rebuilds on demand. GetRuns
 * sorts all segments and line elements and merges neighbouring segments into text runs with gap
 * text between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class CompositeElement : ElementList
{
	/// <summary>
	/// Set by AddToPrimary; primaryChildren is null until then, so every reader checks this flag
	/// first.
	/// </summary>
	private bool primaryBuilt;

	private bool secondaryBuilt;

	private ElementList primaryChildren;

	private ElementList secondaryChildren;

	/// <summary>
	/// Main-list bounds grown upward by primary children and downward by secondary children; moved
	/// in place by the location setter rather than rebuilt.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Cached result of ComputeStyle; Undefined marks it stale so Style recomputes it.
	/// </summary>
	private FontStyle fontStyle;

	/// <summary>
	/// Share of text length above which ComputeStyle counts a style as dominant.
	/// </summary>
	private const float scriptRatio = 0.7f;

	private static IComparer runComparer;

	internal CompositeElement(ElementList elements)
	{
		for (int i = 0; i < elements.vvz(); i++)
		{
			Add(elements.__n5feceb66ffc86f38d952786c(i));
			// Bounds are refreshed after each element, so they stay valid even if a later Add
			// fails.
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal CompositeElement(ElementCollection holders)
	{
		foreach (ElementHolder item in holders)
		{
			Add(item.mno());
			// Called on each holder only after its element has been copied into this composite.
			item.mnk();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal CompositeElement(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal CompositeElement(Section2 section)
		: base((IElement)section)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal override void __n5feceb66ffc86f38d952786c(IVisitor visitor)
	{
		// Main children are visited first, then this composite's bounds, then the subscript list
		// and the superscript list, each followed by its own bounds with a different LayoutHelper
		// tag.
		base.kdq(visitor);
		LayoutHelper.aihz(visitor, Bounds(), LayoutHelper.aiht);
		if (secondaryBuilt)
		{
			secondaryChildren.__n5feceb66ffc86f38d952786c(visitor);
			LayoutHelper.aihz(visitor, secondaryChildren.Bounds(), LayoutHelper.aihu);
		}
		if (primaryBuilt)
		{
			primaryChildren.__n5feceb66ffc86f38d952786c(visitor);
			LayoutHelper.aihz(visitor, primaryChildren.Bounds(), LayoutHelper.aihv);
		}
	}

	internal override bool Add(IElement element)
	{
		bool result = true;
		// Leaf elements are stored directly; every other accepted type is flattened so the main
		// list holds only Section2 and TextLine items.
		if (element is Section2 || element is TextLine)
		{
			base.Add(element);
		}
		else
		{
			// This check must come before the ElementList test because a CompositeElement is also
			// an ElementList, and that branch would copy only its main children and drop its
			// script lists.
			CompositeElement other = element as CompositeElement;
			if (other != null)
			{
				for (int i = 0; i < other.vvz(); i++)
				{
					Add(((ElementList)other).__n5feceb66ffc86f38d952786c(i));
				}
				if (other.secondaryBuilt)
				{
					for (int i = 0; i < other.secondaryChildren.vvz(); i++)
					{
						AddToSecondary(other.secondaryChildren.__n5feceb66ffc86f38d952786c(i));
					}
				}
				if (other.primaryBuilt)
				{
					for (int i = 0; i < other.primaryChildren.vvz(); i++)
					{
						AddToPrimary(other.primaryChildren.__n5feceb66ffc86f38d952786c(i));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementHolder holder in list)
					{
						Add(holder.mno());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementHolder holder in group)
						{
							Add(holder.mno());
						}
					}
					else
					{
						// Unsupported types leave the composite unchanged, and bounds and style
						// are not touched.
						result = false;
					}
				}
			}
		}
		if (result)
		{
			UpdateBounds();
			// Main text changed, so the cached style is stale.
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	internal void AddToPrimary(IElement element)
	{
		primaryBuilt = true;
		if (primaryChildren == null)
		{
			primaryChildren = new ElementList();
		}
		if (element is Section2)
		{
			primaryChildren.Add(element);
		}
		else
		{
			// Nested composites are flattened completely, so their main, subscript and superscript
			// children all become this composite's superscript children. Any other type throws.
			if (!(element is CompositeElement))
			{
				throw new InvalidOperationException("");
			}
			CompositeElement other = (CompositeElement)element;
			for (int i = 0; i < other.vvz(); i++)
			{
				primaryChildren.Add(((ElementList)other).__n5feceb66ffc86f38d952786c(i));
			}
			if (other.secondaryBuilt)
			{
				for (int i = 0; i < other.secondaryChildren.vvz(); i++)
				{
					primaryChildren.Add(other.secondaryChildren.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (other.primaryBuilt)
			{
				for (int i = 0; i < other.primaryChildren.vvz(); i++)
				{
					primaryChildren.Add(other.primaryChildren.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		// The style cache is not reset here because ComputeStyle reads only the main list.
		UpdateBounds();
	}

	internal void AddToSecondary(IElement element)
	{
		secondaryBuilt = true;
		if (secondaryChildren == null)
		{
			secondaryChildren = new ElementList();
		}
		if (element is Section2)
		{
			secondaryChildren.Add(element);
		}
		else
		{
			if (!(element is CompositeElement))
			{
				throw new InvalidOperationException("");
			}
			CompositeElement other = (CompositeElement)element;
			for (int i = 0; i < other.vvz(); i++)
			{
				secondaryChildren.Add(((ElementList)other).__n5feceb66ffc86f38d952786c(i));
			}
			if (other.secondaryBuilt)
			{
				for (int i = 0; i < other.secondaryChildren.vvz(); i++)
				{
					secondaryChildren.Add(other.secondaryChildren.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (other.primaryBuilt)
			{
				for (int i = 0; i < other.primaryChildren.vvz(); i++)
				{
					secondaryChildren.Add(other.primaryChildren.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.__neb1e33e8a81b697b75855af6();
		// Starts from the rectangle returned by kdn.antb() after the base refresh. Example: base
		// (X 0, Y 10, W 100, H 20) and a superscript child at Y 5, H 10, Right 110 give Top 10 >
		// 5, so Height becomes 25 and Y becomes 5 with Bottom kept at 30. Right 100 < 110, so
		// Width becomes 110.
		bounds = kdn.antb();
		if (primaryBuilt)
		{
			for (int i = 0; i < primaryChildren.vvz(); i++)
			{
				RectangleF child = primaryChildren.__n5feceb66ffc86f38d952786c(i).Bounds();
				if (bounds.Top > child.Top)
				{
					// Height grows by the same amount Y moves up, so Bottom stays fixed.
					bounds.Height += bounds.Top - child.Top;
					bounds.Y = child.Y;
				}
				if (bounds.Left > child.Left)
				{
					bounds.Width += bounds.Left - child.Left;
					bounds.X = child.X;
				}
				if (bounds.Right < child.Right)
				{
					bounds.Width += child.Right - bounds.Right;
				}
			}
		}
		if (secondaryBuilt)
		{
			for (int i = 0; i < secondaryChildren.vvz(); i++)
			{
				RectangleF child = secondaryChildren.__n5feceb66ffc86f38d952786c(i).Bounds();
				// Subscript children can only push the bottom edge down; the top stays as set
				// above.
				if (bounds.Bottom < child.Bottom)
				{
					bounds.Height += child.Bottom - bounds.Bottom;
				}
				if (bounds.Left > child.Left)
				{
					bounds.Width += bounds.Left - child.Left;
					bounds.X = child.X;
				}
				if (bounds.Right < child.Right)
				{
					bounds.Width += child.Right - bounds.Right;
				}
			}
		}
	}

	private void ComputeStyle()
	{
		// Index 0 is Regular, 1 is Bold and 2 is Italic. Flags are tested with a mask, so a child
		// with several flags counts toward each of them.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < vvz(); i++)
		{
			if ((base.__n5feceb66ffc86f38d952786c(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
			}
			totalLength += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Float division: with no text, 0/0 gives NaN, no share passes the test and the style
			// becomes Mixed.
			shares[i] /= totalLength;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			// Example: 8 bold characters out of 10 give 0.8 > 0.7, so Bold is set. With 5 out of 8
			// (0.625), no style is set and the result is Mixed.
			if (!(shares[i] > scriptRatio))
			{
				continue;
			}
			switch (i)
			{
			case 0:
				fontStyle |= FontStyle.Regular;
				found = true;
				break;
			case 1:
				fontStyle |= FontStyle.Bold;
				found = true;
				break;
			case 2:
				fontStyle |= FontStyle.Italic;
				found = true;
				break;
			}
		}
		if (!found)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal ArrayList GetRuns(bool segmentFlag, RecognitionMode mode, float lineStart, float spacing)
	{
		ArrayList runs = new ArrayList();
		if (ked())
		{
			return runs;
		}
		// Segments arrive already sorted by runComparer, so merging below follows that order.
		ArrayList segments = CollectSegments(segmentFlag);
		StringBuilder pending = new StringBuilder(vvz());
		TextSegment current = null;
		TextSegment previous = null;
		int addedLength = 0;
		float position = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first entry receives lead text computed from lineStart, and that
					// text is prepended to the segment's own text.
					string lead = segment.pbs(lineStart, spacing, ref position);
					if (lead.Length > 0)
					{
						segment.pbs(string.Concat(lead, segment.pbv()));
					}
				}
				if (current != null)
				{
					pending.Append(current.pbv());
					// Gap text is measured from the right edge of the pending segment (pbx plus
					// width). Its length is added to addedLength and later added to the count read
					// by pbu.
					string gap = segment.pbs(current.pbx() + current.pce().Width, spacing, ref position);
					addedLength += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When this test fails the pending run is flushed into current. Otherwise
					// pending keeps growing, and the merged text ends up in a later segment of the
					// chain.
					if (!segment.pbs((object)current))
					{
						current.pbs(pending.ToString());
						current.pbs(current.pbu() + addedLength);
						pending.Length = 0;
						addedLength = 0;
						if (current.pby() != SuperscriptStateEnum.Regular)
						{
							current.pbs(segment.pbt());
						}
						runs.Add(current);
					}
				}
			}
			else
			{
				TextLine line = segments[index] as TextLine;
				if (line != null)
				{
					if (current != null)
					{
						pending.Append(current.pbv());
						if (mode == RecognitionMode.Word)
						{
							StringBuilder spaces = new StringBuilder();
							// Trailing spaces fill the distance from the segment's right edge to
							// the line's right edge, measured in pcf units. Example: ratio 2.5 has
							// a fraction of 0.5, which is not above 0.6, so it gives 2 spaces.
							// Ratio 2.7 gives 3 spaces. Ratio 0.5 gives none.
							double ratio = (line.Bounds().Right - current.pcc().Right) / current.pcf();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.pbs(pending.ToString());
						current.pbs(current.pbu() + addedLength);
						if (current.pby() != SuperscriptStateEnum.Regular)
						{
							current.pbs(segment.pbt());
						}
						runs.Add(current);
					}
					previous = null;
					current = null;
					// A line element ends the current run and is emitted as its own entry after
					// it.
					runs.Add(line);
					pending.Length = 0;
					addedLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// For a TextLine entry the segment is null, so current is cleared until the next
			// segment.
			current = segment;
		}
		if (current == null)
		{
			return runs;
		}
		if (pending.Length != 0 && previous != null)
		{
			// Text still pending at the end is joined to the last segment. An empty tail adds one
			// to addedLength.
			string tail = previous.pbs(current.pbx() + current.pce().Width, spacing, ref position);
			if (tail == "")
			{
				addedLength++;
			}
			current.pbs(current.pbu() + addedLength);
			current.pbs(string.Concat(pending.ToString(), tail, current.pbv()));
		}
		runs.Add(current);
		return runs;
	}

	private ArrayList CollectSegments(bool segmentFlag)
	{
		ArrayList arrayList = new ArrayList();
		if (primaryBuilt)
		{
			foreach (ElementHolder holder in primaryChildren)
			{
				Section2 section = holder.mno() as Section2;
				if (section != null)
				{
					// Primary children are tagged as superscript, secondary children as subscript,
					// and main Section2 children as regular. Main TextLines are added as they are.
					arrayList.Add(new TextSegment(section, segmentFlag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (secondaryBuilt)
		{
			foreach (ElementHolder holder in secondaryChildren)
			{
				Section2 section = holder.mno() as Section2;
				if (section != null)
				{
					arrayList.Add(new TextSegment(section, segmentFlag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementHolder holder in this)
		{
			Section2 section = holder.mno() as Section2;
			if (section != null)
			{
				arrayList.Add(new TextSegment(section, segmentFlag, SuperscriptStateEnum.Regular));
				continue;
			}
			TextLine line = holder.mno() as TextLine;
			if (line != null)
			{
				arrayList.Add(line);
			}
		}
		arrayList.Sort(runComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the script children (subscript first, then superscript), not the main list.
	/// </summary>
	internal ElementCollection AllChildren()
	{
		ElementCollection children = new ElementCollection();
		if (secondaryBuilt)
		{
			foreach (ElementHolder item in secondaryChildren)
			{
				children.Add(item);
			}
		}
		if (primaryBuilt)
		{
			foreach (ElementHolder item in primaryChildren)
			{
				children.Add(item);
			}
		}
		return children;
	}

	internal override string Text()
	{
		// Without script children the base text is returned unchanged.
		if (!(secondaryBuilt || primaryBuilt))
		{
			return base.Text();
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < vvz(); i++)
		{
			arrayList.Add(base.__n5feceb66ffc86f38d952786c(i));
		}
		if (secondaryBuilt)
		{
			for (int i = 0; i < secondaryChildren.vvz(); i++)
			{
				arrayList.Add(secondaryChildren.__n5feceb66ffc86f38d952786c(i));
			}
		}
		if (primaryBuilt)
		{
			for (int i = 0; i < primaryChildren.vvz(); i++)
			{
				arrayList.Add(primaryChildren.__n5feceb66ffc86f38d952786c(i));
			}
		}
		// Main and script children are sorted together so their texts join in SortHelper2 order. A
		// newline ends the result.
		SortHelper2.adcy(arrayList);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < arrayList.Count; i++)
		{
			stringBuilder.Append(((IElement)arrayList[i]).Text());
		}
		stringBuilder.Append(Environment.NewLine);
		return stringBuilder.ToString();
	}

	internal RectangleF ContentBounds()
	{
		// Base list's vvx() result, unlike Bounds, which also covers script children.
		return vvx();
	}

	internal override FontStyle Style()
	{
		if (fontStyle == FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return fontStyle;
	}

	internal override PointF Origin()
	{
		// Falls back to the first subscript child, then the first superscript child. An entirely
		// empty composite throws.
		if (vvz() != 0)
		{
			return base.__nd4735e3a265e16eee03f5971();
		}
		if (secondaryBuilt)
		{
			return secondaryChildren.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		if (primaryBuilt)
		{
			return primaryChildren.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		throw new InvalidOperationException("");
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF location)
	{
		// The offset is taken from the base origin, and all three lists are shifted by it. Bounds
		// are moved by the same offset instead of being recomputed.
		PointF offset = new PointF(location.X - base.__nd4735e3a265e16eee03f5971().X, location.Y - base.__nd4735e3a265e16eee03f5971().Y);
		vvw(offset);
		if (secondaryBuilt)
		{
			secondaryChildren.vvw(offset);
		}
		if (primaryBuilt)
		{
			primaryChildren.vvw(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool IsSecondaryBuilt()
	{
		return secondaryBuilt;
	}

	internal bool IsPrimaryBuilt()
	{
		return primaryBuilt;
	}

	static CompositeElement()
	{
		// The comparer is fetched once and shared by every CollectSegments sort.
		runComparer = TextSegment.pbs();
	}
}
