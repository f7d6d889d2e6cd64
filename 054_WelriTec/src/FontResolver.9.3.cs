/*
 * Draws a picture's layout item either onto a GDI+ Graphics surface or through a PostScript
 * writer, with UsePsCoversion choosing the target at each step. The drawing rectangle is first
 * trimmed by the picture's effect extents and borders, then moved and rotated for a table cell,
 * section text direction or picture rotation, and clipped. The drawing state is saved before any
 * transform and restored after the image is drawn, so borders and hyperlink collection come
 * afterwards in untransformed space. The remaining helpers raise low image resolutions to a
 * working DPI and crop or stretch bitmaps into new images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
    /// <summary>
    /// Draws nothing unless the picture has an image and the item's bounds have nonzero width and
    /// height. drawTransformed chooses between drawing the effect image through transforms and
    /// drawing a copy resized to the bounds.
    /// </summary>
    internal void DrawInlinePicture(DocPicture picture, LayoutItem item, bool drawTransformed)
    {
        if (picture != null && picture.HasImage)
        {
            RectangleF itemBounds = item.GetBounds();
            if (itemBounds.Width != 0)
            {
                RectangleF itemHeightBounds = item.GetBounds();
                if (itemHeightBounds.Height != 0)
                {
                    SizeF pictureSize = GetPictureSize(picture);
                    RectangleF bounds = item.GetBounds();
                    // bounds is where the image is placed; frame carries the size used for rotated
                    // or transformed drawing and for the rotated clip.
                    RectangleF frame = bounds;
                    // For a rotated picture with frame bounds, a nonzero wrapping style takes the
                    // frame bounds whole. Inline wrapping (zero) instead swaps locations: bounds
                    // moves to the frame's location, and frame keeps the item's location with the
                    // frame's size.
                    if (picture.Rotation != 0 && !item.GetFrameBounds().IsEmpty)
                    {
                        if ((int)picture.TextWrappingStyle != 0)
                        {
                            frame = item.GetFrameBounds();
                        }
                        else
                        {
                            RectangleF frameBounds = item.GetFrameBounds();
                            bounds = new RectangleF(frameBounds.Location, bounds.Size);
                            PointF location = item.GetBounds().Location;
                            RectangleF frameSize = item.GetFrameBounds();
                            frame = new RectangleF(location, frameSize.Size);
                        }
                    }
                    // Square wrapping moves the origin inward by the left and top effect extents
                    // and shrinks by the same amounts. For example, bounds (10, 20, 100, 50) with
                    // a left extent of 2 and a top extent of 3 becomes (12, 23, 98, 47).
                    if (picture.TextWrappingStyle == TextWrappingStyle.Square)
                    {
                        bounds.X += (float)picture.EffectExtentLeft;
                        bounds.Y += (float)picture.EffectExtentTop;
                        bounds.Width -= (float)picture.EffectExtentLeft;
                        bounds.Height -= (float)picture.EffectExtentTop;
                        frame.X += (float)picture.EffectExtentLeft;
                        frame.Y += (float)picture.EffectExtentTop;
                        frame.Width -= (float)picture.EffectExtentLeft;
                        frame.Height -= (float)picture.EffectExtentTop;
                    }
                    // Right and bottom extents are removed for every wrapping style, not only
                    // Square.
                    bounds.Width -= (float)picture.EffectExtentRight;
                    bounds.Height -= (float)picture.EffectExtentBottom;
                    frame.Width -= (float)picture.EffectExtentRight;
                    frame.Height -= (float)picture.EffectExtentBottom;
                    // A NaN X position puts both rectangles at 0.
                    if (float.IsNaN(frame.X))
                    {
                        bounds.X = 0;
                        frame.X = 0;
                    }
                    // Width falls back to the picture's own width when it is NaN. It also does so
                    // for an inline picture outside a text box whose frame is narrower than the
                    // picture, so such a picture is not squeezed below its natural width.
                    if (float.IsNaN(frame.Width)
                        || ((int)picture.TextWrappingStyle == 0
                            && frame.Width < pictureSize.Width
                            && !item.GetElement().GetLayoutInfo().IsInTextBox()))
                    {
                        bounds.Width = pictureSize.Width;
                        frame.Width = pictureSize.Width;
                    }
                    if (float.IsNaN(frame.Height))
                    {
                        bounds.Height = pictureSize.Height;
                        frame.Height = pictureSize.Height;
                    }
                    // matrix stays null unless a PostScript rotation or text-box transform is
                    // built below.
                    GraphicsState state = null;
                    TransformMatrix matrix = null;
                    // Saving here, before any translate, rotate or clip, lets the single restore
                    // near the end undo all of them together.
                    if (!UsePsCoversion())
                    {
                        state = GetGraphics().Save();
                    }
                    else
                    {
                        GetPsWriter().SaveState();
                    }
                    float pageAngle = 0f;
                    float textAngle = 0f;
                    DrawContext context = new DrawContext();
                    // Inside a table cell the surface is shifted by offsets taken from the cell's
                    // edges and content offset. For example, cellTop 100, bounds.Y 120, bounds.X
                    // 50, cellLeft 40 and offset 5 give offsetY = 100 - 120 + 10 + 5 = -5. Only
                    // the GDI+ path applies the shift.
                    if (item.GetElement().GetLayoutInfo().IsInTableCell())
                    {
                        TableCell cell = (item.GetElement() as DocPicture).OwnerParagraph.OwnerTextBody as TableCell;
                        float cellLeft = (cell.CellLayout as CellContext).GetLeft();
                        float cellTop = (cell.CellLayout as CellContext).GetTop();
                        (cell.CellLayout as CellContext).GetBottom();
                        float cellOffset = (float)cell.CellLayout.GetContentInfo().GetOffset();
                        float offsetY = cellTop - bounds.Y + (bounds.X - cellLeft) + cellOffset;
                        // A nonzero cell text direction shifts X by bounds.Y - cellTop. Direction
                        // zero uses the cell's inner width minus the picture's vertical position,
                        // width and offset.
                        if ((int)cell.CellFormat.TextDirection != 0)
                        {
                            if (!UsePsCoversion())
                            {
                                GetGraphics().TranslateTransform(bounds.Y - cellTop, offsetY);
                            }
                        }
                        else
                        {
                            float offsetX = GetCellInnerWidth(picture) + cellLeft - bounds.Y - bounds.Width - cellOffset;
                            if (!UsePsCoversion())
                            {
                                GetGraphics().TranslateTransform(offsetX, offsetY);
                            }
                        }
                    }
                    else
                    {
                        // Outside cells, the section's text direction selects the render mode;
                        // other values leave the context's default. Both angles stay 0 when there
                        // is no owner section, because GetTextAngles is then never called.
                        Section section = picture.GetOwnerSection();
                        if (section != null)
                        {
                            switch (section.TextDirection)
                            {
                                case TextDirection.RightToLeft:
                                    context.Mode = RenderMode.RightToLeft;
                                    break;
                                case TextDirection.LeftToRight:
                                    context.Mode = RenderMode.LeftToRight;
                                    break;
                                case TextDirection.TopToBottomRotated:
                                    context.Mode = RenderMode.TopToBottomRotated;
                                    break;
                                case TextDirection.RightToLeftRotated:
                                    context.Mode = RenderMode.RightToLeftRotated;
                                    break;
                            }
                            GetTextAngles(context, ref pageAngle, ref textAngle);
                        }
                    }
                    // The clip grows back outward by the left and top extents so that effects
                    // drawn there stay visible. For example, X 12 and width 98 with a left extent
                    // of 2 give X 10 and width 100.
                    RectangleF clip = bounds;
                    clip.X -= (float)picture.EffectExtentLeft;
                    clip.Width += (float)picture.EffectExtentLeft;
                    clip.Y -= (float)picture.EffectExtentTop;
                    clip.Height += (float)picture.EffectExtentTop;
                    // Rotation turns about the centre of the rotation frame: translate to the
                    // centre, rotate, then translate back. The clip's size is rebuilt from frame's
                    // size plus the left and top extents. PostScript keeps the rotation in matrix,
                    // and GDI+ applies it to the surface.
                    if (picture.Rotation != 0)
                    {
                        PointF frameLocation = item.GetBounds().Location;
                        RectangleF frameSize = item.GetFrameBounds();
                        RectangleF rotationFrame = new RectangleF(frameLocation, frameSize.Size);
                        if ((int)picture.TextWrappingStyle == 0)
                        {
                            rotationFrame = item.GetFrameBounds();
                        }
                        clip = new RectangleF(clip.X, clip.Y, frame.Width + (float)picture.EffectExtentLeft, frame.Height + (float)picture.EffectExtentTop);
                        PointF center = new PointF(rotationFrame.X + rotationFrame.Width / 2f, rotationFrame.Y + rotationFrame.Height / 2f);
                        if (UsePsCoversion())
                        {
                            matrix = new TransformMatrix();
                            matrix.Translate(center.X, center.Y);
                            matrix.Rotate(picture.Rotation);
                            matrix.Translate(-center.X, -center.Y);
                        }
                        else
                        {
                            GetGraphics().TranslateTransform(center.X, center.Y);
                            GetGraphics().RotateTransform(picture.Rotation);
                            GetGraphics().TranslateTransform(-center.X, -center.Y);
                        }
                    }
                    // Inside a text box the GDI+ clip is skipped here and applied later in the
                    // drawing branch. Non-inline wrapping drops any existing clip first, while
                    // inline wrapping intersects with it.
                    if (UsePsCoversion())
                    {
                        GetPsWriter().SetClip(clip);
                    }
                    else if (!item.GetElement().GetLayoutInfo().IsInTextBox())
                    {
                        if ((int)picture.TextWrappingStyle != 0)
                        {
                            GetGraphics().ResetClip();
                        }
                        GetGraphics().SetClip(clip, CombineMode.Intersect);
                    }
                    // Width and height are held at 1 or more before they size the effect image, so
                    // a rectangle trimmed to zero or less still yields a positive size.
                    bounds.Width = bounds.Width < 1 ? 1 : bounds.Width;
                    bounds.Height = bounds.Height < 1 ? 1 : bounds.Height;
                    // Captured before the border insets so the border is drawn around the outer
                    // rectangle; a rotated picture uses the frame's location.
                    RectangleF borderBounds = bounds;
                    if (!picture.Borders.NoBorder)
                    {
                        if (picture.Rotation != 0)
                        {
                            borderBounds = new RectangleF(frame.Location, bounds.Size);
                        }
                        Borders borders = picture.Borders;
                        // Each inset is the line width plus its spacing. Left and right borders of
                        // width 1 and spacing 4 narrow both rectangles by 10 and move them 5 to
                        // the right.
                        float left = borders.Left.LineWidth + borders.Left.Space;
                        float right = borders.Right.LineWidth + borders.Right.Space;
                        float top = borders.Top.LineWidth + borders.Top.Space;
                        float bottom = borders.Bottom.LineWidth + borders.Bottom.Space;
                        bounds = new RectangleF(bounds.X + left, bounds.Y + top, bounds.Width - left - right, bounds.Height - top - bottom);
                        frame = new RectangleF(frame.X + left, frame.Y + top, frame.Width - left - right, frame.Height - top - bottom);
                    }
                    if (drawTransformed)
                    {
                        Image img = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
                        if (UsePsCoversion())
                        {
                            // In a text box the PostScript image is placed by a matrix from
                            // BuildTransform, into a rectangle whose width and height are swapped.
                            // Its own save and restore keep that matrix from leaking into later
                            // drawing.
                            if (item.GetElement().GetLayoutInfo().IsInTextBox())
                            {
                                GetPsWriter().SaveState();
                                PointF origin = RotatePointByQuarterTurn(new PointF(bounds.X, bounds.Y), 0f, 0);
                                matrix = BuildTransform(context, bounds.X, bounds.Y, ref origin, textAngle, true, bounds.Height);
                                GetPsWriter().DrawImage(img, new RectangleF(0, 0, bounds.Height, bounds.Width), matrix);
                                GetPsWriter().RestoreState();
                            }
                            else if (matrix != null)
                            {
                                GetPsWriter().SaveState();
                                GetPsWriter().DrawImage(img, new RectangleF(bounds.Location, frame.Size), matrix);
                                GetPsWriter().RestoreState();
                            }
                            else
                            {
                                GetPsWriter().DrawImage(img, bounds);
                            }
                        }
                        else
                        {
                            // Origin at the negative extents with clip width and height swapped.
                            // It is meant for the rotated coordinate systems below, where the axes
                            // are exchanged.
                            RectangleF rotatedClip = new RectangleF(-(float)picture.EffectExtentLeft, -(float)picture.EffectExtentTop, clip.Height, clip.Width);
                            // outerState is taken before the text-angle rotation and innerState
                            // after it; they are restored in reverse order.
                            GraphicsState outerState = GetGraphics().Save();
                            // Only text angles of 90 and 270 rotate the whole surface, each
                            // followed by a shift by the box size; any other nonzero angle adds no
                            // transform.
                            if (textAngle != 0)
                            {
                                if (textAngle == 90)
                                {
                                    GetGraphics().TranslateTransform(0f, 0f);
                                    GetGraphics().RotateTransform(textAngle);
                                    GetGraphics().TranslateTransform(0f, -boxSize.Width);
                                }
                                else if (textAngle == 270)
                                {
                                    GetGraphics().TranslateTransform(0f, 0f);
                                    GetGraphics().RotateTransform(textAngle);
                                    GetGraphics().TranslateTransform(0f, boxSize.Height);
                                }
                            }
                            GraphicsState innerState = GetGraphics().Save();
                            // Moving the origin to the bounds corner, rotating, then shifting back
                            // by the height makes the image drawn at (0, 0) land inside the
                            // bounds. Page angle 270 rotates forward, and text angle 90 on an
                            // unrotated page rotates by -90.
                            if (pageAngle == 270 && textAngle == 0)
                            {
                                GetGraphics().TranslateTransform(bounds.X, bounds.Y);
                                GetGraphics().RotateTransform(pageAngle);
                                GetGraphics().TranslateTransform(-bounds.Height, 0f);
                                GetGraphics().SetClip(rotatedClip, CombineMode.Intersect);
                                GetGraphics().DrawImage(img, 0, 0);
                            }
                            else if (pageAngle == 0 && textAngle == 90)
                            {
                                GetGraphics().TranslateTransform(bounds.X, bounds.Y);
                                GetGraphics().RotateTransform(-textAngle);
                                GetGraphics().TranslateTransform(-bounds.Height, 0f);
                                GetGraphics().SetClip(rotatedClip, CombineMode.Intersect);
                                GetGraphics().DrawImage(img, 0, 0);
                            }
                            else
                            {
                                // In every other case the image is scaled into a rectangle at the
                                // bounds location with the frame's size.
                                if (item.GetElement().GetLayoutInfo().IsInTextBox())
                                {
                                    GetGraphics().SetClip(clip, CombineMode.Intersect);
                                }
                                GetGraphics().DrawImage(img, new RectangleF(bounds.Location, frame.Size));
                            }
                            GetGraphics().Restore(innerState);
                            GetGraphics().Restore(outerState);
                        }
                        img.Dispose();
                    }
                    else
                    {
                        // Without transforms the effect image is resized to the bounds. GDI+ draws
                        // the resized copy, while PostScript draws the effect image scaled into
                        // the bounds.
                        Image effectImage = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
                        Image resizedImage = ResizeImage(effectImage, bounds.Width, bounds.Height);
                        using (resizedImage)
                        {
                            if (UsePsCoversion())
                            {
                                GetPsWriter().DrawImage(effectImage, bounds);
                            }
                            else
                            {
                                GetGraphics().DrawImage(resizedImage, bounds);
                            }
                            resizedImage.Dispose();
                        }
                        effectImage.Dispose();
                    }
                    // The clip is cleared and the saved state restored before borders are drawn,
                    // so borders are not rotated or clipped with the image.
                    if (UsePsCoversion())
                    {
                        GetPsWriter().ResetClip();
                    }
                    else
                    {
                        GetGraphics().ResetClip();
                    }
                    if (UsePsCoversion())
                        GetPsWriter().RestoreState();
                    else
                        GetGraphics().Restore(state);
                    if (!picture.Borders.NoBorder)
                    {
                        DrawRectangleBorders(picture.Borders, borderBounds);
                    }
                    // The hyperlink area uses the item's original bounds, not the trimmed or
                    // rotated rectangle.
                    if (picture.OwnerHyperlinkField != null)
                    {
                        Hyperlink hyperlink = new Hyperlink(picture.OwnerHyperlinkField);
                        CollectHyperlink(hyperlink, item.GetBounds());
                    }
                }
            }
        }
    }

    /// <summary>
    /// DPI starts at the horizontal resolution, so width keeps its pixel count and height is scaled
    /// by horizontal/vertical resolution. Below 150 DPI it is multiplied by 150 / dpi (integer
    /// division), raised by one when 150 is not a multiple of dpi and the factor is odd. For
    /// example, 96 gives factor 1, bumped to 2, so 192 DPI; 72 gives 2 and 144 DPI; 50 gives 3 and
    /// 150 DPI.
    /// </summary>
    private Bitmap UpsampleImage(Image image, SizeF resolution)
    {
        int dpi = (int)resolution.Width;
        float scaleY = (float)dpi / resolution.Height;
        float scaleX = (float)dpi / resolution.Width;
        // An 800-pixel-wide image at 96 DPI becomes 1600 pixels wide once DPI reaches 192 (scale
        // 2).
        int width = (int)((float)image.Size.Width * scaleX);
        int height = (int)((float)image.Size.Height * scaleY);
        if (dpi < 150)
        {
            int factor = 150 / dpi;
            if (150 % dpi != 0 && factor % 2 != 0)
            {
                factor++;
            }
            dpi *= factor;
            scaleY = (float)dpi / resolution.Height;
            scaleX = (float)dpi / resolution.Width;
            width = (int)((float)image.Size.Width * scaleX);
            height = (int)((float)image.Size.Height * scaleY);
        }
        // When the size is too large for IsOversizedPage, DPI restarts at 300 and is halved until
        // it fits: 300, 150, 75, 37 and so on. The restart can raise the DPI above the value just
        // computed.
        if (IsOversizedPage(width, height))
        {
            dpi = 300;
            scaleY = (float)dpi / resolution.Height;
            scaleX = (float)dpi / resolution.Width;
            width = (int)((float)image.Size.Width * scaleX);
            height = (int)((float)image.Size.Height * scaleY);
            while (IsOversizedPage(width, height))
            {
                dpi /= 2;
                scaleY = (float)dpi / resolution.Height;
                scaleX = (float)dpi / resolution.Width;
                width = (int)((float)image.Size.Width * scaleX);
                height = (int)((float)image.Size.Height * scaleY);
            }
        }
        // Setting the bitmap's resolution and drawing at (0, 0) uses GDI+'s resolution-aware
        // scaling, which fills the larger pixel grid.
        Bitmap bitmap = new Bitmap(width, height);
        bitmap.SetResolution(dpi, dpi);
        Graphics graphics = CreateImageGraphics(bitmap);
        try
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, 0, 0);
            // The source image is disposed here, so callers hand over ownership and must use only
            // the returned bitmap.
            image.Dispose();
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return bitmap;
    }

    public Graphics CreateImageGraphics(Image image)
    {
        return Graphics.FromImage(image);
    }

    /// <summary>
    /// PostScript output takes the image unchanged. Otherwise the image is replaced by an upsampled
    /// copy, and the input is disposed along the way.
    /// </summary>
    private Image NormalizeImageResolution(Image image)
    {
        if (UsePsCoversion())
        {
            return image;
        }
        if (image == null)
        {
            return null;
        }
        return UpsampleImage(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
    }

    private Image CropImage(Image image, RectangleF region)
    {
        // Float coordinates are truncated toward zero, so a region at X 10.7 starts at pixel 10.
        return CropImageRegion(image, (int)region.X, (int)region.Y, (int)region.Width, (int)region.Height);
    }

    /// <summary>
    /// Copies a source pixel region to the origin of a new bitmap of the same size. The source is
    /// left undisposed, and the caller owns the result.
    /// </summary>
    private Image CropImageRegion(Image image, int x, int y, int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
            Rectangle destRect = new Rectangle(new Point(0, 0), new Size(width, height));
            Rectangle srcRect = new Rectangle(new Point(x, y), new Size(width, height));
            graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return bitmap;
    }

    private Image StretchImage(Image image, RectangleF target)
    {
        // Returns null for an empty target or one whose truncated width or height is 0 or less; a
        // width of 0.9 counts as 0.
        if (target == RectangleF.Empty || (int)target.Width <= 0 || (int)target.Height <= 0)
        {
            return null;
        }
        Bitmap bitmap = new Bitmap((int)target.Width, (int)target.Height);
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
            // The whole image is scaled into the target's size; the target's location is ignored.
            graphics.DrawImage(image, new RectangleF(new PointF(0, 0), target.Size));
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return bitmap;
    }
}
