/// <summary>
/// A scalable element that has a pen and line width, has a settable width, and can be translated by
/// an offset.
/// </summary>
interface IScaledElement : IScalable
{
  ColorValue Pen { get; }
  float LineWidth
  {
    get;
  }
  float Width
  {
    set;
  }
  void Translate(DrawTarget target,
   float x,
   float y
   );
}
