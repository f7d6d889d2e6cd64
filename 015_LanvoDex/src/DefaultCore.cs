/// <summary>
/// A ColorChoiceBase subclass adding nothing beyond an empty parameterless constructor.
/// </summary>
internal class DefaultCore : ColorChoiceBase
{
  public DefaultCore()
  {
  }
}
