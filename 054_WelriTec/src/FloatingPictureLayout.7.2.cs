/*
 * Decides whether a floating picture, or the picture inside an OLE object, of a given size can be
 * placed in the current layout area described by PageGeometry.xne(). CanFitWithinBounds first
 * resolves the picture from Owner and calls FindLayoutAnchor to choose a rule set: general bounds,
 * a Section anchor, a Table anchor, or a frame paragraph. Some rejections also call
 * __nb17ef6d19c7a5b1ee83b907c(true) on the owner's layout item before returning false. Some
 * accepting paths and the final width test also read the paragraph's layout box.
 */
#pragma warning disable
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FloatingPictureLayout
{
  private bool CanFitWithinBounds(System.Drawing.SizeF size)
  {
    // OLE objects are measured through their OlePicture, and any other owner is cast directly;
    // with no picture the size is rejected.
    WelriTec.Fields.DocPicture picture;
    if (this.Owner is WelriTec.Fields.DocOleObject)
      picture = (this.Owner as WelriTec.Fields.DocOleObject).OlePicture;
    else
      picture = this.Owner as WelriTec.Fields.DocPicture;
    if (picture == null)
      return false;

    WelriTec.DocumentObject anchor = this.FindLayoutAnchor((WelriTec.DocumentObject) picture);

    // Inline pictures never take this path. Example: a Square picture with VerticalOrigin Page
    // takes it, while a Square picture with VerticalOrigin Paragraph anchored to a Section does
    // not.
    bool useGeneralBounds = picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
      && (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
        || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
        || picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph
        || anchor is WelriTec.Table);

    if (useGeneralBounds)
    {
      // A picture taller than the area is still accepted when the area's height equals the
      // ClientHeight of csn().nrt().sde().
      if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
      {
        if (size.Height <= this.PageGeometry.xne().Height)
          return true;
        return size.Height > this.PageGeometry.xne().Height
          && this.PageGeometry.xne().Height == this.csn().nrt().sde().ClientHeight;
      }
      // Each early return accepts the size. Only a Square picture at margin origin with
      // non-positive offsets, in an area whose Top is above zero and whose owner flag is false,
      // reaches the checks below.
      if (((LayoutItem) this.Owner).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c())
        return true;
      if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Square)
        return true;
      if (picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Margin)
        return true;
      if (!(picture.VerticalPosition <= 0f))
        return true;
      if (picture.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Margin)
        return true;
      if (!(picture.HorizontalPosition <= 0f))
        return true;
      if (!(this.PageGeometry.xne().Top > 0f))
        return true;
      // With no vertical alignment, overflow in either width or height sets the owner flag and
      // rejects.
      if (picture.VerticalAlignment == WelriTec.Documents.ShapeVerticalAlignment.None)
      {
        if (size.Width > this.PageGeometry.xne().Width || size.Height > this.PageGeometry.xne().Height)
        {
          ((LayoutItem) this.Owner).__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c(true);
          return false;
        }
      }
      // A rectangle of this size at the origin is passed to scl together with the picture. An
      // empty result accepts, otherwise the picture's bottom must lie strictly above the area's
      // bottom.
      System.Drawing.RectangleF renderingBounds = this.csn().nrt().scl(new System.Drawing.RectangleF(default(System.Drawing.PointF), size), (LayoutItem) picture).sgz();
      if (renderingBounds.IsEmpty)
        return true;
      float pictureBottom = this.csn().nrt().scl((LayoutItem) picture);
      return !(pictureBottom >= this.PageGeometry.xne().Bottom);
    }

    // A picture inside inline content-control content takes the paragraph three owners up; failing
    // that, the owner chain is walked to the nearest Paragraph.
    WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
    if (picture.Owner is WelriTec.Documents.SDTInlineContent)
      paragraph = picture.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
    if (paragraph == null)
    {
      WelriTec.DocumentObject parent = picture.Owner;
      while (parent != null && !(parent is WelriTec.Documents.Paragraph))
        parent = parent.Owner;
      paragraph = parent as WelriTec.Documents.Paragraph;
    }
    LayoutBox paragraphBox = ((LayoutItem) paragraph).__n6b86b273ff34fce19d6b804e() as LayoutBox;
    paragraphBox.__n535fa30d7e25dd8a49f15367().qeg();
    paragraphBox.__n785f3ec7eb32f30b90cd0fcf().qeg();

    if (anchor is WelriTec.Section)
    {
      WelriTec.Section section = anchor as WelriTec.Section;
      float clientHeight = section.PageSetup.ClientHeight;
      System.Drawing.SizeF pageSize = section.PageSetup.PageSize;
      float pageHeight = pageSize.Height;
      pageSize = section.PageSetup.PageSize;
      float pageWidth = pageSize.Width;
      float bodyHeight = (this.LayoutServices as LayoutContext).iit().Height;
      float bodyWidth = (this.LayoutServices as LayoutContext).iit().Width;
      // Example: iit width 450, qed 10, qei 10, ioo 5 and ipt 5 give a body width of 420.
      // Multi-column sections use nvg instead, and single-column sections use ClientWidth.
      if (paragraphBox.ipm())
        bodyWidth = (this.LayoutServices as LayoutContext).iit().Width - (float) (paragraphBox.__n535fa30d7e25dd8a49f15367().qed() + paragraphBox.__n535fa30d7e25dd8a49f15367().qei() + paragraphBox.ioo() + paragraphBox.ipt());
      else if (section.Columns.Count != 1)
        bodyWidth = this.csn().nvg(section);
      else
        bodyWidth = section.PageSetup.ClientWidth;
      // When scm() holds two or more entries, the body height comes from scq() instead of iit().
      if (this.csn().nrt().scm().Count >= 2)
        bodyHeight = this.csn().nrt().scq();

      if (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
        && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
      {
        // A vertical offset larger than the client height is ignored. Example: Y 100, offset 20
        // and height 300.04 give 420.04, rounded to 420.0, which is accepted if it is within the
        // area's bottom or the page height.
        float offset = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
        float pictureBottom = (float) System.Math.Round((double) (this.PageGeometry.xne().Y + offset + size.Height), 1);
        if (pictureBottom <= this.PageGeometry.xne().Bottom)
          return true;
        if (pictureBottom <= pageHeight)
          return true;
        // Past both bounds, only a picture taller than the whole page is accepted.
        return size.Height > pageHeight && pictureBottom > pageHeight;
      }

      bool checkWidth = false;
      // The width is checked only if the picture fits the area's height while the area is wider
      // than zero within a 0.005 tolerance, or it exceeds the client height with the owner flag
      // set, or it exceeds a full-body-height area.
      if (size.Height <= this.PageGeometry.xne().Height && FloatComparer.aayf(this.PageGeometry.xne().Width, 0f, 0.005f) > 0)
        checkWidth = true;
      else if (size.Height > clientHeight && ((LayoutItem) this.Owner).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c())
        checkWidth = true;
      else if (size.Height > this.PageGeometry.xne().Height && this.PageGeometry.xne().Height == bodyHeight && size.Height > bodyHeight)
        checkWidth = true;
      if (!checkWidth)
        return false;

      // Example: area X 50, width 300, picture width 400, body width 420, page width 600. The end
      // at 450 passes the body, so the first checks fail, but the check at 450 < 600 accepts.
      if (size.Width <= this.PageGeometry.xne().Width)
        return true;
      if (size.Width > this.PageGeometry.xne().Width && this.PageGeometry.xne().X + size.Width <= bodyWidth)
        return true;
      if (size.Width > pageWidth)
        return true;
      if (size.Width > bodyWidth && this.PageGeometry.xne().X + size.Width > pageWidth)
        return true;
      if (size.Width <= bodyWidth && this.PageGeometry.xne().X + size.Width < bodyWidth)
        return true;
      if (size.Width <= bodyWidth && this.PageGeometry.xne().X + size.Width < pageWidth)
        return true;
      return size.Width > bodyWidth && this.PageGeometry.xne().X + size.Width < pageWidth;
    }

    if (anchor is WelriTec.Table)
    {
      WelriTec.Table table = anchor as WelriTec.Table;
      // cellBottomSpace stays zero unless the picture's paragraph sits directly in a TableCell.
      float cellBottomSpace = 0f;
      WelriTec.TableCell tableCell = picture.Owner.Owner as WelriTec.TableCell;
      if (tableCell != null)
      {
        float indent = 0f;
        WelriTec.Documents.Paragraph ownerParagraph = picture.Owner as WelriTec.Documents.Paragraph;
        if (ownerParagraph != null)
          indent = ownerParagraph.Format.LeftIndent + ownerParagraph.Format.FirstLineIndent + ownerParagraph.Format.RightIndent;
        float cellWidth = tableCell.LayoutWidth;
        float padding = tableCell.CellFormat.SamePaddingsAsTable
          ? table.TableFormat.Paddings.PaddingWidth
          : tableCell.CellFormat.Paddings.PaddingWidth;
        // Example: cell width 200, padding 10 and indent 0 give a limit of 190. A 150-wide picture
        // in a 120-wide area is then flagged and rejected.
        if (size.Height <= this.PageGeometry.xne().Height
          && FloatComparer.aayf(size.Width, this.PageGeometry.xne().Width, 0.005f) > 0
          && FloatComparer.aayf(size.Width, cellWidth - (padding + indent), 0.005f) < 0)
        {
          ((LayoutItem) this.Owner).__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c(true);
          return false;
        }
        cellBottomSpace = (float) ((LayoutItem) tableCell).__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf().qeg();
      }

      // Unless nvk() holds, the heights of the first two scm() entries are subtracted from the
      // client height.
      float availableHeight = this.csn().nrt().sdd().ClientHeight;
      if (!this.csn().nvk())
      {
        float headerHeight = this.csn().nrt().scm()[0].cwo().Height;
        float footerHeight = this.csn().nrt().scm()[1].cwo().Height;
        availableHeight = availableHeight - headerHeight - footerHeight;
      }

      bool fits = false;
      // The size is accepted if it fits the area height, lies in a nested table whose row height
      // is Exactly, is taller than the available height, or fits once the cell's bottom space is
      // added under the owner flag.
      if (size.Height <= this.PageGeometry.xne().Height)
        fits = true;
      else if (table.IsInCell && (table.Owner.Owner as WelriTec.TableRow).HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
        fits = true;
      else if (size.Height > availableHeight)
        fits = true;
      else if (((LayoutItem) this.Owner).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c()
        && size.Height <= this.PageGeometry.xne().Height + cellBottomSpace)
        fits = true;
      // A rejection here always sets the owner flag first.
      if (!fits)
        ((LayoutItem) this.Owner).__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c(true);
      return fits;
    }

    // Only a frame paragraph remains. It rejects a picture only when the picture is inline, the
    // frame width rule is Exact, and the width is above xmu() but within FrameWidthEx.
    if (!(anchor is WelriTec.Documents.Paragraph))
      return false;
    WelriTec.Formatting.ParagraphFormat format = (anchor as WelriTec.Documents.Paragraph).Format;
    if (format == null || !format.IsFrame)
      return false;
    if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
      return true;
    if (format.FrameWidthRule != WelriTec.FrameSizeRule.Exact)
      return true;
    if (!(size.Width > this.PageGeometry.xmu()))
      return true;
    if (!(size.Width <= format.FrameWidthEx))
      return true;
    return false;
  }

  /// <summary>
  /// Walks up the owner chain from the item and stops at the first Section. It stops earlier at a
  /// frame paragraph for an inline picture, or at a Table when the picture is laid out in the cell
  /// or is inline. It returns the topmost object when an owner is null.
  /// </summary>
  private WelriTec.DocumentObject FindLayoutAnchor(WelriTec.DocumentObject item)
  {
    WelriTec.DocumentObject documentObject = item;
    WelriTec.Fields.DocPicture docPicture = item as WelriTec.Fields.DocPicture;
    while (!(documentObject is WelriTec.Section))
    {
      WelriTec.Documents.Paragraph paragraph = documentObject as WelriTec.Documents.Paragraph;
      if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame
        && docPicture != null && docPicture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
        return documentObject;
      if (documentObject is WelriTec.Table
        && (docPicture.LayoutInCell || docPicture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline))
        return documentObject;
      if (documentObject.Owner == null)
        return documentObject;
      documentObject = documentObject.Owner;
    }
    return documentObject;
  }
}
