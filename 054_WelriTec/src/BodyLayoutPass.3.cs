/*
 * Balances multi-column section layout after the base column pass. It inspects the current layout
 * context and the tail of the node list from MeasureService().eij().lhn(), removes trailing nodes
 * that belong to the same section, and restarts layout through oxs with new bounds. Three checks
 * run in order on the same context. The first balances a continuous break for a paragraph holder
 * whose flag __n5f9c4ab08cac7457e9111a30 is set. The second relays out narrow nodes when the
 * section is last or followed by a real break, and the third balances a continuous break when that
 * flag is clear. Each restart rewinds the shared column counters, sets oww, owv and owu, resets
 * the position and clears LayoutContext before calling oxs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class BodyLayoutPass : LayoutBase2
{
	/// <summary>
	/// Runs the base column layout first, so every check below reads the context and node list it
	/// leaves behind.
	/// </summary>
	protected override void LayoutSectionColumns()
	{
		base.LayoutSectionColumns();
		// Applies only when the context is a ParagraphHolder inside a Section with two or more
		// columns and the next sibling section joins with NoBreak. The context's identity flag
		// __n5f9c4ab08cac7457e9111a30 must be set and __n670671cd97404156226e5079 clear.
		if (LayoutContext.iub().Count > 0
			&& LayoutContext.iua() is ParagraphHolder
			&& (LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Section
			&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).Columns.Count > 1
			&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling != null
			&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling is WelriTec.Section
			&& (((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling as WelriTec.Section).BreakCode == WelriTec.Documents.SectionBreakType.NoBreak
			&& LayoutContext.iua().Identity().__n5f9c4ab08cac7457e9111a30()
			&& !LayoutContext.iua().Identity().__n670671cd97404156226e5079())
		{
			// Resolves the section either from the context itself or from its ParagraphHolder
			// container; the condition above already requires a ParagraphHolder whose container is
			// a Section.
			WelriTec.Section section = null;
			if (LayoutContext.iua() is WelriTec.Section)
			{
				section = LayoutContext.iua() as WelriTec.Section;
			}
			else if (LayoutContext.iua() is ParagraphHolder && (LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Section)
			{
				section = (LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section;
			}
			LayoutContext.iub().iuu(LayoutContext.iub().Count - 1).iua();
			// Takes the last entry of the node list only when the list holds more than two
			// entries; the backward walks in this method never examine the first two entries.
			LayoutNode lastNode = MeasureService().eij().lhn().Count > 2 ? MeasureService().eij().lhn().iuu(MeasureService().eij().lhn().Count - 1) : null;
			IHasIdentity lastOwner = null;
			// Continues only if that last node belongs to the same section, starts at the same Y
			// as the context within 0.005, and is shorter than the context.
			if (lastNode != null
				&& section == FindSection(lastNode, ref lastOwner)
				&& FloatComparer.cnf(LayoutContext.itw().Y, lastNode.itw().Y, 0.005) == 0
				&& FloatComparer.cnf(LayoutContext.itw().Height, lastNode.itw().Height, 0.005) > 0)
			{
				// The paginator's column index is 1-based, so column 1 maps to Columns[0].
				float columnWidth = section.Columns[MeasureService().elz().__n5feceb66ffc86f38d952786c().GetColumnIndex() - 1].Width;
				float childWidth = LayoutContext.GetMaxChildWidth();
				float width = columnWidth;
				if (!(LayoutContext.itw().Width < 1f) && !(childWidth < 1f) && LayoutContext.itw().Width == columnWidth)
				{
					width = LayoutContext.itw().Width;
				}
				// Area accumulates as width times height for the context and each collected node;
				// dividing it later by the summed column width gives a height that spreads the
				// same content evenly over all columns.
				float area = width * LayoutContext.itw().Height;
				List<LayoutNode> merged = new List<LayoutNode>();
				IHasIdentity target = LayoutContext.iua();
				PointF origin = LayoutContext.itw().Location;
				// Walks backward from the last node down to index 2 and stops at the first node
				// whose section differs, so only the contiguous tail of this section is merged.
				for (int index = MeasureService().eij().lhn().Count - 1; index > 1; index--)
				{
					IHasIdentity nodeOwner = null;
					LayoutNode node = MeasureService().eij().lhn().iuu(index);
					if (section != FindSection(node, ref nodeOwner))
					{
						break;
					}
					childWidth = node.GetMaxChildWidth();
					float nodeWidth = columnWidth;
					if (!(node.itw().Width < 1f) && !(childWidth < 1f) && node.itw().Width == columnWidth)
					{
						nodeWidth = node.itw().Width;
					}
					area += nodeWidth * node.itw().Height;
					// After the loop, target is the owner of the earliest merged node, where
					// layout restarts; with no merged node it stays the context's own owner.
					target = nodeOwner;
					merged.Add(node);
					// The origin shrinks to the top-left corner of all merged nodes so the new
					// bounds cover them.
					origin.X = Math.Min(origin.X, node.itw().X);
					origin.Y = Math.Min(origin.Y, node.itw().Y);
				}
				float minHeight = 0f;
				// With nothing merged, the context's tallest child sets a floor for the height;
				// otherwise the merged nodes are removed from the list because they will be laid
				// out again.
				if (merged.Count <= 0)
				{
					minHeight = LayoutContext.GetMaxChildHeight();
				}
				else
				{
					foreach (LayoutNode node in merged)
					{
						MeasureService().eij().lhn().iut(node);
					}
				}
				if (target != null)
				{
					float totalWidth = 0f;
					foreach (WelriTec.Column column in section.Columns)
					{
						totalWidth += column.Width;
					}
					// Example: two 200-wide columns, a context of 200 by 300 and one node of 200
					// by 100 give an area of 80000 over a width of 400, so height is max(200, 0) +
					// 0.75 = 200.75.
					float height = Math.Max(area / totalWidth, minHeight) + 0.75f;
					// The bounds start at the merged origin and use the first column's width.
					RectangleF bounds = new RectangleF(origin, new SizeF(section.Columns[0].Width, height));
					((IHasIdentity)section).Identity().__n535fa30d7e25dd8a49f15367(true);
					((IHasIdentity)section).Identity().__n6b86b273ff34fce19d6b804e(height);
					// Rewinds the counter on oxc's context to 0 and the paginator to column 1 so
					// the balanced content restarts from the first column.
					oxc.__nd4735e3a265e16eee03f5971().gnl(0);
					MeasureService().elz().__n5feceb66ffc86f38d952786c().SetColumnIndex(1);
					MeasureService().elz().__n5feceb66ffc86f38d952786c().SetCurrentY(section.Columns[0].Width + section.Columns[0].Space);
					oww = target;
					owv = target;
					SetPosition(0);
					owu = default(LayoutState);
					DetachFrameParagraphs(LayoutContext, true);
					// The frame paragraphs are detached from the context before it is cleared, and
					// oxs then restarts layout at the new bounds.
					LayoutContext = null;
					oxs(bounds);
				}
			}
		}

		// True when the context's section has two or more columns, the flag
		// __n5f9c4ab08cac7457e9111a30 is clear, and the section is either last or followed by a
		// section whose break is not NoBreak.
		bool endsAtBreak =
			(LayoutContext.iub().Count > 0
				&& LayoutContext.iua() is WelriTec.Section
				&& (LayoutContext.iua() as WelriTec.Section).Columns.Count > 1
				&& !LayoutContext.iua().Identity().__n5f9c4ab08cac7457e9111a30()
				&& ((LayoutContext.iua() as WelriTec.Section).NextSibling == null
					|| ((LayoutContext.iua() as WelriTec.Section).NextSibling is WelriTec.Section
						&& ((LayoutContext.iua() as WelriTec.Section).NextSibling as WelriTec.Section).BreakCode != WelriTec.Documents.SectionBreakType.NoBreak)))
			|| (LayoutContext.iub().Count > 0
				&& LayoutContext.iua() is ParagraphHolder
				&& (LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Section
				&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).Columns.Count > 1
				&& !LayoutContext.iua().Identity().__n5f9c4ab08cac7457e9111a30()
				&& (((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling == null
					|| (((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling is WelriTec.Section
						&& (((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling as WelriTec.Section).BreakCode != WelriTec.Documents.SectionBreakType.NoBreak)));
		if (endsAtBreak)
		{
			WelriTec.Section wrapSection = null;
			if (LayoutContext.iua() is WelriTec.Section)
			{
				wrapSection = LayoutContext.iua() as WelriTec.Section;
			}
			else if (LayoutContext.iua() is ParagraphHolder && (LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Section)
			{
				wrapSection = (LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section;
			}
			LayoutContext.iub().iuu(LayoutContext.iub().Count - 1).iua();
			// lhj gives the cell enclosing the context bounds within this section; the relayout
			// below is considered only when the context is narrower than that cell.
			CellLayout cell = MeasureService().eij().lhj(LayoutContext.itw(), (IHasIdentity)wrapSection);
			if (!cell.Bounds().IsEmpty && LayoutContext.itw().Width < cell.Bounds().Width)
			{
				List<LayoutNode> wrapped = new List<LayoutNode>();
				IHasIdentity wrapOwner = null;
				RectangleF wrapBounds = default(RectangleF);
				// Collects, from the end, the same-section nodes that are each narrower than their
				// own cell; wrapBounds ends as the bounds of the earliest collected node.
				for (int index = MeasureService().eij().lhn().Count - 1; index > 1; index--)
				{
					LayoutNode node = MeasureService().eij().lhn().iuu(index);
					IHasIdentity nodeOwner = null;
					if (wrapSection != FindSection(node, ref nodeOwner))
					{
						break;
					}
					cell = MeasureService().eij().lhj(node.itw(), (IHasIdentity)wrapSection);
					// Collection stops at the first node that is not narrower than its enclosing
					// cell. Clearing wrapOwner then cancels the relayout, and the nodes gathered
					// so far stay in place.
					if (cell.Bounds().IsEmpty || !(node.itw().Width < cell.Bounds().Width))
					{
						wrapOwner = null;
						break;
					}
					wrapOwner = nodeOwner;
					wrapped.Add(node);
					wrapBounds = node.itw();
				}
				int wrappedCount = wrapped.Count;
				// Relayout needs an owner, non-empty bounds, no more nodes than the section has
				// columns, and fewer nodes than the current 1-based column index, so stepping back
				// cannot go below column 1.
				bool relayout = wrapOwner != null && !wrapBounds.IsEmpty && wrappedCount <= wrapSection.Columns.Count
					&& wrappedCount < MeasureService().elz().__n5feceb66ffc86f38d952786c().GetColumnIndex();
				if (wrappedCount > 0 && relayout)
				{
					foreach (LayoutNode node in wrapped)
					{
						MeasureService().eij().lhn().iut(node);
					}
				}
				if (relayout)
				{
					((IHasIdentity)wrapSection).Identity().__n785f3ec7eb32f30b90cd0fcf(true);
					LayoutContext2 context = oxc.__nd4735e3a265e16eee03f5971();
					// Steps both the context counter and the paginator column back by the number
					// of wrapped nodes. Example: at column 3 with two wrapped nodes, the paginator
					// moves to column 1.
					context.gnl(context.__n4e07408562bedb8b60ce05c1() - wrappedCount);
					DocumentPaginator paginator = MeasureService().elz().__n5feceb66ffc86f38d952786c();
					paginator.SetColumnIndex(paginator.GetColumnIndex() - wrappedCount);
					// The stepped-back counter from oxc's context serves as a 0-based index into
					// Columns, both for the current Y here and for the width below.
					MeasureService().elz().__n5feceb66ffc86f38d952786c().SetCurrentY(wrapSection.Columns[oxc.__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1()].Width + wrapSection.Columns[oxc.__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1()].Space);
					oww = wrapOwner;
					owv = wrapOwner;
					SetPosition(0);
					owu = default(LayoutState);
					LayoutContext = null;
					// Reuses the earliest node's bounds, widened to that column's width, before
					// restarting.
					wrapBounds.Width = wrapSection.Columns[oxc.__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1()].Width;
					oxs(wrapBounds);
				}
			}
		}

		// Uses the same section shape as the first check, but requires both
		// __n5f9c4ab08cac7457e9111a30 and __n59e19706d51d39f66711c265 to be clear and the next
		// sibling to join with NoBreak.
		bool endsContinuous =
			(LayoutContext.iub().Count > 0
				&& LayoutContext.iua() is WelriTec.Section
				&& (LayoutContext.iua() as WelriTec.Section).Columns.Count > 1
				&& !LayoutContext.iua().Identity().__n5f9c4ab08cac7457e9111a30()
				&& !LayoutContext.iua().Identity().__n59e19706d51d39f66711c265()
				&& (LayoutContext.iua() as WelriTec.Section).NextSibling != null
				&& (LayoutContext.iua() as WelriTec.Section).NextSibling is WelriTec.Section
				&& ((LayoutContext.iua() as WelriTec.Section).NextSibling as WelriTec.Section).BreakCode == WelriTec.Documents.SectionBreakType.NoBreak)
			|| (LayoutContext.iub().Count > 0
				&& LayoutContext.iua() is ParagraphHolder
				&& (LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Section
				&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).Columns.Count > 1
				&& !LayoutContext.iua().Identity().__n5f9c4ab08cac7457e9111a30()
				&& !LayoutContext.iua().Identity().__n59e19706d51d39f66711c265()
				&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling != null
				&& ((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling is WelriTec.Section
				&& (((LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section).NextSibling as WelriTec.Section).BreakCode == WelriTec.Documents.SectionBreakType.NoBreak);
		if (!endsContinuous)
		{
			return;
		}
		WelriTec.Section lastSection = null;
		if (LayoutContext.iua() is WelriTec.Section)
		{
			lastSection = LayoutContext.iua() as WelriTec.Section;
		}
		else if (LayoutContext.iua() is ParagraphHolder && (LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Section)
		{
			lastSection = (LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Section;
		}
		WelriTec.DocumentObject lastObject = LayoutContext.iub().iuu(LayoutContext.iub().Count - 1).iua() as WelriTec.DocumentObject;
		// Balances only when the context's last child is the final child object of the section
		// body and the node list holds at least two entries. With exactly two entries the loop
		// below does nothing, and only the context's own area counts.
		if (lastSection == null || lastObject == null
			|| lastSection.Body.ChildObjects.IndexOf(lastObject) != lastSection.Body.ChildObjects.Count - 1
			|| MeasureService().eij().lhn().Count < 2)
		{
			return;
		}
		float sectionColumnWidth = lastSection.Columns[MeasureService().elz().__n5feceb66ffc86f38d952786c().GetColumnIndex() - 1].Width;
		float maxChildWidth = LayoutContext.GetMaxChildWidth();
		float startWidth = sectionColumnWidth;
		if (!(LayoutContext.itw().Width < 1f) && !(maxChildWidth < 1f) && LayoutContext.itw().Width == sectionColumnWidth)
		{
			startWidth = LayoutContext.itw().Width;
		}
		float totalArea = startWidth * LayoutContext.itw().Height;
		List<LayoutNode> collected = new List<LayoutNode>();
		// resumeOwner starts as the context's owner and moves to each earlier node's owner as
		// nodes are collected.
		IHasIdentity resumeOwner = LayoutContext.iua();
		PointF start = LayoutContext.itw().Location;
		for (int index = MeasureService().eij().lhn().Count - 1; index > 1; index--)
		{
			IHasIdentity nodeOwner = null;
			LayoutNode node = MeasureService().eij().lhn().iuu(index);
			if (lastSection != FindSection(node, ref nodeOwner))
			{
				break;
			}
			maxChildWidth = node.GetMaxChildWidth();
			float nodeWidth = sectionColumnWidth;
			if (!(node.itw().Width < 1f) && !(maxChildWidth < 1f) && node.itw().Width == sectionColumnWidth)
			{
				nodeWidth = node.itw().Width;
			}
			totalArea += nodeWidth * node.itw().Height;
			resumeOwner = nodeOwner;
			collected.Add(node);
			start.X = Math.Min(start.X, node.itw().X);
			start.Y = Math.Min(start.Y, node.itw().Y);
		}
		float minimumHeight = 0f;
		if (collected.Count <= 0)
		{
			minimumHeight = LayoutContext.GetMaxChildHeight();
		}
		else
		{
			foreach (LayoutNode node in collected)
			{
				MeasureService().eij().lhn().iut(node);
			}
		}
		if (resumeOwner == null)
		{
			return;
		}
		// Unlike the first check, 11 is added to the balanced height before it is compared with
		// the minimum.
		float extraHeight = 11f;
		float sectionWidth = 0f;
		foreach (WelriTec.Column column in lastSection.Columns)
		{
			sectionWidth += column.Width;
		}
		// Example: an area of 80000 over two 200-wide columns gives 200 + 11 = 211, so with no
		// minimum the height is 211.75.
		float balancedHeight = Math.Max(totalArea / sectionWidth + extraHeight, minimumHeight) + 0.75f;
		RectangleF balancedBounds = new RectangleF(start, new SizeF(lastSection.Columns[0].Width, balancedHeight));
		((IHasIdentity)lastSection).Identity().__n785f3ec7eb32f30b90cd0fcf(true);
		((IHasIdentity)lastSection).Identity().__n6b86b273ff34fce19d6b804e(balancedHeight);
		// As in the first check, the counters rewind to the first column; the section flag set
		// just above is __n785f3ec7eb32f30b90cd0fcf instead of __n535fa30d7e25dd8a49f15367.
		oxc.__nd4735e3a265e16eee03f5971().gnl(0);
		MeasureService().elz().__n5feceb66ffc86f38d952786c().SetColumnIndex(1);
		MeasureService().elz().__n5feceb66ffc86f38d952786c().SetCurrentY(lastSection.Columns[0].Width + lastSection.Columns[0].Space);
		oww = resumeOwner;
		owv = resumeOwner;
		SetPosition(0);
		owu = default(LayoutState);
		DetachFrameParagraphs(LayoutContext, true);
		LayoutContext = null;
		oxs(balancedBounds);
	}
}
