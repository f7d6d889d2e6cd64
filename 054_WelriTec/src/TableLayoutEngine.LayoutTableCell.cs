/*
 * Sizes and places the layout rectangle of a table or table cell held in qbe, then adjusts it for
 * the page and for floating objects. LayoutTableCell widens the rectangle for doubled cell spacing
 * and half border widths, stores it on qbe and DocumentLayout, and calls PositionVertically only
 * for unsplit, absolutely positioned content. AvoidWrappedObjects trims or moves a rectangle
 * around the floating rectangles and wrap styles kept in ColumnBalancer, passing each result
 * through ApplyCellSpacingInset and then ejc. ComputeDifferences fills qau with column widths, and
 * TryAdvance prepares a layout element for the row at qbt().
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class TableLayoutEngine : LayoutBase
{
		private void LayoutTableCell()
		{
			RectangleF bounds = DocumentLayout.sli();
			float cellSpacing = 0.0f;
			float leftMargin = 0.0f;
			float rightMargin = 0.0f;
			float topMargin = 0.0f;
			float bottomMargin = 0.0f;
			if (qbe.TableFormat.CellSpacing > 0)
			{
				// Spacing counts on both sides; for example, CellSpacing 3 with 1-point borders
				// grows the width by 6 + 0.5 + 0.5 = 7.
				cellSpacing = qbe.TableFormat.CellSpacing * 2;
				leftMargin = qbe.TableFormat.Borders.Left.LineWidth / 2;
				rightMargin = qbe.TableFormat.Borders.Right.LineWidth / 2;
				topMargin = qbe.TableFormat.Borders.Top.LineWidth / 2;
				bottomMargin = qbe.TableFormat.Borders.Bottom.LineWidth / 2;
			}
			// The origin moves left and up by half a border, so half of each outer border line
			// falls inside the rectangle.
			bounds.X -= leftMargin;
			bounds.Y -= topMargin;
			bounds.Width += cellSpacing + leftMargin + rightMargin;
			bounds.Height += cellSpacing + topMargin + bottomMargin;
			qbe.LayoutBounds = bounds;
			DocumentLayout.skf(bounds);
			// Split content keeps its place; only whole, absolutely positioned content is moved
			// vertically.
			if (qbr().IsSplitted)
				return;
			if (qbr().UseAbsolutePosition)
				PositionVertically();
		}

		private RectangleF ClampToPage(TextBoxFormat format, RectangleF bounds)
		{
			// Width and height of the result come from bounds, while the overflow tests use the
			// frame size in format.
			float x = bounds.X;
			float y = bounds.Y;
			SizeF pageSize = eiq().GetActiveItem().vjz().PageSize;
			float w = pageSize.Width;
			SizeF pageSizeForHeight = eiq().GetActiveItem().vjz().PageSize;
			float h = pageSizeForHeight.Height;
			// A negative X snaps to 0, otherwise an overflowing right edge pulls the frame back;
			// the page height check wins over a negative Y in the same way, and a frame taller
			// than the page is placed at zero.
			if (bounds.X < 0)
				x = 0;
			else if (bounds.X + format.Width > w)
				x = w - format.Width;
			if (bounds.Y + format.Height > h)
				y = Math.Max(0, h - format.Height);
			else if (bounds.Y < 0)
				y = 0;
			// RectangleF.Empty tells the caller that no adjustment was needed. For example, on a
			// 600-wide page, X 550 with a frame width of 100 becomes 500.
			if (x == bounds.X && y == bounds.Y)
				return RectangleF.Empty;
			return new RectangleF(x, y, bounds.Width, bounds.Height);
		}

		/// <summary>
		/// Finds the unused vertical space and moves the content down by all of it for Bottom or
		/// Outside, or by half of it for Center. leftMargin stays 0, so the content never moves
		/// sideways.
		/// </summary>
		private void PositionVertically()
		{
			float leftMargin = 0;
			float verticalPosition = 0;
			WelriTec.Documents.MarginsF vertInfo1 = GetSectionMargins();
			float height = 0;
			// With a section found, the reference height is the section area plus its top and
			// bottom margins; otherwise it stays 0.
			if (vertInfo1 != null)
			{
				RectangleF sectionPartRect = (LayoutContext as SectionLayouter).LastBounds;
				height = sectionPartRect.Height + vertInfo1.Top + vertInfo1.Bottom;
			}
			RectangleF bounds = DocumentLayout.sli();
			// Content shorter than the section area, when not placed relative to the page, is
			// measured against that area. For example, an area of 500 and content of 200 give 300,
			// or a 150 move when centered.
			if (bounds.Height < (LayoutContext as SectionLayouter).LastBounds.Height
				&& qbe.TableFormat.Positioning.VertRelationTo != WelriTec.VerticalRelation.Page)
			{
				RectangleF rect = (LayoutContext as SectionLayouter).LastBounds;
				verticalPosition = rect.Height - DocumentLayout.sli().Height;
			}
			else if (DocumentLayout.sli().Height < height)
			{
				verticalPosition = height - DocumentLayout.sli().Height;
			}
			if (qbe.IsTextBox)
				return;
			TableCell cell = qbe.OwnerTextBody as TableCell;
			// A table nested in a cell of a table that is not an SDT table is left in place.
			if (cell != null && cell.Owner.Owner is Table && !(cell.Owner.Owner as Table).IsSDTTable)
				return;
			if (verticalPosition == 0)
				return;
			WelriTec.VerticalPosition position = qbe.TableFormat.Positioning.VertPositionAbs;
			if (position == WelriTec.VerticalPosition.Bottom || position == WelriTec.VerticalPosition.Outside)
				DocumentLayout.Move(leftMargin, verticalPosition, false);
			else if (position == WelriTec.VerticalPosition.Center)
				DocumentLayout.Move(leftMargin, verticalPosition / 2, false);
		}

		private MarginsF GetSectionMargins()
		{
			Section section = null;
			return FindSectionMargins(ref section);
		}

		/// <summary>
		/// Walks up the Owner chain from qbe, or from its cloned owner when it has no owner, to the
		/// first Section. It returns that section's margins and sets ownerSection, or returns null
		/// when the chain ends first.
		/// </summary>
		private MarginsF FindSectionMargins(ref Section ownerSection)
		{
			MarginsF margins = null;
			IDocumentObject m = this.qbe.Owner;
			if (m == null)
				m = this.qbe.ClonedOwner;
			while (m != null)
			{
				if (m.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Section)
				{
					Section section = m as Section;
					if (section != null)
					{
						margins = section.PageSetup.Margins;
						ownerSection = section;
					}
					break;
				}
				else if (m.Owner != null)
				{
					m = m.Owner;
					continue;
				}
				else
				{
					break;
				}
			}
			return margins;
		}

		private void AvoidWrappedObjects(SizeF szPageSize, ref RectangleF bounds)
		{
			if (qbe.IsTextBox)
			{
				// Text boxes that may overlap, lie behind or in front of text, or have ShapeInfo,
				// ignore floating objects.
				if (qbe.TextBoxFormat.AllowOverlap
					|| qbe.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
					|| qbe.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
					|| (qbe.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null)
					return;
			}
			if (ColumnBalancer.floatingBounds.Count <= 0 || (LayoutContext as SectionLayouter).IsHeaderFooter || qbe.IsFrame)
				return;
			RectangleF area = (LayoutContext as SectionLayouter).LastBounds;
			for (int i = 0; i < ColumnBalancer.floatingBounds.Count; i++)
			{
				RectangleF obstacle = ColumnBalancer.floatingBounds[i];
				TextWrappingStyle wrapping = ColumnBalancer.floatingWrapStyles[i];
				// Skip floating objects far away from the current area.
				if (area.X > obstacle.Right + 16 || area.Right < obstacle.X - 16)
					continue;
				// The tested vertical span is szPageSize.Height, not bounds.Height.
				float bottom = bounds.Y + szPageSize.Height;
				// True when the top lies inside the obstacle, the bottom lies inside it, or the
				// span covers it entirely.
				bool overlaps = (bounds.Y >= obstacle.Y && bounds.Y < obstacle.Bottom)
					|| (bottom >= obstacle.Y && bottom < obstacle.Bottom)
					|| (bounds.Y < obstacle.Y && bottom >= obstacle.Bottom);
				// Only styles that flow text beside an object push the rectangle sideways.
				bool wrapsAround = wrapping != TextWrappingStyle.Inline
					&& wrapping != TextWrappingStyle.TopAndBottom
					&& wrapping != TextWrappingStyle.InFrontOfText
					&& wrapping != TextWrappingStyle.Behind;
				if (!overlaps || !wrapsAround)
				{
					if (overlaps && wrapping == TextWrappingStyle.TopAndBottom)
					{
						// Top-and-bottom wrapping drops the rectangle below the obstacle and
						// removes the skipped height.
						bounds.Height -= obstacle.Bottom - bounds.Y;
						bounds.Y = obstacle.Bottom;
						ApplyCellSpacingInset(ref bounds);
						ejc(bounds);
					}
					continue;
				}
				// When the left edge lies inside the obstacle, the width is cut at its right edge.
				// If less than 16 remains, the space right of the obstacle is tried, and failing
				// that the rectangle moves below it. For example, X 100, width 110 and an obstacle
				// spanning 80 to 200 leave 10, so the width becomes hvb().Right - 200.
				if (bounds.X >= obstacle.X && bounds.X < obstacle.Right)
				{
					bounds.Width -= obstacle.Right - bounds.X;
					if (bounds.Width < 16)
					{
						bounds.Width = LayoutMetrics.hvb().Right - obstacle.Right;
						if (bounds.Width < 16)
						{
							float shift = obstacle.Bottom - bounds.Y;
							bounds.Y = obstacle.Bottom;
							bounds.Width = LayoutMetrics.hva().Width;
							bounds.Height -= shift;
						}
						else
						{
							bounds.X = obstacle.Right;
						}
					}
					else
					{
						bounds.X = obstacle.Right;
					}
					ApplyCellSpacingInset(ref bounds);
					ejc(bounds);
				}
				else if (bounds.Right - obstacle.Left > 0
					&& bounds.Right - obstacle.Right < bounds.Width
					&& (bounds.Y >= obstacle.Y || bottom >= obstacle.Y))
				{
					bounds.Height -= obstacle.Bottom - bounds.Y;
					bounds.Y = obstacle.Bottom;
					ApplyCellSpacingInset(ref bounds);
					ejc(bounds);
				}
				else if (obstacle.X > bounds.X && bounds.Right > obstacle.X)
				{
					bounds.Width = obstacle.X - bounds.X;
					if (bounds.Width < 16)
					{
						bounds.Width = LayoutMetrics.hvb().Right - obstacle.Right;
						if (bounds.Width < 16)
						{
							bounds.Height -= obstacle.Bottom - bounds.Y;
							bounds.Y = obstacle.Bottom;
							ApplyCellSpacingInset(ref bounds);
							ejc(bounds);
						}
						else
						{
							bounds.X = obstacle.Right;
							ApplyCellSpacingInset(ref bounds);
							ejc(bounds);
						}
					}
					else
					{
						ApplyCellSpacingInset(ref bounds);
						ejc(bounds);
					}
				}
				else if (bounds.X > obstacle.X && bounds.X > obstacle.Right)
				{
					// A rectangle wholly right of the obstacle is stretched to the right edge of
					// hvb().
					bounds.Width = LayoutMetrics.hvb().Right - bounds.X;
					ApplyCellSpacingInset(ref bounds);
					ejc(bounds);
				}
				else if (bounds.X > obstacle.X && bounds.X < obstacle.Right)
				{
					bounds.Width -= obstacle.Right - bounds.X;
					bounds.X = obstacle.Right;
					ApplyCellSpacingInset(ref bounds);
					ejc(bounds);
				}
			}
		}

		/// <summary>
		/// Extends the rectangle left by twice the cell spacing and widens it by the same amount,
		/// so the right edge stays put. For example, spacing 2 gives X - 4 and width + 4.
		/// </summary>
		private void ApplyCellSpacingInset(ref RectangleF bounds)
		{
			float compressYGap;
			if (qbe.TableFormat.CellSpacing > 0)
				compressYGap = qbe.TableFormat.CellSpacing * 2;
			else
				compressYGap = 0;
			bounds = new RectangleF(bounds.X - compressYGap, bounds.Y, bounds.Width + compressYGap, bounds.Height);
		}

		private void ComputeDifferences()
		{
			// Each qau entry is an offset minus the one before it, and columns with no offset get
			// 0. For example, offsets 10, 40 and 90 give 10, 30 and 50. qav is allocated but left
			// at zeros here.
			int n = qbs().ColumnCount();
			qau = new double[n];
			qav = new double[n];
			ArrayList tabs = GetColumnOffsets(qbe);
			for (int i = qau.Length - 1; i >= 1; i--)
			{
				if (i >= tabs.Count)
					qau[i] = 0;
				else
					qau[i] = System.Convert.ToDouble(tabs[i]) - System.Convert.ToDouble(tabs[i - 1]);
			}
			qau[0] = System.Convert.ToDouble(tabs[0]);
		}

		private bool TryAdvance()
		{
			// Returns false at the last row. Otherwise it resets qat to -1 and calls
			// LayoutTableRows2 before building the element for row qbt().
			if (qbt() + 1 < qbs().RowCount())
			{
				qat = -1;
				LayoutTableRows2();
				qaw = new LayoutElement(qbs().GetRow(qbt()));
				// Each row element starts unsplit (the rest of a split row too), so the row can split again.
				(qaw.skh().GetLayoutInfo() as CellLayoutInfo).SetIsSplit(false);
				// The new element starts with zero size at the top-left corner of hvb().
				qaw.skf(new RectangleF(LayoutMetrics.hvb().Location, new SizeF()));
				return true;
			}
			return false;
		}
	}
