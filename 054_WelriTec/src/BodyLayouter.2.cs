/*
 * Lays out a body's child items inside a region, moving text-like runs aside from floating items,
 * and may then rewind and lay out a multi-column section again. Children are taken one at a time
 * and laid out until none is left or the layout state leaves Unknown. After that, trailing nodes
 * of the same section are removed from the csn().hmg() list. The column counters, the start items
 * jeq/jep, the state jeo and the result jer are reset, and jfj is called again with new bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayouter : LayoutBase
{
	public override LayoutNode LayoutFromRegion(RectangleF area)
	{
		bool isFirstInArea = true;
		// The region continues the previous one, and so is not first, when the first recorded node
		// ends exactly at the region's top.
		if (jfc().csb().Count > 1 && jfc().csn() != null && jfc().csn().hmg().Count >= 2)
		{
			RectangleF obj = jfc().csn().hmg()[0].gbu();
			if (obj.Bottom == area.Top)
			{
				isFirstInArea = false;
			}
		}
		this.jfj(area, isFirstInArea);
		this.jfj(area.Location, isFirstInArea);
		while (true)
		{
			LayoutBase child = __n4e07408562bedb8b60ce05c1();
			if (child == null)
			{
				// Running out of children only sets a final state when jfs is set. A closing
				// paragraph whose layout info reports exg() (and eyj() when it is the current
				// item) marks the body Breaked instead of Fitted.
				if (jfs)
				{
					if ((jer.gbv() is Section && jfq is Paragraph && jfq.__n6b86b273ff34fce19d6b804e() is Paragraph.cw && (jfq.__n6b86b273ff34fce19d6b804e() as Paragraph.cw).exg())
						|| (jer.gbv() is Paragraph && jer.gbv().__n6b86b273ff34fce19d6b804e() is Paragraph.cw && (jer.gbv().__n6b86b273ff34fce19d6b804e() as Paragraph.cw).exg() && (jer.gbv().__n6b86b273ff34fce19d6b804e() as Paragraph.cw).eyj()))
					{
						jeo = Spire.Layouting.LayoutState.Breaked;
					}
					else
					{
						jeo = Spire.Layouting.LayoutState.Fitted;
					}
				}
				break;
			}
			child.jfj(jfi());
			// Only runs, containers, bookmarks and breaks are moved aside from floating items;
			// other children keep the position they are given.
			if (child.jfg() is TextRange || child.jfg() is ContainerItem || child.jfg() is BookmarkStart || child.jfg() is BookmarkEnd || child.jfg() is Break)
			{
				float indent = 0f;
				ParagraphBase paragraphItem = child.jfg() as ParagraphBase;
				if (paragraphItem != null && paragraphItem.OwnerParagraph != null)
				{
					indent = (((DocumentItem)paragraphItem.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo).exm();
				}
				// The trial line starts at the current position, spans the full region width and
				// is as tall as the measured child.
				RectangleF itemBounds = new RectangleF(jfb().mad().Location, new SizeF(area.Width, MeasureRunSize(child).Height));
				FloatingItemInfo floatingInfo = jfc().csn().hmk(itemBounds, child.jfg());
				// Each pass moves the line next to the floating item hmk reports and asks again,
				// until no floating item overlaps.
				while (!floatingInfo.faz().IsEmpty)
				{
					RectangleF wrappedBounds = ComputeWrappedBounds(floatingInfo, jfb().mad(), area);
					// An empty wrap result replaces the floating info with a new one, so the loop
					// ends.
					if (wrappedBounds.IsEmpty)
					{
						floatingInfo = new FloatingItemInfo();
						continue;
					}
					// The owner paragraph's indent shifts the wrapped bounds right and narrows
					// them by the same amount.
					if (indent > 0f)
					{
						wrappedBounds = new RectangleF(new PointF(wrappedBounds.X + indent, wrappedBounds.Y), new SizeF(wrappedBounds.Width - indent, wrappedBounds.Height));
					}
					jfn(wrappedBounds);
					// When the free space lies left of the floating item, the line takes the
					// narrower wrapped width; otherwise it keeps its own width.
					if (wrappedBounds.Left < floatingInfo.faz().Left)
					{
						itemBounds = new RectangleF(wrappedBounds.Location, new SizeF(wrappedBounds.Width, itemBounds.Height));
					}
					else
					{
						itemBounds = new RectangleF(wrappedBounds.Location, itemBounds.Size);
					}
					floatingInfo = jfc().csn().hmk(itemBounds, child.jfg());
				}
			}
			child.jfa().__n4b227777d4dd1fc61c6f884f(jfa().__n2c624232cdd221771294dfbb());
			child.jfc().cvd(jfb());
			__n4e07408562bedb8b60ce05c1(child);
			ApplyLayoutState(child);
			// Any state other than Unknown, such as a break or overflow, stops the loop for the
			// rest of the children.
			if (jez() != Spire.Layouting.LayoutState.Unknown)
			{
				break;
			}
		}
		__n2c624232cdd221771294dfbb();

		Section section = null;
		// The section is taken directly from the result's item or from the section that owns its
		// paragraph holder.
		if (jer.gba().Count > 0)
		{
			section = jer.gbv() as Section;
			if (section == null && jer.gbv() is ParagraphHolder)
			{
				section = ((ParagraphHolder)jer.gbv()).cdf() as Section;
			}
		}
		if (section != null && section.Columns.Count > 1 && !section.ReLayout
			&& (section.NextSibling == null || (section.NextSibling is Section && ((Section)section.NextSibling).BreakCode != SectionBreakType.NoBreak)))
		{
			jer.gba()[jer.gba().Count - 1].gbv();
			FloatingItemInfo wrapInfo = jfc().csn().hmk(jer.gbu(), (DocumentItem)section);
			RectangleF row = wrapInfo.faz();
			// The relayout only applies when a floating item's wrap row is wider than the laid-out
			// result.
			if (!row.IsEmpty && jer.gbu().Width < wrapInfo.faz().Width)
			{
				List<LayoutNode> by = new List<LayoutNode>();
				DocumentItem firstItem = null;
				RectangleF lastBounds = default(RectangleF);
				// The loop walks backward and stops before index 1, so the first two recorded
				// nodes are never moved. A node from another section, or one without a wider wrap
				// row, ends the walk.
				for (int index = jfc().csn().hmg().Count - 1; index > 1; index--)
				{
					LayoutNode node = jfc().csn().hmg()[index];
					DocumentItem nodeItem = null;
					if (section != FindFirstSection(node, ref nodeItem))
					{
						break;
					}
					wrapInfo = jfc().csn().hmk(node.gbu(), (DocumentItem)section);
					RectangleF nodeWrap = wrapInfo.faz();
					if (nodeWrap.IsEmpty || !(node.gbu().Width < wrapInfo.faz().Width))
					{
						firstItem = null;
						break;
					}
					firstItem = nodeItem;
					by.Add(node);
					lastBounds = node.gbu();
				}
				int movedCount = by.Count;
				bool relayout = firstItem != null && !lastBounds.IsEmpty && movedCount <= section.Columns.Count
					&& movedCount <= jev.__nd4735e3a265e16eee03f5971().eel();
				if (relayout)
				{
					foreach (LayoutNode node in by)
					{
						jfc().csn().hmg().Remove(node);
					}
				}
				// Relayout runs only when a start item was found and no more nodes were moved than
				// the section has columns or the column index; the column counters are rewound by
				// the same count.
				if (relayout)
				{
					section.ReLayout = true;
					LayoutContext context = jev.__nd4735e3a265e16eee03f5971();
					context.eeb(context.eel() - movedCount);
					ColumnCursor cursor = jfc().cvf().__n5feceb66ffc86f38d952786c();
					cursor.csd(cursor.csj() - movedCount);
					// The column width is reset to the column at the rewound index plus its
					// spacing.
					jfc().cvf().__n5feceb66ffc86f38d952786c().csf(section.Columns[jev.__nd4735e3a265e16eee03f5971().eel()].Width + section.Columns[jev.__nd4735e3a265e16eee03f5971().eel()].Space);
					jeq = firstItem;
					jep = firstItem;
					ResetLayout(0);
					jeo = Spire.Layouting.LayoutState.Unknown;
					jer = null;
					this.jfj(lastBounds);
				}
			}
		}

		Section columnSection = null;
		if (jer.gba().Count > 0)
		{
			columnSection = jer.gbv() as Section;
			if (columnSection == null && jer.gbv() is ParagraphHolder)
			{
				columnSection = ((ParagraphHolder)jer.gbv()).cdf() as Section;
			}
		}
		// The second balancing only applies to a multi-column section not yet relaid out and
		// followed by a continuous (NoBreak) section.
		if (columnSection == null || columnSection.Columns.Count <= 1 || columnSection.ReLayout || columnSection.IsColumnsBreak
			|| !(columnSection.NextSibling is Section) || ((Section)columnSection.NextSibling).BreakCode != SectionBreakType.NoBreak)
		{
			return jer;
		}
		DocumentObject lastItem = jer.gba()[jer.gba().Count - 1].gbv() as DocumentObject;
		if (lastItem == null
			|| columnSection.Body.ChildObjects.IndexOf(lastItem) != columnSection.Body.ChildObjects.Count - 1
			|| jfc().csn().hmg().Count < 2)
		{
			return jer;
		}
		float defaultWidth = jfc().cvf().__n5feceb66ffc86f38d952786c().csm();
		float width = jer.gbu().Width < 1f ? defaultWidth : jer.gbu().Width;
		// totalHeight holds an area, width times height. Widths below 1 use the cursor's default
		// width.
		float totalHeight = width * jer.gbu().Height;
		List<LayoutNode> bmp = new List<LayoutNode>();
		DocumentItem startItem = jer.gbv();
		PointF origin = jer.gbu().Location;
		for (int index = jfc().csn().hmg().Count - 1; index > 1; index--)
		{
			DocumentItem item = null;
			LayoutNode node = jfc().csn().hmg()[index];
			if (columnSection != FindFirstSection(node, ref item))
			{
				break;
			}
			float nodeWidth = node.gbu().Width < 1f ? defaultWidth : node.gbu().Width;
			totalHeight += nodeWidth * node.gbu().Height;
			startItem = item;
			bmp.Add(node);
			origin.X = Math.Min(origin.X, node.gbu().X);
			origin.Y = Math.Min(origin.Y, node.gbu().Y);
		}
		foreach (LayoutNode node in bmp)
		{
			jfc().csn().hmg().Remove(node);
		}
		// startItem stays null only when the result had no item and no node was collected, or when
		// the last collected node gave no item.
		if (startItem == null)
		{
			return jer;
		}
		float spacing = 11f;
		float totalWidth = 0f;
		foreach (Column column in columnSection.Columns)
		{
			totalWidth += column.Width;
		}
		// The balanced height is the summed area divided by the summed column widths, plus 11. For
		// example, areas 60000 + 30000 over two 200-wide columns give 90000 / 400 + 11 = 236.
		float height = totalHeight / totalWidth + spacing;
		RectangleF bounds = new RectangleF(origin, new SizeF(columnSection.Columns[0].Width, height));
		columnSection.ReLayout = true;
		columnSection.Height = height;
		// Counters restart at the first column so the new layout fills the columns from the left.
		jev.__nd4735e3a265e16eee03f5971().eeb(0);
		jfc().cvf().__n5feceb66ffc86f38d952786c().csd(1);
		jfc().cvf().__n5feceb66ffc86f38d952786c().csf(columnSection.Columns[0].Width + columnSection.Columns[0].Space);
		jeq = startItem;
		jep = startItem;
		ResetLayout(0);
		jeo = Spire.Layouting.LayoutState.Unknown;
		jer = null;
		this.jfj(bounds);
		return jer;
	}
}
