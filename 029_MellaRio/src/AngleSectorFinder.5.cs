internal partial struct AngleSectorFinder
{
    private static int FindSectorIndex(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int i = 0; i < startAngles.Length; i++)
        {
            // Start is exclusive and end inclusive; the sweep is not wrapped, so a full
            // circle keeps its width.
            if (angle > startAngles[i] % 360.0 && angle <= startAngles[i] % 360.0 + sweepAngles[i])
            {
                return i;
            }
        }

        // Catches slices ending past 360: start 300, sweep 90 matches angle 30 as 390.
        angle += 360.0;
        for (int j = 0; j < startAngles.Length; j++)
        {
            if (angle > startAngles[j] % 360.0 && angle <= startAngles[j] % 360.0 + sweepAngles[j])
            {
                return j;
            }
        }

        return -1;
    }
}
