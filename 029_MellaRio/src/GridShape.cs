/*
 * Draws a rectangle at the shape's position with its bounds size, plus vertical rules at one
 * eighth and seven eighths of the width, then draws the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


internal class GridShape : ShapeBase
{
	internal GridShape( Canvas shp, float width, float height, ShapeStyle ownerObject ) : base( shp, width, height, ownerObject )
	{
		
	}
	internal override void DrawShape()
	{
		float l = Left;
		float t = Top;
		float w = ShapeContext.GetBounds().Width;
		float h = ShapeContext.GetBounds().Height;
		RectangleF r = new RectangleF( l, t, w, h);
		// The smoothing mode is restored only after the text, so the text is antialiased too.
		SmoothingMode defMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode( System.Drawing.Drawing2D.SmoothingMode.AntiAlias );
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle( r );
		Brush brsh = BrushFactory2.Create( ShapeContext.GetFill(), path);
		Pen pn = BrushFactory2.Create( ShapeContext.GetLine());
		if( !ShapeContext.GetFill().IsNone() )
			Canvas.FillRectangle( brsh, r);
		if( !ShapeContext.GetLine().IsNone() )
		{
			Canvas.DrawRectangle( pn, l, t, w, h);
			// With left 0 and width 80, the rules fall at x 10 and 70.
			Canvas.DrawLine( pn, l+w/8, t, l+w/8, t+h);
			Canvas.DrawLine( pn, l+7*w/8, t, l+7*w/8, t+h);
		}
		path.Dispose();
		if( brsh != null ) brsh.Dispose();
		if( pn != null ) pn.Dispose();
		base.DrawText();
		Canvas.SetSmoothingMode( defMode );
	}
}
