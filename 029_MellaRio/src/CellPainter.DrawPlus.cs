// Written from its callers (Shape.cs's preset kind switch, the Plus and Heart kinds): each builds the
// shape's renderer and draws it, as the other CellPainter.DrawXxx of the switch do. No folder holds a plus or heart
// renderer, so both are written here (PlusShape, HeartShape) over ShapeRenderer4.
internal partial struct CellPainter {
   internal static void DrawPlus(Canvas canvas, Shape shape) {
      PlusShape renderer = new PlusShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawHeart(Canvas canvas, Shape shape) {
      HeartShape renderer = new HeartShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
}
