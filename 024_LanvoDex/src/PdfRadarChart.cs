/*
 * Supplies two colour effects and a radar chart renderer. Each effect maps an input Color2 to a
 * new one using ije().ahma() scaled by 255 and passed through ColorMath.aieo, and its
 * parameterless override returns a fresh instance of its own type. RadarChartRenderer draws each
 * series as a closed polygon and picks fill, outline and marker drawing from the series'
 * RadarStyle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ChannelOffsetEffect : EffectBase
{
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 A_0)
    {
        // Only the second component changes: ahma 0.5 adds aieo(127.5) to zyc, while the other
        // three pass through.
        return new Color2(A_0.zyb(), A_0.zyc() + ColorMath.aieo(255.0 * ije().ahma()), A_0.zyd(), A_0.zye());
    }

    protected override EffectBase __n4e07408562bedb8b60ce05c1()
    {
        return new ChannelOffsetEffect();
    }

}

internal class AlphaEffect : EffectBase
{
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 A_0)
    {
        // The scaled value goes in as the first constructor argument alongside the original
        // colour.
        return new Color2(ColorMath.aieo(255.0 * ije().ahma()), A_0);
    }

    protected override EffectBase __n4e07408562bedb8b60ce05c1()
    {
        return new AlphaEffect();
    }
}

internal partial class RadarChartRenderer : ChartRendererBase
{
    public RadarChartRenderer(ChartHost A_0) : base(A_0)
    {
        series = (spr6426)(A_0);
    }

    #region Properties
    private bool IsMarker
    {
        get { return series.adpv() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Marker; }
    }

    private bool IsFilled
    {
        get { return series.adpv() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Filled; }
    }
    #endregion

    #region Override methods
    internal override void DrawSeries(ChartCanvas A_0, ChartContext A_1)
    {
        foreach (ChartSeriesData ser in series.ikq())
        {
            PointF[] pts1 = A_0.__nef2d127de37b942baad06145(ser);
            // The first point is appended after the last to close the shape: five points become
            // six.
            PointF[] pts = new PointF[pts1.Length + 1];
            pts1.CopyTo(pts, 0);
            pts[pts.Length - 1] = pts[0];
            spr4965.__n6b86b273ff34fce19d6b804e(pts, A_1, ser, IsFilled, ser.aotg());

            // Markers are drawn only for the Marker style.
            if (IsMarker)
                spr4965.__n5feceb66ffc86f38d952786c(pts, A_1, ser);

            BarLabel[] textsys = BarLabel.aosi(ser, (ChartHost)series, A_1, pts);
            __n5feceb66ffc86f38d952786c(textsys);
        }
    }

    protected override void DrawFill(ChartLabelCollection A_0, ChartContext A_1)
    {
        // Non-filled styles draw through spr4965, passing IsMarker; the Filled style uses the base
        // behaviour.
        if (!IsFilled)
        {
            spr4965.__n6b86b273ff34fce19d6b804e((ChartHost)series, IsMarker, A_0, A_1);
        }
        else
        {
            base.__n5feceb66ffc86f38d952786c(A_0, A_1);
        }
    }

    protected override void DrawOutline(ChartLabelCollection A_0, ChartContext A_1)
    {
        if (!IsFilled)
        {
            spr4965.__n5feceb66ffc86f38d952786c((ChartHost)series, IsMarker, A_0, A_1);
        }
        else
        {
            base.__n6b86b273ff34fce19d6b804e(A_0, A_1);
        }
    }
    #endregion
}
