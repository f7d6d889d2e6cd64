/*
 * Decides whether the scope origin's string occurs, ignoring case, exactly once in the node chain
 * that starts from that origin.
 */
#nullable disable
using System;

#nullable disable
internal class CounterStyleMatcher : sprọ
{
  public CounterStyleMatcher(TokenReader A_0)
    : base(A_0)
  {
  }

  internal override bool Matches(DisposableScope scope)
  {
    if (scope.Origin().ᜠ() == null)
      return false;
    string str = scope.Origin().ᜍ();
    DomNode node = scope.Origin().ᜠ().ᜡ();
    int num = 0;
    do
    {
      if (node.ᜀ().Equals(str, StringComparison.OrdinalIgnoreCase))
        ++num;
      // Counting stops at a third match, because any count above one already gives false.
      if (num > 2)
        break;
      node = node.ᜟ();
    }
    while (node != null);
    return num == 1;
  }
}
