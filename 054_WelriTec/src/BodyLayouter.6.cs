/*
 * Lays out one widget inside a frame and reports its extent to the shared PageMetrics tracker and
 * the section's clip area. LayoutFrameContent first skips floating pictures and text boxes,
 * absolutely positioned items and empty hyperlinks. For the rest it grows the widget bounds by the
 * item's padding, then records the right edge in horizontal flow or the bottom edge in vertical
 * flow. AdjustFrameBounds pads the widget and moves the top of SectionLayouter.ClipBounds down to
 * the widget's bottom. LayoutParagraphFrame and LayoutTableFrame decide whether the next sibling
 * stays in the same frame; if it does not, they apply the stored frame height and return Layouted.
 */
using System;

using System.Drawing;



internal partial class BodyLayouter : LayoutBase

{

	protected virtual void LayoutFrameContent()

	{

		object item = this.CurrentWidget.GetItem();



		// Only inline pictures are measured here; any other wrapping style returns with no bounds
		// or metrics change.
		if (item is WelriTec.Fields.DocPicture && (item as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)

			return;



		if (item is WelriTec.Fields.Field)

		{

			WelriTec.Fields.Field field = item as WelriTec.Fields.Field;



			// A hyperlink field with no text is marked skipped on its document object so it takes
			// no space.
			if (field.Type == WelriTec.FieldType.FieldHyperlink && field.Text.Length == 0)

			{

				this.CurrentWidget.GetItem().GetDocumentObject().SetSkipped(true);

				return;

			}

		}



		if (item is WelriTec.Documents.Paragraph && this.IsFrameParagraph(item as WelriTec.Documents.Paragraph))

			this.AdjustFrameBounds();



		if (item is WelriTec.Table)

		{

			WelriTec.Table table = item as WelriTec.Table;



			if (table.IsTextBox)

			{

				WelriTec.Formatting.TextBoxFormat textBoxFormat = table.TextBoxFormat;



				if (textBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)

					return;

			}

			else

			{

				// Top-level tables only shrink the clip area; they never reach the padding and
				// metrics code below.
				if (this.IsTopLevelTable(table))

				{

					this.AdjustFrameBounds();

					return;

				}



				if (((FloatingObject)item).GetFormat().UseAbsolutePosition)

					return;

			}

		}



		if (item is ShapeObject2)

		{

			this.AdjustFrameBounds();

			return;

		}



		// Padding comes from the widget's own item, but the top margin comes from the
		// LayoutGeometry item.
		FrameMargins padding = ((BoxSpacing)this.CurrentWidget.GetItem().GetDocumentObject()).GetPadding();

		RectangleF bounds = this.CurrentWidget.GetBounds();

		FrameMargins margins = ((BoxSpacing)LayoutGeometry.GetItem().GetDocumentObject()).GetMargins();



		// Worked example: bounds (10,20,100,30) with padding left 2, right 3, top 4, bottom 5
		// become (8,16,105,39). If the parent paragraph has a border and the margin top is 6, Y
		// becomes 10 instead of 16.
		bounds.X -= (float)padding.GetLeft();



		object parent = this.GetParentWidget().GetItem();

		bool parentHasBorder = false;



		if (parent is WelriTec.Documents.Paragraph)

			parentHasBorder = !(parent as WelriTec.Documents.Paragraph).Format.Borders.NoBorder;



		// A ParagraphHolder parent counts as bordered when its owning paragraph has borders; this
		// check runs only when the direct-paragraph check found none.
		if (!parentHasBorder && parent is ParagraphHolder && (parent as ParagraphHolder).GetOwner() is WelriTec.Documents.Paragraph)

			parentHasBorder = !((parent as ParagraphHolder).GetOwner() as WelriTec.Documents.Paragraph).Format.Borders.NoBorder;



		if (parentHasBorder)

			bounds.Y -= (float)(padding.GetTop() + margins.GetTop());

		else

			bounds.Y -= (float)padding.GetTop();



		bounds.Width += (float)(padding.GetLeft() + padding.GetRight());

		bounds.Height += (float)(padding.GetTop() + padding.GetBottom());



		Spire.Layouting.ChildrenLayoutDirection direction = this.GetLayoutInfo().GetChildrenDirection();



		if (direction == Spire.Layouting.ChildrenLayoutDirection.Horizontal)

		{

			RectangleF region = PageMetrics.GetRegion();



			// A positive page region width takes the plain right-edge update, and the page-field
			// check is skipped.
			if (region.Width > 0f)

			{

				PageMetrics.UpdateRight((double)bounds.Right);

				this.CurrentWidget.SetBounds(bounds);

				return;

			}



			DocumentItem inner = null;



			// The run to test is the widget's own item for a text range, or the first child for a
			// container; any other item leaves it null, so the page-field test below fails.
			if (item is WelriTec.Fields.TextRange)

				inner = this.CurrentWidget.GetItem();

			else if (item is ContainerItem)

				inner = (item as ContainerItem).GetFirstItem();



			object s = inner;

			bool isPageField = false;



			// A run counts as page-number content if it is followed by a PAGE or NUMPAGES field,
			// or if it is such a field itself. Those runs update a separate right edge in
			// PageMetrics.
			if (s is WelriTec.Fields.TextRange && (s as WelriTec.Fields.TextRange).NextSibling is WelriTec.Fields.Field)

			{

				WelriTec.Fields.Field nextField = (s as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.Field;



				if (nextField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field

					&& (nextField.Type == WelriTec.FieldType.FieldPage || nextField.Type == WelriTec.FieldType.FieldNumPages))

					isPageField = true;

			}



			if (!isPageField && s is WelriTec.Fields.Field)

			{

				WelriTec.Fields.Field field = s as WelriTec.Fields.Field;



				if (field.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field

					&& (field.Type == WelriTec.FieldType.FieldPage || field.Type == WelriTec.FieldType.FieldNumPages))

					isPageField = true;

			}



			if (isPageField)

				PageMetrics.UpdatePageFieldRight((double)bounds.Right);

			else

				PageMetrics.UpdateRight((double)bounds.Right);



			this.CurrentWidget.SetBounds(bounds);

			return;

		}



		if (direction != Spire.Layouting.ChildrenLayoutDirection.Vertical)

			return;



		if (item is WelriTec.Documents.Paragraph)

		{

			WelriTec.Documents.Paragraph paragraph = item as WelriTec.Documents.Paragraph;



			// A framed paragraph outside a table cell returns before UpdateBottom; the first test
			// also lets a cell paragraph pass, subject to the FrameVerticalPos and text tests.
			if (paragraph.Format != null && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2

				&& paragraph.Text.Length > 0 && !paragraph.IsInCell)

				return;



			if (paragraph.IsInCell && paragraph.IsEmptyContent())

				return;



			if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame)

				return;



			RectangleF currentBounds = this.CurrentWidget.GetBounds();



			// A zero-height paragraph with no text or column break, or with balanced hidden text
			// or an IF field that ends in it, still gets one line of height so it takes up
			// vertical space.
			if (currentBounds.Height == 0f && (!this.HasTextOrColumnBreak() || this.HasBalancedHiddenText() || this.HasIfFieldEndingInParagraph()))

			{

				// Measuring an empty string in the paragraph mark's font gives the font line
				// height. That height replaces the run height only when MeasureRunHeight reports
				// nothing measured and the line is taller.
				SizeF size = this.GetDrawContext().MeasureString("", this.GetDrawContext().GetFont(paragraph.BreakCharacterFormat), (StringFormat)null);

				float lineHeight = size.Height;

				bool measured = false;

				float runHeight = this.MeasureRunHeight(this.CurrentWidget, ref measured);

				float extraHeight = runHeight;



				if (!measured && lineHeight > runHeight)

					extraHeight = lineHeight;



				bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + extraHeight));

				this.CurrentWidget.SetBounds(bounds);

			}

		}



