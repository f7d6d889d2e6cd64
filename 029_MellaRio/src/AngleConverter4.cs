/*
 * Converts angles between degrees and radians: degrees are multiplied by a constant factor, and
 * radians are scaled by 180 over pi.
 */
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal struct AngleConverter4
{
	internal static double DegreesToRadians(double degrees)
	{
		return 0.017453292519943295 * degrees;
	}

	internal static double RadiansToDegrees(double radians)
	{
		return 180d * radians / 3.141592653589793;
	}

}
