/*
 * Decides whether a target element passes a fixed chain of element-name and attribute checks.
 * Every expected name and value is produced at call time by PdfNamedAction.DecodeString.
 */
#region Using directives

using LanvoDex.Actions;

#endregion
internal class AttributeMatcher : ActionBase {
  public AttributeMatcher(ComponentValue2 value)
    : base(value) {
  }

  /// <summary>
  /// Each test returns false as soon as it fails, so true is reached only when every earlier test
  /// has passed.
  /// </summary>
  internal override bool Matches(ActionTarget target) {
    if (!target.Element.Name.Equals(PdfNamedAction.DecodeString("文", 9))) {
      return false;
    }
    if (!ActionHelper.HasAttribute(target.Element, PdfNamedAction.DecodeString("页", 9))) {
      return false;
    }
    // This step passes when either of the two attribute comparisons succeeds.
    if (!ActionHelper.AttributeEquals(target.Element, PdfNamedAction.DecodeString("页", 9), PdfNamedAction.DecodeString("", 9))
        && !ActionHelper.AttributeEquals(target.Element, PdfNamedAction.DecodeString("", 9), PdfNamedAction.DecodeString("", 9))) {
      return false;
    }
    if (!ActionHelper.HasAttribute(target.Element, PdfNamedAction.DecodeString("客", 9))) {
      return false;
    }
    // Only the attribute value is lowercased, so it matches only when the decoded strings equal
    // its lowercase form.
    string s = ActionHelper.GetAttribute(target.Element, PdfNamedAction.DecodeString("面", 9)).ToLower();
    if (s.Equals(PdfNamedAction.DecodeString("", 9))) {
      return true;
    }
    return s.Equals(PdfNamedAction.DecodeString("面", 9));
  }
}
