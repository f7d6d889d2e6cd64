/*
 * Passes a subject as a width match when this.ᜀ().ᜇ() equals subject.ᜁ().Width, where
 * HeightMatchRule reads subject.ᜆ() instead.
 */
using System.Runtime.CompilerServices;

internal class WidthMatchRule : ComparisonRuleBase, IWidthRule
{
    public WidthMatchRule(sprΉ first, sprΉ second) :
      base(first, second)
    {
    }

    public override bool MatchesWidth(Subject subject)
    {
      return this.ᜀ().ᜇ() == subject.ᜁ().Width;
    }
}
