/*
 * Matches when one of the split entries of a value taken from the scope's origin equals this
 * selector's own string. The scope's target decides whether the comparison is case-sensitive.
 */
#nullable disable
using System;

#nullable disable
internal class DescriptorMatcher : SelectorBase
{
  internal DescriptorMatcher(TokenReader A_0)
    : base(A_0)
  {
  }

  internal override bool Matches(DisposableScope scope)
  {
    if (!SelectorBase.ᜃ(scope.Origin(), LanvoDex.Actions.PdfNamedAction.b("", 18 /*0x12*/)))
      return false;
    // Empty entries are dropped, so leading, trailing or repeated separators never yield a blank
    // part.
    string[] strArray = SelectorBase.ᜀ(scope.Origin(), LanvoDex.Actions.PdfNamedAction.b("", 18 /*0x12*/)).Split(new string[1]
    {
      LanvoDex.Actions.PdfNamedAction.b("", 18 /*0x12*/)
    }, StringSplitOptions.RemoveEmptyEntries);
    for (int index = 0; index < strArray.Length; ++index)
    {
      string str = strArray[index];
      bool flag = scope.Target().ᜄ() ? this.ᜈ().Equals(str) : this.ᜈ().Equals(str, StringComparison.OrdinalIgnoreCase);
      if (flag)
        return true;
    }
    return false;
  }
}
