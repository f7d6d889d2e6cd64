/*
 * Recomputes the vertical extent of a layout box from its children, for footer, header and frame
 * cases. Each public method walks Children() once and widens a top and bottom range using children
 * whose container passes the same pair of checks. It then writes the result back into the shared
 * bounds field. The footer and header variants also clamp the bottom against PageSetup distances,
 * and the frame variant also counts certain framed paragraphs. A private helper classifies
 * pictures and text-box tables by their wrapping style.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

using SpireParagraph = WelriTec.Documents.Paragraph;

 internal partial class LayoutBox3 : IDisposable
 {
 #region Methods
 /// <devdoc>
 /// Sets the top and height of this box from its children, keeping the bottom
 /// above the footer distance of the page.
 /// </devdoc>
 public void AdjustForFooter (PageSetup pageSetup)
 {
	 // The range starts at the box's own edges, so children can only extend it upward or downward,
	 // never shrink it.
	 float top = this.bounds.Y;
	 float bottom = this.bounds.Bottom;
	 ChildCollection collected = new ChildCollection();
	 int index = 0;
	 int count = this.Children().Count;
	 while (index < count)
	 {
		 LayoutBox3 child = this.Children()[index];
		 if (child.Container().__n6b86b273ff34fce19d6b804e().__n3fdba35f04dc8c462986c992() && !child.Container().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c())
		 {
			 RectangleF childBounds = child.Bounds();
			 top = Math.Min(childBounds.Y, top);
			 childBounds = child.Bounds();
			 bottom = Math.Max(childBounds.Bottom, bottom);
			 collected.cxj(child);
		 }
		 index = index + 1;
	 }
	 SizeF pageSize = pageSetup.PageSize;
	 // The bottom may not pass the footer line: with a page height of 800 and a footer distance of
	 // 50, a child bottom of 780 is clamped to 750.
	 if (bottom > pageSize.Height - pageSetup.FooterDistance)
	 {
		 bottom = pageSize.Height - pageSetup.FooterDistance;
	 }
	 this.bounds.Y = top;
	 // Assigning Y also moves bounds.Bottom, since a RectangleF's Bottom is Y plus Height, so this
	 // comparison sees the shifted box.
	 if (this.bounds.Bottom != bottom)
	 {
		 this.bounds.Height = bottom - top;
	 }
 }	//AdjustForFooter

 /// <devdoc>
 /// Sets the height of this box from its children, including framed paragraphs
 /// with a vertical frame position of 2.
 /// </devdoc>
 public void CalculateFrameBounds ()
 {
	 float top = this.bounds.Y;
	 // Bottom starts at zero rather than at the box's bottom, so the height is rewritten only when
	 // at least one child was measured, as anyMeasured guards below.
	 float bottom = 0f;
	 bool anyMeasured = false;
	 int index = 0;
	 int count = this.Children().Count;
	 while (index < count)
	 {
		 LayoutBox3 child = this.Children()[index];
		 SpireParagraph paragraph;
		 if (child.Container() is SpireParagraph)
		 {
			 paragraph = child.Container() as SpireParagraph;
		 }
		 else if (child.Container() is LayoutContainer)
		 {
			 paragraph = (child.Container() as LayoutContainer).oyz() as SpireParagraph;
		 }
		 else
		 {
			 paragraph = null;
		 } //if
		 bool measure;
		 if (child.Container().__n6b86b273ff34fce19d6b804e().__n3fdba35f04dc8c462986c992() && !child.Container().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c())
		 {
			 measure = true;
		 }
		 else
		 {
			 // Otherwise a child counts only if it is a paragraph, directly or through its
			 // LayoutContainer, whose format is a frame with vertical position 2.
			 measure = child.Container().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c()
				 && paragraph != null
				 && paragraph.Format.IsFrame
				 && paragraph.Format.FrameVerticalPos == 2;
		 } //if
		 if (measure)
		 {
			 anyMeasured = true;
			 RectangleF childBounds = child.Bounds();
			 // Only children starting at or below the box's top take part in top, so top never
			 // drops below bounds.Y and the height becomes bottom minus the box's own Y.
			 if (childBounds.Y >= this.bounds.Y)
			 {
				 childBounds = child.Bounds();
				 top = Math.Min(childBounds.Y, top);
			 }
			 childBounds = child.Bounds();
			 bottom = Math.Max(childBounds.Bottom, bottom);
		 } //if
		 index = index + 1;
	 }
	 if (anyMeasured && this.bounds.Bottom != bottom)
	 {
		 this.bounds.Height = bottom - top;
	 }
 }	//CalculateFrameBounds

 /// <devdoc>
 /// Sets the top and height of this box from its children, keeping the bottom
 /// at least at the header distance of the page.
 /// </devdoc>
 public void AdjustForHeader (PageSetup pageSetup)
 {
	 float top = this.bounds.Y;
	 float bottom = this.bounds.Bottom;
	 ChildCollection collected = new ChildCollection();
	 int index = 0;
	 int count = this.Children().Count;
	 while (index < count)
	 {
		 LayoutBox3 child = this.Children()[index];
		 if (child.Container().__n6b86b273ff34fce19d6b804e().__n3fdba35f04dc8c462986c992() && !child.Container().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c())
		 {
			 RectangleF childBounds = child.Bounds();
			 top = Math.Min(childBounds.Y, top);
			 childBounds = child.Bounds();
			 bottom = Math.Max(childBounds.Bottom, bottom);
		 }
		 else if (child.Container().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c())
		 {
			 collected.cxj(child);
		 }
		 index = index + 1;
	 }
	 // The bottom is raised to at least the header distance: with HeaderDistance 36 and a computed
	 // bottom of 20, bottom becomes 36.
	 if (bottom <= pageSetup.HeaderDistance)
	 {
		 bottom = pageSetup.HeaderDistance;
	 }
	 this.bounds.Y = top;
	 if (this.bounds.Bottom != bottom)
	 {
		 // The height is floored at zero in case top lies below the raised bottom.
		 this.bounds.Height = bottom - top > 0f ? bottom - top : 0f;
	 }
 }	//AdjustForHeader

 private bool IsFloatingObject (LayoutBox3 box)
 {
	 // Returns false for pictures and text-box tables wrapped in front of or behind text; any
	 // other container, including one that is neither type, yields true.
	 if (box.Container() as WelriTec.Fields.DocPicture is WelriTec.Fields.DocPicture && ((box.Container() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (box.Container() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind))
	 {
		 return false;
	 } //if
	 if (box.Container() is WelriTec.Table && (box.Container() as WelriTec.Table).IsTextBox && ((box.Container() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (box.Container() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind))
	 {
		 return false;
	 } //if
	 return true;
 }	//IsFloatingObject
 #endregion
 }	//LayoutBox3
