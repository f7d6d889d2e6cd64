internal partial class GlyphsRenderer : System.IDisposable
{
    #region Methods

    /// <summary>
    /// Returns the items of a Resources element and resolves a dictionary held in a separate part
    /// when it has no inline Items but has a non-empty Source. Resolved dictionaries are cached in
    /// resourceStore.jca under their Source and written back onto r, so later calls on the same
    /// Resources take the inline path. A null r, or a missing dictionary, yields null.
    /// </summary>
    private System.Object[] GetResourceItems(LanvoDex.Exporting.XPS.Schema.Resources r)
    {
        if (r == null)
            return null;
        LanvoDex.Exporting.XPS.Schema.ResourceDictionary rd = r.ResourceDictionary;
        if (rd != null && rd.Items == null && rd.Source != null && rd.Source != string.Empty)
        {
            // A Source seen before reuses the cached dictionary rather than reading and
            // deserializing the part again.
            if (resourceStore.jca.ContainsKey(rd.Source))
            {
                rd = resourceStore.jca[rd.Source];
                r.ResourceDictionary = rd;
            }
            else
            {
                // The Source is kept in key because rd is reassigned to the deserialized
                // dictionary before the cache entry is written.
                string key = rd.Source;
                using (System.IO.Stream s = resourceStore.jcm(rd.Source))
                {
                    using (System.IO.TextReader tr = new System.IO.StreamReader(s))
                    {
                        // When jcb() reports true, the serializer is built with the attribute
                        // overrides that jcd returns for the ResourceDictionary type name;
                        // otherwise the default mapping is used.
                        if (resourceStore.jcb())
                        {
                            System.Xml.Serialization.XmlAttributeOverrides xo = resourceStore.jcd(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary).Name);
                            System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary), xo);
                            rd = (LanvoDex.Exporting.XPS.Schema.ResourceDictionary)deserializer.Deserialize(tr);
                        }
                        else
                        {
                            System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary));
                            rd = (LanvoDex.Exporting.XPS.Schema.ResourceDictionary)deserializer.Deserialize(tr);
                        }
                    }
                    r.ResourceDictionary = rd;
                    resourceStore.jca[key] = rd;
                }
            }
        }
        if (r.ResourceDictionary == null)
            return null;
        return r.ResourceDictionary.Items;
    }

    /// <summary>
    /// Scans the items in order and returns the first whose Key equals key, compared as an ordinal
    /// string match. Gradient, image and visual brushes are returned wrapped in a new Brush whose
    /// Item is the matched object, so callers receive the same shape as an inline brush element.
    /// PathGeometry and MatrixTransform matches are returned unwrapped. A null items array returns
    /// null.
    /// </summary>
    private System.Object FindResourceByKey(System.Object[] items,
                                            System.String key)
    {
        System.Object tmp = null;
        LanvoDex.Exporting.XPS.Schema.Brush brush = new LanvoDex.Exporting.XPS.Schema.Brush();
        if (items == null)
            return tmp;
        for (int i = 0; i < items.Length; i++)
        {
            tmp = items[i];
            if (tmp is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush && ((LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)tmp).Key == key)
            {
                brush.Item = tmp;
                return brush;
            }
            else if (tmp is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush && ((LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)tmp).Key == key)
            {
                brush.Item = tmp;
                return brush;
            }
            else if (tmp is LanvoDex.Exporting.XPS.Schema.ImageBrush && ((LanvoDex.Exporting.XPS.Schema.ImageBrush)tmp).Key == key)
            {
                brush.Item = tmp;
                return brush;
            }
            else if (tmp is LanvoDex.Exporting.XPS.Schema.VisualBrush && ((LanvoDex.Exporting.XPS.Schema.VisualBrush)tmp).Key == key)
            {
                brush.Item = tmp;
                return brush;
            }
            else if (tmp is LanvoDex.Exporting.XPS.Schema.PathGeometry && ((LanvoDex.Exporting.XPS.Schema.PathGeometry)tmp).Key == key)
            {
                return tmp as LanvoDex.Exporting.XPS.Schema.PathGeometry;
            }
            else if (tmp is LanvoDex.Exporting.XPS.Schema.MatrixTransform && ((LanvoDex.Exporting.XPS.Schema.MatrixTransform)tmp).Key == key)
            {
                return tmp as LanvoDex.Exporting.XPS.Schema.MatrixTransform;
            }
        }
        return tmp;
    }

    /// <summary>
    /// Renders a canvas and its children inside a saved graphics state, so the canvas transform and
    /// clip apply only to its children and are undone by the Restore at the end. While the children
    /// are drawn, currentCanvas points to this canvas and its arph field holds the canvas that was
    /// current before. Each child's opacity is multiplied by the canvas opacity before it is drawn,
    /// so nesting compounds. For example, a canvas at 0.5 holding a canvas at 0.8 holding a path at
    /// 0.5 draws the path at 0.2.
    /// </summary>
    public void RenderCanvas(LanvoDex.Exporting.XPS.Schema.Canvas canvas)
    {
        LanvoDex.Graphics.PdfGraphicsState gs = GetCanvas().Save();
        RenderCanvasAttributes(canvas);
        // Links this canvas to its enclosing canvas so that currentCanvas can be stepped back
        // after the children are rendered.
        if (currentCanvas != null)
            canvas.arph = currentCanvas;
        currentCanvas = canvas;
        if (canvas.Items != null)
        {
            System.Object[] items = canvas.Items;
            for (int i = 0; i < items.Length; i++)
            {
                System.Object o = items[i];
                if (o is LanvoDex.Exporting.XPS.Schema.Canvas)
                {
                    LanvoDex.Exporting.XPS.Schema.Canvas sc = o as LanvoDex.Exporting.XPS.Schema.Canvas;
                    // The multiplication changes the child object itself, so rendering the same
                    // object tree a second time would apply the factor again.
                    sc.Opacity *= canvas.Opacity;
                    RenderCanvas(sc);
                }
                else if (o is LanvoDex.Exporting.XPS.Schema.Path)
                {
                    LanvoDex.Exporting.XPS.Schema.Path p = (LanvoDex.Exporting.XPS.Schema.Path)o;
                    p.Opacity *= canvas.Opacity;
                    RenderPath(p);
                }
                else if (o is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    LanvoDex.Exporting.XPS.Schema.Glyphs gs1 = o as LanvoDex.Exporting.XPS.Schema.Glyphs;
                    gs1.Opacity *= canvas.Opacity;
                    DrawGlyphs(gs1);
                }
                else if (o is LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent)
                {
                    RenderAlternateContent((LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent)o);
                }
                else
                {
                    // Child types other than Canvas, Path, Glyphs and AlternateContent are
                    // rejected, with the type name in the exception message.
                    throw new System.NotImplementedException(o.GetType().ToString());
                }
            }
        }
        // Returns currentCanvas to the value stored in arph. That value is the enclosing canvas
        // when one was current.
        currentCanvas = (LanvoDex.Exporting.XPS.Schema.Canvas)currentCanvas.arph;
        GetCanvas().Restore(gs);
    }

    /// <summary>
    /// Walks the markup-compatibility items in order. A Choice is rendered only when its Requires
    /// value equals the fixed string tested here, and then notSelected is cleared. A Fallback is
    /// rendered only if no such Choice came before it in the list. Baloo items are always rendered.
    /// Because the loop does not stop at a match, several matching Choices are all drawn.
    /// </summary>
    internal void RenderAlternateContent(LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent ac)
    {
        System.Object item = null;
        System.String required = ac.Ignorable.ToString();
        System.Boolean notSelected = true;
        foreach (System.Object i in ac.Items)
        {
            item = i;
            if (item is LanvoDex.Exporting.XPS.Schema.Mc.Choice)
            {
                if (((LanvoDex.Exporting.XPS.Schema.Mc.Choice)item).Requires == "zUXQ")
                {
                    RenderChoice(item as LanvoDex.Exporting.XPS.Schema.Mc.Choice, required);
                    notSelected = false;
                }
            }
            else if (item is LanvoDex.Exporting.XPS.Schema.Mc.Fallback)
            {
                if (notSelected)
                    RenderFallback(item as LanvoDex.Exporting.XPS.Schema.Mc.Fallback, required);
            }
            else if (item is LanvoDex.Exporting.XPS.Schema.Mc.Baloo)
            {
                RenderBaloo(item as LanvoDex.Exporting.XPS.Schema.Mc.Baloo, required);
            }
        }
    }

    /// <summary>
    /// Draws only the Glyphs children of the choice and passes over any other item type; a null
    /// Items array draws nothing.
    /// </summary>
    internal void RenderChoice(LanvoDex.Exporting.XPS.Schema.Mc.Choice choice,
                               System.String requried)
    {
        if (choice.Items != null)
        {
            for (int i = 0; i < choice.Items.Length; i++)
            {
                if (choice.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)choice.Items[i]);
                }
            }
        }
    }

    /// <summary>
    /// Like RenderChoice, this draws only Glyphs children, here those of the fallback.
    /// </summary>
    internal void RenderFallback(LanvoDex.Exporting.XPS.Schema.Mc.Fallback fallback,
                                 System.String requried)
    {
        if (fallback.Items != null)
        {
            for (int i = 0; i < fallback.Items.Length; i++)
            {
                if (fallback.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)fallback.Items[i]);
                }
            }
        }
    }

    /// <summary>
    /// Like RenderChoice, this draws only Glyphs children, here those of the Baloo item.
    /// </summary>
    internal void RenderBaloo(LanvoDex.Exporting.XPS.Schema.Mc.Baloo baloo,
                              System.String requried)
    {
        if (baloo.Items != null)
        {
            for (int i = 0; i < baloo.Items.Length; i++)
            {
                if (baloo.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
                {
                    DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)baloo.Items[i]);
                }
            }
        }
    }

    /// <summary>
    /// Applies a canvas's transform and clip to the current graphics state, so it must run after
    /// the state is saved and before the children are drawn. When both are present, the
    /// element-form CanvasRenderTransform matrix is applied first and the RenderTransform attribute
    /// second, each compounding the transform already in effect.
    /// </summary>
    public void RenderCanvasAttributes(LanvoDex.Exporting.XPS.Schema.Canvas canvas)
    {
        if (canvas == null)
            throw new System.ArgumentNullException("canvas");
        if (canvas.CanvasRenderTransform != null)
            ApplyRenderTransform(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
        if (canvas.RenderTransform != null)
            ApplyRenderTransform(canvas.RenderTransform);
        if (canvas.Clip != null)
        {
            LanvoDex.Graphics.PdfPath path = ParsePath(canvas.Clip);
            GetCanvas().SetClip(path);
            // A named canvas with a non-empty clip adds an entry to the document catalog, keyed by
            // the canvas name, referring to a PdfDestination on this page at the clip path's first
            // point.
            if (canvas.Name != null && canvas.Name != "" && path.PointCount > 0)
            {
                page.Document.Catalog.aksr().jei(new PdfName(canvas.Name),
                    new PdfReference(new LanvoDex.General.PdfDestination(page, new System.Drawing.PointF(path.Points[0].X,
                                   path.Points[0].Y))));
            }
        }
    }

    /// <summary>
    /// Parses the matrix text, converts it with CreateFlipTransform and passes the result to btn on
    /// the current canvas.
    /// </summary>
    public void RenderBrushKey(System.String matrix,
                               LanvoDex.Graphics.PdfCanvas canvas)
    {
        System.Drawing.Drawing2D.Matrix m = ParseMatrix(matrix);
        GraphicsMatrix pm = CreateFlipTransform(m);
        GetCanvas().btn(pm);
        m.Dispose();
    }

    /// <summary>
    /// Text containing "Matrix" is treated as a resource reference. LoadResource must resolve it to
    /// a MatrixTransform, whose own matrix text is then parsed; any other text is parsed directly
    /// as six numbers. The converted matrix is multiplied into the canvas Matrix, passed to btn,
    /// and kept in currentTransform.
    /// </summary>
    public void ApplyRenderTransform(System.String matrix)
    {
        System.Drawing.Drawing2D.Matrix cm = null;
        if (matrix.Contains("Matrix"))
        {
            cm = ParseMatrix((LoadResource(matrix) as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Matrix);
        }
        else
        {
            cm = ParseMatrix(matrix);
        }
        GraphicsMatrix pm = CreateFlipTransform(cm);
        GetCanvas().Matrix.yrt(pm);
        GetCanvas().btn(pm);
        currentTransform = pm;
        cm.Dispose();
    }

    /// <summary>
    /// An empty Viewbox leaves the state unchanged. Otherwise the content is translated by the
    /// negated viewbox origin, shifted by the viewport's Y, and clipped to the viewbox rectangle.
    /// For vob.X = 10, vob.Y = 20 and vpt.Y = 5, the offset is (-10, -15).
    /// </summary>
    public void RenderVisualBrush(LanvoDex.Exporting.XPS.Schema.VisualBrush vb)
    {
        if (vb.Viewbox != "")
        {
            System.Drawing.RectangleF vob = ParseRectangle(vb.Viewbox);
            System.Drawing.RectangleF vpt = ParseRectangle(vb.Viewport);
            System.Drawing.Drawing2D.Matrix m2 = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -vob.X, -vob.Y + vpt.Y);
            GraphicsMatrix pm = CreateFlipTransform(m2);
            GetCanvas().Matrix.yrt(pm);
            GetCanvas().btn(pm);
            GetCanvas().SetClip(vob);
            m2.Dispose();
        }
    }

    /// <summary>
    /// Builds a GraphicsMatrix from the XPS matrix. The matrix is first loaded into pm2, then
    /// placed between two identical yru(1, -1) calls on a fresh matrix, and that result is what
    /// every transform path in this file uses.
    /// </summary>
    private GraphicsMatrix CreateFlipTransform(System.Drawing.Drawing2D.Matrix matrix)
    {
        GraphicsMatrix pm = new GraphicsMatrix();
        GraphicsMatrix pm2 = new GraphicsMatrix();
        pm2.yrt(matrix);
        pm.yru(1, -1);
        pm.yrt(pm2);
        pm.yru(1, -1);
        return pm;
    }

    /// <summary>
    /// Reads the first six numbers of the text, split on the separators array, as a 3x2 affine
    /// matrix. Only the two offset components go through PixelsToPoints, because the other four are
    /// unitless scale, shear and rotation factors. For "1,0,0,1,96,48", the offsets become
    /// PixelsToPoints(96) and PixelsToPoints(48). Text with fewer than six parts fails with an
    /// index exception, and null text throws ArgumentNullException.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ParseMatrix(System.String ms)
    {
        System.Drawing.Drawing2D.Matrix mx = null;
        if (ms != null)
        {
            float[] ma = new float[6];
            System.String[] ms1 = ms.Split(separators);
            for (int i = 0; i < ma.Length; i++)
            {
                ma[i] = ParseFloat(ms1[i]);
            }
            mx = new System.Drawing.Drawing2D.Matrix(ma[0], ma[1],
                ma[2], ma[3], PixelsToPoints((double)ma[4]), 
                PixelsToPoints((double)ma[5]));
        }
        else
            throw new System.ArgumentNullException("Matrix");
        return mx;
    }

    /// <summary>
    /// Returns an image cached under its part path when one is present. Otherwise it builds the
    /// image from the part stream that resourceStore.jco returns.
    /// </summary>
    private LanvoDex.Graphics.PdfImage LoadImage(System.String ip)
    {
        if (resourceStore.jcj().ContainsKey(ip))
        {
            return resourceStore.jcj()[ip];
        }
        else if (System.IO.Path.GetExtension(ip) == ".wdp")
        {
            System.Windows.Media.Imaging.WmpBitmapDecoder decoder = new System.Windows.Media.Imaging.WmpBitmapDecoder(resourceStore.jco(ip),
                System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat, System.Windows.Media.Imaging.BitmapCacheOption.Default);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Windows.Media.Imaging.BitmapEncoder encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(decoder.Frames[0]));
            encoder.Save(ms);
            LanvoDex.Graphics.PdfImage image = LanvoDex.Graphics.PdfImage.FromStream(ms);
            ms.Dispose();
            return image;
        }
        else
        {
            // Other formats are wrapped directly as a PdfBitmap, honoring isDirectMode, and stored
            // in the cache under the part path.
            LanvoDex.Graphics.PdfImage image = new LanvoDex.Graphics.PdfBitmap(resourceStore.jco(ip), isDirectMode);
            resourceStore.jcj()[ip] = image;
            return image;
        }
    }

    #endregion
}
