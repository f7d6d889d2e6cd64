/*
 * Translates a visited shape tree into a System.Drawing GraphicsPath. Visiting a GraphicsPath3
 * creates the path, and the figure, line, Bezier and arc visits that follow append to it, so that
 * visit has to come first. Path then returns the result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
internal class PathBuilder:RenderState
{
   private GraphicsPath path=null;
    public GraphicsPath Path
        {
            get
            {
                return path;
            }
        }
   public override void Visit(GraphicsPath3 source)
   {
      // Each source path starts a fresh GraphicsPath with the source's fill mode and discards any
      // earlier one.
      path=new GraphicsPath(source.FillMode);
   }
   public override void VisitStart(BezierSegment2 figure)
   {
      path.StartFigure();
   }
   public override void VisitEnd(BezierSegment2 figure)
   {
      // Only closed figures are closed, and open ones stay open when the next figure starts.
      if(figure.IsClosed)
      path.CloseFigure();
   }
   public override void Visit(IPointList lines)
   {
      BezierSegment2 figure=lines.Parent as BezierSegment2;
      ArrayList points=lines.Points;
      if(figure!=null&&points!=null&&points.Count>0)
      {
         PointF start=figure.StartPoint;
         // When PreviousSegment is set and the first point differs from the figure's start, the
         // start point is put in front so AddLines begins there.
         if(!start.Equals(points[0])&&PreviousSegment!=null)
         {
            points.Insert(0,figure.StartPoint);
         }
      }
      PointF[] array=points.ToArray(typeof(PointF)) as PointF[];
      path.AddLines(array);
   }
   public override void Visit(BezierSequence sequence)
   {
     foreach(BezierSegment segment in sequence.Segments)
     {
       // Each segment becomes its own cubic Bezier from Start through both control points to End.
       path.AddBezier(segment.Start,segment.Control1,segment.Control2,segment.End);
     }
   }
   public override void Visit(ArcShape arc)
   {
      path.AddArc(arc.Location.X,arc.Location.Y,arc.Size.Width,arc.Size.Height,arc.StartAngle,arc.SweepAngle);
   }
   public override void Visit(BezierShape shape)
   {
      path.AddBezier(shape.Curve.Start,shape.Curve.Control1,shape.Curve.Control2,shape.Curve.End);
   }
}
