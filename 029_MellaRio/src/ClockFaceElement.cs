/*
 * Draws an ellipse the size of the shape's bounds at the renderer's start point, crossed by two
 * diagonal lines, then draws the shape's content, all with anti-aliasing switched on only for this
 * call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClockFaceElement : ShapeRenderer4 {
	internal ClockFaceElement(Canvas canvas,float startX,float startY,Shape shape) : base(canvas,startX,startY,shape) {
	}

	internal override void Render() {
		// The current smoothing mode is saved so the last line can restore it; otherwise
		// anti-aliasing would stay on for whatever is drawn next on this canvas.
		SmoothingMode previousMode=Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float left=base.StartX;
		float top=base.StartY;
		float width=Shape.getBoundsRect().Width;
		float height=Shape.getBoundsRect().Height;
		RectangleF bounds=new RectangleF(left,top,width,height);
		Pen pen=GraphicsHelper.CreatePen(Shape.getHandleStyle());
		GraphicsPath path=new GraphicsPath();
		path.AddEllipse(bounds);
		Brush brush=GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(),path);
		if (!Shape.getSelectionHandler().IsVisible) {
			Canvas.FillEllipse(brush,bounds);
		}
		if (!Shape.getHandleStyle().IsActive()) {
			Canvas.DrawEllipse(pen,left,top,width,height);
			// Each end point is an ellipse point at an angle: centre x plus half-width times
			// cosine, centre y minus half-height times sine, since screen y grows downward; 45 and
			// 225, like 135 and 315 below, are 180 degrees apart, so each line joins opposite
			// points through the centre.
			Canvas.DrawLine(pen,left+width/2+(float)((width/2)*Math.Cos(AngleConverter4.DegreesToRadians(45))),top+height/2-(float)((height/2)*Math.Sin(AngleConverter4.DegreesToRadians(45))),left+width/2+(float)((width/2)*Math.Cos(AngleConverter4.DegreesToRadians(225))),top+height/2-(float)((height/2)*Math.Sin(AngleConverter4.DegreesToRadians(225))));
			Canvas.DrawLine(pen,left+width/2+(float)((width/2)*Math.Cos(AngleConverter4.DegreesToRadians(135))),top+height/2-(float)((height/2)*Math.Sin(AngleConverter4.DegreesToRadians(135))),left+width/2+(float)((width/2)*Math.Cos(AngleConverter4.DegreesToRadians(315))),top+height/2-(float)((height/2)*Math.Sin(AngleConverter4.DegreesToRadians(315))));
		}
		pen.Dispose();
		path.Dispose();
		base.RenderContent();
		Canvas.SetSmoothingMode(previousMode);
	}
}
