/// <summary>
/// Returns 1 if any of a node's actions has a name exactly equal to the stored name, and 2
/// otherwise.
/// </summary>
internal class ElementNameMatcher : Matcher
{
  private string name;

  public ElementNameMatcher(string name) => this.name = name;

  public new short Match(DomNode node)
  {
    foreach (NamedAction2 action in node.GetActions())
    {
      if (action.HasName() && action.GetName().Equals(this.name))
        return (short) 1;
    }
    return (short) 2;
  }
}
