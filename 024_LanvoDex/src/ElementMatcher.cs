/// <summary>
/// Base for matchers whose Matches test runs against a DomElement.
/// </summary>
internal abstract class ElementMatcher: Matcher2<DomElement>
 {}
