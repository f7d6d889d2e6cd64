/// <summary>
/// Converts angles between degrees and radians, multiplying or dividing by pi over 180.
/// </summary>
internal struct AngleConverter
{
    internal static double ToRadians(double A_0)
    {
        return 0.017453292519943295 * A_0;
    }

    internal static double ToDegrees(double A_0)
    {
        return 180.0 * A_0 / System.Math.PI;
    }
}
