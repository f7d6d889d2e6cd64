/*
 * Converts metafile playback calls (text, lines, polylines, polygons, rectangles, arcs, regions,
 * images and path brackets) into a tree of drawing elements rooted at the transform node, which
 * GetTransform scales from the aicl() rectangle of the page context to pageSize. Outside path
 * recording each shape becomes an Annotation that AddPath and ApplyStyleAndAdd style with the
 * current state's stroke, brush, clip and matrix, and then append. Between the begin call (aedy())
 * and EndPathRecording, segments collect in currentPath, finished figures move into pendingPath,
 * and the fill, stroke or region calls consume and clear pendingPath. The usesPathMode flag, fixed
 * at construction, selects the aaav/nss builders instead of the aaau/nsv ones.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Drawing.Drawing2D;
using System.Text;

internal class PdfMetafileRenderer : MetafileRendererBase
{
    /// <summary>
    /// Target size that the aicl() rectangle of pageContext is scaled to in GetTransform.
    /// </summary>
    internal SizeF pageSize;
    internal PageContext pageContext;
    /// <summary>
    /// True from the begin-path call until EndPathRecording; while set, line and poly calls feed
    /// currentPath instead of emitting shapes.
    /// </summary>
    internal bool pathActive;
    /// <summary>
    /// Root of the output tree; AppendToTransform adds every emitted element as a child of this
    /// node.
    /// </summary>
    internal TreeNode transform;
    /// <summary>
    /// Figure being built during path recording; null until EnsureCurrentPath creates it and again
    /// after the figure-finishing method moves it into pendingPath.
    /// </summary>
    internal CurrentPath currentPath;
    /// <summary>
    /// Collects finished figures until a fill, stroke, fill-and-stroke or region call consumes it
    /// and sets it back to null.
    /// </summary>
    internal Annotation pendingPath;
    /// <summary>
    /// Read once from A_3.asii() and never changed, so one renderer always uses the same family of
    /// path builders.
    /// </summary>
    internal bool usesPathMode;

    internal PdfMetafileRenderer(PageContext A_0, SizeF A_1, bool A_2, ResourceSource A_3) :
        base(A_0, A_2)
    {
        this.pageContext = A_0;
        this.pageSize = A_1;
        // InitializeTransform reads pageContext, so it must run after the field is assigned.
        this.usesPathMode = A_3.asii();
        this.InitializeTransform();
    }
    internal System.Drawing.PointF GetCurrentPoint()
    {
        return this.ijt().qvh();
    }


    internal void SetCurrentPoint(System.Drawing.PointF A_0)
    {
        this.ijt().qvi(A_0);
    }


    internal TreeNode GetTransform()
    {
        // Scale factors are target size over source size, e.g. a pageSize width of 612 with an
        // aicl() width of 1224 gives 0.5 on X.
        float num = this.pageSize.Width / this.pageContext.aicl().Width;
        float num2 = this.pageSize.Height / this.pageContext.aicl().Height;
        // The matrix is rebuilt on each call, so repeated calls do not compound the scale.
        this.transform.Parent(new Matrix2(num, 0f, 0f, num2, 0f, 0f));
        // The negated X and Y of aicl() are combined with MatrixOrder.Prepend, so they are placed
        // before the scale in the composed matrix.
        this.transform.Parent().aknx(-this.pageContext.aicl().X, -this.pageContext.aicl().Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        return this.transform;
    }


    internal TreeNode ClearTransform()
    {
        // Drops the matrix set by GetTransform but keeps the node and the children already
        // appended to it.
        this.transform.Parent((Matrix2)null);
        return this.transform;
    }


    public void Reinitialize()
    {
        // Replaces the root node, so elements appended afterwards go into a new tree and the
        // earlier one is no longer reachable through transform.
        this.InitializeTransform();
    }


    private void InitializeTransform()
    {
        this.transform = new TreeNode();
        // The root's Sibling is an Annotation built from the aicl() rectangle.
        this.transform.Sibling(Annotation.igt(this.pageContext.aicl()));
    }


    internal override void __n6b86b273ff34fce19d6b804e(System.Drawing.PointF A_0, string A_1, SizeF[] A_2, GdiGraphicsMode A_3, float A_4, float A_5)
    {
        GraphicsState2 state = this.ijt().qvi();
        // When UpdateCP is set in the text alignment, the stored current point replaces A_0 as the
        // origin and is then advanced.
        bool flag = (state.quj() & GdiTextAlign.UpdateCP) != 0;
        A_1 = this.SanitizeText(A_1);
        if (A_2 == null)
        {
            // Without caller-supplied advances, each character's width is measured from the state
            // and its height is 0.
            A_2 = this.MeasureCharacters(A_1);
        }
        // E.g. advances of widths 5, 6 and 7 sum to (18, 0); AdjustForFont then adds yhl() of the
        // font to the height.
        SizeF sizeF = this.SumSizes(A_2);
        SizeF sizeF2 = this.AdjustForFont(sizeF);
        if (flag)
        {
            A_0 = this.ijt().qvh();
            // The current point advances by the unadjusted sum, not by the height-adjusted size
            // used for layout.
            this.ijt().qvi(PointTransform.aavt(A_0, sizeF));
        }
        // One matrix built from origin, size, graphics mode and the two floats places both the
        // background and the text, so they share position.
        Matrix2 matrix = state.quh(A_0, sizeF2, A_3, A_4, A_5);
        // Background is appended before the text element, so the text sits above it in the tree.
        this.FillTextBackground(sizeF2, matrix);
        this.AddTextElement(A_1, A_2, matrix, A_3, A_4, A_5);
    }


    private string SanitizeText(string A_0)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // Each character code from StringCharSource is kept through SpaceGlyph.aeps unless
        // IsControlChar matches, in which case the PdfNamedAction.b replacement is appended.
        foreach (int num in new StringCharSource(A_0))
        {
            stringBuilder.Append(this.IsControlChar(num) ? PdfNamedAction.b("", 3) : SpaceGlyph.aeps(num));
        }
        return stringBuilder.ToString();
    }


    private bool IsControlChar(int A_0)
    {
        // Matches C0 codes 0 to 31 and C1 codes 128 to 159; negative values never match.
        return A_0 >= 0 && (A_0 <= 31 || (A_0 >= 128 && A_0 <= 159));
    }


    private SizeF[] MeasureCharacters(string A_0)
    {
        ArrayList arrayList = new ArrayList();
        foreach (int num in new StringCharSource(A_0))
        {
            arrayList.Add(new System.Drawing.SizeF(this.ijt().qvi().quh(SpaceGlyph.aeps(num)).Width, 0f));
        }
        return (SizeF[])arrayList.ToArray(typeof(SizeF));
    }


    private SizeF SumSizes(SizeF[] A_0)
    {
        SizeF sizeF = new System.Drawing.SizeF(0f, 0f);
        for (int i = 0; i < A_0.Length; i++)
        {
            sizeF += A_0[i];
        }
        return sizeF;
    }


    private System.Drawing.SizeF AdjustForFont(System.Drawing.SizeF A_0)
    {
        return new System.Drawing.SizeF(A_0.Width, A_0.Height + this.ijt().qvi().qud().yhl());
    }


    private void AddTextElement(string A_0, SizeF[] A_1, Matrix2 A_2, GdiGraphicsMode A_3, float A_4, float A_5)
    {
        GraphicsState2 state = this.ijt().qvi();
        TreeNode node = new TreeNode();
        node.Parent(A_2);
        // The text element is placed at (0, 0); its position comes only from the node's matrix.
        PdfTextElement textElement = new PdfTextElement(state.qud(), state.qui(), ColorSample.aanw, default(System.Drawing.PointF), A_0, 0f);
        node.igi(textElement);
        this.AppendToTransform(node);
    }


    private void FillTextBackground(SizeF A_0, Matrix2 A_1)
    {
        // No background is emitted when que().aany() returns 0.
        if (this.ijt().qvi().que().aany() == 0)
        {
            return;
        }
        Annotation path = this.CreateTextBackground(default(System.Drawing.PointF), A_0);
        path.igr(new PdfPathState(this.ijt().qvi().que()));
        path.igr(A_1.akoh());
        this.AppendToTransform(path);
    }


    private Annotation CreateTextBackground(System.Drawing.PointF A_0, SizeF A_1)
    {
        // The rectangle is moved up by yhi() of the font, so its top starts that far above the
        // origin.
        return Annotation.igt(new System.Drawing.RectangleF(new System.Drawing.PointF(A_0.X, A_0.Y - this.ijt().qvi().qud().yhi()), A_1));
    }


    internal override void __n6b86b273ff34fce19d6b804e(System.Drawing.PointF A_0, ColorSample A_1)
    {
        Annotation path = Annotation.__n5ef6fdf32513aa7cd11f72be(A_0, A_0);
        path.igr(new StrokeStyle(A_1));
        this.AddPath(path, false, false);
    }


    internal override void __n6b86b273ff34fce19d6b804e(System.Drawing.PointF A_0)
    {
        // Outside path recording a single segment from the current point to A_0 is emitted,
        // stroked but not filled.
        if (!this.pathActive)
        {
            Annotation path = Annotation.__n5ef6fdf32513aa7cd11f72be(this.ijt().qvh(), A_0);
            this.AddPath(path, true, false);
            return;
        }
        this.EnsureCurrentPath();
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            this.ijt().qvh(),
            A_0
        };
        if (this.usesPathMode)
        {
            // The ref call lets CurrentPath.nss replace the instance held in currentPath.
            CurrentPath.nss(ref this.currentPath, array);
            return;
        }
        this.currentPath.nsv(array);
    }


    /// <summary>
    /// Stroked and filled.
    /// </summary>
    internal override void __n4e07408562bedb8b60ce05c1(RectangleF A_0)
    {
        Annotation path = Annotation.igt(A_0);
        this.AddPath(path, true, true);
    }


    /// <summary>
    /// Filled only; no stroke.
    /// </summary>
    internal override void aedy(RectangleF A_0)
    {
        Annotation path = Annotation.igt(A_0);
        this.AddPath(path, false, true);
    }


    internal override void __n6b86b273ff34fce19d6b804e(RectangleF A_0)
    {
        Annotation path = Annotation.igt(A_0);
        // The fourth argument makes AddPath swap any brush for a PdfPathState built from que().
        this.AddPath(path, false, true, true);
    }


    internal override void __n6b86b273ff34fce19d6b804e(RegionData A_0, StrokeStyle A_1, BrushSpec A_2)
    {
        Annotation path = new Annotation();
        for (int i = 0; i < A_0.ahzu().Count; i++)
        {
            // Each rectangle of the region becomes a separate child of one Annotation, styled by
            // the given stroke and brush.
            path.igi(CurrentPath.nst((RectangleF)A_0.ahzu()[i]));
        }
        this.ApplyStyleAndAdd(path, A_1, A_2);
    }


    internal override void __n4e07408562bedb8b60ce05c1(PointF[] A_0)
    {
        Annotation path;
        // An empty point array adds nothing.
        if (A_0.Length <= 0)
        {
            return;
        }
        if (this.pathActive)
        {
            this.EnsureCurrentPath();
            if (this.usesPathMode)
            {
                CurrentPath.nss(ref this.currentPath, A_0);
            }
            else
            {
                this.currentPath.nsv(A_0);
            }
            return;
        }
        if (this.usesPathMode)
        {
            // The false argument is also passed to the builder in the poly-polyline and polygon
            // calls below, where polygons pass true.
            path = PathFactory.aaav(A_0, false);
        }
        else
        {
            path = PathFactory.aaau(A_0, false);
        }
        this.AddPath(path, true, false);
    }


    internal override void __n6b86b273ff34fce19d6b804e(PointF[] A_0)
    {
        Annotation path;
        if (A_0.Length <= 0)
        {
            return;
        }
        if (this.pathActive)
        {
            if (this.usesPathMode)
            {
                // In path mode the first point becomes the current point before EnsureCurrentPath,
                // so a newly created figure starts there.
                this.SetCurrentPoint(A_0[0]);
                this.EnsureCurrentPath();
                CurrentPath.nst(ref this.currentPath, A_0);
            }
            else
            {
                this.EnsureCurrentPath();
                this.currentPath.nsu(A_0);
            }
            return;
        }
        if (this.usesPathMode)
        {
            path = PathFactory.aaav(A_0);
        }
        else
        {
            path = PathFactory.aaau(A_0);
        }
        this.AddPath(path, true, false);
    }


    internal override void __n6b86b273ff34fce19d6b804e(PointF[][] A_0)
    {
        Annotation path;
        if (this.pathActive)
        {
            if (this.usesPathMode)
            {
                this.EnsureCurrentPath();
                for (int i = 0; i < A_0.Length; i++)
                {
                    CurrentPath.nss(ref this.currentPath, A_0[i]);
                }
            }
            else
            {
                // Each sub-array is finished as its own figure (argument false) so the point lists
                // are not joined.
                for (int i = 0; i < A_0.Length; i++)
                {
                    this.EnsureCurrentPath();
                    this.currentPath.nsv(A_0[i]);
                    this.__n6b86b273ff34fce19d6b804e(false);
                }
            }
            return;
        }
        if (this.usesPathMode)
        {
            path = PathFactory.aaav(A_0, false);
        }
        else
        {
            path = PathFactory.aaau(A_0, false);
        }
        this.AddPath(path, true, false);
    }


    internal override void aedy(PointF[] A_0)
    {
        Annotation path;
        if (A_0.Length <= 0)
        {
            return;
        }
        // In path mode a polygon inside path recording falls through and is emitted directly
        // instead of joining pendingPath.
        if (this.pathActive && !this.usesPathMode)
        {
            this.EnsureCurrentPath();
            this.currentPath.nsv(A_0);
            this.__n6b86b273ff34fce19d6b804e(true);
            return;
        }
        if (this.usesPathMode)
        {
            path = PathFactory.aaav(A_0, true);
            // Keeps the first child of the built path as currentPath.
            this.currentPath = (CurrentPath)path.igg(0);
        }
        else
        {
            path = PathFactory.aaau(A_0, true);
        }
        this.AddPath(path, true, true);
    }


    internal override void aedy(PointF[][] A_0)
    {
        Annotation path;
        if (A_0.Length <= 0)
        {
            return;
        }
        if (this.pathActive && !this.usesPathMode)
        {
            for (int i = 0; i < A_0.Length; i++)
            {
                this.EnsureCurrentPath();
                this.currentPath.nsv(A_0[i]);
                // Argument true is passed when finishing each polygon figure, where polylines pass
                // false.
                this.__n6b86b273ff34fce19d6b804e(true);
            }
            return;
        }
        if (this.usesPathMode)
        {
            path = PathFactory.aaav(A_0, true);
        }
        else
        {
            path = PathFactory.aaau(A_0, true);
        }
        this.AddPath(path, true, true);
    }


    internal override void __n4e07408562bedb8b60ce05c1(RectangleF A_0, PointF A_1, PointF A_2)
    {
        Annotation path;
        // An empty bounding rectangle emits nothing; the same check guards the two methods that
        // follow.
        if (!A_0.IsEmpty)
        {
            if (!this.usesPathMode)
            {
                path = PathFactory.aaaw(A_0, A_1, A_2);
            }
            else
            {
                path = PathFactory.aaax(A_0, A_1, A_2);
            }
            this.AddPath(path, true, false);
        }
    }


    internal override void __n4b227777d4dd1fc61c6f884f(RectangleF A_0)
    {
        Annotation path;
        if (!A_0.IsEmpty)
        {
            if (!this.usesPathMode)
            {
                path = PathFactory.aaau(A_0);
            }
            else
            {
                path = PathFactory.aaav(A_0);
            }
            this.AddPath(path, true, true);
        }
    }


    internal override void aedy(RectangleF A_0, PointF A_1, PointF A_2)
    {
        Annotation path;
        if (!A_0.IsEmpty)
        {
            if (!this.usesPathMode)
            {
                path = PathFactory.aaaz(A_0, A_1, A_2);
            }
            else
            {
                path = PathFactory.aaba(A_0, A_1, A_2);
            }
            this.AddPath(path, true, true);
        }
    }


    internal override void __n6b86b273ff34fce19d6b804e(RectangleF A_0, PointF A_1, PointF A_2)
    {
        Annotation path;
        if (!this.usesPathMode)
        {
            path = PathFactory.aaau(A_0, A_1, A_2);
        }
        else
        {
            path = PathFactory.aaav(A_0, A_1, A_2);
        }
        this.AddPath(path, true, true);
    }


    internal override void __n6b86b273ff34fce19d6b804e(RectangleF A_0, SizeF A_1)
    {
        Annotation path;
        if (!this.usesPathMode)
        {
            path = PathFactory.aaau(A_0, A_1);
        }
        else
        {
            path = PathFactory.aaav(A_0, A_1);
        }
        this.AddPath(path, true, true);
    }


    internal override void __n6b86b273ff34fce19d6b804e(RectangleF A_0, RectangleF A_1, byte[] A_2)
    {
        TreeNode node = new TreeNode();
        // Only A_1's position and size place the image; the node's matrix comes from the state's
        // current transform.
        PointF pointF = new PointF(A_1.Left, A_1.Top);
        SizeF sizeF = new SizeF(A_1.Width, A_1.Height);
        ElementSource image = new ElementSource(pointF, sizeF, A_2);
        node.igi(image);
        node.Parent(this.ijt().qvi().qtx().nwq().akoh());
        this.AppendToTransform(node);
    }


    internal override void __n6b86b273ff34fce19d6b804e(RectangleF A_0, RectangleF A_1, Matrix2 A_2, byte[] A_3)
    {
        TreeNode node = new TreeNode();
        PointF pointF = new PointF(A_1.Left, A_1.Top);
        SizeF sizeF = new SizeF(A_1.Width, A_1.Height);
        ElementSource image = new ElementSource(pointF, sizeF, A_3);
        node.igi(image);
        node.Parent(this.ijt().qvi().qtx().nwq().akoh());
        // A_2 is prepended to the state's transform, so it is placed before it in the composed
        // matrix.
        node.Parent().aknx(A_2, MatrixOrder.Prepend);
        this.AppendToTransform(node);
    }


    private void AddPath(Annotation A_0, bool A_1, bool A_2)
    {
        this.AddPath(A_0, A_1, A_2, false);
    }


    private void AddPath(Annotation A_0, bool A_1, bool A_2, bool A_3)
    {
        GraphicsState2 state = this.ijt().qvi();
        // A_1 selects stroking and A_2 filling; a false flag passes null for that part.
        StrokeStyle stroke = A_1 ? CopyStrokeStyle(state.qua()) : null;
        BrushSpec brush = A_2 ? state.qub() : null;
        // The replacement only happens when filling was requested and the state has a brush.
        if (A_3 && brush != null)
        {
            brush = new PdfPathState(state.que());
        }
        this.ApplyStyleAndAdd(A_0, stroke, brush);
    }


    /// <summary>
    /// Builds a new StrokeStyle from A_0's properties, starting from ygh() or ygg() depending on
    /// yfw; returns null for null input.
    /// </summary>
    public static StrokeStyle CopyStrokeStyle(StrokeStyle A_0)
    {
        StrokeStyle stroke = null;
        if (A_0 == null)
        {
            return null;
        }
        // If any step throws, the exception is swallowed and the partly copied stroke, or null if
        // construction failed, is returned.
        try
        {
            if (A_0.yfw != 0)
            {
                stroke = new StrokeStyle(A_0.ygh(), A_0.yga());
            }
            else
            {
                stroke = new StrokeStyle(A_0.ygg(), A_0.yga());
            }
            if (A_0.ygh() != null)
            {
                stroke.yga(A_0.ygh());
            }
            stroke.yga(A_0.ygd());
            stroke.ygd(A_0.yge());
            stroke.yga(A_0.ygj());
            stroke.ygd(A_0.ygc());
            // ygl() is copied only when ygk() is non-zero.
            if (A_0.ygk() != 0)
            {
                stroke.ygd(A_0.ygl());
            }
            stroke.yga(A_0.ygk());
            stroke.yga(A_0.ygf());
            stroke.yga(A_0.ygi());
            stroke.yfw = A_0.yfw;
        }
        catch
        {
        }
        return stroke;
    }


    private void ApplyStyleAndAdd(Annotation A_0, StrokeStyle A_1, BrushSpec A_2)
    {
        // A shape with neither stroke nor brush is dropped without being appended.
        if (A_1 == null && A_2 == null)
        {
            return;
        }
        A_0.igr(A_1);
        A_0.igr(A_2);
        GraphicsState2 state = this.ijt().qvi();
        // Clip from the state's quk() and the state's current matrix are attached so the shape
        // keeps the state active when it was drawn.
        A_0.igr(ClipOperation.aplq(state.quk()));
        A_0.igr(state.qtx().nwq().akoh());
        this.AppendToTransform(A_0);
    }


    internal override void __n6b86b273ff34fce19d6b804e(GdiFillMode A_0)
    {
        if (this.pathActive)
        {
            // While path recording, the current quk() clip is attached to pendingPath; otherwise
            // the call does nothing.
            this.pendingPath.igr(ClipOperation.aplq(this.ijt().qvi().quk()));
        }
    }


    private void EnsureCurrentPath()
    {
        if (this.currentPath == null)
        {
            // In path mode a new figure starts at the current point; otherwise it starts empty.
            this.currentPath = (this.usesPathMode ? new CurrentPath(this.GetCurrentPoint()) : new CurrentPath());
        }
    }


    internal override void __n6b86b273ff34fce19d6b804e()
    {
        // Finishes the open figure with argument true, the value that fill and region calls also
        // use.
        this.__n6b86b273ff34fce19d6b804e(true);
    }


    internal override void aedy()
    {
        // Starts path recording with an empty pendingPath and no open figure; earlier uncommitted
        // figures are discarded.
        this.pathActive = true;
        this.pendingPath = new Annotation();
        this.currentPath = null;
    }


    internal override void EndPathRecording()
    {
        // The open figure is finished and the matrix attached while pathActive is still true,
        // because ApplyPendingTransform does nothing once it is cleared.
        this.__n6b86b273ff34fce19d6b804e(false);
        this.ApplyPendingTransform();
        this.pathActive = false;
    }


    internal override void __n4b227777d4dd1fc61c6f884f()
    {
        this.ApplyPendingTransform();
    }


    private void ApplyPendingTransform()
    {
        if (this.pathActive)
        {
            // The state's matrix is attached only while recording and only when Matrix2.aknz of
            // the pending path's matrix with null holds.
            if (Matrix2.aknz(this.pendingPath.__nd4735e3a265e16eee03f5971(), (Matrix2)null))
            {
                this.pendingPath.igr(this.ijt().qvi().qtx().nwq().akoh());
            }
        }
    }


    public override void __n6b86b273ff34fce19d6b804e(bool A_0)
    {
        // Does nothing when no figure is open, so repeated calls are harmless.
        if (this.currentPath == null)
        {
            return;
        }
        this.currentPath.nst(A_0);
        // Only in path mode is a missing pendingPath recreated before the figure is added.
        if (this.pendingPath == null && this.usesPathMode)
        {
            this.pendingPath = new Annotation();
        }
        this.pendingPath.igi(this.currentPath);
        this.currentPath = null;
    }


    internal override void __n4e07408562bedb8b60ce05c1()
    {
        if (this.pendingPath != null)
        {
            BrushSpec brush = this.ijt().qvi().qub();
            if (brush != null)
            {
                // Fill passes true when finishing the open figure; nothing happens without a
                // current brush.
                this.__n6b86b273ff34fce19d6b804e(true);
                this.pendingPath.igr(brush);
                this.FlushPendingPath();
            }
        }
    }


    internal override void __n7902699be42c8a8e46fbbb45()
    {
        if (this.pendingPath != null)
        {
            StrokeStyle stroke = this.ijt().qvi().qua();
            if (stroke != null)
            {
                // Stroke passes false when finishing the open figure; nothing happens without a
                // current stroke.
                this.__n6b86b273ff34fce19d6b804e(false);
                this.pendingPath.igr(stroke);
                this.FlushPendingPath();
            }
        }
    }


    internal override void __nef2d127de37b942baad06145()
    {
        if (this.pendingPath != null)
        {
            BrushSpec brush = this.ijt().qvi().qub();
            StrokeStyle stroke = this.ijt().qvi().qua();
            // Either style is enough; the missing one is attached as null.
            if (brush != null || stroke != null)
            {
                this.__n6b86b273ff34fce19d6b804e(false);
                this.pendingPath.igr(brush);
                this.pendingPath.igr(stroke);
                this.FlushPendingPath();
            }
        }
    }


    private void FlushPendingPath()
    {
        this.AppendToTransform(this.pendingPath);
        // Clearing pendingPath makes later fill, stroke or region calls do nothing until path
        // recording starts again.
        this.pendingPath = null;
    }


    internal override void __n6b86b273ff34fce19d6b804e(GdiRegionMode A_0)
    {
        if (this.pendingPath == null)
        {
            return;
        }
        this.__n6b86b273ff34fce19d6b804e(true);
        // The pending figures go to the state's quh with the mode and are not appended to the
        // output tree.
        this.ijt().qvi().quh(this.pendingPath, A_0);
        this.pendingPath = null;
    }


    private void AppendToTransform(ChartComponent A_0)
    {
        TreeNode node = new TreeNode();
        // Each element gets a wrapper node whose Sibling is taken from the state's qux(), and the
        // wrapper is then added under the root.
        node.Sibling(this.ijt().qvi().qux());
        node.igi(A_0);
        this.transform.igi(node);
    }
}
