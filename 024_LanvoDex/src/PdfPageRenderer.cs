using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

using LanvoDex;
using LanvoDex.Actions;

internal class PdfPageRenderer
{
    private ProgressChangedHandler progressChanged;

    internal PdfPageRenderer()
    {
        ElementStore.Initialize(true);
    }

    private PageSizeItem RenderPage(PageSizeItem page, int index, ConversionOptionsStore options, int retries)
    {
        PageSizeItem result;

        try
        {
            ContentRenderer renderer = new ContentRenderer();
            renderer.renderOptions = options;
            renderer.allowDownscale = options.FallbackProvider() == null;
            renderer.pageRotation = page.RotationAngle;
            result = renderer.TakeResult(page);
        }
        catch (Exception ex)
        {
            if (retries < 0 || options.FallbackProvider() == null || !(ex is OutOfMemoryException || ex is ArgumentException))
            {
                throw;
            }

            result = RenderPage((PageSizeItem)((IExceptionMapper)options.FallbackProvider()).Map(index, ex), index, options, retries - 1);
        }

        return result;
    }

    public void RenderPages(ArrayList pages, IPageWriter writer, ConversionOptionsStore options)
    {
#if LANVODEX_FLOW_ENGINE // needs the PDF-to-flow engine FlowDocumentBuilder2, out of the build (its closure is the ~7,000-file CSS/Word part, LanvoDex.Layout.props); the default HTML export (embedded SVG) does not come here
        FlowDocumentBuilder2 builder = new FlowDocumentBuilder2(options);
        int index = 0;

        foreach (PageSizeItem page in pages)
        {
            index++;
            PageSizeItem rendered = page;

            if (options.RenderPageContent())
            {
                rendered = RenderPage(page, index, options, 5);
            }

            builder.ApplyRecognition(rendered);
            ReportProgress(index, pages.Count);
        }

        if (builder.Context() == null)
        {
            throw new InvalidOperationException(PdfNamedAction.GetString("", 7));
        }

        if (writer != null)
        {
            builder.Context().WriteTo(writer);
        }
#else
    	throw new NotSupportedException();
#endif
    }

    private void ReportProgress(int current, int total)
    {
        if (progressChanged != null)
        {
            progressChanged(this, new ProgressEventArgs(current, total));
        }
    }

