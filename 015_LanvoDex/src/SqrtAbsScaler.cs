/// <summary>
/// Maps a value to the square root of its magnitude; -9 gives 3.
/// </summary>
internal class SqrtAbsScaler : ScaleFunction {
    public double SqrtAbs(double value) {
        return System.Math.Sqrt(System.Math.Abs(value));
    }
    public SqrtAbsScaler() {
    }
}
