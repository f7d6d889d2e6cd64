/// <summary>
/// Bundles the settings passed around together: three float arrays plus scalar thresholds, spacing,
/// grid sizes and weighting values. The parameterless constructor leaves every field at its
/// default, with Matrices null and all numbers zero. The full constructor stores each argument in
/// its field and puts the three matrix arguments, in order, into a new three-element array of
/// arrays. No value is range-checked, and the inner arrays are the caller's own arrays, so changes
/// made through either reference are visible to the other.
/// </summary>
internal class RenderParameters
{
    internal float[][] Matrices;

    internal float Threshold;

    internal float Tolerance;

    internal float Spacing;

    internal int Rows;

    internal int Columns;

    internal int Levels;

    internal float Gain;

    internal float Bias;

    internal float Offset;

    internal float Ratio;

    internal float Smoothing;

    internal float Weight;

    public RenderParameters()
    {

    }

    public RenderParameters(float[] matrix0, float[] matrix1, float[] matrix2, float threshold, float tolerance, float spacing, int rows, int columns, int levels, float gain, float bias, float offset, float ratio,
    float smoothing, float weight)
    {

        this.Matrices = new float[3][] { matrix0, matrix1, matrix2 };
        this.Threshold = threshold;
        this.Tolerance = tolerance;
        this.Spacing = spacing;
        this.Rows = rows;
        this.Columns = columns;
        this.Levels = levels;
        this.Gain = gain;
        this.Bias = bias;
        this.Offset = offset;
        this.Ratio = ratio;
        this.Smoothing = smoothing;
        this.Weight = weight;
    }
}
