/// <summary>
/// Declares an internal class that has no state and only an empty constructor.
/// </summary>
internal class EmptyMarker
{
  public EmptyMarker()
  {
  }
}
