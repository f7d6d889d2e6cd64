/*
 * Optionally rebuilds each page of a document by walking its element tree with a visitor, then
 * passes every page to a DocumentConverter and can write the converted document to a
 * ContentWriter. RenderElements drives the page loop and raises progress events. NormalizePage
 * runs the GraphicsRenderer visitor and, when an error handler is configured, replaces a page that
 * failed with an out-of-memory or argument error by a page the handler creates. GraphicsRenderer
 * shares two stacks across its Enter and Exit callbacks: the containers that receive copied
 * elements, and the transforms whose product positions text and images. Images are redrawn into
 * new bitmaps sized from their placed bounds and re-encoded as JPEG or PNG.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class PageRenderer
{
    /// <summary>
    /// Raised once per page after it is handed to the converter, with a 1-based page index and the
    /// total page count.
    /// </summary>
    public event ProgressEventHandler ProgressChanged;

    internal PageRenderer()
    {
        // Runs before any page can be rendered, because every instance goes through this
        // constructor.
        RuntimeInitializer.Initialize(true);
    }

    /// <summary>
    /// Visits one page and returns the rebuilt page. Recursion is bounded by retries: a call with
    /// retries 5 allows replacement pages at 4, 3, 2, 1, 0 and -1, and a failure at -1 is rethrown.
    /// </summary>
    private Page NormalizePage(Page page, int index, RenderOptions options, int retries)
    {
        PageRenderer.GraphicsRenderer renderer = new PageRenderer.GraphicsRenderer();
        renderer.contentSource = options;
        // Bitmap shrinking inside the renderer is turned on only when no error handler exists.
        // With a handler, allocation failures reach the catch below and the whole page is replaced
        // instead.
        renderer.retryOnFailure = (options.ErrorHandler() == null);
        Page result;
        try
        {
            result = renderer.ResolveGroup(page);
        }
        catch (Exception ex)
        {
            // Only OutOfMemoryException and ArgumentException are recovered, and only when a
            // handler exists. Any other exception, or a failure once retries has run out,
            // propagates to the caller unchanged.
            if (retries >= 0 && options.ErrorHandler() != null && (ex is OutOfMemoryException || ex is ArgumentException))
            {
                // The handler's page for this index is normalized in turn, so a replacement page
                // that also fails uses up one more retry.
                result = this.NormalizePage((Page)((IErrorFactory)options.ErrorHandler()).CreateError(index, ex), index, options, retries - 1);
            }
            else
            {
                throw;
            }
        }
        return result;
    }

    /// <summary>
    /// Converts every page in order, normalizing each one first when the options ask for it. Items
    /// must be Page instances or the cast throws. A null writer still converts but writes nothing.
    /// </summary>
    public void RenderElements(ArrayList pages, ContentWriter writer, RenderOptions options)
    {
        Page page = null;
        Page result = null;
        DocumentConverter converter = new DocumentConverter(options);
        int index = 0;
        foreach (object item in pages)
        {
            page = (Page)item;
            // The index is incremented before use, so pages are numbered from 1 both for the error
            // handler and for progress.
            index++;
            result = page;
            if (options.NormalizeContent())
            {
                // Five retries means a failing page can be replaced up to six times before the
                // error propagates.
                result = this.NormalizePage(page, index, options, 5);
            }
            converter.Render(result);
            this.OnProgressChanged(index, pages.Count);
        }
        // An empty page list, or a converter that produced nothing, ends here with an
        // InvalidOperationException.
        if (converter.Document() == null)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 18));
        }
        if (writer != null)
        {
            converter.Document().WriteTo(writer);
        }
    }

    private void OnProgressChanged(int current, int total)
    {
        // With no subscribers the event field is null, so nothing is raised.
        if (this.ProgressChanged != null)
        {
            this.ProgressChanged(this, new ProgressEventArgs(current, total));
        }
    }

    /// <summary>
    /// Visitor that copies the page tree it visits. Container elements are copied and pushed on
    /// elementStack so their children land inside the copy. Text and images are rebuilt in page
    /// space, and other leaf elements are added as the same instances.
    /// </summary>
    internal class GraphicsRenderer : ElementVisitor
    {
        /// <summary>
        /// Each retry in CreateBitmap multiplies both bitmap sides by about two thirds.
        /// </summary>
        private const float ShrinkFactor = 0.6666667f;

        /// <summary>
        /// Height of the page being visited. The Y-flip matrices use it as their vertical offset to
        /// invert the axis.
        /// </summary>
        private float pageHeight;

        internal RenderOptions contentSource;

        /// <summary>
        /// The new page made in Enter(Page). Rebuilt text is added here directly, not to the top of
        /// elementStack.
        /// </summary>
        internal Page currentElement;

        /// <summary>
        /// Visits the page, then pops the top of elementStack. That is the page pushed by
        /// Enter(Page), because Exit(Page) leaves it in place and every other Exit pops what its
        /// Enter pushed.
        /// </summary>
        public Page ResolveGroup(Page page)
        {
            ((Element)page).Accept(this);
            Page result;
            if ((result = (this.elementStack.Pop() as Page)) == null)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 16));
            }
            return result;
        }

        public override void Enter(Page page)
        {
            // A fresh page with the same size takes the copied content, so the visited page is not
            // used as the container.
            this.currentElement = new Page(page.Width(), page.Height());
            this.elementStack.Push(this.currentElement);
            this.pageHeight = page.Height();
        }

        public override void Exit(Page page)
        {
        }

        public override void Enter(DocumentNode node)
        {
            // A node with no parent transform contributes identity, so each node pushes exactly
            // one entry.
            this.transformStack.Push(((node.GetParent() != null) ? node.GetParent() : new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f)));
            // The copy keeps the node's parent transform and handle but no children. Children are
            // added while the copy is on top of elementStack.
            DocumentNode copy = new DocumentNode();
            copy.SetParent(node.GetParent());
            copy.SetHandle(node.GetHandle());
            ((ContentGroup)this.elementStack.Peek()).Add3(copy);
            this.elementStack.Push(copy);
        }

        public override void Exit(DocumentNode node)
        {
            // Empties the whole transform stack, not just this node's entry. After any node
            // closes, GetCurrentTransform yields identity until another node is entered.
            while (this.transformStack.Count > 0)
            {
                this.transformStack.Pop();
            }
            this.elementStack.Pop();
        }

        /// <summary>
        /// Combines the stacked transforms, starting from identity. A Stack enumerates from the
        /// top, so the most recently pushed matrix is combined first and each further one is
        /// appended after it.
        /// </summary>
        private TransformMatrix GetCurrentTransform()
        {
            TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            foreach (object obj in this.transformStack)
            {
                TransformMatrix matrix = (TransformMatrix)obj;
                result.Multiply(matrix, MatrixOrder.Append);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds a text element in page space. It resolves its transform, derives a rounded font
        /// size, corrects its width and adds a new element to the current page.
        /// </summary>
        public override void Enter(TextElement2 text)
        {
            if (text.Transform() != null)
            {
                // A vertical mirror is prepended to an existing text transform. Then either the
                // page flip, offset by pageHeight, or the accumulated node transform is appended,
                // depending on InvertYAxis.
                text.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
                if (this.contentSource.InvertYAxis())
                {
                    text.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
                }
                else
                {
                    text.Transform().Multiply(this.GetCurrentTransform(), MatrixOrder.Append);
                }
            }
            else if (this.contentSource.InvertYAxis())
            {
                text.Transform(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight));
            }
            else
            {
                text.Transform(this.GetCurrentTransform());
            }

            TransformMatrix transform = text.Transform();
            PointF location = text.Transform().TransformPoint(text.Location());
            // The effective size is the mean of the absolute axis scales times the font size. For
            // example, M11 = 2, M22 = -2 and size 6 give (2 + 2) / 2 × 6 = 12.
            float fontSize = (Math.Abs(transform.M11()) + Math.Abs(transform.M22())) / 2f * text.Font().Size();
            ScaledFont font;
            // The embedded font program is used only when the options allow it and the font
            // carries one. Otherwise a font is looked up by family name and style.
            if (this.contentSource.UseEmbeddedFonts() && text.Font().FontProgram() != null)
            {
                font = new ScaledFont(fontSize, text.Font().Style(), text.Font().FontProgram());
            }
            else
            {
                font = ((FontFactory)FontProvider.Instance()).CreateFont(text.Font().FamilyName(), fontSize, text.Font().Style());
            }
            // A zero-size font produces nothing, so the text element is dropped from the copy.
            if (font.Size() == 0f)
            {
                return;
            }
            // Snaps the size to a half point: a fraction up to 0.25 rounds down, up to 0.75
            // becomes .5, and above that rounds up. For example, 11.2 becomes 11, 11.3 becomes
            // 11.5 and 11.8 becomes 12.
            float roundedSize = (float)Math.Floor((double)font.Size());
            float originalSize = font.Size();
            float fraction = font.Size() - roundedSize;
            if (fraction <= 0.25)
            {
                font.Size(roundedSize);
            }
            else if (fraction <= 0.75)
            {
                font.Size(roundedSize + 0.5f);
            }
            else
            {
                font.Size(roundedSize + 1f);
            }

            if (text.GlyphData() == null)
            {
                SizeF measured = font.MeasureText(text.Text());
                // Without glyph data, a missing size takes the measured one. A measured width more
                // than twice the stored width replaces the whole size, and a measured height more
                // than twice the stored height replaces only the height.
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
            else
            {
                TextLayout.GlyphRun glyphs = new TextLayout.GlyphRun(text.GlyphData());
                float totalWidth = 0f;
                // Sums glyph advances. A glyph whose stored width is not positive is measured with
                // the element's own font, using the character at the same index, so the text must
                // be at least as long as the glyph run.
                for (int index = 0; index < glyphs.Count(); index++)
                {
                    float glyphWidth = 0f;
                    float width = glyphs.GetWidth(index);
                    if (width > 0f)
                    {
                        glyphWidth = width;
                    }
                    else
                    {
                        glyphWidth = text.Font().MeasureText(text.Text()[index].ToString()).Width;
                    }
                    float offset = glyphs.GetOffset(index);
                    if (offset != 0f)
                    {
                        // A nonzero offset on the first glyph moves the start point right by |M11
                        // × offset|. On the last glyph, the offset widens the run instead.
                        if (index == 0)
                        {
                            location = new PointF(location.X + Math.Abs(transform.M11() * offset), location.Y);
                        }
                        if (index == glyphs.Count() - 1)
                        {
                            glyphWidth += offset;
                        }
                    }
                    totalWidth += glyphWidth;
                }
                // Corrects the width for rounding. An original size of 11.8 rounded to 12 gives 1
                // - (-0.2 / 12) ≈ 1.0167, and the summed width is then scaled by |M11|.
                float ratio = 1f - (originalSize - font.Size()) / font.Size();
                text.Size(new SizeF(Math.Abs(transform.M11() * totalWidth * ratio), text.Size().Height));
            }

            TextElement2 value = new TextElement2(font, text.Fill(), text.Stroke(), location, text.Text(), text.Size(), text.RenderMode());
            this.currentElement.Add3(value);
        }

        public override void Enter(PathShape shape)
        {
            // Copies the shape's settings into a new shape that will receive the visited figures.
            // A missing owner transform becomes identity so the page flip below always has a
            // matrix to multiply.
            PathShape copy = new PathShape(shape.Options());
            copy.FillMode(shape.FillMode());
            copy.Style(shape.Style());
            copy.Previous(shape.Previous());
            copy.Owner(shape.Owner());
            if (copy.Owner() == null)
            {
                copy.Owner(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }
            // With InvertYAxis, the page flip offset by pageHeight is appended to the copy's
            // transform.
            if (this.contentSource.InvertYAxis())
            {
                copy.Owner().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
            }
            ((ContentGroup)this.elementStack.Peek()).Add3(copy);
            this.elementStack.Push(copy);
        }

        public override void Exit(PathShape shape)
        {
            this.elementStack.Pop();
        }

        public override void Enter(PathFigure2 figure)
        {
            // Only the closed flag is copied. Points reach the copy through the Polyline and
            // QuadElement callbacks while this copy is on top of the stack.
            PathFigure2 copy = new PathFigure2();
            copy.IsClosed = figure.IsClosed;
            ((ContentGroup)this.elementStack.Peek()).Add3(copy);
            this.elementStack.Push(copy);
        }

        public override void Exit(PathFigure2 figure)
        {
            this.elementStack.Pop();
        }

        public override void Enter(Polyline polyline)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(polyline);
        }

        public override void Enter(QuadElement quad)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(quad);
        }

        /// <summary>
        /// Allocates the bitmap, possibly smaller than asked. Any shrink is recorded as a scale
        /// into scale: for example, 3000×2000 shrunk once to 2000×1333 multiplies in about 0.667 on
        /// each axis.
        /// </summary>
        private Bitmap CreateBitmap(int width, int height, PixelFormat format, TransformMatrix scale, int retries)
        {
            int actualWidth = width;
            int actualHeight = height;
            Bitmap bitmap = this.CreateBitmap(ref actualWidth, ref actualHeight, format, retries);
            if (actualWidth != width || actualHeight != height)
            {
                scale.Multiply(new TransformMatrix((float)actualWidth / (float)width, 0f, 0f, (float)actualHeight / (float)height, 0f, 0f));
            }
            return bitmap;
        }

        /// <summary>
        /// Retries up to retries times after an OutOfMemoryException or ArgumentException, but only
        /// when retryOnFailure is set. The final size is reported back through width and height.
        /// </summary>
        private Bitmap CreateBitmap(ref int width, ref int height, PixelFormat format, int retries)
        {
            Bitmap result;
            try
            {
                result = new Bitmap(width, height, format);
            }
            catch (Exception ex)
            {
                if (this.retryOnFailure && retries > 0 && (ex is OutOfMemoryException || ex is ArgumentException))
                {
                    // The cast truncates. For example, 3000 × 0.6666667 gives 2000, and 2000 ×
                    // 0.6666667 gives 1333.
                    width = (int)((float)width * ShrinkFactor);
                    height = (int)((float)height * ShrinkFactor);
                    result = this.CreateBitmap(ref width, ref height, format, retries - 1);
                }
                else
                {
                    throw;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns -1 or 1 by sign. Zero, and NaN, for which both comparisons are false, come back
        /// unchanged.
        /// </summary>
        private float Sign(float value)
        {
            float result;
            if (value < 0f)
            {
                result = -1f;
            }
            else if (value > 0f)
            {
                result = 1f;
            }
            else
            {
                result = value;
            }
            return result;
        }

        /// <summary>
        /// Magnitudes below 0.02 count as zero. For example, 0.015 becomes 0 and -0.03 stays as it
        /// is.
        /// </summary>
        private float SnapToZero(float value)
        {
            float result;
            if (Math.Abs(value) < 0.02)
            {
                result = 0f;
            }
            else
            {
                result = value;
            }
            return result;
        }

        /// <summary>
        /// Keeps only the linear part, with near-zero entries snapped to zero, so the orientation
        /// tests below treat tiny skews as exact axis alignment.
        /// </summary>
        private TransformMatrix Normalize(TransformMatrix matrix)
        {
            return new TransformMatrix(this.SnapToZero(matrix.M11()), this.SnapToZero(matrix.M12()), this.SnapToZero(matrix.M21()), this.SnapToZero(matrix.M22()), 0f, 0f);
        }

        /// <summary>
        /// Rasterises an image into a bitmap holding it as transformed by the current node
        /// transform, and adds it to the top container. Inverted-Y pages use RenderFallbackImage
        /// instead.
        /// </summary>
        public void RenderRasterImage(ImageElement image)
        {
            if (this.contentSource.InvertYAxis())
            {
                this.RenderFallbackImage(image);
                return;
            }
            try
            {
                TransformMatrix transform = this.GetCurrentTransform();
                TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                TransformMatrix normalized = this.Normalize(transform);
                bool axisAligned = normalized.M12() == 0f && normalized.M21() == 0f;
                // An extra vertical flip is applied in every axis-aligned orientation except M11 <
                // 0 with M22 > 0, and except when a diagonal entry snapped to zero.
                if (axisAligned && ((normalized.M11() > 0f && normalized.M22() > 0f) || (normalized.M11() < 0f && normalized.M22() < 0f) || (normalized.M11() > 0f && normalized.M22() < 0f)))
                {
                    flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
                }

                // The off-diagonal terms are negated. The flip is then combined, and a (1/width,
                // -1/height) scale that maps image pixels to a unit square is prepended.
                Matrix matrix = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
                matrix.Multiply(new Matrix(flip.M11(), flip.M12(), flip.M21(), flip.M22(), 0f, 0f));
                matrix.Multiply(new Matrix(1f / image.Size().Width, 0f, 0f, -1f / image.Size().Height, 0f, 0f));
                RectangleF rectangle = new RectangleF(0f, 0f, image.Size().Width, image.Size().Height);
                PointF[] points = new PointF[]
                {
                    new PointF(rectangle.Left, rectangle.Top),
                    new PointF(rectangle.Right, rectangle.Top),
                    new PointF(rectangle.Left, rectangle.Bottom),
                    new PointF(rectangle.Right, rectangle.Bottom)
                };
                float left = 0f;
                float top = 0f;
                float right = 0f;
                float bottom = 0f;
                // The placed size comes from applying only the transform's linear part to the
                // image's pixel rectangle. For example, a scale of 0.5 on a 200×100 image gives
                // 100×50.
                Matrix placement = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
                placement.TransformPoints(points);
                foreach (PointF point in points)
                {
                    // The bounds start at 0, so the origin is always inside them and left and top
                    // are never positive.
                    left = Math.Min(left, point.X);
                    top = Math.Min(top, point.Y);
                    right = Math.Max(right, point.X);
                    bottom = Math.Max(bottom, point.Y);
                }
                float width = Math.Abs(right - left);
                float height = Math.Abs(bottom - top);

                points = new PointF[]
                {
                    new PointF(rectangle.Left, rectangle.Top),
                    new PointF(rectangle.Right, rectangle.Top),
                    new PointF(rectangle.Left, rectangle.Bottom),
                    new PointF(rectangle.Right, rectangle.Bottom)
                };
                matrix.TransformPoints(points);
                left = 0f;
                top = 0f;
                right = 0f;
                bottom = 0f;
                foreach (PointF point in points)
                {
                    left = Math.Min(left, point.X);
                    top = Math.Min(top, point.Y);
                    right = Math.Max(right, point.X);
                    bottom = Math.Max(bottom, point.Y);
                }
                float unitWidth = Math.Abs(right - left);
                float unitHeight = Math.Abs(bottom - top);
                // Scales the unit-mapped bounds so their longer side equals the image's longer
                // pixel side. For example, a 200×100 image under a 0.5 scale gives unit bounds
                // 0.5×0.5, a scale of 400 and a 200×200 bitmap.
                float scale = Math.Max(image.Size().Width, image.Size().Height) / Math.Max(unitWidth, unitHeight);
                float scaledWidth = unitWidth * scale;
                float scaledHeight = unitHeight * scale;
                int pixelWidth = (int)Math.Ceiling((double)scaledWidth);
                int pixelHeight = (int)Math.Ceiling((double)scaledHeight);
                // Ceiling rounds the pixel size up. These ratios stretch the drawing to fill the
                // extra pixel, so 199.4 becomes 200 with a ratio of about 1.003.
                float ratioX = pixelWidth / scaledWidth;
                float ratioY = pixelHeight / scaledHeight;
                // Both off-diagonal entries set means a rotation, so the bitmap is 32-bit ARGB and
                // its uncovered corners stay transparent. 24-bit is kept only for unrotated 24-bit
                // sources.
                bool rotated = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
                Image source = this.LoadImage(image.Data(), rotated);
                TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                PixelFormat format = (!rotated && source.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
                Bitmap bitmap = this.CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // The final drawing transform also includes the factor from any bitmap shrink.
                    // The translation moves the bounding box's top-left corner to the bitmap
                    // origin.
                    matrix.Multiply(new Matrix(scale * bitmapScale.M11() * ratioX, 0f, 0f, scale * bitmapScale.M22() * ratioY, 0f, 0f));
                    float[] elements = matrix.Elements;
                    graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -left * scale * bitmapScale.M11() * ratioX, -top * scale * bitmapScale.M22() * ratioY);
                    graphics.DrawImage(source, 0, 0);
                }

                float shiftX = 0f;
                float shiftY = 0f;
                // Chooses how far to shift the placed image by orientation. Both axes negative
                // shifts by the full width and height, a negative M21 shifts by the width only,
                // and the remaining listed flips shift by the height only.
                if (normalized.M22() < 0f && normalized.M11() < 0f)
                {
                    shiftY = -height;
                    shiftX = -width;
                }
                else if (normalized.M21() < 0f)
                {
                    shiftX = -width;
                }
                else if ((normalized.M12() < 0f && normalized.M21() > 0f) || (axisAligned && normalized.M11() > 0f && normalized.M22() < 0f))
                {
                    shiftY = -height;
                }

                ImageElement value = new ImageElement(new PointF(transform.OffsetX() - transform.M12() + left + shiftX, transform.OffsetY() - transform.M22() + top + shiftY), new SizeF(width, height), this.EncodeBitmap(bitmap));
                ((ContentGroup)this.elementStack.Peek()).Add3(value);
            }
            catch (Exception ex)
            {
                // On these two errors, the image's data is cleared before rethrowing, and the
                // exception then reaches NormalizePage's handling.
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.Data(null);
                }
                throw;
            }
        }

        /// <summary>
        /// Inverted-Y version of the raster path. The flip matrix carries pageHeight as its offset,
        /// but only its linear part enters the drawing matrix. The Y position is measured from
        /// pageHeight.
        /// </summary>
        public void RenderFallbackImage(ImageElement image)
        {
            try
            {
                TransformMatrix transform = this.GetCurrentTransform();
                TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight);
                Matrix matrix = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
                matrix.Multiply(new Matrix(flip.M11(), flip.M12(), flip.M21(), flip.M22(), 0f, 0f));
                matrix.Multiply(new Matrix(1f / image.Size().Width, 0f, 0f, -1f / image.Size().Height, 0f, 0f));
                RectangleF rectangle = new RectangleF(0f, 0f, image.Size().Width, image.Size().Height);
                PointF[] points = new PointF[]
                {
                    new PointF(rectangle.Left, rectangle.Top),
                    new PointF(rectangle.Right, rectangle.Top),
                    new PointF(rectangle.Left, rectangle.Bottom),
                    new PointF(rectangle.Right, rectangle.Bottom)
                };
                matrix.TransformPoints(points);
                float left = 0f;
                float top = 0f;
                float right = 0f;
                float bottom = 0f;
                foreach (PointF point in points)
                {
                    left = Math.Min(left, point.X);
                    top = Math.Min(top, point.Y);
                    right = Math.Max(right, point.X);
                    bottom = Math.Max(bottom, point.Y);
                }
                float width = Math.Abs(right - left);
                float height = Math.Abs(bottom - top);
                // Unlike RenderRasterImage, the placed size and the bitmap scale both come from
                // these same unit-mapped bounds.
                float scale = Math.Max(image.Size().Width, image.Size().Height) / Math.Max(width, height);
                float scaledWidth = width * scale;
                float scaledHeight = height * scale;
                int pixelWidth = (int)Math.Ceiling((double)scaledWidth);
                int pixelHeight = (int)Math.Ceiling((double)scaledHeight);
                float ratioX = pixelWidth / scaledWidth;
                float ratioY = pixelHeight / scaledHeight;
                bool rotated = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
                Image source = this.LoadImage(image.Data(), rotated);
                TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                PixelFormat format = (!rotated && source.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
                using (Bitmap bitmap = this.CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        matrix.Multiply(new Matrix(scale * bitmapScale.M11() * ratioX, 0f, 0f, scale * bitmapScale.M22() * ratioY, 0f, 0f));
                        float[] elements = matrix.Elements;
                        graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -left * scale * bitmapScale.M11() * ratioX, -top * scale * bitmapScale.M22() * ratioY);
                        graphics.DrawImage(source, 0, 0);
                        // The bitmap is encoded inside the using block, before it is disposed at
                        // the end of it.
                        ImageElement value = new ImageElement(new PointF(transform.OffsetX() - transform.M12() + left, this.pageHeight - transform.OffsetY() - transform.M22() + top), new SizeF(width, height), this.EncodeBitmap(bitmap));
                        ((ContentGroup)this.elementStack.Peek()).Add3(value);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.Data(null);
                }
                throw;
            }
        }

        /// <summary>
        /// Decodes the bytes and redraws them into a new bitmap that is either 24-bit RGB or 32-bit
        /// ARGB, so later format checks see only these two formats. needsAlpha forces ARGB.
        /// </summary>
        private Image LoadImage(byte[] data, bool needsAlpha)
        {
            Image image = Image.FromStream(new MemoryStream(data));
            Image image2 = new Bitmap(image.Width, image.Height, (!needsAlpha && image.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(image2))
            {
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            // The decoded image is disposed once copied. The returned bitmap is the caller's to
            // dispose.
            image.Dispose();
            return image2;
        }

        private byte[] EncodeBitmap(Bitmap bitmap)
        {
            byte[] result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // 24-bit bitmaps are saved as JPEG and all others as PNG, so rotated or
                // transparent images always come out as PNG.
                if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
                {
                    bitmap.Save(memoryStream, ImageFormat.Jpeg);
                }
                else
                {
                    bitmap.Save(memoryStream, ImageFormat.Png);
                }
                result = memoryStream.ToArray();
            }
            return result;
        }

        public override void Enter(ImageElement image)
        {
            // Every image takes the raster path. RenderRasterImage itself chooses the fallback on
            // inverted-Y pages.
            this.RenderRasterImage(image);
        }

        public override void Enter(PositionedText text)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(text);
        }

        public override void Enter(GraphicElement element)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(element);
        }

        public override void Enter(TextFrame frame)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(frame);
        }

        public override void Enter(TextBlock2 block)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(block);
        }

        public override void Enter(DataRecord record)
        {
            ((ContentGroup)this.elementStack.Peek()).Add3(record);
        }

        /// <summary>
        /// The top is the container that receives new children. Enter(Page) pushes the base, and
        /// each copied container is pushed on Enter and popped on Exit.
        /// </summary>
        private Stack elementStack = new Stack();

        /// <summary>
        /// Transforms pushed by document nodes. GetCurrentTransform reads them for text and images,
        /// and any node's Exit clears them.
        /// </summary>
        private Stack transformStack = new Stack();

        /// <summary>
        /// When false, bitmap allocation failures are rethrown at once instead of retried at
        /// smaller sizes.
        /// </summary>
        internal bool retryOnFailure = true;
    }
}
