/*
 * Decides whether a scope matches by reading integer attributes from the element returned by
 * GetScope. The match requires an empty jna() result and several attribute checks to pass, plus a
 * value that parses as an integer. It returns true only when that value falls outside an optional
 * inclusive lower and upper bound.
 */
using System;

internal class ActionConditionEvaluator : CompositeSelector
{
  public ActionConditionEvaluator(CssToken token)
    : base(token)
  {
  }

  internal override bool Matches(ContextScope scope)
  {
    int value;
    int min;
    int max;
    string text;
    if (!scope.GetScope().jna().Equals(""))
      return false;
    if (!CssSelector.HasAttribute(scope.GetScope(), ""))
      return false;
    if (!CssSelector.AttributeEquals(scope.GetScope(), "", "", true))
      return false;
    if (!CssSelector.HasAttribute(scope.GetScope(), ""))
      return false;
    text = CssSelector.GetAttributeValue(scope.GetScope(), "");
    if (!int.TryParse(text, out value))
      return false;
    // A missing or unparsable lower bound becomes int.MinValue, so it can never exclude a value.
    if (CssSelector.HasAttribute(scope.GetScope(), ""))
    {
      text = CssSelector.GetAttributeValue(scope.GetScope(), "");
      if (!int.TryParse(text, out min))
        min = int.MinValue;
    }
    else
      min = int.MinValue;
    // A missing or unparsable upper bound becomes int.MaxValue. For example, with value 5, min 1
    // and max 3, the result is 3 < 5, which is true.
    if (CssSelector.HasAttribute(scope.GetScope(), ""))
    {
      text = CssSelector.GetAttributeValue(scope.GetScope(), "");
      if (!int.TryParse(text, out max))
        max = int.MaxValue;
    }
    else
      max = int.MaxValue;
    if (value < min)
      return true;
    return max < value;
  }
}
