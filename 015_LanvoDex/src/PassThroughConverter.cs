/// <summary>
/// Scaler that returns every value unchanged, so scaling has no effect.
/// </summary>
internal class PassThroughConverter : IScaler
{
    public double Scale(double value)
    {
        return value;
    }
}
