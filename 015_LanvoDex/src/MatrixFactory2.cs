/*
 * Builds a new TransformMatrix and calls agyn on it with the float value of MathHelper.afry
 * applied to the series' agtb value; the second method also passes a point.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfRecords;

internal class MatrixFactory2
{
    public static TransformMatrix CreateScaleMatrix(ChartSeries2 series)
    {
        TransformMatrix retVal = new TransformMatrix();
        retVal.agyn((float)MathHelper.afry(series.agtb()));
        return retVal;
    }

    public static TransformMatrix CreateScaleMatrixAt(ChartSeries2 series, PointF point)
    {
        TransformMatrix retVal = new TransformMatrix();
        retVal.agyn((float)MathHelper.afry(series.agtb()), point);
        return retVal;
    }
}