		// Non-paragraph items and paragraphs with height reach this point with padded bounds that
		// are reported to PageMetrics but are not written back to the widget.
		PageMetrics.UpdateBottom((double)bounds.Bottom);

	}



	private void AdjustFrameBounds()

	{

		FrameMargins padding = ((BoxSpacing)this.CurrentWidget.GetItem().GetDocumentObject()).GetPadding();

		RectangleF bounds = this.CurrentWidget.GetBounds();



		bounds.X -= (float)padding.GetLeft();

		bounds.Y -= (float)padding.GetTop();

		bounds.Width += (float)(padding.GetLeft() + padding.GetRight());

		bounds.Height += (float)(padding.GetTop() + padding.GetBottom());



		// The padded bottom is clamped into the clip range and becomes the new clip top, so the
		// rest of the frame lays out below this widget. Example: clip Y 100, height 500, padded
		// bottom 250 gives clip Y 250, height 350.
		float top = bounds.Bottom;



		if (top < (this.LayoutContext as SectionLayouter).ClipBounds.Top)

			top = (this.LayoutContext as SectionLayouter).ClipBounds.Top;

		else if (top > (this.LayoutContext as SectionLayouter).ClipBounds.Bottom)

			top = (this.LayoutContext as SectionLayouter).ClipBounds.Bottom;



		RectangleF area = (this.LayoutContext as SectionLayouter).ClipBounds;



		area.Height = area.Bottom - top;

		area.Y = top;



		(this.LayoutContext as SectionLayouter).ClipBounds = area;

	}



	private Spire.Layouting.FrameLayoutState LayoutParagraphFrame(WelriTec.Documents.Paragraph paragraph)

	{

		Spire.Layouting.FrameLayoutState state = Spire.Layouting.FrameLayoutState.Layouting;

		RectangleF bounds = this.CurrentWidget.GetBounds();

		RectangleF area = (this.LayoutContext as SectionLayouter).ClipBounds;



		// An empty clip area is first set to this widget's bounds, so the frame's clip starts at
		// its first widget.
		if (area.IsEmpty)

			(this.LayoutContext as SectionLayouter).ClipBounds = bounds;



		bool continuesFrame;



		if (paragraph.NextSibling == null)

		{

			continuesFrame = false;

		}

		else if (paragraph.NextSibling is WelriTec.Documents.Paragraph)

		{

			WelriTec.Documents.Paragraph next = paragraph.NextSibling as WelriTec.Documents.Paragraph;



			// The next paragraph belongs to the same frame only if it is framed and has the same
			// FrameX and FrameY.
			continuesFrame = next.Format.IsFrame

				&& paragraph.Format.FrameX == next.Format.FrameX

				&& paragraph.Format.FrameY == next.Format.FrameY;

		}

		else if (paragraph.NextSibling is WelriTec.Table)

		{

			WelriTec.Table next = paragraph.NextSibling as WelriTec.Table;



			continuesFrame = next.IsFrame

				&& paragraph.Format.FrameX == next.FrameX

				&& paragraph.Format.FrameY == next.FrameY;

		}

		else

		{

			// A next sibling that is neither a paragraph nor a table counts as continuing the
			// frame.
			continuesFrame = true;

		}



		if (!continuesFrame)

		{

			if (paragraph.Format.FrameHeight != 0)

			{

				ushort frameHeight = (ushort)paragraph.Format.FrameHeight;

				// With the 32768 bit clear, the height is set so the used height equals
				// FrameHeightEx, which can shrink it. With the bit set, it only grows up to
				// FrameHeightEx. Example: origin Y 0, bottom 40, FrameHeightEx 60 adds 20 in both
				// cases.
				bool isMinimumHeight = (frameHeight & 32768) != 0;

				// Used height is measured from the section layouter's Origin, not from the widget
				// top.
				float usedHeight = bounds.Bottom - (this.LayoutContext as SectionLayouter).Origin.Y;



				if (!isMinimumHeight || usedHeight < paragraph.Format.FrameHeightEx)

					bounds.Height += paragraph.Format.FrameHeightEx - usedHeight;



				this.CurrentWidget.SetBounds(bounds);

			}



			state = Spire.Layouting.FrameLayoutState.Layouted;

		}



		this.ResetLayout(paragraph.Format.FrameX);



		bool isOuterFrame = true;



		if (paragraph.IsInCell && (paragraph.OwnerTextBody as WelriTec.TableCell).OwnerRow.OwnerTable.IsFrame)

			isOuterFrame = false;



		if (paragraph != null && paragraph.Format.IsFrame && isOuterFrame && bounds.Bottom < (this.LayoutContext as SectionLayouter).ClipBounds.Y)

			bounds.Height = bounds.Height + ((this.LayoutContext as SectionLayouter).ClipBounds.Y - bounds.Bottom);



		return state;

	}



	private Spire.Layouting.FrameLayoutState LayoutTableFrame(WelriTec.Table table)

	{

		Spire.Layouting.FrameLayoutState state = Spire.Layouting.FrameLayoutState.Layouting;

		RectangleF bounds = this.CurrentWidget.GetBounds();

		RectangleF area = (this.LayoutContext as SectionLayouter).ClipBounds;



		if (area.IsEmpty)

			(this.LayoutContext as SectionLayouter).ClipBounds = bounds;



		bool continuesFrame;



		if (table.NextSibling == null)

		{

			continuesFrame = false;

		}

		else if (table.NextSibling is WelriTec.Documents.Paragraph)

		{

			WelriTec.Documents.Paragraph next = table.NextSibling as WelriTec.Documents.Paragraph;



			continuesFrame = next.Format.IsFrame

				&& table.FrameFormat.FrameX == next.Format.FrameX

				&& table.FrameFormat.FrameY == next.Format.FrameY;

		}

		else if (table.NextSibling is WelriTec.Table)

		{

			WelriTec.Table next = table.NextSibling as WelriTec.Table;



			continuesFrame = next.IsFrame

				&& table.FrameFormat.FrameX == next.FrameX

				&& table.FrameFormat.FrameY == next.FrameY;

		}

		else

		{

			continuesFrame = true;

		}



		if (!continuesFrame)

		{

			if (table.FrameFormat.FrameHeight != 0)

			{

				ushort frameHeight = (ushort)table.FrameFormat.FrameHeight;

				bool isMinimumHeight = (frameHeight & 32768) != 0;



				// For tables, a set 32768 bit grows the height up to FrameHeightEx. A clear bit
				// stretches the widget down to the clip area's bottom.
				if (isMinimumHeight)

				{

					float usedHeight = bounds.Bottom - (this.LayoutContext as SectionLayouter).Origin.Y;



					if (usedHeight < table.FrameFormat.FrameHeightEx)

						bounds.Height += table.FrameFormat.FrameHeightEx - usedHeight;

				}

				else

				{

					bounds.Height = bounds.Height + (this.LayoutContext as SectionLayouter).ClipBounds.Bottom - bounds.Bottom;

				}



				this.CurrentWidget.SetBounds(bounds);

			}



			state = Spire.Layouting.FrameLayoutState.Layouted;

		}



		// The frame position and wrapping come from the first paragraph of the first cell in the
		// first row, so the table must have one.
		this.ResetLayout(table.Rows[0].Cells[0].Paragraphs[0].Format.FrameX);

		this.PlaceFrame(table.Rows[0].Cells[0].Paragraphs[0].Format.FrameY);

		this.ApplyTextWrapping(table.Rows[0].Cells[0].Paragraphs[0], this.CurrentWidget.GetBounds());



		return state;

	}

}
