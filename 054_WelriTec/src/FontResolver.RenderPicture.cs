using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Draw shape object.
    /// </summary>
    /// <param name="shape">Shape object</param>
    /// <param name="node">Layout node of the shape</param>
    internal void RenderShape2(ShapeObject shape, LayoutBlock node)
    {
        // A picture or group with no width or height has nothing to draw and is skipped, while an
        // empty plain shape still goes on.
        if ((shape.Width == 0 || shape.Height == 0) && (shape.HasImage || shape is ShapeGroup))
        {
            return;
        }

        RectangleF bounds = node.GetBounds();
        // A rotated inline shape is placed by its content bounds when it has any, since the plain
        // bounds belong to the unrotated slot.
        if (shape.TextWrappingStyle == TextWrappingStyle.Inline && shape.Rotation != 0)
        {
            RectangleF contentBounds = node.LayoutBounds();
            if (!contentBounds.IsEmpty)
            {
                bounds = node.LayoutBounds();
            }
        }

        // For the print-style writer, child images are rendered ahead of time and loaded into the
        // children, so the writer only needs the geometry.
        if (GetUsePsConversion())
        {
            IEnumerator enumerator = shape.ChildObjects.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeObject child = (ShapeObject)enumerator.Current;
                    if (child.HasImage)
                    {
                        Image image = CreateShapeImage(child);
                        if (image != null)
                        {
                            child.ImageData.LoadImage(image);
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
#if WELRITEC_UNSETTLED_SHAPE_DRAWING // ClipController.DrawShape and ShapeObject.GetGeometry are held nowhere (twins FontResolver.8.3:235 GetLayoutContext().RegisterShape(.., GetShapeId()), ParagraphLayouter.13:160, spr_.3.5:198, ___.cs:202 hashed; no body)
            GetPsRenderer().DrawShape(bounds.Location, shape.GetGeometry());
#else
            throw new NotSupportedException("Drawing a shape is not supported.");
#endif
        }
        else
        {
            // Canvas output draws in shape-local coordinates; saving and restoring the state stops
            // the translation from affecting later drawing.
            GraphicsState state = GetCanvas().Save();
            GetCanvas().TranslateTransform(bounds.X, bounds.Y);
#if WELRITEC_UNSETTLED_SHAPE_DRAWING // ShapeObject.Render(Graphics, bool) is held nowhere (twins FontResolver.8.3:241 Draw, ParagraphLayouter.13:166, spr_.3.5:204, ___.cs:208 hashed; no body)
            shape.Render(GetCanvas(), emh());
#else
            throw new NotSupportedException("Drawing a shape is not supported.");
#endif
            GetCanvas().Restore(state);
        }

        // A shape inside a hyperlink field records that link and returns, so its own hyperlink
        // address is then ignored.
        if (shape.OwnerHyperlinkField != null)
        {
            Hyperlink link = new Hyperlink(shape.OwnerHyperlinkField);
            CollectHyperlink(link, node.GetBounds());
            return;
        }

        if (shape.HasHyperlink && !string.IsNullOrEmpty(shape.HyperlinkAddress))
        {
            AddBoundsGroup(shape.HyperlinkAddress, node.GetBounds());
        }
    }

    /// <summary>
    /// Draw picture.
    /// </summary>
    /// <param name="picture">Doc picture object</param>
    /// <param name="node">Layout node of the picture</param>
    /// <param name="applyEffects">Draw the picture with its effects applied</param>
    internal void RenderPicture(DocPicture picture, LayoutBlock node, bool applyEffects)
    {
        if (picture == null)
        {
            return;
        }
        // A picture without image data, or a layout box with no width or height, draws nothing and
        // collects no hyperlink.
        if (!picture.HasImage || node.GetBounds().Width == 0f || node.GetBounds().Height == 0f)
        {
            return;
        }

        SizeF pictureSize = GetPictureSize(picture);
        RectangleF bounds = node.GetBounds();
        RectangleF layoutBounds = bounds;

        // For rotated pictures the drawing box and the layout box differ: inline ones draw at the
        // content location, while floating ones keep the layout size from the content bounds.
        if (picture.Rotation != 0f && !node.LayoutBounds().IsEmpty)
        {
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                bounds = new RectangleF(node.LayoutBounds().Location, bounds.Size);
                layoutBounds = new RectangleF(node.GetBounds().Location, node.LayoutBounds().Size);
            }
            else
            {
                layoutBounds = node.LayoutBounds();
            }
        }

        // Only square-wrapped pictures take the left and top effect extents off the box; the right
        // and bottom extents are always taken off.
        if (picture.TextWrappingStyle == TextWrappingStyle.Square)
        {
            bounds.X += picture.EffectExtentLeft;
            bounds.Y += picture.EffectExtentTop;
            bounds.Width -= picture.EffectExtentLeft;
            bounds.Height -= picture.EffectExtentTop;
            layoutBounds.X += picture.EffectExtentLeft;
            layoutBounds.Y += picture.EffectExtentTop;
            layoutBounds.Width -= picture.EffectExtentLeft;
            layoutBounds.Height -= picture.EffectExtentTop;
        }
        bounds.Width -= picture.EffectExtentRight;
        bounds.Height -= picture.EffectExtentBottom;
        layoutBounds.Width -= picture.EffectExtentRight;
        layoutBounds.Height -= picture.EffectExtentBottom;

        // Missing layout values come in as NaN; the position falls back to zero and the size to
        // the picture's own size.
        if (float.IsNaN(layoutBounds.X))
        {
            bounds.X = 0f;
            layoutBounds.X = 0f;
        }

        // An inline picture in horizontal text is never narrowed below its own width.
        if (float.IsNaN(layoutBounds.Width)
            || (picture.TextWrappingStyle == TextWrappingStyle.Inline
                && layoutBounds.Width < pictureSize.Width
                && !(node.Owner().GetLayoutInfo() as LayoutInfo).IsVerticalText()))
        {
            bounds.Width = pictureSize.Width;
            layoutBounds.Width = pictureSize.Width;
        }

        if (float.IsNaN(layoutBounds.Height))
        {
            bounds.Height = pictureSize.Height;
            layoutBounds.Height = pictureSize.Height;
        }

        // Exactly one save is made here, on the writer or on the canvas, and it is undone after
        // drawing, so every transform and clip set below stays inside this picture.
        GraphicsState canvasState = null;
        TransformMatrix matrix = null;
        if (GetUsePsConversion())
        {
            GetPsRenderer().SaveState();
        }
        else
        {
            canvasState = GetCanvas().Save();
        }

        float angle = 0f;
        float textAngle = 0f;
        RenderState state = new RenderState();

        // In a table cell the canvas is moved to match the cell's text direction; the writer takes
        // no translation here.
        if ((node.Owner().GetLayoutInfo() as LayoutInfo).IsInTableCell())
        {
            TableCell cell = (node.Owner() as DocPicture).OwnerParagraph.OwnerTextBody as TableCell;
            float cellLeft = (cell.LayoutInfo as CellLayoutInfo).GetContentLeft();
            float cellTop = (cell.LayoutInfo as CellLayoutInfo).GetContentTop();
            (cell.LayoutInfo as CellLayoutInfo).Offset();
            float indent = (float)(cell.LayoutInfo as CellLayoutInfo).GetPaddings().GetLeft();
            float offsetY = cellTop - bounds.Y + (bounds.X - cellLeft) + indent;
            if (cell.CellFormat.TextDirection == TextDirection.TopToBottom)
            {
                float offsetX = GetCellInnerWidth(picture) + cellLeft - bounds.Y - bounds.Width - indent;
                if (!GetUsePsConversion())
                {
                    GetCanvas().TranslateTransform(offsetX, offsetY);
                }
            }
            else if (!GetUsePsConversion())
            {
                GetCanvas().TranslateTransform(bounds.Y - cellTop, offsetY);
            }
        }
        else
        {
            Section section = picture.GetOwnerSection();
            if (section != null)
            {
                switch (section.TextDirection)
                {
                    case TextDirection.LeftToRight:
                        state.Direction = WelriTec.Rendering.DrawingTextDirection.BottomToTop;
                        break;
                    case TextDirection.RightToLeftRotated:
                        state.Direction = WelriTec.Rendering.DrawingTextDirection.TopToBottom;
                        break;
                    case TextDirection.RightToLeft:
                        state.Direction = WelriTec.Rendering.DrawingTextDirection.Vertical;
                        break;
                    case TextDirection.TopToBottomRotated:
                        state.Direction = WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation;
                        break;
                }
                SetRotationAngles(state, ref angle, ref textAngle);
            }
        }

        // The clip grows back out by the left and top effect extents so that effects drawn there
        // are kept.
        RectangleF clipRect = bounds;
        clipRect.X -= picture.EffectExtentLeft;
        clipRect.Width += picture.EffectExtentLeft;
        clipRect.Y -= picture.EffectExtentTop;
        clipRect.Height += picture.EffectExtentTop;

        // Rotation is done about the centre of the rotated box: move to the centre, rotate, then
        // move back. The writer builds this as a matrix and the canvas applies it directly.
        if (picture.Rotation != 0f)
        {
            RectangleF rotateBounds = new RectangleF(node.GetBounds().Location, node.LayoutBounds().Size);
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                rotateBounds = node.LayoutBounds();
            }
            clipRect = new RectangleF(clipRect.X, clipRect.Y, layoutBounds.Width + picture.EffectExtentLeft, layoutBounds.Height + picture.EffectExtentTop);

            if (GetUsePsConversion())
            {
                matrix = new TransformMatrix();
                matrix.Translate(rotateBounds.X + rotateBounds.Width / 2f, rotateBounds.Y + rotateBounds.Height / 2f);
                matrix.Rotate(picture.Rotation);
                matrix.Translate(-(rotateBounds.X + rotateBounds.Width / 2f), -(rotateBounds.Y + rotateBounds.Height / 2f));
            }
            else
            {
                GetCanvas().TranslateTransform(rotateBounds.X + rotateBounds.Width / 2f, rotateBounds.Y + rotateBounds.Height / 2f);
                GetCanvas().RotateTransform(picture.Rotation);
                GetCanvas().TranslateTransform(-(rotateBounds.X + rotateBounds.Width / 2f), -(rotateBounds.Y + rotateBounds.Height / 2f));
            }
        }

        if (GetUsePsConversion())
        {
            GetPsRenderer().SetClip(clipRect);
        }
        else if (!(node.Owner().GetLayoutInfo() as LayoutInfo).IsVerticalText())
        {
            // A floating picture drops any earlier clip before clipping to its own box, while an
            // inline one only narrows the current clip.
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                GetCanvas().ResetClip();
            }
            GetCanvas().SetClip(clipRect, CombineMode.Intersect);
        }

        // The drawing box is kept at least one unit wide and high.
        bounds.Width = bounds.Width < 1f ? 1f : bounds.Width;
        bounds.Height = bounds.Height < 1f ? 1f : bounds.Height;
        // The borders are drawn on the box taken before the border line widths and spacing are
        // subtracted, so the image sits inside its border.
        RectangleF borderBounds = bounds;

        // Borders
        if (!picture.Borders.NoBorder)
        {
            if (picture.Rotation != 0f)
            {
                borderBounds = new RectangleF(layoutBounds.Location, bounds.Size);
            }
            Borders borders = picture.Borders;
            float left = borders.Left.LineWidth + borders.Left.Space;
            float right = borders.Right.LineWidth + borders.Right.Space;
            float top = borders.Top.LineWidth + borders.Top.Space;
            float bottom = borders.Bottom.LineWidth + borders.Bottom.Space;
            bounds = new RectangleF(bounds.X + left, bounds.Y + top, bounds.Width - left - right, bounds.Height - top - bottom);
            layoutBounds = new RectangleF(layoutBounds.X + left, layoutBounds.Y + top, layoutBounds.Width - left - right, layoutBounds.Height - top - bottom);
            bounds.Width = bounds.Width < 1f ? 1f : bounds.Width;
            bounds.Height = bounds.Height < 1f ? 1f : bounds.Height;
        }

        if (applyEffects)
        {
            Image effectImage = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
            if (GetUsePsConversion())
            {
                if ((node.Owner().GetLayoutInfo() as LayoutInfo).IsVerticalText())
                {
                    GetPsRenderer().SaveState();
                    PointF offset = RotatePointQuarter(new PointF(bounds.X, bounds.Y), 0f, 0);
                    matrix = CreateTransformWithOffset(state, bounds.X, bounds.Y, ref offset, textAngle, true, bounds.Height);
                    GetPsRenderer().DrawImage(effectImage, new RectangleF(0f, 0f, bounds.Height, bounds.Width), matrix);
                    GetPsRenderer().RestoreState();
                }
                else if (matrix != null)
                {
                    GetPsRenderer().SaveState();
                    GetPsRenderer().DrawImage(effectImage, new RectangleF(bounds.Location, layoutBounds.Size), matrix);
                    GetPsRenderer().RestoreState();
                }
                else
                {
                    GetPsRenderer().DrawImage(effectImage, bounds);
                }
            }
            else
            {
                RectangleF rotatedClip = new RectangleF(-picture.EffectExtentLeft, -picture.EffectExtentTop, clipRect.Height, clipRect.Width);
                GraphicsState outerState = GetCanvas().Save();
                // For text at 90 or 270 degrees the whole canvas is turned and moved back by its
                // width or height so that the page stays in view.
                if (textAngle == 90f)
                {
                    GetCanvas().TranslateTransform(0f, 0f);
                    GetCanvas().RotateTransform(textAngle);
                    GetCanvas().TranslateTransform(0f, -pageSize.Width);
                }
                else if (textAngle == 270f)
                {
                    GetCanvas().TranslateTransform(0f, 0f);
                    GetCanvas().RotateTransform(textAngle);
                    GetCanvas().TranslateTransform(-pageSize.Height, 0f);
                }

                GraphicsState innerState = GetCanvas().Save();
                // When the page and the text angle differ, the image is drawn at the origin of a
                // rotated frame with width and height swapped, matching the swapped rotated clip.
                if (angle == 270f && textAngle == 0f)
                {
                    GetCanvas().TranslateTransform(bounds.X, bounds.Y);
                    GetCanvas().RotateTransform(angle);
                    GetCanvas().TranslateTransform(-bounds.Height, 0f);
                    GetCanvas().SetClip(rotatedClip, CombineMode.Intersect);
                    GetCanvas().DrawImage(effectImage, 0, 0);
                }
                else if (angle == 0f && textAngle == 90f)
                {
                    GetCanvas().TranslateTransform(bounds.X, bounds.Y);
                    GetCanvas().RotateTransform(-textAngle);
                    GetCanvas().TranslateTransform(-bounds.Height, 0f);
                    GetCanvas().SetClip(rotatedClip, CombineMode.Intersect);
                    GetCanvas().DrawImage(effectImage, 0, 0);
                }
                else
                {
                    if ((node.Owner().GetLayoutInfo() as LayoutInfo).IsVerticalText())
                    {
                        GetCanvas().SetClip(clipRect, CombineMode.Intersect);
                    }
                    GetCanvas().DrawImage(effectImage, new RectangleF(bounds.Location, layoutBounds.Size));
                }
                GetCanvas().Restore(innerState);
                GetCanvas().Restore(outerState);
            }
            // The effect image is made for this call alone and is disposed once drawn.
            effectImage.Dispose();
        }
        else
        {
            Image image = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
            using (Image scaled = ScaleImage(image, bounds.Width, bounds.Height))
            {
                if (GetUsePsConversion())
                {
                    GetPsRenderer().DrawImage(image, bounds);
                }
                else
                {
                    GetCanvas().DrawImage(scaled, bounds);
                }
            }
            image.Dispose();
        }

        // The clip is cleared before the saved state comes back, and the borders are drawn after
        // that, so they are not clipped to the picture.
        if (GetUsePsConversion())
        {
            GetPsRenderer().ResetClip();
        }
        else
        {
            GetCanvas().ResetClip();
        }

        if (GetUsePsConversion())
        {
            GetPsRenderer().RestoreState();
        }
        else
        {
            GetCanvas().Restore(canvasState);
        }

        if (!picture.Borders.NoBorder)
        {
            DrawBorders(picture.Borders, borderBounds);
        }

        if (picture.OwnerHyperlinkField != null)
        {
            Hyperlink link = new Hyperlink(picture.OwnerHyperlinkField);
            CollectHyperlink(link, node.GetBounds());
        }
    }

    /// <summary>
    /// Redraws the image into a bitmap of a suitable resolution.
    /// </summary>
    /// <param name="image">Source image, disposed after drawing</param>
    /// <param name="resolution">Horizontal and vertical resolution of the source image</param>
    private Bitmap ScaleImage(Image image, SizeF resolution)
    {
        // The horizontal resolution becomes the target dpi, so scaleX starts at 1 and only the
        // vertical axis is stretched to square the pixels; a 96x192 source keeps its width and
        // halves its height.
        int dpi = (int)resolution.Width;
        float scaleY = dpi / resolution.Height;
        float scaleX = dpi / resolution.Width;
        int width = (int)(image.Size.Width * scaleX);
        int height = (int)(image.Size.Height * scaleY);

        // Low resolutions are raised by a whole multiple toward 150; for 96 dpi the factor 150/96
        // is 1, the division has a remainder and 1 is odd, so it becomes 2 and the target is 192
        // dpi. For 72 dpi the factor is 2, even, so the target is 144 dpi.
        if (dpi < 150)
        {
            int factor = 150 / dpi;
            if (150 % dpi != 0 && factor % 2 != 0)
            {
                factor++;
            }
            dpi *= factor;
            scaleY = dpi / resolution.Height;
            scaleX = dpi / resolution.Width;
            width = (int)(image.Size.Width * scaleX);
            height = (int)(image.Size.Height * scaleY);
        }

        // An oversized result restarts from 300 dpi and halves the dpi until the area fits, giving
        // 300, 150, 75 and so on; integer halving reaches zero if nothing fits, and then the scale
        // factors and sizes become zero.
        if (IsAreaTooLarge(width, height))
        {
            dpi = 300;
            scaleY = dpi / resolution.Height;
            scaleX = dpi / resolution.Width;
            width = (int)(image.Size.Width * scaleX);
            height = (int)(image.Size.Height * scaleY);
            while (IsAreaTooLarge(width, height))
            {
                dpi /= 2;
                scaleY = dpi / resolution.Height;
                scaleX = dpi / resolution.Width;
                width = (int)(image.Size.Width * scaleX);
                height = (int)(image.Size.Height * scaleY);
            }
        }

        // The image is drawn at its own size and its resolution is not set to match the new dpi,
        // so the result depends on GDI+ placing the image by its physical size.
        Bitmap bitmap = new Bitmap(width, height);
        bitmap.SetResolution((float)dpi, (float)dpi);
        using (Graphics graphics = GetGraphics(bitmap))
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, 0, 0);
            // The source image is disposed here, so callers must not use it after this call.
            image.Dispose();
        }
        return bitmap;
    }

    public Graphics GetGraphics(Image image)
    {
        return Graphics.FromImage(image);
    }

    /// <summary>
    /// The print-style writer receives the image unchanged, so only canvas output is resampled.
    /// </summary>
    private Image PrepareImage(Image image)
    {
        if (GetUsePsConversion())
        {
            return image;
        }
        if (image == null)
        {
            return null;
        }
        return ScaleImage(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
    }
}
