internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Returns the first sector whose range (start mod 360, start mod 360 plus sweep] holds the
    /// angle, retrying at angle plus 360 for sectors crossing 360, else -1.
    /// </summary>
    private static int FindSectorIndex(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int i = 0; i < startAngles.Length; i++)
        {
            if (angle > startAngles[i] % 360 && angle <= startAngles[i] % 360 + sweepAngles[i])
                return i;
        }
        angle += 360;
        for (int i = 0; i < startAngles.Length; i++)
        {
            if (angle > startAngles[i] % 360 && angle <= startAngles[i] % 360 + sweepAngles[i])
                return i;
        }
        return -1;
    }
}
