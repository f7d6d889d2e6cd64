/*
 * Draws a five-part outlined figure inside the shape's rectangle, with arc-shaped rolled ends, in
 * one of four mirrored orientations chosen by the shape's level. Render asks CreatePartPath for
 * each part and makes a brush per path. It fills the parts when the selection handler is not
 * visible and outlines them when the handle style is not active. It then disposes the pen and
 * paths and draws the shape's content. CreatePartPath sizes every roll from the first canvas
 * adjustment, or a default, relative to the shape's shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerFrameElement : ShapeRenderer4 {
	internal CornerFrameElement(Canvas canvas,float startX,float startY,Shape shape) : base(canvas,startX,startY,shape) {
	}

	internal override void Render() {
		float x=Shape.getX();
		float y=Shape.getY();
		float width=Shape.getWidth();
		float height=Shape.getHeight();
		Pen pen=GraphicsHelper.CreatePen(Shape.getHandleStyle());
		GraphicsPath part0Path = this.CreatePartPath(x,y,width,height,0);
		Brush part0Brush=GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(),part0Path);
		GraphicsPath part1Path = this.CreatePartPath(x,y,width,height,1);
		Brush part1Brush=GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(),part1Path);
		GraphicsPath part2Path = this.CreatePartPath(x,y,width,height,2);
		// Parts 2 and 4 take their brush from the scaled variant with arguments 0.8 and 0, while
		// parts 0, 1 and 3 use the plain one.
		Brush part2Brush=GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(),part2Path,0.8f,0f);
		GraphicsPath part3Path = this.CreatePartPath(x,y,width,height,3);
		Brush part3Brush=GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(),part3Path);
		GraphicsPath part4Path = this.CreatePartPath(x,y,width,height,4);
		Brush part4Brush=GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(),part4Path,0.8f,0f);
		if (!Shape.getSelectionHandler().IsVisible) {
			// Fill order is 0, 1, 3, 2, 4, so where parts 2 and 4 overlap part 3 they are painted
			// over it; the outline pass below uses plain numeric order.
			Canvas.FillPath(part0Brush,part0Path);
			Canvas.FillPath(part1Brush,part1Path);
			Canvas.FillPath(part3Brush,part3Path);
			Canvas.FillPath(part2Brush,part2Path);
			Canvas.FillPath(part4Brush,part4Path);
		}
		if (!Shape.getHandleStyle().IsActive()) {
			Canvas.DrawPath(pen,part0Path);
			Canvas.DrawPath(pen,part1Path);
			Canvas.DrawPath(pen,part2Path);
			Canvas.DrawPath(pen,part3Path);
			Canvas.DrawPath(pen,part4Path);
		}
		DisposeAll(pen,part0Path,part1Path,part2Path,part3Path,part4Path);
		base.RenderContent();
	}

	/// <summary>
	/// Disposes each argument in turn and skips null entries, so a caller can pass a fixed list
	/// without checking each item.
	/// </summary>
	private static void DisposeAll(params IDisposable[] items) {
		foreach (IDisposable item in items) {
			if (item!=null) {
				item.Dispose();
			}
		}
	}

	/// <summary>
	/// Builds one part for the current level. Part 0 is the large outline, parts 1 and 2 form the
	/// small roll at one corner, part 3 the long roll down the opposite side, and part 4 the small
	/// closed piece inside it. Any part number other than 0 to 3 falls to the last branch, and a
	/// level other than 1 to 4 returns an empty path.
	/// </summary>
	private GraphicsPath CreatePartPath(float x,float y,float width,float height,int part) {
		GraphicsPath path=new GraphicsPath();
		float size=0f;
		// The roll size is the first adjustment value times the shorter side over 21600, so a
		// value of 21600 would equal the shorter side; only the first adjustment is read, and it
		// is cast to PathToken and its Value converted to a float.
		if (this.Shape.canvas.Adjustments.Count>0) {
			size=Convert.ToSingle(((PathToken)this.Shape.canvas.Adjustments[0]).Value)*(Shape.getWidth()>Shape.getHeight()?Shape.getHeight():Shape.getWidth())/21600f;
		}
		else {
			// With no adjustments a default is used: for a 200 by 100 shape the shorter side is
			// 100, giving 2588 * 100 / 21600, about 11.98.
			size=2588f*(Shape.getWidth()>Shape.getHeight()?Shape.getHeight():Shape.getWidth())/21600f;
		}
		int orientation=Shape.level;
		// Level 1 puts the small roll at the top right and the long roll down the left; level 2
		// mirrors this top to bottom, level 4 mirrors it left to right, and level 3 turns it half
		// round.
		switch (orientation) {
		case 1:
			if (part==0) {
				// Within one figure each new arc or line is joined to the previous end by a
				// straight segment, so part 0 traces one continuous outline ending back at this
				// arc's start point, (x+width, y+size/2).
				path.AddArc(x+width-size,y,size,size,0,90);
				path.AddLine(x+width-size/2,y+size,x+size/2,y+size);
				path.AddArc(x,y+size,size,size,270,-180);
				path.AddLine(x+size/2,y+2*size,x+size/2,y+1.5f*size);
				path.AddArc(x+0.5f*size,y+1.25f*size,size/2,size/2,180,180);
				path.AddLine(x+size,y+height-size,x+width-size/2,y+height-size);
				path.AddArc(x+width-size,y+height-2*size,size,size,90,-90);
				path.AddLine(x+width,y+height-1.5f*size,x+width,y+size/2);
			}
			else if (part==1) {
				path.AddArc(x+width-size,y+0.25f*size,size/2,size/2,180,-180);
				// StartFigure keeps the three lines below from joining the half-circle above, so
				// they form a separate open bracket.
				path.StartFigure();
				path.AddLine(x+width-size/2,y+size/2,x+width-size/2,y+size);
				path.AddLine(x+width-size/2,y+size,x+width-size,y+size);
				path.AddLine(x+width-size,y+size,x+width-size,y+size/2);
			}
			else if (part==2) {
				path.AddArc(x+width-size,y+0.25f*size,size/2,size/2,0,180);
				path.AddArc(x+width-size,y,size,size,180,270);
				path.StartFigure();
				path.AddLine(x+width-size/2,y+size,x+width-size/2,y+size/2);
			}
			else if (part==3) {
				path.AddLine(x+size,y+1.5f*size,x+size,y+height-size/2);
				path.AddArc(x,y+height-size,size,size,0,180);
				path.AddLine(x,y+height-size/2,x,y+1.5f*size);
				// The closing arc starts its own figure, unconnected to the roll's outline above.
				path.StartFigure();
				path.AddArc(x,y+size,size,size,180,-180);
			}
			else {
				path.AddArc(x+0.5f*size,y+1.25f*size,size/2,size/2,180,180);
				path.AddArc(x,y+size,size,size,0,90);
				// CloseFigure joins the second arc's end back to the first arc's start, so this
				// piece fills as one closed shape.
				path.CloseFigure();
			}
			break;
		case 2:
			if (part==0) {
				path.AddArc(x+width-size,y+height-size,size,size,0,-90);
				path.AddLine(x+width-size/2,y+height-size,x+size/2,y+height-size);
				path.AddArc(x,y+height-2*size,size,size,90,180);
				path.AddLine(x+size/2,y+height-2*size,x+size/2,y+height-1.5f*size);
				path.AddArc(x+0.5f*size,y+height-1.75f*size,size/2,size/2,180,-180);
				path.AddLine(x+size,y+size,x+width-size/2,y+size);
				path.AddArc(x+width-size,y+size,size,size,270,90);
				path.AddLine(x+width,y+1.5f*size,x+width,y+height-size/2);
			}
			else if (part==1) {
				path.AddArc(x+width-size,y+height-0.75f*size,size/2,size/2,180,180);
				path.StartFigure();
				path.AddLine(x+width-size/2,y+height-size/2,x+width-size/2,y+height-size);
				path.AddLine(x+width-size/2,y+height-size,x+width-size,y+height-size);
				path.AddLine(x+width-size,y+height-size,x+width-size,y+height-size/2);
			}
			else if (part==2) {
				path.AddArc(x+width-size,y+height-0.75f*size,size/2,size/2,0,-180);
				path.AddArc(x+width-size,y+height-size,size,size,180,-270);
				path.AddLine(x+width-size/2,y+height-size,x+width-size/2,y+height-size/2);
			}
			else if (part==3) {
				path.AddLine(x,y+height-1.5f*size,x,y+size/2);
				path.AddArc(x,y,size,size,180,180);
				path.AddLine(x+size,y+size/2,x+size,y+height-1.5f*size);
				path.StartFigure();
				path.AddArc(x,y+height-2*size,size,size,0,-180);
			}
			else {
				path.AddArc(x+0.5f*size,y+height-1.75f*size,size/2,size/2,180,-180);
				path.AddArc(x,y+height-2*size,size,size,0,-90);
				path.CloseFigure();
			}
			break;
		case 3:
			if (part==0) {
				path.AddArc(x,y+height-size,size,size,180,90);
				path.AddLine(x+size/2,y+height-size,x+width-size/2,y+height-size);
				path.AddArc(x+width-size,y+height-2*size,size,size,90,-180);
				path.AddLine(x+width-size/2,y+height-2*size,x+width-size/2,y+height-1.5f*size);
				path.AddArc(x+width-size,y+height-1.75f*size,size/2,size/2,0,180);
				path.AddLine(x+width-size,y+size,x+size/2,y+size);
				path.AddArc(x,y+size,size,size,270,-90);
				path.AddLine(x,y+1.5f*size,x,y+height-size/2);
			}
			else if (part==1) {
				path.AddArc(x+0.5f*size,y+height-0.75f*size,size/2,size/2,180,180);
				path.StartFigure();
				path.AddLine(x+size,y+height-size/2,x+size,y+height-size);
				path.AddLine(x+size,y+height-size,x+size/2,y+height-size);
				path.AddLine(x+size/2,y+height-size,x+size/2,y+height-size/2);
			}
			else if (part==2) {
				path.AddArc(x+size/2,y+height-0.75f*size,size/2,size/2,180,180);
				path.AddArc(x,y+height-size,size,size,0,270);
			}
			else if (part==3) {
				path.AddLine(x+width,y+height-1.5f*size,x+width,y+size/2);
				path.AddArc(x+width-size,y,size,size,0,-180);
				path.AddLine(x+width-size,y+size/2,x+width-size,y+height-1.5f*size);
				path.StartFigure();
				path.AddArc(x+width-size,y+height-2*size,size,size,180,180);
			}
			else {
				path.AddArc(x+width-size,y+height-1.75f*size,size/2,size/2,0,180);
				path.AddArc(x+width-size,y+height-2*size,size,size,180,90);
				path.CloseFigure();
			}
			break;
		case 4:
			if (part==0) {
				path.AddArc(x,y,size,size,180,-90);
				path.AddLine(x+size/2,y+size,x+width-size/2,y+size);
				path.AddArc(x+width-size,y+size,size,size,270,180);
				path.AddLine(x+width-size/2,y+2*size,x+width-size/2,y+1.5f*size);
				path.AddArc(x+width-size,y+1.25f*size,size/2,size/2,0,-180);
				path.AddLine(x+width-size,y+height-size,x+size/2,y+height-size);
				path.AddArc(x,y+height-2*size,size,size,90,90);
				path.AddLine(x,y+height-1.5f*size,x,y+size/2);
			}
			else if (part==1) {
				path.AddArc(x+0.5f*size,y+0.25f*size,size/2,size/2,180,-180);
				path.StartFigure();
				path.AddLine(x+size,y+size/2,x+size,y+size);
				path.AddLine(x+size,y+size,x+size/2,y+size);
				path.AddLine(x+size/2,y+size,x+size/2,y+size/2);
			}
			else if (part==2) {
				path.AddArc(x+size/2,y+0.25f*size,size/2,size/2,180,-180);
				path.AddArc(x,y,size,size,0,-270);
			}
			else if (part==3) {
				path.AddLine(x+width,y+1.5f*size,x+width,y+height-size/2);
				path.AddArc(x+width-size,y+height-size,size,size,0,180);
				path.AddLine(x+width-size,y+height-size/2,x+width-size,y+1.5f*size);
				path.StartFigure();
				path.AddArc(x+width-size,y+size,size,size,180,-180);
			}
			else {
				path.AddArc(x+width-size,y+1.25f*size,size/2,size/2,0,-180);
				path.AddArc(x+width-size,y+size,size,size,180,-90);
				path.CloseFigure();
			}
			break;
		}
		return path;
	}

}
