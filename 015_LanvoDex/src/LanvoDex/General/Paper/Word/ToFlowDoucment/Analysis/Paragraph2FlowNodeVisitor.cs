/*
 * Turns a paragraph, once its layout has been analyzed into regions, into nested table, row and
 * cell flow nodes, and falls back to the inherited visitor when conversion fails. Visit resets the
 * status and calls VisitParagraph, which analyzes the paragraph. It then either writes the content
 * into a single-cell table or splits the root region into rows or columns, recursing into each
 * cell's paragraph. Every Append call pushes the current flow node and makes the new node current,
 * and each matching End call pops it back, so opens and ends must pair in order.
 * tempTableCreationStatusType records the open level, which lets VisitInTable tell whether it
 * already sits inside a cell.
 */
using System;
using System.Collections;

using System.Reflection;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Element;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis
{
	internal class Paragraph2FlowNodeVisitor : InheritableVisitor
	{
		/// <summary>
		/// Innermost level opened by the last Append or End call; VisitInTable treats Cell as
		/// meaning content can go straight into the current cell without wrapping it in a new
		/// table.
		/// </summary>
		private TableCreationStatusType tempTableCreationStatusType;
		/// <summary>
		/// Holds the flow node that was current before each table, row or cell was opened; an
		/// unbalanced open or end would leave CurrentFlowNode at the wrong level.
		/// </summary>
		private readonly Stack tablesFlowNode = new Stack();

		#region Constructur

		internal Paragraph2FlowNodeVisitor(InheritableVisitor inheritVisitor, Word2FlowDocument word2FlowDocument)
			: base(inheritVisitor, word2FlowDocument)
		{
		}
        internal Paragraph2FlowNodeVisitor(Word2FlowDocument word2FlowDocument)
            : base(new Element2FlowNodeVisitor(word2FlowDocument), word2FlowDocument)
		{
		}

		#endregion


		internal override bool Visit(ParagraphBase component)
		{
            bool result = false;
            Paragraph paragraph = component as Paragraph;

            // Reset so a fresh paragraph is never taken to be already inside a cell.
            tempTableCreationStatusType = TableCreationStatusType.None;

            if (paragraph != null)
                result = VisitParagraph(paragraph);

            // A non-paragraph, or a failed conversion, is handed to the inherited visitor, and the
            // position update is skipped in that case.
            if (!result)
                return base.Visit(component);

            if (component.OwnerBase != null)
                InheritableVisitor.UpdatePosition(component, word2FlowDocument);

			return result;
		}

		private bool VisitParagraph(Paragraph paragraph)
		{
			bool result = false;

			paragraph.Analyze();

			// A root region with no children is not split further, so its content goes into one
			// cell.
			if (paragraph.RootRegion.Count == 0)
				result = VisitInTable(paragraph);
			else
				result = VisitNewTable(paragraph);

			return result;
		}

		private bool VisitNewTable(Paragraph paragraph)
		{
			bool result = true;
			// The table is opened before any of the three layouts runs, and AppendTableEnd below
			// always closes it, even after a child fails, which keeps the stack balanced.
			AppendTable(HorAlign(paragraph), GetLeftMargin(paragraph), GetFirstLineIndent(paragraph));

			LayoutRegion root = paragraph.RootRegion;
			// A regular grid of sub-regions is handled by VisitTable; otherwise the root's direct
			// children are used as cells.
			if (IsSameTable(paragraph))
			{
				result = VisitTable(paragraph);
			}
			else if (!root.IsVertical)
			{
				// Horizontal split: one row, whose height is taken from the first child, with each
				// child as a cell; each child's paragraph may open nested tables of its own.
				AppendRow(root.GetChild(0).Rect.Height);
				for (int i = 0; i < root.Count; i++)
				{
					LayoutRegion cell = root.GetChild(i);
					AppendCell(cell.Rect.Width, cell.IsEmpty);
					result &= VisitParagraph((Paragraph)cell.Content);
					AppendCellEnd();
					if (!result)
						break;
				}
				AppendRowEnd();
			}
			else
			{
				// Vertical split: each child becomes its own row holding a single cell.
				for (int i = 0; i < root.Count; i++)
				{
					LayoutRegion row = root.GetChild(i);
					AppendRow(row.Rect.Height);
					AppendCell(row.Rect.Width, row.IsEmpty);
					result &= VisitParagraph((Paragraph)row.Content);
					AppendCellEnd();
					AppendRowEnd();
					if (!result)
						break;
				}
			}

			AppendTableEnd();
			return result;
		}

		/// <summary>
		/// Returns 0 for paragraphs nested in a Paragraph. Otherwise, when the text starts at the
		/// very top of the rect, returns the gap between the text's top in world coordinates and
		/// the document's current Y.
		/// </summary>
		private float GetFirstLineIndent(Paragraph paragraph)
		{
			float result = 0;
			if (paragraph.OwnerBase is Paragraph)
				return result;

            System.Drawing.RectangleF textRect = paragraph.TextRect,
                                      rect = paragraph.Rect;
			if (rect.Top - textRect.Top == 0 && paragraph.OwnerBase != null)
			{
				PointF textPoint = paragraph.OwnerBase.PointToWorld(new PointF(textRect.Left, textRect.Top));
				result = textPoint.Y - word2FlowDocument.CurrentPositionY;
			}
			return result;
		}

		private void AppendTable(HorizontalAlignmentEnum horizontalAlignment, float leftMargin, float bottomMargin)
		{
			TableFlowNode tableFlowNode = new TableFlowNode();

            tableFlowNode.FormatInfo.SetProperty(FormatAttributeEnum.HorizontalAlignment, horizontalAlignment);
			if (leftMargin > 0.0f)
                tableFlowNode.FormatInfo.SetProperty(FormatAttributeEnum.LeftMargin, leftMargin);
			// This parameter receives the vertical gap from GetFirstLineIndent, and only gaps
			// above 1 are stored, as TopMargin.
			if (bottomMargin > 1.0f)
                tableFlowNode.FormatInfo.SetProperty(FormatAttributeEnum.TopMargin, bottomMargin);

			word2FlowDocument.CurrentFlowNode.Add(tableFlowNode);
			tablesFlowNode.Push(word2FlowDocument.CurrentFlowNode);
			word2FlowDocument.CurrentFlowNode = tableFlowNode;
			tempTableCreationStatusType = TableCreationStatusType.Table;
		}

		private void AppendTableEnd()
		{
			word2FlowDocument.CurrentFlowNode = (FlowNode)tablesFlowNode.Pop();
			tempTableCreationStatusType = TableCreationStatusType.None;
		}

		private void AppendRow(float height)
		{
			// Row height is passed through MathHelper.Limit with the height available at the
			// current node.
			RowFlowNode rowFlowNode = new RowFlowNode(MathHelper.Limit(height, word2FlowDocument.CurrentFlowNodeStatus.Size.Height));
			word2FlowDocument.CurrentFlowNode.Add(rowFlowNode);

			tablesFlowNode.Push(word2FlowDocument.CurrentFlowNode);
			word2FlowDocument.CurrentFlowNode = rowFlowNode;
			tempTableCreationStatusType = TableCreationStatusType.Row;
		}

		private void AppendRowEnd()
		{
			word2FlowDocument.CurrentFlowNode = (FlowNode)tablesFlowNode.Pop();
			tempTableCreationStatusType = TableCreationStatusType.Table;
		}

		private void AppendCell(float width, bool empty)
		{
            float tempWidth = width;

			CellFlowNode cellFlowNode;
            SizeF tableMaxSize = word2FlowDocument.CurrentFlowNodeStatus.Size;
			// Cell width is passed through MathHelper.Limit with the width available at the
			// current node.
			float cellWidth = MathHelper.Limit(tempWidth, tableMaxSize.Width);
			if (empty)
			{
				cellFlowNode = new CellFlowNode(cellWidth, true);
			}
			else
			{
				cellFlowNode = new CellFlowNode(cellWidth, false);
			}
			word2FlowDocument.CurrentFlowNode.Add(cellFlowNode);

			tablesFlowNode.Push(word2FlowDocument.CurrentFlowNode);
			word2FlowDocument.CurrentFlowNode = cellFlowNode;
			tempTableCreationStatusType = TableCreationStatusType.Cell;
		}

		private void AppendCellEnd()
		{
			word2FlowDocument.CurrentFlowNode = (FlowNode)tablesFlowNode.Pop();
			tempTableCreationStatusType = TableCreationStatusType.Row;
		}

		/// <summary>
		/// Checks whether the root's children form a regular grid. The first child sets the
		/// sub-region count and the split positions of all its sub-regions but the last: left X for
		/// a vertical root, top Y otherwise. Every later child with sub-regions must match that
		/// count and those positions within FloatHelper tolerance, and no grandchild may be split
		/// again. Example: two columns, both split once at y=50, give true; if one splits at y=60,
		/// the result is false.
		/// </summary>
		private bool IsSameTable(Paragraph paragraph)
		{
			bool result = true;
			int rowCount = -1;
			ArrayList positions = new ArrayList();
			LayoutRegion root = paragraph.RootRegion;

			for (int i = 0; i < root.Count; i++)
			{
				LayoutRegion column = root.GetChild(i);
				if (rowCount == -1)
				{
					rowCount = column.Count;
					for (int j = 0; j < column.Count - 1; j++)
					{
						LayoutRegion cell = column.GetChild(j);
						positions.Add(root.IsVertical ? cell.LeftBorder.Start.X : cell.TopBorder.Start.Y);
					}
					continue;
				}

				// A child with no sub-regions skips the count test, and the position loop below
				// does not run for it.
				if (column.Count != 0 && rowCount != column.Count)
				{
					result = false;
					break;
				}

				for (int j = 0; j < column.Count - 1; j++)
				{
					LayoutRegion cell = column.GetChild(j);
					float position = root.IsVertical ? cell.LeftBorder.Start.X : cell.TopBorder.Start.Y;
					if (!FloatHelper.AreEqual(position, (float)positions[j]))
					{
						result = false;
						break;
					}
				}
			}

			if (result)
			{
				for (int i = 0; i < root.Count; i++)
					for (int j = 0; j < root.GetChild(i).Count; j++)
					{
						if (root.GetChild(i).GetChild(j).Count != 0)
						{
							result = false;
							break;
						}
					}
			}
			return result;
		}

		private bool VisitTable(Paragraph paragraph)
		{
            bool result = true;

            // A non-vertical root is walked column by column, a vertical one row by row.
            if (!paragraph.RootRegion.IsVertical)
                result = VisitColumn(paragraph, result);
            else
                result = VisitRow(paragraph, result);

            return result;
		}

		private bool VisitInTable(Paragraph paragraph)
		{
			bool result = false;
			bool newTable = tempTableCreationStatusType != TableCreationStatusType.Cell;

			// Precondition: only unsplit regions reach here.
			if (paragraph.RootRegion.Count != 0)
				throw new ArgumentException("参数component没有引用对象实例。");

			// A one-cell table wraps the content only when no cell is open yet.
			if (newTable)
			{
				AppendTable(HorAlign(paragraph), GetLeftMargin(paragraph), GetFirstLineIndent(paragraph));
				AppendRow(paragraph.RootRegion.Rect.Height);
				AppendCell(paragraph.RootRegion.Rect.Width, paragraph.RootRegion.IsEmpty);
			}

			if (paragraph.Count == 0)
			{
				result = true;
			}
			else
			{
				ContentGroup group = paragraph.GetItem(0).GetChild(0) as ContentGroup;
				if (group == null)
				{
					// Not grouped: every element is visited, but result keeps only the last
					// element's outcome.
					foreach (ContentItem item in paragraph)
						result = base.Visit(item.Element);
				}
				else if (group.IsEmpty)
				{
					word2FlowDocument.CurrentFlowNode.Add(InheritableVisitor.CreateBreakFlowNode());
					result = true;
				}
				else
				{
					ContentItemSet visited = new ContentItemSet();
					foreach (ContentItem item in group)
					{
						if (visited.Contains(item))
							continue;

						// If an item fails on its own, the group minus the items already visited
						// is built into one GroupElement, owned by the paragraph, and visited
						// instead.
						result = base.Visit(item.Element);
						if (!result)
						{
							GroupElement element = ContentGroupHelper.CreateElement(group);
							ContentGroupHelper.RemoveItems(group, visited);
							element.SetOwner(paragraph);
							result = base.Visit(element);
						}
						visited.Add(item);
					}
				}
			}

			if (newTable)
			{
				AppendCellEnd();
				AppendRowEnd();
				AppendTableEnd();
			}

			return result;
		}

		/// <summary>
		/// Each child becomes a row. A row with no sub-regions becomes one cell from its own
		/// content; otherwise each sub-region is a cell. The loops stop at the first failure, but
		/// only after closing the open cell and row.
		/// </summary>
		private bool VisitRow(Paragraph paragraph, bool result)
		{
			LayoutRegion root = paragraph.RootRegion;
			for (int i = 0; i < root.Count; i++)
			{
				LayoutRegion row = root.GetChild(i);
				AppendRow(row.Rect.Height);

				if (row.Count == 0)
				{
					AppendCell(row.Rect.Width, row.IsEmpty);
					result &= VisitInTable((Paragraph)row.Content);
					AppendCellEnd();
				}
				else
				{
					for (int j = 0; j < row.Count; j++)
					{
						LayoutRegion cell = row.GetChild(j);
						AppendCell(cell.Rect.Width, cell.IsEmpty);
						result &= VisitInTable((Paragraph)cell.Content);
						AppendCellEnd();
						if (!result)
							break;
					}
				}

				AppendRowEnd();
				if (!result)
					break;
			}
			return result;
		}

		private bool VisitColumn(Paragraph paragraph, bool result)
		{
			LayoutRegion root = paragraph.RootRegion;

			// The first column has no sub-regions, so everything goes into a single row.
			if (root.GetChild(0).Count == 0)
			{
				AppendRow(root.Rect.Height);
				float spacing = 0f;
				for (int i = 0; i < root.Count; i++)
				{
					float width;
					if (i == 0)
					{
						ParagraphBase owner = paragraph.OwnerBase;
						while (owner != null && !(owner is Paragraph))
							owner = owner.OwnerBase;

						float ownerLeft;
						if (owner != null)
							ownerLeft = owner.TextRect.Left;
						else
							ownerLeft = (float)word2FlowDocument.CurrentFlowNodeStatus.FormatInfo.GetProperty(FormatAttributeEnum.LeftMargin);

						// Before the first cell, the gap between this paragraph's text and the
						// nearest Paragraph ancestor's text, or the current LeftMargin when there
						// is none, becomes an empty cell holding a break, but only when the gap
						// exceeds 1.
						width = paragraph.TextRect.Left - ownerLeft;
						if (width > 1f)
						{
							AppendCell(width, true);
							word2FlowDocument.CurrentFlowNode.Add(InheritableVisitor.CreateBreakFlowNode());
							AppendCellEnd();
						}
					}

					LayoutRegion cell = root.GetChild(i);
					width = cell.Rect.Width;
					if (!cell.IsSpacing)
					{
						// A content cell is widened by 4, or by the following spacing region's
						// width minus 1 when that is wider than 4, and the spacing cell later
						// gives that amount back. Example: content 100 followed by spacing 10
						// gives spacing 9, so 109 and 1, still 110 in total.
						spacing = 4f;
						if (i + 1 != root.Count)
						{
							LayoutRegion next = root.GetChild(i + 1);
							if (next.IsSpacing && next.Rect.Width > spacing)
								spacing = next.Rect.Width - 1f;
						}
						width += spacing;
					}
					else if (spacing > width)
					{
						// A spacing region narrower than the amount borrowed shrinks to 1; for
						// example, spacing 3 after a borrow of 4 becomes 1.
						width = 1f;
					}
					else
					{
						width -= spacing;
					}

					AppendCell(width, cell.IsEmpty);
					result &= VisitInTable((Paragraph)cell.Content);
					AppendCellEnd();
					if (!result)
						break;
				}
				AppendRowEnd();
				return result;
			}

			// The sub-regions of the first column set the row count and heights. In rows past a
			// column's own sub-region count, that column's whole region and content fill the cell,
			// and this repeats for each such row.
			for (int row = 0; row < root.GetChild(0).Count; row++)
			{
				AppendRow(root.GetChild(0).GetChild(row).Rect.Height);
				for (int column = 0; column < root.Count; column++)
				{
					LayoutRegion columnRegion = root.GetChild(column);
					if (row >= columnRegion.Count)
					{
						AppendCell(columnRegion.Rect.Width, columnRegion.IsEmpty);
						result &= VisitInTable((Paragraph)columnRegion.Content);
					}
					else
					{
						LayoutRegion cell = columnRegion.GetChild(row);
						AppendCell(cell.Rect.Width, cell.IsEmpty);
						result &= VisitInTable((Paragraph)cell.Content);
					}
					AppendCellEnd();
					if (!result)
						break;
				}
				AppendRowEnd();
				if (!result)
					break;
			}
			return result;
		}

        /// <summary>
        /// Center when there is no owner or its text rect is empty. Otherwise the distances between
        /// the left edges, the right edges and the centers are compared, and the smallest picks
        /// Left, Right or Center. Example: rect 10..60 inside owner text 0..200 gives 10, 140 and
        /// 65, so Left.
        /// </summary>
        private HorizontalAlignmentEnum HorAlign(Paragraph paragraph)
        {
            HorizontalAlignmentEnum result = HorizontalAlignmentEnum.Center;

            if (paragraph.OwnerBase == null)
                return result;

            System.Drawing.RectangleF ownerRect = paragraph.OwnerBase.TextRect;
            if (ownerRect.IsEmpty)
                return result;

            ArrayList ar = new ArrayList(3);
            ar.Add((double)Math.Abs(paragraph.Rect.Left - paragraph.OwnerBase.TextRect.Left));
            ar.Add((double)Math.Abs(paragraph.Rect.Right - paragraph.OwnerBase.TextRect.Right));
            ar.Add((double)Math.Abs(MathHelper.GetCenter(paragraph.Rect).X - MathHelper.GetCenter(paragraph.OwnerBase.TextRect).X));

            int index;
            ArrayListHelper.GetMinimum(ar, out index);

            switch (index)
            {
                case 0:
                    result = HorizontalAlignmentEnum.Left;
                    break;
                case 1:
                    result = HorizontalAlignmentEnum.Right;
                    break;
                case 2:
                    result = HorizontalAlignmentEnum.Center;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(SR.GetString(SR.UnknowEnumType));
            }
            return result;
        }

        /// <summary>
        /// Inset of the text within the paragraph's rect; AppendTable stores it only when it is
        /// positive.
        /// </summary>
        private float GetLeftMargin(Paragraph paragraph)
		{
			return paragraph.TextRect.Left - paragraph.Rect.Left;
		}
	}
}
