/// <summary>
/// Returns value plus addend minus subtrahend; for example, 5, 3 and 2 give 6.
/// </summary>
internal class AddSubtractFunction : TernaryFunction
{
    public double Evaluate(double value, double addend, double subtrahend)
    {
        return value + addend - subtrahend;
    }
}
