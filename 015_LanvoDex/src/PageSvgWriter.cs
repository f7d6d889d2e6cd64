/*
 * Turns a Block page tree into one markup string by walking its drawing elements recursively,
 * optionally after a visitor has flipped the tree's y axis in place against the page height.
 * Paths, images, text, curves and polylines each yield a fragment indented by nesting depth, while
 * clip regions, gradients and textures are gathered into the shared definitions string, which is
 * emitted ahead of the drawn content. Image bytes go to an IImageEncoder, which returns a
 * reference, or are embedded as base64 when no encoder is set. Each public entry point creates a
 * fresh writer per page and either returns the text or hands it to the encoder as UTF-8 bytes.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class PageSvgWriter
{
    /// <summary>
    /// Culture passed to the explicit ToString(culture) calls on coordinates, sizes and matrix
    /// components, so these numbers do not depend on the thread's culture.
    /// </summary>
    private static System.Globalization.CultureInfo culture;
    /// <summary>
    /// Receives image bytes and the finished page text. When it is null, as in RenderPage, images
    /// and textures are embedded inline as base64 instead.
    /// </summary>
    private IImageEncoder imageEncoder;
    /// <summary>
    /// Chooses between the two size formats in BuildPageSvg: one format carrying width and height
    /// together, or two separate formats. Only WritePageWithOptions sets it; the other entry points
    /// leave it false.
    /// </summary>
    private bool viewBox;
    /// <summary>
    /// Incremented before each SaveImage call, so every image handed to the encoder by this writer
    /// gets a distinct number in its name. It is never reset, but the static entry points create a
    /// new writer each time.
    /// </summary>
    private int imageCounter;
    /// <summary>
    /// Numbers pages in the output. Because the field is thread-static, each thread keeps its own
    /// count, starting at 0, and it keeps increasing across calls until ResetIdCounter is called on
    /// that same thread.
    /// </summary>
    [ThreadStatic]
    private static int pageCounter;
    /// <summary>
    /// Numbers clip definitions within one page. Each clip increments it before both the definition
    /// and the reference that uses it, so the two carry the same number. BuildPageSvg resets it to
    /// 0 when it finishes.
    /// </summary>
    private int clipCounter;
    /// <summary>
    /// Text collected while canvases and paths are written: clip, gradient and texture definitions.
    /// BuildPageSvg emits it ahead of the content and clears it in its finally block, so one page's
    /// definitions never leak into the next.
    /// </summary>
    private string definitions = "";

    /// <summary>
    /// Runs once per AppDomain. The pageCounter assignment affects only the thread running it;
    /// every other thread's copy of the thread-static field starts at the default 0.
    /// </summary>
    static PageSvgWriter()
    {
        culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 6));
        pageCounter = 0;
    }

    /// <summary>
    /// Mutates the element tree in place to flip the vertical axis against the page height. It
    /// changes positions or multiplies existing matrices rather than building copies, so visiting
    /// the same tree twice flips it twice.
    /// </summary>
    internal class TransformVisitor : ElementVisitor2
    {
        /// <summary>
        /// Records the page height used by all later visits. An element visited before any Block
        /// sees a height of 0.
        /// </summary>
        public override void Visit(Block A_0)
        {
            this.pageHeight = A_0.PageHeight();
        }

        /// <summary>
        /// Without a matrix, only the position is mirrored: with page height 800, a run at Y 100
        /// moves to Y 700. With a matrix, a vertical flip is prepended and a flip-and-shift by the
        /// page height is appended, so the run's own coordinates are mirrored before its transform
        /// and the result is mirrored onto the page.
        /// </summary>
        public override void Visit(TextRun5 A_0)
        {
            if (TransformMatrix.AreEqual(A_0.Source(), null))
            {
                A_0.Position(new System.Drawing.PointF(A_0.Position().X, this.pageHeight - A_0.Position().Y));
            }
            else
            {
                A_0.Source().Multiply(new TransformMatrix(1, 0, 0, -1, 0, 0), System.Drawing.Drawing2D.MatrixOrder.Prepend);
                A_0.Source().Multiply(new TransformMatrix(1, 0, 0, -1, 0, this.pageHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
            }
        }

        /// <summary>
        /// Acts only on images with a negative height. Such an image's parent canvas gets a default
        /// matrix if it has none and is then multiplied by a pure vertical flip; images whose
        /// parent is not a DrawingElement are left alone.
        /// </summary>
        public override void Visit(ImageElement A_0)
        {
            if (!(A_0.Size().Height < 0))
            {
                return;
            }

            DrawingElement canvas = A_0.Parent() as DrawingElement;
            if (ReferenceEquals(canvas, null))
            {
                return;
            }

            if (TransformMatrix.AreEqual(canvas.Source(), null))
            {
                canvas.Next(new TransformMatrix());
            }

            canvas.Source().Multiply(new TransformMatrix(1, 0, 0, -1, 0, 0));
        }

        /// <summary>
        /// Ensures the path has an identity matrix, then appends the page flip, so every path point
        /// y ends as pageHeight minus y. For example, with height 800, y 100 becomes 700.
        /// </summary>
        public override void Visit(GraphicsPath2 A_0)
        {
            if (TransformMatrix.AreEqual(A_0.Source(), null))
            {
                A_0.SetSource(new TransformMatrix(1, 0, 0, 1, 0, 0));
            }

            A_0.Source().Multiply(new TransformMatrix(1, 0, 0, -1, 0, this.pageHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        /// <summary>
        /// Applies only to a canvas that already has a matrix and holds exactly one child, an
        /// ImageElement. The prepended matrix scales by 1/width and −1/height and shifts y by 1, so
        /// image point (w, 0) maps to (1, 1) and (w, h) maps to (1, 0). The page flip is then
        /// appended after the canvas's existing transform.
        /// </summary>
        public override void Visit(DrawingElement A_0)
        {
            if (!TransformMatrix.AreNotEqual(A_0.Source(), null) || A_0.Count() != 1 || !(A_0[0] is ImageElement))
            {
                return;
            }

            ImageElement path = A_0[0] as ImageElement;
            A_0.Source().Multiply(new TransformMatrix(1 / path.Size().Width, 0, 0, -1 / path.Size().Height, 0, 1), System.Drawing.Drawing2D.MatrixOrder.Prepend);
            A_0.Source().Multiply(new TransformMatrix(1, 0, 0, -1, 0, this.pageHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        /// <summary>
        /// Set by Visit(Block) and read by the other visits.
        /// </summary>
        private float pageHeight;
    }

    /// <summary>
    /// Throws when the encoder is null. Otherwise it renders with A_1 as the flip flag and sends
    /// the UTF-8 bytes of the text to the encoder. Images are routed through the same encoder, and
    /// viewBox stays false.
    /// </summary>
    public static void WritePage(ref Block A_0, bool A_1, IImageEncoder A_2)
    {
        if (A_2 == null)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        PageSvgWriter xpsHelper = new PageSvgWriter();
        xpsHelper.imageEncoder = A_2;
        string content = xpsHelper.BuildPageSvg(ref A_0, A_1);
        A_2.DecodeData(System.Text.Encoding.UTF8.GetBytes(content), LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    /// <summary>
    /// Has no encoder, so every image and texture is inlined as base64 in the returned text.
    /// </summary>
    public static string RenderPage(ref Block A_0, bool A_1)
    {
        PageSvgWriter xpsHelper = new PageSvgWriter();
        return xpsHelper.BuildPageSvg(ref A_0, A_1);
    }

    /// <summary>
    /// Takes the encoder, the viewBox choice and the flip flag from the options. A null encoder
    /// raises ArgumentException before any rendering or tree mutation happens.
    /// </summary>
    public static void WritePageWithOptions(ref Block A_0, RenderOptions3 A_1)
    {
        if (A_1.Encoder() == null)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        else
        {
            PageSvgWriter helper = new PageSvgWriter();
            helper.imageEncoder = A_1.Encoder();
            helper.viewBox = A_1.ViewBox();
            string content = helper.BuildPageSvg(ref A_0, A_1.FlipY());
            A_1.Encoder().DecodeData(System.Text.Encoding.UTF8.GetBytes(content), LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// Resets only the calling thread's page counter, because the field is thread-static.
    /// </summary>
    public static void ResetIdCounter()
    {
        pageCounter = 0;
    }

    /// <summary>
    /// Temporarily replaces the thread culture so that string.Format and Convert calls without an
    /// explicit culture format numbers consistently. The finally block restores the saved culture
    /// and clears definitions and clipCounter, even when rendering throws. Passing true for A_1
    /// mutates the Block through TransformVisitor before anything is written.
    /// </summary>
    internal string BuildPageSvg(ref Block A_0, bool A_1)
    {
        System.Globalization.CultureInfo currentCulture = null;
        try
        {
            currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 2));
            if (A_1)
            {
                TransformVisitor helper = new TransformVisitor();
                A_0.Accept(helper);
            }

            // Sizes below 300 are replaced: a width under 300 becomes 600, and a height under 300
            // becomes 300. For example, a 250×400 page is written as 600×400, and a 500×100 page
            // as 500×300.
            float width = A_0.Width();
            float height = A_0.Height();
            if (width < 300)
            {
                width = 600;
            }

            if (height < 300)
            {
                height = 300;
            }

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            // Pre-increment, so the first page on a thread gets number 1.
            strBuilder.Append(++pageCounter).Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            if (this.viewBox)
            {
                strBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 2), width, height);
            }
            else
            {
                strBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 2), width);
                strBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 2), height);
            }

            strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            string str = "";
            int pageHeight = 0;
            // Only DrawingElement children are rendered; other direct children of the Block are
            // skipped. Each canvas is written at indent depth 0, and str holds the text returned
            // by the latest WriteCanvas call.
            for (int i = 0; i < A_0.Count(); i++)
            {
                if (!(A_0[i] is DrawingElement))
                {
                    continue;
                }

                DrawingElement canvas = A_0[i] as DrawingElement;
                // Only the first child, and only when it has no matrix, gets a uniform 4/3 scale.
                // For example, a point at 72 lands at 96. This also mutates the Block.
                if (TransformMatrix.AreEqual(canvas.Source(), null) && i == 0)
                {
                    canvas.Next(new TransformMatrix(4 / 3f, 0, 0, 4 / 3f, 0, 0));
                }

                str = this.WriteCanvas(A_0, canvas, pageHeight);
            }

            // Definitions exist only after the canvases have been written, which is why they are
            // appended here, between the header and the canvas content.
            if (!string.IsNullOrEmpty(definitions))
            {
                strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
                strBuilder.Append(definitions);
                strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }

            strBuilder.Append(str);
            strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            return strBuilder.ToString();
        }
        finally
        {
            if (currentCulture != null)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
            }

            definitions = string.Empty;
            clipCounter = 0;
        }
    }

    /// <summary>
    /// Repeats one fixed unit A_0 times. A depth of zero or less gives an empty string.
    /// </summary>
    private static string Indent(int A_0)
    {
        string tab = "";
        for (int i = 0; i < A_0; i++)
        {
            tab += LanvoDex.Actions.PdfNamedAction.b("", 7);
        }

        return tab;
    }

    /// <summary>
    /// The new bitmap's size comes from the rectangle via Convert.ToInt32, which rounds to nearest
    /// with ties to even. The source is drawn at (−X, −Y), so for rectangle (10, 20, 100, 50) the
    /// result is 100×50 and holds source pixels x 10–110 and y 20–70. The caller owns and disposes
    /// the returned bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap CropBitmap(System.Drawing.Bitmap A_0, System.Drawing.RectangleF A_1)
    {
        System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(Convert.ToInt32(A_1.Width), Convert.ToInt32(A_1.Height));
        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
        g.DrawImage(A_0, -A_1.X, -A_1.Y);
        return bmp;
    }

    /// <summary>
    /// Decodes the element's bytes with GDI+, then picks the bytes to emit. Cropped images are
    /// re-encoded as PNG, untouched PNGs pass through as stored, and every other format is
    /// converted to PNG. The finally block disposes bit, which for raster input is the loaded image
    /// itself.
    /// </summary>
    private string WriteImage(ImageElement A_0, int A_1)
    {
        System.Drawing.Image img = System.Drawing.Image.FromStream(new System.IO.MemoryStream(A_0.Data()));
        System.Drawing.Bitmap bit = null;
        try
        {
            // Metafiles are not Bitmaps, so they are rasterized at their own width and height.
            // Without this step, the cast in the else branch would fail for them.
            if (System.Drawing.Imaging.ImageFormat.Wmf.Equals(img.RawFormat) || System.Drawing.Imaging.ImageFormat.Emf.Equals(img.RawFormat))
            {
                bit = new System.Drawing.Bitmap(img, img.Width, img.Height);
            }
            else
            {
                bit = (System.Drawing.Bitmap)img;
            }

            System.Text.StringBuilder str = new System.Text.StringBuilder(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), Indent(A_1)));
            float width = A_0.Size().Width;
            float height = A_0.Size().Height;
            str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), A_0.Location().X.ToString(culture), A_0.Location().Y.ToString(culture)));
            byte[] buf;
            // A crop of null or one that reports IsZero skips cropping. Otherwise the margins are
            // applied to the image's pixel bounds, and only that region is re-encoded.
            if (A_0.Crop() != null && !A_0.Crop().IsZero())
            {
                CropMargins matrix = A_0.Crop();
                System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
                System.Drawing.RectangleF firstRectangle = img.GetBounds(ref unit);
                firstRectangle = matrix.Apply(firstRectangle);
                using (System.Drawing.Bitmap newbit = CropBitmap(bit, firstRectangle))
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    newbit.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    buf = ms.ToArray();
                }
            }
            else if (System.Drawing.Imaging.ImageFormat.Png.Equals(img.RawFormat))
            {
                buf = A_0.Data();
            }
            else
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                bit.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                buf = ms.ToArray();
            }

            string strId = "";
            // With an encoder, the image is saved under a numbered name and only the returned
            // identifier is written. Without one, the PNG bytes are embedded as base64.
            if (imageEncoder != null)
            {
                strId = imageEncoder.SaveImage(buf, LanvoDex.General.Paper.Svg.SvgImageType.Png, LanvoDex.Actions.PdfNamedAction.b("", 2) + (++imageCounter) + LanvoDex.Actions.PdfNamedAction.b("", 2));
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 2)).Append(LanvoDex.Actions.PdfNamedAction.b("", 2)).Append(strId).Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }
            else
            {
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
                str.Append(Convert.ToBase64String(buf) + LanvoDex.Actions.PdfNamedAction.b("", 2));
            }

            str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), width.ToString(culture), height.ToString(culture)));
            str.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            string content = str.ToString();
            return content;
        }
        finally
        {
            if (bit != null)
            {
                bit.Dispose();
            }
        }
    }

    /// <summary>
    /// Writes one canvas and, recursively, its children one indent level deeper. Clip geometry goes
    /// into the shared definitions, not into this canvas's own text. Children of any type not
    /// tested here produce no output.
    /// </summary>
    private string WriteCanvas(Block A_0, DrawingElement current, int A_2)
    {
        if (current.Clip() != null && current.Clip().Count() > 0)
        {
            // The counter is incremented before both the definition and the reference at the clip
            // check below, and before any nested canvas is written, so the reference written here
            // matches this canvas's own definition.
            clipCounter++;
            definitions += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), Indent(A_2 + 1), LanvoDex.Actions.PdfNamedAction.b("", 9) + clipCounter);
            // A_2 is false, so the clip path is written as geometry only, without stroke, fill or
            // opacity.
            definitions += this.WritePath(A_0, current.Clip(), false, A_2 + 2);
            definitions += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), Indent(A_2 + 1));
        }

        ContentWriter builder = new ContentWriter();
        builder.BeginText().AppendRepeated(A_2).Stroke();
        if (TransformMatrix.AreNotEqual(current.Source(), null))
        {
            builder.AppendMatrix(current.Source());
        }

        if (current.Clip() != null && current.Clip().Count() > 0)
        {
            builder.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9) + clipCounter));
        }

        builder.Save();
        for (int i = 0; i < current.Count(); i++)
        {
            if (current[i] is DrawingElement)
            {
                builder.Append(this.WriteCanvas(A_0, current[i] as DrawingElement, A_2 + 1));
            }
            else if (current[i] is GraphicsPath2)
            {
                builder.Append(this.WritePath(A_0, current[i] as GraphicsPath2, true, A_2 + 1));
            }
            else if (current[i] is ImageElement)
            {
                builder.Append(this.WriteImage(current[i] as ImageElement, A_2 + 1));
            }
            else if (current[i] is TextRun5)
            {
                builder.Append(WriteText(A_0, current[i] as TextRun5, A_2 + 1));
            }
            else if (current[i] is BezierSegment)
            {
                // The child's index among all of the canvas's children is passed on, so a curve
                // that is not the first child gets a true continuation flag even when no earlier
                // child was a curve.
                builder.Append(WriteBezier(i, A_0, current[i] as BezierSegment, A_2 + 1));
            }
            else if (current[i] is PointSequence)
            {
                builder.Append(WritePolyline(A_0, current[i] as PointSequence, A_2 + 1));
            }
        }

        builder.BeginText().AppendRepeated(A_2).Restore();
        return builder.GetContent();
    }

    /// <summary>
    /// Wraps the curve data from BuildCurveData with fixed opening and closing text at indent A_3.
    /// </summary>
    private static string WriteBezier(int A_0, Block A_1, BezierSegment A_2, int A_3)
    {
        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), Indent(A_3)));
        strBuilder.Append(BuildCurveData(A_0, A_1, A_2) + LanvoDex.Actions.PdfNamedAction.b("", 3));
        strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
        strBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
        return strBuilder.ToString();
    }

    /// <summary>
    /// Returns y unchanged. Every y that passes through it is written exactly as stored in the
    /// tree.
    /// </summary>
    private static float TransformY(Block A_0, float A_1)
    {
        return A_1;
    }

    /// <summary>
    /// The final argument is false only when A_0 is 0, that is, when the curve is the first item of
    /// its container.
    /// </summary>
    private static string BuildCurveData(int A_0, Block A_1, BezierSegment A_2)
    {
        ContentWriter builder = new ContentWriter();
        builder.AppendCurve(A_2.Points().Start(), A_2.Points().Control1(), A_2.Points().Control2(), A_2.Points().End(), A_0 != 0);
        return builder.GetContent();
    }

    /// <summary>
    /// A_2 selects whether stroke, fill and opacity are written. Callers pass true for drawn paths
    /// and false for clip geometry. Gradient and texture brushes add their definitions to the
    /// shared definitions field and reference them by an id derived from its current length.
    /// </summary>
    private string WritePath(Block A_0, GraphicsPath2 A_1, bool A_2, int A_3)
    {
        System.Text.StringBuilder str = new System.Text.StringBuilder("");
        str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(A_3)));
        if (A_2)
        {
            float strokeOpacity = 1;
            float fillOpacity = 1;
            // The stroke branch runs only when both the pen and its brush exist. Otherwise the
            // fixed text in the else branch is written. A brush of any other type adds no stroke
            // text at all.
            if (A_1.Pen() != null && A_1.Pen().Brush() != null)
            {
                if (A_1.Pen().Brush() is ColorBrush && ColorValue.AreNotEqual(((ColorBrush)A_1.Pen().Brush()).Color(), null))
                {
                    ColorBrush pen = (ColorBrush)A_1.Pen().Brush();
                    str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6) + NumberFormatter.ToHex(pen.Color().R()) + NumberFormatter.ToHex(pen.Color().G()) + NumberFormatter.ToHex(pen.Color().B()) + LanvoDex.Actions.PdfNamedAction.b("", 6));
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), A_1.Pen().Width()));
                    if (pen.Color().A() != 1)
                    {
                        // Alpha is scaled from 0–255 to 0–1. For example, A 128 gives about 0.502.
                        strokeOpacity = pen.Color().A() / 255f;
                    }

                    // Only square and round caps add text. Any other cap falls through and leaves
                    // the default.
                    switch (A_1.Pen().Cap())
                    {
                        case System.Drawing.Drawing2D.LineCap.Square:
                            str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                            break;
                        case System.Drawing.Drawing2D.LineCap.Round:
                            str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                            break;
                    }

                    if (A_1.Pen().DashPattern().Length > 0)
                    {
                        str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        for (int j = 0; j < A_1.Pen().DashPattern().Length; j++)
                        {
                            if (j > 0)
                            {
                                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                            }

                            // Convert.ToString uses the thread culture that BuildPageSvg set, so
                            // dash values are formatted the same way as the other numbers.
                            str.Append(Convert.ToString(A_1.Pen().DashPattern()[j]));
                        }

                        str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    }
                }
                else if (A_1.Pen().Brush() is LinearGradientBrush2)
                {
                    LinearGradientBrush2 pattern = A_1.Pen().Brush() as LinearGradientBrush2;
                    // The id is the current length of definitions plus one: 1 while definitions is
                    // empty. It changes as definitions grows, so definitions added in sequence get
                    // different ids.
                    int nID = definitions.Length + 1;
                    string nIdStr = nID.ToString();
                    string brush = Indent(1) + LanvoDex.Actions.PdfNamedAction.b("", 6);
                    if (TransformMatrix.AreNotEqual(pattern.Transform(), null))
                    {
                        brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), pattern.Transform().M11().ToString(culture), pattern.Transform().M12().ToString(culture), pattern.Transform().M21().ToString(culture), pattern.Transform().M22().ToString(culture), pattern.Transform().OffsetX().ToString(culture), pattern.Transform().OffsetY().ToString(culture));
                    }

                    brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr, pattern.Bounds().Left.ToString(culture), pattern.Bounds().Bottom.ToString(culture), pattern.Bounds().Height.ToString(culture));
                    brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(2), ToColorString(pattern.StartColor()));
                    brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(2), ToColorString(pattern.EndColor()));
                    brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(1));
                    definitions += brush + LanvoDex.Actions.PdfNamedAction.b("", 6);
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr));
                }
                else if (A_1.Pen().Brush() is TextureBrush2)
                {
                    TextureBrush2 ml = A_1.Pen().Brush() as TextureBrush2;
                    // The pattern tile takes the texture image's own pixel width and height, read
                    // from its bytes.
                    ImageInfo mfImage = ImageLoader.GetInfo(ml.ImageData());
                    System.Drawing.RectangleF rt = new System.Drawing.RectangleF(0, 0, mfImage.Width(), mfImage.Height());
                    int nID = definitions.Length + 1;
                    string nIdStr = nID.ToString();
                    System.Text.StringBuilder b = new System.Text.StringBuilder();
                    b.Append(Indent(1)).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    if (TransformMatrix.AreNotEqual(ml.Transform(), null))
                    {
                        b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), ml.Transform().M11().ToString(culture), ml.Transform().M12().ToString(culture), ml.Transform().M21().ToString(culture), ml.Transform().M22().ToString(culture), ml.Transform().OffsetX().ToString(culture), ml.Transform().OffsetY().ToString(culture));
                    }

                    b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr, rt.Width.ToString(culture), rt.Height.ToString(culture));
                    b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(2));
                    b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    b.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), rt.Width.ToString(culture), rt.Height.ToString(culture)));
                    // As in WriteImage, an encoder gets the bytes and yields a reference; without
                    // one, the bytes are embedded as base64. In both cases the texture bytes are
                    // passed on as they are, without re-encoding.
                    if (imageEncoder != null)
                    {
                        string strId = imageEncoder.SaveImage(ml.ImageData(), LanvoDex.General.Paper.Svg.SvgImageType.Png, LanvoDex.Actions.PdfNamedAction.b("", 6) + (++imageCounter) + LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6)).Append(LanvoDex.Actions.PdfNamedAction.b("", 6)).Append(strId).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    }
                    else
                    {
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(Convert.ToBase64String(ml.ImageData()) + LanvoDex.Actions.PdfNamedAction.b("", 6));
                    }

                    b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(1)).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    definitions += b.ToString();
                    str.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr);
                }
            }
            else
            {
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }

            if (A_1.Brush() != null)
            {
                if (A_1.Brush() is ColorBrush)
                {
                    ColorValue color = ((ColorBrush)A_1.Brush()).Color();
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), NumberFormatter.ToHex(color.R()), NumberFormatter.ToHex(color.G()), NumberFormatter.ToHex(color.B())));
                    if (color.A() != 1)
                    {
                        fillOpacity = color.A() / 255f;
                    }

                    // The fill rule is written only for solid color fills. Gradient and texture
                    // fills add no fill-rule text.
                    switch (A_1.FillRule())
                    {
                        case System.Drawing.Drawing2D.FillMode.Alternate:
                            str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                            break;
                        case System.Drawing.Drawing2D.FillMode.Winding:
                            str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                            break;
                    }
                }
                else if (A_1.Brush() is LinearGradientBrush2)
                {
                    LinearGradientBrush2 pattern = A_1.Brush() as LinearGradientBrush2;
                    int nID = definitions.Length + 1;
                    string nIdStr = nID.ToString();
                    string brush = Indent(1) + LanvoDex.Actions.PdfNamedAction.b("", 6);
                    if (TransformMatrix.AreNotEqual(pattern.Transform(), null))
                    {
                        brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), pattern.Transform().M11().ToString(culture), pattern.Transform().M12().ToString(culture), pattern.Transform().M21().ToString(culture), pattern.Transform().M22().ToString(culture), pattern.Transform().OffsetX().ToString(culture), pattern.Transform().OffsetY().ToString(culture));
                    }

                    // The brush angle is shifted by 180 degrees and mapped to gradient end points.
                    // For example, Angle 225 gives 45, so x1 = y1 ≈ 0.707 and x2 = y2 = 0. Angle
                    // 300 gives 120, so x1 = y1 = 0, x2 = cos 60° = 0.5 and y2 ≈ 0.866.
                    double angle = pattern.Angle() - 180d;
                    double radian = Math.PI / 180;
                    double x1 = 0;
                    double y1 = 0;
                    double x2 = 0;
                    double y2 = 0;
                    if (angle >= 0 && angle <= 90)
                    {
                        x2 = y2 = 0;
                        x1 = Math.Cos(angle * radian);
                        y1 = Math.Sin(angle * radian);
                    }
                    else if (angle > 90 && angle <= 180)
                    {
                        x1 = y1 = 0;
                        x2 = Math.Cos((180 - angle) * radian);
                        y2 = Math.Sin((180 - angle) * radian);
                    }
                    else if (angle > 180 && angle <= 270)
                    {
                        x1 = y1 = 0;
                        x2 = Math.Cos((angle - 180) * radian);
                        y2 = Math.Sin((angle - 180) * radian);
                    }
                    else
                    {
                        x2 = y2 = 0;
                        x1 = Math.Cos(angle * radian);
                        x2 = Math.Abs(Math.Sin(angle * radian));
                    }

                    brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr, x1.ToString(culture), y1.ToString(culture), x2.ToString(culture), y2.ToString(culture));
                    // Writes one stop per gradient stop, in array order. The offset goes through
                    // string.Format without a culture argument and relies on the thread culture
                    // set in BuildPageSvg.
                    for (int k = 0; k < pattern.Stops().Length; k++)
                    {
                        brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(2), ToColorString(pattern.Stops()[k].Color()), pattern.Stops()[k].Offset());
                    }

                    brush += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(1));
                    definitions += brush + LanvoDex.Actions.PdfNamedAction.b("", 6);
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr));
                }
                else if (A_1.Brush() is TextureBrush2)
                {
                    TextureBrush2 texture = A_1.Brush() as TextureBrush2;
                    ImageInfo xpsImage = ImageLoader.GetInfo(texture.ImageData());
                    System.Drawing.RectangleF rt = new System.Drawing.RectangleF(0, 0, xpsImage.Width(), xpsImage.Height());
                    int nID = definitions.Length + 1;
                    string nIdStr = nID.ToString();

                    System.Text.StringBuilder b = new System.Text.StringBuilder();
                    b.Append(Indent(1)).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    if (TransformMatrix.AreNotEqual(texture.Transform(), null))
                    {
                        b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), texture.Transform().M11().ToString(culture), texture.Transform().M12().ToString(culture), texture.Transform().M21().ToString(culture), texture.Transform().M22().ToString(culture), texture.Transform().OffsetX().ToString(culture), texture.Transform().OffsetY().ToString(culture));
                    }

                    b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr, rt.Width.ToString(culture), rt.Height.ToString(culture));
                    b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(2));
                    b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    b.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), rt.Width.ToString(culture), rt.Height.ToString(culture)));
                    if (imageEncoder != null)
                    {
                        string strId = imageEncoder.SaveImage(texture.ImageData(), LanvoDex.General.Paper.Svg.SvgImageType.Png, LanvoDex.Actions.PdfNamedAction.b("", 6) + (++imageCounter) + LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6)).Append(LanvoDex.Actions.PdfNamedAction.b("", 6)).Append(strId).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    }
                    else
                    {
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        b.Append(Convert.ToBase64String(texture.ImageData()) + LanvoDex.Actions.PdfNamedAction.b("", 6));
                    }

                    b.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    b.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(1)).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    definitions += b.ToString();

                    str.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), nIdStr);
                }
            }
            else
            {
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }

            // When stroke and fill opacity match, a single value is written, and only if it is not
            // 1. For example, stroke 1 with fill 0.5 writes only the fill value, while 0.5 with
            // 0.5 writes one shared value.
            if (strokeOpacity == fillOpacity)
            {
                if (fillOpacity != 1)
                {
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), fillOpacity));
                }
            }
            else
            {
                if (strokeOpacity != 1)
                {
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), strokeOpacity.ToString(culture)));
                }

                if (fillOpacity != 1)
                {
                    str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), fillOpacity.ToString(culture)));
                }
            }
        }

        // Unlike WriteCanvas, any non-null clip counts here, even one with no segments. The
        // reference is appended to this path's text, while the clip geometry goes into definitions
        // two indent levels deeper.
        if (A_1.Clip() != null)
        {
            clipCounter++;
            str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), clipCounter));
            definitions += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(A_3 + 1), clipCounter);
            definitions += this.WritePath(A_0, A_1.Clip(), false, A_3 + 2);
            definitions += string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), Indent(A_3 + 1));
        }

        str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
        // Each segment's index is passed on, so only the first top-level segment gets a move to
        // its first point. Inside a PathSegment3, the inner index restarts at 0, so each figure
        // begins a new subpath.
        for (int j = 0; j < A_1.Count(); j++)
        {
            if (A_1[j] is PointSequence)
            {
                str.Append(BuildPointData(j, A_0, A_1[j] as PointSequence));
            }
            else if (A_1[j] is BezierSegment)
            {
                str.Append(BuildCurveData(j, A_0, A_1[j] as BezierSegment));
            }
            else if (A_1[j] is PathSegment3)
            {
                PathSegment3 data = A_1[j] as PathSegment3;
                PathSegment3 previous = null;
                if (j > 0)
                {
                    previous = (PathSegment3)A_1[j - 1];
                }

                if (previous != null)
                {
                    previous.IsClosed();
                }

                for (int k = 0; k < data.Count(); k++)
                {
                    if (data[k] is BezierSegment)
                    {
                        str.Append(BuildCurveData(k, A_0, data[k] as BezierSegment));
                    }
                    else if (data[k] is PointSequence)
                    {
                        str.Append(BuildPointData(k, A_0, data[k] as PointSequence));
                    }
                }

                // A closed figure gets closing text after its last segment.
                if (data.IsClosed())
                {
                    str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                }
            }
        }

        str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
        // The path's matrix, if present, is written as its six components, M11, M12, M21, M22,
        // OffsetX and OffsetY, using the fixed culture.
        if (TransformMatrix.AreNotEqual(A_1.Source(), null))
        {
            str.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), A_1.Source().M11().ToString(culture), A_1.Source().M12().ToString(culture), A_1.Source().M21().ToString(culture), A_1.Source().M22().ToString(culture), A_1.Source().OffsetX().ToString(culture), A_1.Source().OffsetY().ToString(culture)));
        }

        str.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
        return str.ToString();
    }

    /// <summary>
    /// Formats each point's x and y with the fixed culture, in list order. An empty list gives an
    /// empty string.
    /// </summary>
    private static string BuildPoints(Block A_0, PointSequence A_1)
    {
        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder("");
        for (int j = 0; j < A_1.Points().Count; j++)
        {
            System.Drawing.PointF pt = (System.Drawing.PointF)A_1.Points()[j];
            strBuilder.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), pt.X.ToString(culture), TransformY(A_0, pt.Y).ToString(culture)));
        }

        return strBuilder.ToString();
    }

    /// <summary>
    /// Builds the whole point list with BuildPoints and wraps it with fixed text at indent A_2.
    /// </summary>
    private static string WritePolyline(Block A_0, PointSequence A_1, int A_2)
    {
        string figurestr = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), Indent(A_2), BuildPoints(A_0, A_1));
        figurestr += LanvoDex.Actions.PdfNamedAction.b("", 7);
        figurestr += LanvoDex.Actions.PdfNamedAction.b("", 7);
        figurestr += LanvoDex.Actions.PdfNamedAction.b("", 7);
        return figurestr;
    }

    /// <summary>
    /// Only the red, green and blue channels are written, each as hex; alpha is dropped.
    /// </summary>
    private static string ToColorString(ColorValue color)
    {
        string colorstr = LanvoDex.Actions.PdfNamedAction.b("", 10);
        colorstr += NumberFormatter.ToHex(color.R());
        colorstr += NumberFormatter.ToHex(color.G());
        colorstr += NumberFormatter.ToHex(color.B());
        return colorstr;
    }

    /// <summary>
    /// Emits color, font name, the italic and bold markers when set, font size, an optional matrix,
    /// the position, and the escaped text. The text is closed at the same indent depth, A_2, at
    /// which it was opened.
    /// </summary>
    private static string WriteText(Block A_0, TextRun5 A_1, int A_2)
    {
        ContentWriter builder = new ContentWriter();
        builder.BeginText().AppendRepeated(A_2).Fill();
        OperatorWriter pathfigureSyntax = builder.Build();
        pathfigureSyntax.AppendObject(A_1.Color());
        pathfigureSyntax.AppendNameSpaced(A_1.Font().Name());
        if (A_1.Font().IsItalic())
        {
            pathfigureSyntax.AppendNamed(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        if (A_1.Font().IsBold())
        {
            pathfigureSyntax.AppendBracketed(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        pathfigureSyntax.Build().AppendWithValue(LanvoDex.Actions.PdfNamedAction.b("", 12), A_1.Font().Size());
        if (TransformMatrix.AreNotEqual(A_1.Source(), null))
        {
            builder.AppendMatrix(A_1.Source());
        }

        builder.AppendWithValue(LanvoDex.Actions.PdfNamedAction.b("", 12), A_1.Position().X).AppendWithValue(LanvoDex.Actions.PdfNamedAction.b("", 12), TransformY(A_0, A_1.Position().Y));
        builder.Save().BeginText().AppendEscaped(A_1.Text()).BeginText().AppendRepeated(A_2).Restore();
        return builder.GetContent();
    }

    /// <summary>
    /// Only the first point of the first item (A_0 is 0) becomes a move. For example, a sequence at
    /// index 0 with three points gives a move and two lines, while a sequence at index 2 gives
    /// three lines that continue the current figure.
    /// </summary>
    private static string BuildPointData(int A_0, Block A_1, PointSequence A_2)
    {
        ContentWriter builder = new ContentWriter();

        for (int j = 0; j < A_2.Points().Count; j++)
        {
            System.Drawing.PointF pt = (System.Drawing.PointF)A_2.Points()[j];
            if (j == 0 && A_0 == 0)
            {
                builder.AppendMoveTo(pt);
            }
            else
            {
                builder.AppendLineTo(pt);
            }
        }

        return builder.GetContent();
    }
}
