/// <summary>
/// Returns the magnitude by multiplying negatives by -1; zero and NaN come back unchanged.
/// </summary>
internal class AbsoluteValueFunction : IValueTransform {
    public double Transform(double value) {
        if (value < 0) {
            return -1*value;
        }
        return value;
    }
}
