/// <summary>
/// Adds nothing to ContextBase; the constructor only passes the theme resolver to the base
/// constructor.
/// </summary>
internal class BaseWrapper : ContextBase
{
  public BaseWrapper(IThemeResolver resolver) : base(resolver)
  {
  }
}
