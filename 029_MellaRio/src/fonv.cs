/*
 * Three renderers derived from ShapeRenderer7 draw a shape onto a Canvas using the shape's bounds,
 * fill, line and adjust values. ArcBorderShape builds five separate GraphicsPath segments, fills
 * all of them and then strokes them. RoundedBorderShape supplies one closed path of four Bezier
 * curves through CreateBasePath. ChartSeriesShape builds a PresetGeometry from tables and strokes
 * the paths it returns. Each class reads at most two entries of Shape.AdjustValues, divides them
 * by 100000, and uses fixed defaults when the list is null or empty; both DrawShape overrides
 * finish with base.DrawLabel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows;


internal class ArcBorderShape:ShapeRenderer7 {
	/// <summary>
	/// Shared by every CreateSegmentPath call and recomputed at the start of each one, so the value
	/// from the latest call is the one in effect.
	/// </summary>
	float insetWidth;
	float insetHeight;

	internal ArcBorderShape( Canvas A_0 , float A_1, float A_2, ShapeStyle5 A_3 ) : base ( A_0, A_1, A_2, A_3 ) {
// A shape that is not flipped horizontally gets a rotation of 180; the early return keeps the
// later call from resetting it to 0.
if(!Shape.IsFlippedHorizontally()) { Shape.Rotation(180); 		return;}
Shape.Rotation(0);
	}

	internal override void DrawShape() {
		float X=Shape.GetLeft();
		float Y=Shape.GetTop();
		float W=Shape.GetWidth();
		float H=Shape.GetHeight();
		RectangleF rect =new System.Drawing.RectangleF(X, Y, W, H);
		System.Drawing.Drawing2D.GraphicsPath path= new System.Drawing.Drawing2D.GraphicsPath();
		path.AddRectangle(rect);
		// The brush is made for the whole bounding rectangle rather than for each segment, so a
		// fill pattern spans the full shape across all five pieces.
		System.Drawing.Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), path);
		System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		// Indexes 0 to 3 select specific segments, and any other value, here 4, falls to the final
		// branch; each call recomputes the insets from the shape.
		GraphicsPath tl = CreateSegmentPath(X, Y, W, H, 0);
		GraphicsPath br = CreateSegmentPath(X, Y, W, H, 1);
		GraphicsPath rb = CreateSegmentPath(X, Y, W, H, 2);
		GraphicsPath lt = CreateSegmentPath(X, Y, W, H, 3);
		GraphicsPath cMod = CreateSegmentPath(X, Y, W, H, 4);	

		// All fills happen before any outline, so strokes are drawn over every filled segment
		// rather than being covered by a later fill.
		if(!Shape.GetFill().IsNoFill()) {
		Canvas.FillPath(brush, tl);
		Canvas.FillPath(brush, br);
		Canvas.FillPath(brush, rb);
		Canvas.FillPath(brush, lt);
		Canvas.FillPath(brush, cMod);
		}
		if(!Shape.GetLine().IsNoLine()) {
		Canvas.DrawPath(pen, tl);
		Canvas.DrawPath(pen, br);
		Canvas.DrawPath(pen, rb);
		Canvas.DrawPath(pen, lt);
		Canvas.DrawPath(pen, cMod);
		}
		path.Dispose();
		// Texture and hatch brushes are left undisposed here; every other brush is disposed.
		if(!(brush is TextureBrush) && !(brush is HatchBrush)) {
		brush.Dispose();
		}
		pen.Dispose();
		tl.Dispose();
		br.Dispose();
		rb.Dispose();
		lt.Dispose();
		cMod.Dispose();
		//图形所在的文本框内添加文字
		 base.DrawLabel();
	}

	public GraphicsPath CreateSegmentPath(float A_0, float A_1, float A_2, float A_3, int A_4) {
		GraphicsPath path = new GraphicsPath();
		if(Shape.AdjustValues==null || Shape.AdjustValues.Values.Count <= 0) {
		// Default example for a 200 by 120 shape: insetHeight = 120*16667/100000 ≈ 20.0 and
		// insetWidth = 100*50000/100000 = 50, a quarter of the width.
		insetHeight = Shape.GetHeight()*16667/100000;
		insetWidth = Shape.GetWidth()/2 *50000/100000;
		}else {
		// Adjust value 0 scales the full height and value 1 scales half the width; value 1
		// defaults to 50000 when only one entry exists. The insets come from the shape's own size,
		// not from A_2 and A_3.
		insetHeight = Shape.GetHeight() *System.Convert.ToSingle(Shape.AdjustValues.Values[0])/100000;
		insetWidth = Shape.GetWidth() /2  *(Shape.AdjustValues.Values.Count > 1 ? System.Convert.ToSingle(Shape.AdjustValues.Values[1]) : 50000)/100000;
		}
		// Continuing the 200 by 120 example: nmb = 100-50 = 50, nmc ≈ 100, and nmd = 120-nmc ≈ 20,
		// which equals insetHeight whenever A_3 is the shape height.
		float nmb=A_2/2f-insetWidth;
		float nmc=A_3-insetHeight;
		float nmd=A_3-nmc;
		// Segment 0 has two figures, a strip along y+nmc between two arcs and an outline hanging
		// from the top edge; each arc box is 0.0555*A_2 wide and nmd/2 tall, so 0.0277*A_2 is half
		// an arc width.
		if(A_4==0) {
		path.AddArc(A_0+nmb,A_1+nmc,0.0555f*A_2,nmd/2f,180,90);                   
		path.AddLine(A_0+nmb+0.0277f*A_2,A_1+nmc,A_0+A_2-0.0277f*A_2-nmb,A_1+nmc);          
		path.AddArc(A_0+A_2-0.0555f*A_2-nmb,A_1+nmc,0.0555f*A_2,nmd/2f,-90,90);              
		// StartFigure keeps the second outline from being joined to the first by a connecting
		// line.
		path.StartFigure();
		path.AddLine(A_0+A_2-nmb,A_1+A_3-3f*nmd/4f,A_0+A_2-nmb,A_1+nmd/4f);
		path.AddArc(A_0+A_2-0.0555f*A_2-nmb,A_1,0.0555f*A_2,nmd/2f,0,-90);   
		path.AddLine(A_0+A_2-nmb-0.0277f*A_2,A_1,A_0+nmb+0.0277f*A_2,A_1);   
		path.AddArc(A_0+nmb,A_1,0.0555f*A_2,nmd/2f,270,-90);              
		path.AddLine(A_0+nmb,A_1+nmd/4f,A_0+nmb,A_1+A_3-3f*nmd/4f);
		}
		else if(A_4==1) {
		// Segment 1 is a closed piece at the left edge whose outer side is a notch pointing in to
		// x+0.125*A_2 at the vertical middle of the region below nmd.
		path.AddLine(A_0,A_1+nmd,A_0+nmb,A_1+nmd);
		path.AddLine(A_0+nmb,A_1+nmd,A_0+nmb,A_1+A_3-3f*nmd/4f);
		path.AddArc(A_0+nmb,A_1+nmc,0.0555f*A_2,nmd/2f,180,-90);
		path.AddLine(A_0+nmb+0.0277f*A_2,A_1+A_3-nmd/2f,A_0+nmb+0.1f*A_2,A_1+A_3-nmd/2f);
		path.AddArc(A_0+nmb+0.0722f*A_2,A_1+nmc+nmd/2f,0.0555f*A_2,nmd/2f,270,180);
		path.AddLine(A_0,A_1+A_3,A_0+0.125f*A_2,A_1+nmd+nmc/2f);
		path.AddLine(A_0+0.125f*A_2,A_1+nmd+nmc/2f,A_0,A_1+nmd);
		path.CloseFigure();  }
		else if(A_4==2) {
		// Segment 2 mirrors segment 1 at the right edge, with its notch point at x+0.875*A_2.
		path.AddLine(A_0+A_2,A_1+nmd,A_0+A_2-nmb,A_1+nmd);       
		path.AddLine(A_0+A_2-nmb,A_1+nmd,A_0+A_2-nmb,A_1+A_3-3f*nmd/4f); 
		path.AddArc(A_0+A_2-0.0555f*A_2-nmb,A_1+nmc,0.0555f*A_2,nmd/2f,0,90);        
		path.AddArc(A_0+A_2-nmb-0.1277f*A_2,A_1+nmc+nmd/2,0.0555f*A_2,nmd/2f,270,-180); 
		path.AddLine(A_0+A_2,A_1+A_3,A_0+0.875f*A_2,A_1+nmd+nmc/2);
		path.AddLine(A_0+0.875f*A_2,A_1+nmd+nmc/2,A_0+A_2,A_1+nmd);  
		path.CloseFigure();       }
		else if(A_4==3) {
		// Segments 3 and 4 are open figures; FillPath closes open figures implicitly when filling,
		// while DrawPath strokes them open.
		path.AddArc(A_0+nmb,A_1+nmc,0.0555f*A_2,nmd/2f,270,-180);      
		path.AddArc(A_0+nmb+0.0722f*A_2,A_1+nmc+nmd/2,0.0555f*A_2,nmd/2,270,90);
		path.StartFigure();
		path.AddLine(A_0+nmb+0.1277f*A_2,A_1+A_3-nmd/4,A_0+nmb+0.1277f*A_2,A_1+nmc);    
		path.AddLine(A_0+nmb+0.1277f*A_2,A_1+nmc,A_0+nmb+0.0277f*A_2,A_1+nmc);      
		}
		else {
		path.AddArc(A_0+A_2-0.0555f*A_2-nmb,A_1+nmc,0.0555f*A_2,nmd/2f,270,180);
		path.AddArc(A_0+A_2-nmb-0.1277f*A_2,A_1+nmc+nmd/2f,0.0555f*A_2,nmd/2f,270,-90);
		path.StartFigure();
		path.AddLine(A_0+A_2-nmb-0.1277f*A_2,A_1+A_3-nmd/4f,A_0+A_2-nmb-0.1277f*A_2,A_1+nmc);   
		path.AddLine(A_0+A_2-nmb-0.1277f*A_2,A_1+nmc,A_0+A_2-nmb-0.0277f*A_2,A_1+nmc);                   
		}
		return path;

	}
}
internal class RoundedBorderShape:ShapeRenderer7{
	internal  RoundedBorderShape( Canvas A_0 , float A_1, float A_2, ShapeStyle5 A_3 ) : base ( A_0, A_1, A_2, A_3 ) {


	}
		
	/// <summary>
	/// The rectangle argument is ignored; the path is always built from the shape's own left, top,
	/// width and height.
	/// </summary>
	internal override GraphicsPath CreateBasePath(System.Drawing.RectangleF A_0) {
		float X=Shape.GetLeft();
		float Y=Shape.GetTop();
		float W=Shape.GetWidth();
		float H=Shape.GetHeight();
		return CreateWavePath(X, Y, W, H);
		}

	public GraphicsPath CreateWavePath(float A_0, float A_1, float A_2, float A_3)
		{
		float w=0;
		float val=0;
		if(Shape.AdjustValues==null || Shape.AdjustValues.Values.Count <= 0) {
			// Default example: a height of 100 gives w = 100*6520/100000 = 6.52, the wave's
			// distance in from the top and bottom edges, and val = 0.
			w = A_3* 6520/100000;
			val = A_2* 0/100000;
		}else
		{
		   w = A_3* System.Convert.ToSingle(Shape.AdjustValues.Values[0])/100000;
			val = A_2 * (Shape.AdjustValues.Values.Count > 1 ? System.Convert.ToSingle(Shape.AdjustValues.Values[1]) : 0)/100000;
		}
		GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
		// span is the horizontal length of each wavy edge. With a width of 200 and val = 10, span
		// = 180, so one edge runs over x..x+180 and the other over x+20..x+200.
		float span = A_2 - 2*System.Math.Abs(val);
		    
		// When both flips agree, the top edge runs left to right and the bottom right to left;
		// when they differ, the directions reverse and the offset edge swaps. Each Bezier's
		// control points sit at y-2w and y+4w, making every half-wave an S curve through y+w.
		if(Shape.IsFlippedVertically() == Shape.IsFlippedHorizontally())
		{
			if(val >= 0)
			{
			path.AddBezier(A_0,A_1+w, A_0+span/4,A_1-2*w, A_0+span/4,A_1+4*w, A_0+span/2,A_1+w);
			path.AddBezier(A_0+span/2,A_1+w, A_0+span/2+span/4,A_1-2*w, A_0+span/2+span/4,A_1+4*w, A_0+span,A_1+w);
			path.AddBezier(A_0+A_2,A_1+A_3-w, A_0+2*System.Math.Abs(val)+3*span/4,A_1+A_3+2*w, A_0+2*System.Math.Abs(val)+3*span/4,A_1+A_3-4*w, A_0+2*System.Math.Abs(val)+span/2,A_1+A_3-w);
			path.AddBezier(A_0+2*System.Math.Abs(val)+span/2,A_1+A_3-w, A_0+2*System.Math.Abs(val)+span/4,A_1+A_3+2*w, A_0+2*System.Math.Abs(val)+span/4,A_1+A_3-4*w, A_0+2*System.Math.Abs(val),A_1+A_3-w);
			}else{
			path.AddBezier(A_0+2*System.Math.Abs(val),A_1+w, A_0+2*System.Math.Abs(val)+span/4,A_1-2*w, A_0+2*System.Math.Abs(val)+span/4,A_1+4*w, A_0+2*System.Math.Abs(val)+span/2,A_1+w);
			path.AddBezier(A_0+2*System.Math.Abs(val)+span/2,A_1+w, A_0+2*System.Math.Abs(val)+span/2+span/4,A_1-2*w, A_0+2*System.Math.Abs(val)+span/2+span/4,A_1+4*w, A_0+A_2,A_1+w);
			path.AddBezier(A_0+span,A_1+A_3-w, A_0+3*span/4,A_1+A_3+2*w, A_0+3*span/4,A_1+A_3-4*w, A_0+span/2,A_1+A_3-w);
			path.AddBezier(A_0+span/2,A_1+A_3-w, A_0+span/4,A_1+A_3+2*w, A_0+span/4,A_1+A_3-4*w, A_0,A_1+A_3-w);
			}
		}else if(val >= 0)
			{
			path.AddBezier(A_0+A_2,A_1+w, A_0+2*System.Math.Abs(val)+3*span/4,A_1-2*w, A_0+2*System.Math.Abs(val)+3*span/4,A_1+4*w, A_0+2*System.Math.Abs(val)+span/2,A_1+w);
			path.AddBezier(A_0+2*System.Math.Abs(val)+span/2,A_1+w, A_0+2*System.Math.Abs(val)+span/4,A_1-2*w, A_0+2*System.Math.Abs(val)+span/4,A_1+4*w, A_0+2*System.Math.Abs(val),A_1+w);
			path.AddBezier(A_0,A_1+A_3-w, A_0+span/4,A_1+A_3+2*w, A_0+span/4,A_1+A_3-4*w, A_0+span/2,A_1+A_3-w);
			path.AddBezier(A_0+span/2,A_1+A_3-w, A_0+3*span/4,A_1+A_3+2*w, A_0+3*span/4,A_1+A_3-4*w, A_0+span,A_1+A_3-w);
		}else{
			path.AddBezier(A_0+span,A_1+w, A_0+3*span/4,A_1-2*w, A_0+3*span/4,A_1+4*w, A_0+span/2,A_1+w);
			path.AddBezier(A_0+span/2,A_1+w, A_0+span/4,A_1-2*w, A_0+span/4,A_1+4*w, A_0,A_1+w);
			path.AddBezier(A_0+2*System.Math.Abs(val),A_1+A_3-w, A_0+2*System.Math.Abs(val)+span/4,A_1+A_3+2*w, A_0+2*System.Math.Abs(val)+span/4,A_1+A_3-4*w, A_0+2*System.Math.Abs(val)+span/2,A_1+A_3-w);
			path.AddBezier(A_0+2*System.Math.Abs(val)+span/2,A_1+A_3-w, A_0+2*System.Math.Abs(val)+3*span/4,A_1+A_3+2*w, A_0+2*System.Math.Abs(val)+3*span/4,A_1+A_3-4*w, A_0+A_2,A_1+A_3-w);
		}		
		// GraphicsPath joins the end of the second curve to the start of the third with a straight
		// line, and CloseFigure joins the last curve back to the first, giving straight vertical
		// sides.
		path.CloseFigure();
		return path;
		}
}
internal class ChartSeriesShape:ShapeRenderer7{
	internal ChartSeriesShape(Canvas A_0 , float A_1, float A_2, ShapeStyle5 A_3 ) : base ( A_0, A_1, A_2, A_3 ) {
	}

	internal override void DrawShape() {
	
		// Both adjust values default to 50000, and the second keeps that default when only one
		// entry exists.
		long val1=0;
		long val2=0;
		if(Shape.AdjustValues==null || Shape.AdjustValues.Values.Count <= 0)
			{
			val1=50000;
			val2=50000;
			}else
			{
				val1 = System.Convert.ToInt64(Shape.AdjustValues.Values[0]);
				val2 = Shape.AdjustValues.Values.Count > 1 ? System.Convert.ToInt64(Shape.AdjustValues.Values[1]) : 50000;
			}
		PresetGeometry trans=null;
		NamedValue[] atr={
					   new NamedValue("",val1),
				       new NamedValue("",val2)
				  };
		FormulaToken5[] js={
				  new FormulaToken5("",SegmentKind.MultiplyDivide,-27273042329602,27273042316901,100000,false),
				  new FormulaToken5("",SegmentKind.AddDivide,-27273042329612,-27273042329610,2,false),
				  new FormulaToken5("",SegmentKind.MultiplyDivide,-27273042329603,27273042316902,100000,false),
				  new FormulaToken5("",SegmentKind.AddDivide,-27273042329609,-27273042329614,2,false)
				};
		FontMetricsData[] jm={
				  new FontMetricsData(false,27273042316901, -2147483647, 2147483647, 9223372036854775807, 9223372036854775807, 9223372036854775807, -27273042329612, -27273042329615),
				  new FontMetricsData(false,9223372036854775807, 9223372036854775807, 9223372036854775807, 27273042316902, -2147483647, 2147483647, -27273042329613, -27273042329614)
				 };
		// One path of five points, a MoveTo followed by four LineTo steps, given as ten coordinate
		// values taken in pairs.
		PathGeometry[] b={
				   new PathGeometry(new PathPointType[]{PathPointType.MoveTo, PathPointType.LineTo, PathPointType.LineTo, PathPointType.LineTo, PathPointType.LineTo}, new long[]{-27273042329608, -27273042329609, -27273042329612, -27273042329609, -27273042329612, -27273042329614, -27273042329610, -27273042329614, -27273042329610, -27273042329611},0,0,FillMode2.Normal,true,true)
				 };
		trans = new PresetGeometry( atr, js, null, jm, b, new SegmentBounds(-27273042329608,-27273042329609), new SegmentBounds(-27273042329610,-27273042329611));
		trans.Kind(RenderFlags.None);
		 	

		float X=0;
		float Y=0;
		// Rotatable or swap-on-rotation shapes draw at the stored original position; otherwise the
		// origin is the negated X and Y of Shape.Bounds().
		if(Shape.swapOnRotation || Shape.isRotatable)
		{
		X=OriginalLeft;
		Y=OriginalTop;
		}
		else
		{
		RectangleF text=Shape.Bounds();
		X=-text.X;
		RectangleF text2= Shape.Bounds();
		Y=-text2.Y;
		}
		RectangleF ni = Shape.GetBounds();
		float width = ni.Width;
		RectangleF no= Shape.GetBounds();
		float height = no.Height;
		RectangleF sd = new System.Drawing.RectangleF(X, Y, width, height);
		// The smoothing mode is saved so it can be restored after drawing with antialiasing.
		SmoothingMode mode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode( System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
       
		path.AddRectangle(sd);
		CapRenderer.CreatePathBrush(Shape.GetFill(), path);
		System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.GetLine());//画笔,设置线条属性
       GraphicsPath[] paths = trans.BuildPaths(sd.X, sd.Y, sd.Width, sd.Height);           
	   int pCount = paths.Length;
	   // An empty path array ends drawing here.
	   if (pCount == 0) {
		return;
	   }
	   // The paths are only stroked, each with the same pen, and nothing is drawn when the shape
	   // has no line.
	   for (int pIndex = 0; pIndex < pCount; pIndex++) {
		if(!Shape.GetLine().IsNoLine()) {
		Canvas.DrawPath(pen, paths[pIndex]);
		}
		}
		//图形所在的文本框内添加文字
		base.DrawLabel();
		Canvas.SetSmoothingMode(mode);
		}
}
