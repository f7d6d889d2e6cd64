/*
 * Passes a subject as a width match when this.ᜀ().ᜇ() exactly equals subject.ᜆ().Width, with both
 * sprΉ values handed to the base.
 */
using System.Runtime.CompilerServices;

internal class HeightMatchRule : ComparisonRuleBase, IWidthRule
{
    public HeightMatchRule(sprΉ first, sprΉ second) :
      base(first, second)
    {
    }

    public override bool MatchesWidth(Subject subject)
    {
      return this.ᜀ().ᜇ() == subject.ᜆ().Width;
    }
}
