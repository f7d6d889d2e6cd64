/*
 * Returns length times the sine of the angle after converting the angle to radians; in degrees, 10
 * at 30 gives 5.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;

namespace LanvoDex.Fonts
{
	internal class SineProjection : ProjectionBase
	{
		public double Compute(double length, double angle)
		{
			angle = AngleUtils.ToRadians(angle);
			return length * Math.Sin(angle);
		}
	}
}
