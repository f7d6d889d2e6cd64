/// <summary>
/// Returns the second argument when the first is positive, otherwise the third, so zero also picks
/// the third.
/// </summary>
internal class ConditionalSelector : IBlend
{
    public double Blend(double A, double A_1, double A_2)
    {
        return A > 0 ? A_1 : A_2;
    }
}
