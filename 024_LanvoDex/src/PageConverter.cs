/*
 * Converts a list of canvases one by one and feeds each result to an ElementWriter2, then passes
 * the writer's final product to an optional document visitor. When options.qrw() is set, each
 * canvas is first rebuilt by the nested GraphicsVisitor. That visitor walks the tree depth-first
 * with three stacks: containers under construction, transforms of the open layers, and clip
 * bounds. As it walks, it resizes or splits text, rounds font sizes to half points, and redraws
 * images into new bitmaps under the combined transform. Out-of-memory and argument failures lead
 * to retries, either whole-canvas through the error mapper from options.qsa() or by shrinking the
 * bitmap, and progress goes out through a lock-free multicast delegate.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;

internal class PageConverter
{
    /// <summary>
    /// Multicast handler list, null while no handler is attached; it is changed only by the
    /// compare-and-swap loops in AddProgressHandler and RemoveProgressHandler.
    /// </summary>
    private ProgressHandler progress;

    internal PageConverter()
    {
        // Runs once per converter instance, before any canvas is processed.
        ShapeLayout.asqo(true);
    }

    /// <summary>
    /// Renders the canvas with a fresh GraphicsVisitor. On an OutOfMemoryException or
    /// ArgumentException, and only when options.qsa() is set, it asks that object (as IErrorMapper)
    /// for a replacement canvas for this 1-based index and recurses with retries - 1. Called with
    /// 5, the retry test passes for 5, 4, 3, 2, 1 and 0, so there are at most seven attempts before
    /// the call at -1 rethrows. Any other exception, or a missing mapper, rethrows at once with its
    /// stack kept by the bare throw.
    /// </summary>
    private Canvas4 ConvertCanvas(Canvas4 canvas, int index, RenderOptions2 options, int retries)
    {
        try
        {
            GraphicsVisitor visitor = new GraphicsVisitor();
            visitor.options = options;
            // Bitmap downscaling is allowed only when no error mapper exists; with a mapper, a
            // failed bitmap allocation surfaces here instead and is handled by asking for a
            // replacement canvas.
            visitor.allowDownscale = options.qsa() == null;
            // The page rotation is read only by DrawImageSafely, where it picks how image
            // positions are computed.
            visitor.rotation = canvas.aasg();
            return visitor.VisitAndPop(canvas);
        }
        catch (Exception ex)
        {
            if (retries >= 0 && options.qsa() != null
                && (ex is OutOfMemoryException || ex is ArgumentException))
            {
                Canvas4 replacement = (Canvas4)((IErrorMapper)options.qsa()).__n5feceb66ffc86f38d952786c(index, ex);
                return ConvertCanvas(replacement, index, options, retries - 1);
            }
            throw;
        }
    }

    /// <summary>
    /// Every item in elements must be a Canvas4, or the foreach cast throws InvalidCastException.
    /// The index counts from 1 and is the value handed to the error mapper and to progress reports.
    /// Canvases go to the writer unchanged unless options.qrw() is true.
    /// </summary>
    public void ProcessElements(ArrayList elements, IDocumentVisitor visitor, RenderOptions2 options)
    {
        ElementWriter2 writer = new ElementWriter2(options);
        int index = 0;
        foreach (Canvas4 canvas in elements)
        {
            index++;
            Canvas4 converted = canvas;
            if (options.qrw())
            {
                converted = ConvertCanvas(canvas, index, options, 5);
            }
            writer.asrx(converted);
            // Progress is reported after each canvas has been written, so the last report carries
            // current equal to total.
            ReportProgress(index, elements.Count);
        }
        // A null product from the writer aborts with InvalidOperationException before the visitor
        // is touched.
        if (writer.asrx() == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 4));
        }
        if (visitor != null)
        {
            writer.asrx().__n5feceb66ffc86f38d952786c(visitor);
        }
    }

    /// <summary>
    /// Raises the progress event with the current and total counts; nothing happens while no
    /// handler is attached.
    /// </summary>
    private void ReportProgress(int current, int total)
    {
        if (progress != null)
        {
            progress(this, new ProgressEventArgs(current, total));
        }
    }

    /// <summary>
    /// Lock-free add: builds a new combined delegate from the value last seen, and CompareExchange
    /// installs it only if the field still holds that value. If another thread changed the field
    /// meanwhile, the returned value differs from previous and the loop retries with it, so no
    /// concurrent add or remove is lost.
    /// </summary>
    public void AddProgressHandler(ProgressHandler handler)
    {
        ProgressHandler current = progress;
        ProgressHandler previous;
        do
        {
            previous = current;
            ProgressHandler combined = (ProgressHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<ProgressHandler>(ref progress, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddProgressHandler, but with Delegate.Remove, which returns
    /// null once the last handler is gone and leaves the list unchanged if the handler was never
    /// added.
    /// </summary>
    public void RemoveProgressHandler(ProgressHandler handler)
    {
        ProgressHandler current = progress;
        ProgressHandler previous;
        do
        {
            previous = current;
            ProgressHandler remaining = (ProgressHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<ProgressHandler>(ref progress, remaining, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Rebuilds one canvas as a new element tree. The caller must set options before VisitAndPop,
    /// because the text and image handlers read it without a null check.
    /// </summary>
    internal class GraphicsVisitor : ContentVisitor
    {
        /// <summary>
        /// Each failed bitmap allocation multiplies both sides by this factor and truncates. For
        /// example, 3000x2000 becomes 2000x1333 and then 1333x888.
        /// </summary>
        private const float DownscaleFactor = 0.6666667f;

        /// <summary>
        /// Set from the canvas in Visit(Canvas4) and used as the translation of the y-mirror
        /// matrices, so text and paths are flipped within the page height.
        /// </summary>
        private float pageHeight;
        internal RenderOptions2 options;
        /// <summary>
        /// The rebuilt root canvas; text elements are always added here directly, while every other
        /// element goes to the top of elementStack.
        /// </summary>
        internal Canvas4 currentElement;
        internal PdfPageRotateAngle rotation;
        /// <summary>
        /// Holds the root canvas at the bottom and each open layer, path or figure above it.
        /// Children are added to the top entry cast to Canvas3, so that cast throws if a
        /// non-container is on top.
        /// </summary>
        private Stack elementStack = new Stack();
        /// <summary>
        /// One entry per open layer (identity when the layer has none), combined on demand by
        /// GetCurrentTransform.
        /// </summary>
        private Stack transformStack = new Stack();
        internal bool allowDownscale = true;
        /// <summary>
        /// Bounds are pushed only for layers whose clip path builds to a non-null path; EndLayer
        /// pops whenever the layer has a clip value and the stack is not empty.
        /// </summary>
        private Stack clipBoundsStack = new Stack();

        public GraphicsVisitor()
        {
        }

        /// <summary>
        /// Starts the traversal by having the canvas dispatch to this visitor. Afterwards, only the
        /// root pushed by Visit(Canvas4) should remain, because EndGroup does not pop it. A
        /// non-Canvas4 on top raises ArgumentException, one of the types ConvertCanvas retries on.
        /// An empty stack raises InvalidOperationException from Pop, which is not retried.
        /// </summary>
        public Canvas4 VisitAndPop(Canvas4 canvas)
        {
            ((ChartElement)canvas).__n454f63ac30c8322997ef025e(this);
            Canvas4 result = elementStack.Pop() as Canvas4;
            if (result == null)
            {
                throw new ArgumentException(PdfNamedAction.b("", 6));
            }
            return result;
        }

        public override void Visit(Canvas4 canvas)
        {
            // The new root copies only the two values aasb() and aasc() from the source; its
            // children are added as the walk proceeds.
            currentElement = new Canvas4(canvas.aasb(), canvas.aasc());
            elementStack.Push(currentElement);
            pageHeight = canvas.aasc();
        }

        /// <summary>
        /// Leaves the root on elementStack so VisitAndPop can pop and return it.
        /// </summary>
        public override void EndGroup(Canvas4 canvas)
        {
        }

        /// <summary>
        /// Clip bounds are computed under the transforms of the enclosing layers only, because this
        /// layer's own matrix is pushed after the bounds are taken.
        /// </summary>
        public override void Visit(LayoutNode node)
        {
            if (node.__n4e07408562bedb8b60ce05c1() != null)
            {
                PathBuilder2 builder = new PathBuilder2();
                ((ChartElement)node.__n4e07408562bedb8b60ce05c1()).__n454f63ac30c8322997ef025e(builder);
                if (builder.Path() != null)
                {
                    RectangleF bounds = builder.Path().GetBounds(GetCurrentTransform().alig());
                    clipBoundsStack.Push(bounds);
                }
            }

            // Uses the layer's own matrix when TransformMatrix.alhv(node.Primary(), null) returns
            // true, and otherwise pushes identity so the stack depth still matches the number of
            // open layers.
            transformStack.Push(TransformMatrix.alhv(node.Primary(), (TransformMatrix)null)
                ? node.Primary()
                : new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));

            // The copy keeps the marker matrix and clip value, is attached to the enclosing
            // container, and is then pushed so that later children are added inside it.
            LayoutNode copy = new LayoutNode();
            copy.Marker(node.Primary());
            copy.Sibling(node.__n4e07408562bedb8b60ce05c1());
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)copy);
            elementStack.Push(copy);
        }

        /// <summary>
        /// Undoes Visit(LayoutNode) in reverse order; the count checks keep an unbalanced walk from
        /// throwing on an empty transform or clip stack.
        /// </summary>
        public override void EndLayer(LayoutNode node)
        {
            if (node.__n4e07408562bedb8b60ce05c1() != null && clipBoundsStack.Count > 0)
            {
                clipBoundsStack.Pop();
            }
            if (transformStack.Count > 0)
            {
                transformStack.Pop();
            }
            elementStack.Pop();
        }

        /// <summary>
        /// Returns a new matrix on each call, so callers may change it freely. A
        /// System.Collections.Stack enumerates from the most recent push downward, so the innermost
        /// layer's matrix is appended first and the outermost last.
        /// </summary>
        private TransformMatrix GetCurrentTransform()
        {
            TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            foreach (TransformMatrix matrix in transformStack)
            {
                result.alhv(matrix, MatrixOrder.Append);
            }
            return result;
        }

        /// <summary>
        /// RectangleF.Empty means "no clip"; callers test IsEmpty before intersecting.
        /// </summary>
        private RectangleF GetCurrentClipBounds()
        {
            if (clipBoundsStack.Count > 0)
            {
                return (RectangleF)clipBoundsStack.Peek();
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Places the text in page space, picks and rounds a font, and then emits either one
        /// element or one element per glyph. Text is added to the root canvas, not to the enclosing
        /// layer.
        /// </summary>
        public override void Visit(TextElement text)
        {
            if (TransformMatrix.alhx(text.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
            {
                if (options.qrv())
                {
                    // With qrv() set, the matrix maps y to pageHeight - y; for example, y = 100 on
                    // a 792-high page becomes 692.
                    text.jaw(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight));
                }
                else
                {
                    text.jaw(GetCurrentTransform());
                }
            }
            else
            {
                // An existing matrix first gets a pure y-mirror prepended, then either the page
                // flip or the accumulated layer transform appended, so both branches end with the
                // same outer mapping as the no-matrix case.
                text.__nd4735e3a265e16eee03f5971().alhv(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
                if (options.qrv())
                {
                    text.__nd4735e3a265e16eee03f5971().alhv(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
                }
                else
                {
                    text.__nd4735e3a265e16eee03f5971().alhv(GetCurrentTransform(), MatrixOrder.Append);
                }
            }

            TransformMatrix matrix = text.__nd4735e3a265e16eee03f5971();
            PointF origin = text.__nd4735e3a265e16eee03f5971().alhv(text.jaz());
            // The font size is the mean absolute diagonal scale times the source size. For
            // example, diagonals 2 and -1.5 with size 10 give (2 + 1.5) / 2 * 10 = 17.5.
            float fontSize = (Math.Abs(matrix.alho()) + Math.Abs(matrix.alhr())) / 2f * text.jaw().Size();

            ScaledFont font;
            // Reuses the text's own font object when qsd() allows it and one exists; otherwise a
            // font is created by family name, size and style through the factory from
            // GraphicsProvider.xbv().
            if (options.qsd() && text.jaw().Font() != null)
            {
                font = new ScaledFont(fontSize, text.jaw().Style(), text.jaw().Font());
            }
            else
            {
                font = ((FontFactory)GraphicsProvider.xbv()).__n5feceb66ffc86f38d952786c(text.jaw().FamilyName(), fontSize, text.jaw().Style());
            }

            // Rounds the size to the nearest half point: 12.2 becomes 12, 12.3 and 12.7 become
            // 12.5, and 12.8 becomes 13. The unrounded size is kept for the width correction
            // further down.
            float wholeSize = (float)Math.Floor((double)font.Size());
            float originalSize = font.Size();
            float fraction = font.Size() - wholeSize;
            // A zero-sized font produces no element at all.
            if (font.Size() == 0f)
            {
                return;
            }
            if (fraction <= 0.25)
            {
                font.SetSize(wholeSize);
            }
            else if (fraction <= 0.75)
            {
                font.SetSize(wholeSize + 0.5f);
            }
            else
            {
                font.SetSize(wholeSize + 1f);
            }

            // The single-element or per-glyph split below applies only when jbk() equals
            // PdfNamedAction.b("", 6).
            bool isSpecial = text.jbk() != null && text.jbk().Equals(PdfNamedAction.b("", 6));
            RectangleF clipBounds = GetCurrentClipBounds();

            if (isSpecial)
            {
                // Without spacing data, the stored box is corrected from the rounded font's
                // measurement. A zero-sized box takes the measured size. A measured width more
                // than twice the stored width replaces the whole box. Otherwise, a measured height
                // more than twice the stored height replaces only the height. For example, stored
                // 50x10 with measured 120x12 becomes 120x12, while measured 90x25 gives 50x25.
                if (text.jbl() == null)
                {
                    SizeF measured = font.MeasureSize(text.__n482d9673cfee5de391f97fde());
                    if (text.jbc().Width == 0f || text.jbc().Height == 0f)
                    {
                        text.jaw(measured);
                    }
                    else if (measured.Width / text.jbc().Width > 2f)
                    {
                        text.jaw(measured);
                    }
                    else if (measured.Height / text.jbc().Height > 2f)
                    {
                        text.jaw(new SizeF(text.jbc().Width, measured.Height));
                    }

                    // Text whose box lies wholly outside the active clip is dropped; with no clip
                    // it is always kept.
                    if (!clipBounds.IsEmpty
                        && RectangleF.Intersect(clipBounds, new RectangleF(origin, text.jbc())).IsEmpty)
                    {
                        return;
                    }

                    TextElement whole = new TextElement(font, text.jax(), text.jay(), origin, text.__n482d9673cfee5de391f97fde(), text.jbc(), text.jbh());
                    whole.jaw(text.jbg());
                    currentElement.__n454f63ac30c8322997ef025e((ChartElement)whole);
                    return;
                }

                // Emits one element per character, so jca() must not exceed the string length.
                // Each glyph starts at origin.X + |a * shift| + |a * offset|, where a is the
                // matrix's alho() and offset is the running sum of earlier advances. Its width is
                // |a| times the width measured with the text's unrounded font, and its height
                // comes from the rounded font.
                ReportWriter.GlyphSpacings glyphs = new ReportWriter.GlyphSpacings(text.jbl());
                float offset = 0f;
                for (int index = 0; index < glyphs.jca(); index++)
                {
                    PointF position = origin;
                    float advance = glyphs.jcb(index);
                    float glyphWidth = text.jaw().MeasureSize(text.__n482d9673cfee5de391f97fde()[index].ToString()).Width;
                    float shift = glyphs.jcc(index);
                    position = new PointF(position.X + Math.Abs(matrix.alho() * shift) + Math.Abs(matrix.alho() * offset), position.Y);
                    SizeF size = font.MeasureSize(text.__n482d9673cfee5de391f97fde()[index].ToString());
                    size = new SizeF(Math.Abs(matrix.alho() * glyphWidth), size.Height);
                    // A glyph that measures zero wide takes a times its advance instead, without
                    // the absolute value used elsewhere.
                    if (size.Width == 0f)
                    {
                        size.Width = matrix.alho() * advance;
                    }

                    bool visible = clipBounds.IsEmpty
                        || !RectangleF.Intersect(clipBounds, new RectangleF(position, size)).IsEmpty;
                    // A space glyph is emitted only when it is narrower than the rounded font's
                    // width for glyph code 32; clipped glyphs are always skipped.
                    if (visible
                        && (text.__n482d9673cfee5de391f97fde()[index] != ' ' || size.Width < font.GetGlyphWidth(32)))
                    {
                        TextElement glyph = new TextElement(font, text.jax(), text.jay(), position, text.__n482d9673cfee5de391f97fde()[index].ToString(), size, text.jbh());
                        glyph.jaw(text.jbg());
                        // Per-glyph elements also carry jbm(), which the whole-string element does
                        // not.
                        glyph.jaw(text.jbm());
                        currentElement.__n454f63ac30c8322997ef025e((ChartElement)glyph);
                    }

                    // The offset grows for skipped glyphs too, so dropping a hidden glyph does not
                    // pull later ones to the left.
                    offset += advance;
                }
                return;
            }

            // Non-special text without spacing data gets the same box correction as above but no
            // clip test.
            if (text.jbl() == null)
            {
                SizeF measured = font.MeasureSize(text.__n482d9673cfee5de391f97fde());
                if (text.jbc().Width == 0f || text.jbc().Height == 0f)
                {
                    text.jaw(measured);
                }
                else if (measured.Width / text.jbc().Width > 2f)
                {
                    text.jaw(measured);
                }
                else if (measured.Height / text.jbc().Height > 2f)
                {
                    text.jaw(new SizeF(text.jbc().Width, measured.Height));
                }
            }
            else
            {
                // Builds the kept string and its total advance. Each width is the spacing advance
                // when positive, otherwise the measured width. For example, " AB" with advances 3,
                // 5, 6, shifts 0, 0, 1 and a = 2 works out like this: the leading space shifts the
                // origin by 6 and is removed from the string, then the widths 3, 5 and 6 + 1 give
                // a total of 15.
                ReportWriter.GlyphSpacings spacings = new ReportWriter.GlyphSpacings(text.jbl());
                float totalWidth = 0f;
                string visibleText = string.Empty;
                for (int index = 0; index < spacings.jca(); index++)
                {
                    float width;
                    float advance = spacings.jcb(index);
                    if (advance > 0f)
                    {
                        width = advance;
                    }
                    else
                    {
                        width = text.jaw().MeasureSize(text.__n482d9673cfee5de391f97fde()[index].ToString()).Width;
                    }

                    // A leading space with a non-zero advance is turned into an origin shift
                    // rather than kept as a character; its width still counts toward the total.
                    if (advance != 0f && index == 0 && text.__n482d9673cfee5de391f97fde()[0] == ' ')
                    {
                        origin = new PointF(origin.X + Math.Abs(matrix.alho() * advance), origin.Y);
                    }
                    else
                    {
                        visibleText = visibleText + text.__n482d9673cfee5de391f97fde()[index];
                    }

                    float shift = spacings.jcc(index);
                    if (shift != 0f)
                    {
                        if (index == 0)
                        {
                            origin = new PointF(origin.X + Math.Abs(matrix.alho() * shift), origin.Y);
                        }
                        if (index == spacings.jca() - 1)
                        {
                            width += shift;
                        }
                    }

                    totalWidth += width;
                }

                text.jaw(visibleText);
                // Corrects the width for the size rounding. For example, original 12.3 and rounded
                // 12.5 give 1 - (-0.2 / 12.5) = 1.016.
                float scale = 1f - (originalSize - font.Size()) / font.Size();
                text.jaw(new SizeF(Math.Abs(matrix.alho() * totalWidth * scale), text.jbc().Height));
            }

            // When the innermost container is a layer, the element takes that layer's clip value,
            // the same one Visit(LayoutNode) turns into clip bounds.
            TextElement element = new TextElement(font, text.jax(), text.jay(), origin, text.__n482d9673cfee5de391f97fde(), text.jbc(), text.jbh());
            LayoutNode layer = elementStack.Peek() as LayoutNode;
            if (layer != null)
            {
                element.jaw(layer.__n4e07408562bedb8b60ce05c1());
            }
            currentElement.__n454f63ac30c8322997ef025e((ChartElement)element);
        }

        /// <summary>
        /// Copies the path's properties and matrix, substituting identity when TransformMatrix.alhx
        /// reports the matrix against null. Only in qrv() mode is the page flip appended; layer
        /// transforms are not applied here, unlike text. The copy is pushed so that its figures and
        /// segments are added inside it.
        /// </summary>
        public override void Visit(ChartPath path)
        {
            ChartPath copy = new ChartPath(path.izw());
            copy.izx(path.izz());
            copy.izx(path.izy());
            copy.izx(path.__n4e07408562bedb8b60ce05c1());
            copy.jab(path.__nd4735e3a265e16eee03f5971());
            if (TransformMatrix.alhx(copy.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
            {
                copy.jab(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }
            if (options.qrv())
            {
                copy.__nd4735e3a265e16eee03f5971().alhv(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
            }
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)copy);
            elementStack.Push(copy);
        }

        /// <summary>
        /// Closes the path copy pushed by Visit(ChartPath).
        /// </summary>
        public override void EndShape(ChartPath path)
        {
            elementStack.Pop();
        }

        /// <summary>
        /// Copies only the figure's olg() value; its segments are added to the copy while it is on
        /// top of elementStack.
        /// </summary>
        public override void Visit(PathFigure2 figure)
        {
            PathFigure2 copy = new PathFigure2();
            copy.olh(figure.olg());
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)copy);
            elementStack.Push(copy);
        }

        /// <summary>
        /// Closes the figure copy pushed by Visit(PathFigure2).
        /// </summary>
        public override void EndForm(PathFigure2 figure)
        {
            elementStack.Pop();
        }

        /// <summary>
        /// Path segments are attached as the same instances, not copied, to whatever container is
        /// on top.
        /// </summary>
        public override void Visit(PathElement element)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
        }

        public override void Visit(BezierCommand command)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)command);
        }

        /// <summary>
        /// Allocates a bitmap, possibly smaller than requested. After a shrink, it records the
        /// actual-to-requested ratios in scale, for example 2000/3000 and 1333/2000, so the
        /// caller's draw matrix fills the smaller bitmap.
        /// </summary>
        private Bitmap CreateBitmap(int width, int height, PixelFormat format, TransformMatrix scale, int retries)
        {
            int actualWidth = width;
            int actualHeight = height;
            Bitmap bitmap = CreateBitmap(ref actualWidth, ref actualHeight, format, retries);
            if (actualWidth != width || actualHeight != height)
            {
                scale.alhx(new TransformMatrix((float)actualWidth / (float)width, 0f, 0f, (float)actualHeight / (float)height, 0f, 0f));
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the bitmap and, through the ref parameters, its final size. A shrink happens
        /// only when allowDownscale is set, retries is positive and the failure is
        /// OutOfMemoryException or ArgumentException; with 5 retries, the size can shrink at most
        /// five times before the exception is rethrown.
        /// </summary>
        private Bitmap CreateBitmap(ref int width, ref int height, PixelFormat format, int retries)
        {
            try
            {
                return new Bitmap(width, height, format);
            }
            catch (Exception ex)
            {
                if (allowDownscale && retries > 0
                    && (ex is OutOfMemoryException || ex is ArgumentException))
                {
                    width = (int)(width * DownscaleFactor);
                    height = (int)(height * DownscaleFactor);
                    return CreateBitmap(ref width, ref height, format, retries - 1);
                }
                throw;
            }
        }

        /// <summary>
        /// Treats values within 0.02 of zero as exactly zero, so tiny rotation residue does not
        /// change the sign tests in DrawImage.
        /// </summary>
        private float RoundToZero(float value)
        {
            if (Math.Abs(value) < 0.02)
            {
                return 0f;
            }
            return value;
        }

        /// <summary>
        /// Keeps only the linear part with near-zero entries cleared; the translation is dropped
        /// because the result is used only for sign and zero tests.
        /// </summary>
        private TransformMatrix NormalizeMatrix(TransformMatrix matrix)
        {
            return new TransformMatrix(RoundToZero(matrix.alho()), RoundToZero(matrix.alhp()), RoundToZero(matrix.alhq()), RoundToZero(matrix.alhr()), 0f, 0f);
        }

        /// <summary>
        /// Redraws the image into a new bitmap that already carries the accumulated layer
        /// transform, and adds a new image element to the top container. When qrv() is set, the
        /// work goes to DrawImageSafely instead.
        /// </summary>
        public void DrawImage(ImageElement2 image)
        {
            if (options.qrv())
            {
                DrawImageSafely(image);
                return;
            }

            try
            {
                TransformMatrix transform = GetCurrentTransform();
                TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                TransformMatrix normalized = NormalizeMatrix(transform);
                // A y-mirror is added only for an unrotated, unsheared transform whose diagonal
                // signs are (+,+), (-,-) or (+,-); (-,+) and any rotation keep identity.
                if (normalized.alhp() == 0f && normalized.alhq() == 0f
                    && ((normalized.alho() > 0f && normalized.alhr() > 0f)
                        || (normalized.alho() < 0f && normalized.alhr() < 0f)
                        || (normalized.alho() > 0f && normalized.alhr() < 0f)))
                {
                    flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
                }

                // System.Drawing's Matrix.Multiply prepends by default. Points are therefore first
                // scaled to the unit square (by 0.005 and -0.01 for a 200x100 image), then
                // flipped, then passed through the linear part with negated off-diagonals.
                Matrix imageMatrix = new Matrix(transform.alho(), -transform.alhp(), -transform.alhq(), transform.alhr(), 0f, 0f);
                imageMatrix.Multiply(new Matrix(flip.alho(), flip.alhp(), flip.alhq(), flip.alhr(), 0f, 0f));
                imageMatrix.Multiply(new Matrix(1f / image.ahfa().Width, 0f, 0f, -1f / image.ahfa().Height, 0f, 0f));

                RectangleF imageRect = new RectangleF(0f, 0f, image.ahfa().Width, image.ahfa().Height);
                PointF[] corners = new PointF[]
                {
                    new PointF(imageRect.Left, imageRect.Top),
                    new PointF(imageRect.Right, imageRect.Top),
                    new PointF(imageRect.Left, imageRect.Bottom),
                    new PointF(imageRect.Right, imageRect.Bottom)
                };
                // The extremes start at zero rather than at the first corner, so each box also
                // takes in the origin.
                float minX = 0f;
                float minY = 0f;
                float maxX = 0f;
                float maxY = 0f;
                // This first pass sends the pixel rectangle through the linear part alone, and its
                // extent becomes the output element's width and height.
                Matrix linearMatrix = new Matrix(transform.alho(), -transform.alhp(), -transform.alhq(), transform.alhr(), 0f, 0f);
                linearMatrix.TransformPoints(corners);
                foreach (PointF point in corners)
                {
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }
                float width = Math.Abs(maxX - minX);
                float height = Math.Abs(maxY - minY);

                corners = new PointF[]
                {
                    new PointF(imageRect.Left, imageRect.Top),
                    new PointF(imageRect.Right, imageRect.Top),
                    new PointF(imageRect.Left, imageRect.Bottom),
                    new PointF(imageRect.Right, imageRect.Bottom)
                };
                // This second pass goes through the full image matrix and gives the extent used to
                // size the bitmap.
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

                float pixelWidth = Math.Abs(maxX - minX);
                float pixelHeight = Math.Abs(maxY - minY);
                // Scales so the bitmap's longer side matches the source's longer pixel count. For
                // example, a 200x100 source with a 4x2 extent gives resolution 50 and a 200x100
                // bitmap. Ceiling then rounds each side up, and scaleX or scaleY stretches the
                // drawing by the leftover fraction, for example 200 / 199.5.
                float resolution = Math.Max(image.ahfa().Width, image.ahfa().Height) / Math.Max(pixelWidth, pixelHeight);
                float scaledWidth = pixelWidth * resolution;
                float scaledHeight = pixelHeight * resolution;
                int bitmapWidth = (int)Math.Ceiling((double)scaledWidth);
                int bitmapHeight = (int)Math.Ceiling((double)scaledHeight);
                float scaleX = bitmapWidth / scaledWidth;
                float scaleY = bitmapHeight / scaledHeight;

                // A transform with both off-diagonals non-zero counts as rotated, and such images
                // are always loaded and drawn in 32-bit ARGB.
                bool rotated = imageMatrix.Elements[1] != 0f && imageMatrix.Elements[2] != 0f;
                Image source = LoadImage(image.ahfd(), rotated);
                TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                PixelFormat format = !rotated && source.PixelFormat == PixelFormat.Format24bppRgb
                    ? PixelFormat.Format24bppRgb
                    : PixelFormat.Format32bppArgb;
                Bitmap bitmap = CreateBitmap(bitmapWidth, bitmapHeight, format, bitmapScale, 5);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // The final scale folds in resolution, any downscale ratio and the ceiling
                    // correction. The translation moves the minimum corner to the bitmap's
                    // top-left.
                    imageMatrix.Multiply(new Matrix(resolution * bitmapScale.alho() * scaleX, 0f, 0f, resolution * bitmapScale.alhr() * scaleY, 0f, 0f));
                    float[] elements = imageMatrix.Elements;
                    graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * resolution * bitmapScale.alho() * scaleX, -minY * resolution * bitmapScale.alhr() * scaleY);
                    graphics.DrawImage(source, 0, 0);
                }

                // The first matching case wins and shifts the element back by its width, its
                // height or both, matching the sign pattern of the normalized transform.
                float offsetY = 0f;
                float offsetX = 0f;
                if (normalized.alhr() < 0f && normalized.alho() < 0f)
                {
                    offsetY = -height;
                    offsetX = -width;
                }
                else if (normalized.alhq() < 0f)
                {
                    offsetX = -width;
                }
                else if (normalized.alhp() < 0f && normalized.alhq() > 0f)
                {
                    offsetY = -height;
                }
                else if (normalized.alho() > 0f && normalized.alhr() < 0f
                    && normalized.alhp() == 0f && normalized.alhq() == 0f)
                {
                    offsetY = -height;
                }

                // The position is the transform's translation minus alhp() and alhr(), plus the
                // minimum corner and the offset. Unlike text, the element goes to the top
                // container.
                ImageElement2 element = new ImageElement2(
                    new PointF(transform.alhs() - transform.alhp() + minX + offsetX, transform.alht() - transform.alhr() + minY + offsetY),
                    new SizeF(width, height),
                    ToImageBytes(bitmap));
                ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
            }
            catch (Exception ex)
            {
                // Before an out-of-memory or argument failure reaches ConvertCanvas's retry
                // handling, the source image's data is cleared through ahex(null).
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.ahex((byte[])null);
                }
                throw;
            }
        }

        /// <summary>
        /// Used in qrv() mode. It always mirrors y, and a single corner pass gives both the element
        /// size and the resolution. The element's x position depends on the page rotation, and its
        /// y is measured as pageHeight - alht() - alhr() + minY.
        /// </summary>
        public void DrawImageSafely(ImageElement2 image)
        {
            try
            {
                TransformMatrix transform = GetCurrentTransform();
                ImageElement2 element = null;
                // Only the four linear entries of this flip are copied into the Matrix below, so
                // its pageHeight translation has no effect on the drawing.
                TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight);
                Matrix imageMatrix = new Matrix(transform.alho(), -transform.alhp(), -transform.alhq(), transform.alhr(), 0f, 0f);
                imageMatrix.Multiply(new Matrix(flip.alho(), flip.alhp(), flip.alhq(), flip.alhr(), 0f, 0f));
                imageMatrix.Multiply(new Matrix(1f / image.ahfa().Width, 0f, 0f, -1f / image.ahfa().Height, 0f, 0f));

                RectangleF imageRect = new RectangleF(0f, 0f, image.ahfa().Width, image.ahfa().Height);
                PointF[] corners = new PointF[]
                {
                    new PointF(imageRect.Left, imageRect.Top),
                    new PointF(imageRect.Right, imageRect.Top),
                    new PointF(imageRect.Left, imageRect.Bottom),
                    new PointF(imageRect.Right, imageRect.Bottom)
                };
                imageMatrix.TransformPoints(corners);
                float minX = 0f;
                float minY = 0f;
                float maxX = 0f;
                float maxY = 0f;
                foreach (PointF point in corners)
                {
                    minX = Math.Min(minX, point.X);
                    minY = Math.Min(minY, point.Y);
                    maxX = Math.Max(maxX, point.X);
                    maxY = Math.Max(maxY, point.Y);
                }

                float width = Math.Abs(maxX - minX);
                float height = Math.Abs(maxY - minY);
                float resolution = Math.Max(image.ahfa().Width, image.ahfa().Height) / Math.Max(width, height);
                float scaledWidth = width * resolution;
                float scaledHeight = height * resolution;
                int bitmapWidth = (int)Math.Ceiling((double)scaledWidth);
                int bitmapHeight = (int)Math.Ceiling((double)scaledHeight);
                float scaleX = bitmapWidth / scaledWidth;
                float scaleY = bitmapHeight / scaledHeight;

                bool rotated = imageMatrix.Elements[1] != 0f && imageMatrix.Elements[2] != 0f;
                Image source = LoadImage(image.ahfd(), rotated);
                TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                PixelFormat format = !rotated && source.PixelFormat == PixelFormat.Format24bppRgb
                    ? PixelFormat.Format24bppRgb
                    : PixelFormat.Format32bppArgb;
                // The bitmap is disposed after being encoded into the element, and the element is
                // added while it is still open.
                using (Bitmap bitmap = CreateBitmap(bitmapWidth, bitmapHeight, format, bitmapScale, 5))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        imageMatrix.Multiply(new Matrix(resolution * bitmapScale.alho() * scaleX, 0f, 0f, resolution * bitmapScale.alhr() * scaleY, 0f, 0f));
                        float[] elements = imageMatrix.Elements;
                        graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * resolution * bitmapScale.alho() * scaleX, -minY * resolution * bitmapScale.alhr() * scaleY);
                        graphics.DrawImage(source, 0, 0);

                        switch (rotation)
                        {
                            case PdfPageRotateAngle.RotateAngle0:
                            case PdfPageRotateAngle.RotateAngle180:
                                // For 0 and 180 degrees, a negative alhp() puts x at the bare
                                // translation; otherwise x is alhs() - alhp() + minX, as in
                                // DrawImage.
                                if (transform.alhp() < 0f && Math.Abs(transform.alhp() - 0f) > 1e-06)
                                {
                                    element = new ImageElement2(new PointF(transform.alhs(), pageHeight - transform.alht() - transform.alhr() + minY), new SizeF(width, height), ToImageBytes(bitmap));
                                }
                                else
                                {
                                    element = new ImageElement2(new PointF(transform.alhs() - transform.alhp() + minX, pageHeight - transform.alht() - transform.alhr() + minY), new SizeF(width, height), ToImageBytes(bitmap));
                                }
                                break;
                            case PdfPageRotateAngle.RotateAngle90:
                                // At 90 degrees, x is the bare translation alhs().
                                element = new ImageElement2(new PointF(transform.alhs(), pageHeight - transform.alht() - transform.alhr() + minY), new SizeF(width, height), ToImageBytes(bitmap));
                                break;
                            case PdfPageRotateAngle.RotateAngle270:
                                // At 270 degrees, x is shifted by alhq().
                                element = new ImageElement2(new PointF(transform.alhs() + transform.alhq(), pageHeight - transform.alht() - transform.alhr() + minY), new SizeF(width, height), ToImageBytes(bitmap));
                                break;
                        }

                        ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    image.ahex((byte[])null);
                }
                throw;
            }
        }

        /// <summary>
        /// Decodes the bytes and copies them into a new bitmap of the same size, so the decoded
        /// image, which GDI+ ties to its source stream, can be disposed at once. The copy keeps
        /// 24-bit RGB only when the source has it and forceAlpha is false; otherwise it is 32-bit
        /// ARGB.
        /// </summary>
        private Image LoadImage(byte[] data, bool forceAlpha)
        {
            Image source = Image.FromStream(new MemoryStream(data));
            Image result = new Bitmap(source.Width, source.Height,
                !forceAlpha && source.PixelFormat == PixelFormat.Format24bppRgb
                    ? PixelFormat.Format24bppRgb
                    : PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(result);
            graphics.DrawImage(source, 0, 0, source.Width, source.Height);
            graphics.Dispose();
            source.Dispose();
            return result;
        }

        /// <summary>
        /// Bitmaps in 24-bit RGB are stored as JPEG, and every other format as PNG, which keeps the
        /// alpha channel.
        /// </summary>
        private byte[] ToImageBytes(Bitmap bitmap)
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

        public override void Visit(ImageElement2 image)
        {
            // The branch on qrv() is made inside DrawImage.
            DrawImage(image);
        }

        /// <summary>
        /// Annotations, fields, comments, spacers and resources are attached unchanged to the top
        /// container and are never pushed, so nothing is added inside them during this walk.
        /// </summary>
        public override void Visit(AnnotationElement element)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
        }

        public override void Visit(FieldElement element)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
        }

        public override void Visit(CommentElement element)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
        }

        public override void Visit(SpacerElement element)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
        }

        public override void Visit(ResourceElement element)
        {
            ((Canvas3)elementStack.Peek()).__n454f63ac30c8322997ef025e((ChartElement)element);
        }
    }
}
