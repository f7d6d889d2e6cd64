/// <summary>
/// Evaluate returns whenPositive only if condition exceeds zero; zero, negatives and NaN return
/// otherwise.
/// </summary>
internal class PositiveSelector : MathBase
{
    public double Evaluate(double condition, double whenPositive, double otherwise) {
        if (condition > 0.0) {
            return whenPositive;
        }

        return otherwise;
    }
}
