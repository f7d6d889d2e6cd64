/*
 * Bundles six curve options behind paired getter and setter methods that do no checks, and the
 * constructor passes each argument through its setter.
 */
using System.Drawing;

internal class CurveOptions
{
    private bool isClosed;
    private bool preserveEnds;
    private bool useCorners;
    private int maxIterations;
    private PointF[] anchors;
    private float[] weights;
    
    internal CurveOptions(bool isClosed, bool preserveEnds, bool useCorners, int maxIterations, PointF[] anchors, float[] weights)
    {
        this.IsClosed(isClosed);
        this.PreserveEnds(preserveEnds);
        this.UseCorners(useCorners);
        this.MaxIterations(maxIterations);
        this.Anchors(anchors);
        this.Weights(weights);
    }
    
    /// <summary>
    /// Every flag is false and MaxIterations is 0, while Anchors() and Weights() return null.
    /// </summary>
    internal static CurveOptions CreateDefault()
    {
        return new CurveOptions(false, false, false, 0, null, null);
    }

    internal bool IsClosed()
    {
        return isClosed;
    }

    internal void IsClosed(bool value)
    {
        isClosed = value;
    }

    internal bool PreserveEnds()
    {
        return preserveEnds;
    }

    internal void PreserveEnds(bool value)
    {
        preserveEnds = value;
    }

    internal bool UseCorners()
    {
        return useCorners;
    }

    internal void UseCorners(bool value)
    {
        useCorners = value;
    }

    internal int MaxIterations()
    {
        return maxIterations;
    }

    internal void MaxIterations(int value)
    {
        maxIterations = value;
    }

    internal PointF[] Anchors()
    {
        return anchors;
    }

    /// <summary>
    /// Keeps the caller's array reference, so later changes to that array show through Anchors();
    /// Weights behaves the same way.
    /// </summary>
    internal void Anchors(PointF[] value)
    {
        anchors = value;
    }

    internal float[] Weights()
    {
        return weights;
    }

    internal void Weights(float[] value)
    {
        weights = value;
    }
}
