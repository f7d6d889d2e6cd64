/*
 * Draws the contents of nested XPS-schema canvases onto a PDF page canvas and turns XPS transform
 * strings into matrices for that canvas. RenderSubCanvas saves the page graphics state and applies
 * the canvas transforms and clip. It links the canvas to the current one as its parent, multiplies
 * its opacity into each child, and hands each child to the matching renderer before popping back
 * and restoring. A resource dictionary that only names an external Source is deserialized once.
 * The result is cached in Resources.ResourceDictionaries under that source and written back onto
 * the owning Resources object. Transform strings go through ParseMatrix, which converts only the
 * translation part to points, and then through ToPdfTransform before being concatenated onto the
 * page canvas.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Fonts;
using Schema = LanvoDex.Exporting.XPS.Schema;
using Mc=LanvoDex.Exporting.XPS.Schema.Mc;
using LanvoDex.Fonts.OpenType.Tables;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Returns the items of the resource dictionary, loading it first when it refers to an external
    /// source; returns null when resources is null or holds no dictionary.
    /// </summary>
    private object[] GetResourceItems(Schema.Resources resources)
    {
        if (resources == null)
        {
            return null;
        }
        Schema.ResourceDictionary resourceDictionary = resources.ResourceDictionary;
        // Only a dictionary with no inline items and a non-empty Source is loaded; a dictionary
        // with inline items skips straight to returning them.
        if (resourceDictionary != null && resourceDictionary.Items == null
            && resourceDictionary.Source != null && resourceDictionary.Source != string.Empty)
        {
            // On a cache hit the shared instance replaces the reference, so every Resources
            // pointing at the same source ends up with the same deserialized object.
            if (Resources.ResourceDictionaries.ContainsKey(resourceDictionary.Source))
            {
                resources.ResourceDictionary = resourceDictionary = Resources.ResourceDictionaries[resourceDictionary.Source];
            }
            else
            {
                // The source string is kept as the cache key because resourceDictionary is
                // reassigned to the deserialized object below.
                string source = resourceDictionary.Source;
                Stream currStream = Resources.LoadStream(resourceDictionary.Source);
                try
                {
                    TextReader currStrReader = new StreamReader(currStream);
                    try
                    {
                        XmlSerializer _Ser;
                        // In XAML mode, attribute overrides for the ResourceDictionary type name
                        // change how XmlSerializer maps the markup onto the schema classes.
                        if (Resources.LoadXaml())
                        {
                            XmlAttributeOverrides overrides = Resources.GetXmlOverridesForResourceSource(typeof(Schema.ResourceDictionary).Name);
                            _Ser = new XmlSerializer(typeof(Schema.ResourceDictionary), overrides);
                        }
                        else
                        {
                            _Ser = new XmlSerializer(typeof(Schema.ResourceDictionary));
                        }
                        resourceDictionary = (Schema.ResourceDictionary)_Ser.Deserialize(currStrReader);
                        resources.ResourceDictionary = resourceDictionary;
                        // Caching happens only after Deserialize succeeds; if it throws, nothing
                        // is cached and both finally blocks still dispose the reader and the
                        // stream.
                        Resources.ResourceDictionaries[source] = resourceDictionary;
                    }
                    finally
                    {
                        // The reader is disposed in its own finally, before the outer finally
                        // disposes the stream.
                        if (currStrReader != null)
                            ((IDisposable)currStrReader).Dispose();
                    }
                }
                finally
                {
                    if (currStream != null)
                        ((IDisposable)currStream).Dispose();
                }
            }
        }
        // This check covers both a dictionary that was never present and the loaded or cached
        // result.
        if (resources.ResourceDictionary == null)
        {
            return null;
        }
        return resources.ResourceDictionary.Items;
    }

    /// <summary>
    /// Scans the items in order and the first item of a supported kind whose Key matches wins;
    /// brush kinds are wrapped in a new Schema.Brush, while geometries and matrix transforms are
    /// returned as they are.
    /// </summary>
    private object FindResource(object[] source, string key)
    {
        object obj = null;
        Schema.Brush brush = new Schema.Brush();
        // A null or empty item array yields null.
        if (source == null || source.Length <= 0)
        {
            return obj;
        }
        for (int i = 0; i < source.Length; i++)
        {
            obj = source[i];
            if ((obj is Schema.ImageBrush && (obj as Schema.ImageBrush).Key == key)
                || (obj is Schema.VisualBrush && (obj as Schema.VisualBrush).Key == key)
                || (obj is Schema.LinearGradientBrush && (obj as Schema.LinearGradientBrush).Key == key)
                || (obj is Schema.RadialGradientBrush && (obj as Schema.RadialGradientBrush).Key == key))
            {
                brush.Item = obj;
                return brush;
            }
            if (obj is Schema.PathGeometry && (obj as Schema.PathGeometry).Key == key)
            {
                return obj as Schema.PathGeometry;
            }
            if (obj is Schema.MatrixTransform && (obj as Schema.MatrixTransform).Key == key)
            {
                return obj as Schema.MatrixTransform;
            }
        }
        return obj;
    }

    /// <summary>
    /// Save and Restore bracket the whole canvas, so its transforms and clip reach its descendants
    /// but never its siblings.
    /// </summary>
    public void RenderSubCanvas(Schema.Canvas subCanvas)
    {
        PdfGraphicsState gstate = this.GetPageCanvas().Save();
        this.ApplyCanvasState(subCanvas);
        if (this.CurrentCanvas != null)
        {
            // The parent link is what lets CurrentCanvas be popped back after the children are
            // drawn.
            subCanvas.s_parentobj = CurrentCanvas;
        }
        CurrentCanvas = subCanvas;
        if (subCanvas.Items != null)
        {
            object[] items = subCanvas.Items;
            for (int i = 0; i < items.Length; i++)
            {
                var item = items[i];
                if (item is Schema.Canvas)
                {
                    var canvas = item as Schema.Canvas;
                    // Opacity is folded into each child before it renders; for example, a parent
                    // at 0.5 and a child canvas at 0.8 leave the child at 0.4, and its own
                    // children are multiplied by 0.4 in turn.
                    canvas.Opacity *= subCanvas.Opacity;
                    this.RenderSubCanvas(canvas);
                }
                else if (item is Schema.Path)
                {
                    var path = item as Schema.Path;
                    path.Opacity *= subCanvas.Opacity;
                    this.RenderPath(path);
                }
                else if (item is Schema.Glyphs)
                {
                    Schema.Glyphs glyphs = item as Schema.Glyphs;
                    glyphs.Opacity *= subCanvas.Opacity;
                    this.RenderGlyphs(glyphs);
                }
                else if (item is Mc.AlternateContent)
                {
                    // Alternate content is drawn without its own save and restore, so it uses this
                    // canvas's state directly.
                    this.RenderSubAlternateContent((item as Mc.AlternateContent));
                }
                else
                {
                    // Any child type not handled above stops rendering with an exception that
                    // names the type.
                    throw new NotImplementedException(item.GetType().ToString());
                }
            }
        }
        // Restores the canvas that was current on entry, so nested calls unwind one level at a
        // time.
        CurrentCanvas = (Schema.Canvas)CurrentCanvas.s_parentobj;
        this.GetPageCanvas().Restore(gstate);
    }

    /// <summary>
    /// Choices that meet the Requires condition are rendered. A Fallback is skipped once an earlier
    /// Choice in the item order has been rendered, and Baloo items are always rendered.
    /// </summary>
    internal void RenderSubAlternateContent(Mc.AlternateContent alternateContent)
    {
        string ignorable = alternateContent.Ignorable.ToString();
        bool choiceRendered = false;
        if (alternateContent.Items == null)
        {
            return;
        }
        object[] items = alternateContent.Items;
        for (int i = 0; i < items.Length; i++)
        {
            object item = items[i];
            if (item is Mc.Choice)
            {
                Mc.Choice choice = item as Mc.Choice;
                if (choice.Requires == "")
                {
                    this.RenderSubChoice(choice, ignorable);
                    choiceRendered = true;
                }
            }
            else if (item is Mc.Fallback)
            {
                if (!choiceRendered)
                {
                    this.RenderSubFallback(item as Mc.Fallback, ignorable);
                }
            }
            else if (item is Mc.Baloo)
            {
                this.RenderSubBaloo(item as Mc.Baloo, ignorable);
            }
        }
    }

    /// <summary>
    /// Only Glyphs children of a choice are drawn; other item types are ignored.
    /// </summary>
    internal void RenderSubChoice(Mc.Choice choice, string ignorable)
    {
        if (choice.Items == null)
        {
            return;
        }
        for (int i = 0; i < choice.Items.Length; i++)
        {
            if (choice.Items[i] is Schema.Glyphs)
            {
                this.RenderGlyphs((Schema.Glyphs)choice.Items[i]);
            }
        }
    }

    /// <summary>
    /// As with choices, only Glyphs children of the fallback are drawn.
    /// </summary>
    internal void RenderSubFallback(Mc.Fallback fallback, string ignorable)
    {
        if (fallback.Items == null)
        {
            return;
        }
        for (int j = 0; j < fallback.Items.Length; j++)
        {
            if (fallback.Items[j] is Schema.Glyphs)
            {
                this.RenderGlyphs((Schema.Glyphs)fallback.Items[j]);
            }
        }
    }

    /// <summary>
    /// Baloo items are handled the same way, drawing only their Glyphs children.
    /// </summary>
    internal void RenderSubBaloo(Mc.Baloo baloo, string ignorable)
    {
        if (baloo.Items == null)
        {
            return;
        }
        for (int j = 0; j < baloo.Items.Length; j++)
        {
            if (baloo.Items[j] is Schema.Glyphs)
            {
                this.RenderGlyphs((Schema.Glyphs)baloo.Items[j]);
            }
        }
    }

    public void ApplyCanvasState(Schema.Canvas canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        // The CanvasRenderTransform matrix is applied before RenderTransform, and the clip is
        // built afterwards, so the clip path is interpreted in the fully transformed space.
        if (canvas.CanvasRenderTransform != null)
        {
            ApplyRenderTransform(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
        }
        if (canvas.RenderTransform != null)
        {
            ApplyRenderTransform(canvas.RenderTransform);
        }
        if (canvas.Clip == null)
        {
            return;
        }
        PdfPath clipPath = BuildPath(canvas.Clip);
        this.GetPageCanvas().SetClip(clipPath);
        // A named canvas with a non-empty clip also becomes a named destination in the document
        // catalog. It points at the first clip point, so links can target the canvas by its name.
        if (canvas.Name == null || canvas.Name == "" || clipPath.PointCount <= 0)
        {
            return;
        }
        PdfDestination destination = new PdfDestination(page, new PointF(clipPath.Points[0].X, clipPath.Points[0].Y));
        PdfDictionary destinations = page.Document.Catalog.GetDestinations();
        destinations[new PdfName(canvas.Name)] = new IndirectObjectHolder(destination);
    }

    /// <summary>
    /// Concatenates the parsed matrix onto the page canvas content only; unlike
    /// ApplyRenderTransform, it updates neither the tracked Matrix nor LastTransform.
    /// </summary>
    public void ApplyTransform(string transform, PdfCanvas canvas)
    {
        System.Drawing.Drawing2D.Matrix matrix = ParseMatrix(transform);
        PatternResource pdfMatrix = this.ToPdfTransform(matrix);
        this.GetPageCanvas().ConcatenateMatrix(pdfMatrix);
        matrix.Dispose();
    }

    public void ApplyRenderTransform(string transform)
    {
        System.Drawing.Drawing2D.Matrix matrix;
        if (transform.Contains(""))
        {
            // The resource branch resolves a MatrixTransform by key and parses its Matrix string
            // instead of the transform text itself.
            matrix = ParseMatrix((ResolveResource(transform) as Schema.MatrixTransform).Matrix);
        }
        else
        {
            matrix = ParseMatrix(transform);
        }
        PatternResource pdfMatrix = this.ToPdfTransform(matrix);
        // The tracked page Matrix is multiplied as well as the content stream being concatenated,
        // which keeps the two in step for later calculations. The result is also remembered as
        // LastTransform.
        this.GetPageCanvas().Matrix.Multiply(pdfMatrix);
        this.GetPageCanvas().ConcatenateMatrix(pdfMatrix);
        LastTransform = pdfMatrix;
        matrix.Dispose();
    }

    /// <summary>
    /// A non-empty Viewbox is mapped by translation alone. For example, a viewbox at (10, 20) with
    /// a viewport Y of 5 gives a translation of (-10, -15), and drawing is then clipped to the
    /// viewbox rectangle.
    /// </summary>
    public void ApplyVisualBrushViewbox(Schema.VisualBrush visualBrush)
    {
        if (visualBrush.Viewbox != "")
        {
            RectangleF viewbox = ParseRect(visualBrush.Viewbox);
            RectangleF viewport = ParseRect(visualBrush.Viewport);
            // These offsets are used as given, without the ToPoints conversion that ParseMatrix
            // applies to translations.
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -viewbox.X, -viewbox.Y + viewport.Y);
            PatternResource pdfMatrix = this.ToPdfTransform(matrix);
            this.GetPageCanvas().Matrix.Multiply(pdfMatrix);
            this.GetPageCanvas().ConcatenateMatrix(pdfMatrix);
            this.GetPageCanvas().SetClip(viewbox);
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Starts from an identity resource, scales it by (1, -1), combines it with the source matrix
    /// and scales by (1, -1) again, so the XPS matrix sits between two vertical flips.
    /// </summary>
    private PatternResource ToPdfTransform(System.Drawing.Drawing2D.Matrix matrix)
    {
        PatternResource result = new PatternResource();
        PatternResource source = new PatternResource();
        source.Multiply(matrix);
        result.Scale(1f, -1f);
        result.Multiply(source);
        result.Scale(1f, -1f);
        return result;
    }

    /// <summary>
    /// Splits the text on TransformSeparators and parses the first six parts as the coefficients in
    /// order. Text with fewer than six parts throws when indexing parts. Only the two translation
    /// values go through ToPoints; the four linear coefficients stay unitless.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ParseMatrix(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("");
        }
        float[] values = new float[6];
        string[] parts = value.Split(TransformSeparators);
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = ParseFloat(parts[i]);
        }
        return new System.Drawing.Drawing2D.Matrix(values[0], values[1], values[2], values[3], this.ToPoints((double)values[4]), this.ToPoints((double)values[5]));
    }

    /// <summary>
    /// Performs the same parsing and point conversion as ParseMatrix but builds a WPF Matrix, a
    /// value type, so the caller has nothing to dispose.
    /// </summary>
    private System.Windows.Media.Matrix ParseMediaMatrix(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("");
        }
        float[] values = new float[6];
        string[] parts = value.Split(TransformSeparators);
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = ParseFloat(parts[i]);
        }
        return new System.Windows.Media.Matrix((double)values[0], (double)values[1], (double)values[2], (double)values[3], (double)this.ToPoints((double)values[4]), (double)this.ToPoints((double)values[5]));
    }
}
