/*
 * Builds a closed outline of two stacked horizontal bands, separated by a gap and joined by
 * slanted strips that run to the top and bottom edges of the drawing area. The constructor first
 * mirrors the Target graphics transform to match the shape's FlipMode, so every later drawing on
 * Target is flipped. CreatePath then reads up to three adjustment values from Shape.placement,
 * works out the band sizes and slant offsets, and fills twenty corner points. There are two point
 * orders, one for an acute angle and one for an obtuse angle. The points are offset by StartX and
 * StartY, so rect supplies only the width and height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FoldedCornerShape:ShapeRenderer3
{
	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="FoldedCornerShape"/> class.
	/// </summary>
	/// <param name="autoShapeType">The layout item of the shape.</param>
	internal FoldedCornerShape(Canvas worksheet,float left,float top,LayoutItem autoShapeType)
		:base(worksheet,left,top,autoShapeType)
	{
		// Only the three flip modes tested below change Target, and each matrix is disposed right
		// after use; any other value leaves the transform as it is.
		if(Shape.FlipMode==FlipValue.NoFlip)
			return;
		else if(Shape.FlipMode==FlipValue.FlipVertical)
		{
			RectangleF bounds=Shape.ResolveDrawBounds();
			// The matrix maps y to height minus y, which mirrors the drawing inside its bounds and
			// keeps it in place, so a point at y=0 lands at y=height.
			Matrix matrix=new Matrix(1,0,0,-1,0,bounds.Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			return;
		}
		else if(Shape.FlipMode==FlipValue.FlipBoth)
		{
			// This is both mirrors at once, x to width minus x and y to height minus y, which
			// amounts to a half turn about the centre of the bounds.
			Matrix matrix=new Matrix(-1,0,0,-1,Shape.ResolveDrawBounds().Width,Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			return;
		}
		else if(Shape.FlipMode==FlipValue.FlipHorizental)
		{
			// The matrix maps x to width minus x, mirroring left to right inside the bounds.
			Matrix matrix=new Matrix(-1,0,0,1,Shape.ResolveDrawBounds().Width,0);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			return;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Creates the path.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		//Create a graphics path.
		GraphicsPath path=new GraphicsPath();
		float bandHeight=0;
		float angle=0;
		float bandGap=0;
		//deal with the adjustments
		if(Shape.placement==null||Shape.placement.AdjustList.Count<=0)
		{
			// With no adjustments, band height is 23.52% of ContentHeight, the gap is 11.759%, and
			// the angle is 110 degrees.
			bandHeight=Shape.ContentHeight()*23520f/100000f;
			angle=110;
			bandGap=Shape.ContentHeight()*11759f/100000f;
		}
		else
		{
			// Adjustment values are in hundred-thousandths of ContentHeight, so 23520 gives 0.2352
			// of the height.
			bandHeight=Shape.ContentHeight()*Convert.ToSingle(Shape.placement.AdjustList[0])/100000f;
			// The second adjustment is divided by 60000 to give degrees, so 6600000 gives 110.
			angle=Shape.placement.AdjustList.Count>1?Convert.ToSingle(Shape.placement.AdjustList[1])/60000f:110;
			// A third value is optional; without it the gap falls back to the default 11759
			// fraction.
			bandGap=Shape.ContentHeight()*(Shape.placement.AdjustList.Count > 2 ? Convert.ToSingle(Shape.placement.AdjustList[2]) : 11759f)/100000f;
		}

		// Both branches yield an acute angle, because an obtuse angle is replaced by its
		// supplement (110 gives 70 degrees), and the branches below choose which way the slants
		// lean.
		float radians=0;
		if(angle<90)
			radians=(float)AngleMath.ToRadians(angle);
		else
			radians=(float)AngleMath.ToRadians(180-angle);

		//Measure the band and its folded ends.
		float margin=0.135f*rect.Width;
		float rightEdge=rect.Width-margin;
		// This centres the two bands and the gap vertically: with height 100, band 20 and gap 10,
		// topOffset is (100-40-10)/2 = 25 and bottomOffset is 75.
		float topOffset=(rect.Height-bandHeight*2f-bandGap)/2f;
		float bottomOffset=rect.Height-topOffset;
		float foldLength=bandHeight;
		// The fold is a segment of band length at the slant angle; foldY is its vertical part and
		// foldX its horizontal part.
		float foldY=(float)(foldLength*Math.Cos((double)radians));
		float foldX=(float)(foldLength*Math.Sin((double)radians));
		// slantHeight is the part of the top margin left above the fold; dividing heights by tan
		// converts them into horizontal run along the slant.
		float slantHeight=topOffset-foldY;
		float slantX=(float)(slantHeight/Math.Tan((double)radians));
		float lowerHeight=rect.Height-topOffset;
		float lowerSlantX=(float)(lowerHeight/Math.Tan((double)radians));
		// baseX centres the fold width plus the lower slant run across the width.
		float baseX=(rect.Width-foldX-lowerSlantX)/2f;
		float distanceX=0,distanceX1=0,distanceX2=0,distanceX3=0,distanceX4=0,distanceX5=0,distanceX6=0,distanceX7=0,distanceX8=0;

		// Each distanceX value is the x where a band edge meets a slant, measured from the right
		// side for the first group and from baseX for the second.
		if(angle<90)
		{
			distanceX=rect.Width-baseX-(bandHeight*2f+bandGap+slantHeight)/(float)Math.Tan((double)radians);
			distanceX1=rect.Width-baseX-(slantHeight+bandHeight+bandGap)/(float)Math.Tan((double)radians);
			distanceX2=rect.Width-baseX-(slantHeight+bandHeight)/(float)Math.Tan((double)radians);
			distanceX3=rect.Width-baseX-slantHeight/(float)Math.Tan((double)radians);
			distanceX4=rect.Width-baseX;
			distanceX5=(slantHeight+2f*bandHeight+bandGap)/(float)Math.Tan((double)radians)+baseX;
			distanceX6=(slantHeight+bandHeight*2f+bandGap)/(float)Math.Tan((double)radians)+baseX;
			distanceX7=(slantHeight+bandHeight+bandGap)/(float)Math.Tan((double)radians)+baseX;
			distanceX8=(slantHeight+bandHeight)/(float)Math.Tan((double)radians)+baseX;
		}
		else
		{
			distanceX=rect.Width-baseX-slantX;
			distanceX1=rect.Width-baseX-(slantHeight+bandHeight)/(float)Math.Tan((double)radians);
			distanceX2=rect.Width-baseX-(slantHeight+bandHeight+bandGap)/(float)Math.Tan((double)radians);
			distanceX3=rect.Width-baseX-(slantHeight+bandHeight*2f+bandGap)/(float)Math.Tan((double)radians);
			distanceX4=rect.Width-baseX-(slantHeight+bandHeight*2f+bandGap+topOffset)/(float)Math.Tan((double)radians);
			distanceX6=(slantHeight+bandHeight*2f+bandGap)/(float)Math.Tan((double)radians)+baseX;
			distanceX7=(slantHeight+bandHeight)/(float)Math.Tan((double)radians)+baseX;
			distanceX8=(slantHeight+bandHeight+bandGap)/(float)Math.Tan((double)radians)+baseX;
		}

		PointF[] offsetPoints=new PointF[20];
		// A zero or negative band height produces an empty path.
		if(bandHeight<=0)
			return path;

		if(angle<90)
		{
			// Points go clockwise: along the upper band's top, up the slant to the fold at the top
			// edge, across to the right edge, down through both bands, down to the bottom edge and
			// back along the lower band to the left margin.
			offsetPoints[0]=new PointF(StartX+margin,StartY+topOffset);
			offsetPoints[1]=new PointF(StartX+baseX+slantX,StartY+topOffset);
			offsetPoints[2]=new PointF(StartX+baseX,StartY+foldY);
			offsetPoints[3]=new PointF(StartX+baseX+foldX,StartY);
			offsetPoints[4]=new PointF(StartX+distanceX+slantX,StartY+topOffset);
			offsetPoints[5]=new PointF(StartX+rightEdge,StartY+topOffset);
			offsetPoints[6]=new PointF(StartX+rightEdge,StartY+topOffset+bandHeight);
			offsetPoints[7]=new PointF(StartX+distanceX1+slantX,StartY+topOffset+bandHeight);
			offsetPoints[8]=new PointF(StartX+distanceX2+slantX,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[9]=new PointF(StartX+rightEdge,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[10]=new PointF(StartX+rightEdge,StartY+topOffset+2f*bandHeight+bandGap);
			offsetPoints[11]=new PointF(StartX+distanceX3+slantX,StartY+topOffset+2f*bandHeight+bandGap);
			offsetPoints[12]=new PointF(StartX+distanceX4+slantX,StartY+rect.Height-foldY);
			offsetPoints[13]=new PointF(StartX+rect.Width-baseX-foldX+slantX,StartY+rect.Height);
			offsetPoints[14]=new PointF(StartX+distanceX5,StartY+bottomOffset);
			offsetPoints[15]=new PointF(StartX+margin,StartY+bottomOffset);
			offsetPoints[16]=new PointF(StartX+margin,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[17]=new PointF(StartX+distanceX7,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[18]=new PointF(StartX+distanceX8,StartY+topOffset+bandHeight);
			offsetPoints[19]=new PointF(StartX+margin,StartY+topOffset+bandHeight);
		}
		else
		{
			// In the obtuse case the slants lean the other way, so the fold touches the top edge
			// at baseX plus lowerSlantX, and the inner points are shifted left by slantX.
			offsetPoints[0]=new PointF(StartX+margin,StartY+topOffset);
			offsetPoints[1]=new PointF(StartX+distanceX6-slantX,StartY+topOffset);
			offsetPoints[2]=new PointF(StartX+baseX+lowerSlantX,StartY);
			offsetPoints[3]=new PointF(StartX+baseX+lowerSlantX+foldX,StartY+foldY);
			offsetPoints[4]=new PointF(StartX+distanceX,StartY+topOffset);
			offsetPoints[5]=new PointF(StartX+rightEdge,StartY+topOffset);
			offsetPoints[6]=new PointF(StartX+rightEdge,StartY+topOffset+bandHeight);
			offsetPoints[7]=new PointF(StartX+distanceX1,StartY+topOffset+bandHeight);
			offsetPoints[8]=new PointF(StartX+distanceX2,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[9]=new PointF(StartX+rightEdge,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[10]=new PointF(StartX+rightEdge,StartY+topOffset+2f*bandHeight+bandGap);
			offsetPoints[11]=new PointF(StartX+distanceX3,StartY+topOffset+2f*bandHeight+bandGap);
			offsetPoints[12]=new PointF(StartX+distanceX4,StartY+rect.Height);
			offsetPoints[13]=new PointF(StartX+baseX-slantX,StartY+rect.Height-foldY);
			offsetPoints[14]=new PointF(StartX+baseX,StartY+bottomOffset);
			offsetPoints[15]=new PointF(StartX+margin,StartY+bottomOffset);
			offsetPoints[16]=new PointF(StartX+margin,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[17]=new PointF(StartX+distanceX7-slantX,StartY+topOffset+bandHeight+bandGap);
			offsetPoints[18]=new PointF(StartX+distanceX8-slantX,StartY+topOffset+bandHeight);
			offsetPoints[19]=new PointF(StartX+margin,StartY+topOffset+bandHeight);
		}

		//add the lines to the graphics path.
		path.AddLine(offsetPoints[0],offsetPoints[1]);
		path.AddLine(offsetPoints[1],offsetPoints[2]);
		path.AddLine(offsetPoints[2],offsetPoints[3]);
		path.AddLine(offsetPoints[3],offsetPoints[4]);
		path.AddLine(offsetPoints[4],offsetPoints[5]);
		path.AddLine(offsetPoints[5],offsetPoints[6]);
		path.AddLine(offsetPoints[6],offsetPoints[7]);
		path.AddLine(offsetPoints[7],offsetPoints[8]);
		path.AddLine(offsetPoints[8],offsetPoints[9]);
		path.AddLine(offsetPoints[9],offsetPoints[10]);
		path.AddLine(offsetPoints[10],offsetPoints[11]);
		path.AddLine(offsetPoints[11],offsetPoints[12]);
		path.AddLine(offsetPoints[12],offsetPoints[13]);
		path.AddLine(offsetPoints[13],offsetPoints[14]);
		// Because the figure is still open, GraphicsPath joins point 14 to the start of this
		// segment, so point 14 connects to point 15 as well.
		path.AddLine(offsetPoints[15],offsetPoints[16]);
		path.AddLine(offsetPoints[16],offsetPoints[17]);
		path.AddLine(offsetPoints[17],offsetPoints[18]);
		path.AddLine(offsetPoints[18],offsetPoints[19]);
		path.AddLine(offsetPoints[19],offsetPoints[0]);
		// Closing the figure joins the last point back to point 0, giving a single outline that
		// can be filled.
		path.CloseFigure();
		return path;
	}
	#endregion
}
