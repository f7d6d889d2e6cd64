/*
 * Builds the outline of a rectangle whose four corners are cut by quarter-circle arcs centred on
 * the corners. The arc radius comes from the first adjustment or from a default.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

  internal class BevelRectangleShape:ElementRenderer {
    internal BevelRectangleShape(Canvas context,float x,float y,DiagramShape shape):base(context,x,y,shape) {}
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
    {
        // Radius example: a 200x100 box with adjustment 2700 gives 100*2700/21600 = 12.5; with no
        // adjustment it is 13% of the height, 13 for height 100.
        float yr=0f;
        if(element.GeometryInfo.Adjustments.Count>0) {
            yr=(Math.Min(bounds.Width,bounds.Height)*Convert.ToSingle(((ShapeProperty)element.GeometryInfo.Adjustments[0]).GetValue()))/21600f;
        }
        else {
            yr=(bounds.Height*0.13f);
        }
        GraphicsPath path=new GraphicsPath();
        PointF[] array=new PointF[8];
        // A zero or negative radius falls back to a plain rectangle.
        if(yr <= 0) {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        float diameter=(yr*2f);
        SizeF sizeF=new SizeF(diameter,diameter);
        // Shifting this local copy of bounds left and up by the radius makes the arc rectangle,
        // and later bounds.Right and bounds.Bottom, start one radius before each corner, so every
        // arc of diameter 2*yr is centred on its corner.
        bounds.X=initialX-yr;
        bounds.Y=initialY-yr;
        RectangleF rect=new RectangleF(bounds.Location,sizeF);
        array[0]=new PointF(initialX+yr,initialY);
        array[1]=new PointF(initialX+bounds.Width-yr,initialY);
        array[2]=new PointF(initialX+bounds.Width,initialY+yr);
        array[3]=new PointF(initialX+bounds.Width,initialY+bounds.Height-yr);
        array[4]=new PointF(initialX+bounds.Width-yr,initialY+bounds.Height);
        array[5]=new PointF(initialX+yr,initialY+bounds.Height);
        array[6]=new PointF(initialX,initialY+bounds.Height-yr);
        array[7]=new PointF(initialX,initialY+yr);
        path.AddLine(array[6],array[7]);
        // Each -90 degree arc joins the end of one edge line to the start of the next, here from
        // (initialX, initialY+yr) to (initialX+yr, initialY).
        path.AddArc(rect,90f,-90f);
        path.AddLine(array[0],array[1]);
        rect.X=bounds.Right;
        path.AddArc(rect,180f,-90f);
        path.AddLine(array[2],array[3]);
        rect.Y=bounds.Bottom;
        path.AddArc(rect,270f,-90f);
        path.AddLine(array[4],array[5]);
        rect.X=bounds.Left;
        path.AddArc(rect,360f,-90f);
        path.AddLine(array[6],array[7]);
        return path;
    }
  }
