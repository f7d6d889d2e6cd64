/*
 * Converts a SizedShape tree of groups, paths, curves, point lists, text and images into one
 * markup string, assembled mostly from strings returned by PdfNamedAction.b. Each entry point
 * creates a builder and calls BuildDocumentMarkup, which can first mirror the tree vertically with
 * YFlipVisitor, writes a header with the sizes, and then walks the top-level ChartSeriesElement
 * groups; GroupToMarkup passes each child to the matching *ToMarkup method. While the body is
 * built, clip paths, gradients and patterns are appended to the definitions string, and fonts that
 * are not installed are recorded in fontKeys and embeddedFonts. Both are written ahead of the
 * body. Image bytes are either base64-embedded or handed to an ISvgImageEncoder, and static
 * counters number clips, font keys and documents across builder instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using LanvoDex.General.Paper.Svg;
using LanvoDex.Actions;


internal class HtmlFragmentBuilder
{
    /// <summary>
    /// Fixed culture built once in the static constructor and passed explicitly to the float
    /// ToString calls, so coordinates do not depend on the caller's culture.
    /// </summary>
    private static CultureInfo formatCulture;

    /// <summary>
    /// Optional sink for image bytes. When null, images and pattern tiles are embedded as base64
    /// text instead of being saved through the encoder.
    /// </summary>
    private ISvgImageEncoder imageEncoder;

    /// <summary>
    /// Chooses the size header: when true, width and height go into a single format call; otherwise
    /// each is formatted separately.
    /// </summary>
    private bool combinedSizeFormat;

    /// <summary>
    /// Defaults to true in the constructor. When set, two extra leading strings are written before
    /// the document header.
    /// </summary>
    private bool standaloneDocument;

    /// <summary>
    /// When set, one extra string is appended after the rendered groups.
    /// </summary>
    private bool useAbsolutePositions;

    /// <summary>
    /// Per-instance counter used to build the name of each image or pattern tile saved through
    /// imageEncoder, so each saved image within one builder gets a new number.
    /// </summary>
    private int imageCounter;

    /// <summary>
    /// Per-thread document counter, incremented once per BuildDocumentMarkup call and written into
    /// the header. Every thread starts at 0 until ResetThreadSequence or a new thread resets it.
    /// </summary>
    [ThreadStatic]
    private static int threadSequence;

    /// <summary>
    /// Prefix for the keys given to fonts that are not installed. It is combined with
    /// UniqueKeyCounter in TextToMarkup.
    /// </summary>
    private string fontIdPrefix;

    /// <summary>
    /// Static and shared by all builders, so font keys from different builders in the same process
    /// get different numbers.
    /// </summary>
    internal static int UniqueKeyCounter;

    /// <summary>
    /// Maps a font name to its generated key. Each font name is added only once per builder, so
    /// repeated text in the same font reuses one key.
    /// </summary>
    private Dictionary<string, string> fontKeys;

    /// <summary>
    /// Maps each generated font key to the ScaledFont whose file FontFacesToMarkup later
    /// base64-embeds. It is filled alongside fontKeys.
    /// </summary>
    private Dictionary<string, ScaledFont> embeddedFonts;

    /// <summary>
    /// Names of the font families installed when the type was initialized. Fonts in this list are
    /// referenced by name, and all others are embedded.
    /// </summary>
    private static List<string> installedFontNames;

    /// <summary>
    /// Static counter that numbers clip definitions. It is incremented before use, so the first
    /// clip in the process gets 1.
    /// </summary>
    internal static int DefinitionCounter;

    /// <summary>
    /// Definition markup accumulated while the body is built and written ahead of it.
    /// BuildDocumentMarkup clears it in its finally block, so each build starts empty.
    /// </summary>
    private string definitions;

    /// <summary>
    /// Runs once per AppDomain. It snapshots the installed font family names, so fonts installed
    /// later are not seen by TextToMarkup.
    /// </summary>
    static HtmlFragmentBuilder()
    {
        int num = 15;
        CultureInfo culture = new CultureInfo(PdfNamedAction.b("", num));
        formatCulture = culture;
        threadSequence = 0;
        UniqueKeyCounter = 0;
        installedFontNames = new List<string>();
        DefinitionCounter = 0;
        // InstalledFontCollection holds GDI+ resources, so it is disposed in the finally block
        // even if reading Families throws.
        InstalledFontCollection installedFontCollection = new InstalledFontCollection();
        try
        {
            FontFamily[] installedFonts;

            installedFonts = installedFontCollection.Families;

            FontFamily[] installedFont = installedFonts;

            int num1 = 0;

            for (;;)
            {
                if (num1 >= installedFont.Length)
                {
                    break;
                }

                FontFamily fontFamily = installedFont[num1];
                installedFontNames.Add(fontFamily.Name);

                num1++;
            }
        }
        finally
        {
            if (installedFontCollection != null)
            {
                installedFontCollection.Dispose();
            }
        }
    }

    /// <summary>
    /// Only fontIdPrefix comes from PdfNamedAction.b. The collections and definitions are created
    /// empty so the markup methods can append to them without null checks.
    /// </summary>
    public HtmlFragmentBuilder()
    {
        int num = 18;
        this.standaloneDocument = true;
        this.fontIdPrefix = PdfNamedAction.b("", num);
        this.fontKeys = new Dictionary<string, string>();
        this.embeddedFonts = new Dictionary<string, ScaledFont>();
        this.definitions = "";
    }

    internal bool StandaloneDocument
    {
        get
        {
            return this.standaloneDocument;
        }
        set
        {
            this.standaloneDocument = value;
        }
    }

    internal bool UseAbsolutePositions
    {
        get
        {
            return this.useAbsolutePositions;
        }
        set
        {
            this.useAbsolutePositions = value;
        }
    }

    /// <summary>
    /// Builds the markup with the given encoder as image sink and exports it as UTF-8 bytes through
    /// that same encoder. A null encoder is rejected with ArgumentException before any work is
    /// done.
    /// </summary>
    public static void WriteHtml(
        ref SizedShape shape,
        bool flipVertical,
        ISvgImageEncoder encoder)
    {
        int num = 11;
        bool flag = encoder == null;
        bool flag1 = flag;

        if (flag1)
        {
            throw new ArgumentException(PdfNamedAction.b("", num));
        }

        HtmlFragmentBuilder builder = new HtmlFragmentBuilder();
        builder.imageEncoder = encoder;
        string str = builder.BuildDocumentMarkup(ref shape, flipVertical);
        encoder.Export(Encoding.UTF8.GetBytes(str), PdfNamedAction.b("", num));
    }

    /// <summary>
    /// Returns the markup string instead of exporting it. No imageEncoder is set, so every image
    /// and pattern tile is embedded as base64.
    /// </summary>
    public static string ToHtml(
        ref SizedShape shape,
        bool flipVertical,
        bool standaloneDocument,
        bool useAbsolutePositions)
    {
        HtmlFragmentBuilder builder = new HtmlFragmentBuilder();
        builder.StandaloneDocument = standaloneDocument;
        builder.UseAbsolutePositions = useAbsolutePositions;
        return builder.BuildDocumentMarkup(ref shape, flipVertical);
    }

    /// <summary>
    /// Variant driven by RowFlags: Owner is the image sink and export target, IsLocked selects the
    /// combined size format, and IsVisible is passed as the vertical-flip flag. A null Owner throws
    /// ArgumentException.
    /// </summary>
    public static void WriteHtml(
        ref SizedShape shape,
        RowFlags options)
    {
        int num = 18;
        bool flag = options.Owner == null;
        bool flag1 = flag;

        if (flag1)
        {
            throw new ArgumentException(PdfNamedAction.b("", num));
        }

        HtmlFragmentBuilder builder = new HtmlFragmentBuilder();
        builder.imageEncoder = options.Owner;

        builder.combinedSizeFormat = options.IsLocked;
        string str = builder.BuildDocumentMarkup(ref shape, options.IsVisible);

        options.Owner.Export(Encoding.UTF8.GetBytes(str), PdfNamedAction.b("", num));
    }

    /// <summary>
    /// Resets only the calling thread's counter because the field is ThreadStatic; other threads
    /// keep their own values.
    /// </summary>
    public static void ResetThreadSequence()
    {
        threadSequence = 0;
    }

    /// <summary>
    /// Assembles the complete markup. The thread culture is swapped for a fixed one while building,
    /// so implicit formatting (AppendFormat of sizes, Convert.ToString of dash values, the combined
    /// opacity) is culture-independent. It is restored in the finally block even on failure.
    /// </summary>
    internal string BuildDocumentMarkup(ref SizedShape shape, bool flipVertical)
    {
        int num = 5;

        CultureInfo cultureInfo = null;

        try
        {
            cultureInfo = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(PdfNamedAction.b("", num));

            // The flip mutates the shape tree in place, so calling twice with flipVertical true
            // mirrors the shape twice. It runs before the sizes and the body are read.
            if (flipVertical)
            {
                YFlipVisitor visitor = new YFlipVisitor();
                shape.Accept(visitor);
            }

            float width = shape.RoundedWidth;
            float height = shape.RoundedHeight;

            if (width < 300f)
            {
                width = 600f;
            }

            if (height < 300f)
            {
                height = 300f;
            }

            StringBuilder stringBuilder = new StringBuilder();

            if (this.StandaloneDocument)
            {
                stringBuilder.Append(PdfNamedAction.b("", num));
                stringBuilder.Append(PdfNamedAction.b("", num));
            }

            stringBuilder.Append(PdfNamedAction.b("", num));
            // Pre-increment means the first document built on a thread gets number 1.
            stringBuilder.Append(++threadSequence).Append(PdfNamedAction.b("", num));

            if (this.combinedSizeFormat)
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", num), (object)width, (object)height);
            }
            else
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", num), (object)width);
                stringBuilder.AppendFormat(PdfNamedAction.b("", num), (object)height);
            }

            stringBuilder.Append(PdfNamedAction.b("", num));
            string str = "";
            int level = 1;

            // Only ChartSeriesElement children of the shape are rendered here; every other
            // top-level child is skipped.
            for (int index = 0; index < shape.hvh(); index++)
            {
                if (!(shape.hvg(index) is ChartSeriesElement))
                {
                    continue;
                }

                ChartSeriesElement group = (ChartSeriesElement)(object)shape.hvg(index);

                // The first top-level group, when it has no transform, is given a uniform 4/3
                // scale, 1.3333334 on both axes with no translation.
                if (TransformMatrix.AreEqual(group.Effect, null) && index == 0)
                {
                    group.Data = new TransformMatrix(1.3333334f, 0f, 0f, 1.3333334f, 0f, 0f);
                }

                // Group rendering is what fills definitions and the font dictionaries, so it must
                // happen before the definitions block below is written.
                str = this.GroupToMarkup(shape, group, level);
            }

            if (this.useAbsolutePositions)
            {
                str += PdfNamedAction.b("", num);
            }

            // The definitions block is written only if rendering produced some definition markup,
            // and the embedded font faces are nested inside it at one deeper indent.
            if (!string.IsNullOrEmpty(this.definitions))
            {
                stringBuilder.Append(Indent(level) + PdfNamedAction.b("", num));

                if (this.embeddedFonts != null && this.embeddedFonts.Count > 0)
                {
                    stringBuilder.Append(Indent(level + 1) + PdfNamedAction.b("", num));
                    stringBuilder.Append(this.FontFacesToMarkup(this.embeddedFonts, level + 1));
                    stringBuilder.Append(PdfNamedAction.b("", num) + Indent(level + 1) + PdfNamedAction.b("", num));
                }

                stringBuilder.Append(this.definitions);
                stringBuilder.Append(Indent(level) + PdfNamedAction.b("", num));
            }

            stringBuilder.Append(str);
            stringBuilder.Append(PdfNamedAction.b("", num));
            return stringBuilder.ToString();
        }
        finally
        {
            // Clearing in finally keeps clip and paint markup from one build, including a failed
            // one, from leaking into the next build on the same instance.
            this.definitions = string.Empty;

            bool flag16 = cultureInfo != null;

            if (flag16)
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
        }
    }

    /// <summary>
    /// Returns PdfNamedAction.b("", 9) repeated level times. Zero or a negative level yields an
    /// empty string.
    /// </summary>
    private static string Indent(int level)
    {
        string text = "";
        int num = 0;

        for (;;)
        {
            bool flag = num >= level;

            if (flag)
            {
                break;
            }

            text += PdfNamedAction.b("", 9);

            num++;
        }

        return text;
    }

    /// <summary>
    /// Copies the area out of source: the new bitmap has the area's size (Convert.ToInt32 rounds to
    /// nearest, ties to even), and the source is drawn offset by the negated origin. For example,
    /// area (10, 20, 50, 40) gives a 50x40 bitmap with the source drawn at (-10, -20), so source
    /// pixel (10, 20) lands at (0, 0).
    /// </summary>
    internal static Bitmap CropBitmap(
        Bitmap source,
        RectangleF area)
    {
        Bitmap bitmap = new Bitmap(Convert.ToInt32(area.Width), Convert.ToInt32(area.Height));

        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.DrawImage(source, -area.X, -area.Y);
        return bitmap;
    }

    /// <summary>
    /// Emits one image element at the element's location and size. The payload is always PNG:
    /// metafiles are rasterized, cropped images are re-encoded, PNG input is reused as is, and any
    /// other raster format is re-encoded.
    /// </summary>
    private string ImageToMarkup(
        EmbeddedImage element,
        int level)
    {
        int num = 9;
        Image image = Image.FromStream(new MemoryStream(element.GetData()));
        Bitmap bitmap = null;

        try
        {
            // WMF and EMF images are not Bitmaps, so they are rasterized into a new Bitmap of the
            // same pixel size; all other formats are cast directly.
            if (ImageFormat.Wmf.Equals((object)image.RawFormat) || ImageFormat.Emf.Equals((object)image.RawFormat))
            {
                bitmap = new Bitmap(image, image.Width, image.Height);
            }
            else
            {
                bitmap = (Bitmap)image;
            }

            StringBuilder stringBuilder = new StringBuilder(string.Format(PdfNamedAction.b("", num), (object)Indent(level)));
            SizeF sizeF = element.GetSize();
            float width = sizeF.Width;
            sizeF = element.GetSize();
            float height = sizeF.Height;
            string format = PdfNamedAction.b("", num);
            PointF pointF = element.GetLocation();
            // Coordinates are formatted with formatCulture so the decimal separator stays fixed
            // regardless of the thread culture.
            string str = pointF.X.ToString(formatCulture);
            pointF = element.GetLocation();
            stringBuilder.Append(string.Format(format, (object)str, (object)pointF.Y.ToString(formatCulture)));

            byte[] bytes;

            // A non-empty RectangleInsets from GetOwner crops the image: the pixel bounds are
            // adjusted by the insets and the remaining area is re-encoded as PNG.
            if (element.GetOwner() != null && !element.GetOwner().IsEmpty())
            {
                RectangleInsets insets = element.GetOwner();
                GraphicsUnit pixel = GraphicsUnit.Pixel;
                RectangleF bounds = image.GetBounds(ref pixel);
                element.GetBounds();
                bounds = insets.ApplyToRectF(bounds);
                Bitmap cropped = CropBitmap(bitmap, bounds);

                try
                {
                    MemoryStream memoryStream = new MemoryStream();
                    cropped.Save(memoryStream, ImageFormat.Png);
                    bytes = memoryStream.ToArray();
                }
                finally
                {
                    // The cropped copy is disposed as soon as its PNG bytes are captured; the main
                    // bitmap is disposed in the outer finally block.
                    if (cropped != null)
                    {
                        cropped.Dispose();
                    }
                }
            }
            else if (ImageFormat.Png.Equals(image.RawFormat))
            {
                bytes = element.GetData();
            }
            else
            {
                MemoryStream memoryStream = new MemoryStream();
                bitmap.Save(memoryStream, ImageFormat.Png);
                bytes = memoryStream.ToArray();
            }

            // Without an encoder, the PNG bytes are inlined as base64. With one, they are saved
            // through SaveImage under a name built around the incremented imageCounter, and the
            // returned href is written instead.
            if (this.imageEncoder == null)
            {
                stringBuilder.Append(PdfNamedAction.b("", num));
                stringBuilder.Append(PdfNamedAction.b("", num));
                stringBuilder.Append(PdfNamedAction.b("", num));
                stringBuilder.Append(string.Concat(Convert.ToBase64String(bytes), PdfNamedAction.b("", num)));
            }
            else
            {
                string href = this.imageEncoder.SaveImage(bytes, SvgImageType.Png, PdfNamedAction.b("", num) + ++this.imageCounter + PdfNamedAction.b("", num));
                stringBuilder.Append(PdfNamedAction.b("", num)).Append(PdfNamedAction.b("", num)).Append(href).Append(PdfNamedAction.b("", num));
            }

            stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)width.ToString(formatCulture), (object)height.ToString(formatCulture)));
            stringBuilder.Append(PdfNamedAction.b("", num));
            return stringBuilder.ToString();
        }
        finally
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }

    /// <summary>
    /// Renders one group: a clip definition if the group has a non-empty clip, an opening element
    /// carrying its transform and clip reference, each child in order at level + 1, and a closing
    /// element. Nested groups recurse through this same method.
    /// </summary>
    private string GroupToMarkup(
        SizedShape shape,
        ChartSeriesElement group,
        int level)
    {
        int num = 13;

        // The clip geometry goes into definitions at fixed indent levels 2 and 3, and is rendered
        // with withPaint false so only its outline is written.
        if (group.Clip() != null && group.Clip().hvh() > 0)
        {
            DefinitionCounter++;
            this.definitions += string.Format(PdfNamedAction.b("", num), (object)Indent(2), (object)(PdfNamedAction.b("", num) + DefinitionCounter));
            this.definitions += this.PathToMarkup(shape, group.Clip(), false, 3);
            this.definitions += string.Format(PdfNamedAction.b("", num), (object)Indent(2));
        }

        ContentStreamWriter writer = new ContentStreamWriter();
        writer.AppendNewLine().AppendRepeated(level).AppendStroke();

        if (TransformMatrix.ahbe(group.Effect, null))
        {
            writer.AppendMatrix(group.Effect);
        }

        // Refers to the clip by the current DefinitionCounter value, the same number used when its
        // definition was written above.
        if (group.Clip() != null && group.Clip().hvh() > 0)
        {
            writer.Append(string.Format(PdfNamedAction.b("", num), (object)(PdfNamedAction.b("", num) + DefinitionCounter)));
        }

        writer.AppendClose();

        // Children are matched by separate type checks; a child of none of these types produces no
        // output.
        for (int index = 0; index < group.hvh(); index++)
        {
            if (group.hvg(index) is QuadrilateralShape)
            {
                writer.Append(QuadrilateralToMarkup(index, shape, (QuadrilateralShape)(object)group.hvg(index), level + 1));
            }

            if (group.hvg(index) is PathGeometry2)
            {
                writer.Append(this.PathToMarkup(shape, (PathGeometry2)(object)group.hvg(index), true, level + 1));
            }

            if (group.hvg(index) is PointListElement)
            {
                writer.Append(PolylineToMarkup(shape, (PointListElement)(object)group.hvg(index), level + 1));
            }

            if (group.hvg(index) is TextElement5)
            {
                writer.Append(this.TextToMarkup(shape, (TextElement5)(object)group.hvg(index), level + 1));
            }

            if (group.hvg(index) is ChartSeriesElement)
            {
                writer.Append(this.GroupToMarkup(shape, (ChartSeriesElement)(object)group.hvg(index), level + 1));
            }

            if (group.hvg(index) is EmbeddedImage)
            {
                writer.Append(this.ImageToMarkup((EmbeddedImage)(object)group.hvg(index), level + 1));
            }
        }

        writer.AppendNewLine().AppendRepeated(level).EndScope();
        return writer.GetText();
    }

    /// <summary>
    /// Wraps the path data of a single curve in element markup at the given indent.
    /// </summary>
    private static string QuadrilateralToMarkup(
        int position,
        SizedShape shape,
        QuadrilateralShape quadrilateral,
        int level)
    {
        int num = 16;

        StringBuilder stringBuilder = new StringBuilder(string.Format(PdfNamedAction.b("", num), (object)Indent(level)));
        stringBuilder.Append(string.Concat(QuadrilateralPathData(position, shape, quadrilateral), PdfNamedAction.b("", num)));
        stringBuilder.Append(PdfNamedAction.b("", num));
        stringBuilder.Append(PdfNamedAction.b("", num));
        return stringBuilder.ToString();
    }

    private static float MapY(
        SizedShape shape,
        float y)
    {
        return y;
    }

    /// <summary>
    /// Writes one curve from the four points Start, Control1, Control2 and End. The last argument
    /// is false only for position 0, so the first item in a sequence is written differently from
    /// the ones after it.
    /// </summary>
    private static string QuadrilateralPathData(
        int position,
        SizedShape shape,
        QuadrilateralShape quadrilateral)
    {
        ContentStreamWriter writer = new ContentStreamWriter();
        writer.AppendCurve(quadrilateral.Points.Start, quadrilateral.Points.Control1, quadrilateral.Points.Control2, quadrilateral.Points.End, !(position == 0));
        return writer.GetText();
    }

    /// <summary>
    /// Writes one path element. With withPaint true it adds stroke, fill and opacity attributes and
    /// may append gradient or pattern definitions; with false, as used for clip paths, only the
    /// geometry and transform are written.
    /// </summary>
    private string PathToMarkup(
        SizedShape shape,
        PathGeometry2 path,
        bool withPaint,
        int level)
    {
        int num = 8;
        StringBuilder stringBuilder = new StringBuilder("");
        stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)Indent(level)));

        if (withPaint)
        {
            float strokeOpacity = 1f;
            float fillOpacity = 1f;

            // A missing Matrix() or Brush gets one fixed stroke string; a solid brush with a color
            // gets the RGB channels, width, optional opacity, cap style and dash list.
            if (path.Matrix() == null || path.Matrix().Brush == null)
            {
                stringBuilder.Append(PdfNamedAction.b("", num));
            }
            else if ((object)path.Matrix().Brush is SolidPaintBrush && ((SolidPaintBrush)(object)path.Matrix().Brush).Pattern() != (ArgbColor)null)
            {
                SolidPaintBrush strokeBrush = (SolidPaintBrush)(object)path.Matrix().Brush;
                stringBuilder.Append(string.Concat(new string[] { PdfNamedAction.b("", num), InvariantConvert.FormatIntPatternG(strokeBrush.Pattern().Red), InvariantConvert.FormatIntPatternG(strokeBrush.Pattern().Green), InvariantConvert.FormatIntPatternG(strokeBrush.Pattern().Blue), PdfNamedAction.b("", num) }));
                stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)path.Matrix().Width));

                // Alpha is scaled to 0..1; for example, alpha 128 gives 128 / 255 ≈ 0.502.
                if (strokeBrush.Pattern().Alpha != 1)
                {
                    strokeOpacity = strokeBrush.Pattern().Alpha / 255f;
                }

                // Only Square and Round caps add an attribute; every other LineCap value writes
                // nothing.
                switch (path.Matrix().StartCap)
                {
                    case LineCap.Square:
                        stringBuilder.Append(PdfNamedAction.b("", num));
                        break;
                    case LineCap.Round:
                        stringBuilder.Append(PdfNamedAction.b("", num));
                        break;
                }

                if (path.Matrix().DashPattern.Length > 0)
                {
                    stringBuilder.Append(PdfNamedAction.b("", num));

                    // Dash values are joined with a separator written before every entry but the
                    // first, so [4, 2] gives 4, separator, 2.
                    for (int index = 0; index < path.Matrix().DashPattern.Length; index++)
                    {
                        if (index > 0)
                        {
                            stringBuilder.Append(PdfNamedAction.b("", num));
                        }

                        stringBuilder.Append(Convert.ToString(path.Matrix().DashPattern[index]));
                    }

                    stringBuilder.Append(PdfNamedAction.b("", num));
                }
            }
            else if (path.Matrix().Brush is PsLinearGradientBrush)
            {
                PsLinearGradientBrush gradient = (object)path.Matrix().Brush as PsLinearGradientBrush;
                // The gradient id is derived from the current length of definitions plus one. For
                // example, empty definitions give "1", and after 120 characters the next id is
                // "121". During one build, definitions only grows, so later ids are larger
                // whenever something was appended in between.
                int num1 = this.definitions.Length + 1;
                string gradientId = num1.ToString();
                string gradientMarkup = string.Concat(Indent(1), PdfNamedAction.b("", num));

                if (TransformMatrix.ahbe(gradient.Transform(), null))
                {
                    gradientMarkup += string.Format(PdfNamedAction.b("", num), gradient.Transform().ahax().ToString(formatCulture), gradient.Transform().ahay().ToString(formatCulture), gradient.Transform().ahaz().ToString(formatCulture), gradient.Transform().ahba().ToString(formatCulture), gradient.Transform().ahbb().ToString(formatCulture), gradient.Transform().ahbc().ToString(formatCulture));
                }

                // The stroke gradient is placed from the brush bounds (left, bottom and height),
                // with EndColor written as the first stop and StartColor as the second.
                gradientMarkup += string.Format(PdfNamedAction.b("", num), gradientId, gradient.Bounds.Left.ToString(formatCulture), gradient.Bounds.Bottom.ToString(formatCulture), gradient.Bounds.Height.ToString(formatCulture));
                gradientMarkup += string.Format(PdfNamedAction.b("", num), (object)Indent(2), (object)ColorToHex(gradient.EndColor));
                gradientMarkup += string.Format(PdfNamedAction.b("", num), (object)Indent(2), (object)ColorToHex(gradient.StartColor));
                gradientMarkup += string.Format(PdfNamedAction.b("", num), (object)Indent(1));
                this.definitions = string.Concat(this.definitions, gradientMarkup, PdfNamedAction.b("", num));
                stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)gradientId));
            }
            else if (path.Matrix().Brush is PsTextureBrush)
            {
                PsTextureBrush texture = (object)path.Matrix().Brush as PsTextureBrush;
                // Tile metrics are read from the texture bytes so the pattern and its image use
                // the image's own pixel width and height.
                TileMetrics tile = ImageFileHelper.ReadImageInfoFromBytes(texture.GetImageData());
                RectangleF rectangleF = new RectangleF(0f, 0f, (float)tile.Width(), (float)tile.Height());
                int num1 = this.definitions.Length + 1;
                string patternId = num1.ToString();
                StringBuilder patternBuilder = new StringBuilder();
                patternBuilder.Append(Indent(1)).Append(PdfNamedAction.b("", num));

                if (TransformMatrix.ahbe(texture.Transform(), null))
                {
                    patternBuilder.AppendFormat(PdfNamedAction.b("", num), texture.Transform().ahax().ToString(formatCulture), texture.Transform().ahay().ToString(formatCulture), texture.Transform().ahaz().ToString(formatCulture), texture.Transform().ahba().ToString(formatCulture), texture.Transform().ahbb().ToString(formatCulture), texture.Transform().ahbc().ToString(formatCulture));
                }

                patternBuilder.AppendFormat(PdfNamedAction.b("", num), (object)patternId, (object)rectangleF.Width.ToString(formatCulture), (object)rectangleF.Height.ToString(formatCulture));
                patternBuilder.AppendFormat(PdfNamedAction.b("", num), (object)Indent(2));
                patternBuilder.Append(PdfNamedAction.b("", num));
                patternBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)rectangleF.Width.ToString(formatCulture), (object)rectangleF.Height.ToString(formatCulture)));

                // Texture bytes are inlined or saved exactly like images in ImageToMarkup. Here
                // they are passed as they are, without converting them to PNG first.
                if (this.imageEncoder == null)
                {
                    patternBuilder.Append(PdfNamedAction.b("", num));
                    patternBuilder.Append(PdfNamedAction.b("", num));
                    patternBuilder.Append(PdfNamedAction.b("", num));
                    patternBuilder.Append(string.Concat(Convert.ToBase64String(texture.GetImageData()), PdfNamedAction.b("", num)));
                }
                else
                {
                    string href = this.imageEncoder.SaveImage(texture.GetImageData(), SvgImageType.Png, PdfNamedAction.b("", num) + ++this.imageCounter + PdfNamedAction.b("", num));
                    patternBuilder.Append(PdfNamedAction.b("", num)).Append(PdfNamedAction.b("", num)).Append(href).Append(PdfNamedAction.b("", num));
                }

                patternBuilder.Append(PdfNamedAction.b("", num));
                patternBuilder.AppendFormat(PdfNamedAction.b("", num), (object)Indent(1)).Append(PdfNamedAction.b("", num));
                this.definitions += patternBuilder.ToString();
                stringBuilder.AppendFormat(PdfNamedAction.b("", num), (object)patternId);
            }

            // Fill is chosen from path.Style(): null, solid, linear gradient or texture. Any other
            // brush type adds no fill attribute.
            if (path.Style() == null)
            {
                stringBuilder.Append(PdfNamedAction.b("", num));
            }
            else if (path.Style() is SolidPaintBrush)
            {
                SolidPaintBrush fillBrush = (SolidPaintBrush)(object)path.Style();
                stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)InvariantConvert.FormatIntPatternG(fillBrush.Pattern().Red), (object)InvariantConvert.FormatIntPatternG(fillBrush.Pattern().Green), (object)InvariantConvert.FormatIntPatternG(fillBrush.Pattern().Blue)));

                if (fillBrush.Pattern().Alpha != 1)
                {
                    fillOpacity = fillBrush.Pattern().Alpha / 255f;
                }

                // Only Alternate and Winding add a fill-rule string; other FillMode values add
                // nothing.
                switch (path.FillRule())
                {
                    case FillMode.Alternate:
                        stringBuilder.Append(PdfNamedAction.b("", num));
                        break;
                    case FillMode.Winding:
                        stringBuilder.Append(PdfNamedAction.b("", num));
                        break;
                }
            }
            else if (path.Style() is PsLinearGradientBrush)
            {
                PsLinearGradientBrush gradient = (object)path.Style() as PsLinearGradientBrush;
                int num1 = this.definitions.Length + 1;
                string gradientId = num1.ToString();
                string gradientMarkup = string.Concat(Indent(1), PdfNamedAction.b("", num));

                if (TransformMatrix.ahbe(gradient.Transform(), null))
                {
                    gradientMarkup += string.Format(PdfNamedAction.b("", num), gradient.Transform().ahax().ToString(formatCulture), gradient.Transform().ahay().ToString(formatCulture), gradient.Transform().ahaz().ToString(formatCulture), gradient.Transform().ahba().ToString(formatCulture), gradient.Transform().ahbb().ToString(formatCulture), gradient.Transform().ahbc().ToString(formatCulture));
                }

                // Angle is shifted by 180 degrees and converted using π/180. The sector decides
                // which end of the gradient vector sits at (0, 0). For example, Angle 225 gives
                // 45, so x1 = y1 ≈ 0.7071 and x2 = y2 = 0. Angle 300 gives 120, so x1 = y1 = 0, x2
                // = cos 60° = 0.5 and y2 ≈ 0.866.
                double angle = gradient.Angle - 180d;
                double radians = 0.017453292519943295;
                double x1 = 0d;
                double y1 = 0d;
                double x2 = 0d;
                double y2 = 0d;

                if (angle >= 0d && angle <= 90d)
                {
                    x2 = y2 = 0d;
                    x1 = Math.Cos(angle * radians);
                    y1 = Math.Sin(angle * radians);
                }
                else if (angle > 90d && angle <= 180d)
                {
                    x1 = y1 = 0d;
                    x2 = Math.Cos((180d - angle) * radians);
                    y2 = Math.Sin((180d - angle) * radians);
                }
                else if (angle > 180d && angle <= 270d)
                {
                    x1 = y1 = 0d;
                    x2 = Math.Cos((angle - 180d) * radians);
                    y2 = Math.Sin((angle - 180d) * radians);
                }
                else
                {
                    x2 = y2 = 0d;
                    x1 = Math.Cos(angle * radians);
                    x2 = Math.Abs(Math.Sin(angle * radians));
                }

                gradientMarkup += string.Format(PdfNamedAction.b("", num), gradientId, x1.ToString(formatCulture), y1.ToString(formatCulture), x2.ToString(formatCulture), y2.ToString(formatCulture));

                // One stop is written per gradient stop, using its Unit color and Amount, in array
                // order.
                for (int index = 0; index < gradient.Stops.Length; index++)
                {
                    gradientMarkup += string.Format(PdfNamedAction.b("", num), (object)Indent(2), (object)ColorToHex(gradient.Stops[index].Unit), (object)gradient.Stops[index].Amount);
                }

                gradientMarkup += string.Format(PdfNamedAction.b("", num), (object)Indent(1));
                this.definitions = string.Concat(this.definitions, gradientMarkup, PdfNamedAction.b("", num));
                stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)gradientId));
            }
            else if (path.Style() is PsTextureBrush)
            {
                PsTextureBrush texture = (object)path.Style() as PsTextureBrush;
                TileMetrics tile = ImageFileHelper.ReadImageInfoFromBytes(texture.GetImageData());
                RectangleF rectangleF = new RectangleF(0f, 0f, (float)tile.Width(), (float)tile.Height());
                int num1 = this.definitions.Length + 1;
                string patternId = num1.ToString();
                StringBuilder patternBuilder = new StringBuilder();
                patternBuilder.Append(Indent(1)).Append(PdfNamedAction.b("", num));

                if (TransformMatrix.ahbe(texture.Transform(), null))
                {
                    patternBuilder.AppendFormat(PdfNamedAction.b("", num), texture.Transform().ahax().ToString(formatCulture), texture.Transform().ahay().ToString(formatCulture), texture.Transform().ahaz().ToString(formatCulture), texture.Transform().ahba().ToString(formatCulture), texture.Transform().ahbb().ToString(formatCulture), texture.Transform().ahbc().ToString(formatCulture));
                }

                patternBuilder.AppendFormat(PdfNamedAction.b("", num), (object)patternId, (object)rectangleF.Width.ToString(formatCulture), (object)rectangleF.Height.ToString(formatCulture));
                patternBuilder.AppendFormat(PdfNamedAction.b("", num), (object)Indent(2));
                patternBuilder.Append(PdfNamedAction.b("", num));
                patternBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)rectangleF.Width.ToString(formatCulture), (object)rectangleF.Height.ToString(formatCulture)));

                if (this.imageEncoder == null)
                {
                    patternBuilder.Append(PdfNamedAction.b("", num));
                    patternBuilder.Append(PdfNamedAction.b("", num));
                    patternBuilder.Append(PdfNamedAction.b("", num));
                    patternBuilder.Append(string.Concat(Convert.ToBase64String(texture.GetImageData()), PdfNamedAction.b("", num)));
                }
                else
                {
                    string href = this.imageEncoder.SaveImage(texture.GetImageData(), SvgImageType.Png, PdfNamedAction.b("", num) + ++this.imageCounter + PdfNamedAction.b("", num));
                    patternBuilder.Append(PdfNamedAction.b("", num)).Append(PdfNamedAction.b("", num)).Append(href).Append(PdfNamedAction.b("", num));
                }

                patternBuilder.Append(PdfNamedAction.b("", num));
                patternBuilder.AppendFormat(PdfNamedAction.b("", num), (object)Indent(1)).Append(PdfNamedAction.b("", num));
                this.definitions += patternBuilder.ToString();
                stringBuilder.AppendFormat(PdfNamedAction.b("", num), (object)patternId);
            }

            // When both opacities are equal and not 1, a single combined value is written.
            // Otherwise each non-1 value gets its own attribute. For example, stroke 0.5 with fill
            // 1 writes only the stroke opacity, and 0.5 with 0.5 writes one combined value.
            if (strokeOpacity != fillOpacity || fillOpacity == 1f)
            {
                if (strokeOpacity != 1f)
                {
                    stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)strokeOpacity.ToString(formatCulture)));
                }

                if (fillOpacity != 1f)
                {
                    stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)fillOpacity.ToString(formatCulture)));
                }
            }
            else
            {
                stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)fillOpacity));
            }
        }

        // A clip on the path is numbered from the static DefinitionCounter, referenced on this
        // element, and its geometry is rendered recursively into definitions without paint, one
        // and two levels deeper than this element.
        if (path.Clip() != null)
        {
            DefinitionCounter++;
            stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)DefinitionCounter));
            this.definitions += string.Format(PdfNamedAction.b("", num), (object)Indent(level + 1), (object)DefinitionCounter);
            this.definitions += this.PathToMarkup(shape, path.Clip(), false, level + 2);
            this.definitions += string.Format(PdfNamedAction.b("", num), (object)Indent(level + 1));
        }

        stringBuilder.Append(PdfNamedAction.b("", num));

        // Child figures (PathBuilder4) pass each segment its index within the figure, so every
        // figure's first segment is written as a first segment. Loose curves and point lists use
        // their index within the path instead.
        for (int index = 0; index < path.hvh(); index++)
        {
            if (path.hvg(index) is PathBuilder4)
            {
                PathBuilder4 figure = (PathBuilder4)(object)path.hvg(index);
                PathBuilder4 previous = null;

                if (index > 0)
                {
                    previous = (PathBuilder4)(object)path.hvg(index - 1);
                }

                if (previous != null)
                {
                    _ = previous.IsClosed;
                }

                for (int segment = 0; segment < figure.hvh(); segment++)
                {
                    if (figure.hvg(segment) is QuadrilateralShape)
                    {
                        stringBuilder.Append(QuadrilateralPathData(segment, shape, (QuadrilateralShape)(object)figure.hvg(segment)));
                    }

                    if (figure.hvg(segment) is PointListElement)
                    {
                        stringBuilder.Append(PointListPathData(segment, shape, (PointListElement)(object)figure.hvg(segment)));
                    }
                }

                // A closed figure gets a closing string after its last segment.
                if (figure.IsClosed)
                {
                    stringBuilder.Append(PdfNamedAction.b("", num));
                }
            }
            else
            {
                if (path.hvg(index) is QuadrilateralShape)
                {
                    stringBuilder.Append(QuadrilateralPathData(index, shape, (QuadrilateralShape)(object)path.hvg(index)));
                }

                if (path.hvg(index) is PointListElement)
                {
                    stringBuilder.Append(PointListPathData(index, shape, (PointListElement)(object)path.hvg(index)));
                }
            }
        }

        stringBuilder.Append(PdfNamedAction.b("", num));

        // The path's own transform is written only when TransformMatrix.ahbe holds for
        // path.Effect() and null, after the geometry data.
        if (TransformMatrix.ahbe(path.Effect(), null))
        {
            stringBuilder.Append(string.Format(PdfNamedAction.b("", num), path.Effect().ahax().ToString(formatCulture), path.Effect().ahay().ToString(formatCulture), path.Effect().ahaz().ToString(formatCulture), path.Effect().ahba().ToString(formatCulture), path.Effect().ahbb().ToString(formatCulture), path.Effect().ahbc().ToString(formatCulture)));
        }

        stringBuilder.Append(PdfNamedAction.b("", num));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Formats each point as an X and Y pair using formatCulture, in list order; an empty list
    /// yields an empty string.
    /// </summary>
    private static string PointsToString(
        SizedShape shape,
        PointListElement element)
    {
        int num = 9;
        StringBuilder stringBuilder = new StringBuilder("");

        for (int index = 0; index < element.Points.Count; index++)
        {
            PointF point = (PointF)element.Points[index];
            string x = point.X.ToString(formatCulture);
            float y = MapY(shape, point.Y);
            stringBuilder.Append(string.Format(PdfNamedAction.b("", num), (object)x, (object)y.ToString(formatCulture)));
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Wraps the formatted point list of a PointListElement in element markup at the given indent,
    /// followed by three fixed strings.
    /// </summary>
    private static string PolylineToMarkup(
        SizedShape shape,
        PointListElement element,
        int level)
    {
        int num = 5;
        string text = string.Format(PdfNamedAction.b("", num), (object)Indent(level), (object)PointsToString(shape, element));
        text += PdfNamedAction.b("", num);
        text += PdfNamedAction.b("", num);
        text += PdfNamedAction.b("", num);
        return text;
    }

    /// <summary>
    /// Builds a color string from a prefix followed by the red, green and blue channels, each
    /// formatted by InvariantConvert.FormatIntPatternG. Alpha is not included.
    /// </summary>
    private static string ColorToHex(ArgbColor color)
    {
        int num = 16;
        string text = PdfNamedAction.b("", num);
        text += InvariantConvert.FormatIntPatternG(color.Red);
        text += InvariantConvert.FormatIntPatternG(color.Green);
        text += InvariantConvert.FormatIntPatternG(color.Blue);
        return text;
    }

    private string TextToMarkup(
        SizedShape shape,
        TextElement5 element,
        int level)
    {
        int num = 18;

        if (element.IsVisible())
        {
            return string.Empty;
        }

        // Elements whose text contains the string from PdfNamedAction.b("", 18) produce no output.
        if (element.Text().Contains(PdfNamedAction.b("", num)))
        {
            return string.Empty;
        }

        ContentStreamWriter writer = new ContentStreamWriter();
        writer.AppendNewLine().AppendRepeated(level).AppendFill();
        FluentWriter attributes = writer.Build();
        attributes.WriteObject(element.FillColor());

        // Installed fonts are referenced by name. Any other font name gets a generated key once
        // per builder, and its ScaledFont is kept so FontFacesToMarkup can embed the font file.
        if (installedFontNames.Contains(element.Page().FontName))
        {
            attributes.WriteName(element.Page().FontName);
        }
        else
        {
            if (!this.fontKeys.ContainsKey(element.Page().FontName))
            {
                // UniqueKeyCounter is post-incremented, so the first font key created in the
                // process uses 0.
                this.fontKeys.Add(element.Page().FontName, string.Format(PdfNamedAction.b("", num), (object)this.fontIdPrefix, (object)UniqueKeyCounter++));
                this.embeddedFonts.Add(this.fontKeys[element.Page().FontName], element.Page());
            }

            attributes.WriteName(this.fontKeys[element.Page().FontName]);
        }

        if (element.Page().Typeface.IsItalic)
        {
            attributes.WriteString(PdfNamedAction.b("", num));
        }

        if (element.Page().Typeface.IsBold)
        {
            attributes.WriteRaw(PdfNamedAction.b("", num));
        }

        // Italic and bold markers are written before the font size, which closes the attribute
        // writer and returns to the content writer.
        attributes.Finish().AppendOperands(PdfNamedAction.b("", num), element.Page().Size);

        if (TransformMatrix.ahbe(element.Effect(), null))
        {
            writer.AppendMatrix(element.Effect());
        }

        PointF location = element.Location();
        ContentStreamWriter positioned = writer.AppendOperands(PdfNamedAction.b("", num), location.X);
        location = element.Location();
        positioned.AppendOperands(PdfNamedAction.b("", num), MapY(shape, location.Y));

        // Thickness and spacing are written only when they are non-zero, so default text carries
        // neither attribute.
        if (element.Thickness() != 0f)
        {
            writer.AppendOperands(PdfNamedAction.b("", num), element.Thickness());
        }

        if (element.Spacing() != 0f)
        {
            writer.AppendOperands(PdfNamedAction.b("", num), element.Spacing());
        }

        // The text is passed through AppendEscaped before the element is closed.
        writer.AppendClose().AppendEscaped(element.Text()).EndScope();
        return writer.GetText();
    }

    /// <summary>
    /// Writes the points of one point list. Only the first point of the element at position 0 goes
    /// through AppendPoint; every other point goes through AppendMoveTo. For example, three points
    /// at position 0 give AppendPoint, AppendMoveTo, AppendMoveTo, while at position 2 all three
    /// use AppendMoveTo.
    /// </summary>
    private static string PointListPathData(
        int position,
        SizedShape shape,
        PointListElement element)
    {
        ContentStreamWriter writer = new ContentStreamWriter();

        for (int index = 0; index < element.Points.Count; index++)
        {
            PointF point = (PointF)element.Points[index];

            if (position == 0 && index == 0)
            {
                writer.AppendPoint(point);
            }
            else
            {
                writer.AppendMoveTo(point);
            }
        }

        return writer.GetText();
    }

    /// <summary>
    /// Writes one block per recorded font: its generated key, the base64 of the file returned by
    /// FontSubsetBuilder.BuildFontFile for the typeface's parent stream, and optional bold and
    /// italic markers. Null or empty input returns an empty string.
    /// </summary>
    private string FontFacesToMarkup(
        Dictionary<string, ScaledFont> fonts,
        int level)
    {
        int num = 14;

        if (fonts == null || fonts.Count == 0)
        {
            return string.Empty;
        }

        StringBuilder stringBuilder = new StringBuilder();

        foreach (KeyValuePair<string, ScaledFont> pair in fonts)
        {
            stringBuilder.Append(PdfNamedAction.b("", num) + Indent(level) + PdfNamedAction.b("", num));
            stringBuilder.Append(pair.Key);
            stringBuilder.Append(PdfNamedAction.b("", num));
            stringBuilder.Append(Convert.ToBase64String(FontSubsetBuilder.BuildFontFile(pair.Value.Typeface.Parent.OpenStream())));
            stringBuilder.Append(PdfNamedAction.b("", num));

            if (pair.Value.Typeface.IsBold)
            {
                stringBuilder.Append(PdfNamedAction.b("", num));
            }

            if (pair.Value.Typeface.IsItalic)
            {
                stringBuilder.Append(PdfNamedAction.b("", num));
            }

            stringBuilder.Append(PdfNamedAction.b("", num));
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Mirrors the shape tree top to bottom in place before rendering. The shape visit stores the
    /// page height H, which the other visits use; until it runs, H is 0.
    /// </summary>
    internal class YFlipVisitor : Dispatcher
    {
        private float pageHeight;

        public override void Visit(SizedShape A_0)
        {
            this.pageHeight = A_0.Height;
        }

        /// <summary>
        /// Text without a transform has its location moved to H - y; for example, H = 800 and y =
        /// 100 give 700. Text with a transform gets a mirror prepended in its local space and the
        /// page mirror appended, so the glyph shapes are mirrored twice while their placement is
        /// mirrored once.
        /// </summary>
        public override void Visit(TextElement5 A_0)
        {
            bool flag = TransformMatrix.AreEqual(A_0.Effect(), null);

            if (flag)
            {
                A_0.Location(new PointF(A_0.Location().X, this.pageHeight - A_0.Location().Y));
            }
            else
            {
                A_0.Effect().ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);

                A_0.Effect().ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
            }
        }

        /// <summary>
        /// Only images with a negative height are handled, and only when their parent is a
        /// ChartSeriesElement. The parent gets a new TransformMatrix if it has none, and then the
        /// mirror matrix is applied to it through ahbg.
        /// </summary>
        public override void Visit(EmbeddedImage A_0)
        {
            SizeF sizeF = A_0.GetSize();

            if (!(sizeF.Height < 0f))
            {
                return;
            }

            ChartSeriesElement group = (object)A_0.GetParent() as ChartSeriesElement;

            if (group == null)
            {
                return;
            }

            bool flag = TransformMatrix.AreEqual(group.Effect, null);

            if (flag)
            {
                group.Data = new TransformMatrix();
            }

            group.Effect.ahbg(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f));
        }

        /// <summary>
        /// A path without a transform first gets the identity matrix, and then the page mirror (1,
        /// 0, 0, -1, 0, H) is appended, so every y becomes H - y after the path's own transform.
        /// </summary>
        public override void Visit(PathGeometry2 A_0)
        {
            bool flag = TransformMatrix.AreEqual(A_0.Effect(), null);

            if (flag)
            {
                A_0.Effect(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }

            A_0.Effect().ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
        }

        /// <summary>
        /// Applies to a group for which TransformMatrix.ahbe holds with null and whose only child
        /// is an EmbeddedImage. A unit-square mapping (1/w, 0, 0, -1/h, 0, 1) is prepended, and the
        /// page mirror is appended. For example, w = 200 and h = 100 prepend (0.005, 0, 0, -0.01,
        /// 0, 1).
        /// </summary>
        public override void Visit(ChartSeriesElement A_0)
        {
            bool flag = TransformMatrix.ahbe(A_0.Effect, (TransformMatrix)null) && A_0.hvh() == 1 && (object)A_0.hvg(0) is EmbeddedImage;

            if (flag)
            {
                EmbeddedImage image = (object)A_0.hvg(0) as EmbeddedImage;
                TransformMatrix matrix = A_0.Effect;
                float num = 1f;
                SizeF sizeF = image.GetSize();
                float num1 = num / sizeF.Width;
                matrix.ahbe(new TransformMatrix(num1, 0f, 0f, -1f / image.GetSize().Height, 0f, 1f), MatrixOrder.Prepend);
                A_0.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
            }
        }
    }
}
