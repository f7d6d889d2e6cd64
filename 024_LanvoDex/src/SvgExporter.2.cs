/*
 * Turns a page tree into one SVG document string and, through the static entry points, can hand
 * the UTF-8 bytes to an ISvgConverter. BuildMarkup can first flip the page with FlipVisitor, then
 * walks each top-level group. BuildGroup sends each child by type to the image, text, shape, line,
 * bezier and polyline builders, and these return markup fragments. While they run, the builders
 * add gradients, patterns and clip paths to the shared definitions string and register embedded
 * fonts, so the defs block can only be written after the walk. Clip and font counters are static
 * and keep growing across exports, and definitions is emptied at the end of every BuildMarkup
 * call.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex.General.Paper.Svg;

internal class SvgExporter
{
    /// <summary>
    /// Runs once per app domain. It lists the family names of every installed font; the
    /// ThreadStatic blockCounter is set to 0 only on the thread that runs this constructor.
    /// </summary>
    static SvgExporter()
    {
        numberCulture = new CultureInfo("en-US");
        blockCounter = 0;
        fontCounter = 0;
        installedFontNames = new List<String>();
        clipCounter = 0;
        // InstalledFontCollection holds system resources, so it is disposed once the names have
        // been copied.
        using (var fontCollection = new InstalledFontCollection())
        {
            FontFamily[] families = fontCollection.Families;
            foreach (FontFamily family in families)
            {
                installedFontNames.Add(family.Name);
            }
        }
    }
    /// <summary>
    /// Fixed en-US culture, so numbers written with ToString(numberCulture) always use a dot as the
    /// decimal separator, whatever the thread culture is.
    /// </summary>
    private static CultureInfo numberCulture;
    /// <summary>
    /// When set, images are saved through SaveImage and referenced by file name; when null, image
    /// bytes are inlined as base64 data URIs.
    /// </summary>
    private ISvgConverter output;
    /// <summary>
    /// When true, the svg width and height come from the clamped page size and FixedWidth and
    /// FixedHeight are ignored for those attributes.
    /// </summary>
    private bool usePageSize;
    private bool includeHeader;
    internal bool IncludeHeader
    {
        get { return this.includeHeader; }
        set { this.includeHeader = value; }
    }
    private bool isIndented;
    internal bool IsIndented
    {
        get { return this.isIndented; }
        set { this.isIndented = value; }
    }
    /// <summary>
    /// -1 means not set: the svg uses the page width and no horizontal scale is applied to the
    /// groups.
    /// </summary>
    private float fixedWidth;
    internal float FixedWidth
    {
        get { return this.fixedWidth; }
        set { this.fixedWidth = value; }
    }
    private float fixedHeight;
    internal float FixedHeight
    {
        get { return this.fixedHeight; }
        set { this.fixedHeight = value; }
    }

    /// <summary>
    /// Per-instance counter, so image file names restart at image1.png for each new exporter.
    /// </summary>
    private int imageCounter;
    /// <summary>
    /// Each thread keeps its own value, so the svgcontent_N ids grow per thread until
    /// ResetBlockCounter sets this thread's value back to 0.
    /// </summary>
    [ThreadStatic]
    private static int blockCounter;

    /// <summary>
    /// Goes between the letter t and fontCounter in embedded font ids, so the first embedded family
    /// gets the id t10.
    /// </summary>
    private String fontPrefix;

    /// <summary>
    /// usePageSize stays false here, and the fixed sizes keep their -1 defaults, so the size
    /// attributes fall back to the clamped page size.
    /// </summary>
    public static void WriteToOutput(ref PageSizeItem page, bool flip, ISvgConverter output)
    {
        // An ArgumentException is raised before anything is built, because the result could not be
        // exported without a converter.
        if (output == null)
        {
            throw new ArgumentException("输出流不能为空");
        }

        SvgExporter exporter = new SvgExporter();
        exporter.output = output;

        String markup = exporter.BuildMarkup(ref page, flip);
        // The target name is fixed, so every call exports under the same name.
        output.Export(System.Text.Encoding.UTF8.GetBytes(markup), "SvgDemo/test_png.svg");
    }

    /// <summary>
    /// No output converter is set here, so every image in the returned string is embedded inline as
    /// base64.
    /// </summary>
    public static string RenderToString(ref PageSizeItem page, bool flip, bool includeHeader, bool isIndented, float fixedWidth, float fixedHeight)
    {
        SvgExporter exporter = new SvgExporter();

        exporter.IncludeHeader = includeHeader;
        exporter.IsIndented = isIndented;
        exporter.FixedWidth = fixedWidth;
        exporter.FixedHeight = fixedHeight;

        return exporter.BuildMarkup(ref page, flip);
    }

    /// <summary>
    /// The flags choose the behaviour: Owner receives the result, IsLocked turns on page-size
    /// dimensions, and IsVisible decides whether the page is flipped.
    /// </summary>
    public static void WriteToTarget(ref PageSizeItem page, RowFlags target)
    {
        if (target.Owner == null)
        {
            throw new ArgumentException("输出流不能为空");
        }

        SvgExporter exporter = new SvgExporter();
        exporter.output = target.Owner;
        exporter.usePageSize = target.IsLocked;
        String markup = exporter.BuildMarkup(ref page, target.IsVisible);
        target.Owner.Export(System.Text.Encoding.UTF8.GetBytes(markup), "SvgDemo/test_png.svg");
    }

    public static void ResetBlockCounter()
    {
        blockCounter = 0;
    }

    /// <summary>
    /// Builds the whole document. It writes the optional header and the svg root with a size,
    /// renders each top-level group, then puts the collected defs in front of the content. Flipping
    /// with FlipVisitor changes the page tree itself, so rendering the same page again with flip
    /// flips it a second time.
    /// </summary>
    internal String BuildMarkup(ref PageSizeItem page, bool flip)
    {
        CultureInfo previousCulture = null;
        String result;
        try
        {
            // The current culture is saved and replaced with en-US, so values formatted without an
            // explicit culture, such as the svg size, stroke width and opacity, still use a dot as
            // decimal separator; the finally block puts the old culture back.
            previousCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            if (flip)
            {
                FlipVisitor visitor = new FlipVisitor();
                page.Accept(visitor);
            }

            float width = page.IntWidth;
            float height = page.IntHeight;

            // Small pages are enlarged for the root size. A 200 by 250 page becomes 600 by 300;
            // note that a narrow width jumps to 600 while a short height becomes 300.
            if (width < 300)
            {
                width = 600;
            }

            if (height < 300)
            {
                height = 300;
            }

            StringBuilder builder = new StringBuilder();
            String content;
            int indent;
            int index;
            LayoutElement2 element;
            if (IncludeHeader)
            {
                builder.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>\n");
                builder.Append("<!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">\n");
            }

            builder.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" version=\"1.1\" id=\"svgcontent_");
            // The counter is incremented before use, so the first document on a thread gets id
            // svgcontent_1.
            builder.Append(++blockCounter).Append("\"");

            if (usePageSize)
            {
                builder.AppendFormat(" width=\"{0}\" height=\"{1}\"", width, height);
            }
            else
            {
                // -1 marks an unset fixed size; in that case the clamped page size is written
                // instead.
                builder.AppendFormat(" width=\"{0}\"", fixedWidth == -1 ? width : fixedWidth);
                builder.AppendFormat(" height=\"{0}\"", fixedHeight == -1 ? height : fixedHeight);
            }

            builder.Append(">\n");

            content = "";
            indent = 1;
            index = 0;
            while (index < page.Count())
            {
                if (page.ChildAt(index) is LayoutElement2)
                {
                    element = (LayoutElement2)(page.ChildAt(index));
                    // Only the first child gets this default: if it has no transform, it receives
                    // a uniform 4/3 scale with no translation.
                    if (TransformMatrix.AreEqual(element.Page(), null) && index == 0)
                    {
                        element.SetParentElement(new TransformMatrix(4.0f / 3.0f, 0, 0, 4.0f / 3.0f, 0, 0));
                    }

                    // The group's transform is scaled by the ratio of fixed size to page size. For
                    // example, a fixed width of 300 on a 600 wide page applies Scale(0.5, 1), so
                    // the content fits the fixed viewport.
                    if (fixedWidth != -1)
                    {
                        element.Page().Scale(fixedWidth / width, 1);
                    }

                    if (fixedHeight != -1)
                    {
                        element.Page().Scale(1, fixedHeight / height);
                    }

                    // BuildGroup also adds to definitions and fonts as a side effect, which is why
                    // the defs block is assembled only after this loop.
                    content = BuildGroup(page, element, indent);
                }
                index++;
            }

            if (isIndented)
            {
                content += "\n";
            }

            // Font definitions are only written inside this check, so embedded fonts appear only
            // when at least one gradient, pattern or clip path was also collected.
            if (!string.IsNullOrEmpty(definitions))
            {
                builder.Append(Tabs(indent) + "<defs>\n");
                if (this.fonts != null)
                {
                    if (this.fonts.Count > 0)
                    {
                        builder.Append(Tabs(indent + 1) + "<g id=\"fonts\">\n");
                        builder.Append(this.BuildFontDefinitions(this.fonts, indent + 1));
                        builder.Append("\n" + Tabs(indent + 1) + "</g>\n");
                    }
                }
                builder.Append(definitions);
                builder.Append(Tabs(indent) + "</defs>\n");
            }

            builder.Append(content);
            builder.Append("</svg>");

            result = builder.ToString();
        }
        finally
        {
            // definitions is cleared even when an exception occurs, so the next call on this
            // instance starts with no leftover gradients or clip paths; fonts and fontIds are not
            // cleared here.
            definitions = string.Empty;
            if (previousCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = previousCulture;
            }
        }
        return result;
    }


    /// <summary>
    /// Returns count tab characters, and an empty string for zero or a negative count.
    /// </summary>
    private static string Tabs(int count)
    {
        string tabs = "";
        int index = 0;
        while (index < count)
        {
            tabs += "\t";
            index++;
        }
        return (tabs);
    }

    /// <summary>
    /// The result is sized to the area, with Convert.ToInt32 rounding to the nearest integer and
    /// ties going to the even one, so a width of 10.5 becomes 10. The source is drawn at the
    /// negated area origin, so the area's top-left corner lands at pixel 0,0.
    /// </summary>
    internal static Bitmap CropBitmap(Bitmap source, RectangleF area)
    {
        Bitmap cropped = new Bitmap(System.Convert.ToInt32(area.Width), System.Convert.ToInt32(area.Height));
        Graphics graphics = Graphics.FromImage(cropped);
        graphics.DrawImage(source, -area.X, -area.Y);

        return cropped;
    }

    /// <summary>
    /// The values come out in SVG matrix(a b c d e f) order, M11 M12 M21 M22 Dx Dy, formatted with
    /// the invariant-style en-US culture.
    /// </summary>
    private static object[] MatrixElements(TransformMatrix matrix)
    {
        return new object[]
        {
            matrix.M11().ToString(numberCulture),
            matrix.M12().ToString(numberCulture),
            matrix.M21().ToString(numberCulture),
            matrix.M22().ToString(numberCulture),
            matrix.Dx().ToString(numberCulture),
            matrix.Dy().ToString(numberCulture)
        };
    }

    /// <summary>
    /// Appends preserveAspectRatio none and the xlink:href to an open tag. The href is either the
    /// file name that SaveImage returns for image{n}.png, or a PNG data URI of the bytes.
    /// </summary>
    private void AppendImageSource(StringBuilder builder, byte[] data)
    {
        if (this.output != null)
        {
            // Pre-increment, so the first saved image of this exporter is named image1.png.
            String fileName = this.output.SaveImage(data, SvgImageType.Png, String.Concat("image", ++imageCounter, ".png"));
            builder.Append(" preserveAspectRatio=\"none\"").Append(" xlink:href=\"").Append(fileName).Append("\"");
        }
        else
        {
            builder.Append(" preserveAspectRatio=\"none\"");
            builder.Append(" xlink:href=\"");
            builder.Append("data:image/png;base64,");
            builder.Append(System.Convert.ToBase64String(data) + "\"");
        }
    }

    /// <summary>
    /// Writes one image element. Its position and size come from the PaperImage, not from the pixel
    /// size of the bitmap, and preserveAspectRatio none stretches the pixels to fit.
    /// </summary>
    private String BuildImage(PaperImage image, int indent)
    {
        Bitmap bitmap;
        String result;

        using (Image source = Image.FromStream(new MemoryStream(image.ImageData)))
        {
            bitmap = null;
            try
            {
                // Metafiles are rasterized at their own pixel size; any other format is used
                // directly as a Bitmap.
                if (ImageFormat.Emf.Equals(source.RawFormat) || ImageFormat.Wmf.Equals(source.RawFormat))
                {
                    bitmap = new Bitmap(source, source.Width, source.Height);
                }
                else
                {
                    bitmap = (Bitmap)source;
                }

                StringBuilder builder = new StringBuilder(String.Format("{0}<image", Tabs(indent)));
                float width = image.Size.Width;
                float height = image.Size.Height;
                builder.Append(String.Format(" x=\"{0}\" y=\"{1}\"",
                        image.Position.X.ToString(numberCulture), image.Position.Y.ToString(numberCulture)));

                byte[] data;

                // When the image has non-empty attributes, the source pixel bounds are mapped
                // through ApplyTo, cropped out, and re-encoded as PNG.
                if (image.Parent2 != null && !image.Parent2.IsEmpty())
                {
                    ImageAttributes2 attributes = image.Parent2;
                    GraphicsUnit unit = GraphicsUnit.Pixel;
                    RectangleF bounds = source.GetBounds(ref unit);

                    _ = image.Bounds;

                    bounds = attributes.ApplyTo(bounds); //还要根据图象大小进行裁剪

                    using (Bitmap cropped = CropBitmap(bitmap, bounds))
                    using (MemoryStream stream = new MemoryStream())
                    {
                        cropped.Save(stream, ImageFormat.Png);
                        data = stream.ToArray();
                    }
                }
                else if (ImageFormat.Png.Equals(source.RawFormat))
                {
                    data = image.ImageData;
                }
                else
                {
                    // Other raster formats, and rasterized metafiles, are re-encoded to PNG,
                    // because the href always declares image/png or a .png file.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.Save(stream, ImageFormat.Png);
                        data = stream.ToArray();
                    }
                }

                AppendImageSource(builder, data);

                builder.Append(String.Format(" width=\"{0}\" height=\"{1}\"",
                        width.ToString(numberCulture), height.ToString(numberCulture))
                );
                builder.Append(">");
                builder.Append("</image>\n");
                result = builder.ToString();
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Renders a group as a g element. It may add a clipPath to definitions, writes the transform
    /// and clip reference, then renders each child one level deeper; children of unrecognised types
    /// produce nothing.
    /// </summary>
    private String BuildGroup(PageSizeItem page, LayoutElement2 group, int indent)
    {
        ContentWriter3 writer;

        int index;

        if (group.GetElementStyle() != null && group.GetElementStyle().Count() > 0)
        {
            // The counter is incremented first, and the same clipCounter value is read again below
            // to build the clip-path url, so the reference matches this id as long as the counter
            // has not moved in between.
            clipCounter++;
            definitions += String.Format("{0}<clipPath id=\"{1}\">\n", Tabs(2), "clip" + clipCounter);
            // The clip geometry is rendered without styling, because only its outline matters
            // inside a clipPath.
            definitions += this.BuildShape(page, group.GetElementStyle(), false, 3);
            definitions += String.Format("{0}</clipPath>\n", Tabs(2));
        }

        writer = new ContentWriter3();
        writer.NewLine().Indent(indent).StartGroup();

        if (TransformMatrix.AreNotEqual(group.Page(), null))
        {
            writer.WriteTransform(group.Page());
        }

        if (group.GetElementStyle() != null && group.GetElementStyle().Count() > 0)
        {
            writer.Write(String.Format(" clip-path=\"url(#{0})\"", "clip" + clipCounter));
        }

        writer.CloseStartTag();

        index = 0;
        while (index < group.Count())
        {
            if (group.ChildAt(index) is LayoutElement2)
            {
                writer.Write(this.BuildGroup(page, (LayoutElement2)(group.ChildAt(index)), indent + 1));
            }
            else if (group.ChildAt(index) is LineElement)
            {
                writer.Write(this.BuildLine(page, (LineElement)(group.ChildAt(index)), true, indent + 1));
            }
            else if (group.ChildAt(index) is PaperImage)
            {
                writer.Write(this.BuildImage((PaperImage)(group.ChildAt(index)), indent + 1));
            }
            else if (group.ChildAt(index) is PageTextNode)
            {
                writer.Write(this.BuildText(page, (PageTextNode)(group.ChildAt(index)), indent + 1));
            }
            else if (group.ChildAt(index) is LineShape)
            {
                writer.Write(this.BuildShape(page, (LineShape)(group.ChildAt(index)), true, indent + 1));
            }
            else if (group.ChildAt(index) is BezierSegment)
            {
                // The child's index is passed in, so BuildBezierData can tell whether the segment
                // is the first child of the group.
                writer.Write(BuildBezierGroup(index, page, (BezierSegment)(group.ChildAt(index)), indent + 1));
            }
            else if (group.ChildAt(index) is PointPath)
            {
                writer.Write(BuildPolyline(page, (PointPath)(group.ChildAt(index)), indent + 1));
            }
            index++;
        }

        writer.NewLine().Indent(indent).WriteEndElement();
        return writer.GetResult();
    }

    /// <summary>
    /// The path gets fill none and no stroke attributes here.
    /// </summary>
    private static String BuildBezierGroup(int index, PageSizeItem page, BezierSegment segment, int indent)
    {
        StringBuilder builder = new StringBuilder(String.Format("{0}<path d=\"", Tabs(indent)));
        builder.Append(BuildBezierData(index, page, segment) + "\"");

        builder.Append(" fill=\"none\"");
        builder.Append("/>\n");

        return builder.ToString();
    }

    /// <summary>
    /// Returns y unchanged, so every Y coordinate that goes through it is written as it is.
    /// </summary>
    private static float AdjustY(PageSizeItem page, float y)
    {
        return (y);
    }

    private static String BuildBezierData(int index, PageSizeItem page, BezierSegment segment)
    {
        ContentWriter3 writer = new ContentWriter3();

        // The last argument is true for every segment except the one at index 0 of its container.
        writer.CurveTo(segment.Curve().StartPoint(), segment.Curve().FirstControl(), segment.Curve().SecondControl(), segment.Curve().EndPoint(), !(index == 0));

        return writer.GetResult();
    }

    /// <summary>
    /// The two end points become a one-segment PointPath inside a LineShape with the line's pen, so
    /// a line is written through the same stroke handling as any other shape.
    /// </summary>
    private String BuildLine(PageSizeItem page, LineElement line, bool withStyle, int indent)
    {
        PointPath path = new PointPath(line.StartPoint, line.EndPoint);
        LineShape shape = new LineShape(line.LinePen);

        shape.Add3(path);
        return (this.BuildShape(page, shape, withStyle, indent));
    }

    /// <summary>
    /// Builds a userSpaceOnUse pattern whose single tile is the brush image at its own pixel size,
    /// with the brush transform as patternTransform; the id is the caller's patternId after the
    /// word pattern.
    /// </summary>
    private String BuildPattern(PsTextureBrush brush, String patternId)
    {
        ImageFrame frame = ImageFormatHelper.LoadImageBytesDetected(brush.GetImageData());
        RectangleF area = new RectangleF(0, 0, frame.Width(), frame.Height());
        StringBuilder pattern = new StringBuilder();
        pattern.Append(Tabs(1)).Append("<pattern");

        if (TransformMatrix.AreNotEqual(brush.Transform(), null))
        {
            pattern.AppendFormat(" patternTransform=\"matrix({0} {1} {2} {3} {4} {5})\"", MatrixElements(brush.Transform()));
        }

        pattern.AppendFormat(" id=\"pattern{0}\" patternUnits=\"userSpaceOnUse\" width=\"{1}\" height=\"{2}\">\n", patternId,
            area.Width.ToString(numberCulture), area.Height.ToString(numberCulture));
        pattern.AppendFormat("{0}<image", Tabs(2));
        pattern.Append(" x=\"0\" y=\"0\"");
        pattern.Append(String.Format(" width=\"{0}\" height=\"{1}\"", area.Width.ToString(numberCulture), area.Height.ToString(numberCulture)));

        AppendImageSource(pattern, brush.GetImageData());

        pattern.Append("/>\n");
        pattern.AppendFormat("{0}</pattern>", Tabs(1)).Append("\n");
        return pattern.ToString();
    }

    /// <summary>
    /// Writes one path element. With withStyle it maps the pen to stroke attributes and the brush
    /// to fill attributes, adding gradients and patterns to definitions as needed. It then adds an
    /// optional clip path and builds the d data from the shape's children. The transform attribute
    /// comes last.
    /// </summary>
    private String BuildShape(PageSizeItem page, LineShape shape, bool withStyle, int indent)
    {
        StringBuilder builder = new StringBuilder("");
        builder.Append(String.Format("{0}<path", Tabs(indent)));
        if (withStyle)
        {
            // Both opacities start at 1 and change only when a solid colour has an alpha other
            // than 1; gradients and patterns leave them at 1.
            float strokeOpacity = 1, fillOpacity = 1;

            if (shape.Pen() != null && shape.Pen().Brush != null)
            {
                if (shape.Pen().Brush is ChildInfo && ArgbColor.AreNotEqual(((ChildInfo)shape.Pen().Brush).CreateDefault, null))
                {
                    ChildInfo strokeInfo = (ChildInfo)(shape.Pen().Brush);
                    builder.Append(String.Concat(" stroke=\"#", NumberFormatter2.ToHex(strokeInfo.CreateDefault.GetRed()), NumberFormatter2.ToHex(strokeInfo.CreateDefault.GetGreen()), NumberFormatter2.ToHex(strokeInfo.CreateDefault.GetBlue()), "\"")); //颜色
                    builder.Append(String.Format(" stroke-width=\"{0}\"", shape.Pen().Width)); //线宽

                    if (strokeInfo.CreateDefault.GetAlpha() != 1)
                    {
                        // Alpha is scaled from 0 to 255 down to 0 to 1, so an alpha of 128 gives
                        // about 0.502, while 255 gives 1 and no opacity attribute.
                        strokeOpacity = strokeInfo.CreateDefault.GetAlpha() / 255f;
                    }

                    // Only the start cap is read; Square and Round are mapped, and any other cap
                    // adds no attribute, which leaves the SVG default.
                    switch (shape.Pen().StartCap)
                    {
                        case LineCap.Square:
                            builder.Append(" stroke-linecap=\"square\"");
                            break;
                        case LineCap.Round:
                            builder.Append(" stroke-linecap=\"round\"");
                            break;
                    }

                    // Dash values are joined by commas, each written with Convert.ToString.
                    if (shape.Pen().DashPattern.Length > 0)
                    {
                        builder.Append(" stroke-dasharray=\"");
                        int dashIndex = 0;
                        while (dashIndex < shape.Pen().DashPattern.Length)
                        {
                            if (dashIndex > 0)
                            {
                                builder.Append(",");
                            }
                            builder.Append(System.Convert.ToString(shape.Pen().DashPattern[dashIndex]));
                            dashIndex++;
                        }
                        builder.Append("\"");
                    }
                }
                else if (shape.Pen().Brush is LinearGradientBrush2)
                {
                    LinearGradientBrush2 strokeGradient = shape.Pen().Brush as LinearGradientBrush2;
                    // The id is derived from the current length of definitions. For example, an
                    // empty definitions gives grad1. Since each gradient appended makes the string
                    // longer, later ids in the same document differ.
                    String gradientId = (definitions.Length + 1).ToString();
                    String gradient = Tabs(1) + "<linearGradient";

                    if (TransformMatrix.AreNotEqual(strokeGradient.Transform(), null))
                    {
                        gradient += String.Format(" gradientTransform=\"matrix({0} {1} {2} {3} {4} {5})\"", MatrixElements(strokeGradient.Transform()));
                    }

                    // x1 and x2 are both Bounds.Left, so the gradient runs only vertically, from
                    // Bounds.Bottom to Bounds.Height in user space.
                    gradient += String.Format(" id=\"grad{0}\" gradientUnits=\"userSpaceOnUse\" x1=\"{1}\" y1=\"{2}\" x2=\"{1}\" y2=\"{3}\">\n", gradientId,
                        strokeGradient.Bounds.Left.ToString(numberCulture), strokeGradient.Bounds.Bottom.ToString(numberCulture), strokeGradient.Bounds.Height.ToString(numberCulture));
                    // Offset 0 takes EndColor and offset 1 takes StartColor, which reverses the
                    // brush's colour order along the gradient line.
                    gradient += String.Format("{0}<stop offset=\"0\" stop-color=\"{1}\"/>\n", Tabs(2), ColorHex(strokeGradient.EndColor));
                    gradient += String.Format("{0}<stop offset=\"1\" stop-color=\"{1}\"/>\n", Tabs(2), ColorHex(strokeGradient.StartColor));
                    gradient += String.Format("{0}</linearGradient>", Tabs(1));
                    definitions = definitions + gradient + "\n";
                    builder.Append(String.Format(" stroke=\"url(#grad{0})\"", gradientId));
                }
                else if (shape.Pen().Brush is PsTextureBrush)
                {
                    String patternId = (definitions.Length + 1).ToString();
                    definitions += BuildPattern(shape.Pen().Brush as PsTextureBrush, patternId);
                    builder.AppendFormat(" stroke=\"url(#pattern{0})\"", patternId);
                }
            }

            if (shape.Brush() == null)
            {
                builder.Append(" fill=\"none\"");
            }
            else if (shape.Brush() is ChildInfo)
            {
                // The fill colour is written as six hex digits; alpha is handled on its own as
                // fill opacity.
                ArgbColor fillColor = ((ChildInfo)shape.Brush()).CreateDefault;
                builder.AppendFormat(" fill=\"#{0}{1}{2}\"", NumberFormatter2.ToHex(fillColor.GetRed()), NumberFormatter2.ToHex(fillColor.GetGreen()), NumberFormatter2.ToHex(fillColor.GetBlue()));

                if (fillColor.GetAlpha() != 1)
                {
                    fillOpacity = fillColor.GetAlpha() / 255f;
                }

                // Alternate maps to evenodd and Winding to nonzero; any other mode writes no
                // fill-rule.
                switch (shape.FillMode())
                {
                    case FillMode.Alternate:
                        builder.Append(" fill-rule=\"evenodd\"");
                        break;
                    case FillMode.Winding:
                        builder.Append(" fill-rule=\"nonzero\"");
                        break;
                }
            }
            else if (shape.Brush() is LinearGradientBrush2)
            {
                LinearGradientBrush2 fillGradient = shape.Brush() as LinearGradientBrush2;
                String gradientId = (definitions.Length + 1).ToString();
                String gradient = Tabs(1) + "<linearGradient";

                if (TransformMatrix.AreNotEqual(fillGradient.Transform(), null))
                {
                    gradient += String.Format(" gradientTransform=\"matrix({0} {1} {2} {3} {4} {5})\"", MatrixElements(fillGradient.Transform()));
                }

                // An angle of 0 is stored back on the brush as 360, which changes the brush
                // itself. The offset below then gives 180 instead of -180.
                if (fillGradient.Angle == 0d)
                {
                    fillGradient.Angle = 360d;
                }

                // The end points are unit fractions in the SVG default objectBoundingBox space.
                // For example, a brush angle of 0 becomes 360, giving 180 here; the second branch
                // then sets x2 = cos 0 = 1 and y2 = 0, so the gradient runs left to right. A brush
                // angle of 270 gives 90 and takes the first branch, so x1 is about 0, y1 = 1 and
                // the end is at 0,0.
                double angle = fillGradient.Angle - 180d;
                double radians = Math.PI / 180d;
                double x1 = 0, y1 = 0, x2 = 0, y2 = 0;

                if (angle >= 0 && angle <= 90)
                {
                    x1 = Math.Cos(angle * radians);
                    y1 = Math.Sin(angle * radians);
                }
                else if (angle > 90 && angle <= 180)
                {
                    x2 = Math.Cos((180d - angle) * radians);
                    y2 = Math.Sin((180d - angle) * radians);
                }
                else if (angle > 180 && angle <= 270)
                {
                    x2 = Math.Cos((angle - 180d) * radians);
                    y2 = Math.Sin((angle - 180d) * radians);
                }
                else
                {
                    x1 = Math.Cos(angle * radians);
                    x2 = Math.Abs(Math.Sin(angle * radians));
                }

                // Casting to decimal prints tiny values such as cos 90 as plain digits rather than
                // in exponent notation, which SVG number attributes would not accept.
                gradient += String.Format(" id=\"grad{0}\" x1=\"{1}\" y1=\"{2}\" x2=\"{3}\" y2=\"{4}\">\n", gradientId,
                    ((decimal)x1).ToString(numberCulture), ((decimal)y1).ToString(numberCulture),
                    ((decimal)x2).ToString(numberCulture), ((decimal)y2).ToString(numberCulture));

                if (fillGradient.Stops != null)
                {
                    int stopIndex = 0;
                    while (stopIndex < fillGradient.Stops.Length)
                    {
                        // The format index {2} is the stop's Amount used as offset and {1} is its
                        // colour. The offset follows the thread culture, which BuildMarkup sets to
                        // en-US.
                        gradient += String.Format("{0}<stop offset=\"{2}\" stop-color=\"{1}\"/>\n", Tabs(2),
                            ColorHex(fillGradient.Stops[stopIndex].Unit), fillGradient.Stops[stopIndex].Amount);
                        stopIndex++;
                    }
                }
                else
                {
                    // Without explicit stops, EndColor goes at offset 0 and StartColor at offset
                    // 1, written as rgb() styles rather than hex.
                    gradient += String.Format("<stop offset=\"0\" style=\"stop-color:rgb({0})\"/>\n",
                        String.Concat(fillGradient.EndColor.Red, ",", fillGradient.EndColor.Green, ",", fillGradient.EndColor.Blue));
                    gradient += String.Format("<stop offset=\"1\" style=\"stop-color:rgb({0})\"/>\n",
                        String.Concat(fillGradient.StartColor.Red, ",", fillGradient.StartColor.Green, ",", fillGradient.StartColor.Blue));
                }

                gradient += String.Format("{0}</linearGradient>", Tabs(1));
                definitions = definitions + gradient + "\n";
                builder.Append(String.Format(" fill=\"url(#grad{0})\"", gradientId));
            }
            else if (shape.Brush() is PsTextureBrush)
            {
                String patternId = (definitions.Length + 1).ToString();
                definitions += BuildPattern(shape.Brush() as PsTextureBrush, patternId);
                builder.AppendFormat(" fill=\"url(#pattern{0})\"", patternId);
            }

            // When stroke and fill share one non-1 opacity, a single opacity attribute is written.
            // For example, a stroke alpha of 128 with a fill alpha of 128 gives opacity 0.5019608;
            // otherwise each non-1 value gets its own attribute.
            if (strokeOpacity == fillOpacity && fillOpacity != 1)
            {
                builder.Append(String.Format(" opacity=\"{0}\"", fillOpacity));
            }
            else
            {
                if (strokeOpacity != 1)
                {
                    builder.Append(String.Format(" stroke-opacity=\"{0}\"", strokeOpacity.ToString(numberCulture)));
                }

                if (fillOpacity != 1)
                {
                    builder.Append(String.Format(" fill-opacity=\"{0}\"", fillOpacity.ToString(numberCulture)));
                }
            }
        }

        if (shape.ClipShape() != null)
        {
            // Clip ids come from the static clipCounter, so they keep growing across groups,
            // shapes and exports within the process.
            clipCounter++;
            builder.Append(String.Format(" clip-path=\"url(#clip{0})\"", clipCounter));
            definitions += String.Format("{0}<clipPath id=\"clip{1}\">\n", Tabs(indent + 1), clipCounter);
            // The clip shape is rendered recursively without style. Its own clip shape, if any,
            // adds a further clipPath to definitions.
            definitions += this.BuildShape(page, shape.ClipShape(), false, indent + 2);
            definitions += String.Format("{0}</clipPath>\n", Tabs(indent + 1));
        }

        builder.Append(" d=\"");
        int childIndex = 0;
        while (childIndex < shape.Count())
        {
            // A PdfPath2 has its own segment numbering, so its first segment starts with a move,
            // and the path is closed with Z when IsClosed is true.
            if (shape.ChildAt(childIndex) is PdfPath2)
            {
                PdfPath2 path = (PdfPath2)(shape.ChildAt(childIndex));
                int segmentIndex = 0;
                while (segmentIndex < path.Count())
                {
                    if (path.ChildAt(segmentIndex) is BezierSegment)
                    {
                        builder.Append(BuildBezierData(segmentIndex, page, (BezierSegment)(path.ChildAt(segmentIndex))));
                    }

                    if (path.ChildAt(segmentIndex) is PointPath)
                    {
                        builder.Append(BuildPathData(segmentIndex, page, (PointPath)(path.ChildAt(segmentIndex))));
                    }
                    segmentIndex++;
                }

                if (path.IsClosed())
                {
                    builder.Append(" Z");
                }
            }
            else
            {
                // Direct bezier and point children use the shape's child index, so only the first
                // child of the shape opens with a move.
                if (shape.ChildAt(childIndex) is BezierSegment)
                {
                    builder.Append(BuildBezierData(childIndex, page, (BezierSegment)(shape.ChildAt(childIndex))));
                }

                if (shape.ChildAt(childIndex) is PointPath)
                {
                    builder.Append(BuildPathData(childIndex, page, (PointPath)(shape.ChildAt(childIndex))));
                }
            }
            childIndex++;
        }
        builder.Append("\"");

        if (TransformMatrix.AreNotEqual(shape.Page(), null))
        {
            builder.Append(String.Format(" transform=\"matrix({0} {1} {2} {3} {4} {5})\"", MatrixElements(shape.Page())));
        }

        builder.Append("/>\n");
        return builder.ToString();
    }

    /// <summary>
    /// Emits x y pairs separated by spaces, with a trailing space, and formats every value with
    /// en-US rules.
    /// </summary>
    private static String BuildPointList(PageSizeItem page, PointPath path)
    {
        StringBuilder builder = new StringBuilder("");
        int index = 0;
        while (index < path.Points.Count)
        {
            PointF point = (PointF)path.Points[index];
            builder.Append(String.Format("{0} {1} ", point.X.ToString(numberCulture), AdjustY(page, point.Y).ToString(numberCulture)));

            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// The polyline carries only its points: no stroke, fill or line break is added, so it depends
    /// on the SVG defaults and on inherited styles.
    /// </summary>
    private static String BuildPolyline(PageSizeItem page, PointPath path, int indent)
    {
        String polyline = "";
        polyline = String.Format("{0}<polyline points=\"{1}", Tabs(indent), BuildPointList(page, path));
        polyline += "\"";
        polyline += "/>";
        polyline += "";
        return polyline;
    }

    /// <summary>
    /// Returns a #RRGGBB string; the alpha channel is dropped.
    /// </summary>
    private static String ColorHex(ArgbColor color)
    {
        String hex = "#";
        hex += NumberFormatter2.ToHex(color.GetRed());
        hex += NumberFormatter2.ToHex(color.GetGreen());
        hex += NumberFormatter2.ToHex(color.GetBlue());
        return hex;
    }

    /// <summary>
    /// Writes a text element with style, font, size, optional transform, position and optional
    /// width and height, then the text content. Hidden nodes, and any node whose text contains the
    /// substring id, produce an empty string.
    /// </summary>
    private String BuildText(PageSizeItem page, PageTextNode text, int indent)
    {
        if (text.IsHidden())
        {
            return (string.Empty);
        }

        if (text.Text().Contains("id"))
        {
            return (string.Empty);
        }

        ContentWriter3 writer = new ContentWriter3();
        ContentBuilder style = null;

        writer.NewLine().Indent(indent).StartText();

        style = writer.Style();
        style.AppendElement(text.Color());

        if (text.Font().FontProgram.IsEmbedded)
        {
            // Each embedded family is registered once, under an id of t, fontPrefix and the static
            // fontCounter. The font is also stored in fonts under that id, so BuildFontDefinitions
            // can emit it inside defs.
            if (!fontIds.ContainsKey(text.Font().FamilyName))
            {
                fontIds.Add(text.Font().FamilyName, String.Format("t{0}{1}", fontPrefix, fontCounter++));
                fonts.Add(fontIds[text.Font().FamilyName], text.Font());
            }
            style.AppendValue(fontIds[text.Font().FamilyName]);
        }
        else
        {
            // A font that is not embedded is referred to by its family name alone.
            style.AppendValue(text.Font().FamilyName);
        }

        if (text.Font().FontProgram.IsItalic)
        {
            style.AppendRaw("userSpaceOnUse");
        }

        if (text.Font().FontProgram.IsBold)
        {
            style.AppendQuoted("userSpaceOnUse");
        }

        style.Finish().WriteAttribute("id", text.Font().Size);

        if (TransformMatrix.AreNotEqual(text.Page(), null))
        {
            writer.WriteTransform(text.Page());
        }

        writer.WriteAttribute("x", text.Location().X).WriteAttribute("y", AdjustY(page, text.Location().Y));

        // Zero width or height is treated as not set and no attribute is written.
        if (text.Width() != 0)
        {
            writer.WriteAttribute("width", text.Width());
        }

        if (text.Height() != 0)
        {
            writer.WriteAttribute("height", text.Height());
        }

        writer.CloseStartTag().WriteText(text.Text()).WriteEndElement();

        return writer.GetResult();
    }

    /// <summary>
    /// Only the first point of a container's first segment becomes a move; every later point,
    /// including the first point of a later PointPath, becomes a line-to, so consecutive point
    /// paths join into one subpath.
    /// </summary>
    private static String BuildPathData(int index, PageSizeItem page, PointPath path)
    {
        ContentWriter3 writer = new ContentWriter3();

        int pointIndex = 0;
        while (pointIndex < path.Points.Count)
        {
            PointF point = (PointF)path.Points[pointIndex];
            if (index == 0 && pointIndex == 0)
            {
                writer.MoveTo(point);
            }
            else
            {
                writer.LineTo(point);
            }

            pointIndex++;
        }

        return writer.GetResult();
    }

    /// <summary>
    /// Each registered font is written as an image element whose id is the font id and whose href
    /// is a base64 data URI of the font program bytes. Bold fonts get data-clip and italic fonts
    /// get data-mask, and a null or empty table gives an empty string.
    /// </summary>
    private String BuildFontDefinitions(Dictionary<String, ScaledFont> fontTable, int indent)
    {
        if (fontTable == null)
        {
            return string.Empty;
        }

        if (fontTable.Count == 0)
        {
            return string.Empty;
        }

        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<String, ScaledFont> entry in fontTable)
        {
            builder.Append("\n" + Tabs(indent) + "<image id=\"");
            builder.Append(entry.Key);
            builder.Append("\" xlink:href=\"data:image/png;base64,");
            builder.Append(System.Convert.ToBase64String(entry.Value.FontProgram.Data));
            builder.Append("\"");

            if (entry.Value.FontProgram.IsBold)
            {
                builder.Append(" data-clip=\"true\"");
            }

            if (entry.Value.FontProgram.IsItalic)
            {
                builder.Append(" data-mask=\"true\"");
            }

            builder.Append("/>");
        }
        return builder.ToString();
    }
    /// <summary>
    /// Defaults: a header is written, both fixed sizes are -1 (use the page size), indentation and
    /// usePageSize are off, and the font tables and definitions start empty.
    /// </summary>
    public SvgExporter()
    {
        includeHeader = true;
        fixedWidth = -1;
        fixedHeight = -1;
        fontPrefix = "1";
        this.fontIds = new Dictionary<String, String>();
        this.fonts = new Dictionary<String, ScaledFont>();
        this.definitions = "";
    }
    /// <summary>
    /// Maps a font family name to its generated id, so a family is registered only once per
    /// exporter.
    /// </summary>
    private Dictionary<String, String> fontIds;
    /// <summary>
    /// Maps a generated font id to the font whose program is written inside defs.
    /// </summary>
    private Dictionary<String, ScaledFont> fonts;
    private static List<String> installedFontNames;
    /// <summary>
    /// Static and never reset in the shown code, so font ids go on increasing across exporters.
    /// </summary>
    internal static int fontCounter;
    internal static int clipCounter;
    /// <summary>
    /// Gradient, pattern and clipPath markup collected during one BuildMarkup call and written
    /// inside defs.
    /// </summary>
    private String definitions;
    /// <summary>
    /// Changes the page tree in place so that its content is flipped vertically about the page
    /// height. Text and shapes get a reflection y' = H - y, and the transforms of images and their
    /// parents are adjusted.
    /// </summary>
    internal class FlipVisitor : ExportState
    {
        /// <summary>
        /// Stays 0 until the page itself has been visited, so any flip done before that reflects
        /// about 0.
        /// </summary>
        private float pageHeight;
        public override void Visit(PageSizeItem page)
        {
            pageHeight = page.Height;
        }

        public override void Visit(PageTextNode text)
        {
            if (TransformMatrix.AreEqual(text.Page(), null))
            {
                // Text with no transform is simply moved. For example, with a page height of 800,
                // a y of 100 becomes 700.
                text.SetLocation(new PointF(text.Location().X, pageHeight - text.Location().Y));
            }
            else
            {
                // The prepended reflection mirrors the glyphs back upright in local space. The
                // appended reflection with translation then moves the whole transformed result
                // onto the flipped page.
                text.Page().Multiply(new TransformMatrix(1, 0, 0, -1, 0, 0), MatrixOrder.Prepend);
                text.Page().Multiply(new TransformMatrix(1, 0, 0, -1, 0, pageHeight), MatrixOrder.Append);
            }
        }

        public override void Visit(PaperImage image)
        {
            LayoutElement2 parent;
            // Only images with a negative height are handled. Their parent group gets a vertical
            // reflection, and an identity transform is created first when the parent has none.
            if (image.Size.Height < 0)
            {
                parent = (image.Parent()) as LayoutElement2;
                if (parent != null)
                {
                    if (TransformMatrix.AreEqual(parent.Page(), null))
                    {
                        parent.SetParentElement(new TransformMatrix());
                    }
                    parent.Page().Multiply(new TransformMatrix(1, 0, 0, -1, 0, 0));
                }
            }
        }

        public override void Visit(LineShape shape)
        {
            if (TransformMatrix.AreEqual(shape.Page(), null))
            {
                // A missing transform is replaced with identity, so the appended reflection always
                // has a matrix to act on. A point at y 100 on an 800 high page ends up at 700.
                shape.SetTransform(new TransformMatrix(1, 0, 0, 1, 0, 0));
            }
            shape.Page().Multiply(new TransformMatrix(1, 0, 0, -1, 0, pageHeight), MatrixOrder.Append);
        }

        public override void Visit(LayoutElement2 element)
        {
            if (TransformMatrix.AreNotEqual(element.Page(), null))
            {
                // A group that holds exactly one image is first mapped from the image's own size
                // to a unit square flipped upside down, 1/w across and -1/h down plus 1. The page
                // reflection is then appended to the result.
                if (element.Count() == 1 && element.ChildAt(0) is PaperImage)
                {
                    PaperImage image = (PaperImage)(element.ChildAt(0));
                    element.Page().Multiply(new TransformMatrix(1 / image.Size.Width, 0, 0, -1 / image.Size.Height, 0, 1), MatrixOrder.Prepend);

                    element.Page().Multiply(new TransformMatrix(1, 0, 0, -1, 0, pageHeight), MatrixOrder.Append);

                }
            }
        }
    }
}
