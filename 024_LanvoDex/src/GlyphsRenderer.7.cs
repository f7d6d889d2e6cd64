/*
 * Renders the content of a fixed-page canvas tree onto PDF graphics and resolves the keyed
 * resources that tree refers to. RenderCanvasContent walks the canvases recursively and keeps the
 * rootCanvas field pointing at the canvas being drawn, linked to its enclosing canvas through
 * Parent. LookupResource climbs that Parent chain and then falls back to page resources, so
 * resource lookups depend on where the rendering walk is. GetResourceItems loads any external
 * dictionary once and stores it in ResourceCache. Transforms are parsed from strings, sandwiched
 * between two vertical flips and applied to the current graphics.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.Serialization;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using Mc = LanvoDex.Exporting.XPS.Schema.Mc;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Resolves a resource reference such as "{StaticResource Foo}". Trimming braces gives
    /// "StaticResource Foo" as the key. The search starts at the canvas being rendered and climbs
    /// its Parent chain, stopping at the first match. Page-level resources are searched directly
    /// only when there is no current canvas, or when the last canvas searched returned no items.
    /// Returns null when nothing matches.
    /// </summary>
    private object LookupResource(string key)
    {
        object obj = null;
        object[] _FixedPageResources = null;
        Canvas canvas = default(Canvas);
        key = key.Trim(new char[] { '{', '}' }).Replace("{}", string.Empty);
        Page.Section.Parent.IndexOf(Page.Section);
        if (rootCanvas != null)
        {
            canvas = rootCanvas;
            _FixedPageResources = this.GetResourceItems(rootCanvas.CanvasResources);
            obj = this.FindResourceByKey(_FixedPageResources, key);
            // Each step climbs one level, so a resource on an outer canvas is visible to every
            // nested canvas unless a nearer canvas defines the same key.
            while (obj == null)
            {
                if (canvas.Parent == null)
                {
                    break;
                }
                canvas = canvas.Parent as Canvas;
                _FixedPageResources = this.GetResourceItems(canvas.CanvasResources);
                obj = this.FindResourceByKey(_FixedPageResources, key);
            }

            if ((_FixedPageResources == null) && (XpsPage.FixedPageResources != null))
            {
                _FixedPageResources = this.GetResourceItems(XpsPage.FixedPageResources);
                obj = this.FindResourceByKey(_FixedPageResources, key);
            }

            return obj;
        }

        if (XpsPage.FixedPageResources != null)
        {
            _FixedPageResources = this.GetResourceItems(XpsPage.FixedPageResources);
            obj = this.FindResourceByKey(_FixedPageResources, key);
        }

        return obj;
    }

    /// <summary>
    /// Returns the items of a Resources element, or null when either it or its dictionary is
    /// missing. A dictionary that has a Source but no Items is filled in before returning.
    /// </summary>
    private object[] GetResourceItems(Resources resources)
    {
        ResourceDictionary objA = default(ResourceDictionary);
        if (resources != null)
        {
            objA = resources.ResourceDictionary;
        }

        // Only a dictionary that has a non-empty Source and no inline Items needs loading. After
        // loading, the dictionary is stored back on resources, so later calls skip this branch.
        if ((objA != null) && (objA.Items == null) && (objA.Source != null) && (objA.Source != string.Empty))
        {
            // The cache is keyed by Source, so every Resources that points to the same source
            // shares one deserialized dictionary.
            if (ResourceCache.ResourceDictionaries.ContainsKey(objA.Source))
            {
                objA = ResourceCache.ResourceDictionaries[objA.Source];
                resources.ResourceDictionary = objA;
            }
            else
            {
                string source = objA.Source;
                Stream y = ResourceCache.GetStream(objA.Source);
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    XmlReader reader = XmlReader.Create(new StreamReader(y), settings);
                    // When overrides are registered, they are applied to the ResourceDictionary
                    // type so its XML maps to these schema classes.
                    if (ResourceCache.HasAttributeOverrides())
                    {
                        XmlAttributeOverrides xmlAttrOverrides = ResourceCache.GetAttributeOverrides(typeof(ResourceDictionary).Name);
                        XmlSerializer objB = new XmlSerializer(typeof(ResourceDictionary), xmlAttrOverrides);
                        objA = (ResourceDictionary) objB.Deserialize(reader);
                    }
                    else
                    {
                        XmlSerializer serializer2 = new XmlSerializer(typeof(ResourceDictionary));
                        objA = (ResourceDictionary) serializer2.Deserialize(reader);
                    }

                    resources.ResourceDictionary = objA;
                    ResourceCache.ResourceDictionaries[source] = objA;
                }
                finally
                {
                    // The stream from ResourceCache is disposed here whether deserialization
                    // succeeds or throws.
                    if (y != null)
                    {
                        ((IDisposable) y).Dispose();
                    }
                }
            }
        }

        if ((resources != null) && (resources.ResourceDictionary != null))
        {
            return resources.ResourceDictionary.Items;
        }

        return null;
    }

    /// <summary>
    /// Scans items in array order and returns the first with a matching key among the supported
    /// types. Transforms and geometries come back as they are. Gradient, image and visual brushes
    /// come back wrapped in a fresh Brush whose Item is the match, which is what brush-consuming
    /// code expects. Items of other types are skipped.
    /// </summary>
    private object FindResourceByKey(object[] items, string key)
    {
        object item = null;
        LanvoDex.Exporting.XPS.Schema.Brush _brush = new LanvoDex.Exporting.XPS.Schema.Brush();
        PathGeometry geometry = new PathGeometry();
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                item = items[i];
                if ((item is MatrixTransform) && ((item as MatrixTransform).Key == key))
                {
                    return item as MatrixTransform;
                }

                if ((item is PathGeometry) && ((item as PathGeometry).Key == key))
                {
                    geometry = item as PathGeometry;
                    return geometry;
                }

                if ((item is RadialGradientBrush) && ((item as RadialGradientBrush).Key == key))
                {
                    _brush.Item = item;
                    return _brush;
                }

                if ((item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush) && ((item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush).Key == key))
                {
                    _brush.Item = item;
                    return _brush;
                }

                if ((item is ImageBrush) && ((item as ImageBrush).Key == key))
                {
                    _brush.Item = item;
                    return _brush;
                }

                if ((item is VisualBrush) && ((item as VisualBrush).Key == key))
                {
                    _brush.Item = item;
                    return _brush;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Draws a canvas and, recursively, everything it contains, between a Save and Restore of the
    /// graphics state. Nested transforms and clips therefore accumulate inside this call and are
    /// undone when it returns.
    /// </summary>
    public void RenderCanvasContent(Canvas canvas)
    {
        PdfGraphicsState state = this.GetGraphics().Save();
        // This runs before rootCanvas switches to this canvas. A keyed transform on the canvas is
        // therefore looked up from the enclosing canvas chain, or from page resources at top
        // level.
        this.ApplyCanvasAttributes(canvas);
        if (rootCanvas != null)
        {
            // Linking to the current canvas builds the chain that LookupResource climbs and that
            // the walk restores.
            canvas.Parent = rootCanvas;
        }

        rootCanvas = canvas;
        if (canvas.Items != null)
        {
            object[] items = canvas.Items;
            for (int i = 0; i < items.Length; i++)
            {
                object obj2 = items[i];
                if (obj2 is Canvas)
                {
                    Canvas child = obj2 as Canvas;
                    // Opacity is multiplied into the child object itself. For example, a canvas at
                    // 0.5 holding a child at 0.8 leaves the child at 0.4, and that stored value is
                    // what the next nesting level multiplies by.
                    child.Opacity *= canvas.Opacity;
                    this.RenderCanvasContent(child);
                }
                else if (obj2 is LanvoDex.Exporting.XPS.Schema.Path)
                {
                    LanvoDex.Exporting.XPS.Schema.Path path = obj2 as LanvoDex.Exporting.XPS.Schema.Path;
                    path.Opacity *= canvas.Opacity;
                    this.RenderPath(path);
                }
                else if (obj2 is Glyphs)
                {
                    Glyphs glyphs = obj2 as Glyphs;
                    glyphs.Opacity *= canvas.Opacity;
                    this.DrawGlyphs(glyphs);
                }
                else if (obj2 is Mc.AlternateContent)
                {
                    this.RenderAlternateContent(obj2 as Mc.AlternateContent);
                }
                else
                {
                    // Any item type not listed above stops rendering of the whole page.
                    throw new NotImplementedException(obj2.GetType().ToString());
                }
            }
        }

        // Restores the walk to the enclosing canvas, or to null after the top-level canvas, so
        // sibling canvases see the right resource chain.
        rootCanvas = (Canvas) rootCanvas.Parent;
        this.GetGraphics().Restore(state);
    }

    /// <summary>
    /// Selects markup-compatibility branches in item order. A Choice is drawn only when its
    /// Requires is "RequiredNamespace". A Fallback is drawn only if no such Choice came before it,
    /// and Baloo items are always drawn.
    /// </summary>
    internal void RenderAlternateContent(Mc.AlternateContent content)
    {
        string rendermode;
        rendermode = content.Ignorable.ToString();
        bool flag = false;
        object[] items = content.Items;
        for (int i = 0; i < items.Length; i++)
        {
            object obj2 = items[i];
            if (obj2 is Mc.Choice)
            {
                if ((obj2 as Mc.Choice).Requires == "RequiredNamespace")
                {
                    this.RenderChoice(obj2 as Mc.Choice, rendermode);
                    flag = true;
                }
            }
            else if (obj2 is Mc.Fallback)
            {
                if (!flag)
                {
                    this.RenderFallback(obj2 as Mc.Fallback, rendermode);
                }
            }
            else if (obj2 is Mc.Baloo)
            {
                this.RenderBaloo(obj2 as Mc.Baloo, rendermode);
            }
        }
    }

    /// <summary>
    /// Draws only the Glyphs items of the choice and skips anything else.
    /// </summary>
    internal void RenderChoice(Mc.Choice choice, string renderMode)
    {
        if (choice.Items == null)
        {
            return;
        }

        for (int i = 0; i < choice.Items.Length; i++)
        {
            if (choice.Items[i] is Glyphs)
            {
                this.DrawGlyphs((Glyphs) choice.Items[i]);
            }
        }
    }

    internal void RenderFallback(Mc.Fallback fallback, string renderMode)
    {
        if (fallback.Items == null)
        {
            return;
        }

        for (int i = 0; i < fallback.Items.Length; i++)
        {
            if (fallback.Items[i] is Glyphs)
            {
                this.DrawGlyphs((Glyphs) fallback.Items[i]);
            }
        }
    }

    internal void RenderBaloo(Mc.Baloo baloo, string renderMode)
    {
        if (baloo.Items == null)
        {
            return;
        }

        for (int i = 0; i < baloo.Items.Length; i++)
        {
            if (baloo.Items[i] is Glyphs)
            {
                this.DrawGlyphs((Glyphs) baloo.Items[i]);
            }
        }
    }

    /// <summary>
    /// Applies a canvas's transforms and clip to the current graphics state, which the caller saves
    /// and restores. The element transform is applied before the RenderTransform attribute, so both
    /// take effect in that order.
    /// </summary>
    public void ApplyCanvasAttributes(Canvas canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("A_0.Name");
        }

        if (canvas.CanvasRenderTransform != null)
        {
            this.ApplyMatrix(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
        }

        if (canvas.RenderTransform != null)
        {
            this.ApplyMatrix(canvas.RenderTransform);
        }

        if (canvas.Clip != null)
        {
            PdfPath path = ParseSvgPath(canvas.Clip);
            this.GetGraphics().SetClip(path);
            // A named canvas with a non-empty clip also registers a named destination in the
            // document catalog. It points at the first point of the clip path, so links can target
            // the canvas by name.
            if ((canvas.Name != null) && (canvas.Name != "") && (path.PointCount > 0))
            {
                PdfDestination destination = new PdfDestination(Page, new PointF(path.Points[0].X, path.Points[0].Y));
                PdfDictionary destinations = Page.Document.Catalog.GetDestinations();
                destinations.SetProperty(new PdfName(canvas.Name), new PdfReference(destination));
            }
        }
    }

    /// <summary>
    /// Parses a matrix string, flips it to the target's vertical orientation and applies it to the
    /// current graphics. The parsed matrix is disposed afterwards.
    /// </summary>
    public void ApplyTransformString(string transform, PdfCanvas canvas)
    {
        Matrix matrix = ParseMatrix(transform);
        ContextTransform y = this.CreateFlippedTransform(matrix);
        this.GetGraphics().ApplyTransform(y);
        matrix.Dispose();
    }

    /// <summary>
    /// A transform containing "{" is a resource reference. It resolves to a MatrixTransform, whose
    /// own Matrix string is then parsed. Any other value is parsed directly as six numbers.
    /// </summary>
    public void ApplyMatrix(string transform)
    {
        Matrix matrix = null;
        if (!transform.Contains("{"))
        {
            matrix = ParseMatrix(transform);
        }
        else
        {
            matrix = ParseMatrix((this.LookupResource(transform) as MatrixTransform).Matrix);
        }

        ContextTransform b = this.CreateFlippedTransform(matrix);
        this.GetGraphics().Matrix.Multiply(b);
        this.GetGraphics().ApplyTransform(b);
        // The transform just applied is kept in ResourceScope.
        ResourceScope = b;
        matrix.Dispose();
    }

    /// <summary>
    /// Maps a visual brush's Viewbox onto its Viewport. With an empty Viewbox, nothing is applied.
    /// </summary>
    public void RenderVisualBrush(VisualBrush brush)
    {
        if (brush.Viewbox != "")
        {
            RectangleF tf = ParseRectangle(brush.Viewbox);
            RectangleF tf2 = ParseRectangle(brush.Viewport);
            // For Viewbox 0,0,100,50 and Viewport 10,20,200,100, this gives translation (0, 20),
            // the scale below gives (2, 2), and the clip is set to the Viewbox rectangle. A zero
            // Viewbox width or height gives an infinite scale, because float division does not
            // throw.
            Matrix matrix = new Matrix(1f, 0f, 0f, 1f, -tf.X, (-tf.Y + tf2.Y));
            ContextTransform y = this.CreateFlippedTransform(matrix);
            this.GetGraphics().ScaleTransform(tf2.Width / tf.Width, tf2.Height / tf.Height);
            this.GetGraphics().Matrix.Multiply(y);
            this.GetGraphics().ApplyTransform(y);
            this.GetGraphics().SetClip(tf);
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Places the matrix between two Scale(1, -1) calls, so it is expressed in the vertically
    /// flipped coordinate system of the output graphics.
    /// </summary>
    private ContextTransform CreateFlippedTransform(Matrix matrix)
    {
        ContextTransform r2 = new ContextTransform();
        ContextTransform r3 = new ContextTransform();
        r3.Multiply(matrix);
        r2.Scale(1f, -1f);
        r2.Multiply(r3);
        r2.Scale(1f, -1f);
        return r2;
    }

    /// <summary>
    /// Reads exactly six numbers from the string, split on matrixSeparators. Extra parts are
    /// ignored, and fewer than six throw IndexOutOfRangeException. Only the two translation values
    /// pass through ToPoints, so they are converted to points while the scale and skew values stay
    /// unitless.
    /// </summary>
    private Matrix ParseMatrix(string value)
    {
        float[] numArray;
        if (value != null)
        {
            numArray = new float[6];
            string[] strArray = value.Split(this.matrixSeparators);
            for (int i = 0; i < numArray.Length; i++)
            {
                numArray[i] = ParseFloat(strArray[i]);
            }

            return new Matrix(numArray[0], numArray[1], numArray[2], numArray[3], this.ToPoints(numArray[4]), this.ToPoints(numArray[5]));
        }

        throw new ArgumentNullException("A_0");
    }
}
