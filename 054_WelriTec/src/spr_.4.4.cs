/*
 * Draws a picture element into its layout box, either through the object returned by ᜍ() when
 * bya() is true, or directly on the System.Drawing Graphics returned by ᜐ(). The main method
 * shrinks the box by effect extents and borders and fills NaN sizes from the picture's own size.
 * It then applies rotation and table-cell or section text-direction transforms, sets a clip and
 * draws the bitmap. The saved drawing state is restored before borders and the hyperlink area are
 * drawn. The private helpers resample an image to a resolution, crop a pixel region, and scale an
 * image to a rectangle's size.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Rendering;
using System.Drawing.Drawing2D;
using System.Drawing;
using WelriTec.Fields.Shapes;
using System.Drawing.Imaging;

internal partial class spr᪺ : RendererBase, IDisposable
{
    #region PreRenderImage

    /// <summary>
    /// Draws picture A_0 using the layout data in A_1. A_2 chooses between the transformed, clipped
    /// bitmap path and a plain path that draws a second image derived from the first. It returns
    /// early on a null picture, a picture without an image, or a dpe() box with zero width or
    /// height.
    /// </summary>
    internal void ᜀ(DocPicture A_0, spr᪁ A_1, bool A_2)
    {
        if (A_0 == null)
            return;
        if (!A_0.HasImage || A_1.dpe().Width == 0 || A_1.dpe().Height == 0)
            return;

        // t is the picture's own size. It replaces NaN layout widths and heights, and widens
        // inline pictures whose layout box is narrower.
        SizeF t = ᜀ(A_0);

        // b is the rectangle the image is drawn into and c supplies the drawn size and rotated
        // frame; both start as the dpe() box.
        RectangleF b = A_1.dpe();
        RectangleF c = b;

        // With rotation and a non-empty dpf() box, an inline picture gets b at the dpf() location
        // with dpe() size and c at the dpe() location with dpf() size; other wrap styles take
        // dpf() whole for c.
        if (A_0.Rotation != 0)
        {
            RectangleF a = A_1.dpf();
            if (!a.IsEmpty)
            {
                if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    b = new RectangleF(A_1.dpf().Location, b.Size);
                    c = new RectangleF(A_1.dpe().Location, A_1.dpf().Size);
                }
                else
                {
                    c = A_1.dpf();
                }
            }
        }

        // Square wrap moves the origin in by the left and top extents and shrinks the size to
        // match; right and bottom extents shrink every style. Example: a 100x80 box at (10,10)
        // with extents 2, 3, 4, 5 (left, top, right, bottom) becomes 94x72 at (12,13).
        if (A_0.TextWrappingStyle == TextWrappingStyle.Square)
        {
            b.X += A_0.EffectExtentLeft;
            b.Y += A_0.EffectExtentTop;
            b.Width -= A_0.EffectExtentLeft;
            b.Height -= A_0.EffectExtentTop;
            c.X += A_0.EffectExtentLeft;
            c.Y += A_0.EffectExtentTop;
            c.Width -= A_0.EffectExtentLeft;
            c.Height -= A_0.EffectExtentTop;
        }
        b.Width -= A_0.EffectExtentRight;
        b.Height -= A_0.EffectExtentBottom;
        c.Width -= A_0.EffectExtentRight;
        c.Height -= A_0.EffectExtentBottom;

        if (float.IsNaN(c.X))
        {
            b.X = 0;
            c.X = 0;
        }

        // A NaN width falls back to t.Width. An inline picture narrower than t is widened to
        // t.Width unless ᜟ() holds on the layout info.
        if (!float.IsNaN(c.Width))
        {
            if (A_0.TextWrappingStyle == TextWrappingStyle.Inline && c.Width < t.Width && !A_1.dph().GetLayoutInfo().ᜟ())
            {
                b.Width = t.Width;
                c.Width = t.Width;
            }
        }
        else
        {
            b.Width = t.Width;
            c.Width = t.Width;
        }
        if (float.IsNaN(c.Height))
        {
            b.Height = t.Height;
            c.Height = t.Height;
        }

        // J keeps the Graphics state on the direct path; the other path opens its own state with
        // ᜍ().ᜀ(), which ᜍ().ᜃ() closes near the end.
        System.Drawing.Drawing2D.GraphicsState J = null;
        TransformMatrix matrix = null;
        if (bya())
        {
            ᜍ().ᜀ();
        }
        else
        {
            J = ᜐ().Save();
        }

        // p and s are angles set by GetVertDirPosition from the section's text direction. They
        // stay 0 in the table-cell branch, and later pick one of the rotated drawing cases.
        float p = 0;
        float s = 0;
        TextFrameDrawingInfo rotateInfo = new TextFrameDrawingInfo();

        // When this check holds, dph() is cast to DocPicture and its paragraph's text body to
        // TableCell. The cell's ng values then give a translation that only the direct Graphics
        // path applies, with d = y - b.Y + (b.X - x) + offset as its vertical part.
        if (A_1.dph().GetLayoutInfo().__n01485efd6a05ab365aec7ee8())
        {
            TableCell cell = (A_1.dph() as DocPicture).OwnerParagraph.OwnerTextBody as TableCell;

            float x = (((WelriTec.DocumentObject)cell).ᜀ as ng).gba();
            float y = (((WelriTec.DocumentObject)cell).ᜀ as ng).gbb();
            (((WelriTec.DocumentObject)cell).ᜀ as ng).gbc();
            float offset = (float)((WelriTec.DocumentObject)cell).ᜀ.ᜠ().ᜅ();

            float d = y - b.Y + (b.X - x) + offset;

            // TopToBottom cells take the horizontal shift from ᜀ(A_0) + x - b.Y - b.Width -
            // offset; every other direction uses b.Y - y.
            if (cell.CellFormat.TextDirection == TextDirection.TopToBottom)
            {
                float e = ᜀ((DocumentObject)A_0) + x - b.Y - b.Width - offset;
                if (!bya())
                {
                    ᜐ().TranslateTransform(e, d);
                }
            }
            else
            {
                if (!bya())
                {
                    ᜐ().TranslateTransform(b.Y - y, d);
                }
            }
        }
        else
        {
            Section sec = A_0.GetOwnerSection();
            if (sec != null)
            {
                TextDirection textDirection = sec.TextDirection;
                // Maps the section's direction to a DrawingTextDirection; unlisted values leave
                // rotateInfo at its default.
                switch (textDirection)
                {
                    case TextDirection.LeftToRight:
                        rotateInfo.TextDirection = DrawingTextDirection.BottomToTop;
                        break;

                    case TextDirection.RightToLeftRotated:
                        rotateInfo.TextDirection = DrawingTextDirection.TopToBottom;
                        break;

                    case TextDirection.RightToLeft:
                        rotateInfo.TextDirection = DrawingTextDirection.Vertical;
                        break;

                    case TextDirection.TopToBottomRotated:
                        rotateInfo.TextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
                        break;

                    default:
                        break;
                }
                GetVertDirPosition(rotateInfo, ref p, ref s);
            }
        }

        // o is the clip rectangle: b grown back out by the left and top extents so those effect
        // margins are not clipped away.
        RectangleF o = b;
        o.X -= A_0.EffectExtentLeft;
        o.Width += A_0.EffectExtentLeft;
        o.Y -= A_0.EffectExtentTop;
        o.Height += A_0.EffectExtentTop;

        // Rotation turns about the center of r. Example: r at (0,0) sized 40x20 rotates about
        // (20,10). The ᜍ() path stores this in matrix for the draw call, while the direct path
        // rotates the Graphics itself. The clip o is resized to c plus the left and top extents.
        if (A_0.Rotation != 0)
        {
            RectangleF r = new RectangleF(A_1.dpe().Location, A_1.dpf().Size);
            if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                r = A_1.dpf();
            }
            o = new RectangleF(o.X, o.Y, c.Width + A_0.EffectExtentLeft, c.Height + A_0.EffectExtentTop);
            if (bya())
            {
                matrix = new TransformMatrix();
                matrix.Translate(r.X + (r.Width / 2), r.Y + (r.Height / 2));
                matrix.Rotate(A_0.Rotation);
                matrix.Translate(-(r.X + (r.Width / 2)), -(r.Y + (r.Height / 2)));
            }
            else
            {
                ᜐ().TranslateTransform((r.X + (r.Width / 2)), (r.Y + (r.Height / 2)));
                ᜐ().RotateTransform(A_0.Rotation);
                ᜐ().TranslateTransform(-(r.X + (r.Width / 2)), -(r.Y + (r.Height / 2)));
            }
        }

        // The ᜍ() path always clips to o. The direct path clips only when ᜟ() is false, and clears
        // the old clip first for non-inline pictures; inline pictures intersect with the clip
        // already in place.
        if (bya())
        {
            ᜍ().ᜀ(o);
        }
        else if (!A_1.dph().GetLayoutInfo().ᜟ())
        {
            if (A_0.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                ᜐ().ResetClip();
            }
            ᜐ().SetClip(o, CombineMode.Intersect);
        }

        // Keeps the size passed to the image call at no less than 1 in each dimension.
        b.Width = b.Width < 1 ? 1 : b.Width;
        b.Height = b.Height < 1 ? 1 : b.Height;
        // rectFrame is taken before the border insets so borders are drawn around the outer frame;
        // rotated pictures move it to c's location.
        RectangleF rectFrame = b;

        if (!A_0.Borders.NoBorder)
        {
            if (A_0.Rotation != 0)
            {
                rectFrame = new RectangleF(c.Location, b.Size);
            }
            // Each side's inset is line width plus spacing. Example: a 1.5 left line with 2
            // spacing moves b and c right by 3.5 and narrows them by 3.5.
            Borders brs = A_0.Borders;
            float bd_l = brs.Left.LineWidth + brs.Left.Space;
            float bd_r = brs.Right.LineWidth + brs.Right.Space;

            float bd_t = brs.Top.LineWidth + brs.Top.Space;
            float bd_b = brs.Bottom.LineWidth + brs.Bottom.Space;

            b = new RectangleF(b.X + bd_l, b.Y + bd_t,
                b.Width - bd_l - bd_r, b.Height - bd_t - bd_b);


            c = new RectangleF(c.X + bd_l, c.Y + bd_t,
                c.Width - bd_l - bd_r, c.Height - bd_t - bd_b);
        }
        if (A_2)
        {
            Image bmp = ᜀ(A_0, b.Width, b.Height);

            if (bya())
            {
                // When ᜟ() holds, the image goes through a matrix built from rotateInfo and s,
                // with width and height swapped in the target rectangle.
                if (A_1.dph().GetLayoutInfo().ᜟ())
                {
                    ᜍ().ᜀ();
                    PointF origin = MovePoint(new PointF(b.X, b.Y), 0f, 0);
                    matrix = ᜀ(rotateInfo, b.X, b.Y, ref origin, s, true, b.Height);
                    ᜍ().ᜀ(bmp, new RectangleF(0, 0, b.Height, b.Width), matrix);
                    ᜍ().ᜃ();
                }
                else if (matrix != null)
                {
                    ᜍ().ᜀ();
                    ᜍ().ᜀ(bmp, new RectangleF(b.Location, c.Size), matrix);
                    ᜍ().ᜃ();
                }
                else
                {
                    ᜍ().ᜀ(bmp, b);
                }
            }
            else
            {
                // resetMRec is the clip in the rotated coordinate space: its origin is offset by
                // the negative extents and its width and height are o's swapped.
                RectangleF resetMRec = new RectangleF(-A_0.EffectExtentLeft, -A_0.EffectExtentTop, o.Height, o.Width);

                // stateB is saved before the page-level rotation by s and stateA after it; they
                // are restored in reverse order below.
                GraphicsState stateB = ᜐ().Save();

                // A page rotation of 90 or 270 degrees is followed by a shift of the negated width
                // or height of ᜩ, bringing the content back into view.
                if (s == 90)
                {
                    ᜐ().TranslateTransform(0, 0);
                    ᜐ().RotateTransform(s);
                    ᜐ().TranslateTransform(0, -ᜩ.Width);
                }
                else if (s == 270)
                {
                    ᜐ().TranslateTransform(0, 0);
                    ᜐ().RotateTransform(s);
                    ᜐ().TranslateTransform(-ᜩ.Height, 0);
                }

                GraphicsState stateA = ᜐ().Save();
                // For p 270 with s 0, the image is rotated by p around b's origin and shifted back
                // by b.Height. For p 0 with s 90, it is rotated by -s, which cancels the page
                // rotation.
                if (p == 270 && s == 0)
                {
                    ᜐ().TranslateTransform(b.X, b.Y);

                    ᜐ().RotateTransform(p);

                    ᜐ().TranslateTransform(-b.Height, 0);
                    ᜐ().SetClip(resetMRec, CombineMode.Intersect);


                    ᜐ().DrawImage(bmp, 0, 0);
                }
                else if (p == 0 && s == 90)
                {
                    ᜐ().TranslateTransform(b.X, b.Y);
                    ᜐ().RotateTransform(-s);

                    ᜐ().TranslateTransform(-b.Height, 0);
                    ᜐ().SetClip(resetMRec, CombineMode.Intersect);
                    ᜐ().DrawImage(bmp, 0, 0);
                }
                else
                {
                    // With no special angle pair, the image is drawn at b's location with c's
                    // size, clipping to o again when ᜟ() holds.
                    if (A_1.dph().GetLayoutInfo().ᜟ())
                    {
                        ᜐ().SetClip(o, CombineMode.Intersect);
                    }
                    ᜐ().DrawImage(bmp, new RectangleF(b.Location, c.Size));
                }

                ᜐ().Restore(stateA);
                ᜐ().Restore(stateB);
            }

            bmp.Dispose();
        }
        else
        {
            // Without A_2 the ᜍ() path draws img, while the direct path draws image, which is made
            // from img at b's size.
            Image img = ᜀ(A_0, b.Width, b.Height);
            Image image = ᜀ(img, b.Width, b.Height);
            try
            {
                if (bya())
                {
                    ᜍ().ᜀ(img, b);
                }
                else
                {
                    ᜐ().DrawImage(image, b);
                }
                image.Dispose();
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
            img.Dispose();
        }

        // Clips and saved state are closed in the reverse order of opening.
        if (bya())
        {
            ᜍ().ᜄ();
        }
        else
        {
            ᜐ().ResetClip();
        }

        if (bya())
        {
            ᜍ().ᜃ();
        }
        else
        {
            ᜐ().Restore(J);
        }

        // Borders are drawn after the state is restored, so the picture's clip and rotation do not
        // apply to them.
        if (!A_0.Borders.NoBorder)
        {
            ᜀ(A_0.Borders, rectFrame);
        }

        // The hyperlink area uses the unadjusted dpe() box.
        if (A_0.OwnerHyperlinkField != null)
        {
            WelriTec.Hyperlink MH = new WelriTec.Hyperlink(A_0.OwnerHyperlinkField);

            ᜀ(MH, A_1.dpe());
        }
    }

    /// <summary>
    /// Resamples img so its pixel count matches resolution, taken from target.Width. Below 150 the
    /// resolution is multiplied by k, and k is bumped to even if it is odd and 150 is not a
    /// multiple. Example: target 96x96 gives k 2 and resolution 192, so a 100x50 image becomes
    /// 200x100.
    /// </summary>
    private Bitmap ᜀ(Image img, SizeF target)
    {
        int resolution = (int)target.Width;
        float vert_ratio = resolution / target.Height;
        float horz_ratio = resolution / target.Width;
        int source_width = (int)(img.Size.Width * horz_ratio);
        int source_height = (int)(img.Size.Height * vert_ratio);

        if (resolution < 150)
        {
            int k = 150 / resolution;
            if (150 % resolution != 0 && k % 2 != 0)
            {
                k++;
            }
            resolution *= k;
            vert_ratio = resolution / target.Height;
            horz_ratio = resolution / target.Width;
            source_width = (int)(img.Size.Width * horz_ratio);
            source_height = (int)(img.Size.Height * vert_ratio);
        }

        // If the area is too large, the resolution restarts at 300 and is halved until
        // base.IsAreaTooLarge accepts it.
        if (base.IsAreaTooLarge(source_width, source_height))
        {
            resolution = 300;
            vert_ratio = resolution / target.Height;
            horz_ratio = resolution / target.Width;
            source_width = (int)(img.Size.Width * horz_ratio);
            source_height = (int)(img.Size.Height * vert_ratio);

            while (base.IsAreaTooLarge(source_width, source_height))
            {
                resolution /= 2;
                vert_ratio = resolution / target.Height;
                horz_ratio = resolution / target.Width;
                source_width = (int)(img.Size.Width * horz_ratio);
                source_height = (int)(img.Size.Height * vert_ratio);
            }
        }

        Bitmap target_bitmap = new Bitmap(source_width, source_height);
        target_bitmap.SetResolution(resolution, resolution);

        // The input image is disposed after it is copied, so callers must not use it once this
        // returns.
        Graphics graphics = ᜄ(target_bitmap);

        try
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(img, 0, 0);
            img.Dispose();
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }

        return target_bitmap;
    }
    ///<summary>
    ///Gets the Graphics for this image
    ///</summary>
    ///
    public Graphics ᜄ(Image A_0)
    {
        return Graphics.FromImage(A_0);
    }
    /// <summary>
    /// The ᜍ() path gets the image unchanged; otherwise it is resampled using its own horizontal
    /// and vertical resolution as the target, and null yields null.
    /// </summary>
    private System.Drawing.Image ᜃ(Image A_0)
    {
        if (bya())
        {
            return A_0;
        }
        if (A_0 != null)
        {
            return ᜀ(A_0, new System.Drawing.SizeF(A_0.HorizontalResolution, A_0.VerticalResolution));
        }

        return null;
    }

    /// <summary>
    /// Truncates the rectangle to integers and crops the image to it.
    /// </summary>
    private Image ᜁ(Image A_0, RectangleF A_1)
    {
        return ᜀ(A_0, (int)A_1.X, (int)A_1.Y, (int)A_1.Width, (int)A_1.Height);
    }

    /// <summary>
    /// Copies the A_3 by A_4 pixel region starting at (A_1, A_2) of A_0 to the origin of a new
    /// bitmap of that size.
    /// </summary>
    private Image ᜀ(Image A_0, int A_1, int A_2, int A_3, int A_4)
    {
        //Create a new empty bitmap
        Bitmap newBitmap = new Bitmap(A_3, A_4);

        //Create a graphic object from the new bitmap
        Graphics g1 = Graphics.FromImage(newBitmap);

        try
        {
            //Define the rectangle area for cropping
            Rectangle rect = new Rectangle(new Point(0, 0), new Size(A_3, A_4));
            Rectangle srcRect = new Rectangle(new Point(A_1, A_2), new Size(A_3, A_4));

            //Draw the matching part of the image to the new bitmap
            g1.DrawImage(A_0, rect, srcRect, GraphicsUnit.Pixel);
        }
        finally
        {
            if (g1 != null)
            {
                g1.Dispose();
            }
        }

        return newBitmap;
    }

    /// <summary>
    /// Scales the whole image to A_1's size, ignoring its location; an Empty rectangle yields null,
    /// and sizes are truncated to integers.
    /// </summary>
    private Image ᜀ(Image A_0, RectangleF A_1)
    {
        if (A_1 == RectangleF.Empty)
            return null;

        Bitmap bmp = new Bitmap((int)A_1.Width, (int)A_1.Height);
        Graphics g = Graphics.FromImage(bmp);
        try
        {
            g.DrawImage(A_0, new RectangleF(new PointF(0, 0), A_1.Size));
        }
        finally
        {
            if (g != null)
            {
                g.Dispose();
            }
        }
        return bmp;
    }


    #endregion
}
