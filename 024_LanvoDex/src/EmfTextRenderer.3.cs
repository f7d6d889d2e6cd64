/*
 * Converts a bitmap given as native header and pixel pointers into a Bitmap, records a vertical
 * band on the brush for offset images, draws it to the canvas, then disposes it; ComputeArcDegrees
 * turns a slope's sine into degrees.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

partial class EmfTextRenderer:EmfRenderBase
{
	void DrawImage
	( int headerSize, uint bitsSize,
	  nint header, nint bits,
	  RectangleF destRect,
	  RectangleF srcRect,
	  RASTER_CODE rasterCode,
	  int usage )
	{
		Bitmap bitmap = null;

		if( headerSize > 0 && bitsSize > 0
			&& destRect.Width > 0 && destRect.Height > 0 )
		{
			bitmap = CreateBitmap
			( headerSize,  bitsSize,
			  header, bits,  usage );
		}

		// A band is added only for a positive height and a nonzero top, e.g. top 40 and height 10.
		if( destRect.Height > 0 && destRect.Location.Y != 0 )
		{
			PointF location = destRect.Location;
			VerticalBand band = new VerticalBand( location.Y,
				destRect.Height );
			Brush().AddBand( band );
		}

		SolidBrush solid = DeviceContext().CurrentBrush()
		  as SolidBrush;
		// A solid brush with alpha 0 selects the overload without brush or raster code.
		if( solid != null && solid.Color.A == 0 )
		{
			Canvas().DrawImage( bitmap, destRect, srcRect,
			  GraphicsUnit.Pixel );
		}
		else
		{
			Canvas().DrawImage( bitmap,
			  DeviceContext().CurrentBrush(),
			  destRect, srcRect,  ( uint )rasterCode );
		}

		if( bitmap != null )
		{
			bitmap.Dispose();
		}
	}
	float ComputeArcDegrees( SlopeSource source )
	{
		float sin = source.Slope.Sine;
		double sine = sin;
		// Asin returns radians in [-π/2, π/2], so a sine of 0.5 yields 30 degrees.
		double radians = Math.Asin
		 ( sine );
		float angle = ( float )( radians * 180 / ( Math.PI ) );
		return angle;
	}
}
