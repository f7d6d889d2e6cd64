/*
 * Turns the bounding extent of a path's points into an offset in device pixels. Both path
 * overloads scan every point for the minimum and maximum X and Y and combine them with the
 * incoming offset. They pass the result to the float ConvertOffset, which scales it by the canvas
 * page unit and DPI and writes it back through the same ref parameters. An empty path or an
 * unhandled unit returns false and leaves the offsets unchanged.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

  internal class PathHitTester {
    public static bool TryHitTestPath(Canvas context,GraphicsPath path,ref float offsetX,ref float offsetY) {
      if(path.PathData.Points.Length<=0) {
        return false;
      }
      float maxX=path.PathData.Points[0].X;
      float maxY=path.PathData.Points[0].Y;
      float minX=path.PathData.Points[0].X;
      float minY=path.PathData.Points[0].Y;
      int count=path.PathData.Points.Length;
      PointF[] points=path.PathData.Points;
      for(int i=1; i<count; i++) {
        if(points[i].X<minX) {
          minX=points[i].X;
        }
        if(points[i].Y<minY) {
          minY=points[i].Y;
        }
        if(points[i].X>maxX) {
          maxX=points[i].X;
        }
        if(points[i].Y>maxY) {
          maxY=points[i].Y;
        }
      }
      // A negative minimum is flipped to its magnitude and a non-negative one counts as zero, so
      // points spanning X from -5 to 20 give 5+20-offsetX, while X from 3 to 20 gives 20-offsetX.
      if(minX<0f) {
        minX=-minX;
      } else {
        minX=0f;
      }
      if(minY<0f) {
        minY=-minY;
      } else {
        minY=0f;
      }
      return ConvertOffset(context,minX+maxX-offsetX,minY+maxY-offsetY,ref offsetX,ref offsetY);
    }
    public static bool ConvertOffset(Canvas context,GraphicsPath path,ref float offsetX,ref float offsetY) {
      float maxX=0f;
      float maxY=0f;
      float minX=0f;
      float minY=0f;
      if(path.PathData.Points.Length<=0) {
        return false;
      }
      PointF[] points=path.PathData.Points;
      maxX=path.PathData.Points[0].X;
      maxY=path.PathData.Points[0].Y;
      minX=path.PathData.Points[0].X;
      minY=path.PathData.Points[0].Y;
      int count=path.PathData.Points.Length;
      for(int i=1; i<count; i++) {
        if(points[i].X<minX) {
          minX=points[i].X;
        }
        if(points[i].Y<minY) {
          minY=points[i].Y;
        }
        if(points[i].X>maxX) {
          maxX=points[i].X;
        }
        if(points[i].Y>maxY) {
          maxY=points[i].Y;
        }
      }
      // Unlike TryHitTestPath, the minima are used as found: X from 3 to 20 gives 23-offsetX.
      return ConvertOffset(context,minX+maxX-offsetX,minY+maxY-offsetY,ref offsetX,ref offsetY);
    }
    public static bool ConvertOffset(Canvas context,float valueX,float valueY,ref float resultX,ref float resultY) {
      GraphicsUnit graphicsUnit=context.PageUnit();
      // The Canvas slots are shifted: PageScale() holds DPI X and DpiX() holds DPI Y.
      float dpiX=context.PageScale();
      float dpiY=context.DpiX();
      switch(graphicsUnit) {
        case GraphicsUnit.Display:
        case GraphicsUnit.Pixel:
          resultX=valueX;
          resultY=valueY;
          return true;
        // A point is 1/72 inch, so at 96 DPI a value of 72 becomes 96.
        case GraphicsUnit.Point:
          resultX=0.013888889f*dpiX*valueX;
          resultY=0.013888889f*dpiY*valueY;
          return true;
        case GraphicsUnit.Inch:
          resultX=dpiX*valueX;
          resultY=dpiY*valueY;
          return true;
        // Document units are 1/300 inch and millimetres are 1/25.4 inch, each then scaled by the
        // DPI.
        case GraphicsUnit.Document:
          resultX=0.0033333334f*dpiX*valueX;
          resultY=0.0033333334f*dpiY*valueY;
          return true;
        case GraphicsUnit.Millimeter:
          resultX=0.03937008f*dpiX*valueX;
          resultY=0.03937008f*dpiY*valueY;
          return true;
        // World units are not handled here, so the results keep their incoming values.
        default:
          return false;
      }
    }
  }
