/*
 * Turns a RenderContext tree into SVG markup, either returned as a string or written as UTF-8
 * bytes to an SvgWriter. Each static entry point creates a fresh SvgExporter, sets its options and
 * calls BuildMarkup. BuildMarkup can first run the nested YAxisFlipper visitor over the tree, then
 * passes the top-level ShapeGroup2 items to RenderGroup, which hands each child to the renderer
 * for its type. The renderers return element text, add gradient, pattern and other definitions to
 * the shared definitions string, and collect font data; BuildMarkup then writes those definitions
 * ahead of the content. The static counters are shared by all exporter instances, while svgCounter
 * is kept per thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using LanvoDex.General.Paper.Svg;

internal class SvgExporter
{
    /// <summary>
    /// Fixed en-US culture for explicit ToString calls, so decimals always use a dot whatever the
    /// thread culture is.
    /// </summary>
    private static CultureInfo UsCulture;
    /// <summary>
    /// Target writer for image bytes. When it is null, images and textures are inlined as Base64
    /// text; otherwise they are handed to it and referenced by the name it returns.
    /// </summary>
    private SvgWriter svg;
    private bool useDocumentSize;
    private bool showBorders;
    private bool indented;
    private float width;
    private float height;
    private int imgCount;
    /// <summary>
    /// One counter per thread, incremented once per BuildMarkup call on that thread. Its
    /// initializer in the static constructor only affects the thread that runs that constructor;
    /// other threads start from the default of zero.
    /// </summary>
    [ThreadStatic()]
    private static int svgCounter;
    private string fontIdPrefix;

    /// <summary>
    /// Static and shared across every exporter, so generated font ids stay distinct between
    /// instances within one process.
    /// </summary>
    internal static int IdCounter;
    /// <summary>
    /// Maps a font family name to its generated id, so each family is added to cachedFonts only
    /// once per exporter.
    /// </summary>
    private Dictionary<string, string> fontIds;
    private Dictionary<string, FontMetrics> cachedFonts;
    private static List<string> fontsInstalled;
    /// <summary>
    /// Static counter that numbers the definitions produced by RenderGroup and RenderPath. Both
    /// increment it before using it, so the value written into a definition matches the value its
    /// reference uses.
    /// </summary>
    internal static int TextCounter;
    /// <summary>
    /// Accumulates definition markup while rendering. BuildMarkup writes it and then clears it in
    /// its finally block, so one export's definitions never leak into the next.
    /// </summary>
    private string definitions;

    /// <summary>
    /// Sets the shared culture and counters, and records the family name of every installed font
    /// once for the whole process.
    /// </summary>
    static SvgExporter()
    {
        UsCulture = new CultureInfo("en-US");

        svgCounter = 0;
        IdCounter = 0;
        fontsInstalled = new List<string>();
        TextCounter = 0;

        // InstalledFontCollection is IDisposable, so the using block releases it once the names
        // have been copied.
        using (System.Drawing.Text.InstalledFontCollection installedFonts = new System.Drawing.Text.InstalledFontCollection())
        {
            foreach (FontFamily fontFamily in installedFonts.Families)
            {
                fontsInstalled.Add(fontFamily.Name);
            }
        }
    }

    internal bool GetShowBorders()
    {
        return showBorders;
    }

    internal void SetShowBorders(bool value)
    {
        showBorders = value;
    }

    internal bool GetIndented()
    {
        return indented;
    }

    internal void SetIndented(bool value)
    {
        indented = value;
    }

    /// <summary>
    /// Despite its name, this returns the requested output width. A value of -1 means the document
    /// width is used.
    /// </summary>
    internal float GetScaleX()
    {
        return width;
    }

    /// <summary>
    /// Stores the requested output width. BuildMarkup uses it for the size attribute and to derive
    /// a horizontal ratio against the document width.
    /// </summary>
    internal void SetScaleX(float value)
    {
        width = value;
    }

    /// <summary>
    /// Despite its name, this returns the requested output height. A value of -1 means the document
    /// height is used.
    /// </summary>
    internal float GetScaleY()
    {
        return height;
    }

    internal void SetScaleY(float value)
    {
        height = value;
    }

    /// <summary>
    /// Renders into a caller-supplied SvgWriter. Because svg is set, images go to the writer
    /// instead of being inlined. The finished markup is then passed to the writer as UTF-8 bytes.
    /// </summary>
    public static void RenderToWriter(ref RenderContext sourceDocument, bool flipYAxis, SvgWriter outputStream)
    {
        // Checked before any work, so a null writer fails before the document is flipped or
        // changed.
        if (outputStream == null)
        {
            throw new ArgumentException("SaveAsSvg(ref SvgDocument sourceDocument, Stream outputStream) requires a valid outputStream");
        }

        SvgExporter sw = new SvgExporter();
        sw.svg = outputStream;

        string output = sw.BuildMarkup(ref sourceDocument, flipYAxis);
        outputStream.ᜁ(Encoding.UTF8.GetBytes(output), "");
    }

    /// <summary>
    /// Renders to a string with no writer attached, so every image and texture is embedded as
    /// Base64. Passing -1 for svgWidth or svgHeight keeps the document's own size for that
    /// dimension.
    /// </summary>
    public static string RenderToString(ref RenderContext sourceDocument, bool flipYAxis, bool showBorders, bool indented, float svgWidth, float svgHeight)
    {
        string svgString;

        SvgExporter sw = new SvgExporter();

        sw.SetShowBorders(showBorders);
        sw.SetIndented(indented);
        sw.SetScaleX(svgWidth);
        sw.SetScaleY(svgHeight);

        svgString = sw.BuildMarkup(ref sourceDocument, flipYAxis);

        return svgString;
    }

    /// <summary>
    /// Takes the writer, the document-size flag and the flip flag from the request. The writer is
    /// fetched again at the end to receive the UTF-8 markup.
    /// </summary>
    public static void RenderRequestTo(ref RenderContext sourceDocument, RenderRequest request)
    {
        if (request.ᜁ() == null)
        {
            throw new ArgumentException("SaveAsSvg() can not export to a null stream");
        }

        SvgExporter sw = new SvgExporter();

        sw.svg = request.ᜁ();
        // When true, BuildMarkup writes the document size and ignores width and height for the
        // size attributes.
        sw.useDocumentSize = request.ᜀ();

        string output = sw.BuildMarkup(ref sourceDocument, request.ᜂ());
        request.ᜁ().ᜁ(Encoding.UTF8.GetBytes(output), "");
    }

    /// <summary>
    /// Resets only the calling thread's copy, because svgCounter is thread-static.
    /// </summary>
    public static void ResetThreadCounter()
    {
        SvgExporter.svgCounter = 0;
    }

    /// <summary>
    /// Builds the whole SVG text. The steps run in this order: switch the culture, optionally flip
    /// the y axis, clamp the size, write the header, render the groups, and finally emit the
    /// definitions before the content. Groups must be rendered before the defs block is written,
    /// because rendering is what fills definitions and cachedFonts. The thread culture is switched
    /// so that string.Format on floats also uses a dot. The finally block restores it even if
    /// rendering throws.
    /// </summary>
    internal string BuildMarkup(ref RenderContext document, bool flipYAxis)
    {
        CultureInfo culture = null;
        string result;

        try
        {
            culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // The flip changes the document tree in place, so rendering the same RenderContext
            // twice with flipYAxis set applies it twice.
            if (flipYAxis)
            {
                YAxisFlipper flipper = new YAxisFlipper();
                ((ContentElement)document).Accept(flipper);
            }

            float docWidth = document.ᜀ();
            float docHeight = document.ᜇ();

            #region Minimum SVG size
            // Raises small document sizes to fixed minimums before they are used for the size
            // attributes and for the scaling ratios below.
            if (docWidth < 300f)
            {
                docWidth = 600f;
            }
            if (docHeight < 300f)
            {
                docHeight = 300f;
            }
            #endregion

            StringBuilder output = new StringBuilder();

            if (GetShowBorders())
            {
                output.Append("");
                output.Append("");
            }

            output.Append("<");
            // The pre-increment means the first document rendered on a thread gets 1, the next
            // gets 2, and so on until ResetThreadCounter is called.
            output.Append(svgCounter = svgCounter + 1).Append("");

            if (useDocumentSize)
            {
                output.AppendFormat("", docWidth, docHeight);
            }
            else
            {
                // -1 is the "not set" value from the constructor, so only explicit sizes replace
                // the document size.
                output.AppendFormat("", width == -1f ? docWidth : width);
                output.AppendFormat("", height == -1f ? docHeight : height);
            }

            output.Append("");

            string content = "";
            int depth = 1;

            // Items that are not ShapeGroup2 are skipped. content is reassigned, not appended, on
            // each pass.
            for (int index = 0; index < document.Count(); index++)
            {
                ShapeGroup2 group = ((sprἝ)document).ᜀ(index) as ShapeGroup2;
                if (group == null)
                {
                    continue;
                }

                // Only the item at index 0 is eligible. It is given a uniform 1.3333334 matrix
                // when the check on its current matrix against null passes.
                if (TransformMatrix3.ᜁ(group.ᜀ(), null) && index == 0)
                {
                    group.ᜀ(new TransformMatrix3(1.3333334f, 0f, 0f, 1.3333334f, 0f, 0f));
                }

                if (width != -1f)
                {
                    // Passes the ratio of requested to document width, paired with 1 for the other
                    // axis. For example, a width of 800 over a docWidth of 600 gives about 1.333.
                    group.ᜀ().ᜁ(width / docWidth, 1f);
                }

                if (height != -1f)
                {
                    // Same as above for the vertical axis, with 1 for x. For example, a height of
                    // 150 over a docHeight of 300 gives 0.5.
                    group.ᜀ().ᜁ(1f, height / docHeight);
                }

                content = RenderGroup(document, group, depth);
            }

            if (indented)
            {
                content += "";
            }

            // The defs block, including fonts, is written only when some renderer produced
            // definitions. Fonts collected without any definitions are therefore not written.
            if (!string.IsNullOrEmpty(definitions))
            {
                output.Append(Indent(depth) + "<defs>");

                if (cachedFonts != null && cachedFonts.Count > 0)
                {
                    output.Append(Indent(depth + 1) + "<g>");
                    output.Append(WriteFonts(cachedFonts, depth + 1));
                    output.Append("" + Indent(depth + 1) + "</g>");
                }

                output.Append(definitions);
                output.Append(Indent(depth) + "</defs>");
            }

            output.Append(content);
            output.Append("");
            result = output.ToString();
        }
        finally
        {
            // Cleared in finally, so a failed export does not leave partial definitions for the
            // next call on this instance.
            definitions = string.Empty;

            // Restores the culture to what it was.
            if (culture != null)
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the indentation prefix by repeating the same fragment count times. A count of zero or
    /// less yields an empty string.
    /// </summary>
    private static string Indent(int count)
    {
        string indent = "";
        for (int i = 0; i < count; i++)
        {
            indent += "";
        }
        return indent;
    }

    /// <summary>
    /// Returns a new bitmap of the bounds size, with each dimension rounded by Convert.ToInt32. It
    /// draws the source shifted by minus X and minus Y, so the area starting at the bounds origin
    /// lands at (0,0). The caller owns and disposes the result.
    /// </summary>
    internal static Bitmap CropBitmap(Bitmap source, RectangleF bounds)
    {
        Bitmap cropped = new Bitmap(Convert.ToInt32(bounds.Width), Convert.ToInt32(bounds.Height));
        Graphics graphics = Graphics.FromImage(cropped);
        graphics.DrawImage(source, -bounds.X, -bounds.Y);
        return cropped;
    }

    /// <summary>
    /// Writes one image element. The image bytes are decoded, converted to PNG when needed, and
    /// then either inlined as Base64 or handed to the writer.
    /// </summary>
    private string RenderImage(sprὐ image, int depth)
    {
        Image source = Image.FromStream(new MemoryStream(image.ᜊ()));
        Bitmap bitmap = null;

        try
        {
            // Metafiles are rasterized to a Bitmap at their own size, so they can be saved as PNG
            // and cropped like other images.
            if (ImageFormat.Wmf.Equals(source.RawFormat) || ImageFormat.Emf.Equals(source.RawFormat))
            {
                bitmap = new Bitmap(source, source.Width, source.Height);
            }
            else
            {
                // For raster formats the decoded image itself is used, so the Dispose in finally
                // also releases the decoded source.
                bitmap = (Bitmap)source;
            }

            StringBuilder output = new StringBuilder(string.Format("", Indent(depth)));
            float imageWidth = image.ᜋ().Width;
            float imageHeight = image.ᜋ().Height;
            output.Append(string.Format("", image.ᜁ().X.ToString(UsCulture), image.ᜁ().Y.ToString(UsCulture)));

            byte[] data;
            // Cropping runs only when image.ᜄ() is non-null and its ᜁ() returns false. The cropped
            // region is always re-encoded as PNG.
            if (image.ᜄ() != null && !image.ᜄ().ᜁ())
            {
                sprᤥ crop = image.ᜄ();
                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF bounds = source.GetBounds(ref unit);
                image.ᜂ();
                // The pixel bounds of the whole source are passed through crop.ᜀ to obtain the
                // rectangle that CropBitmap copies.
                bounds = crop.ᜀ(bounds);

                using (Bitmap cropped = CropBitmap(bitmap, bounds))
                {
                    MemoryStream stream = new MemoryStream();
                    cropped.Save(stream, ImageFormat.Png);
                    data = stream.ToArray();
                }
            }
            else if (ImageFormat.Png.Equals(source.RawFormat))
            {
                // PNG input with no crop reuses the original bytes unchanged, avoiding a decode
                // and re-encode round trip.
                data = image.ᜊ();
            }
            else
            {
                // Any other format is re-encoded to PNG, so the markup only ever references PNG
                // data.
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                data = stream.ToArray();
            }

            if (svg == null)
            {
                output.Append("");
                output.Append("");
                output.Append("");
                output.Append(Convert.ToBase64String(data) + "");
            }
            else
            {
                // imgCount is pre-incremented per exporter, so each image or texture passed to the
                // writer gets a distinct number in its generated name.
                string imageName = svg.ᜀ(data, SvgImageType.Png, string.Concat("", ++imgCount, ""));
                output.Append("").Append("").Append(imageName).Append("");
            }

            output.Append(string.Format("", imageWidth.ToString(UsCulture), imageHeight.ToString(UsCulture)));
            output.Append("");
            output.Append("");
            return output.ToString();
        }
        finally
        {
            // Disposed in finally, so the bitmap is released even when encoding or writing fails.
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }

    /// <summary>
    /// Renders one group and, recursively, its children, with each nesting level one depth deeper.
    /// When group.ᜃ() has items, a definition is first added to definitions under a new TextCounter
    /// value, and the group's own markup then refers to that same value.
    /// </summary>
    private string RenderGroup(RenderContext document, ShapeGroup2 group, int depth)
    {
        if (group.ᜃ() != null && group.ᜃ().Count() > 0)
        {
            TextCounter++;
            definitions += string.Format("", Indent(2), string.Concat("", TextCounter));
            // Rendered without style at a fixed depth of 3, because it lives inside definitions
            // rather than in the group body.
            definitions += RenderPath(document, group.ᜃ(), false, 3);
            definitions += string.Format("", Indent(2));
        }

        ContentWriter writer = new ContentWriter();
        writer.AppendOperatorThirteen().AppendRepeated(depth).AppendOperatorSix();

        // A matrix is written only when the check on group.ᜀ() against null passes.
        if (TransformMatrix3.ᜀ(group.ᜀ(), null))
        {
            writer.AppendMatrix(group.ᜀ());
        }

        if (group.ᜃ() != null && group.ᜃ().Count() > 0)
        {
            writer.Append(string.Format("", string.Concat("", TextCounter)));
        }

        writer.AppendOperatorNine();

        // Each type test is independent, and there is no else between them. A child that matches
        // none of the tests adds nothing.
        for (int index = 0; index < group.Count(); index++)
        {
            if (group.ᜀ(index) is BezierCurve2)
            {
                writer.Append(RenderBezier(index, document, (BezierCurve2)group.ᜀ(index), depth + 1));
            }
            if (group.ᜀ(index) is PdfPath2)
            {
                writer.Append(RenderPath(document, (PdfPath2)group.ᜀ(index), true, depth + 1));
            }
            if (group.ᜀ(index) is PointPath)
            {
                writer.Append(RenderPolyline(document, (PointPath)group.ᜀ(index), depth + 1));
            }
            if (group.ᜀ(index) is TextElement2)
            {
                writer.Append(RenderText(document, (TextElement2)group.ᜀ(index), depth + 1));
            }
            if (group.ᜀ(index) is ShapeGroup2)
            {
                writer.Append(RenderGroup(document, (ShapeGroup2)group.ᜀ(index), depth + 1));
            }
            if (group.ᜀ(index) is sprὐ)
            {
                writer.Append(RenderImage((sprὐ)group.ᜀ(index), depth + 1));
            }
            if (group.ᜀ(index) is PathShape)
            {
                writer.Append(RenderShape(document, (PathShape)group.ᜀ(index), true, depth + 1));
            }
        }

        // Closes the group at the same indentation depth it was opened with.
        writer.AppendOperatorThirteen().AppendRepeated(depth).EndBlock();
        return writer.GetText();
    }

    /// <summary>
    /// Wraps BezierData in the element text for a single curve, indented by depth.
    /// </summary>
    private static string RenderBezier(int index, RenderContext document, BezierCurve2 curve, int depth)
    {
        StringBuilder output = new StringBuilder(string.Format("", Indent(depth)));
        output.Append(BezierData(index, document, curve) + "");
        output.Append("");
        output.Append("");
        return output.ToString();
    }

    /// <summary>
    /// Returns y unchanged. Every y coordinate written for points and text goes through here.
    /// </summary>
    private static float TransformY(RenderContext document, float y)
    {
        return y;
    }

    /// <summary>
    /// Writes one curve's segment data. The final argument is true for every segment except the one
    /// at index 0, so the first segment of a path or figure is written differently from the ones
    /// after it.
    /// </summary>
    private static string BezierData(int index, RenderContext document, BezierCurve2 curve)
    {
        ContentWriter writer = new ContentWriter();
        writer.AppendCurve(curve.ᜀ().ᜂ(), curve.ᜀ().ᜄ(), curve.ᜀ().ᜃ(), curve.ᜀ().ᜀ(), index != 0);
        return writer.GetText();
    }

    /// <summary>
    /// Converts a PathShape into a one-item PdfPath2 built from shape.mld, shape.ᜁ and shape.ᜂ, so
    /// shapes reuse all of RenderPath's styling and definition logic.
    /// </summary>
    private string RenderShape(RenderContext document, PathShape shape, bool applyStyle, int depth)
    {
        PointPath points = new PointPath(shape.mld, shape.ᜁ);
        PdfPath2 path = new PdfPath2(shape.ᜂ);
        path.Add(points);
        return RenderPath(document, path, applyStyle, depth);
    }

    /// <summary>
    /// Returns the six matrix values as US-culture strings, in the order they are placed into the
    /// transform format strings.
    /// </summary>
    private static object[] MatrixValues(TransformMatrix3 matrix)
    {
        return new object[]
        {
            matrix.ᜐ().ToString(UsCulture),
            matrix.snt().ToString(UsCulture),
            matrix.snu().ToString(UsCulture),
            matrix.ᜌ().ToString(UsCulture),
            matrix.ᜊ().ToString(UsCulture),
            matrix.ᜍ().ToString(UsCulture)
        };
    }

    /// <summary>
    /// Writes one path element. When applyStyle is true, it first writes the stroke and fill
    /// attributes, adding any gradient or pattern to definitions. It then writes an optional clip
    /// reference, the path data, and the path's own matrix. Callers that write into definitions
    /// pass false, so nested definitions carry no style.
    /// </summary>
    private string RenderPath(RenderContext document, PdfPath2 path, bool applyStyle, int depth)
    {
        StringBuilder output = new StringBuilder("");
        output.Append(string.Format("", Indent(depth)));

        if (applyStyle)
        {
            float strokeOpacity = 1f;
            float fillOpacity = 1f;

            // With no stroke value at all, a fixed fragment is written in place of stroke
            // attributes.
            if (path.ᜀ() == null || path.ᜀ().ᜌ() == null)
            {
                output.Append("");
            }
            else
            {
                // The stroke is handled by type: a ColorFill becomes a colour, width, cap and dash
                // attributes; an ActionBase2 becomes a gradient definition; and a TextureBrush2
                // becomes a pattern definition.
                ColorFill strokeFill = path.ᜀ().ᜌ() as ColorFill;

                if (strokeFill != null && ColorValue2.ᜀ(strokeFill.ᜀ(), null))
                {
                    output.Append("" + NumberFormatter.FormatIntLongPattern(strokeFill.ᜀ().ᜃ()) + NumberFormatter.FormatIntLongPattern(strokeFill.ᜀ().ᜇ()) + NumberFormatter.FormatIntLongPattern(strokeFill.ᜀ().ᜄ()) + "");
                    output.Append(string.Format("", path.ᜀ().ᜀ()));

                    // The alpha is scaled to the 0–1 range. For example, 128 gives about 0.502,
                    // and 255 gives 1, which is treated as opaque later on.
                    if (strokeFill.ᜀ().ᜁ() != 1)
                    {
                        strokeOpacity = strokeFill.ᜀ().ᜁ() / 255f;
                    }

                    // Only Square and Round produce output. Any other cap adds nothing.
                    switch (path.ᜀ().ᜁ())
                    {
                        case LineCap.Square:
                            output.Append("");
                            break;
                        case LineCap.Round:
                            output.Append("");
                            break;
                    }

                    if (path.ᜀ().ᜋ().Length > 0)
                    {
                        output.Append("");
                        // Dash values are joined with a separator written before every value
                        // except the first.
                        for (int dash = 0; dash < path.ᜀ().ᜋ().Length; dash++)
                        {
                            if (dash > 0)
                            {
                                output.Append("");
                            }
                            output.Append(Convert.ToString(path.ᜀ().ᜋ()[dash]));
                        }
                        output.Append("");
                    }
                }
                else if (path.ᜀ().ᜌ() is ActionBase2)
                {
                    ActionBase2 gradient = path.ᜀ().ᜌ() as ActionBase2;
                    // The id is derived from the current length of definitions, so it differs for
                    // each definition added in the same export.
                    string gradientId = (definitions.Length + 1).ToString();
                    string gradientDef = Indent(1) + "";

                    if (TransformMatrix3.ᜀ(gradient.GetBrush(), null))
                    {
                        gradientDef += string.Format("", MatrixValues(gradient.GetBrush()));
                    }

                    gradientDef += string.Format("", gradientId, gradient.ᜂ().Left.ToString(UsCulture), gradient.ᜂ().Bottom.ToString(UsCulture), gradient.ᜂ().Height.ToString(UsCulture));
                    gradientDef += string.Format("", Indent(2), ColorString(gradient.ᜁ()));
                    gradientDef += string.Format("", Indent(2), ColorString(gradient.ᜃ()));
                    gradientDef += string.Format("", Indent(1));
                    // The gradient is stored in definitions and the stroke only references it by
                    // id.
                    definitions = definitions + gradientDef + "";
                    output.Append(string.Format("", gradientId));
                }
                else if (path.ᜀ().ᜌ() is TextureBrush2)
                {
                    TextureBrush2 texture = path.ᜀ().ᜌ() as TextureBrush2;
                    // The texture's pixel size is read from its image data and used as the
                    // pattern's width and height.
                    PageMetrics metrics = ImageDecoder.hah(texture.GetImageData());
                    RectangleF bounds = new RectangleF(0f, 0f, (float)metrics.PixelWidth, (float)metrics.PixelHeight);
                    string patternId = (definitions.Length + 1).ToString();
                    StringBuilder pattern = new StringBuilder();
                    pattern.Append(Indent(1)).Append("");

                    if (TransformMatrix3.ᜀ(texture.GetBrush(), null))
                    {
                        pattern.AppendFormat("", MatrixValues(texture.GetBrush()));
                    }

                    pattern.AppendFormat("", patternId, bounds.Width.ToString(UsCulture), bounds.Height.ToString(UsCulture));
                    pattern.AppendFormat("", Indent(2));
                    pattern.Append("");
                    pattern.Append(string.Format("", bounds.Width.ToString(UsCulture), bounds.Height.ToString(UsCulture)));

                    // As with images, a missing writer means the texture bytes are inlined as
                    // Base64. Otherwise the writer stores them and returns a name to reference.
                    if (svg == null)
                    {
                        pattern.Append("");
                        pattern.Append("");
                        pattern.Append("");
                        pattern.Append(Convert.ToBase64String(texture.GetImageData()) + "");
                    }
                    else
                    {
                        string imageName = svg.ᜀ(texture.GetImageData(), SvgImageType.Png, string.Concat("", ++imgCount, ""));
                        pattern.Append("").Append("").Append(imageName).Append("");
                    }

                    pattern.Append("");
                    pattern.AppendFormat("", Indent(1)).Append("");
                    definitions += pattern.ToString();
                    output.AppendFormat("", patternId);
                }
            }

            // The fill is handled with the same type split as the stroke. A null fill writes a
            // fixed fragment instead.
            if (path.ᜈ() == null)
            {
                output.Append("");
            }
            else if (path.ᜈ() is ColorFill)
            {
                ColorFill fill = path.ᜈ() as ColorFill;
                output.Append(string.Format("", NumberFormatter.FormatIntLongPattern(fill.ᜀ().ᜃ()), NumberFormatter.FormatIntLongPattern(fill.ᜀ().ᜇ()), NumberFormatter.FormatIntLongPattern(fill.ᜀ().ᜄ())));

                if (fill.ᜀ().ᜁ() != 1)
                {
                    fillOpacity = fill.ᜀ().ᜁ() / 255f;
                }

                // The FillMode picks the fill-rule fragment. Other modes add nothing.
                switch (path.ᜃ())
                {
                    case FillMode.Alternate:
                        output.Append("");
                        break;
                    case FillMode.Winding:
                        output.Append("");
                        break;
                }
            }
            else if (path.ᜈ() is ActionBase2)
            {
                ActionBase2 gradient = path.ᜈ() as ActionBase2;
                string gradientId = (definitions.Length + 1).ToString();
                string gradientDef = Indent(1) + "";

                if (TransformMatrix3.ᜀ(gradient.GetBrush(), null))
                {
                    gradientDef += string.Format("", MatrixValues(gradient.GetBrush()));
                }

                // An angle of 0 is replaced by 360, so it follows the same path as 360. After
                // subtracting 180 that gives 180, which produces x1 = 0, y1 = 0, x2 = 1 and y2 =
                // 0.
                if (gradient.ᜀ() == 0d)
                {
                    gradient.ᜀ(360d);
                }

                // The angle is shifted by 180 and sorted into four ranges that set either the
                // start or the end coordinates. For example, a stored 270 gives 90, so x1 = cos
                // 90° ≈ 0 and y1 = 1. A stored 45 gives -135 and falls into the final branch,
                // giving x1 ≈ -0.707 and x2 ≈ 0.707.
                double angle = gradient.ᜀ() - 180d;
                double toRadians = 0.017453292519943295;
                double x1 = 0d;
                double y1 = 0d;
                double x2 = 0d;
                double y2 = 0d;

                if (angle >= 0d && angle <= 90d)
                {
                    x1 = Math.Cos(angle * toRadians);
                    y1 = Math.Sin(angle * toRadians);
                }
                else if (angle > 90d && angle <= 180d)
                {
                    x2 = Math.Cos((180d - angle) * toRadians);
                    y2 = Math.Sin((180d - angle) * toRadians);
                }
                else if (angle > 180d && angle <= 270d)
                {
                    x2 = Math.Cos((angle - 180d) * toRadians);
                    y2 = Math.Sin((angle - 180d) * toRadians);
                }
                else
                {
                    x1 = Math.Cos(angle * toRadians);
                    x2 = Math.Abs(Math.Sin(angle * toRadians));
                }

                // The values are cast to decimal before formatting, which prints them in
                // fixed-point form.
                gradientDef += string.Format("", gradientId, ((decimal)x1).ToString(UsCulture), ((decimal)y1).ToString(UsCulture), ((decimal)x2).ToString(UsCulture), ((decimal)y2).ToString(UsCulture));

                // Explicit stops are written in order with their own colour and value. Without
                // stops, two colours built from the start and end colours' components are written
                // instead.
                if (gradient.ᜉ() != null)
                {
                    for (int stop = 0; stop < gradient.ᜉ().Length; stop++)
                    {
                        gradientDef += string.Format("", Indent(2), ColorString(gradient.ᜉ()[stop].ᜀ()), gradient.ᜉ()[stop].ᜁ());
                    }
                }
                else
                {
                    gradientDef += string.Format("", string.Concat(gradient.ᜁ().ᜃ(), "", gradient.ᜁ().ᜇ(), "", gradient.ᜁ().ᜄ()));
                    gradientDef += string.Format("", string.Concat(gradient.ᜃ().ᜃ(), "", gradient.ᜃ().ᜇ(), "", gradient.ᜃ().ᜄ()));
                }

                gradientDef += string.Format("", Indent(1));
                definitions = definitions + gradientDef + "";
                output.Append(string.Format("", gradientId));
            }
            else if (path.ᜈ() is TextureBrush2)
            {
                TextureBrush2 texture = path.ᜈ() as TextureBrush2;
                PageMetrics metrics = ImageDecoder.hah(texture.GetImageData());
                RectangleF bounds = new RectangleF(0f, 0f, (float)metrics.PixelWidth, (float)metrics.PixelHeight);
                string patternId = (definitions.Length + 1).ToString();
                StringBuilder pattern = new StringBuilder();
                pattern.Append(Indent(1)).Append("");

                if (TransformMatrix3.ᜀ(texture.GetBrush(), null))
                {
                    pattern.AppendFormat("", MatrixValues(texture.GetBrush()));
                }

                pattern.AppendFormat("", patternId, bounds.Width.ToString(UsCulture), bounds.Height.ToString(UsCulture));
                pattern.AppendFormat("", Indent(2));
                pattern.Append("");
                pattern.Append(string.Format("", bounds.Width.ToString(UsCulture), bounds.Height.ToString(UsCulture)));

                if (svg == null)
                {
                    pattern.Append("");
                    pattern.Append("");
                    pattern.Append("");
                    pattern.Append(Convert.ToBase64String(texture.GetImageData()) + "");
                }
                else
                {
                    string imageName = svg.ᜀ(texture.GetImageData(), SvgImageType.Png, string.Concat("", ++imgCount, ""));
                    pattern.Append("").Append("").Append(imageName).Append("");
                }

                pattern.Append("");
                pattern.AppendFormat("", Indent(1)).Append("");
                definitions += pattern.ToString();
                output.AppendFormat("", patternId);
            }

            // When both opacities are equal and not 1, a single combined attribute is written.
            // Otherwise each opacity below or above 1 is written separately, and opacities equal
            // to 1 write nothing.
            if (strokeOpacity == fillOpacity && fillOpacity != 1f)
            {
                output.Append(string.Format("", fillOpacity));
            }
            else
            {
                if (strokeOpacity != 1f)
                {
                    output.Append(string.Format("", strokeOpacity.ToString(UsCulture)));
                }
                if (fillOpacity != 1f)
                {
                    output.Append(string.Format("", fillOpacity.ToString(UsCulture)));
                }
            }
        }

        // When path.ᜇ() is set, it is rendered without style into definitions under a new
        // TextCounter value, and this path refers to that value.
        if (path.ᜇ() != null)
        {
            TextCounter++;
            output.Append(string.Format("", TextCounter));
            definitions += string.Format("", Indent(depth + 1), TextCounter);
            definitions += RenderPath(document, path.ᜇ(), false, depth + 2);
            definitions += string.Format("", Indent(depth + 1));
        }

        output.Append("");

        // Children are either PathFigure2 figures, whose segments are numbered from 0 within each
        // figure, or bare curves and point lists numbered by their position in the path.
        for (int index = 0; index < path.Count(); index++)
        {
            object child = ((sprἝ)path).ᜀ(index);
            PathFigure2 figure = child as PathFigure2;

            if (figure != null)
            {
                PathFigure2 previous = null;
                if (index > 0)
                {
                    // Direct cast: when a figure follows a child that is not a PathFigure2, this
                    // throws InvalidCastException.
                    previous = (PathFigure2)((sprἝ)path).ᜀ(index - 1);
                }
                if (previous != null)
                {
                    previous.ᜁ();
                }

                // part restarts at 0 for every figure, so each figure's first segment is written
                // as a starting segment.
                for (int part = 0; part < figure.Count(); part++)
                {
                    object segment = ((sprἝ)figure).ᜀ(part);
                    if (segment is BezierCurve2)
                    {
                        output.Append(BezierData(part, document, (BezierCurve2)segment));
                    }
                    if (segment is PointPath)
                    {
                        output.Append(PointsData(part, document, (PointPath)segment));
                    }
                }

                // When figure.ᜁ() returns true, a closing fragment is appended after the figure's
                // segments.
                if (figure.ᜁ())
                {
                    output.Append("");
                }
            }
            else
            {
                if (child is BezierCurve2)
                {
                    output.Append(BezierData(index, document, (BezierCurve2)child));
                }
                if (child is PointPath)
                {
                    output.Append(PointsData(index, document, (PointPath)child));
                }
            }
        }

        output.Append("");

        // The path's own matrix is written after the data, and only when the check on path.ᜁ()
        // against null passes.
        if (TransformMatrix3.ᜀ(path.ᜁ(), null))
        {
            output.Append(string.Format("", MatrixValues(path.ᜁ())));
        }

        output.Append("");
        return output.ToString();
    }

    /// <summary>
    /// Formats every point as an X, Y pair with the US culture, passing Y through TransformY.
    /// </summary>
    private static string PointsList(RenderContext document, PointPath points)
    {
        StringBuilder output = new StringBuilder("");
        for (int index = 0; index < points.GetDefault().Count; index++)
        {
            PointF point = (PointF)points.GetDefault()[index];
            output.Append(string.Format("", point.X.ToString(UsCulture), TransformY(document, point.Y).ToString(UsCulture)));
        }
        return output.ToString();
    }

    /// <summary>
    /// Writes a standalone point list as its own element, using the formatted coordinates from
    /// PointsList.
    /// </summary>
    private static string RenderPolyline(RenderContext document, PointPath points, int depth)
    {
        string output = string.Format("", Indent(depth), PointsList(document, points));
        output += "";
        output += "";
        output += "";
        return output;
    }

    /// <summary>
    /// Concatenates the three formatted colour components in a fixed order, so the same colour
    /// always yields the same text.
    /// </summary>
    private static string ColorString(ColorValue2 color)
    {
        string output = "";
        output += NumberFormatter.FormatIntLongPattern(color.ᜃ());
        output += NumberFormatter.FormatIntLongPattern(color.ᜇ());
        output += NumberFormatter.FormatIntLongPattern(color.ᜄ());
        return output;
    }

    /// <summary>
    /// Writes one text element. It returns an empty string when IsVisible is true or when the text
    /// matches the Contains check.
    /// </summary>
    private string RenderText(RenderContext document, TextElement2 text, int depth)
    {
        if (text.IsVisible)
        {
            return string.Empty;
        }

        if (text.Text.Contains(""))
        {
            return string.Empty;
        }

        ContentWriter writer = new ContentWriter();
        writer.AppendOperatorThirteen().AppendRepeated(depth).AppendOperatorTwoArgs();
        AttributeSet2 attributes = writer.BeginSection();
        attributes.ᜀ(text.FillColor);

        if (text.Page.Font.ᜥ())
        {
            // The first text in a family gets an id made from fontIdPrefix and the next IdCounter
            // value, and that font's metrics are cached. Later texts in the same family reuse the
            // id, so each font is written once.
            if (!fontIds.ContainsKey(text.Page.FamilyName))
            {
                fontIds.Add(text.Page.FamilyName, string.Format("", fontIdPrefix, IdCounter++));
                cachedFonts.Add(fontIds[text.Page.FamilyName], text.Page);
            }
            attributes.ᜄ(fontIds[text.Page.FamilyName]);
        }
        else
        {
            // Fonts without the ᜥ() flag are referenced by their family name, and no font data is
            // stored for them.
            attributes.ᜄ(text.Page.FamilyName);
        }

        if (text.Page.Font.ᜉ())
        {
            attributes.ᜀ("");
        }

        if (text.Page.Font.ᜁ())
        {
            attributes.ᜃ("");
        }

        attributes.ᜀ().ᜀ("", text.Page.Size);

        if (TransformMatrix3.ᜀ(text.Transform, null))
        {
            writer.AppendMatrix(text.Transform);
        }

        // Position values are written after any matrix. The angle and spacing are added only when
        // they are non-zero.
        writer.AppendNamedValue("", text.Location.X).AppendNamedValue("", TransformY(document, text.Location.Y));

        if (text.Angle != 0f)
        {
            writer.AppendNamedValue("", text.Angle);
        }

        if (text.Spacing != 0f)
        {
            writer.AppendNamedValue("", text.Spacing);
        }

        // The text is passed through AppendEscaped, so characters that are special in markup do
        // not break the element.
        writer.AppendOperatorNine().AppendEscaped(text.Text).EndBlock();
        return writer.GetText();
    }

    /// <summary>
    /// Writes point data for one segment. Only the first point of a segment at index 0 goes through
    /// AppendLineTo; every other point goes through AppendMoveTo.
    /// </summary>
    private static string PointsData(int index, RenderContext document, PointPath points)
    {
        ContentWriter writer = new ContentWriter();
        for (int i = 0; i < points.GetDefault().Count; i++)
        {
            PointF point = (PointF)points.GetDefault()[i];
            if (index == 0 && i == 0)
            {
                writer.AppendLineTo(point);
            }
            else
            {
                writer.AppendMoveTo(point);
            }
        }
        return writer.GetText();
    }

    /// <summary>
    /// Writes one font block per cached entry, keyed by its generated id. The font's data is
    /// Base64-encoded after conversion with ByteHelper.ᜀ. Fixed fragments are added for the ᜁ() and
    /// ᜉ() flags. A null or empty dictionary yields an empty string.
    /// </summary>
    private string WriteFonts(Dictionary<string, FontMetrics> fonts, int depth)
    {
        if (fonts == null || fonts.Count == 0)
        {
            return string.Empty;
        }

        StringBuilder output = new StringBuilder();

        foreach (KeyValuePair<string, FontMetrics> font in fonts)
        {
            output.Append("" + Indent(depth) + "<font id=\"");
            output.Append(font.Key);
            output.Append("\">");
            output.Append(Convert.ToBase64String(ByteHelper.ᜀ(font.Value.Font.ᜡ().ᜁ())));
            output.Append("</font>");

            if (font.Value.Font.ᜁ())
            {
                output.Append("");
            }

            if (font.Value.Font.ᜉ())
            {
                output.Append("");
            }

            output.Append("");
        }

        return output.ToString();
    }

    /// <summary>
    /// By default borders are shown and both sizes are -1, meaning the document size is used. The
    /// font and definition stores start empty.
    /// </summary>
    public SvgExporter()
    {
        showBorders = true;
        width = -1f;
        height = -1f;
        fontIdPrefix = "";
        fontIds = new Dictionary<string, string>();
        cachedFonts = new Dictionary<string, FontMetrics>();
        definitions = "";
    }

    /// <summary>
    /// Mirrors coordinates vertically across the tree before rendering, changing elements in place.
    /// It relies on _docHeight set by the RenderContext visit; until that visit runs, the field is
    /// 0.
    /// </summary>
    internal class YAxisFlipper : IShapeVisitor
    {
        private float _docHeight;

        public override void Visit(RenderContext A_0)
        {
            // Stores A_0.ᜁ() as the reference value for every later visit.
            _docHeight = A_0.ᜁ();
        }

        public override void Visit(TextElement2 A_0)
        {
            // Text that passes the check on its Transform against null has its y replaced
            // directly. For example, with a _docHeight of 800, a y of 100 becomes 700.
            if (TransformMatrix3.ᜁ(A_0.Transform, null))
            {
                A_0.Location = new PointF(A_0.Location.X, _docHeight - A_0.Location.Y);
            }
            else
            {
                // Other text gets a matrix with entries 1, 0, 0, -1, 0, 0 passed with Prepend,
                // then a matrix with entries 1, 0, 0, -1, 0, _docHeight passed with Append. The
                // second matrix carries the same height offset as the direct y replacement above.
                A_0.Transform.ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
                A_0.Transform.ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, _docHeight), MatrixOrder.Append);
            }
        }

        public override void Visit(sprὐ A_0)
        {
            // Only images whose size from ᜋ() has a negative height are handled. The matrix is
            // then set on the parent obtained from gvm() when it is a ShapeGroup2; otherwise
            // nothing changes.
            if (A_0.ᜋ().Height < 0f)
            {
                ShapeGroup2 mkImageTransform = A_0.gvm() as ShapeGroup2;

                if (mkImageTransform == null)
                {
                    return;
                }

                // A missing matrix is first replaced by a new TransformMatrix3, so the following
                // call always has a matrix to work on.
                if (TransformMatrix3.ᜁ(mkImageTransform.ᜀ(), null))
                {
                    mkImageTransform.ᜀ(new TransformMatrix3());
                }

                mkImageTransform.ᜀ().ᜁ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, 0f));
            }
        }

        public override void Visit(PdfPath2 A_0)
        {
            // A path that passes the check on its matrix against null first gets 1, 0, 0, 1, 0, 0,
            // so the flip matrix below always has a matrix to be combined with.
            if (TransformMatrix3.ᜁ(A_0.ᜁ(), null))
            {
                A_0.ᜀ(new TransformMatrix3(1f, 0f, 0f, 1f, 0f, 0f));
            }

            // Entries 1, 0, 0, -1, 0, _docHeight are passed with MatrixOrder.Append, the same flip
            // matrix that text receives.
            A_0.ᜁ().ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, _docHeight), MatrixOrder.Append);
        }

        public override void Visit(ShapeGroup2 A_0)
        {
            if (TransformMatrix3.ᜀ(A_0.ᜀ(), null))
            {
                // Only a group that holds exactly one image, and whose matrix passes the check
                // against null, gets extra matrices.
                if (A_0.Count() == 1 && A_0.ᜀ(0) is sprὐ)
                {
                    sprὐ image = A_0.ᜀ(0) as sprὐ;

                    // The first matrix divides by the image's width and height from ᜋ(), with -1
                    // over the height and an offset of 1, and is passed with Prepend. A zero width
                    // or height makes these float entries infinite. The second matrix adds the
                    // same _docHeight flip used for paths.
                    A_0.ᜀ().ᜀ(new TransformMatrix3(1f / image.ᜋ().Width, 0f, 0f, -1f / image.ᜋ().Height, 0f, 1f), MatrixOrder.Prepend);
                    A_0.ᜀ().ᜀ(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, _docHeight), MatrixOrder.Append);
                }
            }
        }
    }
}
