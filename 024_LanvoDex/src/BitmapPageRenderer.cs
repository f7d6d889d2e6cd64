/*
 * Turns the renderer's image into a drawable group. It picks a target size, resizes the image
 * stream to that size, and wraps the resized bytes in an image shape. The shape is scaled to the
 * renderer's own size; on any failure the page state is flagged as transparent instead.
 */
using System;
using System.Drawing;

internal class BitmapPageRenderer : ShapeRendererBase
{
    public BitmapPageRenderer(Bounds3 bounds, PageTextState state)
      : base(bounds, state)
    {
    }

    protected override ShapeGroup2 RenderBitmap()
    {
      try
      {
        SizeF size = new SizeF(this.GetImage().GetWidth(), this.GetImage().GetHeight());
        // A zero dimension borrows the other one, so 120 by 0 becomes 120 by 120; if both are
        // zero, 96 by 96 is used.
        if (size.Height == 0f && size.Width != 0f)
          size = new SizeF(size.Width, size.Width);
        else if (size.Height != 0f && size.Width == 0f)
          size = new SizeF(size.Height, size.Height);
        else if (size.Height == 0f && size.Width == 0f)
          size = new SizeF(96f, 96f);
        this.GetImage().GetStream().Position = 0L;
        byte[] buffer = ImageResizer.Resize(this.GetImage().GetStream(), size);
        SizeF sizeF = ImageDecoder.Decode(buffer).GetSize();
        ImageShape image = new ImageShape(new PointF(), sizeF, buffer);
        ShapeGroup2 group = new ShapeGroup2();
        group.Add((ContentElement) image);
        group.SetTransform(TransformMatrix3.FromRectangles(new RectangleF(new PointF(), sizeF), new RectangleF(new PointF(), this.GetSize())));
        return group;
      }
      catch (Exception ex)
      {
        this.GetState().IsTransparent = true;
        return (ShapeGroup2) null;
      }
    }
}
