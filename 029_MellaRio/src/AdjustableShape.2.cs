/*
 * Draws a shape from fixed geometry tables in a 21600-by-21600 coordinate space, using six adjust
 * values that the element's properties can override. Draw reads the element's adjustments into the
 * instance's adjustValues and packs them into a ShapeGeometry together with the static tables,
 * which the static constructor builds once. It hands that geometry to a ShapeRenderer6 and then
 * calls the base RenderShape. Anti-aliasing is on for the whole drawing, and the previous
 * smoothing mode is put back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

  internal class AdjustableShape : ElementRenderer {
    internal const int IntMinimum = unchecked((int)0x80000000);
    /// <summary>
    /// Holds the same six defaults Draw starts from; Draw replaces it only when the element has
    /// adjustments, so with none it keeps whatever an earlier Draw stored.
    /// </summary>
    private int[] adjustValues = new[] {-10080, 24300, -3600, 4050, -1800, 4050};
    private static readonly Point[] vertices; 
    private static readonly ushort[] segmentInfo;
    private static readonly Point[] connectionSites;
    private static readonly ShapeGuide[] formulas;
    private static readonly PointPair[] textRectangles;
    internal AdjustableShape(Canvas context,float x,float y,DiagramShape shape):base(context,x,y,shape) {}
    internal override void Draw() {
      // Position and size are truncated to whole units, so 10.9 becomes 10.
      int x = (int)element.X();
      int y = (int)element.Y();
      int width = (int)element.Width();
      int height = (int)element.Height();
      RectangleF bounds = new RectangleF(x,y,width,height);
      canvas.PrepareDrawing();
      SmoothingMode smoothingMode = canvas.SmoothingMode();
      canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
      if(element.GeometryInfo.Adjustments.Count > 0) {
        var properties = element.GeometryInfo.Adjustments;
        int adjust1 = -10080;
        int adjust2 = 24300;
        int adjust3 = -3600;
        int adjust4 = 4050;
        int adjust5 = -1800;
        int adjust6 = 4050;
        // Ids 327 through 332 fill the six slots in order; other ids are ignored, and a repeated
        // id keeps its last value.
        foreach(ShapeProperty prop in properties) {
          if((int)prop.GetId()==327) {
            adjust1 = Convert.ToInt32(prop.GetValue());
          } else if((int)prop.GetId()==328) {
            adjust2 = Convert.ToInt32(prop.GetValue());
          } else if((int)prop.GetId()==329) {
            adjust3 = Convert.ToInt32(prop.GetValue());
          } else if((int)prop.GetId()==330) {
            adjust4 = Convert.ToInt32(prop.GetValue());
          } else if((int)prop.GetId()==331) {
            adjust5 = Convert.ToInt32(prop.GetValue());
          } else if((int)prop.GetId()==332) {
            adjust6 = Convert.ToInt32(prop.GetValue());
          }
        }
        adjustValues = new[] {adjust1,adjust2,adjust3,adjust4,adjust5,adjust6};
      }
      ShapeGeometry geometry = new ShapeGeometry(vertices,segmentInfo,formulas,adjustValues,textRectangles,21600,21600,Int32.MinValue,Int32.MinValue,connectionSites);
      // This runs before the renderer is constructed because the renderer takes the handle color
      // as a constructor argument.
      if(element.Handles().IsAutomatic()) {
        element.Handles().SetColor(Color.White);
      }
      ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.AccentBorderCallout2,x,y,width,height,element.Spacing().GetColor(),element.Spacing().GetWidth(),element.Handles().GetColor(),geometry);
      renderer.AssignAngle((float)element.Angle());
      renderer.Render(canvas,element,bounds);
      base.RenderShape();
      // Restores the mode saved before anti-aliasing was forced.
      canvas.SetSmoothingMode(smoothingMode);
    }
    /// <summary>
    /// Runs once for the type, so every instance shares these tables. The four literal connection
    /// sites are the edge midpoints of the 21600 square, and the text rectangle covers the whole
    /// square.
    /// </summary>
    static AdjustableShape() {
      vertices = new[] {new Point(0,0),new Point(21600,0),new Point(21600,21600),new Point(0,21600),new Point(0,0),new Point(IntMinimum,IntMinimum+1),new Point(IntMinimum+2,IntMinimum+3),new Point(IntMinimum+4,IntMinimum+5),new Point(IntMinimum+4,0),new Point(IntMinimum+4,21600)};
      segmentInfo = new ushort[] {0x0004,0x6000,0x8000,0x0002,0xaa00,0x8000,0x0001,0xaa00,0x8023};
      connectionSites = new[] {new Point(10800,0),new Point(0,10800),new Point(10800,21600),new Point(21600,10800),new Point(IntMinimum,IntMinimum+1)};
      formulas = new[] {new ShapeGuide(0x2000,327,0,0),new ShapeGuide(0x2000,328,0,0),new ShapeGuide(0x2000,329,0,0),
	 new ShapeGuide(0x2000,330,0,0),new ShapeGuide(0x2000,331,0,0),new ShapeGuide(0x2000,332,0,0),new ShapeGuide(0x2000,333,0,0),new ShapeGuide(0x2000,334,0,0)};
      textRectangles = new[] { new PointPair(0,0,21600,21600) };
    }
  }
