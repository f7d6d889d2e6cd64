/*
 * Builds a star-like outline that alternates between points on the frame's ellipse and points on a
 * smaller inner ellipse. The inner ellipse's size comes from the shape's first geometry
 * adjustment, or from a default when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcRingShape : ShapeBase
{
	internal ArcRingShape( Canvas shp, float width, float height, ShapeStyle ownerObject ) : base( shp, width, height, ownerObject )
	{
		
	}
	internal override GraphicsPath GetSpFulcrumPath( RectangleF Frame )
	{
		// Both branches reduce to Frame.Height times the adjustment over 100000, since the minimum
		// is the height when the frame is wider and the maximum is the height otherwise.
		float adjustment;
		//Adjustment
		if ( ShapeContext.Geometry != null && ShapeContext.Geometry.Adjustments.Count > 0 )
		{
			if( Frame.Width > Frame.Height )
				adjustment = (float)(Math.Min(Frame.Width, Frame.Height) * System.Convert.ToSingle(ShapeContext.Geometry.Adjustments[0]) / 100000f);
			else
				adjustment = (float)(Math.Max(Frame.Width, Frame.Height) * System.Convert.ToSingle(ShapeContext.Geometry.Adjustments[0]) / 100000f);
		}
		else
		{
			if( Frame.Width > Frame.Height )
				adjustment = (float)(Math.Min(Frame.Width, Frame.Height) * 38542 / 100000f);
			else
				adjustment = (float)(Math.Max(Frame.Width, Frame.Height) * 38542 / 100000f);
		}
		// fhd works out to 2 * adjustment and fwd keeps the frame's aspect ratio. For example,
		// height 100, width 200 and the default give flo 11.458, fhd 77.084 and fwd 154.168.
		float flo = Frame.Height / 2 - adjustment; 
		float fhd = Frame.Height - 2 * flo;  
		float fwd = fhd * Frame.Width / Frame.Height;  
		GraphicsPath graphicsPath = new GraphicsPath();
		int count = 3;   
		PointF[] gPts = new PointF[ count ]; 
		// Each of the 32 steps of 11.25 degrees adds an outer point, an inner point at the
		// half-step and the next outer point, and the last step ends back at 0 degrees. Sine is
		// subtracted because screen y grows downward.
		for ( int i = 0; i < 32; i++ )
		{
			gPts[0] = new PointF( (int)(Frame.Left + Frame.Width / 2 + Math.Cos( AngleConverter.ToRadians( i * 11.25 )) * Frame.Width / 2), (int)( Frame.Top + Frame.Height / 2 +  - Math.Sin(AngleConverter.ToRadians( i * 11.25 ) ) * Frame.Height / 2) );
			gPts[2] = new PointF( (int)(Frame.Left + Frame.Width / 2 + Math.Cos( AngleConverter.ToRadians( (i + 1) * 11.25 ) ) * Frame.Width / 2), (int)( Frame.Top + Frame.Height / 2 +  - Math.Sin(AngleConverter.ToRadians( (i + 1) * 11.25 ) ) * Frame.Height / 2) );
			gPts[1] = new PointF( (int)(Frame.Left + Frame.Width / 2 + Math.Cos( AngleConverter.ToRadians( 5.625 + i * 11.25) ) * fwd / 2), (int)( Frame.Top + Frame.Height / 2 +  -Math.Sin( AngleConverter.ToRadians( 5.625 + i * 11.25 ) ) * fhd / 2) );

			graphicsPath.AddLine( gPts[0], gPts[1] );
			graphicsPath.AddLine( gPts[1], gPts[2] );
		}

		return graphicsPath;
	}
}
