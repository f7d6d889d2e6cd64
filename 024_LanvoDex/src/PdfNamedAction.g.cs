using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;

internal class PdfPageRenderer
{
    private ProgressHandler2 progressChanged;

    internal PdfPageRenderer()
    {
        ElementTable.ᜀ(true);
    }

    /// <summary>
    /// Starts rendering of page.
    /// </summary>
    private RenderContext RenderPage(RenderContext page, int pageIndex, PageOptions options, int retryCount)
    {
        ContentRenderer renderer;
        RenderContext result;

        try
        {
            renderer = new ContentRenderer();
            renderer.renderOptions = options;
            renderer.canRetry = options.ᜂ() == null;
            renderer.rotation = page.ᜄ();
            result = renderer.CollectResult(page);
        }
        catch (Exception ex)
        {
            if (retryCount >= 0 && options.ᜂ() != null && (ex is OutOfMemoryException || ex is ArgumentException))
            {
                result = this.RenderPage((RenderContext) ((IErrorHandler) options.ᜂ()).HandleError(pageIndex, ex), pageIndex, options, retryCount - 1);
            }
            else
            {
                throw;
            }
        }

        return result;
    }

    public void ProcessItems(ArrayList items, sprᤴ target, PageOptions options)
    {
        RenderContext item = null;
        RenderContext rendered = null;
        IDisposable disposable;

        sprḇ converter = new sprḇ(options);
        int index = 0;
        IEnumerator enumerator = items.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                item = (RenderContext) enumerator.Current;
                index++;
                rendered = item;

                if (options.ᜄ())
                {
                    rendered = this.RenderPage(item, index, options, 5);
                }

                converter.Render(rendered);
                this.OnProgressChanged(index, items.Count);
            }
        }
        finally
        {
            disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        if (converter.Context() == null)
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("IssetIsEmpty", 0));
        }

        if (target != null)
        {
            converter.Context().ᜀ(target);
        }
    }

    private void OnProgressChanged(int current, int total)
    {
        if (this.progressChanged != null)
        {
            this.progressChanged(this, new ProgressEventArgs(current, total));
        }
    }

    [SpecialName]
    public void add_ProgressChanged(ProgressHandler2 value)
    {
        ProgressHandler2 previous;
        ProgressHandler2 current = this.progressChanged;

        do
        {
            previous = current;
            ProgressHandler2 combined = (ProgressHandler2) Delegate.Combine(previous, value);
            current = Interlocked.CompareExchange<ProgressHandler2>(ref this.progressChanged, combined, previous);
        }
        while (previous != current);
    }

    [SpecialName]
    public void remove_ProgressChanged(ProgressHandler2 value)
    {
        ProgressHandler2 previous;
        ProgressHandler2 current = this.progressChanged;

        do
        {
            previous = current;
            ProgressHandler2 remaining = (ProgressHandler2) Delegate.Remove(previous, value);
            current = Interlocked.CompareExchange<ProgressHandler2>(ref this.progressChanged, remaining, previous);
        }
        while (previous != current);
    }

    internal class ContentRenderer : IShapeVisitor
    {
        private const float ScaleDownFactor = 0.6666667f;

        private Stack elementStack = new Stack();

        private Stack transformStack = new Stack();

        internal bool canRetry = true;

        /// <summary>
        /// Height of page.
        /// Default value: 0.
        /// </summary>
        private float pageHeight;

        internal PageOptions renderOptions;

        internal RenderContext currentGroup;

        private Stack clipBounds = new Stack();

        /// <summary>
        /// Page rotate angle
        /// </summary>
        internal PdfPageRotateAngle rotation;

        public RenderContext CollectResult(RenderContext context)
        {
            ((ContentElement) context).Accept(this);
            RenderContext result = this.elementStack.Pop() as RenderContext;

            if (result == null)
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("IssetIsEmpty", 2));
            }
            return result;
        }

        public override void BeginGroup(RenderContext context)
        {
            this.currentGroup = new RenderContext(context.ᜅ(), context.ᜁ());
            this.elementStack.Push(this.currentGroup);
            this.pageHeight = context.ᜁ();
        }

        public override void EndGroup(RenderContext context)
        {
        }

        public override void VisitForm(ShapeGroup2 form)
        {
            if (form.ᜃ() != null)
            {
                GraphicsPathBuilder builder = new GraphicsPathBuilder();
                ((ContentElement) form.ᜃ()).Accept(builder);

                if (builder.Path() != null)
                {
                    RectangleF bounds = builder.Path().GetBounds(this.GetTotalTransform().ᜏ());
                    this.clipBounds.Push(bounds);
                }
            }

            this.transformStack.Push(TransformMatrix3.ᜀ(form.ᜀ(), (TransformMatrix3) null) ? form.ᜀ() : new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f));

            ShapeGroup2 group = new ShapeGroup2();
            group.ᜀ(form.ᜀ());
            group.ᜀ(form.ᜃ());
            ((sprἝ) this.elementStack.Peek()).Add(group);
            this.elementStack.Push(group);
        }

        public override void EndForm(ShapeGroup2 form)
        {
            if (form.ᜃ() != null)
            {
                if (this.clipBounds.Count > 0)
                {
                    this.clipBounds.Pop();
                }
            }

            if (this.transformStack.Count > 0)
            {
                this.transformStack.Pop();
            }

            this.elementStack.Pop();
        }

        private TransformMatrix3 GetTotalTransform()
        {
            TransformMatrix3 total = new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f);
            IEnumerator enumerator = this.transformStack.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    TransformMatrix3 transform = (TransformMatrix3) enumerator.Current;
                    total.ᜀ(transform, MatrixOrder.Append);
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
            return total;
        }

        private RectangleF GetCurrentClip()
        {
            if (this.clipBounds.Count > 0)
            {
                return (RectangleF) this.clipBounds.Peek();
            }
            return RectangleF.Empty;
        }

        public override void VisitText(TextElement2 text)
        {
            TransformMatrix3 transform;
            PointF location;
            float fontSize;
            FontMetrics font;
            float wholeSize, originalSize, fraction;
            bool isNullBrush;
            RectangleF clip;

            if (TransformMatrix3.ᜁ(text.Transform(), (TransformMatrix3) null))
            {
                if (this.renderOptions.ᜈ())
                {
                    text.Transform(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, this.pageHeight));
                }
                else
                {
                    text.Transform(this.GetTotalTransform());
                }
            }
            else
            {
                text.Transform().ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);

                if (this.renderOptions.ᜈ())
                {
                    text.Transform().ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
                }
                else
                {
                    text.Transform().ᜀ(this.GetTotalTransform(), MatrixOrder.Append);
                }
            }

            transform = text.Transform();
            location = text.Transform().ᜀ(text.Location());
            fontSize = (Math.Abs(transform.ᜐ()) + Math.Abs(transform.ᜌ())) / 2f * text.Page().Size();

            if (this.renderOptions.ᜁ() && text.Page().Font() != null)
            {
                font = new FontMetrics(fontSize, text.Page().ᜂ(), text.Page().Font());
            }
            else
            {
                font = ((FontFactory) FontFactory2.get_Instance()).CreateFont(text.Page().FamilyName(), fontSize, text.Page().ᜂ());
            }

            wholeSize = (float) Math.Floor((double) font.Size());
            originalSize = font.Size();
            fraction = font.Size() - wholeSize;

            if (font.Size() == 0f)
            {
                return;
            }

            if (fraction <= 0.25)
            {
                font.ᜀ(wholeSize);
            }
            else if (fraction <= 0.75)
            {
                font.ᜀ(wholeSize + 0.5f);
            }
            else
            {
                font.ᜀ(wholeSize + 1f);
            }

            isNullBrush = text.Tag() != null && text.Tag().Equals(PdfNamedAction.DecodeString("NullBrush", 1));
            clip = this.GetCurrentClip();

            if (isNullBrush)
            {
                if (text.Link() != null)
                {
                    PathBuilder2.FormatterBase formatter = new PathBuilder2.FormatterBase(text.Link());
                    float offset = 0f;

                    for (int index = 0; index < formatter.gxb(); index++)
                    {
                        PointF charLocation = location;
                        float advance = formatter.ᜂ(index);
                        float charWidth = text.Page().MeasureText(text.Text()[index].ToString()).Width;
                        float spacing = formatter.ᜃ(index);
                        charLocation = new PointF(charLocation.X + Math.Abs(transform.ᜐ() * spacing) + Math.Abs(transform.ᜐ() * offset), charLocation.Y);
                        SizeF charSize = font.MeasureText(text.Text()[index].ToString());
                        charSize = new SizeF(Math.Abs(transform.ᜐ() * charWidth), charSize.Height);

                        if (charSize.Width == 0f)
                        {
                            charSize.Width = transform.ᜐ() * advance;
                        }

                        if ((clip.IsEmpty || !RectangleF.Intersect(clip, new RectangleF(charLocation, charSize)).IsEmpty)
                            && (text.Text()[index] != ' ' || charSize.Width < font.GetCharWidth(32)))
                        {
                            TextElement2 charElement = new TextElement2(font, text.FillColor(), text.StrokeColor(), charLocation, text.Text()[index].ToString(), charSize, text.Angle());
                            charElement.Style(text.Style());
                            charElement.IsVisible(text.IsVisible());
                            this.currentGroup.Add(charElement);
                        }

                        offset += advance;
                    }

                    return;
                }

                SizeF measured = font.MeasureText(text.Text());

                if (text.Size().Width == 0f || text.Size().Height == 0f)
                {
                    text.Size(measured);
                }
                else if (measured.Width / text.Size().Width > 2f)
                {
                    text.Size(measured);
                }
                else if (measured.Height / text.Size().Height > 2f)
                {
                    text.Size(new SizeF(text.Size().Width, measured.Height));
                }

                if (!clip.IsEmpty && RectangleF.Intersect(clip, new RectangleF(location, text.Size())).IsEmpty)
                {
                    return;
                }

                TextElement2 element = new TextElement2(font, text.FillColor(), text.StrokeColor(), location, text.Text(), text.Size(), text.Angle());
                element.Style(text.Style());
                this.currentGroup.Add(element);
                return;
            }

            if (text.Link() != null)
            {
                PathBuilder2.FormatterBase formatter = new PathBuilder2.FormatterBase(text.Link());
                float totalWidth = 0f;
                string visibleText = string.Empty;

                for (int index = 0; index < formatter.gxb(); index++)
                {
                    float width = 0f;
                    float advance = formatter.ᜂ(index);

                    if (advance > 0f)
                    {
                        width = advance;
                    }
                    else
                    {
                        width = text.Page().MeasureText(text.Text()[index].ToString()).Width;
                    }

                    if (advance != 0f && index == 0 && text.Text()[0] == ' ')
                    {
                        location = new PointF(location.X + Math.Abs(transform.ᜐ() * advance), location.Y);
                    }
                    else
                    {
                        visibleText = visibleText + text.Text()[index];
                    }

                    float spacing = formatter.ᜃ(index);

                    if (spacing != 0f)
                    {
                        if (index == 0)
                        {
                            location = new PointF(location.X + Math.Abs(transform.ᜐ() * spacing), location.Y);
                        }

                        if (index == formatter.gxb() - 1)
                        {
                            width += spacing;
                        }
                    }

                    totalWidth += width;
                }

                text.Text(visibleText);
                float sizeRatio = 1f - (originalSize - font.Size()) / font.Size();
                text.Size(new SizeF(Math.Abs(transform.ᜐ() * totalWidth * sizeRatio), text.Size().Height));
            }
            else
            {
                SizeF measured = font.MeasureText(text.Text());

                if (text.Size().Width == 0f || text.Size().Height == 0f)
                {
                    text.Size(measured);
                }
                else if (measured.Width / text.Size().Width > 2f)
                {
                    text.Size(measured);
                }
                else if (measured.Height / text.Size().Height > 2f)
                {
                    text.Size(new SizeF(text.Size().Width, measured.Height));
                }
            }

            TextElement2 result = new TextElement2(font, text.FillColor(), text.StrokeColor(), location, text.Text(), text.Size(), text.Angle());
            ShapeGroup2 form = this.elementStack.Peek() as ShapeGroup2;

            if (form != null)
            {
                result.Container(form.ᜃ());
            }

            this.currentGroup.Add(result);
        }

        public override void VisitGraphicsState(PdfPath2 path)
        {
            PdfPath2 copy = new PdfPath2(path.ᜀ());
            copy.ᜀ(path.ᜃ());
            copy.ᜀ(path.ᜈ());
            copy.ᜀ(path.ᜇ());
            copy.ᜀ(path.ᜁ());

            if (TransformMatrix3.ᜁ(copy.ᜁ(), (TransformMatrix3) null))
            {
                copy.ᜀ(new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f));
            }

            if (this.renderOptions.ᜈ())
            {
                copy.ᜁ().ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
            }

            ((sprἝ) this.elementStack.Peek()).Add(copy);
            this.elementStack.Push(copy);
        }

        public override void EndGraphicsState(PdfPath2 path)
        {
            this.elementStack.Pop();
        }

        public override void VisitTransform(PathFigure2 figure)
        {
            PathFigure2 copy = new PathFigure2();
            copy.ᜀ(figure.ᜁ());
            ((sprἝ) this.elementStack.Peek()).Add(copy);
            this.elementStack.Push(copy);
        }

        public override void EndTransform(PathFigure2 figure)
        {
            this.elementStack.Pop();
        }

        public override void VisitClip(PointPath clip)
        {
            ((sprἝ) this.elementStack.Peek()).Add(clip);
        }

        public override void VisitPaint(BezierCurve2 paint)
        {
            ((sprἝ) this.elementStack.Peek()).Add(paint);
        }

        private Bitmap CreateBitmap(int width, int height, PixelFormat format, TransformMatrix3 transform, int retryCount)
        {
            int actualWidth, actualHeight;
            Bitmap bitmap;
            actualWidth = width;
            actualHeight = height;
            bitmap = this.CreateBitmapWithRetry(ref actualWidth, ref actualHeight, format, retryCount);
            if (actualWidth != width || actualHeight != height)
            {
                transform.ᜁ(new TransformMatrix3(((float) actualWidth) / ((float) width), 0f, 0f, ((float) actualHeight) / ((float) height), 0f, 0f));
            }

            return bitmap;
        }

        private Bitmap CreateBitmapWithRetry(ref int width, ref int height, PixelFormat format, int retryCount)
        {
            try
            {
                return new Bitmap(width, height, format);
            }
            catch (Exception ex)
            {
                if (!this.canRetry || retryCount <= 0 || !(ex is OutOfMemoryException || ex is ArgumentException))
                {
                    throw;
                }

                width = (int) (width * 0.6666667f);
                height = (int) (height * 0.6666667f);
                return this.CreateBitmapWithRetry(ref width, ref height, format, retryCount - 1);
            }
        }

        private float GetSign(float value)
        {
            float result = value;

            if (result < 0f)
            {
                result = -1f;
            }
            else if (result > 0f)
            {
                result = 1f;
            }
            return result;
        }

        private float SnapToZero(float value)
        {
            float result = value;

            if (System.Math.Abs(result) < 0.02)
            {
                result = 0f;
            }

            return result;
        }

        private TransformMatrix3 GetLinearPart(TransformMatrix3 transform)
        {
            return new TransformMatrix3(this.SnapToZero(transform.ᜐ()), this.SnapToZero(transform.snt()), this.SnapToZero(transform.snu()), this.SnapToZero(transform.ᜌ()), 0f, 0f);
        }

        public void DrawImageTransformed(sprὐ image)
        {
            if (this.renderOptions.ᜈ())
            {
                this.DrawRotatedImage(image);
                return;
            }

            try
            {
                TransformMatrix3 total = this.GetTotalTransform();
                TransformMatrix3 flip = new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f);
                TransformMatrix3 linear = this.GetLinearPart(total);

                if (linear.snt() == 0f && linear.snu() == 0f
                    && ((linear.ᜐ() > 0f && linear.ᜌ() > 0f) || (linear.ᜐ() < 0f && linear.ᜌ() < 0f) || (linear.ᜐ() > 0f && linear.ᜌ() < 0f)))
                {
                    flip = new TransformMatrix3(1f, 0f, 0f, -1f, 0f, 0f);
                }

                Matrix matrix = new Matrix(total.ᜐ(), -total.snt(), -total.snu(), total.ᜌ(), 0f, 0f);
                matrix.Multiply(new Matrix(flip.ᜐ(), flip.snt(), flip.snu(), flip.ᜌ(), 0f, 0f));
                matrix.Multiply(new Matrix(1f / image.ᜋ().Width, 0f, 0f, -1f / image.ᜋ().Height, 0f, 0f));
                RectangleF bounds = new RectangleF(0f, 0f, image.ᜋ().Width, image.ᜋ().Height);
                PointF[] corners = new PointF[] { new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom) };

                // Calculate view box rectangle after the transformation.
                float minX = 0f;
                float minY = 0f;
                float maxX = 0f;
                float maxY = 0f;
                Matrix linearMatrix = new Matrix(total.ᜐ(), -total.snt(), -total.snu(), total.ᜌ(), 0f, 0f);
                linearMatrix.TransformPoints(corners);

                for (int index = 0; index < corners.Length; index++)
                {
                    PointF point = corners[index];
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float boxWidth = Math.Abs(maxX - minX);
                float boxHeight = Math.Abs(maxY - minY);

                corners = new PointF[] { new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom) };
                matrix.TransformPoints(corners);
                minX = 0f;
                minY = 0f;
                maxX = 0f;
                maxY = 0f;

                for (int index = 0; index < corners.Length; index++)
                {
                    PointF point = corners[index];
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float renderWidth = Math.Abs(maxX - minX);
                float renderHeight = Math.Abs(maxY - minY);
                float scale = Math.Max(image.ᜋ().Width, image.ᜋ().Height) / Math.Max(renderWidth, renderHeight);
                float width = renderWidth * scale;
                float height = renderHeight * scale;

                // Rendered object's width and height.
                int pixelWidth = (int) Math.Ceiling((double) width);
                int pixelHeight = (int) Math.Ceiling((double) height);

                // Scale compensation.
                float scaleX = pixelWidth / width;
                float scaleY = pixelHeight / height;

                bool needsAlpha = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
                Image source = this.LoadImage(image.ᜊ(), needsAlpha);
                TransformMatrix3 bitmapTransform = new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f);

                Bitmap bitmap = this.CreateBitmap(pixelWidth, pixelHeight, (!needsAlpha && source.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb), bitmapTransform, 0x05);

                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    matrix.Multiply(new Matrix(scale * bitmapTransform.ᜐ() * scaleX, 0f, 0f, scale * bitmapTransform.ᜌ() * scaleY, 0f, 0f));
                    float[] elements = matrix.Elements;
                    graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * scale * bitmapTransform.ᜐ() * scaleX, -minY * scale * bitmapTransform.ᜌ() * scaleY);
                    graphics.DrawImage(source, 0, 0);
                }

                float offsetY = 0f;
                float offsetX = 0f;

                if (linear.ᜌ() < 0f && linear.ᜐ() < 0f)
                {
                    offsetY = -boxHeight;
                    offsetX = -boxWidth;
                }
                else if (linear.snu() < 0f)
                {
                    offsetX = -boxWidth;
                }
                else if (linear.snt() < 0f && linear.snu() > 0f)
                {
                    offsetY = -boxHeight;
                }
                else if (linear.ᜐ() > 0f && linear.ᜌ() < 0f && linear.snt() == 0f && linear.snu() == 0f)
                {
                    offsetY = -boxHeight;
                }

                sprὐ result = new sprὐ(new PointF(total.ᜊ() - total.snt() + minX + offsetX, total.ᜍ() - total.ᜌ() + minY + offsetY), new SizeF(boxWidth, boxHeight), this.EncodeBitmap(bitmap));
                ((sprἝ) this.elementStack.Peek()).Add(result);
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.ᜀ((byte[]) null);
                }
                throw;
            }
        }

        /// <summary>
        /// Handles core/2d image.
        /// </summary>
        public void DrawRotatedImage(sprὐ image)
        {
            try
            {
                TransformMatrix3 total = this.GetTotalTransform();
                sprὐ result = null;
                TransformMatrix3 flip = new TransformMatrix3(1f, 0f, 0f, -1f, 0f, this.pageHeight);
                Matrix matrix = new Matrix(total.ᜐ(), -total.snt(), -total.snu(), total.ᜌ(), 0f, 0f);
                matrix.Multiply(new Matrix(flip.ᜐ(), flip.snt(), flip.snu(), flip.ᜌ(), 0f, 0f));
                matrix.Multiply(new Matrix(1f / image.ᜋ().Width, 0f, 0f, -1f / image.ᜋ().Height, 0f, 0f));
                RectangleF bounds = new RectangleF(0f, 0f, image.ᜋ().Width, image.ᜋ().Height);
                PointF[] corners = new PointF[] { new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom) };

                // Calculate view box rectangle after the transformation.
                matrix.TransformPoints(corners);
                float minX = 0f;
                float minY = 0f;
                float maxX = 0f;
                float maxY = 0f;

                for (int index = 0; index < corners.Length; index++)
                {
                    PointF point = corners[index];
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float boxWidth = Math.Abs(maxX - minX);
                float boxHeight = Math.Abs(maxY - minY);
                float scale = Math.Max(image.ᜋ().Width, image.ᜋ().Height) / Math.Max(boxWidth, boxHeight);
                float width = boxWidth * scale;
                float height = boxHeight * scale;

                // Rendered object's width and height.
                int pixelWidth = (int) Math.Ceiling((double) width);
                int pixelHeight = (int) Math.Ceiling((double) height);

                // Scale compensation.
                float scaleX = pixelWidth / width;
                float scaleY = pixelHeight / height;

                bool needsAlpha = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
                Image source = this.LoadImage(image.ᜊ(), needsAlpha);
                TransformMatrix3 bitmapTransform = new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f);

                Bitmap bitmap = this.CreateBitmap(pixelWidth, pixelHeight, !needsAlpha && source.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb, bitmapTransform, 0x05);

                using (bitmap)
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        matrix.Multiply(new Matrix(scale * bitmapTransform.ᜐ() * scaleX, 0f, 0f, scale * bitmapTransform.ᜌ() * scaleY, 0f, 0f));
                        float[] elements = matrix.Elements;
                        graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * scale * bitmapTransform.ᜐ() * scaleX, -minY * scale * bitmapTransform.ᜌ() * scaleY);
                        graphics.DrawImage(source, 0, 0);

                        switch (this.rotation)
                        {
                            case PdfPageRotateAngle.RotateAngle0:
                            case PdfPageRotateAngle.RotateAngle180:
                                if (total.snt() < 0f && Math.Abs(total.snt()) > 1E-06)
                                {
                                    result = new sprὐ(new PointF(total.ᜊ(), this.pageHeight - total.ᜍ() - total.ᜌ() + minY), new SizeF(boxWidth, boxHeight), this.EncodeBitmap(bitmap));
                                }
                                else
                                {
                                    result = new sprὐ(new PointF(total.ᜊ() - total.snt() + minX, this.pageHeight - total.ᜍ() - total.ᜌ() + minY), new SizeF(boxWidth, boxHeight), this.EncodeBitmap(bitmap));
                                }
                                break;
                            case PdfPageRotateAngle.RotateAngle90:
                                result = new sprὐ(new PointF(total.ᜊ(), this.pageHeight - total.ᜍ() - total.ᜌ() + minY), new SizeF(boxWidth, boxHeight), this.EncodeBitmap(bitmap));
                                break;
                            case PdfPageRotateAngle.RotateAngle270:
                                result = new sprὐ(new PointF(total.ᜊ() + total.snu(), this.pageHeight - total.ᜍ() - total.ᜌ() + minY), new SizeF(boxWidth, boxHeight), this.EncodeBitmap(bitmap));
                                break;
                        }

                        ((sprἝ) this.elementStack.Peek()).Add(result);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.ᜀ((byte[]) null);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns <see cref="Image"/> based on specified 
        /// array of bytes.
        /// </summary>
        /// <param name="bytes">
        /// Array of bytes.
        /// </param>
        /// <param name="needsAlpha">
        /// Whether the result must keep an alpha channel.
        /// </param>
        private Image LoadImage(byte[] bytes, bool needsAlpha)
        {
            Image source = Image.FromStream(new MemoryStream(bytes));
            Image result = new Bitmap(source.Width, source.Height, (!needsAlpha && source.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb));

            Graphics graphics = Graphics.FromImage(result);
            graphics.DrawImage(source, 0, 0, source.Width, source.Height);

            graphics.Dispose();
            source.Dispose();

            return result;
        }

        private byte[] EncodeBitmap(Bitmap bitmap)
        {
            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format24bppRgb)
            {
                bitmap.Save(stream, ImageFormat.Png);
            }
            else
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Handles core/2d image.
        /// </summary>
        public override void VisitImage(sprὐ image)
        {
            this.DrawImageTransformed(image);
        }

        public override void VisitAnnotation(DestinationNormalizer annotation)
        {
            ((sprἝ) this.elementStack.Peek()).Add(annotation);
        }

        public override void VisitFormField(FormFieldElement field)
        {
            ((sprἝ) this.elementStack.Peek()).Add(field);
        }

        public override void VisitMarkedContent(sprἣ content)
        {
            ((sprἝ) this.elementStack.Peek()).Add(content);
        }

        public override void VisitShape(ShapeElement shape)
        {
            ((sprἝ) this.elementStack.Peek()).Add(shape);
        }

        public override void VisitPageBreak(sprῶ pageBreak)
        {
            ((sprἝ) this.elementStack.Peek()).Add(pageBreak);
        }
    }
}
