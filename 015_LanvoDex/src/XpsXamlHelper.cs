/*
 * Renders an XPS canvas tree onto a PDF canvas and resolves the resources its elements refer to by
 * key. RenderCanvas saves the graphics state and lets BeginCanvas apply the canvas transforms and
 * clip. It then passes each child to the matching renderer, recursing for nested canvases, and
 * restores the state at the end. The field currentCanvas holds the canvas being drawn, and each
 * nested canvas gets ᜑ set to the canvas that was current before it. FindResource follows that
 * chain outward and may then consult the fixed page resources. Transform strings are parsed or
 * looked up, passed through CreateTransform and handed to the PDF canvas.
 */
using System;

internal partial class XpsXamlHelper : System.IDisposable
{
    /// <summary>
    /// The cast is an unboxing cast, so the value must be a boxed float; a boxed double or int
    /// throws InvalidCastException. Exactly 1 returns false here and in IsAboveOne.
    /// </summary>
    private static bool IsBelowOne(object value)
    {
        return (float)value < 1f;
    }

    private static bool IsAboveOne(object value)
    {
        return (float)value > 1f;
    }

    private object FindResource(string key)
    {
        // Trim only strips braces at the two ends, so "{Foo}" becomes "Foo" before the text from
        // PdfNamedAction.b("", 18) is removed from the key.
        key = key.Trim(new char[] { '{', '}' }).Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), string.Empty);
        object resource = null;
        object[] items = null;

        // The search starts with the resources of the canvas being rendered.
        if (currentCanvas != null)
        {
            items = this.GetResourceItems(currentCanvas.CanvasResources);
            resource = this.FindItemByKey(items, key);
        }

        // On a miss, the loop walks outward through ᜑ, which RenderCanvas sets to the previously
        // current canvas, and stops at the first canvas whose resources hold the key.
        if (currentCanvas != null && resource == null)
        {
            LanvoDex.Exporting.XPS.Schema.Canvas canvas = currentCanvas;
            while (canvas.ᜑ != null)
            {
                canvas = canvas.ᜑ as LanvoDex.Exporting.XPS.Schema.Canvas;
                items = this.GetResourceItems(canvas.CanvasResources);
                resource = this.FindItemByKey(items, key);
                if (resource != null)
                {
                    break;
                }
            }
        }

        if (items == null && fixedPage.FixedPageResources != null)
        {
            items = this.GetResourceItems(fixedPage.FixedPageResources);
            resource = this.FindItemByKey(items, key);
        }

        return resource;
    }

    /// <summary>
    /// An empty dictionary that names a Source is filled before its items are returned, so later
    /// lookups on the same Resources reuse the loaded dictionary.
    /// </summary>
    private object[] GetResourceItems(LanvoDex.Exporting.XPS.Schema.Resources resources)
    {
        if (resources != null)
        {
            LanvoDex.Exporting.XPS.Schema.ResourceDictionary dictionary = resources.ResourceDictionary;
            if (dictionary != null && dictionary.Items == null && dictionary.Source != null && dictionary.Source != string.Empty)
            {
                // converter.fuo is keyed by the Source string, so a dictionary shared by several
                // pages or canvases is deserialized once and then reused.
                if (converter.fuo.ContainsKey(dictionary.Source))
                {
                    dictionary = converter.fuo[dictionary.Source];
                    resources.ResourceDictionary = dictionary;
                }
                else
                {
                    string source = dictionary.Source;
                    using (System.IO.Stream stream = converter.ᜇ(dictionary.Source))
                    using (System.IO.TextReader reader = new System.IO.StreamReader(stream))
                    {
                        // converter.ᜉ() decides whether the serializer is built with the attribute
                        // overrides from converter.ᜈ or with the default XML mapping.
                        if (converter.ᜉ())
                        {
                            System.Xml.Serialization.XmlAttributeOverrides overrides = converter.ᜈ(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary).Name);
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary), overrides);
                            dictionary = (LanvoDex.Exporting.XPS.Schema.ResourceDictionary)serializer.Deserialize(reader);
                        }
                        else
                        {
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary));
                            dictionary = (LanvoDex.Exporting.XPS.Schema.ResourceDictionary)serializer.Deserialize(reader);
                        }
                        resources.ResourceDictionary = dictionary;
                        // The source is stored in both places: on this Resources object for later
                        // lookups here, and in the converter-wide map for other Resources that
                        // name the same Source.
                        converter.fuo[source] = dictionary;
                    }
                }
            }
        }

        if (resources == null)
        {
            return null;
        }
        if (resources.ResourceDictionary != null)
        {
            return resources.ResourceDictionary.Items;
        }
        return null;
    }

    /// <summary>
    /// Items are checked in array order and the first one whose Key equals the key exactly
    /// (ordinal, case-sensitive) wins. The four brush types come back wrapped in a new Brush with
    /// Item set, while PathGeometry and MatrixTransform come back as they are. A null or empty
    /// array, or no match, gives null.
    /// </summary>
    private object FindItemByKey(object[] items, string key)
    {
        LanvoDex.Exporting.XPS.Schema.Brush brush = new LanvoDex.Exporting.XPS.Schema.Brush();
        if (items == null || items.Length <= 0)
        {
            return null;
        }

        object item;
        for (int i = 0; i < items.Length; i++)
        {
            item = items[i];
            if (item is LanvoDex.Exporting.XPS.Schema.ImageBrush && (item as LanvoDex.Exporting.XPS.Schema.ImageBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is LanvoDex.Exporting.XPS.Schema.VisualBrush && (item as LanvoDex.Exporting.XPS.Schema.VisualBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush && (item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush && (item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is LanvoDex.Exporting.XPS.Schema.PathGeometry && (item as LanvoDex.Exporting.XPS.Schema.PathGeometry).Key == key)
            {
                return item as LanvoDex.Exporting.XPS.Schema.PathGeometry;
            }
            if (item is LanvoDex.Exporting.XPS.Schema.MatrixTransform && (item as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Key == key)
            {
                return item as LanvoDex.Exporting.XPS.Schema.MatrixTransform;
            }
        }

        return null;
    }

    public void RenderCanvas(LanvoDex.Exporting.XPS.Schema.Canvas canvas)
    {
        // The saved state is restored at the very end, so the canvas transform and clip set by
        // BeginCanvas apply only to this canvas and its children.
        LanvoDex.Graphics.PdfGraphicsState graphicsState = this.GetCanvas().Save();
        this.BeginCanvas(canvas);
        // Linking before currentCanvas is replaced lets FindResource search outward from this
        // canvas and lets the end of the method step back to the previous canvas.
        if (currentCanvas != null)
        {
            canvas.ᜑ = currentCanvas;
        }
        currentCanvas = canvas;

        if (canvas.Items != null)
        {
            object[] items = canvas.Items;
            object item;
            for (int i = 0; i < items.Length; i++)
            {
                item = items[i];
                if (item is LanvoDex.Exporting.XPS.Schema.Canvas)
                {
                    LanvoDex.Exporting.XPS.Schema.Canvas childCanvas = item as LanvoDex.Exporting.XPS.Schema.Canvas;
                    // Opacity is multiplied into the child object itself, so it carries the
                    // product down the tree: a parent at 0.5 and a child at 0.8 draw the child at
                    // 0.4.
                    childCanvas.Opacity *= canvas.Opacity;
                    this.RenderCanvas(childCanvas);
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.Path)
                {
                    LanvoDex.Exporting.XPS.Schema.Path path = (LanvoDex.Exporting.XPS.Schema.Path)item;
                    path.Opacity *= canvas.Opacity;
                    this.RenderPath(path);
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    LanvoDex.Exporting.XPS.Schema.Glyphs glyphs = item as LanvoDex.Exporting.XPS.Schema.Glyphs;
                    glyphs.Opacity *= canvas.Opacity;
                    this.DrawGlyphs(glyphs);
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent)
                {
                    this.RenderAlternateContent((LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent)item);
                }
                else
                {
                    // Any child type other than Canvas, Path, Glyphs or AlternateContent stops
                    // rendering with the type name in the exception.
                    throw new NotSupportedException(item.GetType().ToString());
                }
            }
        }

        // Stepping back through ᜑ gives the enclosing canvas back to the caller's loop.
        currentCanvas = (LanvoDex.Exporting.XPS.Schema.Canvas)currentCanvas.ᜑ;
        this.GetCanvas().Restore(graphicsState);
    }

    /// <summary>
    /// Items are handled in document order: a Choice is drawn only when Requires is "xmlns", and a
    /// Fallback is skipped only if such a Choice came earlier in the list. Baloo items are always
    /// drawn.
    /// </summary>
    internal void RenderAlternateContent(LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent content)
    {
        string resourcesKey = content.Ignorable.ToString();
        bool choiceUsed = false;

        object[] items = content.Items;
        for (int i = 0; i < items.Length; i++)
        {
            object item = items[i];
            if (item is LanvoDex.Exporting.XPS.Schema.Mc.Choice)
            {
                LanvoDex.Exporting.XPS.Schema.Mc.Choice choice = item as LanvoDex.Exporting.XPS.Schema.Mc.Choice;
                if (choice.Requires == "xmlns")
                {
                    this.RenderChoice(choice, resourcesKey);
                    choiceUsed = true;
                }
            }
            else if (item is LanvoDex.Exporting.XPS.Schema.Mc.Fallback)
            {
                if (!choiceUsed)
                {
                    this.RenderFallback(item as LanvoDex.Exporting.XPS.Schema.Mc.Fallback, resourcesKey);
                }
            }
            else if (item is LanvoDex.Exporting.XPS.Schema.Mc.Baloo)
            {
                LanvoDex.Exporting.XPS.Schema.Mc.Baloo baloo = (LanvoDex.Exporting.XPS.Schema.Mc.Baloo)item;
                this.RenderBalooItems(baloo, resourcesKey);
            }
        }
    }

    /// <summary>
    /// Only Glyphs children are drawn; other item types in the Choice are passed over without
    /// error. RenderFallback and RenderBalooItems follow the same rule.
    /// </summary>
    internal void RenderChoice(LanvoDex.Exporting.XPS.Schema.Mc.Choice choice, string resourcesKey)
    {
        if (choice.Items != null)
        {
            for (int i = 0; i < choice.Items.Length; i++)
            {
                if (choice.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    this.DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)choice.Items[i]);
                }
            }
        }
    }

    internal void RenderFallback(LanvoDex.Exporting.XPS.Schema.Mc.Fallback fallback, string resourcesKey)
    {
        if (fallback.Items != null)
        {
            for (int i = 0; i < fallback.Items.Length; i++)
            {
                if (fallback.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    this.DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)fallback.Items[i]);
                }
            }
        }
    }

    internal void RenderBalooItems(LanvoDex.Exporting.XPS.Schema.Mc.Baloo baloo, string resourcesKey)
    {
        if (baloo.Items != null)
        {
            for (int i = 0; i < baloo.Items.Length; i++)
            {
                if (baloo.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    this.DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)baloo.Items[i]);
                }
            }
        }
    }

    /// <summary>
    /// The transform from CanvasRenderTransform is applied before the RenderTransform string, so a
    /// canvas carrying both gets both, in that order.
    /// </summary>
    public void BeginCanvas(LanvoDex.Exporting.XPS.Schema.Canvas canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("A_0");
        }
        if (canvas.CanvasRenderTransform != null)
        {
            SetRenderTransform(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
        }
        if (canvas.RenderTransform != null)
        {
            SetRenderTransform(canvas.RenderTransform);
        }
        if (canvas.Clip != null)
        {
            // The clip takes effect for everything drawn on this canvas until RenderCanvas
            // restores the saved state.
            LanvoDex.Graphics.PdfPath pdfPath = ᜍ(canvas.Clip);
            this.GetCanvas().SetClip(pdfPath);
            // A destination is only added when the canvas has a non-empty name and the clip path
            // has at least one point to anchor it.
            if (canvas.Name != null && canvas.Name != "" && pdfPath.PointCount > 0)
            {
                // Register a named destination pointing at the start of the canvas clip.
                LanvoDex.General.PdfDestination dest = new LanvoDex.General.PdfDestination(page, new System.Drawing.PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y));
                DestinationNameTree names = page.Document.Catalog.ᜉ();
                names[new ahv(canvas.Name)] = new DestinationValueWrapper((DestinationItem)dest);
            }
        }
    }

    public void ApplyTransform(string transform, LanvoDex.Graphics.PdfCanvas pdfCanvas)
    {
        // Unlike SetRenderTransform, the string is parsed directly with no resource lookup, and
        // currentTransform is left unchanged.
        System.Drawing.Drawing2D.Matrix matrix = ToDrawingMatrix(transform);
        PageContext context = this.CreateTransform(matrix);
        this.GetCanvas().ᜁ(context);
        // The System.Drawing matrix holds an unmanaged handle, so it is disposed once the context
        // has been built from it.
        matrix.Dispose();
    }

    public void SetRenderTransform(string transform)
    {
        System.Drawing.Drawing2D.Matrix matrix = null;
        // A string containing "transform" is treated as a resource reference, and the lookup has
        // to resolve to a MatrixTransform to supply the matrix. Any other string is parsed as
        // matrix values.
        if (transform.Contains("transform"))
        {
            matrix = ToDrawingMatrix((FindResource(transform) as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Matrix);
        }
        else
        {
            matrix = ToDrawingMatrix(transform);
        }

        PageContext context = this.CreateTransform(matrix);
        // The same context goes to the canvas Matrix and to the canvas itself, and is kept in
        // currentTransform.
        this.GetCanvas().Matrix.ᜀ(context);
        this.GetCanvas().ᜁ(context);
        currentTransform = context;
        matrix.Dispose();
    }

    public void RenderVisualBrush2(LanvoDex.Exporting.XPS.Schema.VisualBrush brush)
    {
        // Only a brush with a Viewbox is handled. The offset moves the Viewbox origin to zero and
        // adds the Viewport top: a Viewbox at X=10, Y=20 with a Viewport Y of 5 gives a shift of
        // (-10, -15). The drawing is then clipped to the Viewbox rectangle.
        if (brush.Viewbox != "")
        {
            System.Drawing.RectangleF box = ParseRectangle(brush.Viewbox);
            System.Drawing.RectangleF port = ParseRectangle(brush.Viewport);
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -box.X, -box.Y + port.Y);
            PageContext context = this.CreateTransform(matrix);
            this.GetCanvas().Matrix.ᜀ(context);
            this.GetCanvas().ᜁ(context);
            this.GetCanvas().SetClip(box);
            matrix.Dispose();
        }
    }

    private PageContext CreateTransform(System.Drawing.Drawing2D.Matrix matrix)
    {
        // keep orientation as seen in the decoded path: Y = top + height - yXps
        PageContext result = new PageContext();
        // The XPS matrix goes into its own context and is placed between two identical ᜂ(1f, -1f)
        // calls on the result, so the order of these three calls decides how it is combined.
        PageContext middle = new PageContext();
        middle.ᜀ(matrix);
        result.ᜂ(1f, -1f);
        result.ᜀ(middle);
        result.ᜂ(1f, -1f);
        return result;
    }
}
