internal class ProportionalScaler : IBlend
{
    public double __n5feceb66ffc86f38d952786c(double value, double numerator, double denominator)
    {
        return value * numerator / denominator;
    }
}
