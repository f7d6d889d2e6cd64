/*
 * Scales the shape's path group into its bounds and fills and outlines each resulting path.
 * GetPathForFormula maps every element's points from the element's own size to the frame with
 * integer math while tracking a current point. DrawShape draws, then disposes, each path before
 * drawing the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MultiPathShape : ShapeBase
{
	internal MultiPathShape( Canvas shp, float width, float height, ShapeStyle ownerObject ) : base( shp, width, height, ownerObject )
	{
		
	}
	private GraphicsPath[] GetPathForFormula( RectangleF Frame ) 
	{
		GraphicsPath thisPath;
		// DrawShape treats null and an empty array alike and returns without drawing text.
		if( ShapeContext.GetPathGroup() == null )
			return null;
		PathGroup pathLst = ShapeContext.GetPathGroup();
		int lPathListCount = pathLst.GetPaths().Count;
		GraphicsPath[] m_GraphicsPath = new GraphicsPath[lPathListCount];

		// The current point is declared outside the element loop, so it carries over between
		// elements until a MoveTo resets it.
		int xShift = 0;
		int yShift = 0;
		int width = 0;
		int height = 0;
		int xf1 = 0;
		int yf1 = 0;
		int xf2 = 0;
		int yf2 = 0;
		int xf3 = 0;
		int yf3 = 0;

		int L = (int)Frame.Left;
		int T = (int)Frame.Top;
		int W = (int)Frame.Width;
		int H = (int)Frame.Height;

		for ( int j = 0; j < lPathListCount; j++ )
		{
			PathElement geoPath = (PathElement)pathLst.GetPaths()[j];
			thisPath = new GraphicsPath();
			width = (int)geoPath.GetWidth();
			height = (int)geoPath.GetHeight();
			// A zero size becomes 1, so the divisions below are not by zero.
			if( width <= 0 )
				width++;
			if( height <= 0 )
				height++;
			foreach( PathSegment command in geoPath.GetSegments() )
			{
				// Points are copied only when a segment has one to four, and otherwise all stay at
				// (0,0).
				System.Drawing.Point[] pts = new System.Drawing.Point[4];
				int valueCount = command.GetPoints().Count;
				if( valueCount >= 1 && valueCount <= 4 )
				{
					for( int k = 0; k < valueCount; k++ )
						pts[k] = (System.Drawing.Point)command.GetPoints()[k];
				}
				switch( command.GetKind() )
				{
					case SegmentKind.MoveTo:
						thisPath.StartFigure();
						// With element width 100, frame width 200, left 10 and x 30, this gives 30
						// * 200 / 100 + 10 = 70. Multiplying first keeps integer precision.
						xShift = pts[0].X * W / width + L;
						yShift = pts[0].Y * H / height + T;
						break;
					
					case SegmentKind.LineTo:
						// LineTo takes its end point from the second stored point.
						xf1 = pts[1].X * W / width + L;
						yf1 = pts[1].Y * H / height + T;
						thisPath.AddLine( xShift, yShift, xf1, yf1 );
						xShift = xf1;
						yShift = yf1;
						break;

					case SegmentKind.ArcTo:	
						// The arc box is anchored at the frame's corner and sized twice the scaled
						// second point, and the scaled third point is passed as the start and
						// sweep angles.
						xShift = L;
						yShift = T;
						xf1 = pts[1].X * W / width;
						yf1 = pts[1].Y * H / height;
						xf2 = pts[2].X * W / width;
						yf2 = pts[2].Y * H / height;
						thisPath.AddArc( xShift, yShift, xf1 * 2, yf1 * 2, xf2, yf2 );
						break;

					case SegmentKind.CurveTo:
						xf1 = pts[1].X * W / width + L;
						yf1 = pts[1].Y * H / height + T;
						xf2 = pts[2].X * W / width + L;
						yf2 = pts[2].Y * H / height + T;
						xf3 = pts[3].X * W / width + L;
						yf3 = pts[3].Y * H / height + T;
						// The fourth point ends the curve and becomes the current point.
						thisPath.AddBezier( xShift, yShift, xf1, yf1, xf2, yf2, xf3, yf3);
						xShift = xf3;
						yShift = yf3;
						break;

					case SegmentKind.Close:
						thisPath.CloseFigure();
						break;
				}
			}
			m_GraphicsPath[j] = thisPath;
		}
		return m_GraphicsPath;
	}

	internal override void DrawShape()
	{
		RectangleF shapeFrame = ShapeContext.GetBounds();
		float l = shapeFrame.X;
		float t = shapeFrame.Y;
		float w = shapeFrame.Width;
		float h = shapeFrame.Height;
		SmoothingMode defMode;
		RectangleF r = new RectangleF( l, t, w, h);
		defMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode( System.Drawing.Drawing2D.SmoothingMode.AntiAlias );
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle( r );
		// The fill brush is built against the whole bounds rectangle, not the individual paths.
		Brush fillBrsh = BrushFactory2.Create( ShapeContext.GetFill(), path );
		Pen pn = BrushFactory2.Create( ShapeContext.GetLine() );
		GraphicsPath[] PathLst = GetPathForFormula( r );
		if( PathLst == null || PathLst.Length == 0 )
		{
			Canvas.SetSmoothingMode( defMode );
			// Hatch and texture brushes are left undisposed on both exits.
			if( !(fillBrsh is HatchBrush) && !(fillBrsh is TextureBrush) )
				fillBrsh?.Dispose();
			pn?.Dispose();
			path.Dispose();
			return;
		}
		for ( int i = 0; i < PathLst.Length; i++ )
		{
			if( !ShapeContext.GetFill().IsNone() )
				Canvas.FillPath( fillBrsh, PathLst[i] );
			if( !ShapeContext.GetLine().IsNone() )
				Canvas.DrawPath( pn, PathLst[i] );
			PathLst[i].Dispose();
		}
		base.DrawText();
		Canvas.SetSmoothingMode( defMode );
		if( !(fillBrsh is HatchBrush) && !(fillBrsh is TextureBrush) )
			fillBrsh?.Dispose();
		pn?.Dispose();
		path.Dispose();
	}
}
