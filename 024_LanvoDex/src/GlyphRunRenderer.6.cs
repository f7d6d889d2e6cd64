/*
 * Renders the canvas tree of a fixed page and resolves the resources and transforms it uses.
 * RenderCanvas saves the graphics state, applies the canvas transform and clip, then draws glyphs,
 * paths, nested canvases and alternate content in item order, and restores the state afterwards.
 * currentCanvas records the nesting through Parent links, and resource lookups walk those links.
 * Transforms are parsed into Drawing2D matrices, flipped vertically, and applied to the current
 * PDF canvas.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;
using LanvoDex.General;
using LanvoDex.Graphics;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using Path = LanvoDex.Exporting.XPS.Schema.Path;

internal partial class GlyphRunRenderer : IDisposable
{
    private object ResolveResourceReference(string reference)
    {
        // Strips the braces and the static-extension prefix, leaving only the key that
        // FindResourceByKey compares against.
        reference = reference.Trim(new char[2] { '{', '}' }).Replace("{XamlStaticExtension Type=", string.Empty);
        object obj = null;
        int num = page.Section.Parent.IndexOf(page.Section);
        object[] array = null;
        if (currentCanvas != null)
        {
            array = LoadResourceItems(currentCanvas.CanvasResources);
            obj = FindResourceByKey(array, reference);
        }
        // Walks up the Parent chain one canvas at a time and stops at the first ancestor whose
        // dictionary holds the key.
        if (obj == null)
        {
            Canvas canvas = currentCanvas;
            while (canvas != null)
            {
                if (canvas.Parent != null)
                {
                    canvas = canvas.Parent as Canvas;
                    array = LoadResourceItems(canvas.CanvasResources);
                    obj = FindResourceByKey(array, reference);
                    if (obj != null)
                    {
                        break;
                    }
                    continue;
                }
                break;
            }
        }
        // The page-level dictionary is searched only when the last canvas examined yielded no item
        // array, for example when no canvas is current.
        if (array == null && fixedPage.FixedPageResources != null)
        {
            array = LoadResourceItems(fixedPage.FixedPageResources);
            obj = FindResourceByKey(array, reference);
        }
        return obj;
    }

    private object[] LoadResourceItems(Resources resources)
    {
        ResourceDictionary resourceDictionary = null;
        if (resources != null)
        {
            resourceDictionary = resources.ResourceDictionary;
        }
        // A dictionary with a Source but no inline Items refers to an external part. It is loaded
        // once and cached in context.resourceDictionaries under its Source, so every later
        // Resources pointing at the same part reuses the same instance.
        if (resourceDictionary != null && resourceDictionary.Items == null && resourceDictionary.Source != null && (resourceDictionary.Source != string.Empty))
        {
            if (!context.resourceDictionaries.ContainsKey(resourceDictionary.Source))
            {
                string source = resourceDictionary.Source;
                Stream stream = context.GetContentStream(resourceDictionary.Source);
                try
                {
                    TextReader textReader;
                    // When the context reports a fallback, attribute overrides replace the default
                    // XML mapping of ResourceDictionary.
                    if (context.FallbackUsed())
                    {
                        XmlAttributeOverrides overrides = context.GetAttributeOverrides(typeof(ResourceDictionary).Name);
                        textReader = new StreamReader(stream);
                        XmlSerializer serializer3 = new XmlSerializer(typeof(ResourceDictionary), overrides);
                        resourceDictionary = (ResourceDictionary)serializer3.Deserialize(textReader);
                    }
                    else
                    {
                        textReader = new StreamReader(stream);
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(ResourceDictionary));
                        resourceDictionary = (ResourceDictionary)xmlSerializer.Deserialize(textReader);
                    }
                    resources.ResourceDictionary = resourceDictionary;
                    context.resourceDictionaries[source] = resourceDictionary;
                }
                finally
                {
                    if (stream != null)
                    {
                        ((IDisposable)stream).Dispose();
                    }
                }
            }
            else
            {
                resourceDictionary = context.resourceDictionaries[resourceDictionary.Source];
                resources.ResourceDictionary = resourceDictionary;
            }
        }
        if (resources != null && resources.ResourceDictionary != null)
        {
            return resources.ResourceDictionary.Items;
        }
        return null;
    }

    /// <summary>
    /// Returns the first item, in array order, whose type is recognised and whose Key matches.
    /// Geometries and transforms are returned as they are, while the four brush kinds are wrapped
    /// in a new schema Brush via Item. Null is returned when items is null or nothing matches.
    /// </summary>
    private object FindResourceByKey(object[] items, string key)
    {
        object obj = null;
        Brush brush = new Brush();
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                obj = items[i];
                if (obj is PathGeometry && (obj as PathGeometry).Key == key)
                {
                    return obj as PathGeometry;
                }
                if (obj is LinearGradientBrush && (obj as LinearGradientBrush).Key == key)
                {
                    brush.Item = obj;
                    return brush;
                }
                if (obj is RadialGradientBrush && (obj as RadialGradientBrush).Key == key)
                {
                    brush.Item = obj;
                    return brush;
                }
                if (obj is ImageBrush && (obj as ImageBrush).Key == key)
                {
                    brush.Item = obj;
                    return brush;
                }
                if (obj is VisualBrush && (obj as VisualBrush).Key == key)
                {
                    brush.Item = obj;
                    return brush;
                }
                if (obj is MatrixTransform && (obj as MatrixTransform).Key == key)
                {
                    return obj as MatrixTransform;
                }
            }
        }
        return null;
    }

    public void RenderCanvas(Canvas canvas)
    {
        // The state saved here is restored after the children are drawn, so this canvas's
        // transform and clip do not leak to its siblings.
        PdfGraphicsState pdfGraphicsState = CurrentCanvas().Save();
        // This runs before currentCanvas is switched, so resource references in this canvas's own
        // transform resolve against the enclosing canvas chain.
        ApplyCanvasProperties(canvas);
        if (currentCanvas != null)
        {
            canvas.Parent = currentCanvas;
        }
        currentCanvas = canvas;
        if (canvas.Items != null)
        {
            object[] items = canvas.Items;
            for (int i = 0; i < items.Length; i++)
            {
                object obj = items[i];
                if (obj is AlternateContent)
                {
                    RenderAlternateContent((AlternateContent)obj);
                    continue;
                }
                if (obj is Glyphs)
                {
                    Glyphs glyphs = obj as Glyphs;
                    // Opacity is written back into the child, so it accumulates down the tree. For
                    // example, a canvas at 0.5 holding glyphs at 0.8 draws them at 0.4. Alternate
                    // content does not get this multiplication.
                    glyphs.Opacity *= canvas.Opacity;
                    RenderGlyphs(glyphs);
                    continue;
                }
                if (obj is Canvas)
                {
                    Canvas childCanvas = obj as Canvas;
                    childCanvas.Opacity *= canvas.Opacity;
                    RenderCanvas(childCanvas);
                    continue;
                }
                if (obj is Path)
                {
                    Path path = (Path)obj;
                    path.Opacity *= canvas.Opacity;
                    RenderPath(path);
                }
            }
        }
        // Steps back to the enclosing canvas. For a top-level canvas, Parent was never set, so
        // currentCanvas becomes null.
        currentCanvas = (Canvas)currentCanvas.Parent;
        CurrentCanvas().Restore(pdfGraphicsState);
    }

    /// <summary>
    /// A Choice is drawn when its Requires equals the Ignorable text. A Fallback is drawn only if
    /// no Choice before it in item order matched. Baloo items are always drawn. In each case only
    /// Glyphs children are rendered.
    /// </summary>
    internal void RenderAlternateContent(AlternateContent content)
    {
        string ignorable = content.Ignorable.ToString();
        bool flag = false;
        object[] items = content.Items;
        foreach (object obj in items)
        {
            if (obj is Choice)
            {
                if ((obj as Choice).Requires == ignorable)
                {
                    RenderChoice(obj as Choice, ignorable);
                    flag = true;
                }
                continue;
            }
            if (obj is Fallback)
            {
                if (!flag)
                {
                    RenderFallback(obj as Fallback, ignorable);
                }
                continue;
            }
            if (obj is Baloo)
            {
                RenderBaloo(obj as Baloo, ignorable);
            }
        }
    }

    internal void RenderChoice(Choice choice, string ignorable)
    {
        if (choice.Items == null)
        {
            return;
        }
        for (int i = 0; i < choice.Items.Length; i++)
        {
            if (choice.Items[i] is Glyphs)
            {
                RenderGlyphs((Glyphs)choice.Items[i]);
            }
        }
    }

    internal void RenderFallback(Fallback fallback, string ignorable)
    {
        if (fallback.Items == null)
        {
            return;
        }
        for (int i = 0; i < fallback.Items.Length; i++)
        {
            if (fallback.Items[i] is Glyphs)
            {
                RenderGlyphs((Glyphs)fallback.Items[i]);
            }
        }
    }

    internal void RenderBaloo(Baloo baloo, string ignorable)
    {
        if (baloo.Items == null)
        {
            return;
        }
        for (int i = 0; i < baloo.Items.Length; i++)
        {
            if (baloo.Items[i] is Glyphs)
            {
                RenderGlyphs((Glyphs)baloo.Items[i]);
            }
        }
    }

    public void ApplyCanvasProperties(Canvas canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("Canvas指针为null");
        }
        // The element-form transform is applied first, then the attribute form, and both compose
        // onto the current canvas.
        if (canvas.CanvasRenderTransform != null)
        {
            SetRenderTransform(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
        }
        if (canvas.RenderTransform != null)
        {
            SetRenderTransform(canvas.RenderTransform);
        }
        if (canvas.Clip == null)
        {
            return;
        }
        PdfPath clip = ParsePath(canvas.Clip);
        CurrentCanvas().SetClip(clip);
        // A named canvas with a non-empty clip registers a document destination under its name,
        // located at the first clip point.
        if (canvas.Name == null || canvas.Name == "")
        {
            return;
        }
        if (clip.PointCount <= 0)
        {
            return;
        }
        PdfDestination pdfDestination = new PdfDestination(page, new PointF(clip.Points[0].X, clip.Points[0].Y));
        page.Document.Catalog.GetDestinations().SetProperty(new PdfName(canvas.Name), new IndirectReference(pdfDestination));
    }

    /// <summary>
    /// Applies the parsed matrix to the current canvas output. Unlike SetRenderTransform, it does
    /// not update the tracked Matrix or conversionScope.
    /// </summary>
    public void ApplyMatrixToCanvas(string value, PdfCanvas canvas)
    {
        System.Drawing.Drawing2D.Matrix matrix = ParseMatrix(value);
        TransformMatrix renderTransform = ToTransformMatrix(matrix);
        CurrentCanvas().ApplyTransform(renderTransform);
        matrix.Dispose();
    }

    public void SetRenderTransform(string value)
    {
        System.Drawing.Drawing2D.Matrix matrix;
        // A static-extension reference is resolved to a MatrixTransform resource, and that
        // resource's Matrix string is then parsed.
        if (value.Contains("{XamlStaticExtension Type="))
        {
            matrix = ParseMatrix((ResolveResourceReference(value) as MatrixTransform).Matrix);
        }
        else
        {
            matrix = ParseMatrix(value);
        }
        TransformMatrix renderTransform = ToTransformMatrix(matrix);
        // The transform is multiplied into the tracked canvas matrix and also emitted to the
        // output. conversionScope keeps the most recent transform.
        CurrentCanvas().Matrix.Multiply(renderTransform);
        CurrentCanvas().ApplyTransform(renderTransform);
        conversionScope = renderTransform;
        matrix.Dispose();
    }

    public void ApplyVisualBrush(VisualBrush brush)
    {
        // Maps the Viewbox onto the Viewport. It scales by the ratio of their sizes and translates
        // by minus the viewbox origin plus the viewport Y. For example, a viewbox of 0,0,100,50
        // and a viewport of 10,20,200,100 give a scale of 2,2 and a translation of 0,20, and
        // drawing is then clipped to the viewbox.
        if (brush.Viewbox != "")
        {
            RectangleF viewbox = ParseRectangle(brush.Viewbox);
            RectangleF rectangleF = ParseRectangle(brush.Viewport);
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, 0f - viewbox.X, 0f - viewbox.Y + rectangleF.Y);
            TransformMatrix renderTransform = ToTransformMatrix(matrix);
            CurrentCanvas().ScaleTransform(rectangleF.Width / viewbox.Width, rectangleF.Height / viewbox.Height);
            CurrentCanvas().Matrix.Multiply(renderTransform);
            CurrentCanvas().ApplyTransform(renderTransform);
            CurrentCanvas().SetClip(viewbox);
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Sandwiches the matrix between two vertical flips. Because the flip is its own inverse, the
    /// result negates the off-diagonal terms and the Y translation while keeping the rest. For
    /// example, 1,0,0,1,5,10 becomes 1,0,0,1,5,-10.
    /// </summary>
    private TransformMatrix ToTransformMatrix(System.Drawing.Drawing2D.Matrix matrix)
    {
        TransformMatrix result = new TransformMatrix();
        TransformMatrix source = new TransformMatrix();
        source.Multiply(matrix);
        result.Scale(1f, -1f);
        result.Multiply(source);
        result.Scale(1f, -1f);
        return result;
    }

    /// <summary>
    /// Reads the first six separated numbers as m11, m12, m21, m22, dx and dy. Only the
    /// translations go through ToPoints. Extra parts are ignored, and fewer than six parts throws
    /// IndexOutOfRangeException. The caller owns the returned Matrix and must dispose it.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ParseMatrix(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("Matrix字符串是空");
        }
        float[] array = new float[6];
        string[] array2 = value.Split(separators);
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = ParseFloat(array2[i]);
        }
        System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix(array[0], array[1], array[2], array[3], ToPoints(array[4]), ToPoints(array[5]));
        return result;
    }
}
