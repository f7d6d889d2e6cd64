/*
 * Manages the layout state and geometry of the table or text box body held in rgn.
 * SaveFloatingShapeState and RestoreFloatingShapeState work as a pair: they push and pop four
 * stacks in step, and between the calls the static ColumnBalancer lists are fresh empty ones.
 * ComputeTextBoxBounds pads or rotates the body's bounds, stores them, and may call
 * AdjustVerticalPosition, which uses the section margins from FindSectionMargins.
 * PlaceFloatingShapes sends each recorded floating rectangle, with its wrapping style, to
 * ApplyTextWrapping.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TableLayoutEngine : LayoutBase2
{
	/// <summary>
	/// Saves the values from owl().ehu().lhh() and lhi() and both static ColumnBalancer lists, then
	/// installs a new LayoutContext3 and empty lists, so shapes recorded afterwards start from
	/// empty collections.
	/// </summary>
	private void SaveFloatingShapeState()
	{
		this.rgv.Push(owl().ehu().lhh());
		this.rgw.Push(owl().ehu().lhi());
		this.rgy.Push(ColumnBalancer.oxd);
		this.rgx.Push(ColumnBalancer.oxe);
		owl().ehu().lgx(new LayoutContext3());
		ColumnBalancer.oxd = new List<RectangleF>();
		ColumnBalancer.oxe = new List<TextWrappingStyle>();
	}

	/// <summary>
	/// Each pop is guarded, so a call without a matching save leaves that piece of state unchanged
	/// instead of throwing. The rgv value goes back through lgx and the rgw value through lgs.
	/// </summary>
	private void RestoreFloatingShapeState()
	{
		if (this.rgv.Count > 0)
		{
			owl().ehu().lgx((LayoutContext3)this.rgv.Pop());
		}
		if (this.rgw.Count > 0)
		{
			owl().ehu().lgs((LayoutContext3)this.rgw.Pop());
		}
		if (this.rgy.Count > 0)
		{
			ColumnBalancer.oxd = (List<RectangleF>)this.rgy.Pop();
		}
		if (this.rgx.Count > 0)
		{
			ColumnBalancer.oxe = (List<TextWrappingStyle>)this.rgx.Pop();
		}
	}

	private void ComputeTextBoxBounds()
	{
		RectangleF bounds = GeometryHelper.itg();
		float spacing = 0f;
		float leftBorder = 0f;
		float rightBorder = 0f;
		float topBorder = 0f;
		float bottomBorder = 0f;
		// Padding applies only for positive cell spacing: twice the spacing plus half of each
		// outer border width. Example: spacing 2 and all borders 1 move X and Y back by 0.5 and
		// grow width and height by 4 + 0.5 + 0.5 = 5.
		if (this.rgn.TableFormat.CellSpacingEx > 0f)
		{
			spacing = this.rgn.TableFormat.CellSpacingEx * 2f;
			leftBorder = this.rgn.TableFormat.Borders.Left.LineWidth / 2f;
			rightBorder = this.rgn.TableFormat.Borders.Right.LineWidth / 2f;
			topBorder = this.rgn.TableFormat.Borders.Top.LineWidth / 2f;
			bottomBorder = this.rgn.TableFormat.Borders.Bottom.LineWidth / 2f;
		}
		bounds.X -= leftBorder;
		bounds.Y -= topBorder;
		bounds.Width += spacing + leftBorder + rightBorder;
		bounds.Height += spacing + topBorder + bottomBorder;
		// For a rotated text box whose text also rotates, the padded bounds are replaced by the
		// axis-aligned box around the four rotated corners.
		if (this.rgn.IsTextBox && this.rgn.TextBoxFormat.Rotation != 0f && this.rgn.TextBoxFormat.TextboxRotateText)
		{
			RectangleF shapeBounds = GeometryHelper.itg();
			if (this.rgn.TextBoxFormat.IsFitShapeToText)
			{
				shapeBounds.Height = Math.Max(shapeBounds.Height, this.rgn.TextBoxFormat.Height);
			}
			PointF[] source = new PointF[4]
			{
				shapeBounds.Location,
				new PointF(shapeBounds.Right, shapeBounds.Y),
				new PointF(shapeBounds.X, shapeBounds.Bottom),
				new PointF(shapeBounds.Right, shapeBounds.Bottom)
			};
			PointF pointF;
			// Non-inline shapes rotate about their centre. Inline ones use a point half the height
			// in from both the left and the top, which is the centre only for a square.
			if (this.rgn.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
			{
				pointF = new PointF(shapeBounds.X + shapeBounds.Width / 2f, shapeBounds.Y + shapeBounds.Height / 2f);
			}
			else
			{
				pointF = new PointF(shapeBounds.X + shapeBounds.Height / 2f, shapeBounds.Y + shapeBounds.Height / 2f);
			}
			// Translate, rotate, translate back turns the points about pointF. Example: a 10 by 20
			// box at the origin turned 90 degrees about (5,10) has corners spanning x -5..15 and y
			// 5..15, giving bounds (-5, 5, 20, 10).
			Matrix matrix = new Matrix();
			matrix.Translate(pointF.X, pointF.Y);
			matrix.Rotate(this.rgn.TextBoxFormat.Rotation);
			matrix.Translate(0f - pointF.X, 0f - pointF.Y);
			matrix.TransformPoints(source);
			matrix.Dispose();
			float x = source[0].X;
			float y = source[0].Y;
			float x2 = source[0].X;
			float y2 = source[0].Y;
			PointF[] array = source;
			for (int i = 0; i < array.Length; i++)
			{
				PointF corner = array[i];
				x = Math.Min(x, corner.X);
				x2 = Math.Max(x2, corner.X);
				y = Math.Min(y, corner.Y);
				y2 = Math.Max(y2, corner.Y);
			}
			bounds = new RectangleF(x, y, x2 - x, y2 - y);
		}
		// The vertical adjustment runs only for bodies that are not split and use absolute
		// positioning.
		this.rgn.bww = bounds;
		GeometryHelper.irv(bounds);
		if (!this.rhf().IsSplitted && this.rhf().UseAbsolutePosition)
		{
			this.AdjustVerticalPosition();
		}
	}

	/// <summary>
	/// Moves X and Y so a box of the format's width and height fits the page size. Horizontally, a
	/// negative X takes priority over overflow. Vertically, overflow past the bottom takes priority
	/// over a negative Y. Example: page width 600, X 550 and width 100 give X 500. An empty
	/// rectangle means no move was needed; otherwise the original width and height are kept.
	/// </summary>
	private RectangleF ClampRectToPage(TextBoxFormat format, RectangleF shapeBounds)
	{
		float num = shapeBounds.X;
		float num2 = shapeBounds.Y;
		float width = owl().ehu().lhl().PageSize.Width;
		float num4 = owl().ehu().lhl().PageSize.Height;
		if (num < 0f)
		{
			num = 0f;
		}
		else if (num + format.Width > width)
		{
			num = width - format.Width;
		}
		if (num2 + format.Height > num4)
		{
			num2 = num4 - format.Height;
		}
		else if (num2 < 0f)
		{
			num2 = 0f;
		}
		if (num == shapeBounds.X && num2 == shapeBounds.Y)
		{
			return default(RectangleF);
		}
		return new RectangleF(num, num2, shapeBounds.Width, shapeBounds.Height);
	}

	private void AdjustVerticalPosition()
	{
		// num2 becomes the gap below the bounds: to the cell content bottom when the body is
		// shorter and not page-relative, otherwise to a page height rebuilt from content height
		// plus top and bottom margins, such as 700 + 72 + 72 = 844.
		float num = 0f;
		float num2 = 0f;
		MarginsF marginsF = this.GetOwnerSectionMargins();
		float pageHeight = 0f;
		if (marginsF != null)
		{
			RectangleF rectangle = (this.currentTableCell as PageLayoutItem).GetContentArea();
			pageHeight = rectangle.Height + marginsF.Top + marginsF.Bottom;
		}
		RectangleF bounds = GeometryHelper.itg();
		if (bounds.Height < (this.currentTableCell as PageLayoutItem).GetContentArea().Height && this.rhf().TablePosition.VertRelationTo != VerticalRelation.Page)
		{
			RectangleF contentArea = (this.currentTableCell as PageLayoutItem).GetContentArea();
			num2 = contentArea.Bottom - GeometryHelper.itg().Bottom;
		}
		else if (GeometryHelper.itg().Height < pageHeight)
		{
			num2 = pageHeight - GeometryHelper.itg().Bottom;
		}
		bool usePosition = false;
		// A non-text-box body uses the gap only when it is not in a cell whose row belongs to a
		// Table, or when that Table is an SDT table.
		if (num2 != 0f && !this.rgn.IsTextBox)
		{
			TableCell ownerCell = this.rgn.OwnerTextBody as TableCell;
			usePosition = ownerCell == null || !(ownerCell.Owner.Owner is Table) || (ownerCell.Owner.Owner as Table).IsSDTTable;
		}
		if (!usePosition)
		{
			// Text boxes continue only when positioned relative to something other than the page
			// and with a VertPositionAbs other than None.
			if (!this.rgn.IsTextBox || this.rhf().TablePosition.VertRelationTo == VerticalRelation.Page || this.rhf().TablePosition.VertPositionAbs == VerticalPosition.None)
			{
				return;
			}
		}
		VerticalPosition position = this.rhf().TablePosition.VertPositionAbs;
		// Bottom and Outside shift by the whole gap, and Center by half. num stays 0, so nothing
		// moves horizontally, and other positions change nothing.
		if (position == VerticalPosition.Bottom || position == VerticalPosition.Outside)
		{
			GeometryHelper.irv(num, num2, false);
		}
		else if (position == VerticalPosition.Center)
		{
			GeometryHelper.irv(num, num2 / 2f, false);
		}
	}

	private MarginsF GetOwnerSectionMargins()
	{
		Section section = null;
		MarginsF marginsF = this.FindSectionMargins(ref section);
		return marginsF;
	}

	/// <summary>
	/// Walks the Owner chain, starting at ClonedOwner when Owner is null, up to the first Section.
	/// It returns that section's margins and sets cur, or returns null and leaves cur untouched
	/// when no Section is reached.
	/// </summary>
	private MarginsF FindSectionMargins(ref Section cur)
	{
		Section section = null;
		MarginsF marginsF = null;
		IDocumentObject documentObject = this.rgn.Owner;
		if (documentObject == null)
		{
			documentObject = this.rgn.ClonedOwner;
		}
		if (documentObject != null)
		{
			while (documentObject.DocumentObjectType != DocumentObjectType.Section && documentObject.Owner != null)
			{
				documentObject = documentObject.Owner;
			}
			if (documentObject.DocumentObjectType == DocumentObjectType.Section)
			{
				section = (documentObject as Section);
				if (section != null)
				{
					marginsF = section.PageSetup.Margins;
					cur = (documentObject as Section);
				}
			}
		}
		return marginsF;
	}

	private void PlaceFloatingShapes(SizeF pageSize, ref RectangleF cur)
	{
		RectangleF pageRec = RectangleF.Empty;
		if (this.rgn.IsTextBox)
		{
			// Overlapping, behind-text and in-front text boxes, and those with ShapeInfo, skip
			// wrapping, as do header/footer, frame and empty-list cases below.
			if (this.rgn.TextBoxFormat.AllowOverlap || this.rgn.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind || this.rgn.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || (this.rgn.TextBox as TextBox).ShapeInfo != null)
			{
				return;
			}
		}
		if (ColumnBalancer.oxd.Count <= 0)
		{
			return;
		}
		if ((this.currentTableCell as PageLayoutItem).GetIsHeaderFooter())
		{
			return;
		}
		if (this.rgn.IsFrame)
		{
			return;
		}
		pageRec = (this.currentTableCell as PageLayoutItem).GetContentArea();
		// Wrapping tables iterate the lhh() items after calling hiu on them, skipping items whose
		// hin() is true when the table allows overlap.
		if (!this.rgn.IsTextBox && this.rgn.TableFormat.WrapTextAround)
		{
			if (owl().ehu().lhh().Count <= 0)
			{
				return;
			}
			owl().ehu().lhh().hiu();
			foreach (FloatingItem item in owl().ehu().lhh())
			{
				if (item.hin() && this.rgn.TableFormat.AllowOverlap)
				{
					continue;
				}
				this.ApplyTextWrapping(pageSize, ref cur, pageRec, item.hif(), item.hih().hhr());
			}
			return;
		}
		// Rectangles and styles are paired by index, so oxe must be at least as long as oxd.
		for (int index = 0; index < ColumnBalancer.oxd.Count; index++)
		{
			this.ApplyTextWrapping(pageSize, ref cur, pageRec, ColumnBalancer.oxd[index], ColumnBalancer.oxe[index]);
		}
	}
}
