/// <summary>
/// A drawing element positioned either by a full rectangle or by a point and a single size.
/// </summary>
interface IRectangleDrawer : IDrawingBase
{
  void Set(int x,
   int y,
   int width,
   int height
   );
  void Set(int x,
   int y,
   int size
   );
}
