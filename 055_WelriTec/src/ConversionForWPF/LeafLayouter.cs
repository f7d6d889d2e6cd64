/*
 * Positions and sizes leaf widgets such as pictures and text ranges inside the layout area, with
 * special handling when they sit in table cells. Picture coordinates are worked out from the
 * cell's item area and margins according to the picture's origin and alignment. Out-of-range
 * positions are clamped, and a text range that starts left of the cell's items has its width
 * trimmed. Widgets are split to fit the area, and the results go into the inherited State,
 * RemainderWidget and TooHighToFit members.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using Spire.Layouting;

namespace ConversionForWPF
{
	internal class LeafLayouter : LayouterBase
	{
		/// <summary>
		/// Gives the picture's top inside its cell, never above the cell items' top. For example,
		/// with cellTop 100 and VerticalPosition -20 the raw 80 is raised to 100.
		/// </summary>
		private double GetPictureVerticalPositionInCell(DocPicture picture)
		{
			double position = 0.0;
			double cellTop = (((DocumentBase)(picture.OwnerParagraph.OwnerTextBody as TableCell)).LayoutInfo as ICellLayoutInfo)
				.GetCellItemsTopPosition();
			switch (picture.VerticalOrigin)
			{
				case VerticalOrigin.Margin:
				case VerticalOrigin.Page:
					position = cellTop + picture.VerticalPosition;
					break;
				case VerticalOrigin.Paragraph:
					{
						Paragraph paragraph = picture.OwnerParagraph;
						if (paragraph == null)
						{
							DocumentObject owner = picture.Owner;
							// Walks up the owner chain to the nearest enclosing Paragraph when the
							// picture has no direct owner paragraph.
							while (owner != null && !(owner is Paragraph))
							{
								owner = owner.Owner;
							}
							paragraph = owner as Paragraph;
						}
						// Without any paragraph, the offset is measured from the top of the client
						// area instead of from the paragraph's laid-out Y.
						position = (paragraph == null)
							? this.LayoutArea.GetClientArea().Y + picture.VerticalPosition
							: (((IWidget) paragraph).GetLayoutInfo() as ParagraphLayoutInfo).GetYPosition() + picture.VerticalPosition;
						break;
					}
				default:
					position = this.LayoutArea.GetClientArea().Y + picture.VerticalPosition;
					break;
			}
			return (position < cellTop) ? cellTop : position;
		}

		/// <summary>
		/// cellLeft is the outer left edge including the left margin, and cellWidth spans both
		/// margins. Page origin aligns across that full width, while Margin and Column origins
		/// align within the inner edge, inside the margins.
		/// </summary>
		private double GetPictureHorizontalPositionInCell(DocPicture picture)
		{
			double position = 0.0;
			WidgetLayoutInfo cellInfo = ((DocumentBase)(picture.OwnerParagraph.OwnerTextBody as TableCell)).LayoutInfo;
			double cellWidth = this.GetDrawContext().GetCellWidth(picture) +
			                   cellInfo.GetMargins().GetLeft() +
			                   cellInfo.GetMargins().GetRight();
			double cellLeft = (((DocumentBase)(picture.OwnerParagraph.OwnerTextBody as TableCell)).LayoutInfo as ICellLayoutInfo)
				.GetCellItemsLeftPosition() - cellInfo.GetMargins().GetLeft();
			switch (picture.HorizontalOrigin)
			{
				case HorizontalOrigin.Page:
					// The four alignments below overwrite this value; it remains only for any
					// other alignment value.
					position = picture.HorizontalPosition;
					switch (picture.HorizontalAlignment)
					{
						case ShapeHorizontalAlignment.None:
							position = cellLeft + picture.HorizontalPosition;
							break;
						case ShapeHorizontalAlignment.Left:
							position = cellLeft;
							break;
						case ShapeHorizontalAlignment.Center:
							position = cellLeft + (cellWidth - picture.Width) / 2.0;
							break;
						case ShapeHorizontalAlignment.Right:
							position = cellLeft + (cellWidth - picture.Width);
							break;
					}

					break;
				case HorizontalOrigin.Margin:
				case HorizontalOrigin.Column:
					switch (picture.HorizontalAlignment)
					{
						case ShapeHorizontalAlignment.None:
							position = cellLeft + cellInfo.GetMargins().GetLeft() + picture.HorizontalPosition;
							break;
						case ShapeHorizontalAlignment.Left:
							position = cellLeft + cellInfo.GetMargins().GetLeft();
							break;
						case ShapeHorizontalAlignment.Center:
							// Example: cellLeft 50, margins 5 and 5, cellWidth 110, picture width
							// 40 gives 50 + 5 + (110 - 5 - 5 - 40) / 2 = 85.
							position = cellLeft + cellInfo.GetMargins().GetLeft() +
							           (cellWidth - cellInfo.GetMargins().GetLeft() -
							            cellInfo.GetMargins().GetRight() - picture.Width) / 2.0;
							break;
						case ShapeHorizontalAlignment.Right:
							position = cellLeft + cellInfo.GetMargins().GetLeft() +
							           (cellWidth - cellInfo.GetMargins().GetLeft() -
							            cellInfo.GetMargins().GetRight() - picture.Width);
							break;
					}

					break;
				default:
					position = cellLeft + cellInfo.GetMargins().GetLeft() + picture.HorizontalPosition;
					break;
			}

			// Column-origin pictures that wrap with text may not start left of the cell's outer
			// edge. Pictures placed Behind or InFrontOfText are exempt from this limit.
			if (picture.HorizontalOrigin == HorizontalOrigin.Column &&
			    picture.TextWrappingStyle != TextWrappingStyle.Behind &&
			    picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText &&
			    position < cellLeft)
			{
				position = cellLeft;
			}

			return position;
		}

		/// <summary>
		/// Applies only when the result widget is a text range in a cell and its bounds start left
		/// of the cell items. Its width then becomes the gap to the items' left edge, less the left
		/// margin plus padding, with doubled cell spacing added back.
		/// </summary>
		private void AdjustTextRangeWidthInCell()
		{
			if (!(this.ResultWidget.GetWidget() is TextRange) ||
			    (this.ResultWidget.GetWidget() as TextRange).OwnerParagraph == null ||
			    !(this.ResultWidget.GetWidget() as TextRange).OwnerParagraph.IsInCell)
			{
				return;
			}

			TableCell cell = (this.GetCurrentWidget() as TextRange).OwnerParagraph.Owner as TableCell;
			ILayoutInfo cellInfo = ((IWidget) cell).GetLayoutInfo();
			RectangleF bounds = this.ResultWidget.GetBounds();
			if (!(bounds.X < (cellInfo as ICellLayoutInfo).GetCellItemsLeftPosition()))
			{
				return;
			}

			float spacing = 0f;
			if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
			{
				spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
			}

			// Example: margin 5, padding 3, no spacing gives offset 8. With itemsLeft 60 and X 40
			// the width becomes 60 - 40 - 8 = 12.
			float offset = (float) (((WidgetLayoutInfo) cellInfo).GetMargins().GetLeft() +
			                        ((WidgetLayoutInfo) cellInfo).GetPaddings().GetLeft() - spacing);
			float cellItemsLeftPosition = (cellInfo as ICellLayoutInfo).GetCellItemsLeftPosition();
			this.ResultWidget.SetWidth(cellItemsLeftPosition - this.ResultWidget.GetBounds().X - offset);
		}

		/// <summary>
		/// Split string widgets are resolved to their real paragraph item, and items inside inline
		/// content controls take the paragraph three owners up.
		/// </summary>
		private double GetCorrectedPosition(double position, IWidget widget)
		{
			ParagraphBase paragraphBase = widget as ParagraphBase;
			if (widget is SplitStringWidget)
			{
				paragraphBase = (widget as SplitStringWidget).GetRealWidget() as ParagraphBase;
			}

			Paragraph ownerParagraph = paragraphBase.OwnerParagraph;
			if (paragraphBase.Owner is SDTInlineContent)
			{
				ownerParagraph = paragraphBase.Owner.Owner.Owner as Paragraph;
			}

			if (!(widget is DocPicture))
			{
				RectangleF clientArea = this.LayoutArea.GetClientArea();
				// A position past the client width is clamped to that width, except under right or
				// centered tabs. A right tab at the line end is clamped anyway. For example, width
				// 400 and position 450 with a left tab returns 400.
				if (position > clientArea.Width && clientArea.Width > 0f)
				{
					TabJustification justification = (this.ParentLayouter as ParagraphLayouter).GetCurrentTab().GetJustification();
					if (justification != TabJustification.Right && justification != TabJustification.Centered)
					{
						return clientArea.Width;
					}

					if (this.IsTabAtLineEnd() && justification == TabJustification.Right)
					{
						return clientArea.Width;
					}
				}

				return position;
			}

			// Only pictures laid out in a cell, while the owner context is in a cell, get the
			// extra clamping below.
			if (!(widget as DocPicture).LayoutInCell || !this.GetOwnerContext().IsInCell())
			{
				return position;
			}

			WidgetLayoutInfo cellInfo = ((DocumentBase)(ownerParagraph.Owner as TableCell)).LayoutInfo;
			// The test uses the active area, but the value returned is the client area extent plus
			// the cell margin. Width is used for horizontal contexts and height for vertical ones.
			if (position > this.LayoutArea.GetClientActiveArea().Width + cellInfo.GetMargins().GetRight() &&
			    !this.GetOwnerContext().IsVertical())
			{
				return this.LayoutArea.GetClientArea().Width + cellInfo.GetMargins().GetRight();
			}

			if (position > this.LayoutArea.GetClientActiveArea().Height + cellInfo.GetMargins().GetTop() &&
			    this.GetOwnerContext().IsVertical())
			{
				return this.LayoutArea.GetClientArea().Height + cellInfo.GetMargins().GetTop();
			}

			return position;
		}

		/// <summary>
		/// Element 0 of the split result is the part to commit here and element 1 is the remainder.
		/// State is set to NotFitted first so that a null split result leaves it that way.
		/// </summary>
		private void SplitWidget(ISplitWidget widget, float offset)
		{
			SizeF size = default(SizeF);
			ISplitWidget[] breakedParagraphItems = null;
			if (!(this.GetOwnerContext() is UnbreakableContext))
			{
				breakedParagraphItems = widget.Split(this.GetDrawContext(), this.LayoutArea.GetClientArea().Size,
					(this.ParentLayouter as ParagraphLayouter).GetAvailableBounds().Width, offset);
			}
			else
			{
				// In an unbreakable context nothing is split. The whole widget is committed and
				// nothing is left as the remainder.
				breakedParagraphItems = new ISplitWidget[]
				{
					widget,
					null
				};
			}

			this.State = LayoutState.NotFitted;
			if (breakedParagraphItems == null)
			{
				return;
			}

			string text;
			if (breakedParagraphItems[0] is SplitStringWidget)
			{
				text = (breakedParagraphItems[0] as SplitStringWidget).GetSplitText();
			}
			else if (breakedParagraphItems[0] is TextRange)
			{
				text = (breakedParagraphItems[0] as TextRange).TextToSplit;
			}
			else
			{
				text = null;
			}

			// An empty first part is measured only for its line height; the width is zeroed so it
			// takes no horizontal space.
			if (string.IsNullOrEmpty(text))
			{
				TextRange textRange;
				if (widget is TextRange)
				{
					textRange = widget as TextRange;
				}
				else if (widget is SplitStringWidget && (widget as SplitStringWidget).GetRealWidget() is TextRange)
				{
					textRange = (widget as SplitStringWidget).GetRealWidget() as TextRange;
				}
				else
				{
					textRange = null;
				}

				size = this.GetDrawContext().MeasureString(textRange, BookmarkStart.DecodeString("℀", 2));
				size.Width = 0f;
			}
			else
			{
				size = ((IMeasurableWidget) breakedParagraphItems[0]).Measure(this.GetDrawContext());
			}

			if (!this.LayoutArea.CanFit(size))
			{
				// Once the line has content, the piece is left for the next line, and TooHighToFit
				// records whether even an empty area would be too short.
				if (this.IsLineStarted())
				{
					this.State = LayoutState.NotFitted;
					this.TooHighToFit = size.Height > this.LayoutArea.GetClientArea().Height;
					return;
				}

				// At line start the piece is committed even when it overflows. An empty split
				// string is then given the full client width.
				if (breakedParagraphItems[0] is SplitStringWidget &&
				    string.IsNullOrEmpty((breakedParagraphItems[0] as SplitStringWidget).GetSplitText()))
				{
					size.Width = this.LayoutArea.GetClientArea().Width;
				}
			}

			this.CommitWidget(size, (IWidget) breakedParagraphItems[0]);
			// A forced split reports Splitted even when the remainder is null.
			if (this.GetOwnerContext().IsSplitForced() || breakedParagraphItems[1] != null)
			{
				this.RemainderWidget = breakedParagraphItems[1];
				this.State = LayoutState.Splitted;
				return;
			}

			this.State = LayoutState.Fitted;
		}
	}
}
