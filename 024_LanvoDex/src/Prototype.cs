/// <summary>
/// Base for objects applied to a MessageProcessor; Clone copies shallowly.
/// </summary>
abstract class Prototype
{
  public abstract void Apply (MessageProcessor processor);
  public virtual Prototype Clone ()
  {
    return (Prototype) this.MemberwiseClone ();
  }
}
