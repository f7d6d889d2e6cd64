internal class ShapeAdapter : ElementBase
{
  public ShapeAdapter(IThemeResolver resolver)
    : base(resolver)
  {
  }
}
