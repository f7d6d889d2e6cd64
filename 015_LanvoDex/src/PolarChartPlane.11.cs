/*
 * Maps angle/value pairs onto a circular plot and draws its spokes, ring gridlines and tick
 * labels. The angle comes from axis jnj, where 360 degrees are spread over jnj.gca() units, and
 * the distance comes from axis jnq, where Radius is spread over jnq.gca() units; each is first
 * offset by its axis's ᜋ(). Every drawing method finds its points through GetPlotPoint.
 * MeasureLayout grows the jnw, jny, jnz and jnv offsets so angular labels fit, then BalanceMargins
 * evens them; Center() reads jnw and jnz, so points mapped before measuring land elsewhere.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlane
{

    #region ctors

    internal PolarChartPlane(
        ChartAxis pAxis1, ChartAxis pAxis2, 
        ChartArea pDmlChartAxisEntities, 
        RectangleF pRect, bool pAngularAxisRenderFirst
    )
        : base(pAxis1, pAxis2, pDmlChartAxisEntities, pRect)
    {

        ᜂ(pAngularAxisRenderFirst);

    }

    #endregion ctors

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    #region ==== Sizes
    internal float Radius
    {
        get
        {
            // Takes the smaller of ᜢ() and ᜤ() and halves it so the circle fits both ways; with
            // ᜢ()=300 and ᜤ()=200 the radius is 100.
            if (!(ᜢ() > ᜤ())) return ᜢ() / 2f;
            return ᜤ() / 2f;
        }
    }
    #endregion ==== Sizes

    #region ==== Positions

    #region Categories

    private float CategoryStep
    {
        get
        {
            // Spreads the radius over the gaps between jnq's labels: Radius 100 with 5 labels
            // gives 25 per gap.
            return Radius / 
                (jnq.gbz().Length - 1);
        }
    }

    private int CategoryStep2
    {
        get
        {
            return IndexHelper.ᜀ(CategoryStep, jnq.gbx(), jnl);
        }
    }

    #endregion Categories

    #region Values

    private float ValueStep
    {
        get
        {
            // Pixels per value unit along a spoke; Radius 100 with jnq.gca() of 4 gives 25.
            return Radius / jnq.gca();
        }
    }

    #endregion Values

    #region Angles

    private float AngleStep
    {
        get
        {
            // Degrees per angular unit; a jnj.gca() of 12 gives 30 degrees.
            return 360f / jnj.gca();
        }
    }

    #endregion Angles

    #endregion ==== Positions

    #region ==== Points on Plot Area
    public override PointF MapToPoint(float pValue, float pX)
    {
        float lAngle;
        float lValue;

        // jnr swaps which argument is the angle and which is the distance, so the caller's
        // value/category order is kept.
        if (jnr) {
            lAngle = pValue;
            lValue = pX;
        } else {
            lAngle = pX;
            lValue = pValue;
        }
        return GetPlotPoint(lAngle, lValue);
    }

    private PointF GetPlotPoint(float pAngle, float pValue)
    {
        // Both inputs are shifted by their axis's ᜋ(), so the ᜋ() value maps to angle 0 or to the
        // centre.
        pAngle = -jnj.ᜋ() + pAngle; 
        pValue = -jnq.ᜋ() + pValue;

        // A zero distance returns the centre directly; that avoids building an arc on a zero-size
        // ellipse.
        if (MathHelper.ᜀ(pValue)) return Center();

        var lFlatAngle = pAngle * AngleStep;
        var lFlatPxRadius = pValue * ValueStep;

        var lCenter = Center();

        var lEllipse = new RectangleF(
            lCenter.X - lFlatPxRadius, lCenter.Y - lFlatPxRadius,
            lFlatPxRadius * 2, lFlatPxRadius * 2
        );
        // The arc lies on a circle of the point's pixel radius, starts at -90 degrees and sweeps
        // the scaled angle; the point is read from the arc's ᜀ() result.
        var lNullSimpleArc = new ArcGeometry(lEllipse, -90d, lFlatAngle);

        var lPoint = lNullSimpleArc.ᜀ();

        return lPoint;
    }
    #endregion ==== Points on Plot Area

    #region ==== Points on Plot sByType

    #region angular

    public override PointF Center()
    {
        return new PointF(
            jnw + ᜢ() / 2f,
            jnz + ᜤ() / 2f
        );
    }

    #endregion angular

    #endregion ==== Points on Plot sByType

    #region ==== Axis draw
    protected override void DrawSeries()
    {
        var lCenter = Center();
        // For each angular label, draws a line from the centre to that angle at distance
        // jnq.gcb(), then draws the label as an angular one.
        foreach (var lTickLabel in jnj.gbz())
        {
            var lTickPxPoint = GetPlotPoint(lTickLabel.ᜀ(), jnq.gcb());
            ᜀ(
                lCenter,
                lTickPxPoint,
                jnq.ᜊ()
            );

            DrawLabel(lTickLabel, false);
        }
    }
    protected override void DrawCategoryLabels()
    {
        for (int i = 0; i < jnq.gbz().Length; i++)
        {
            // Only every CategoryStep2-th radial label is drawn; index 0 always passes.
            if (i % CategoryStep2 != 0) continue;
            DrawLabel(jnq.gbz()[i], true);
        }
    }

    protected override void DrawLabel(CategoryLabel pTickLabel, bool pValueTick)
    {
        ChartAxis lAxis = pValueTick ? jnq : jnj;
        // A radial label sits on the spoke at angle jnj.gcb(); an angular label sits at distance
        // jnq.gcb().
        float lAngle = pValueTick ? jnj.gcb() : pTickLabel.ᜀ();
        float lValue = pValueTick ? pTickLabel.ᜀ() : jnq.gcb();

        PointF lTickPoint = GetPlotPoint(lAngle, lValue);
        PointF lLabelCenter = lTickPoint;

        TextElement lTShape = pTickLabel.ᜀ(jnl.ᜆ(), lAxis.gbx(), lAxis.ᜊ(), jnl);
        RectangleF lTickTextSize = lTShape.ᜁ();

        #region approx loc rules

        if (pValueTick)
        {
            // Radial labels go left of their tick by their width plus jnn and are centred
            // vertically on it.
            lLabelCenter = new PointF(
                lTickPoint.X - (lTickTextSize.Width + jnn),
                lTickPoint.Y - lTickTextSize.Height / 2f
            );
        }
        else
        {
            float lFlatAngle = (pTickLabel.ᜀ() - jnj.ᜋ()) * AngleStep;

            // Angular labels are placed by quadrant: above at 0, right between 0 and 180, below at
            // 180, left between 180 and 360. Any other angle leaves the text at the tick point.
            if (lFlatAngle == 0)
            {
                lLabelCenter = new PointF(
                    lTickPoint.X - lTickTextSize.Width / 2f,
                    lTickPoint.Y - (lTickTextSize.Height + jnm)
                );
            }
            else if (lFlatAngle > 0 && lFlatAngle < 180)
            {
                lLabelCenter = new PointF(
                    lTickPoint.X + jnm,
                    lTickPoint.Y - lTickTextSize.Height / 2f
                );
            }
            else if (lFlatAngle == 180)
            {
                lLabelCenter = new PointF(
                    lTickPoint.X - lTickTextSize.Width / 2f,
                    lTickPoint.Y + jnm
                );
            }
            else if (lFlatAngle > 180 && lFlatAngle < 360)
            {
                lLabelCenter = new PointF(
                    lTickPoint.X - lTickTextSize.Width - jnm,
                    lTickPoint.Y - lTickTextSize.Height / 2f
                );
            }
        }

        #endregion approx loc rules
        lTShape.ᜀ().ᜀ().ᜀ(lLabelCenter.X, lLabelCenter.Y);
        jnl.ᜄ().ᜁ(lTShape.ᜀ());
    }

    protected override void Initialize()
    {
    }

    protected override void DrawAxes()
    {
        // Minor gridlines, if present, are drawn before major ones.
        if (jnq.ᜩ() != null)
        {
            DrawGridlines(false);
        }
        if (jnq.gbr() != null)
        {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool pMajor)
    {
        CategoryLabel[] lTickLabels = pMajor ? jnq.gbz() : jnq.ᜥ();
        ᲅ lLines = pMajor ? jnq.gbr() : jnq.ᜩ();
        foreach (var lTickLabel in lTickLabels)
        {
            // Each gridline ring gets one waypoint per angular label, all at the same radial
            // value, so the ring is a polygon with one corner per spoke.
            PointF[] lWaypoints = new PointF[jnj.gbz().Length];
            for (int i = 0; i < jnj.gbz().Length; i++)
            {
                CategoryLabel lTickTitle = jnj.gbz()[i];
                lWaypoints[i] = GetPlotPoint(lTickTitle.ᜀ(), lTickLabel.ᜀ());
            }
            ᜁ(lWaypoints, lLines, pMajor);
        }
    }

    #endregion ==== Axis draw

    #region ==== Bounds calc
    protected override void MeasureLayout()
    {
        // The top offset starts at jnu plus jnm; the per-label checks below can only raise the
        // other offsets, never lower them.
        float lTop = jnu + jnm;
        jnz = lTop;
        foreach (CategoryLabel lTickLabel in jnj.gbz())
        {
            float lAngle = (lTickLabel.ᜀ() - jnj.ᜋ()) * AngleStep;
            double lRadians = MathHelper.ᜄ(lAngle);
            TextElement lTShape = lTickLabel.ᜀ(jnl.ᜆ(), jnj.gbx(), jnj.ᜊ(), jnl);
            float lLabelWidth = lTShape.ᜁ().Width + jnm;

            if (lAngle == 0 || lAngle == 180)
            {
                // A label at 0 or 180 degrees is centred on its spoke, so half its width beyond
                // the radius is needed on both sides.
                jnw = Math.Max(jnw, lLabelWidth / 2f - Radius);
                jny = Math.Max(jny, lLabelWidth / 2f - Radius);
            }

            // The label width minus the gap between the circle's edge and the tick's horizontal
            // reach. With width 40 and Radius 100, 90 degrees gives 40 - (100 - 100) = 40, while
            // 30 degrees gives 40 - 50 = -10, which adds nothing.
            float lOverhang = lLabelWidth - (Radius - (float)Math.Abs(Math.Sin(lRadians)) * Radius);
            if (lAngle > 0 && lAngle < 180)
            {
                jny = Math.Max(jny, lOverhang);
            }
            else if (lAngle > 180 && lAngle < 360)
            {
                jnw = Math.Max(jnw, lOverhang);
            }

            // The offset is lTop minus the tick's depth below the top. With lTop 10, Radius 100
            // and angle 0, that is 10 - 200 = -190.
            float lBottom = lTop - (Radius + (float)Math.Cos(lRadians) * Radius);
            jnv = Math.Max(jnv, lBottom);
        }
        BalanceMargins();
    }

    private void BalanceMargins()
    {
        float lHorizontal = (jnt.Width - Radius * 2f) / 2f;
        float lVertical = (jnt.Height - Radius * 2f) / 2f;

        // If neither side needs more than half the spare width, both are set to it; Width 400 and
        // Radius 100 give 100 per side. The vertical check below does the same with the height.
        if (jnw < lHorizontal && jny < lHorizontal)
        {
            jnw = lHorizontal;
            jny = lHorizontal;
        }
        if (jnz < lVertical && jnv < lVertical)
        {
            jnz = lVertical;
            jnv = lVertical;
        }
    }
    #endregion ==== Bounds calc
}
