/// <summary>
/// Plain data holder for a set of numeric mesh settings: three float arrays gathered into Matrices,
/// plus scalar floats and ints. The full constructor copies each argument into its field in order.
/// The empty constructor leaves Matrices null and every number at zero.
/// </summary>
internal class MeshParameters
{
    internal float[][] Matrices;
    internal float Threshold;
    internal float Scale;
    internal float Offset;
    internal int Depth;
    internal int Steps;
    internal int Rounds;
    internal float Ratio;
    internal float Tolerance;
    internal float Limit;
    internal float Weight;
    internal float Bias;
    internal float Gain;

    public MeshParameters()
    {
    }

    public MeshParameters(float[] matrix0, float[] matrix1, float[] matrix2, float threshold, float scale, float offset, int depth, int steps, int rounds, float ratio, float tolerance, float limit, float weight, float bias, float gain)
    {
        Matrices = new float[][]{matrix0, matrix1, matrix2};
        Threshold = threshold;
        Scale = scale;
        Offset = offset;
        Depth = depth;
        Steps = steps;
        Rounds = rounds;
        Ratio = ratio;
        Tolerance = tolerance;
        Limit = limit;
        Weight = weight;
        Bias = bias;
        Gain = gain;
    }
}
