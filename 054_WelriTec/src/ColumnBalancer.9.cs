/*
 * Two virtual handlers decide where layout resumes after content overflows a column or a column
 * ends. Each records the result in ovu. HandleColumnOverflow picks a restart item for non-frame
 * tables when section-level selection is on, or else takes a generic path that can adjust the
 * formatter and a zero-height paragraph, and then sets ovu to Interrupted. HandleColumnEnd updates
 * owz from the last laid-out box, calls TryAdvance, and sets ovu to Completed or Interrupted
 * depending on oxh().
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class ColumnBalancer : LayoutBase2
{
	protected virtual void HandleColumnOverflow(LayoutBase2 A_0)
	{
		// Only non-frame tables under section-level selection enter these table branches.
		// Everything else uses the generic path below.
		if (IsSectionLevelSelection() && A_0.owp() is Table && !((Table)A_0.owp()).IsFrame)
		{
			Table table = A_0.owp() as Table;
			if (table.TableFormat != null)
			{
				if (table.TableFormat.WrapTextAround)
				{
					LayoutChildren(A_0);
					BeginFrame(A_0.owh());
					ovu = LayoutStatus.Interrupted;
					return;
				}
				int rowCount;
				// The row count comes from the FieldContent's vjk() only when it is smaller than
				// the table's row count. Otherwise it comes from the items of A_0.owm().
				if (oxa is FieldContent && ((FieldContent)oxa).vjk() < table.Rows.Count)
				{
					rowCount = ((FieldContent)oxa).vjk();
				}
				else
				{
					rowCount = A_0.owm().itl().Count;
				}
				int visibleRows = CountVisibleRows(A_0);
				if (visibleRows > 0)
				{
					LayoutChildren(A_0);
					// Say rowCount is 5. If all 5 rows are visible, the frame restarts at
					// A_0.owh(). If only 3 are visible, it restarts at a new FieldContent for the
					// table built with 4, which is visibleRows + 1.
					if (visibleRows == rowCount)
					{
						BeginFrame(A_0.owh());
					}
					else
					{
						LayoutItem2 remainder = new FieldContent((FloatingObject)table, visibleRows + 1);
						BeginFrame(remainder);
					}
					ovu = LayoutStatus.Interrupted;
					return;
				}
				if (visibleRows == 0)
				{
					if (ovx.itl().Count > 0)
					{
						int count = ovx.itl().Count;
						LayoutItem2 trailingBox = FindTrailingBox(A_0.owm().itk(), ovx, ovx.itl().Count - 1);
						// count is captured before the FindTrailingBox call, so a change in ovx's
						// item count shows up in this test. A FieldContent result also restarts
						// from trailingBox.
						if (trailingBox != null && (ovx.itl().Count != count || trailingBox is FieldContent))
						{
							BeginFrame(trailingBox);
							ovu = LayoutStatus.Interrupted;
							return;
						}
						if (trailingBox == ovx.itl().iue(0).itk() || (trailingBox == table && IsKeepWithPreviousBlock(table)))
						{
							LayoutChildren(A_0);
							BeginFrame(A_0.owh());
							ovu = LayoutStatus.Interrupted;
							return;
						}
						BeginFrame(A_0.owp());
						ovu = LayoutStatus.Interrupted;
						return;
					}
					// When ovx holds no items, the table is restarted only if ovx's item is a
					// Section and the list has more than two entries.
					if (ovx.itk() is Section && A_0.owl().ehu().lgt().Count > 2)
					{
						BeginFrame(A_0.owp());
						ovu = LayoutStatus.Interrupted;
						return;
					}
				}
			}
		}
		owd = A_0.owq();
		BaseDocumentFormatter formatter = owj() as BaseDocumentFormatter;
		if (formatter != null)
		{
			if (formatter.ozz() > 0f)
			{
				formatter.pcq();
			}
			if (formatter.paw() && (A_0.owm().itg().Width > 0f || ovx.itg().Width > 0f))
			{
				ClearFlowState(A_0, formatter);
			}
		}
		// A zero-height paragraph lying below ovx's last item is moved up to that item's bottom
		// edge. It keeps its X and gets an empty size.
		if (A_0.owm().itk() is Paragraph && A_0.owm().itg().Height == 0f && ovx.itl().Count > 0)
		{
			float top = A_0.owm().itg().Top;
			RectangleF lastBounds = ovx.itl().iue(ovx.itl().Count - 1).itg();
			if (top > lastBounds.Bottom)
			{
				LayoutItem current = A_0.owm();
				float x = A_0.owm().itg().X;
				RectangleF previous = ovx.itl().iue(ovx.itl().Count - 1).itg();
				current.irv(new RectangleF(new PointF(x, previous.Bottom), default(SizeF)));
			}
		}
		LayoutChildren(A_0);
		BeginFrame(A_0.owh());
		ovu = LayoutStatus.Interrupted;
	}

	protected virtual void HandleColumnEnd(LayoutBase2 A_0)
	{
		LayoutChildren(A_0);
		LayoutItem lastColumn = ovx.itl().iue(ovx.itl().Count - 1);
		if (lastColumn != null && lastColumn.itl().Count > 0)
		{
			LayoutItem lastBox = lastColumn.itl().iue(lastColumn.itl().Count - 1);
			if (lastBox != null)
			{
				LayoutItem2 item = lastBox.itk();
				// Shape pictures and text-box tables are replaced by their containers before the
				// index lookup, so owz refers to the outer object.
				if (item is DocPicture && ((DocPicture)item).ShapeInfo != null && ((DocPicture)item).ShapeInfo.ParentContainer != null)
				{
					item = ((DocPicture)item).ShapeInfo.ParentContainer as LayoutItem2;
				}
				else if (item is Table && ((Table)item).IsTextBox && ((Table)item).TextBox != null)
				{
					item = ((Table)item).TextBox as LayoutItem2;
				}
				int index = oxg().__n5feceb66ffc86f38d952786c((IDocumentObject)(item as DocumentObject));
				// owz changes only when the lookup returns an index above -1.
				if (index > -1)
				{
					owz = index;
				}
			}
		}
		else if (A_0.owp() is Paragraph)
		{
			BaseDocumentFormatter formatter = A_0.owp().__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
			if (formatter.paq() && formatter.pbz() && formatter.__n535fa30d7e25dd8a49f15367())
			{
				owz = oxg().__nd4735e3a265e16eee03f5971() - 1;
			}
		}
		TryAdvance();
		// If oxh() returns null after TryAdvance, layout is Completed. Otherwise it restarts at
		// oxh() and is marked Interrupted.
		if (oxh() == null)
		{
			ovu = LayoutStatus.Completed;
			return;
		}
		BeginFrame(oxh());
		ovu = LayoutStatus.Interrupted;
	}
}
