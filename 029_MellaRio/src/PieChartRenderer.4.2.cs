internal partial struct PieChartRenderer
{
    /// <summary>
    /// Returns the first arc whose range, from its start modulo 360 (excluded) to that plus its
    /// sweep, contains the angle, or -1 if none does.
    /// </summary>
    private static int FindArcIndex(double[] starts, double[] sweeps, double angle)
    {
        for (int a = 0; a < starts.Length; a++)
        {
            if (angle > starts[a] % 360.0 && angle <= starts[a] % 360.0 + sweeps[a])
            {
                return a;
            }
        }
        // Retry one turn higher so arcs crossing 360 still match: start 350, sweep 20 covers angle
        // 5 as 365.
        angle += 360.0;
        for (int b = 0; b < starts.Length; b++)
        {
            if (angle > starts[b] % 360.0 && angle <= starts[b] % 360.0 + sweeps[b])
            {
                return b;
            }
        }
        return -1;
    }
}
