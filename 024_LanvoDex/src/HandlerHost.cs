/// <summary>
/// Stores integer-keyed values in a local AttributeMap. When the local entry is null, GetValue
/// falls back to the IValueStore returned by the attached handler's ᜀ, while ReadValue checks only
/// the local map. Clone keeps the same handler reference but gives the copy its own AttributeMap
/// built from the current one.
/// </summary>
internal class HandlerHost : IValueStore
{
  private Handler handler;
  private AttributeMap values = new AttributeMap();

  public object GetValue(int key)
  {
    object obj = values.ᜅ(key);
    if (obj != null || GetHandler() == null)
      return obj;
    IValueStore store = GetHandler().ᜀ();
    if (store == null)
      return obj;
    return store.GetValue(key);
  }

  public object ReadValue(int key)
  {
    return values.ᜅ(key);
  }

  public void SetValue(int key, object value) => values.ᜀ(key, value);

  public HandlerHost Clone()
  {
    HandlerHost host = (HandlerHost) MemberwiseClone();
    host.values = new AttributeMap(values);
    return host;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public Handler GetHandler()
  {
    return handler;
  }

  Handler IValueStore.ᜀ() => GetHandler();

  [System.Runtime.CompilerServices.SpecialName]
  public void Storage(Handler value)
  {
    handler = value;
  }
}
