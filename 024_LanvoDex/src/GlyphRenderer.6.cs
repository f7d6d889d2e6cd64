/*
 * Renders fixed-page XPS markup onto a PDF canvas. RenderCanvas walks a canvas tree depth-first
 * and passes each child canvas, path and glyph run to its renderer, folding the parent's opacity
 * into each child as it goes. BeginCanvas applies the canvas transforms and clip. Resource
 * dictionaries named by Source are deserialized once and then cached in the resource store under
 * that Source. Matrix strings are parsed into six values and placed between two (1, -1) scalings
 * before they reach the canvas. The current canvas is tracked in canvas2 through Parent links, and
 * each canvas runs between a Save and its matching Restore so its transform and clip stay off its
 * siblings.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;
using Path = LanvoDex.Exporting.XPS.Schema.Path;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;

internal partial class GlyphRenderer : IDisposable
{
    /// <summary>
    /// Returns the dictionary's Items. A dictionary with a Source but no inline Items is first
    /// taken from resourceStore.resDictionary or loaded from the store, and it replaces
    /// resources.ResourceDictionary so later calls find it already resolved. Returns null when
    /// resources or its dictionary is null.
    /// </summary>
    private object[] GetResourceItems(Resources resources)
    {
        ResourceDictionary dic;
        if (resources != null)
        {
            dic = resources.ResourceDictionary;
            if (dic != null && dic.Items == null && dic.Source != null && dic.Source != string.Empty)
            {
                if (resourceStore.resDictionary.ContainsKey(dic.Source))
                {
                    dic = resourceStore.resDictionary[dic.Source];
                    resources.ResourceDictionary = dic;
                }
                else
                {
                    // The Source is saved before dic is overwritten by the deserialized object,
                    // because it is the cache key written afterwards.
                    string key = dic.Source;
                    using (Stream stream = resourceStore.GetStream(dic.Source))
                    using (TextReader textReader = new StreamReader(stream))
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // Ignoring DTDs and setting no resolver stops the reader from fetching
                        // external DTDs or entities named in the document.
                        settings.DtdProcessing = DtdProcessing.Ignore;
                        settings.XmlResolver = null;
                        using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                        {
                            XmlSerializer serializer;
                            // With overrides from the store, the serializer maps
                            // ResourceDictionary through them. Otherwise it uses the attributes on
                            // the type itself.
                            if (resourceStore.UseAttributeOverrides())
                            {
                                var overrites = resourceStore.GetAttributeOverrides(
                                    typeof(ResourceDictionary).Name);
                                serializer = new XmlSerializer(
                                    typeof(ResourceDictionary), overrites);
                            }
                            else
                            {
                                serializer = new XmlSerializer(typeof(ResourceDictionary));
                            }
                            dic = (ResourceDictionary)serializer.Deserialize(xmlReader);
                        }
                        resources.ResourceDictionary = dic;
                        resourceStore.resDictionary[key] = dic;
                    }
                }
            }
        }
        if (resources == null || resources.ResourceDictionary == null)
            return null;
        return resources.ResourceDictionary.Items;
    }

    /// <summary>
    /// Scans the items in order and returns the first one whose Key equals key. An image, visual,
    /// linear or radial brush comes back wrapped in a new Brush with Item set to the match. A
    /// PathGeometry or MatrixTransform comes back as itself. Null or empty input gives null. When
    /// nothing matches, item still holds the last element examined and that element is returned.
    /// </summary>
    private object FindResourceByKey(object[] items, string key)
    {
        object item = null;
        Brush brush = new Brush();
        if (items == null || items.Length <= 0)
            return item;
        for (int i = 0; i < items.Length; i++)
        {
            item = items[i];
            if (item is ImageBrush && (item as ImageBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is VisualBrush && (item as VisualBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is LinearGradientBrush && (item as LinearGradientBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is RadialGradientBrush && (item as RadialGradientBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is PathGeometry && (item as PathGeometry).Key == key)
            {
                return item as PathGeometry;
            }
            if (item is MatrixTransform && (item as MatrixTransform).Key == key)
            {
                return item as MatrixTransform;
            }
        }
        return item;
    }

    /// <summary>
    /// Saves the graphics state, applies this canvas's transform and clip, and then makes it the
    /// current canvas by linking the previous current canvas as its Parent. Children are drawn in
    /// document order, after which the current canvas and the graphics state are restored.
    /// </summary>
    public void RenderCanvas(Canvas canvas)
    {
        object item;
        object[] items;
        PdfGraphicsState state;
        state = GetCanvas().Save();
        this.BeginCanvas(canvas);
        if (canvas2 != null)
            canvas.Parent = canvas2;
        canvas2 = canvas;
        if (canvas.Items != null)
        {
            items = canvas.Items;
            for (int i = 0; i < items.Length; i++)
            {
                item = items[i];
                if (item is Canvas)
                {
                    Canvas c = item as Canvas;
                    // Opacity is multiplied into the child object itself, so nesting compounds. A
                    // 0.5 canvas holding a 0.8 path draws the path at 0.4.
                    c.Opacity *= canvas.Opacity;
                    RenderCanvas(c);
                }
                else if (item is Path)
                {
                    Path path = item as Path;
                    path.Opacity *= canvas.Opacity;
                    RenderPath(path);
                }
                else if (item is Glyphs)
                {
                    Glyphs glyphs = item as Glyphs;
                    glyphs.Opacity *= canvas.Opacity;
                    RenderGlyphs(glyphs);
                }
                else if (item is AlternateContent)
                {
                    RenderAlternateContent(item as AlternateContent);
                }
                else
                {
                    // Any child type other than canvas, path, glyphs or alternate content stops
                    // rendering with the type's name.
                    throw new NotImplementedException(item.GetType().ToString());
                }
            }
        }
        // Moves the current canvas back to the Parent linked when this canvas was entered.
        canvas2 = canvas2.Parent as Canvas;
        GetCanvas().Restore(state);
    }

    /// <summary>
    /// Items are handled in order. A Choice whose Requires equals the literal is drawn and sets the
    /// flag. A Fallback is drawn only if no such Choice came before it. A Baloo is drawn every
    /// time, and a Choice with any other Requires value is skipped.
    /// </summary>
    internal void RenderAlternateContent(AlternateContent content)
    {
        object item;
        object[] items;
        string ignorable = content.Ignorable.ToString();
        bool is_yepnope = false;
        items = content.Items;
        for (int i = 0; i < items.Length; i++)
        {
            item = items[i];
            if (item is Choice)
            {
                Choice choice = item as Choice;
                if (choice.Requires == "RequiredNamespace")
                {
                    RenderChoice(choice, ignorable);
                    is_yepnope = true;
                }
            }
            else if (item is Fallback)
            {
                if (!is_yepnope)
                    RenderFallback(item as Fallback, ignorable);
            }
            else if (item is Baloo)
            {
                RenderBaloo(item as Baloo, ignorable);
            }
        }
    }

    /// <summary>
    /// Only Glyphs items inside the choice are drawn. Items of any other kind are passed over.
    /// </summary>
    internal void RenderChoice(Choice choice, string ignorable)
    {
        if (null != choice.Items)
        {
            for (int index = 0; index < choice.Items.Length; index++)
            {
                if (choice.Items[index] is Glyphs)
                {
                    RenderGlyphs(choice.Items[index] as Glyphs);
                }
            }
        }
    }

    internal void RenderFallback(Fallback fallback, string ignorable)
    {
        if (null != fallback.Items)
        {
            for (int i = 0; i < fallback.Items.Length; i++)
            {
                if (fallback.Items[i] is Glyphs)
                {
                    RenderGlyphs(fallback.Items[i] as Glyphs);
                }
            }
        }
    }

    internal void RenderBaloo(Baloo baloo, string ignorable)
    {
        if (null != baloo.Items)
        {
            for (int i = 0; i < baloo.Items.Length; i++)
            {
                if (baloo.Items[i] is Glyphs)
                {
                    RenderGlyphs(baloo.Items[i] as Glyphs);
                }
            }
        }
    }

    /// <summary>
    /// CanvasRenderTransform is applied before the RenderTransform string, and both act on the
    /// current canvas state. Nothing else happens when there is no clip.
    /// </summary>
    public void BeginCanvas(Canvas canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (canvas.CanvasRenderTransform != null)
            ApplyRenderTransform(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
        if (canvas.RenderTransform != null)
            ApplyRenderTransform(canvas.RenderTransform);
        if (canvas.Clip == null)
            return;
        PdfPath pdfPath = ConvertPathData(canvas.Clip);
        GetCanvas().SetClip(pdfPath);
        // A named canvas whose clip has at least one point is registered in the catalog's
        // destinations. The destination is that first clip point on this page.
        if (canvas.Name != null && canvas.Name != "" && pdfPath.PointCount > 0)
        {
            PdfDestination des = new PdfDestination(page, new PointF(
                pdfPath.Points[0].X, pdfPath.Points[0].Y));
            PdfDictionary destinations = page.Document.Catalog.GetDestinations();
            destinations.SetItem(new DestinationName(canvas.Name), new PdfReference(des));
        }
    }

    /// <summary>
    /// Parses the string, places it between the flips and applies it. The parsed Matrix is disposed
    /// once the flipped copy exists.
    /// </summary>
    public void ApplyMatrixTransform(string source, PdfCanvas resource)
    {
        Matrix matrix = ParseMatrix(source);
        GlyphCache flipped = this.CreateFlippedMatrix(matrix);
        GetCanvas().ApplyMatrix(flipped);
        matrix.Dispose();
    }

    public void ApplyRenderTransform(string source)
    {
        Matrix matrix;
        GlyphCache flipped;
        // A source containing "NaN" is resolved as a resource reference to a MatrixTransform, and
        // that transform's Matrix string is parsed.
        if (source.Contains("NaN"))
            matrix = ParseMatrix((
                ResolveResource(source) as MatrixTransform).Matrix);
        else
            matrix = ParseMatrix(source);
        flipped = this.CreateFlippedMatrix(matrix);
        GetCanvas().Matrix.Multiply(flipped);
        GetCanvas().ApplyMatrix(flipped);
        // The flipped matrix goes to both the canvas Matrix and ApplyMatrix, and it is also kept
        // in cache.
        cache = flipped;
        matrix.Dispose();
    }

    /// <summary>
    /// Works only when Viewbox is non-empty. The translation moves the viewbox origin to zero and
    /// shifts it by the viewport's Y. A viewbox at (10, 20) with viewport Y 5 gives an offset of
    /// (-10, -15), and the clip is then set to the viewbox rectangle.
    /// </summary>
    public void RenderVisualBrush(VisualBrush brush)
    {
        if (brush.Viewbox != "")
        {
            RectangleF viewbox = ParseRect(brush.Viewbox);
            RectangleF viewport = ParseRect(brush.Viewport);
            Matrix matrix = new Matrix(1f, 0f, 0f, 1f, -viewbox.X, -viewbox.Y + viewport.Y);
            GlyphCache flipped = this.CreateFlippedMatrix(matrix);
            GetCanvas().Matrix.Multiply(flipped);
            GetCanvas().ApplyMatrix(flipped);
            GetCanvas().SetClip(viewbox);
            matrix.Dispose();
        }
    }

    /// <summary>
    /// 倒置矩阵坐标
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private GlyphCache CreateFlippedMatrix(Matrix value)
    {
        // The value is first multiplied into an identity GlyphCache, so both operands are of the
        // same type. The result is that matrix placed between two scalings by (1, -1).
        GlyphCache matrix = new GlyphCache();
        GlyphCache tmp = new GlyphCache();
        tmp.Multiply(value);
        matrix.Scale(1f, -1f);
        matrix.Multiply(tmp);
        matrix.Scale(1f, -1f);
        return matrix;
    }

    /// <summary>
    /// Takes the first six separated parts as the four linear terms followed by the X and Y
    /// offsets. Only the offsets go through ConvertToPoint, so the unit change affects translation
    /// alone. Fewer than six parts makes the parts index throw, and any extra parts are ignored.
    /// </summary>
    private Matrix ParseMatrix(string source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        float[] values = new float[6];
        string[] parts = source.Split(separators);
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = ParseFloat(parts[i]);
        }
        return new Matrix(values[0], values[1], values[2], values[3],
            this.ConvertToPoint((double)values[4]), this.ConvertToPoint((double)values[5]));
    }

    /// <summary>
    /// Returns the cached image for the source when there is one. Otherwise it loads the image from
    /// the store and caches it. A ".jpe" extension, compared case-sensitively, returns null and
    /// caches nothing.
    /// </summary>
    private PdfImage LoadImage(string source)
    {
        PdfImage image = null;
        if (this.resourceStore.GetImages().ContainsKey(source))
            return this.resourceStore.GetImages()[source];
        if (System.IO.Path.GetExtension(source) != ".jpe")
        {
            image = PdfImage.FromStream(resourceStore.GetImageStream(
                source));
            resourceStore.GetImages()[source] = image;
        }
        return image;
    }
}