    public void AddProgressHandler(ProgressChangedHandler handler)
    {
        ProgressChangedHandler current = progressChanged;
        ProgressChangedHandler previous;

        do
        {
            previous = current;
            ProgressChangedHandler combined = (ProgressChangedHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref progressChanged, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveProgressHandler(ProgressChangedHandler handler)
    {
        ProgressChangedHandler current = progressChanged;
        ProgressChangedHandler previous;

        do
        {
            previous = current;
            ProgressChangedHandler remaining = (ProgressChangedHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref progressChanged, remaining, previous);
        }
        while (current != previous);
    }

    internal class ContentRenderer : ExportState
    {
        private const float DownscaleFactor = 0.6666667f;

        private float pageHeight;
        internal ConversionOptionsStore renderOptions;
        internal PageSizeItem currentContainer;
        internal PdfPageRotateAngle pageRotation;

        private Stack elementStack = new Stack();
        private Stack transformStack = new Stack();
        internal bool allowDownscale = true;
        private Stack clipStack = new Stack();

        public ContentRenderer()
        {
        }

        public PageSizeItem TakeResult(PageSizeItem page)
        {
            page.Accept(this);

            PageSizeItem result = elementStack.Pop() as PageSizeItem;

            if (result == null)
            {
                throw new ArgumentException(PdfNamedAction.GetString("", 7));
            }

            return result;
        }

        public override void Visit(PageSizeItem page)
        {
            currentContainer = new PageSizeItem(page.Width, page.Height);
            elementStack.Push(currentContainer);
            pageHeight = page.Height;
        }

        public override void Leave(PageSizeItem page)
        {
        }

        public override void Visit(LayoutElement2 group)
        {
            if (group.Clip() != null)
            {
                PagePathBuilder builder = new PagePathBuilder();
                group.Clip().Accept(builder);

                if (builder.Path() != null)
                {
                    RectangleF bounds = builder.Path().GetBounds(CurrentTransform().ToMatrix());
                    clipStack.Push(bounds);
                }
            }

            transformStack.Push(group.Page() != null ? group.Page() : new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));

            LayoutElement2 copy = new LayoutElement2();
            copy.SetParentElement(group.Page());
            copy.SetClipRegion(group.Clip());

            ((ContainerNode2)elementStack.Peek()).Add3(copy);
            elementStack.Push(copy);
        }

        public override void Leave(LayoutElement2 group)
        {
            if (group.Clip() != null && clipStack.Count > 0)
            {
                clipStack.Pop();
            }

            if (transformStack.Count > 0)
            {
                transformStack.Pop();
            }

            elementStack.Pop();
        }

        private TransformMatrix CurrentTransform()
        {
            TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);

            foreach (TransformMatrix matrix in transformStack)
            {
                result.Multiply(matrix, MatrixOrder.Append);
            }

            return result;
        }

        private RectangleF CurrentClipBounds()
        {
            if (clipStack.Count > 0)
            {
                return (RectangleF)clipStack.Peek();
            }

            return RectangleF.Empty;
        }

        public override void Visit(PageTextNode text)
        {
            if (text.Transform() == null)
            {
                if (renderOptions.FlipYAxis())
                {
                    text.SetTransform(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight));
                }
                else
                {
                    text.SetTransform(CurrentTransform());
                }
            }
            else
            {
                text.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);

                if (renderOptions.FlipYAxis())
                {
                    text.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
                }
                else
                {
                    text.Transform().Multiply(CurrentTransform(), MatrixOrder.Append);
                }
            }

            TransformMatrix transform = text.Transform();
            PointF position = text.Transform().TransformPoint(text.Origin());
            float fontSize = (Math.Abs(transform.M11()) + Math.Abs(transform.M22())) / 2f * text.Font().Size;

            ScaledFont font;

            if (renderOptions.UseEmbeddedFonts() && text.Font().FontProgram != null)
            {
                font = new ScaledFont(fontSize, text.Font().Style, text.Font().FontProgram);
            }
            else
            {
                font = FontFactory3.Instance().CreateFont(text.Font().FamilyName, fontSize, text.Font().Style);
            }

            float wholeSize = (float)Math.Floor((double)font.Size);
            float originalSize = font.Size;
            float fraction = font.Size - wholeSize;

            if (font.Size == 0f)
            {
                return;
            }

            if (fraction <= 0.25)
            {
                font.Size = wholeSize;
            }
            else if (fraction <= 0.75)
            {
                font.Size = wholeSize + 0.5f;
            }
            else
            {
                font.Size = wholeSize + 1f;
            }

            bool splitGlyphs = text.Kind() != null && text.Kind().Equals(PdfNamedAction.GetString("", 11));
            RectangleF clipBounds = CurrentClipBounds();

            if (splitGlyphs)
            {
                if (text.Spacing() != null)
                {
                    StyleBase glyphSpacing = new StyleBase(text.Spacing());
                    float advanceSum = 0f;

                    for (int n = 0; n < glyphSpacing.Count(); n++)
                    {
                        float advance = glyphSpacing.Advance(n);
                        float sourceWidth = text.Font().MeasureText(text.Text()[n].ToString()).Width;
                        float offset = glyphSpacing.Offset(n);
                        PointF glyphPosition = new PointF(position.X + Math.Abs(transform.M11() * offset) + Math.Abs(transform.M11() * advanceSum), position.Y);

                        SizeF glyphSize = font.MeasureText(text.Text()[n].ToString());
                        glyphSize = new SizeF(Math.Abs(transform.M11() * sourceWidth), glyphSize.Height);

                        if (glyphSize.Width == 0f)
                        {
                            glyphSize.Width = transform.M11() * advance;
                        }

                        bool visible = clipBounds.IsEmpty || !RectangleF.Intersect(clipBounds, new RectangleF(glyphPosition, glyphSize)).IsEmpty;

                        if (visible && (text.Text()[n] != ' ' || glyphSize.Width < font.CharWidth(32)))
                        {
                            PageTextNode glyph = new PageTextNode(font, text.FillColor(), text.StrokeColor(), glyphPosition, text.Text()[n].ToString(), glyphSize, text.Flags());
                            glyph.SetAttributes(text.Attributes());
                            glyph.SetAnnotation(text.Annotation());
                            currentContainer.Add3(glyph);
                        }

                        advanceSum += advance;
                    }

                    return;
                }

                SizeF measured = font.MeasureText(text.Text());
                SizeF currentSize = text.Size();

                if (currentSize.Width == 0f || currentSize.Height == 0f)
                {
                    text.SetSize(measured);
                }
                else if (measured.Width / text.Size().Width > 2f)
                {
                    text.SetSize(measured);
                }
                else if (measured.Height / text.Size().Height > 2f)
                {
                    text.SetSize(new SizeF(text.Size().Width, measured.Height));
                }

                if (!clipBounds.IsEmpty && RectangleF.Intersect(clipBounds, new RectangleF(position, text.Size())).IsEmpty)
                {
                    return;
                }

                PageTextNode whole = new PageTextNode(font, text.FillColor(), text.StrokeColor(), position, text.Text(), text.Size(), text.Flags());
                whole.SetAttributes(text.Attributes());
                currentContainer.Add3(whole);
                return;
            }

            if (text.Spacing() != null)
            {
                StyleBase spacing = new StyleBase(text.Spacing());
                float totalWidth = 0f;
                string visibleText = string.Empty;

                for (int index = 0; index < spacing.Count(); index++)
                {
                    float charWidth;
                    float advance = spacing.Advance(index);

                    if (advance > 0f)
                    {
                        charWidth = advance;
                    }
                    else
                    {
                        charWidth = text.Font().MeasureText(text.Text()[index].ToString()).Width;
                    }

                    if (advance != 0f && index == 0 && text.Text()[0] == ' ')
                    {
                        position = new PointF(position.X + Math.Abs(transform.M11() * advance), position.Y);
                    }
                    else
                    {
                        visibleText = visibleText + text.Text()[index];
                    }

                    float offset = spacing.Offset(index);

                    if (offset != 0f)
                    {
                        if (index == 0)
                        {
                            position = new PointF(position.X + Math.Abs(transform.M11() * offset), position.Y);
                        }

                        if (index == spacing.Count() - 1)
                        {
                            charWidth += offset;
                        }
                    }

                    totalWidth += charWidth;
                }

                text.SetText(visibleText);
                float sizeRatio = 1f - (originalSize - font.Size) / font.Size;
                text.SetSize(new SizeF(Math.Abs(transform.M11() * totalWidth * sizeRatio), text.Size().Height));
            }
            else
            {
                SizeF measured = font.MeasureText(text.Text());
                SizeF currentSize = text.Size();

                if (currentSize.Width == 0f || currentSize.Height == 0f)
                {
                    text.SetSize(measured);
                }
                else if (measured.Width / text.Size().Width > 2f)
                {
                    text.SetSize(measured);
                }
                else if (measured.Height / text.Size().Height > 2f)
                {
                    text.SetSize(new SizeF(text.Size().Width, measured.Height));
                }
            }

            PageTextNode element = new PageTextNode(font, text.FillColor(), text.StrokeColor(), position, text.Text(), text.Size(), text.Flags());
            LayoutElement2 group = elementStack.Peek() as LayoutElement2;

            if (group != null)
            {
                element.SetClip(group.Clip());
            }

            currentContainer.Add3(element);
        }

