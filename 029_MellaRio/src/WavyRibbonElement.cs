/*
 * Builds a closed band with wavy edges across the shape's rectangle, each edge made of two cubic
 * Bézier waves, with the top and bottom edges optionally slid sideways against each other.
 * CreatePath ignores its bounds argument and passes the shape's own position and size to
 * CreateWavePath, which reads the wave height and sideways shift from the canvas adjustments.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class WavyRibbonElement : ShapeRenderer4 {
	internal WavyRibbonElement(Canvas canvas,float startX,float startY,Shape shape) : base(canvas,startX,startY,shape) {
	}

	internal override GraphicsPath CreatePath(RectangleF bounds) {
		float x=this.Shape.getX();
		float y=this.Shape.getY();
		float width=this.Shape.getWidth();
		float height=this.Shape.getHeight();
		return this.CreateWavePath(x,y,width,height);
	}

	public GraphicsPath CreateWavePath(float x,float y,float width,float height) {
		GraphicsPath path=new GraphicsPath();
		float amplitude=0f,shift=0f;
		// One adjustment with code 327 sets the amplitude, one with any other code sets the shift,
		// two set amplitude then shift, and any other count uses defaults; amplitude is value
		// times height over 21600, and shift is value minus 10800 times width over 21600, so 10800
		// means no shift.
		int count=this.Shape.canvas.Adjustments.Count;
		if (count==1) {
			if (((PathToken)this.Shape.canvas.Adjustments[0]).Code==327) {
				amplitude=Convert.ToSingle(((PathToken)this.Shape.canvas.Adjustments[0]).Value)*height/21600f;
				shift=0f;
			}
			else {
				amplitude=2880f*height/21600f;
				shift=(Convert.ToSingle(((PathToken)this.Shape.canvas.Adjustments[0]).Value)-10800f)*width/21600f;
			}
		}
		else if (count==2) {
			amplitude=Convert.ToSingle(((PathToken)this.Shape.canvas.Adjustments[0]).Value)*height/21600f;
			shift=(Convert.ToSingle(((PathToken)this.Shape.canvas.Adjustments[1]).Value)-10800f)*width/21600f;
		}
		else {
			amplitude=2880f*height/21600f;
			shift=0f;
		}
		// With width 216 and a shift value of 16200, shift is 54, offset 108 and span 108, so one
		// edge covers x to x+108 and the other x+108 to x+216.
		float offset=2*Math.Abs(shift);
		float span=width-offset;
		// This flag comparison and the sign of shift decide which edge sits flush left and which
		// flush right; the two outcomes of the comparison mirror each other left to right. Control
		// points at minus 2 and plus 4 amplitudes give each half-wave its S-shaped swing.
		if (this.Shape.getIsHidden()==this.Shape.getIsLocked()) {
			if (shift>=0) {
				path.AddBezier(x,y+amplitude,x+span/4,y-2*amplitude,x+span/4,y+4*amplitude,x+span/2,y+amplitude);
				path.AddBezier(x+span/2,y+amplitude,x+span/2+span/4,y-2*amplitude,x+span/2+span/4,y+4*amplitude,x+span,y+amplitude);
				path.AddBezier(x+width,y+height-amplitude,x+offset+3*span/4,y+height+2*amplitude,x+offset+3*span/4,y+height-4*amplitude,x+offset+span/2,y+height-amplitude);
				path.AddBezier(x+offset+span/2,y+height-amplitude,x+offset+span/4,y+height+2*amplitude,x+offset+span/4,y+height-4*amplitude,x+offset,y+height-amplitude);
				// A straight side joins the top edge's end to the bottom edge's start, and
				// CloseFigure adds the other side.
				path.CloseFigure();
			}
			else {
				path.AddBezier(x+offset,y+amplitude,x+offset+span/4,y-2*amplitude,x+offset+span/4,y+4*amplitude,x+offset+span/2,y+amplitude);
				path.AddBezier(x+offset+span/2,y+amplitude,x+offset+span/2+span/4,y-2*amplitude,x+offset+span/2+span/4,y+4*amplitude,x+width,y+amplitude);
				path.AddBezier(x+span,y+height-amplitude,x+3*span/4,y+height+2*amplitude,x+3*span/4,y+height-4*amplitude,x+span/2,y+height-amplitude);
				path.AddBezier(x+span/2,y+height-amplitude,x+span/4,y+height+2*amplitude,x+span/4,y+height-4*amplitude,x,y+height-amplitude);
				path.CloseFigure();
			}
		}
		else {
			if (shift>=0) {
				path.AddBezier(x+width,y+amplitude,x+offset+3*span/4,y-2*amplitude,x+offset+3*span/4,y+4*amplitude,x+offset+span/2,y+amplitude);
				path.AddBezier(x+offset+span/2,y+amplitude,x+offset+span/4,y-2*amplitude,x+offset+span/4,y+4*amplitude,x+offset,y+amplitude);
				path.AddBezier(x,y+height-amplitude,x+span/4,y+height+2*amplitude,x+span/4,y+height-4*amplitude,x+span/2,y+height-amplitude);
				path.AddBezier(x+span/2,y+height-amplitude,x+3*span/4,y+height+2*amplitude,x+3*span/4,y+height-4*amplitude,x+span,y+height-amplitude);
				path.CloseFigure();
			}
			else {
				path.AddBezier(x+span,y+amplitude,x+3*span/4,y-2*amplitude,x+3*span/4,y+4*amplitude,x+span/2,y+amplitude);
				path.AddBezier(x+span/2,y+amplitude,x+span/4,y-2*amplitude,x+span/4,y+4*amplitude,x,y+amplitude);
				path.AddBezier(x+offset,y+height-amplitude,x+offset+span/4,y+height+2*amplitude,x+offset+span/4,y+height-4*amplitude,x+offset+span/2,y+height-amplitude);
				path.AddBezier(x+offset+span/2,y+height-amplitude,x+offset+3*span/4,y+height+2*amplitude,x+offset+3*span/4,y+height-4*amplitude,x+width,y+height-amplitude);
				path.CloseFigure();
			}
		}
		return path;
	}

}
