/*
 * Lays out the cells of one table row. Each cell's rectangle is grown by its edge values, and the
 * engine steps through the row's cells and records what each one produced. Layout results are
 * dispatched by their LayoutStatus to handlers that share state: rgc indexes the current cell in
 * row rhh(), and rgk, rgh and rgi keep per-cell nodes, extents and row offsets. The handlers also
 * set rgj, rgl and ovu, and they commit LayoutMetrics into LayoutContext through itl().iuc and isn
 * before reading results.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanvoDex;

internal partial class TableLayoutEngine : LayoutBase2
{
	/// <summary>
	/// Grows the item's rectangle to at least the measured height, then pushes each edge outward by
	/// an edge value minus twice CellSpacingEx. For example, with spacing 1.5 (d = 3) and ipd() =
	/// 5, e = 2, so Y rises by 2 and Height grows by 2. A value of 2 would give -1 and change
	/// nothing.
	/// </summary>
	private void LayoutTableCell(LayoutItem A_0)
	{
		RectangleF a = A_0.itg();
		float b = MeasureCellHeight(A_0);
		a.Height = Math.Max(a.Height, b);

		WelriTec.TableCell c;
		if (A_0.itk() is WelriTec.TableCell)
		{
			c = A_0.itk() as WelriTec.TableCell;
		}
		else
		{
			c = (A_0.itk() as LayoutNode).cqd() as WelriTec.TableCell;
		}

		// Returning here skips irv, so for text-box tables even the max-height change is dropped.
		if (c.OwnerRow.OwnerTable.IsTextBox)
		{
			return;
		}

		float d = 0f;
		if (c.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			d = c.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}

		// The top edge moves Y up and adds the same amount to Height, so the bottom stays fixed.
		// The left edge below works the same way on X and Width.
		float e = (float)A_0.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipd() - d;
		if (e > 0f)
		{
			a.Y -= e;
			a.Height += e;
		}

		float p = (float)A_0.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipa() - d;
		if (p > 0f)
		{
			a.X -= p;
			a.Width += p;
		}

		// The right and bottom edges only add size; the origin stays put.
		float s = (float)A_0.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipf() - d;
		if (s > 0f)
		{
			a.Width += s;
		}

		float @as = (float)A_0.itk().__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().iph() - d;
		if (@as > 0f)
		{
			a.Height += @as;
		}

		// When spacing applies and the last child is a paragraph with explicit, non-auto
		// before-spacing under Multiple line spacing, that spacing is taken back off the height.
		int i = c.ChildObjects.Count;
		if (c != null && i > 0 && d > 0f && c.ChildObjects[i - 1] is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph bOC = c.ChildObjects[i - 1] as WelriTec.Documents.Paragraph;
			if (bOC.Format.BeforeSpacing != 0f
				&& !bOC.Format.BeforeAutoSpacing
				&& bOC.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
			{
				a.Height -= bOC.Format.BeforeSpacing;
			}
		}

		A_0.irv(a);
	}

	/// <summary>
	/// Sums the LayoutWidth of the consecutive Continue-merged cells to the right of cell rgc,
	/// excluding rgc itself. For example, with [A(rgc), B Continue 20, C Continue 30, D], the
	/// result is 50. If rgc is the last cell, the result is 0.
	/// </summary>
	private double MeasureMergedCellWidth()
	{
		double num = 0.0;
		WelriTec.TableCell tableCell = rgn.Rows[rhh()].Cells[rgc];
		WelriTec.TableCell tableCell2 = null;
		int i = rgc + 1;
		if (rgc < rgn.Rows[rhh()].Cells.Count - 1)
		{
			tableCell2 = rgn.Rows[rhh()].Cells[i];
		}
		while (tableCell2 != null && tableCell2.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
		{
			num += tableCell2.LayoutWidth;
			i++;
			if (i >= rgn.Rows[rhh()].Cells.Count)
			{
				tableCell2 = null;
			}
			else
			{
				tableCell2 = rgn.Rows[rhh()].Cells[i];
			}
		}
		return num;
	}

	/// <summary>
	/// Returns null without moving rgc when no cell follows. Otherwise it advances rgc first, so
	/// the caller sees the new index.
	/// </summary>
	private LayoutBase2 FindNextItem()
	{
		if (rgc + 1 >= rgn.Rows[rhh()].Cells.Count)
		{
			return null;
		}

		rgc++;
		BodyElement element = null;
		// On row vjk()-1, cells come from rgm.vjm(). An empty slot gets a new LayoutNode wrapped
		// around the cell from rhg().
		if (rgm != null && rgm.vjm() != null && rhh() == rgm.vjk() - 1)
		{
			element = rgm.vjm()[rgc];
			if (element == null)
			{
				element = new LayoutNode(rhg().__n5feceb66ffc86f38d952786c(rhh(), rgc));
			}
		}
		if (element == null)
		{
			element = rhg().__n5feceb66ffc86f38d952786c(rhh(), rgc);
		}
		return LayoutBase2.ows((LayoutItem2)element, currentTableCell, (float)LayoutHelper.tll());
	}

	/// <summary>
	/// Does not move rgc. It rebuilds the item for the current index, or returns null when rgc is
	/// -1 or past the row's end.
	/// </summary>
	private LayoutBase2 FindPreviousItem()
	{
		if (rgc <= -1)
		{
			return null;
		}
		if (rgc >= rgn.Rows[rhh()].Cells.Count)
		{
			return null;
		}

		BodyElement element = rhg().__n5feceb66ffc86f38d952786c(rhh(), rgc);
		return LayoutBase2.ows((LayoutItem2)element, currentTableCell, (float)LayoutHelper.tll());
	}

	private void RouteItem(LayoutBase2 A_0)
	{
		// Any other status falls through with no effect.
		switch (A_0.owi())
		{
		case LayoutStatus.Splitted:
			HandleSplitItem(A_0);
			break;
		case LayoutStatus.NotFitted:
			AdjustRowHeight(A_0);
			break;
		case LayoutStatus.Clipped:
			LayoutElement(A_0);
			break;
		case LayoutStatus.Fitted:
			LayoutContext.itl().iuc(LayoutMetrics);
			LayoutContext.isn(LayoutMetrics.ism());
			rgj = true;
			break;
		case LayoutStatus.Breaked:
			ArrangeRowItem(A_0);
			break;
		}
	}

	/// <summary>
	/// Handles Breaked items. It always ends with rgl set to Breaked, which callers can test after
	/// LayoutElement-style handling.
	/// </summary>
	protected virtual void ArrangeRowItem(LayoutBase2 A_0)
	{
		CellContext spr = LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext;
		if (spr.pdm())
		{
			rgk[rgc] = A_0.owh() as LayoutNode ?? new LayoutNode(A_0.owp() as BodyElement);
			(rgk[rgc].__n6b86b273ff34fce19d6b804e() as CellContext).pdp(true);
		}

		LayoutContext.itl().iuc(LayoutMetrics);
		LayoutContext.isn(LayoutMetrics.ism());

		if (spr.pdq())
		{
			// Records the cell extent as the committed height plus three edge values. rgi stores
			// the row index, made relative to row vjk()-1 when rgm exists: with rhh() = 5 and
			// vjk() = 3, it stores 3.
			rgh[rgc] = LayoutMetrics.itg().Height + spr.__ne29c9c180c6279b0b02abd6a().iph() +
			           spr.__neb1e33e8a81b697b75855af6().iph() +
			           spr.__neb1e33e8a81b697b75855af6().ipd();
			if (rgm == null)
			{
				rgi[rgc] = rhh();
			}
			else
			{
				rgi[rgc] = rhh() - (rgm.vjk() - 1);
			}
		}
		else if (!spr.pds())
		{
			UpdateFrameBounds(A_0);
		}

		rgj = true;
		rgl = LayoutStatus.Breaked;
	}

	private void HandleSplitItem(LayoutBase2 A_0)
	{
		CellContext obj = LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext;
		// Either condition lays the item out whole and reports Fitted instead of splitting.
		if (obj.pdm() || A_0.owj().__n4ec9599fc203d176a301536c())
		{
			LayoutElement(A_0);
			ovu = LayoutStatus.Fitted;
			return;
		}

		(LayoutMetrics.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pdp(true);
		// Both contexts are marked through pdp(true) before LayoutElement runs. A still-Fitted rgl
		// afterwards is then promoted to Splitted, and the row is flagged.
		obj.pdp(true);
		LayoutElement(A_0);
		if (rgl == LayoutStatus.Fitted)
		{
			rgl = LayoutStatus.Splitted;
			rhf().IsSplitted = true;
		}
	}

	private void AdjustRowHeight(LayoutBase2 A_0)
	{
		// When owq() holds and pdm() is false, the item is rejected outright. Otherwise a zero
		// measured height is replaced by |pea()| before layout.
		if (A_0.owq())
		{
			CellContext obj = LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext;
			if (!obj.pdm())
			{
				ovu = LayoutStatus.NotFitted;
				return;
			}

			RectangleF rectangleF = LayoutMetrics.itg();
			if (rectangleF.Height == 0f)
			{
				RectangleF rectangleF2 = LayoutMetrics.itg();
				rectangleF2.Height = (float)Math.Abs(obj.pea());
				LayoutMetrics.irv(rectangleF2);
			}
			LayoutElement(A_0);
			return;
		}

		// A split is tried only on rows before the last one: with 4 rows, row 3 is not split.
		// Either way, this branch reports NotFitted.
		if (rhh() < rhg().__nef2d127de37b942baad06145() - 1)
		{
			HandleSplitItem(A_0);
		}
		ovu = LayoutStatus.NotFitted;
	}

	private void LayoutElement(LayoutBase2 A_0)
	{
		if (!(LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pdm())
		{
			// If owh() is not a LayoutNode, a new node is built from owp().
			rgk[rgc] = A_0.owh() as LayoutNode ?? new LayoutNode(A_0.owp() as BodyElement);
			(rgk[rgc].__n6b86b273ff34fce19d6b804e() as CellContext).pdp(true);
		}

		LayoutContext.itl().iuc(LayoutMetrics);
		LayoutContext.isn(LayoutMetrics.ism());
		CellContext spr = LayoutMetrics.itk().__n6b86b273ff34fce19d6b804e() as CellContext;

		// For cells, the four listed text directions record Width rather than Height as the
		// extent. Non-cell items leave rgh unchanged but still set rgi.
		if (spr.pdq())
		{
			bool isCell = LayoutMetrics.itk() is WelriTec.TableCell
				|| (LayoutMetrics.itk() is LayoutNode
					&& (LayoutMetrics.itk() as LayoutNode).cqd() is WelriTec.TableCell);
			if (isCell)
			{
				WelriTec.TableCell tableCell;
				if (LayoutMetrics.itk() is LayoutNode)
				{
					tableCell = (LayoutMetrics.itk() as LayoutNode).cqd() as WelriTec.TableCell;
				}
				else
				{
					tableCell = LayoutMetrics.itk() as WelriTec.TableCell;
				}

				WelriTec.Documents.TextDirection textDirection = tableCell.CellFormat.TextDirection;
				switch (textDirection)
				{
				case WelriTec.Documents.TextDirection.RightToLeft:
				case WelriTec.Documents.TextDirection.LeftToRightRotated:
				case WelriTec.Documents.TextDirection.LeftToRight:
				case WelriTec.Documents.TextDirection.RightToLeftRotated:
					rgh[rgc] =
						LayoutMetrics.itg().Width + spr.__ne29c9c180c6279b0b02abd6a().iph() +
						spr.__neb1e33e8a81b697b75855af6().iph() +
						spr.__neb1e33e8a81b697b75855af6().ipd();
					break;
				default:
					rgh[rgc] =
						LayoutMetrics.itg().Height + spr.__ne29c9c180c6279b0b02abd6a().iph() +
						spr.__neb1e33e8a81b697b75855af6().iph() +
						spr.__neb1e33e8a81b697b75855af6().ipd();
					break;
				}
			}

			if (rgm == null)
			{
				rgi[rgc] = rhh();
			}
			else
			{
				rgi[rgc] = rhh() - (rgm.vjk() - 1);
			}
		}
		else if (!spr.pds())
		{
			UpdateFrameBounds(A_0);
		}

		rgj = true;
	}

	private void UpdateBottomLimit()
	{
		// Passes the bottom of LayoutContext's rectangle to LayoutHelper.tlk.
		LayoutHelper.tlk(LayoutContext.itg().Bottom);
	}
}
