internal partial class GraphicsRenderer : System.IDisposable, DocumentContext3 {
    /// <summary>
    /// Draws an appearance dictionary into the given bounds: it saves the graphics state, moves the
    /// origin to the bounds, scales the content's box to fit and then paints the content stream,
    /// restoring the state on every exit path.
    /// </summary>
    private void DrawPageLayer(PdfDictionary appearance, PdfDictionary parent, System.Drawing.RectangleF bounds, int rotation, string kind)
    {
        bool isFlipped = LanvoDex.Actions.PdfNamedAction.b(calt.one.b, 7) == kind || LanvoDex.Actions.PdfNamedAction.b(calt.three.b, 7) == kind;
        SaveState();
        System.Drawing.Drawing2D.GraphicsState state = GetGraphics().Save();
        // Elements[3] is the Y scale of the current transform, so a negative value means Y already
        // points down; only the two kinds matched above are flipped back, measured against the
        // page height.
        if (isFlipped && GetGraphics().Transform.Elements[3] < 0)
        {
            GetGraphics().Transform = PdfResolver.Multiply(new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, -Document.PageHeight), GetGraphics().Transform);
        }
        // Shifts the origin to the bounds corner with Y negated; bounds at (10, 50) move the
        // origin by (10, -50).
        GetGraphics().Transform = PdfResolver.Multiply(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, bounds.X, -bounds.Y), GetGraphics().Transform);
        if (parent != null && parent.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(calt.four.b, 7)))
        {
            PdfArray parentBox = parent.GetValue(LanvoDex.Actions.PdfNamedAction.b(calt.five.b, 7)) as PdfArray;
            System.Drawing.RectangleF parentRect = parentBox.ToRectangle();
            // Stretches the parent's rectangle onto the bounds: a 200-wide bounds over a 100-wide
            // parent box gives an X scale of 2.
            GetGraphics().ScaleTransform(bounds.Width / parentRect.Width, bounds.Height / parentRect.Height);
        }
        PdfDictionary content = appearance;
        // With no appearance, a blue line along the top edge stands in for the content, and any
        // drawing error is swallowed so rendering continues.
        if (content == null)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Blue);
            try
            {
                GetGraphics().DrawLine(pen, new System.Drawing.PointF(0, 0), new System.Drawing.PointF(bounds.Width, 0));
            }
            catch
            {
            }
            pen.Dispose();
            GetGraphics().Restore(state);
            return;
        }
        if (appearance.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(calt.six.b, 7)))
        {
            IStatusHolder entry = appearance.GetValue(LanvoDex.Actions.PdfNamedAction.b(calt.seven.b, 7));
            if (entry != null)
            {
                if (entry is PdfReference)
                {
                    entry = (entry as PdfReference).Resolve();
                }
                if (entry is PdfArray)
                {
                    System.Drawing.RectangleF box = (entry as PdfArray).ToRectangle();
                    // A box starting below zero is shifted by its Y origin.
                    if (box.Y < 0)
                    {
                        GetGraphics().TranslateTransform(0, box.Y);
                    }
                    // For this kind with a rotation, width and height swap roles: bounds 100x50
                    // over a 25x200 box scale by 100/200 = 0.5 and 50/25 = 2.
                    if (LanvoDex.Actions.PdfNamedAction.b(calt.two.b, 7) == kind && rotation > 0)
                    {
                        if (box.Height != 0 && box.Width != 0)
                        {
                            // The zero checks keep the float division from yielding an infinite
                            // scale.
                            GetGraphics().ScaleTransform(bounds.Width / box.Height, bounds.Height / box.Width);
                        }
                    }
                    else if (bounds.Width > 20 && box.Height != 0 && box.Width != 0)
                    {
                        PdfArray matrix = null;
                        if (appearance.GetValue(LanvoDex.Actions.PdfNamedAction.b(calt.eight.b, 7)) is PdfArray)
                        {
                            matrix = appearance.GetValue(LanvoDex.Actions.PdfNamedAction.b(calt.nine.b, 7)) as PdfArray;
                        }
                        // An appearance matrix whose third element is -1 together with a 90-degree
                        // rotation also swaps the axes, much like the rotated case above.
                        if (matrix != null && (matrix.GetItem(2) as NumericPrimitive).IntValue == -1 && rotation == 90)
                        {
                            GetGraphics().ScaleTransform(bounds.Height / box.Width, bounds.Width / box.Height);
                        }
                        else
                        {
                            GetGraphics().ScaleTransform(bounds.Width / box.Width, bounds.Height / box.Height);
                        }
                    }
                }
            }
        }
        ContentHelper helper = new ContentHelper(content, System.Guid.NewGuid().ToString());
        // Resources are built from the helper's page before the document's page replaces it.
        ResourceDictionary2 resources = ContentHelper.BuildResources(helper.Page, appearance);
        if (Document != null)
        {
            helper.Page = Document.Page;
        }
        helper.RotationOffset = rotation;
        // In cached mode the rendered images are kept in loadedImages instead of being painted
        // directly.
        if (!useCachedImage)
        {
            helper.PaintContent(GetGraphics(), resources, this);
        }
        else
        {
            System.Drawing.Image[] images = helper.RenderPages(GetGraphics(), resources, this);
            if (images != null && images.Length > 0)
            {
                for (int j = 0; j < images.Length; j++)
                {
                    loadedImages.Add(images[j]);
                }
            }
        }
        // Records whether painting changed anything.
        elementDrawn = helper.IsDirty;
        GetGraphics().Restore(state);
    }
    private void DrawPage(ContentOperation operation)
    {
        ShowText(operation);
    }
    /// <summary>
    /// Looks up a layer by the second operand with leading slashes stripped, ignoring case under
    /// the current culture; with fewer than two operands the name stays empty.
    /// </summary>
    private LanvoDex.PageLayerDefine FindLayer(System.String[] operands)
    {
        LanvoDex.PageLayerDefine layer = null;
        string name = "";
        if (operands.Length > 1)
        {
            name = operands[1].TrimStart(new char[] { '/' });
        }
        if (Document.CurrentPage() is LanvoDex.PdfPageWidget)
        {
            System.Collections.Generic.List<LanvoDex.PageLayerDefine> layers = (Document.CurrentPage() as LanvoDex.PdfPageWidget).PageLayerDefines;
            foreach (LanvoDex.PageLayerDefine item in layers)
            {
                if (item.LayerId.Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }
        }
        // When the current page is not a PdfPageWidget or has no matching layer, a new definition
        // is returned that uses the name for both its first two arguments.
        if (layer == null)
        {
            layer = new LanvoDex.PageLayerDefine(name, name, true);
        }
        return layer;
    }
}
