using System;

internal class VectorLength : Calculator
{
    /// <summary>
    /// 计算空间向量的模
    /// </summary>
    /// <param name="dx">x偏移量</param>
    /// <param name="dy">y偏移量</param>
    /// <param name="dz">z偏移量</param>
    public double Magnitude(double dx, double dy, double dz)
    {
        // For (1,2,2) the length is sqrt(9) = 3.
        return Math.Sqrt(dx * dx + dy * dy + dz * dz);
    }
}
