/// <summary>
/// Returns the Euclidean length of the vector (x, y, z).
/// </summary>
internal class VectorMath : MathBase
{
    public double __n5feceb66ffc86f38d952786c(double x, double y, double z)
    {
        return System.Math.Sqrt(x * x + y * y + z * z);
    }
}
