/*
 * Turns page layout elements into flow-document containers. A text line or element list becomes a
 * BoundedShape that holds merged text runs and inline items. A lone layout item becomes a
 * FormattedElement, and any other element goes to the base handler. Handle calls Process and adds
 * the new shape to Context.Spans. CreateParagraphFormat reads Context.Baseline, Context.Element,
 * the span width and vrv from the previous paragraph, then updates them for the next one, so
 * paragraphs must arrive in document order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;

internal partial class ElementProcessor : ElementHandler
{
	/// <summary>
	/// Set by Process: true when currentShape holds a new container that Handle should add, false
	/// after the base handler took the element.
	/// </summary>
	private bool shapeCreated = false;

	/// <summary>
	/// Passed to every FormattedElement built by AddItem; it can only be set, through
	/// ExportImageIfCanNot.
	/// </summary>
	private bool exportImageIfCanNot = false;

	/// <summary>
	/// The container from the last Process call; AddSegments appends a finished run here whenever a
	/// merge is broken.
	/// </summary>
	private FormatContainer currentShape;

	internal bool ExportImageIfCanNot
	{
		set
		{
			exportImageIfCanNot = value;
		}
	}

	internal ElementProcessor(ElementHandler parent, LayoutContext2 paragraphOption)
		: base(parent, paragraphOption)
	{
	}

	internal ElementProcessor(LayoutContext2 paragraphOption)
		: this((ElementHandler)null, paragraphOption)
	{
	}

	/// <summary>
	/// The container is added only when processing succeeded and a shape was built, so elements the
	/// base handler took are not added again.
	/// </summary>
	internal override bool Handle(LayoutElement element)
	{
		bool result = Process(element, out currentShape);
		if (result && shapeCreated)
		{
			Context.Spans.Add(currentShape);
		}
		return result;
	}

	internal bool Process(LayoutElement element, out FormatContainer container)
	{
		container = null;
		bool result = true;
		if (IsTextContainer(element))
		{
			// A bare TextLine is wrapped in a new ElementList3 under the same parent and processed
			// again as a paragraph, so the parent-based geometry in CreateParagraphFormat still
			// applies.
			TextLine textLine = element as TextLine;
			if (textLine != null)
			{
				ElementList3 list = new ElementList3();
				list.Parent = element.Parent;
				foreach (ItemLocation location in textLine)
				{
					list.Add(location.get_Item());
				}
				return Process(list, out container);
			}
			ElementList3 paragraph = (ElementList3)element;
			paragraph.ApplyNested();
			AttributeCollection paragraphFormat = CreateParagraphFormat(paragraph);
			container = new BoundedShape(paragraphFormat);
			// currentShape must be set before AddSegments, which adds broken runs to it directly.
			currentShape = container;
			ArrayList items = CollectItems(paragraph);
			AddSegments(items, ref container);
			shapeCreated = true;
		}
		else if (IsLayoutItem(element))
		{
			AddItem((LayoutItem2)element, ref container);
			shapeCreated = true;
		}
		else
		{
			result = base.Handle(element);
			shapeCreated = false;
		}
		return result;
	}

	/// <summary>
	/// Picks the alignment whose distance to the root is smallest: left edges, right edges or
	/// centers. Example: an item spanning 20–120 in a root spanning 0–600 gives distances 20, 480
	/// and 230, so the result is Left.
	/// </summary>
	private static AttributeCollection GetAlignment(LayoutItem2 item)
	{
		double[] array = new double[3];
		bool value = false;
		LayoutElement root = LayoutEngine2.FindRootNode(item, ref value);
		array[0] = Math.Abs(item.Bounds.Left - root.Bounds.Left);
		array[1] = Math.Abs(item.Bounds.Right - root.Bounds.Right);
		array[2] = Math.Abs(item.Center.X - root.Center.X);
		ListStatistics.MinWithIndex(array, out int index);
		HorizontalAlignmentEnum horizontalAlignmentEnum;
		switch (index)
		{
		case 0:
			horizontalAlignmentEnum = HorizontalAlignmentEnum.Left;
			break;
		case 1:
			horizontalAlignmentEnum = HorizontalAlignmentEnum.Right;
			break;
		case 2:
			horizontalAlignmentEnum = HorizontalAlignmentEnum.Center;
			break;
		default:
			// Reached only if MinWithIndex returns an index outside the three-element array.
			throw new InvalidOperationException();
		}
		AttributeCollection attributes = new AttributeCollection();
		attributes.SetAttribute(FormatAttributeEnum.HorizontalAlignment, horizontalAlignmentEnum);
		return attributes;
	}

	/// <summary>
	/// AddItem passes the negation of this result to FormattedElement.
	/// </summary>
	private static bool IsInUnflippedBuilder(LayoutElement element)
	{
		if (element.Parent is PageLayoutBuilder && !((PageLayoutBuilder)element.Parent).IsFlipped)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks items in order and builds one run from consecutive TextSegments. A LayoutItem2 flushes
	/// the pending run and is added through AddItem; any other entry is skipped.
	/// </summary>
	private void AddSegments(ArrayList items, ref FormatContainer container)
	{
		TextSegment current = null;
		TextSegment previous = null;
		float width = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			TextSegment segment = items[i] as TextSegment;
			if (segment == null)
			{
				if (current != null)
				{
					container.Add(CreateTextElement(current));
					current = null;
				}
				LayoutItem2 item = items[i] as LayoutItem2;
				if (item != null)
				{
					AddItem(item, ref container);
				}
			}
			else if (current == null)
			{
				previous = current;
				current = segment;
			}
			else if (current.Text.IndexOf(PdfNamedAction.b("", 15)) == -1 && segment.CanMergeWith(current))
			{
				current.Text = current.Text + segment.Text;
			}
			else
			{
				FormattedTextElement textElement = CreateTextElement(current);
				currentShape.Add(textElement);
				previous = current;
				current = segment;
			}
		}
		if (current != null)
		{
			// GetSpacing measures from the previous run's right glyph edge. If it yields that same
			// string, the string is prepended and Counter rises by one, matching how CollectItems
			// counts added characters.
			if (previous != null)
			{
				string text = current.GetSpacing(previous.GlyphBounds.Right, -1f, ref width);
				if (text == PdfNamedAction.b("", 15))
				{
					current.Text = text + current.Text;
					current.Counter = current.Counter + 1;
				}
			}
			FormattedTextElement lastElement = CreateTextElement(current);
			// Only a BoundedShape takes the last run's bounds; a FormattedElement container is
			// left as is.
			if (container is BoundedShape)
			{
				(container as BoundedShape).SetBounds(current.Bounds);
			}
			container.Add(lastElement);
		}
	}

	/// <summary>
	/// When container is null, as for a lone item in Process, the element becomes the container
	/// itself.
	/// </summary>
	private void AddItem(LayoutItem2 item, ref FormatContainer container)
	{
		FormattedElement element = new FormattedElement(item, !IsInUnflippedBuilder(item), exportImageIfCanNot, item.Selected, GetAlignment(item));
		if (container != null)
		{
			container.Add(element);
		}
		else
		{
			container = element;
		}
		// Moves the shared baseline to the item's bottom-left corner in root coordinates, so the
		// next paragraph's top margin is measured from there.
		bool value = false;
		LayoutElement root = LayoutEngine2.FindRootNode(item, ref value);
		PointF pointF = root.TransformPoint(new PointF(item.Bounds.Left, item.Bounds.Bottom));
		Context.Baseline = pointF.Y;
	}

	private FormattedTextElement CreateTextElement(TextSegment segment)
	{
		AttributeCollection attributes = new AttributeCollection();
		// Unpaginated output gets face, style and size as separate attributes; paginated output
		// gets one Font. Color is set in both cases.
		if (!Context.Paginated)
		{
			attributes.SetAttribute(FormatAttributeEnum.FontFace, segment.FontFace);
			attributes.SetAttribute(FormatAttributeEnum.FontStyle, segment.FontStyle);
			attributes.SetAttribute(FormatAttributeEnum.FontSize, segment.FontSize);
		}
		else
		{
			attributes.SetAttribute(FormatAttributeEnum.Font, segment.Font);
		}
		attributes.SetAttribute(FormatAttributeEnum.Color, segment.Color);
		return new FormattedTextElement(segment.Text, segment.Origin, attributes, segment.Counter);
	}

	/// <summary>
	/// Rows holding more than one element are first sorted by left edge so segments follow
	/// horizontal order. The last segment of each text line gets a '\r' (KeepTogether) or a space
	/// and Counter + 1, except in the final row.
	/// </summary>
	private ArrayList CollectItems(ElementList3 paragraph)
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < paragraph.Count; i++)
		{
			RowCollection row = paragraph.ItemAt(i);
			if (row.ItemCount > 1)
			{
				row.Arrange(PageElementSortDimensionEnum.Left, false);
			}
			for (int j = 0; j < row.ItemCount; j++)
			{
				TextLine line = row.GetElement(j) as TextLine;
				if (line != null)
				{
					bool paginated = Context.Paginated;
					RecognitionMode recognition = Context.Recognition;
					float left = paragraph.Bounds.Left;
					// The right limit is -1 when Recognition is the default mode, otherwise the
					// paragraph's right edge.
					float right = (Context.Recognition == default(RecognitionMode)) ? (-1f) : paragraph.Bounds.Right;
					ArrayList segments = line.GetSegments(paginated, recognition, left, right);
					if (segments.Count == 0)
					{
						// An empty line adds nothing, not even its separator.
						continue;
					}
					TextSegment last = segments[segments.Count - 1] as TextSegment;
					if (last != null && i != paragraph.Count - 1)
					{
						last.Text = last.Text + (Context.KeepTogether ? '\r' : ' ');
						last.Counter = last.Counter + 1;
					}
					result.AddRange(segments);
				}
				else
				{
					LayoutItem2 item = row.GetElement(j) as LayoutItem2;
					if (item != null)
					{
						result.Add(item);
					}
				}
			}
		}
		return result;
	}

	private AttributeCollection CreateParagraphFormat(ElementList3 paragraph)
	{
		AttributeCollection attributes = new AttributeCollection();
		float weight = paragraph.Weight;
		// flag becomes false when the previous element matches this paragraph's parent by bounds
		// and name; otherwise vrv is cleared so an older paragraph cannot affect the line
		// interval.
		bool flag = true;
		if (Context.Element != null && paragraph.Parent != null && Context.Element.Bounds == paragraph.Parent.Bounds && Context.Element.Name == paragraph.Parent.Name)
		{
			flag = false;
		}
		else
		{
			vrv = null;
		}
		// Climbs while the parent is a ShapeWrapper2, so container ends on the outermost wrapper
		// of a chain or stays at paragraph.Parent.
		LayoutElement container = paragraph.Parent;
		while (container != null && container.Parent is ShapeWrapper2)
		{
			container = container.Parent;
		}
		if (!flag || container is ShapeWrapper2)
		{
			// Interval = RowHeight + (RowHeight − r) / r, where r is the larger rotation value,
			// floored at 10. Example: RowHeight 12 and r 8 give r = 10 and an interval of 12.2.
			float num = paragraph.RowHeight;
			float num2 = Math.Max(paragraph.Rotation, (vrv != null) ? vrv.Rotation : paragraph.Rotation);
			if (num2 <= 10f)
			{
				num2 = 10f;
			}
			float num3 = num2;
			num += (num - num3) / num3;
			attributes.SetAttribute(FormatAttributeEnum.LineInterval, num);
		}
		else
		{
			attributes.SetAttribute(FormatAttributeEnum.LineInterval, 1f);
		}
		attributes.SetAttribute(FormatAttributeEnum.HorizontalAlignment, paragraph.Alignment);
		PointF pointF = paragraph.Parent.TransformPoint(new PointF(paragraph.Bounds.Left, paragraph.Bounds.Top));
		// Gap between the paragraph top, in parent coordinates, and the previous baseline.
		float num4 = pointF.Y - Context.Baseline;
		if (flag)
		{
			ShapeWrapper2 wrapper = container as ShapeWrapper2;
			if (wrapper != null && paragraph.ItemCount > 0)
			{
				float top = paragraph.ItemAt(0).Bounds.Y;
				LayoutElement previous = Context.Element;
				while (previous != null && !(previous.Bounds == container.Bounds && previous.Name == container.Name))
				{
					previous = previous.Parent;
				}
				// Inside a wrapper, the gap is used only if it exceeds 1 and the previous element
				// is the wrapper or lies below it. Otherwise the margin is the floored distance
				// from the first row to the wrapper top.
				float num7 = (!(num4 > 1f) || previous == null) ? ((float)Math.Floor((double)(top - container.Bounds.Y))) : num4;
				attributes.SetAttribute(FormatAttributeEnum.TopMargin, num7);
			}
			else
			{
				attributes.SetAttribute(FormatAttributeEnum.TopMargin, (num4 < 0f) ? 0f : ((float)Math.Floor((double)num4)));
			}
		}
		else if (Context.Recognition != default(RecognitionMode))
		{
			attributes.SetAttribute(FormatAttributeEnum.TopMargin, (num4 < 0f) ? 0f : ((float)Math.Floor((double)num4)));
		}
		Context.Element = paragraph.Parent;
		// A left margin at or beyond the span width is reset to 0.
		if (Context.Spans.GetAttributes().HasAttribute(FormatAttributeEnum.Width) && pointF.X >= (float)Context.Spans.GetAttributes().GetAttribute(FormatAttributeEnum.Width))
		{
			pointF.X = 0f;
		}
		attributes.SetAttribute(FormatAttributeEnum.LeftMargin, pointF.X);
		PointF pointF2 = paragraph.Parent.TransformPoint(new PointF(paragraph.Bounds.Right, paragraph.Bounds.Bottom));
		// A right margin is set only for multi-row, non-KeepTogether paragraphs whose parent is
		// narrower than the span. It equals parent right − weight − paragraph X, clamped at 0.
		if (paragraph.Count > 1 && !Context.KeepTogether && Context.Spans.GetAttributes().HasAttribute(FormatAttributeEnum.Width) && paragraph.Parent.Bounds.Width < (float)Context.Spans.GetAttributes().GetAttribute(FormatAttributeEnum.Width))
		{
			float num8 = paragraph.Parent.Bounds.Right - weight;
			float num9 = num8 - paragraph.Bounds.X;
			attributes.SetAttribute(FormatAttributeEnum.RightMargin, (num9 < 0f) ? 0f : num9);
		}
		// Example: width 200 and weight 100 give scale 1.2, so a height of 60 adds 10 to Zoom.
		float scale = 1f + (paragraph.Bounds.Width / weight - 1f) / 5f;
		Context.Zoom = Context.Zoom + (paragraph.Bounds.Height - paragraph.Bounds.Height / scale);
		// The paragraph bottom becomes the baseline for the next gap.
		Context.Baseline = pointF2.Y;
		LayoutElement first = paragraph.CreateElement(0, 0).get_Item();
		TextLine textLine = first as TextLine;
		if (textLine != null)
		{
			RectangleF rectangleF;
			// With leading or trailing content, the first inner line's bounds are used instead of
			// the whole line's.
			if (textLine.HasTrailing || textLine.HasLeading)
			{
				rectangleF = textLine.GetLine(0).get_Item().Bounds;
			}
			else
			{
				rectangleF = textLine.Bounds;
			}
			float num10 = Context.Baseline - rectangleF.Top;
			// Y moves down by the baseline overlap only when it lies strictly between 0 and
			// Rotation.
			float num12 = (num10 > 0f && num10 < paragraph.Rotation) ? (Context.Baseline - rectangleF.Top) : 0f;
			attributes.SetAttribute(FormatAttributeEnum.Y, rectangleF.Y + num12);
			attributes.SetAttribute(FormatAttributeEnum.X, rectangleF.X);
			attributes.SetAttribute(FormatAttributeEnum.Height, rectangleF.Height + paragraph.Rotation * 1.5f);
		}
		// Kept so the next paragraph in the same parent can use its Rotation for the line
		// interval.
		vrv = paragraph;
		return attributes;
	}

	private static bool IsTextContainer(LayoutElement element)
	{
		if (!(element is ElementList3) && !(element is TextLine))
		{
			return false;
		}
		return true;
	}

	private static bool IsLayoutItem(LayoutElement element)
	{
		return element is LayoutItem2;
	}
}
