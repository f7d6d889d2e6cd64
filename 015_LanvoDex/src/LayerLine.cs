/*
 * Renders one straight line given by jdw, jdx, jdy and jdz as two endpoints in jec, together with
 * a four-point region in the PS brush layer jeb whose far edge lies at jdu or jdv. RenderLine
 * handles three cases: jdz zero (vertical), jdy zero (horizontal), or a sloped line solved at the
 * left and right edges.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;

internal class LayerLine : PathElement
{
    public LayerLine(float x1, float y1, float x2, float y2, float x3, float y3, Color color)
        : base(x1, y1, x2, y2, x3, y3, color)
    {
        // The layer is created once per element and reused on every RenderLine call.
        this.jeb = LayerFactory.CreateBrushLayer(LayerType.PS);
    }

    public override void RenderLine(FillPathBatch batch, float width, float height, bool addBrushes)
    {
        // jec must hold at least two points, because indexes 0 and 1 are written in every branch.
        if (this.jdz == 0f)
        {
            this.jec[0] = new PointF(this.jdw, 0f);
            this.jec[1] = new PointF(this.jdw, height);
            this.jeb.__n7902699be42c8a8e46fbbb45(this.jdw, 0f);
            this.jeb.__n2c624232cdd221771294dfbb(this.jdw, height);
            this.jeb.__n2c624232cdd221771294dfbb(this.jdu, height);
            this.jeb.__n2c624232cdd221771294dfbb(this.jdu, 0f);
        }
        else if (this.jdy == 0f)
        {
            this.jec[0] = new PointF(0f, this.jdx);
            this.jec[1] = new PointF(width, this.jdx);
            this.jeb.__n7902699be42c8a8e46fbbb45(0f, this.jdx);
            this.jeb.__n2c624232cdd221771294dfbb(width, this.jdx);
            this.jeb.__n2c624232cdd221771294dfbb(width, this.jdv);
            this.jeb.__n2c624232cdd221771294dfbb(0f, this.jdv);
        }
        else
        {
            // The line is treated as jdy·x + jdz·y + constant = 0, solved for y at x = 0 and x =
            // width. For example, with jdy = 1, jdz = 2, constant = −10 and width = 4, startY = 5
            // and endY = −(−10 + 4) / 2 = 3.
            float constant = this.jed(this.jdw, this.jdx, this.jdy, this.jdz);
            float startY = -constant / this.jdz;
            float endY = -(constant + width * this.jdy) / this.jdz;
            this.jec[0] = new PointF(0f, (float)Math.Round((double)startY));
            this.jec[1] = new PointF(width, (float)Math.Round((double)endY));
            // The region's edge is shifted by one unit off the line, up when jdv is nonzero and
            // down when it is zero. It then closes along y = jdv.
            if (this.jdv != 0f)
            {
                this.jeb.__n7902699be42c8a8e46fbbb45(0f, startY - 1f);
                this.jeb.__n2c624232cdd221771294dfbb(width, endY - 1f);
                this.jeb.__n2c624232cdd221771294dfbb(width, this.jdv);
                this.jeb.__n2c624232cdd221771294dfbb(0f, this.jdv);
            }
            else
            {
                this.jeb.__n7902699be42c8a8e46fbbb45(0f, startY + 1f);
                this.jeb.__n2c624232cdd221771294dfbb(width, endY + 1f);
                this.jeb.__n2c624232cdd221771294dfbb(width, this.jdv);
                this.jeb.__n2c624232cdd221771294dfbb(0f, this.jdv);
            }
        }
        // The two brushes are added in a fixed order: first the layer's result, then a solid brush
        // in colour jea.
        if (addBrushes)
        {
            batch.PathBrushes.Add(this.jeb.__n6f4b6612125fb3a0daecd279());
            batch.PathBrushes.Add(new SolidPaintBrush(ArgbColor.FromColor(jea)));
        }
    }
}
