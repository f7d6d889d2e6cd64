/*
 * Renders a layout element into a ChartSeriesElement group. The group holds the element's own
 * content first and then its laid-out children. Content is an embedded image when the fill reports
 * an EMF or WMF format; otherwise it is a path built by the builder. Image content is rotated
 * about its centre, moved to the element's X/Y, and mapped from the measurer's clip rectangle onto
 * the element bounds.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Base;

internal partial class PaperRenderer : LayoutRenderer
{
    public BoxLayout Measurer
    {
        get
        {
            return this.aakz;
        }
        set
        {
            this.aakz = value;
        }
    }

    public override PathElement2 Render(RenderContext3 A_0)
    {
        PathElement2 d;
        // ndr here is paired with nds in the finally block, so the pairing holds even if building
        // throws.
        A_0.xuy().ndr(this.GetContext());
        try
        {
            ElementScaler i = this.BuildHost(A_0);
            i.IsReady(true);
            ChartSeriesElement k = this.GetBuilder().snq(i);
            PathElement2 j = this.CreateContent(i);
            // CreateContent may return null, for example when the builder yields no path; the
            // group is then returned without its own content.
            if (j != null)
                k.hvg(0, j);
            this.LayoutChildren(A_0.xuy(), k);
            d = k;
        }
        finally
        {
            A_0.xuy().nds();
        }

        return d;
    }

    private PathElement2 CreateContent(ElementScaler A_0)
    {
        ChartElementLayout j = A_0.Context();

        switch (this.Measurer.GetFill().xuo(j.Document()))
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                return this.CreateMetafileContent(A_0);
        }

        return this.CreatePath(A_0);
    }

    private PathElement2 CreateMetafileContent(ElementScaler A_0)
    {
        ChartElementLayout j = A_0.Context();
        byte[] k = this.Measurer.GetFill().xup(j.Document());
        Element2 l = this.GetContext();
        RectangleF m = l.Bounds();
        EmbeddedImage n = new EmbeddedImage(m.Location, m.Size, k);
        ItemTransformer.TransformItems(n, this.Measurer.GetFill().xup(), A_0.Context());
        return this.WrapImage(n, l, m);
    }

    private PathElement2 WrapImage(EmbeddedImage A_0, Element2 A_1, RectangleF A_2)
    {
        ChartSeriesElement d = new ChartSeriesElement();
        d.hvi(A_0);
        PointF j = RectangleGeometry2.GetCenter(new System.Drawing.RectangleF(0, 0, ((float)(A_2.Width)), ((float)(A_2.Height))));
        d.Data(new TransformMatrix());
        // The rotation by Fill().akai() is about the centre of a rectangle of the image's size at
        // the origin, before the translation to X/Y is appended.
        d.Effect().ahbe(((float)(A_1.Fill().akai())), j);
        d.Effect().ahbe(((float)(A_1.X())), ((float)(A_1.Y())), System.Drawing.Drawing2D.MatrixOrder.Append);
        RectangleF k = this.Measurer.ClipToBounds(A_0.GetSize().Width, A_0.GetSize().Height);
        TransformMatrix l = TransformMatrix.ahbe(k, A_2);

        // The clip mapping and clip path are added only when ahav() is false for the computed
        // matrix.
        if (!l.ahav())
        {
            d.Effect().ahbe(l, System.Drawing.Drawing2D.MatrixOrder.Append);
            d.Parent(PathGeometry2.FromRect2(k));
        }

        return d;
    }

    private PathGeometry2 CreatePath(ElementScaler A_0)
    {
        ChartElementLayout j = A_0.Context();
        PathGeometry2 k = this.GetBuilder().snp(A_0);

        if (k != null)
        {
            bool l = this.Measurer.GetIsClipped();

            try
            {
                // IsClipped is forced to true only while the default style is read, and the
                // earlier value is restored even if GetDefault throws.
                this.Measurer.SetIsClipped(true);
                k.Style(this.Measurer.GetDefault(j));
            }
            finally
            {
                this.Measurer.SetIsClipped(l);
            }
        }

        return k;
    }
}
