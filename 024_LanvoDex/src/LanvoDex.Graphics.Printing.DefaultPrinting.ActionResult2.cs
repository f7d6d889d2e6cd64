internal partial class ActionResult2 : ChartElementBase2 {
    [System.Runtime.CompilerServices.SpecialName]
    public EffectList GetLayout() {
        return this.adqb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLayout(EffectList A_0) {
        this.adqb = A_0;
    }
    /// <summary>
    /// Builds the rendered element between a matched pair of calls on A_0.aawb(): oqi runs before
    /// any work and oqj runs in the finally block, so the pair stays balanced even when shape, node
    /// or fill creation throws. The shape from utb is flipped, the canvas turns it into a node, and
    /// a fill (an image wrapper or a vector path) is placed in that node with index 0. The node
    /// then goes through __ne7f6c011776e8db7cd330b54 before the final element is produced.
    /// </summary>
    public override ChartElement Render(DrawingContext A_0) {
        ChartElement result = null;
        ShapeLayout2 shape;
        LayoutNode node;
        ChartElement fill;
        A_0.aawb().oqi(this.__ne629fa6598d732768f7c726b());
        try {
            shape = this.utb(A_0);
            shape.IsFlipped(true);
            node = this.Canvas().usq(shape);
            fill = this.CreateFill(shape);
            // Only path fills can carry a texture brush, so only they pass through ApplyTexture;
            // metafile wrappers skip it.
            if (fill is ChartPath) {
                fill = this.ApplyTexture(shape, (ChartPath) fill);
            }
            // Fill is null when the canvas returned no path in CreatePath; the node is then used
            // without a fill.
            if (fill != null) {
                node.__n454f63ac30c8322997ef025e(0, fill);
            }
            this.__ne7f6c011776e8db7cd330b54(A_0.aawb(), node);
            result = this.__n2c624232cdd221771294dfbb().oql(node, A_0.aawa());
        }
        finally {
            A_0.aawb().oqj();
        }
        return result;
    }
    /// <summary>
    /// Acts only on the two-level shape that WrapImage builds: an outer LayoutNode with exactly one
    /// child that is a LayoutNode, whose own single child is an ImageElement2. Any other element
    /// passes through unchanged.
    /// </summary>
    protected override void ApplyNode(ChartElement A_0, ElementTransform A_1) {
        LayoutNode outer;
        LayoutNode inner;
        if (A_0 is LayoutNode) {
            outer = (LayoutNode) A_0;
            if (outer.izn() == 1) {
                if (outer.izm(0) is LayoutNode) {
                    if (outer.__n4e07408562bedb8b60ce05c1() != null) {
                        this.__ne7f6c011776e8db7cd330b54(outer.__n4e07408562bedb8b60ce05c1(), A_1);
                    }
                    inner = (LayoutNode) outer.izm(0);
                    if (inner.izn() == 1) {
                        if (inner.izm(0) is ImageElement2) {
                            // Appending puts A_1's matrix after any scaling WrapImage already set
                            // on the inner node.
                            inner.Primary().alhv(A_1.rpg(), System.Drawing.Drawing2D.MatrixOrder.Append);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The format comes from the shape's data: EMF and WMF become an image element, and every other
    /// format, including unrecognized ones, becomes a vector path.
    /// </summary>
    private ChartElement CreateFill(ShapeLayout2 A_0) {
        ColorContext spr = A_0.Shape();
        switch (this.GetLayout().aezb().aavq(spr.alap())) {
            case LanvoDex.General.Paper.Base.FileFormat.Emf:
            case LanvoDex.General.Paper.Base.FileFormat.Wmf:
                return this.CreateMetafileImage(A_0);

            default:
                return this.CreatePath(A_0);
        }
    }
    /// <summary>
    /// The image is placed at the origin with the size of the bounds from
    /// __ne629fa6598d732768f7c726b(), and it is built from the raw bytes returned for the shape.
    /// </summary>
    private ChartElement CreateMetafileImage(ShapeLayout2 A_0) {
        ColorContext spr = A_0.Shape();
        byte[] buffer = this.GetLayout().aezb().aavp(spr.alap());
        FontSet fontSet = this.__ne629fa6598d732768f7c726b();
        System.Drawing.RectangleF andj = fontSet.GetBounds();
        ImageElement2 image = new ImageElement2(new System.Drawing.PointF(0f, 0f), andj.Size, buffer);
        PaintHelper.lyu(image, this.GetLayout().aezb().aavs(), A_0.Shape());
        return this.WrapImage(image, andj, ChartPath.__n1253e9373e781b7500266caa(image.ahfc()));
    }
    /// <summary>
    /// Builds two nodes: an inner node holding the image with a fresh TransformMatrix, and an outer
    /// node that holds A_2 through Sibling and has the inner node as its child. The outer node is
    /// returned.
    /// </summary>
    private LayoutNode WrapImage(ImageElement2 A_0, System.Drawing.RectangleF A_1, ChartPath A_2) {
        LayoutNode spr = new LayoutNode();
        spr.__n454f63ac30c8322997ef025e(A_0);
        spr.Marker(new TransformMatrix());
        LayoutNode spr2 = new LayoutNode();
        spr2.Sibling(A_2);
        spr2.__n454f63ac30c8322997ef025e(spr);
        System.Drawing.RectangleF source = this.GetLayout().aezc(A_0.ahfa().Width, A_0.ahfa().Height);
        // An empty source rectangle (zero width and zero height) leaves the inner transform at its
        // fresh value.
        if (source.Width == 0f && source.Height == 0f) {
            return spr2;
        }
        // The target is A_1's size placed at the origin, so A_1's location plays no part in the
        // mapping.
        TransformMatrix spr3 = TransformMatrix.alhv(source, new System.Drawing.RectangleF(new System.Drawing.PointF(0f, 0f), A_1.Size));
        spr.Primary().alhv(spr3, System.Drawing.Drawing2D.MatrixOrder.Append);
        return spr2;
    }
    /// <summary>
    /// Only a TextureBrush2 with Clamp wrapping is turned into an image. Its brush is cleared from
    /// the path first, so the path goes into the wrapper without it. Any other brush returns the
    /// path unchanged, and a null path returns null.
    /// </summary>
    private ChartElement ApplyTexture(ShapeLayout2 A_0, ChartPath A_1) {
        if (A_1 != null) {
            if (A_1.izy() != null && A_1.izy().BrushType() == LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
            {
                TextureBrush2 rectImageBrushPs = A_1.izy() as TextureBrush2;
                if (rectImageBrushPs != null && rectImageBrushPs.rwe() == System.Drawing.Drawing2D.WrapMode.Clamp) {
                    System.Drawing.RectangleF andj = A_0.Shape().alau();
                    ImageElement2 image = new ImageElement2(new System.Drawing.PointF(0f, 0f), andj.Size, rectImageBrushPs.Data(), null);
                    A_1.izx(null);
                    return this.WrapImage(image, andj, A_1);
                }
            }
            return A_1;
        }
        return null;
    }
    private ChartPath CreatePath(ShapeLayout2 A_0) {
        ColorContext spr = A_0.Shape();
        ChartPath usp = this.Canvas().usp(A_0);
        if (usp != null) {
            // The previous aeze() value is saved so the finally block can restore it after the
            // brush is computed with the flag set to true, even if that computation throws.
            bool criticalOperation = this.GetLayout().aeze();
            this.GetLayout().aezc(true);
            try {
                usp.izx(this.GetLayout().__ne629fa6598d732768f7c726b(spr));
            }
            finally {
                this.GetLayout().aezc(criticalOperation);
            }
            return usp;
        }
        return null;
    }
}