        public override void Visit(LineShape line)
        {
            LineShape copy = new LineShape(line.FillMode());
            copy.SetPen(line.Pen());
            copy.SetBrush(line.Brush());
            copy.SetClip(line.Clip());
            copy.SetTransform(line.Transform());

            if (copy.Transform() == null)
            {
                copy.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }

            if (renderOptions.FlipYAxis())
            {
                copy.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
            }

            ((ContainerNode2)elementStack.Peek()).Add3(copy);
            elementStack.Push(copy);
        }

        public override void Leave(LineShape line)
        {
            elementStack.Pop();
        }

        public override void Visit(PdfPath2 path)
        {
            PdfPath2 copy = new PdfPath2();
            copy.SetClosed(path.IsClosed());

            ((ContainerNode2)elementStack.Peek()).Add3(copy);
            elementStack.Push(copy);
        }

        public override void Leave(PdfPath2 path)
        {
            elementStack.Pop();
        }

        public override void Visit(PointPath points)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(points);
        }

        public override void Visit(BezierSegment segment)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(segment);
        }

        private Bitmap CreateBitmap(int width, int height, PixelFormat format, TransformMatrix scale, int retries)
        {
            int actualWidth = width;
            int actualHeight = height;
            Bitmap bitmap = CreateBitmap(ref actualWidth, ref actualHeight, format, retries);

            if (actualWidth != width || actualHeight != height)
            {
                scale.Concat(new TransformMatrix((float)actualWidth / (float)width, 0f, 0f, (float)actualHeight / (float)height, 0f, 0f));
            }

            return bitmap;
        }

        private Bitmap CreateBitmap(ref int width, ref int height, PixelFormat format, int retries)
        {
            try
            {
                return new Bitmap(width, height, format);
            }
            catch (Exception ex)
            {
                if (!allowDownscale || retries <= 0 || !(ex is OutOfMemoryException || ex is ArgumentException))
                {
                    throw;
                }

                width = (int)(width * DownscaleFactor);
                height = (int)(height * DownscaleFactor);
                return CreateBitmap(ref width, ref height, format, retries - 1);
            }
        }

        private float RoundNearZero(float value)
        {
            if (Math.Abs(value) < 0.02)
            {
                return 0f;
            }

            return value;
        }

        private TransformMatrix Snap(TransformMatrix matrix)
        {
            return new TransformMatrix(RoundNearZero(matrix.M11()), RoundNearZero(matrix.M12()), RoundNearZero(matrix.M21()), RoundNearZero(matrix.M22()), 0f, 0f);
        }

        public void DrawImageElement(PaperImage image)
        {
            if (renderOptions.FlipYAxis())
            {
                DrawRotatedImage(image);
                return;
            }

            try
            {
                TransformMatrix transform = CurrentTransform();
                TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                TransformMatrix snapped = Snap(transform);

                if (snapped.M12() == 0f && snapped.M21() == 0f
                    && ((snapped.M11() > 0f && snapped.M22() > 0f)
                        || (snapped.M11() < 0f && snapped.M22() < 0f)
                        || (snapped.M11() > 0f && snapped.M22() < 0f)))
                {
                    flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
                }

                Matrix imageMatrix = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
                imageMatrix.Multiply(new Matrix(flip.M11(), flip.M12(), flip.M21(), flip.M22(), 0f, 0f));
                imageMatrix.Multiply(new Matrix(1f / image.Size.Width, 0f, 0f, -1f / image.Size.Height, 0f, 0f));

                RectangleF imageRect = new RectangleF(0f, 0f, image.Size.Width, image.Size.Height);
                PointF[] corners = new PointF[] { new PointF(imageRect.Left, imageRect.Top), new PointF(imageRect.Right, imageRect.Top), new PointF(imageRect.Left, imageRect.Bottom), new PointF(imageRect.Right, imageRect.Bottom) };

                float minX = 0f, minY = 0f, maxX = 0f, maxY = 0f;

                Matrix placement = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
                placement.TransformPoints(corners);

                foreach (PointF point in corners)
                {
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float width = Math.Abs(maxX - minX);
                float height = Math.Abs(maxY - minY);

                corners = new PointF[] { new PointF(imageRect.Left, imageRect.Top), new PointF(imageRect.Right, imageRect.Top), new PointF(imageRect.Left, imageRect.Bottom), new PointF(imageRect.Right, imageRect.Bottom) };
                imageMatrix.TransformPoints(corners);

                minX = 0f;
                minY = 0f;
                maxX = 0f;
                maxY = 0f;

                foreach (PointF point in corners)
                {
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float boundsWidth = Math.Abs(maxX - minX);
                float boundsHeight = Math.Abs(maxY - minY);
                float resolution = Math.Max(image.Size.Width, image.Size.Height) / Math.Max(boundsWidth, boundsHeight);
                float scaledWidth = boundsWidth * resolution;
                float scaledHeight = boundsHeight * resolution;
                int pixelWidth = (int)Math.Ceiling((double)scaledWidth);
                int pixelHeight = (int)Math.Ceiling((double)scaledHeight);
                float roundingX = pixelWidth / scaledWidth;
                float roundingY = pixelHeight / scaledHeight;

                bool rotated = imageMatrix.Elements[1] != 0f && imageMatrix.Elements[2] != 0f;
                Image source = LoadImage(image.ImageData, rotated);
                TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);

                PixelFormat format = !rotated && source.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
                Bitmap bitmap = CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5);

                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    imageMatrix.Multiply(new Matrix(resolution * bitmapScale.M11() * roundingX, 0f, 0f, resolution * bitmapScale.M22() * roundingY, 0f, 0f));
                    float[] elements = imageMatrix.Elements;
                    graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * resolution * bitmapScale.M11() * roundingX, -minY * resolution * bitmapScale.M22() * roundingY);
                    graphics.DrawImage(source, 0, 0);
                }

                float offsetY = 0f;
                float offsetX = 0f;

                if (snapped.M22() < 0f && snapped.M11() < 0f)
                {
                    offsetY = -height;
                    offsetX = -width;
                }
                else if (snapped.M21() < 0f)
                {
                    offsetX = -width;
                }
                else if ((snapped.M12() < 0f && snapped.M21() > 0f)
                    || (snapped.M11() > 0f && snapped.M22() < 0f && snapped.M12() == 0f && snapped.M21() == 0f))
                {
                    offsetY = -height;
                }

                PaperImage placed = new PaperImage(new PointF(transform.OffsetX() - transform.M12() + minX + offsetX, transform.OffsetY() - transform.M22() + minY + offsetY), new SizeF(width, height), EncodeBitmap(bitmap));
                ((ContainerNode2)elementStack.Peek()).Add3(placed);
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.ImageData = null;
                }

                throw;
            }
        }

        public void DrawRotatedImage(PaperImage image)
        {
            try
            {
                TransformMatrix transform = CurrentTransform();
                PaperImage placed = null;
                TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight);

                Matrix imageMatrix = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
                imageMatrix.Multiply(new Matrix(flip.M11(), flip.M12(), flip.M21(), flip.M22(), 0f, 0f));
                imageMatrix.Multiply(new Matrix(1f / image.Size.Width, 0f, 0f, -1f / image.Size.Height, 0f, 0f));

                RectangleF imageRect = new RectangleF(0f, 0f, image.Size.Width, image.Size.Height);
                PointF[] corners = new PointF[] { new PointF(imageRect.Left, imageRect.Top), new PointF(imageRect.Right, imageRect.Top), new PointF(imageRect.Left, imageRect.Bottom), new PointF(imageRect.Right, imageRect.Bottom) };
                imageMatrix.TransformPoints(corners);

                float minX = 0f, minY = 0f, maxX = 0f, maxY = 0f;

                foreach (PointF point in corners)
                {
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float width = Math.Abs(maxX - minX);
                float height = Math.Abs(maxY - minY);
                float resolution = Math.Max(image.Size.Width, image.Size.Height) / Math.Max(width, height);
                float scaledWidth = width * resolution;
                float scaledHeight = height * resolution;
                int pixelWidth = (int)Math.Ceiling((double)scaledWidth);
                int pixelHeight = (int)Math.Ceiling((double)scaledHeight);
                float roundingX = pixelWidth / scaledWidth;
                float roundingY = pixelHeight / scaledHeight;

                bool rotated = imageMatrix.Elements[1] != 0f && imageMatrix.Elements[2] != 0f;
                Image source = LoadImage(image.ImageData, rotated);
                TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);

                PixelFormat format = !rotated && source.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;

                using (Bitmap bitmap = CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        imageMatrix.Multiply(new Matrix(resolution * bitmapScale.M11() * roundingX, 0f, 0f, resolution * bitmapScale.M22() * roundingY, 0f, 0f));
                        float[] elements = imageMatrix.Elements;
                        graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * resolution * bitmapScale.M11() * roundingX, -minY * resolution * bitmapScale.M22() * roundingY);
                        graphics.DrawImage(source, 0, 0);

                        float top = pageHeight - transform.OffsetY() - transform.M22() + minY;

                        switch (pageRotation)
                        {
                            case PdfPageRotateAngle.RotateAngle0:
                            case PdfPageRotateAngle.RotateAngle180:
                                if (transform.M12() < 0f && Math.Abs(transform.M12()) > 1e-06)
                                {
                                    placed = new PaperImage(new PointF(transform.OffsetX(), top), new SizeF(width, height), EncodeBitmap(bitmap));
                                }
                                else
                                {
                                    placed = new PaperImage(new PointF(transform.OffsetX() - transform.M12() + minX, top), new SizeF(width, height), EncodeBitmap(bitmap));
                                }
                                break;
                            case PdfPageRotateAngle.RotateAngle90:
                                placed = new PaperImage(new PointF(transform.OffsetX(), top), new SizeF(width, height), EncodeBitmap(bitmap));
                                break;
                            case PdfPageRotateAngle.RotateAngle270:
                                placed = new PaperImage(new PointF(transform.OffsetX() + transform.M21(), top), new SizeF(width, height), EncodeBitmap(bitmap));
                                break;
                        }

                        ((ContainerNode2)elementStack.Peek()).Add3(placed);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.ImageData = null;
                }

                throw;
            }
        }

        private Image LoadImage(byte[] data, bool needsAlpha)
        {
            Image source = Image.FromStream(new MemoryStream(data));
            Image result = new Bitmap(source.Width, source.Height, !needsAlpha && source.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);

            Graphics graphics = Graphics.FromImage(result);
            graphics.DrawImage(source, 0, 0, source.Width, source.Height);
            graphics.Dispose();
            source.Dispose();

            return result;
        }

        private byte[] EncodeBitmap(Bitmap bitmap)
        {
            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
            }
            else
            {
                bitmap.Save(stream, ImageFormat.Png);
            }

            return stream.ToArray();
        }

        public override void Visit(PaperImage image)
        {
            DrawImageElement(image);
        }

        public override void Visit(ClippedShape shape)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(shape);
        }

        public override void Visit(ContentControlPart part)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(part);
        }

        public override void Visit(MultiLineText text)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(text);
        }

        public override void Visit(TextBlockElement block)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(block);
        }

        public override void Visit(ArcSegment2 segment)
        {
            ((ContainerNode2)elementStack.Peek()).Add3(segment);
        }
    }
}
