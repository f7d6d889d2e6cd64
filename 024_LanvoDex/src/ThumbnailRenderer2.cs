/*
 * Builds a page object holding the source image re-encoded at a target size and maps it onto the
 * ldm() area. If any exception occurs, it sets a flag through ldo() and returns null.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ThumbnailRenderer2 : ImageRendererBase {
  public ThumbnailRenderer2(RenderContext3 context, RenderOptions options)
  : base(context, options) {
  }

  protected override PageObject CreateThumbnail() {
    PageObject value;
    try {
      var asize = new SizeF(ldp().aidp(), ldp().aidq());
      // A zero dimension takes the other one's value, and both zero fall back to 96×96; for
      // example, 0 wide by 50 high becomes 50×50.
      if (asize.Height == 0f)
        if (asize.Width == 0f)
          asize = new SizeF(96f, 96f);
        else
          asize = new SizeF(asize.Width, asize.Width);
      else
        if (asize.Width == 0f)
          asize = new SizeF(asize.Height, asize.Height);
      // Rewinds so the encoder reads the data from its start.
      ldp().aidg().Position = 0;
      var imagedata = BitmapEncoder.amrl(ldp().aidg(), asize);
      var originalsize = ImageReader.irw(imagedata).itp();
      var xobjectimage = new PaperImage(PointF.Empty, originalsize, imagedata);
      value = new PageObject();
      value.iho(xobjectimage);
      // Maps the encoded image's own rectangle onto a rectangle of size ldm() at the origin.
      value.SetTarget(TransformMatrix.akpo(new RectangleF(PointF.Empty, originalsize), new RectangleF(PointF.Empty, ldm())));
    }
    catch (Exception) {
      ldo().asju(true);
      value = null;
    }
    return value;
  }
}
