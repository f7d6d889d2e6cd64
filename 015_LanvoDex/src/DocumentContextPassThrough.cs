/// <summary>
/// A DocumentContext2 whose virtual Resolve returns the given context unchanged.
/// </summary>
internal class DocumentContextPassThrough : DocumentContext2
{
  public virtual DocumentContext2 Resolve( DocumentContext2 context)
  {
    return context;
  }
}
