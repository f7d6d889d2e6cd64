using System.Drawing;

/// <summary>
/// Builds rotation matrices from an element's OffsetX (its rotation), read in radians and converted to degrees.
/// </summary>
internal class LabelPositionFactory {

    public static TransformMatrix CreateOffset(ChartElement element) {
        TransformMatrix matrix = new TransformMatrix();
        matrix.ᜀ((float)MathUtil.RadiansToDegrees(element.OffsetX));
        return matrix;
    }

    /// <summary>
    /// Same rotation, but about the given point rather than the origin.
    /// </summary>
    public static TransformMatrix CreateOffsetAt(ChartElement element, PointF point) {
        TransformMatrix matrix = new TransformMatrix();
        matrix.ᜀ((float)MathUtil.RadiansToDegrees(element.OffsetX), point);
        return matrix;
    }
}
