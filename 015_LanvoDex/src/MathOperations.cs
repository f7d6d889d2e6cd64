/// <summary>
/// Apply returns the larger of two doubles; ties or NaN yield second.
/// </summary>
internal class MathOperations : MathBase {
    public double Apply(double first, double second) {
        if (!(first > second)) {
            return second;
        }
        return first;
    }
}
