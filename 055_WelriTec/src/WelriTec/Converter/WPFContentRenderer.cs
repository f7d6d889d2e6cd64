/*
 * Draws a document page onto a GDI+ Graphics and, when a WPF DrawingContext is supplied, mirrors
 * path fills, strokes and images onto it. Each RenderMetafile overload switches the graphics to
 * point units at scale 1, sets up a FontCache, and calls PdfDocument.RenderPage with this object,
 * which then calls back the Draw, Begin/End and path overrides. PushState and PopState wrap each
 * element: they save the GDI+ state, apply the element's matrix and clip, and undo them in reverse
 * order, using three parallel stacks. Path geometry is built in a shared WPFPdfPageRenderer and
 * read back as a GraphicsPath or WPF geometry when it is filled or stroked.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields;

using Media = System.Windows.Media;

namespace WelriTec.Converter
{
    /// <summary>
    /// Renders page content to GDI+ graphics and, optionally, to a WPF drawing context.
    /// </summary>
    internal class WPFContentRenderer : PdfContentRenderer
    {
        /// <summary>
        /// Typographic format with MeasureTrailingSpaces set, so trailing spaces are measured and
        /// positioned rather than trimmed; shared by fill and outline text drawing.
        /// </summary>
        private static readonly StringFormat stringFormat;

        /// <summary>
        /// Target of all GDI+ drawing; assigned by each RenderMetafile overload before RenderPage
        /// runs.
        /// </summary>
        private Graphics gdiGraphics;
        /// <summary>
        /// Extra offset applied once under an identity transform in PushState; only the overload
        /// taking a PointF assigns it.
        /// </summary>
        private PointF destPoint;
        /// <summary>
        /// Shared path builder: both element paths and clip paths are rendered into it, so a clip
        /// must be consumed before the next path is started.
        /// </summary>
        private WPFPdfPageRenderer pathRenderer;
        /// <summary>
        /// Lives only for the duration of one RenderPage call; disposed by the using block in
        /// RenderMetafile.
        /// </summary>
        private FontCache fontCache;
        /// <summary>
        /// Stays null unless the overload taking a DrawingContext got a non-null one; every WPF
        /// call checks it first.
        /// </summary>
        private DrawingContextEx contextEx;
        private WpfConverter converter;
        /// <summary>
        /// Holds clones of the GDI+ transform, pushed only for render infos that carry a transform.
        /// </summary>
        private Stack transformStack;
        /// <summary>
        /// Holds clones of the clip region, pushed only for render infos that carry a clip.
        /// </summary>
        private Stack clipStack;
        /// <summary>
        /// One GraphicsState per PushState call, so its depth always equals the number of unmatched
        /// PushState calls.
        /// </summary>
        private Stack stateStack;
        private Stack extraStack;
        private int extraIndex;

        /// <summary>
        /// Builds the shared StringFormat once per process.
        /// </summary>
        static WPFContentRenderer()
        {
            stringFormat = new StringFormat(StringFormat.GenericTypographic);
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        }

        /// <summary>
        /// Creates the path renderer, the empty stacks and a WpfConverter; graphics and font cache
        /// are supplied later by RenderMetafile.
        /// </summary>
        public WPFContentRenderer()
        {
            pathRenderer = new WPFPdfPageRenderer();
            transformStack = new Stack();
            clipStack = new Stack();
            stateStack = new Stack();
            extraStack = new Stack();
            extraIndex = -1;
            converter = new WpfConverter();
        }

        /// <summary>
        /// Creates a WpfConverter on first use if the field is null, then returns the same
        /// instance.
        /// </summary>
        internal WpfConverter Converter
        {
            get
            {
                if (converter == null)
                    converter = new WpfConverter();
                return converter;
            }
        }

        #region Render

        /// <summary>
        /// Renders the content with the current transformation of the graphics.
        /// </summary>
        public void RenderMetafile(PdfDocument metafile, Graphics graphics)
        {
            if (metafile == null)
                throw new ArgumentNullException("metafile");
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            // Save state
            GraphicsUnit unit = graphics.PageUnit;
            // Switches to points at scale 1 so coordinates from the document map one-to-one onto
            // points; the caller's unit and scale are put back after RenderPage returns.
            graphics.PageUnit = GraphicsUnit.Point;
            float scale = graphics.PageScale;
            graphics.PageScale = 1;

            this.gdiGraphics = graphics;
            using (this.fontCache = new FontCache())
            {
                // Drives the callbacks below; everything drawn goes through gdiGraphics with the
                // fontCache created just above.
                metafile.RenderPage(this);
            }

            // Restore state
            graphics.PageScale = scale;
            graphics.PageUnit = unit;
        }

        /// <summary>
        /// Renders the content at the specified location.
        /// </summary>
        public void RenderMetafile(PdfDocument metafile, Graphics graphics, PointF destPoint)
        {
            if (metafile == null)
                throw new ArgumentNullException("metafile");
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            // Save state
            GraphicsUnit unit = graphics.PageUnit;
            graphics.PageUnit = GraphicsUnit.Point;
            float scale = graphics.PageScale;
            graphics.PageScale = 1;

            this.gdiGraphics = graphics;
            // Used later by PushState to offset the first transformed element.
            this.destPoint = destPoint;
            using (this.fontCache = new FontCache())
            {
                metafile.RenderPage(this);
            }

            // Restore state
            graphics.PageScale = scale;
            graphics.PageUnit = unit;
        }

        /// <summary>
        /// Renders the content to the graphics and, when given, to the drawing context.
        /// </summary>
        public void RenderMetafile(PdfDocument metafile, Graphics graphics, Media.DrawingContext drawingContext)
        {
            if (metafile == null)
                throw new ArgumentNullException("metafile");
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            // Save state
            GraphicsUnit unit = graphics.PageUnit;
            graphics.PageUnit = GraphicsUnit.Point;
            float scale = graphics.PageScale;
            graphics.PageScale = 1;

            this.gdiGraphics = graphics;
            if (drawingContext != null)
            {
                // Wraps the WPF context so transforms pushed here can be counted and popped again
                // in PushState.
                this.contextEx = new DrawingContextEx(drawingContext);
            }

            using (this.fontCache = new FontCache())
            {
                metafile.RenderPage(this);
            }

            // Restore state
            graphics.PageScale = scale;
            graphics.PageUnit = unit;
        }

        /// <summary>
        /// Renders the content at the specified origin with the given scale.
        /// </summary>
        public SizeF RenderMetafile(PdfDocument metafile, SizeF destSize, Graphics graphics, float originX, float originY, float scalar)
        {
            if (metafile == null)
                throw new ArgumentNullException("metafile");
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            // Rejects zero or negative scalars before any graphics state is changed.
            if (scalar <= 0) throw new ArgumentOutOfRangeException("scalar");

            // Origin is worked out in the caller's page unit, because the nested RenderMetafile
            // switches to points only after this matrix is installed.
            Matrix preMatrix = CreateMatrixRelativeToView(graphics, originX, originY);
            // Prepending the scale means content is scaled first and then placed at the chosen
            // origin.
            preMatrix.Scale(scalar, scalar, MatrixOrder.Prepend);

            Matrix origMatrix = graphics.Transform;
            graphics.Transform = preMatrix;

            // The graphics transform is swapped only around this call and restored right after.
            this.RenderMetafile(metafile, graphics);

            graphics.Transform = origMatrix;

            // Calculate destination in device coordinates
            PointF pt = TransformUnits(destSize.ToPointF(), graphics);
            // Converts destSize from points back into the caller's units and multiplies by scalar;
            // with page unit Point and PageScale 2, a 100 x 50 size gives (50, 25), and scalar 3
            // returns 150 x 75.
            return new SizeF(pt.X * scalar, pt.Y * scalar);
        }

        /// <summary>
        /// Renders the content into the specified destination size.
        /// When the content is taller or wider than the specified destination size
        /// it is automatically scaled to fit.
        /// </summary>
        public float RenderMetafile(PdfDocument metafile, SizeF destSize, Graphics graphics, float originX, float originY, float originWidth, float originHeight)
        {
            if (metafile == null)
                throw new ArgumentNullException("metafile");
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            // Both origin dimensions must be positive; destSize itself is not checked.
            if (originWidth <= 0) throw new ArgumentOutOfRangeException("originWidth");
            if (originHeight <= 0) throw new ArgumentOutOfRangeException("originHeight");

            Matrix preMatrix = CreateMatrixRelativeToView(graphics, originX, originY);

            // Transform givens and determine scalar
            PointF origSize = TransformOriginDimensionsAbsolute(new PointF(originWidth, originHeight), graphics);
            float scaleX = origSize.X / destSize.Width;
            float scaleY = origSize.Y / destSize.Height;
            // The smaller ratio of the two axes is used for both; with Point units at scale 1,
            // origin 200 x 100 and destSize 400 x 100, scaleX is 0.5, scaleY is 1 and the scale is
            // 0.5.
            float scale = Math.Min(scaleX, scaleY);

            preMatrix.Scale(scale, scale, MatrixOrder.Prepend);

            Matrix origMatrix = graphics.Transform;
            graphics.Transform = preMatrix;

            this.RenderMetafile(metafile, graphics);

            graphics.Transform = origMatrix;

            // Returns the uniform factor that was applied, so the caller can relate drawn sizes to
            // the content.
            return scale;
        }

        /// <summary>
        /// Creates a view transformation relative to the original transformation matrix, by
        /// saving the origin transformed to the current view and translate it back before
        /// the view transformations are applied to provide a "floating origin".
        /// </summary>
        private static Matrix CreateMatrixRelativeToView(Graphics graphics, float originX, float originY)
        {
            // Get original (relative to real world) origin
            Matrix origMatrix = graphics.Transform;
            // The current offset is converted to points times PageScale, so it matches the Point
            // unit and scale of 1 that RenderMetafile sets during drawing.
            PointF origin = TransformOriginDimensionsAbsolute(
                new PointF(origMatrix.OffsetX, origMatrix.OffsetY), graphics);

            // Create new origin matrix
            float[] elements = origMatrix.Elements;
            // Keeps the rotation, scale and shear of the current transform and replaces only its
            // offset with the converted one.
            Matrix preMatrix = new Matrix(
                elements[0], elements[1],
                elements[2], elements[3],
                origin.X, origin.Y); // relative to

            // Apply given origin
            PointF destPt = TransformOriginDimensionsAbsolute(new PointF(originX, originY), graphics);
            // Prepended so the requested origin is expressed in the content's own coordinate space
            // before the view transform applies.
            preMatrix.Translate(destPt.X, destPt.Y, MatrixOrder.Prepend);

            return preMatrix;
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Translates coordinates from the page unit of the graphics to points.
        /// </summary>
        private static PointF TransformOriginDimensionsAbsolute(PointF p, Graphics graphics)
        {
            // Every branch ends by multiplying by PageScale; for Point or World nothing is
            // converted, so with PageScale 2 the point (10, 20) becomes (20, 40).
            switch (graphics.PageUnit)
            {
                // Document units are treated as pixels at 300 dpi.
                case GraphicsUnit.Document:
                    p.X = (float)UnitConverter.PixelsToPoints(p.X, 300d);
                    p.Y = (float)UnitConverter.PixelsToPoints(p.Y, 300d);
                    break;
                case GraphicsUnit.Display:
                    // High-dpi displays are converted at a fixed 100 dpi; lower ones use the
                    // graphics' own DpiX and DpiY.
                    if (graphics.DpiX >= 300 && graphics.DpiY >= 300)
                    {
                        p.X = (float)UnitConverter.PixelsToPoints(p.X, 100d);
                        p.Y = (float)UnitConverter.PixelsToPoints(p.Y, 100d);
                    }
                    else
                    {
                        p.X = (float)UnitConverter.PixelsToPoints(p.X, graphics.DpiX);
                        p.Y = (float)UnitConverter.PixelsToPoints(p.Y, graphics.DpiY);
                    }
                    break;
                case GraphicsUnit.Pixel:
                    p.X = (float)UnitConverter.PixelsToPoints(p.X, graphics.DpiX);
                    p.Y = (float)UnitConverter.PixelsToPoints(p.Y, graphics.DpiY);
                    break;
                case GraphicsUnit.Inch:
                    p.X = (float)UnitConverter.InchesToPoints(p.X);
                    p.Y = (float)UnitConverter.InchesToPoints(p.Y);
                    break;
                case GraphicsUnit.Millimeter:
                    p.X = (float)UnitConverter.MillimetersToPoints(p.X);
                    p.Y = (float)UnitConverter.MillimetersToPoints(p.Y);
                    break;
                case GraphicsUnit.Point:
                case GraphicsUnit.World:
                    break;
                default:
                    // Any unit not listed, such as Inch variants added later, stops rendering with
                    // an exception.
                    throw new InvalidOperationException("ReferencedPdfDocument.GdiRender.CalculateRenderOffsetAbsolute");
            }

            return new PointF(p.X * graphics.PageScale, p.Y * graphics.PageScale);
        }

        /// <summary>
        /// Shortcut to transform coordinates in points to world coordinates.
        /// </summary>
        private static PointF TransformUnits(PointF p, Graphics graphics)
        {
            // Finds how many points one unit of the graphics spans on each axis and divides by it,
            // reversing TransformOriginDimensionsAbsolute.
            PointF p2 = TransformOriginDimensionsAbsolute(new PointF(1, 1), graphics);
            return new PointF(p.X / p2.X, p.Y / p2.Y);
        }

        #endregion

        #region Text

        /// <summary>
        /// Text goes only to the GDI+ graphics; nothing is drawn to the WPF context here.
        /// </summary>
        public override void DrawString(PdfTextRenderInfo renderInfo)
        {
            // Font sizes below 0.1 are skipped before any state is pushed, so no matching PopState
            // is needed.
            if (renderInfo.FontState.Size < 0.1f)
                return;

            this.PushState(renderInfo);
            PointF pos = new PointF(renderInfo.X, renderInfo.Y);

            // An empty fill color means no fill; an empty stroke color below means no outline, so
            // text can be filled, outlined, both or neither.
            if (PdfColor.NotEquals(renderInfo.FillColor, PdfColor.Empty))
            {
                using (Brush brush = BrushFactory.CreateBrush(new PdfSolidPaint(renderInfo.FillColor)))
                {
                    using (Font font = GdiFontFactory.CreateFont(renderInfo.FontState, this.fontCache))
                    {
                        gdiGraphics.DrawString(renderInfo.Text, font, brush, pos, stringFormat);
                    }
                }
            }

            if (PdfColor.NotEquals(renderInfo.StrokeColor, PdfColor.Empty))
            {
                GraphicsPath myPath = new GraphicsPath();
                using (Font f = GdiFontFactory.CreateFont(renderInfo.FontState, this.fontCache))
                {
                    // Builds the glyph outlines with the font's family and style at FontState.Size
                    // as the em size, placed at the same position as the filled text.
                    myPath.AddString(renderInfo.Text, f.FontFamily, (int)f.Style, renderInfo.FontState.Size, pos, stringFormat);
                }

                using (Pen p = PenFactory.CreatePen(new PdfPen(renderInfo.StrokeColor)))
                {
                    gdiGraphics.DrawPath(p, myPath);
                }
            }

            // Pops with the same renderInfo so the clip and transform checks match those done in
            // PushState.
            this.PopState(renderInfo);
        }

        #endregion

        #region Groups

        /// <summary>
        /// Groups only push state; EndGroup must receive the same info so the pops match the
        /// pushes.
        /// </summary>
        public override void BeginGroup(PdfGroupInfo renderInfo)
        {
            this.PushState(renderInfo);
        }

        public override void EndGroup(PdfGroupInfo renderInfo)
        {
            this.PopState(renderInfo);
        }

        #endregion

        #region Paths

        /// <summary>
        /// PushState runs first because a clip path is rendered into the shared pathRenderer;
        /// starting the element's path afterwards keeps the two apart.
        /// </summary>
        public override void BeginPath(PdfPathInfo renderInfo)
        {
            this.PushState(renderInfo);
            pathRenderer.BeginPath(renderInfo);
        }

        /// <summary>
        /// Ends the path begun in BeginPath and pops the state BeginPath pushed, so each BeginPath
        /// needs exactly one FillAndStrokePath.
        /// </summary>
        public override void FillAndStrokePath(PdfPathInfo renderInfo)
        {
            pathRenderer.FillAndStrokePath(renderInfo);

            // Fill is drawn before stroke so the outline lies on top of the filled area.
            if (renderInfo.Fill != null)
            {
                using (Brush brush = BrushFactory.CreateBrush(renderInfo.Fill))
                {
                    gdiGraphics.FillPath(brush, pathRenderer.GetGraphicsPath());
                    if (contextEx != null)
                    {
                        // The WPF copy uses a WPF brush built from the same paint and the geometry
                        // of the same path.
                        contextEx.DrawGeometry(BrushFactory.CreateWpfBrush(renderInfo.Fill), null, pathRenderer.GetGeometry());
                    }
                }
            }

            if (renderInfo.Stroke != null)
            {
                using (Pen pen = PenFactory.CreatePen(renderInfo.Stroke))
                {
                    gdiGraphics.DrawPath(pen, pathRenderer.GetGraphicsPath());
                    if (contextEx != null)
                    {
                        // The GDI+ pen is converted to a WPF pen so both outputs share width and
                        // color settings.
                        contextEx.DrawGeometry(null, this.Converter.ToPen(pen), pathRenderer.GetGeometry());
                    }
                }
            }

            this.PopState(renderInfo);
        }

        /// <summary>
        /// Segment callbacks only add to the path under construction; nothing is drawn until
        /// FillAndStrokePath.
        /// </summary>
        public override void MoveTo(PdfPathPoint renderInfo)
        {
            pathRenderer.MoveTo(renderInfo);
        }

        public override void LineTo(PdfPathPoint renderInfo)
        {
            pathRenderer.LineTo(renderInfo);
        }

        public override void CurveTo(PdfCurveInfo renderInfo)
        {
            pathRenderer.CurveTo(renderInfo);
        }

        public override void AppendRectangle(PdfRectangleInfo renderInfo)
        {
            pathRenderer.AppendRectangle(renderInfo);
        }

        #endregion

        #region Images

        /// <summary>
        /// If decoding or drawing fails for any reason, a fallback image built from the same info
        /// is drawn instead; a failure there propagates.
        /// </summary>
        public override void RenderImage(PdfImageInfo imageInfo)
        {
            try
            {
                this.DrawImage(imageInfo);
            }
            catch
            {
                this.DrawImage(PdfImageInfo.CreateFallback(imageInfo));
            }
        }

        private void DrawImage(PdfImageInfo imageInfo)
        {
            // Decodes the raw image bytes; metafiles are kept as vectors, all other formats are
            // re-encoded below.
            Image image = Image.FromStream(new MemoryStream(imageInfo.ImageData));

            if (!(image is Metafile))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Re-encoding as PNG and loading again gives a uniform raster image regardless
                    // of the source format.
                    image.Save(memoryStream, ImageFormat.Png);
                    memoryStream.Position = 0;
                    image = Image.FromStream(memoryStream);

                    // Images above 300 dpi are shrunk to 55% on each axis; a 1000 x 800 image at
                    // 600 dpi becomes 550 x 440 and keeps its resolution values.
                    if (image.HorizontalResolution > 300.0f)
                    {
                        image = ScaleImage(image, (int)(image.Width * 0.55), (int)(image.Height * 0.55));
                    }
                }
            }

            ImageClip clip = imageInfo.Clip;
            ImageAttributes imageAttr = null;
            ColorKey colorKey = imageInfo.ColorKey;

            // A color key makes every color between LowColor and HighColor transparent when drawn.
            if (colorKey != null)
            {
                imageAttr = new ImageAttributes();
                imageAttr.SetColorKey(colorKey.LowColor.Color, colorKey.HighColor.Color);
            }

            GraphicsUnit units = GraphicsUnit.Pixel;
            // Source bounds are read in pixels and the units variable is passed on, so srcRect and
            // DrawImage agree on units.
            RectangleF srcRect = image.GetBounds(ref units);
            RectangleF destRect = imageInfo.DestRectangle;
            // GDI+ takes upper-left, upper-right and lower-left corners and maps the source
            // rectangle onto the parallelogram they define.
            PointF[] destPoints = new PointF[3]
            {
                destRect.Location,
                new PointF(destRect.X + destRect.Width, destRect.Y),
                new PointF(destRect.X, destRect.Y + destRect.Height),
            };

            // A non-empty clip narrows the source rectangle so only that part of the image is
            // drawn.
            if (!ImageClip.IsEmpty(clip))
            {
                srcRect = clip.Apply(srcRect);
            }

            gdiGraphics.DrawImage(image, destPoints, srcRect, units, imageAttr);

            if (contextEx != null)
            {
                // WPF gets a separate bitmap with the same source rectangle and color key applied,
                // which is disposed after it is converted.
                Image bitmap = RenderToBitmap(image, destRect, srcRect, units, imageAttr);
                contextEx.DrawImage(this.Converter.ToImageSource(bitmap), this.Converter.ToRect(destRect));
                bitmap.Dispose();
            }

            if (image != null)
            {
                image.Dispose();
            }
        }

        /// <summary>
        /// Returns the input unchanged when it already fits within w by h; otherwise draws the
        /// whole source into a new bitmap of the target size.
        /// </summary>
        private Image ScaleImage(Image img, float w, float h)
        {
            if (img.Width <= w && img.Height <= h)
                return img;

            int w1 = img.Width;
            int h1 = img.Height;
            int x1 = 0;
            int y1 = 0;
            int x = 0;
            int y = 0;
            int scaleWidth = (int)w;
            int scaleHeight = (int)h;
            // Target sizes that truncate to zero or less are raised to one pixel so the Bitmap can
            // be created.
            if (scaleWidth <= 0)
                scaleWidth = 1;
            if (scaleHeight <= 0)
                scaleHeight = 1;

            Bitmap dest = new Bitmap(scaleWidth, scaleHeight);
            // Copies the source dpi so the scaled bitmap reports the same resolution.
            dest.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            Graphics graphics = System.Drawing.Graphics.FromImage(dest);
            try
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(img,
                    new Rectangle(x, y, scaleWidth, scaleHeight),
                    new Rectangle(x1, y1, w1, h1),
                    GraphicsUnit.Pixel);
                graphics.Dispose();
            }
            finally
            {
                graphics.Dispose();
            }
            return dest;
        }

        /// <summary>
        /// Sizes the bitmap to the truncated destination rectangle, or to the image size when that
        /// rectangle is empty or the Bitmap constructor throws.
        /// </summary>
        private Image RenderToBitmap(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit units, ImageAttributes imageAttr)
        {
            Bitmap scaledImage = null;
            try
            {
                if (destRect.Width > 0 && destRect.Height > 0)
                {
                    scaledImage = new Bitmap((int)destRect.Width, (int)destRect.Height);
                }
                else
                {
                    scaledImage = new Bitmap(image.Width, image.Height);
                }
            }
            catch
            {
                scaledImage = new Bitmap(image.Width, image.Height);
            }

            using (Graphics graphics = Graphics.FromImage(scaledImage))
            {
                PointF[] points = new PointF[]
                {
                    destRect.Location,
                    new PointF(destRect.X + destRect.Width, destRect.Y),
                    new PointF(destRect.X, destRect.Y + destRect.Height)
                };
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Draws with the same corner points, source rectangle and attributes as the GDI+
                // call in DrawImage, with bicubic interpolation.
                graphics.DrawImage(image, points, srcRect, units, imageAttr);
                graphics.Dispose();
            }

            return scaledImage;
        }

        #endregion

        #region State

        /// <summary>
        /// Always pushes a GraphicsState; the transform and clip stacks are pushed only when the
        /// render info has one, so PopState repeats the same checks.
        /// </summary>
        private void PushState(PdfRenderInfo renderInfo)
        {
            stateStack.Push(gdiGraphics.Save());

            if (RenderInfoHelper.HasTransform(renderInfo))
            {
                transformStack.Push(gdiGraphics.Transform.Clone());
                using (Matrix matrix = MatrixConverter.ToGdiMatrix(renderInfo.Matrix))
                {
                    // The destination offset is applied only while the current transform is
                    // identity.
                    if (!destPoint.IsEmpty && gdiGraphics.Transform.IsIdentity)
                    {
                        gdiGraphics.TranslateTransform(destPoint.X, destPoint.Y, MatrixOrder.Prepend);
                    }

                    // Prepending places the element's matrix inside the transforms already in
                    // effect.
                    gdiGraphics.MultiplyTransform(matrix, MatrixOrder.Prepend);

                    if (contextEx != null)
                    {
                        // The previously pushed WPF transform is popped first, because the new one
                        // is built from the full GDI+ transform, which already contains all
                        // earlier ones.
                        if (contextEx.TransformCount > 0)
                        {
                            contextEx.PopTransform();
                        }

                        Media.TransformGroup group = new Media.TransformGroup();
                        Media.MatrixTransform baseTransform = new Media.MatrixTransform();
                        baseTransform.Matrix = default(Media.Matrix);
                        group.Children.Add(baseTransform);

                        Media.MatrixTransform pageTransform = new Media.MatrixTransform();
                        // Copies the complete current GDI+ matrix so WPF output lands where the
                        // GDI+ output does.
                        pageTransform.Matrix = new Media.Matrix(
                            gdiGraphics.Transform.Elements[0],
                            gdiGraphics.Transform.Elements[1],
                            gdiGraphics.Transform.Elements[2],
                            gdiGraphics.Transform.Elements[3],
                            gdiGraphics.Transform.OffsetX,
                            gdiGraphics.Transform.OffsetY);
                        group.Children.Add(pageTransform);

                        contextEx.PushTransform(group);
                    }
                }
            }

            if (RenderInfoHelper.HasClip(renderInfo))
            {
                // The previous clip is saved, then the clip path is drawn into the shared path
                // renderer and intersected with the current clip, so nested clips only shrink the
                // area.
                clipStack.Push(gdiGraphics.Clip.Clone());
                renderInfo.ClipPath.RenderPage(pathRenderer);
                gdiGraphics.SetClip(pathRenderer.GetGraphicsPath(), CombineMode.Intersect);
            }
        }

        /// <summary>
        /// Undoes PushState in reverse: clip first, then transform, then the saved GraphicsState.
        /// </summary>
        private void PopState(PdfRenderInfo renderInfo)
        {
            if (RenderInfoHelper.HasClip(renderInfo))
            {
                gdiGraphics.Clip = (Region)clipStack.Pop();
            }

            if (RenderInfoHelper.HasTransform(renderInfo))
            {
                gdiGraphics.Transform = (Matrix)transformStack.Pop();
            }

            gdiGraphics.Restore((GraphicsState)stateStack.Pop());
        }

        #endregion
    }
}
