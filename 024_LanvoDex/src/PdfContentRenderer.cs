/*
 * Builds a content stream for an area aedx wide and aedy high by visiting layout items and
 * appending coordinates and operator tokens to one shared ContentBuilder (aedz). Begin/visit calls
 * open an item's transform scope and finish/render calls close it, so they must come in matching
 * pairs. Style items are stored in aeea and text items in aeeb, and the paint operator written
 * when a style item finishes depends on both. The aedw flag marks that the next path or curve must
 * first write a start point. AcceptVisitor writes the dictionary and then the builder's content.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class PdfContentRenderer : ContentElement
{
    /// <summary>
    /// A_2 is stored before the flip matrix below, which uses it as the vertical offset.
    /// </summary>
    public PdfContentRenderer(ContextWrapper A_0, float A_1, float A_2) : base(A_0)
    {
        this.aedx = A_1;
        this.aedy = A_2;
        // ShapeWriter and ImageDrawer receive this same builder, so everything is appended to one
        // stream in call order.
        this.aedz = new ContentBuilder(this.dhj, false);
        this.aeec = new ShapeWriter(this.dhj, this.aedz);
        this.aeed = new ImageDrawer(this.dhj, this.dhj.Secondary(), this.aedz);
        this.dhj.Adapter().jya();
        // The matrix (1,0,0,-1,0,h) maps (x, y) to (x, h − y); with h = 800 a point at y = 100
        // ends up at y = 700.
        this.dhj.Adapter().jyb(new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, this.aedy), this.aedz);
    }

    public void Reset()
    {
    }

    public void VisitGraphicsItem(DefaultSeriesLayout A_0)
    {
        this.BeginTransform((TransformItem)A_0);
    }

    /// <summary>
    /// Walks the dhg() chain recursively and ends one transform per item, so recursion depth equals
    /// the chain length.
    /// </summary>
    public void RenderGraphicsChain(DefaultSeriesLayout A_0)
    {
        this.EndTransform((TransformItem)A_0);
        if (A_0.dhg() != null)
        {
            this.RenderGraphicsChain(A_0.dhg());
        }
    }

    /// <summary>
    /// The child chain from omk() is rendered before this item's transform ends, so each child's
    /// transform is nested inside its parent's.
    /// </summary>
    public void RenderChildNode(ChildItem A_0)
    {
        this.BeginTransform((TransformItem)A_0);
        this.aeec.qid(A_0);
        if (A_0.omk() != null)
        {
            this.RenderChildNode(A_0.omk());
        }

        this.EndTransform((TransformItem)A_0);
    }

    /// <summary>
    /// Must run before FinishStyleItem, because BuildPaintOperator reads the item stored in aeea.
    /// </summary>
    public void VisitStyleItem(ElementCollection2 A_0)
    {
        this.BeginTransform((TransformItem)A_0);
        if (A_0.olc() != null)
        {
            this.aeed.dje(A_0.olc(), false);
        }

        if (A_0.ola() != null)
        {
            this.aeed.djd(A_0.ola(), this.dhj.Primary().ydj);
        }

        this.aeea = A_0;
    }

    public void FinishStyleItem(ElementCollection2 A_0)
    {
        // The operator is built before aeeb is cleared because IsCurrentFigureClosed reads aeeb;
        // afterwards it returns false.
        this.aedz.dhv(this.BuildPaintOperator());
        this.aeeb = null;
        this.EndTransform((TransformItem)A_0);
    }

    /// <summary>
    /// Setting aedw makes the next path or curve item write a start point before its other points.
    /// </summary>
    public void WriteTextItem(ElementWrapper A_0)
    {
        if (this.IsCurrentFigureClosed)
        {
            this.aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",18));
        }

        this.aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",18), ColorFormatter.qhm(A_0.lia()));
        this.aeeb = A_0;
        this.aedw = true;
    }

    public void VisitTextItem(ElementWrapper A_0)
    {
    }

    /// <summary>
    /// While a start is pending, the start is the dgw() element's point if it is an ElementWrapper
    /// with a non-empty lia(); otherwise it is Points()[0], which then must exist.
    /// </summary>
    public void VisitPathItem(PointPath A_0)
    {
        if (this.aedw)
        {
            ElementWrapper start = A_0.dgw() as ElementWrapper;
            if (start != null && !start.lia().IsEmpty)
            {
                this.WriteStartPoint(start.lia());
            }
            else
            {
                this.WriteStartPoint((System.Drawing.PointF)A_0.Points()[0]);
            }

            this.aedw = false;
        }

        // Every point is written, including the one just used as the start.
        for (int i = 0; i < A_0.Points().Count; i++)
        {
            System.Drawing.PointF point = (System.Drawing.PointF)A_0.Points()[i];
            this.aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",5), ColorFormatter.qhm(point));
        }
    }

    /// <summary>
    /// An empty list writes nothing. If a start is pending, the first pass writes Points()[0] as
    /// the start instead of a scaled point; all later points go through WriteScaledPoint.
    /// </summary>
    public void RenderPathItem(PointPath A_0)
    {
        if (A_0.Points().Count > 0)
        {
            for (int i = 0; i < A_0.Points().Count; i++)
            {
                if (this.aedw)
                {
                    this.WriteStartPoint((System.Drawing.PointF)A_0.Points()[0]);
                    this.aedw = false;
                }
                else
                {
                    this.WriteScaledPoint((System.Drawing.PointF)A_0.Points()[i]);
                }
            }
        }
    }

    /// <summary>
    /// The curve's wlz() point is either the pending start or a scaled point, followed by its three
    /// points wma(), wmb() and wmd().
    /// </summary>
    public void RenderShapeItem(BezierCommand A_0)
    {
        if (this.aedw)
        {
            this.WriteStartPoint(A_0.zqx().wlz());
            this.aedw = false;
        }
        else
        {
            this.WriteScaledPoint(A_0.zqx().wlz());
        }

        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        points[0] = A_0.zqx().wma();
        points[1] = A_0.zqx().wmb();
        points[2] = A_0.zqx().wmd();
        this.WritePoints(points);
    }

    private void WriteStartPoint(System.Drawing.PointF A_0)
    {
        this.aedz.dhv(A_0);
        this.aedz.dhw(LanvoDex.Annotations.Pdf3DActivation.b("",7));
    }

    /// <summary>
    /// Writes one token after each of the first n − 1 points and one more after the loop, so n
    /// points get n tokens: p0 t p1 t p2 t.
    /// </summary>
    private void WritePoints(System.Drawing.PointF[] A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            this.aedz.dhv(A_0[i]);
            if (i < A_0.Length - 1)
            {
                this.aedz.dhw(LanvoDex.Annotations.Pdf3DActivation.b("",5));
            }
        }

        this.aedz.dhw(LanvoDex.Annotations.Pdf3DActivation.b("",5));
    }

    /// <summary>
    /// Splits a large coordinate into equal parts: (70000, 10) gives a scale of 3, so about
    /// (23333.33, 3.33) is written three times, each pair followed by a token.
    /// </summary>
    private void WriteScaledPoint(System.Drawing.PointF A_0)
    {
        int scale = GetScale(A_0.X, A_0.Y);
        string x = ColorParser.qmd(A_0.X / scale);
        string y = ColorParser.qmd(A_0.Y / scale);
        for (int i = 0; i < scale; i++)
        {
            this.aedz.dhv(x);
            this.aedz.dhv(y);
            this.aedz.dhw(LanvoDex.Annotations.Pdf3DActivation.b("",11));
        }
    }

    /// <summary>
    /// The divisor is floor(max(|x|,|y|) / 32767) + 1, which is always larger than max/32767, so
    /// each part stays below 32767: 70000 gives 3, 32767 gives 2 and 32766 gives 1.
    /// </summary>
    internal static int GetScale(float A_0, float A_1)
    {
        return (int)(System.Math.Max(System.Math.Abs(A_0), System.Math.Abs(A_1)) / 32767f) + 1;
    }

    /// <summary>
    /// Clears a pending start without writing one. An empty segment list writes nothing.
    /// </summary>
    public void RenderPointList(BezierRun A_0)
    {
        if (this.aedw)
        {
            this.aedw = false;
        }

        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        // The array is allocated before this check, but nothing is written when the list is empty.
        if (A_0.wlu().Count <= 0)
        {
            return;
        }

        foreach (BezierSegment2 segment in A_0.wlu())
        {
            points[0] = segment.wmj();
            points[1] = segment.wmk();
            points[2] = segment.wml();
            // The three points of each segment are formatted together by ColorFormatter.qhm and
            // passed with one token.
            this.aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",16), ColorFormatter.qhm(points));
        }
    }

    /// <summary>
    /// Same pattern as RenderPointList, but over the array returned by one() and with a fresh point
    /// array per segment; a pending start is cleared without being written.
    /// </summary>
    public void RenderPointArrays(ArcSegment A_0)
    {
        if (this.aedw)
        {
            this.aedw = false;
        }

        BezierSegment2[] segments = A_0.one();
        for (int i = 0; i < segments.Length; i++)
        {
            System.Drawing.PointF[] points = new System.Drawing.PointF[3];
            points[0] = segments[i].wmj();
            points[1] = segments[i].wmk();
            points[2] = segments[i].wml();
            this.aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",1), ColorFormatter.qhm(points));
        }
    }

    public void RenderImageItem(FrameShape A_0)
    {
        // JPEG bytes are passed through from sxq() without decoding.
        if (A_0.sxr() == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
        {
            this.aeed.dje(A_0.sxq(), A_0.sxk(), A_0.sxn(), A_0.sxm());
            return;
        }

        // A format value of 0 means nothing is drawn and the sxt() marker is not registered.
        if (A_0.sxr() == 0)
        {
            return;
        }

        System.IO.MemoryStream source = new System.IO.MemoryStream(A_0.sxq());
        System.Drawing.Bitmap bitmap = null;
        // A metafile stream loads as a Metafile rather than a Bitmap, so it is first saved as BMP
        // into a second stream, which then loads as a Bitmap.
        if (A_0.sxr() == LanvoDex.General.Paper.Base.FileFormat.Emf || A_0.sxr() == LanvoDex.General.Paper.Base.FileFormat.Wmf)
        {
            System.IO.MemoryStream converted = new System.IO.MemoryStream();
            System.Drawing.Image metafile = System.Drawing.Image.FromStream(source);
            metafile.Save(converted, System.Drawing.Imaging.ImageFormat.Bmp);
            bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(converted);
        }
        else
        {
            bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(source);
        }

        // Bitmaps that are neither 32bpp ARGB nor 32bpp RGB are converted by BitmapFactory.adcq
        // before they are drawn.
        if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            this.aeed.dje(bitmap, A_0.sxk(), A_0.sxn(), A_0.sxm());
        }
        else
        {
            bitmap = BitmapFactory.adcq(bitmap);
            source.Position = 0;
            this.aeed.dje(bitmap, A_0.sxk(), A_0.sxn(), A_0.sxm());
        }

        // The marker is registered only after the image is drawn, and only for non-JPEG images.
        if (A_0.sxt() != null)
        {
            this.RegisterImageRefItem(A_0.sxt());
        }
    }

    public override void AcceptVisitor(XrefTableWriter A_0)
    {
        // The dictionary is written first; it records this object's offset and refers to
        // aedz.dhn() before the builder writes its own content.
        this.WriteFormDictionary(A_0);
        this.aedz.__nb17ef6d19c7a5b1ee83b907c(A_0);
    }

    /// <summary>
    /// The entries are the fixed pair, the Tertiary() and builder references, and the rectangle (0,
    /// 0, aedx, aedy); the aeee entry appears only if a group item was visited.
    /// </summary>
    private void WriteFormDictionary(XrefTableWriter A_0)
    {
        A_0.RecordOffset(this);
        A_0.qhq();
        A_0.qhp(LanvoDex.Annotations.Pdf3DActivation.b("",13), LanvoDex.Annotations.Pdf3DActivation.b("",13));
        A_0.qhp(LanvoDex.Annotations.Pdf3DActivation.b("",13), this.dhj.Tertiary().dhn());
        A_0.qhp(LanvoDex.Annotations.Pdf3DActivation.b("",13), this.aedz.dhn());
        A_0.qhm(LanvoDex.Annotations.Pdf3DActivation.b("",13), new System.Drawing.RectangleF(0, 0, this.aedx, this.aedy));
        if (this.aeee != null)
        {
            A_0.qhk(LanvoDex.Annotations.Pdf3DActivation.b("",13));
            this.aeee.onn(A_0);
        }

        A_0.qho();
        A_0.WriteHeader();
    }

    /// <summary>
    /// Does nothing unless foh holds, and EndTransform checks the same condition, so each jyb(aedz)
    /// here is matched by one jya(aedz).
    /// </summary>
    private void BeginTransform(TransformItem A_0)
    {
        if (!spr6145.foh(A_0))
        {
            return;
        }

        this.dhj.Adapter().jyb(this.aedz);
        if (spr6145.foi(A_0))
        {
            this.dhj.Adapter().jyb(A_0.__nd4735e3a265e16eee03f5971().yla(), this.aedz);
        }

        // For a sub-object, its own matrix is applied, then the sub-object itself, then that
        // matrix inverted, so its matrix does not carry over to later content.
        if (spr6145.foj(A_0))
        {
            if (spr6145.foi(A_0.__n4e07408562bedb8b60ce05c1()))
            {
                this.dhj.Adapter().jyb(A_0.__n4e07408562bedb8b60ce05c1().__nd4735e3a265e16eee03f5971().yla(), this.aedz);
            }

            this.dhj.Adapter().jyb(A_0.__n4e07408562bedb8b60ce05c1(), this.aedz);
            if (spr6145.foi(A_0.__n4e07408562bedb8b60ce05c1()))
            {
                System.Drawing.Drawing2D.Matrix inverse = A_0.__n4e07408562bedb8b60ce05c1().__nd4735e3a265e16eee03f5971().yla();
                inverse.Invert();
                this.dhj.Adapter().jyb(inverse, this.aedz);
            }
        }
    }

    private void EndTransform(TransformItem A_0)
    {
        if (spr6145.foh(A_0))
        {
            this.dhj.Adapter().jya(this.aedz);
        }
    }

    /// <summary>
    /// The token is chosen by which of olc() and ola() are set: both, only olc() (a spr5032 adds
    /// the pattern name from Secondary().iha), or only ola(); if neither is set the result is
    /// empty. When old() is 0, one extra token is added in the both and non-pattern branches.
    /// </summary>
    private string BuildPaintOperator()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (this.aeea.olc() != null && this.aeea.ola() != null)
        {
            builder.Append(this.IsCurrentFigureClosed ? LanvoDex.Annotations.Pdf3DActivation.b("",11) : LanvoDex.Annotations.Pdf3DActivation.b("",11));
            if (this.aeea.old() == 0)
            {
                builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("",11));
            }
        }
        else if (this.aeea.olc() != null)
        {
            if (this.aeea.olc() is spr5032)
            {
                builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("",11));
                spr6093 pattern = this.dhj.Secondary().iha(this.aeea.olc());
                builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("",11) + pattern.dhp() + LanvoDex.Annotations.Pdf3DActivation.b("",11));
            }
            else
            {
                builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("",11));
                if (this.aeea.old() == 0)
                {
                    builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("",11));
                }
            }
        }
        else if (this.aeea.ola() != null)
        {
            builder.Append(this.IsCurrentFigureClosed ? LanvoDex.Annotations.Pdf3DActivation.b("",11) : LanvoDex.Annotations.Pdf3DActivation.b("",11));
        }

        return builder.ToString();
    }

    /// <summary>
    /// aeee is created on the first group, so a renderer that sees no group writes no annotation
    /// entry. Each group's annotation is placed at the adapter-mapped mmi() point and is registered
    /// with Quaternary() twice.
    /// </summary>
    public void VisitGroupItem(GroupItem A_0)
    {
        if (this.aeee == null)
        {
            this.aeee = new spr3209();
        }

        spr4521 annotation = new spr4521(this.dhj, this.dhj.Adapter().jyb(A_0.mmi()), A_0.mmj(), A_0.__nd6d824abba4afde81129c71d());
        this.aeee.Add(annotation.dhn());
        this.dhj.Quaternary().aeek(annotation);
        this.dhj.Quaternary().aeek(A_0.mmj(), annotation.acyr());
    }

    public void RegisterRefItem(RefItem A_0)
    {
        // The target uses syg() minus one (5 gives 4) together with the adapter-mapped jxm()
        // location, and is registered under the jxn() key.
        spr8375 target = new spr8375(this.dhj.Tertiary().syg() - 1, this.dhj.Adapter().jyb(A_0.jxm()));
        this.dhj.Quaternary().aeek(A_0.jxn(), target);
    }

    public void RegisterImageRefItem(PointMarker A_0)
    {
        // The same target construction as RegisterRefItem, handed to Source().dis with the
        // marker's label, number and highlight flag.
        spr8375 target = new spr8375(this.dhj.Tertiary().syg() - 1, this.dhj.Adapter().jyb(A_0.Location));
        this.dhj.Source().dis(A_0.Label, A_0.Number, target, A_0.Highlighted);
    }

    private bool IsCurrentFigureClosed
    {
        get
        {
            // Without a current text item the figure counts as open.
            if (this.aeeb != null)
            {
                return this.aeeb.lhz();
            }

            return false;
        }
    }

    /// <summary>
    /// The whole link is bracketed by jyb(aedz) and jya(aedz), so the djc setting does not carry
    /// over. The jxp and jxq points are each written with a token, followed by one token on its
    /// own.
    /// </summary>
    internal void WriteLinkItem(LinkItem A_0)
    {
        this.dhj.Adapter().jyb(this.aedz);
        this.aeed.djc(A_0.jxr);
        aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",6), ColorFormatter.qhm(A_0.jxp));
        aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",6), ColorFormatter.qhm(A_0.jxq));
        aedz.dhv(LanvoDex.Annotations.Pdf3DActivation.b("",6));
        this.dhj.Adapter().jya(this.aedz);
    }
}
