/// <summary>
/// Matches an element whose origin node has a child node count of zero.
/// </summary>
internal class NoChildrenSelector : SelectorBase
{
  public NoChildrenSelector(TokenReader reader) : base(reader)
  {
  }

  internal override bool Matches(DisposableScope scope)
  {
    return scope.Origin().ChildNodes().GetCount() == (short) 0;
  }
}
