/*
 * Draws a tree of layout boxes. Render calls the cell's first hook, walks the children in order
 * and hands each one to RenderChild, then calls the cell's second hook. RenderChild picks, per
 * child, whether it renders directly, inside a rotation, or inside a clip rectangle it works out
 * from row, cell, frame or line-spacing rules. Every rotation or clip is applied either on the
 * Graphics returned by nvu() or through nvd() calls, chosen by measurer.nqy(), and each path
 * restores its state after the child renders.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LayoutBox3 : System.IDisposable
{
	public void Render(TextMeasurer2 measurer)
	{
		// Every floating box returns here without drawing its children; only an inline-wrapped
		// text-box table on the nqy()-false path records the current graphics clip bounds in
		// clipRegion.
		if (IsFloating())
		{
			WelriTec.Table floatingTable = Cell as WelriTec.Table;
			if (floatingTable == null || !floatingTable.IsTextBox)
			{
				return;
			}
			WelriTec.Fields.TextBox textBox = floatingTable.TextBox as WelriTec.Fields.TextBox;
			if (textBox.ShapeInfo == null || textBox.ShapeInfo.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				return;
			}
			if (!measurer.nqy())
			{
				clipRegion = new System.Nullable<System.Drawing.RectangleF>(measurer.nvu().ClipBounds);
			}
			return;
		}

		// This hook and the one after the loop bracket the children: the first runs before any
		// child renders and the second runs after the last one.
		Cell.__n5feceb66ffc86f38d952786c(measurer, this);
		// A section whose label equals the value from ColumnCollection.b is passed to measurer.nvd
		// before its children render.
		if (Cell is WelriTec.Section && Label() == WelriTec.Collections.ColumnCollection.b("", 15))
		{
			measurer.nvd(this);
		}

		int count = Children().Count;
		for (int index = 0; index < count; index++)
		{
			LayoutBox3 child = Children()[index];
			if (child == null)
			{
				continue;
			}

			// When the first child of a container is a table whose first row holds cell boxes,
			// each TableCell box in that first row is marked laid out before the table renders;
			// later rows are left untouched.
			if (Cell is LayoutContainer && index == 0
				&& child.Container() is WelriTec.Table
				&& child.Children().Count > 0
				&& child.Children()[0].Container() is WelriTec.TableRow
				&& child.Children()[0].Children().Count > 0
				&& child.Children()[0].Children()[0].Container() is WelriTec.TableCell)
			{
				foreach (LayoutBox3 cellBox in child.Children()[0].Children())
				{
					if (cellBox.Container() is WelriTec.TableCell)
					{
						cellBox.IsLayouted(true);
					}
				}
			}

			RenderChild(measurer, child);
		}

		Cell.__n6b86b273ff34fce19d6b804e(measurer, this);
	}

	/// <summary>
	/// The cases are tested in order, the first match renders the child and returns, and a child
	/// matching none renders without a clip.
	/// </summary>
	private void RenderChild(TextMeasurer2 measurer, LayoutBox3 child)
	{
		if (child.Container() is WelriTec.Table)
		{
			float rotation = 0f;
			WelriTec.Table childTable = child.Container() as WelriTec.Table;
			// A null TextBoxFormat or a zero rotation keeps rotation at 0, so the table renders
			// directly.
			if (childTable.TextBoxFormat != null && childTable.TextBoxFormat.Rotation != 0f)
			{
				rotation = childTable.TextBoxFormat.Rotation;
			}
			if (rotation == 0f)
			{
				child.Render(measurer);
			}
			else
			{
				RenderRotated(measurer, child, rotation);
			}
			return;
		}

		// For frame-table rows the row bounds change only when needed: the height is capped at an
		// exact frame height, for example 80 becomes 50 when FrameHeightEx is 50, and X or Y is
		// reset to the table origin when it lies at or past the right or bottom edge.
		if (child.Container() is WelriTec.TableRow
			&& (child.Container() as WelriTec.TableRow).OwnerTable.IsFrame
			&& !Bounds().IsEmpty)
		{
			RectangleF rowBounds = child.Bounds();
			WelriTec.Table table = (child.Container() as WelriTec.TableRow).OwnerTable;
			bool adjusted = false;
			if (table.FrameFormat.FrameHeightRule == WelriTec.FrameSizeRule.Exact && table.FrameFormat.FrameHeightEx < rowBounds.Height)
			{
				rowBounds.Height = table.FrameFormat.FrameHeightEx;
				adjusted = true;
			}
			if (rowBounds.X >= table.TableBounds.Right)
			{
				adjusted = true;
				rowBounds.X = table.TableBounds.X;
			}
			if (rowBounds.Y >= table.TableBounds.Bottom)
			{
				adjusted = true;
				rowBounds.Y = table.TableBounds.Y;
			}
			if (adjusted)
			{
				// Padding moves the origin by qed and qeg and shrinks the size by qei and qej.
				// When nothing was adjusted the row renders unclipped.
				var padding = Cell.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf();
				rowBounds = new RectangleF((float)(rowBounds.X + padding.qed()), (float)(rowBounds.Y + padding.qeg()), (float)(rowBounds.Width - padding.qei()), (float)(rowBounds.Height - padding.qej()));
				RenderClipped(measurer, child, rowBounds);
			}
			else
			{
				child.Render(measurer);
			}
			return;
		}

		// A cell box inside a cell box is always clipped, except when the parent bounds are empty,
		// when there is no owner row, or when the table is an SDT table.
		if (Cell is WelriTec.TableCell
			&& child.Container() is WelriTec.TableCell
			&& (Cell as WelriTec.TableCell).OwnerRow != null
			&& !Bounds().IsEmpty
			&& !(Cell as WelriTec.TableCell).OwnerRow.OwnerTable.IsSDTTable)
		{
			WelriTec.TableRow ownerRow = (Cell as WelriTec.TableCell).OwnerRow;
			RectangleF cellBounds = Bounds();
			if (ownerRow.HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
			{
				// With exact row height the clip is cut to the absolute height; a Height of -20
				// gives 20, so a cell 35 tall is clipped to 20. A zero height skips this, and
				// cells that start a vertical merge keep their full height.
				float rowHeight = Math.Abs(ownerRow.Height);
				if (cellBounds.Height > rowHeight && rowHeight != 0f
					&& (child.Container() as WelriTec.TableCell).CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Start)
				{
					cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, rowHeight);
				}
			}
			if (child.Bounds().IsEmpty && ownerRow.OwnerTable.IsTextBox)
			{
				// An empty child box in a text-box table can move the clip left to the child's
				// measured minimum X, never right.
				cellBounds.X = Math.Min(child.MeasureMinimumX(), cellBounds.X);
			}
			if (ownerRow.OwnerTable.TextBoxFormat != null)
			{
				var padding = Cell.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf();
				// Padding is trimmed only when the remaining width and height both stay positive.
				// The location is kept.
				if (padding != null
					&& cellBounds.Width - (padding.qei() + padding.qed()) > 0d
					&& cellBounds.Height - (padding.qeg() + padding.qej()) > 0d)
				{
					cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, (float)(cellBounds.Width - padding.qei()), (float)(cellBounds.Height - padding.qej()));
				}
			}
			RenderClipped(measurer, child, cellBounds);
			return;
		}

		WelriTec.Documents.Paragraph paragraph = child.Container() as WelriTec.Documents.Paragraph;
		LayoutContainer container = child.Container() as LayoutContainer;
		WelriTec.Documents.Paragraph ownerParagraph = container != null ? container.oyz() as WelriTec.Documents.Paragraph : null;

		// For a frame paragraph outside a cell, the width comes from GetChildBounds and is shifted
		// by padding. The top is shifted only under KeepTogether, and the bottom is trimmed only
		// under KeepWithNext.
		if (child.Children().Count > 0
			&& !(child.Children()[0].Container() is WelriTec.Documents.Paragraph)
			&& ((paragraph != null && paragraph.Format.IsFrame && !paragraph.IsInCell)
				|| (ownerParagraph != null && ownerParagraph.Format.IsFrame && !ownerParagraph.IsInCell)))
		{
			child.EnsureWidthFits();
			var padding = Cell.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf();
			RectangleF frameBounds = GetChildBounds(child);
			frameBounds = new RectangleF((float)(frameBounds.X + padding.qed()), frameBounds.Y, (float)(frameBounds.Width - padding.qei()), frameBounds.Height);
			if (child.KeepTogether())
			{
				frameBounds = new RectangleF(frameBounds.X, (float)(frameBounds.Y + padding.qeg()), frameBounds.Width, frameBounds.Height);
			}
			if (child.KeepWithNext())
			{
				frameBounds = new RectangleF(frameBounds.X, frameBounds.Y, frameBounds.Width, (float)(frameBounds.Height - padding.qej()));
			}
			RenderClipped(measurer, child, frameBounds);
			return;
		}

		if (child.Children().Count > 0
			&& ((paragraph != null && !(child.Children()[0].Container() is WelriTec.Documents.Paragraph))
				|| (ownerParagraph != null && !(child.Children()[0].Container() is LayoutContainer)))
			&& (child.Container().__n6b86b273ff34fce19d6b804e() as LayoutBox).ipx() == WelriTec.LineSpacingRule.Exactly)
		{
			LayoutBox lineFormat = child.Container().__n6b86b273ff34fce19d6b804e() as LayoutBox;
			float lineHeight = Math.Abs(lineFormat.ipv());
			float spaceAfter = lineFormat.ios();
			float spaceBefore = lineFormat.ioq();
			child.EnsureWidthFits();
			float minTop = child.GetMinTop();

			RectangleF lineBounds = GetChildBounds(child);
			// float.MaxValue from GetMinTop means no top was found. The box moves down to minTop
			// only when the gap exceeds one line height.
			if (minTop != float.MaxValue && minTop - lineBounds.Top > lineHeight)
			{
				lineBounds = new RectangleF(new PointF(lineBounds.X, minTop), lineBounds.Size);
			}

			float height;
			// With lineHeight 12, spaceBefore 6, spaceAfter 4 and qeg 2: both flags move Y up 6
			// and give height 24, KeepTogether alone gives 20, KeepWithNext alone gives 16, and
			// neither gives 12.
			if (child.KeepTogether() && !child.KeepWithNext())
			{
				lineBounds.Y = lineBounds.Y - spaceBefore;
				height = lineHeight + spaceBefore + (float)Cell.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf().qeg();
			}
			else if (!child.KeepTogether() && child.KeepWithNext())
			{
				height = lineHeight + spaceAfter;
			}
			else if (child.KeepTogether() && child.KeepWithNext())
			{
				lineBounds.Y = lineBounds.Y - spaceBefore;
				height = lineHeight + spaceBefore + (float)Cell.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf().qeg() + spaceAfter;
			}
			else
			{
				height = lineHeight;
			}
			lineBounds = new RectangleF(lineBounds.X, lineBounds.Y, lineBounds.Width, height);

			if (paragraph != null && paragraph.IsInCell)
			{
				WelriTec.TableCell ownerCell = paragraph.Owner as WelriTec.TableCell;
				WelriTec.Documents.TextDirection direction = ownerCell.CellFormat.TextDirection;
				// For right-to-left cell text the clip's width and height are swapped, while its
				// location is kept.
				if (direction == WelriTec.Documents.TextDirection.RightToLeft)
				{
					lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Height, lineBounds.Width));
				}
			}
			RenderClipped(measurer, child, lineBounds);
			return;
		}

		child.Render(measurer);
	}

	/// <summary>
	/// The width is widened to the parent's width when that is larger; the location and height are
	/// kept, and a box with no parent is returned unchanged.
	/// </summary>
	private static RectangleF GetChildBounds(LayoutBox3 child)
	{
		RectangleF bounds = child.Bounds();
		if (child.ParentBox() == null)
		{
			return bounds;
		}
		float width = Math.Max(child.ParentBox().Bounds().Width, bounds.Width);
		return new RectangleF(bounds.Location, new SizeF(width, bounds.Height));
	}

	/// <summary>
	/// Translating to the centre, rotating, then translating back turns the child about its own
	/// centre; bounds (10,20,100,40) rotate about (60,40). The same three steps build the matrix
	/// for the nvd() path.
	/// </summary>
	private static void RenderRotated(TextMeasurer2 measurer, LayoutBox3 child, float rotation)
	{
		GraphicsState state = null;
		RectangleF rotationBounds = child.Bounds();
		float centerX = rotationBounds.X + rotationBounds.Width / 2f;
		float centerY = rotationBounds.Y + rotationBounds.Height / 2f;
		if (!measurer.nqy())
		{
			state = measurer.nvu().Save();
			measurer.nvu().TranslateTransform(centerX, centerY);
			measurer.nvu().RotateTransform(rotation);
			measurer.nvu().TranslateTransform(-centerX, -centerY);
		}
		else
		{
			measurer.nvd().sea();
			TransformMatrix matrix = new TransformMatrix();
			matrix.__n5feceb66ffc86f38d952786c(centerX, centerY);
			matrix.__n5feceb66ffc86f38d952786c(rotation);
			matrix.__n5feceb66ffc86f38d952786c(-centerX, -centerY);
			((ComponentHost)measurer.nvd().sdz()).__n59e19706d51d39f66711c265().__ne629fa6598d732768f7c726b().__n5feceb66ffc86f38d952786c(matrix.__nb17ef6d19c7a5b1ee83b907c(), matrix.__n9400f1b21cb527d7fa3d3eab(), matrix.__n6f4b6612125fb3a0daecd279(), matrix.__n6b51d431df5d7f141cbececc(), matrix.__n4a44dc15364204a80fe80e90(), matrix.__n3fdba35f04dc8c462986c992());
		}
		child.Render(measurer);
		// The saved state is restored, or the nvd() bracket is closed, only after the child
		// renders, so the rotation covers the child's whole subtree.
		if (!measurer.nqy())
		{
			measurer.nvu().Restore(state);
		}
		else
		{
			measurer.nvd().sec();
		}
	}

	/// <summary>
	/// On the Graphics path the clip is intersected with any clip already set, so nested clips only
	/// narrow. ResetClip and Restore then undo it after the child renders.
	/// </summary>
	private static void RenderClipped(TextMeasurer2 measurer, LayoutBox3 child, RectangleF clip)
	{
		if (!measurer.nqy())
		{
			GraphicsState state = measurer.nvu().Save();
			measurer.nvu().SetClip(clip, System.Drawing.Drawing2D.CombineMode.Intersect);
			child.Render(measurer);
			measurer.nvu().ResetClip();
			measurer.nvu().Restore(state);
		}
		else
		{
			// On the other path the calls nest as sea(), sea(clip), render, sed(), sec(), and that
			// order has to stay intact.
			measurer.nvd().sea();
			measurer.nvd().sea(clip);
			child.Render(measurer);
			measurer.nvd().sed();
			measurer.nvd().sec();
		}
	}
}
