// A media-query condition (held by no folder): implemented by CssCondition and the media conditions
// (AspectRatioMatcher, CountCondition, MaximumWidthCondition, ...); the callers (AndCondition, NegatedCondition,
// StyleResolver via MediaDirective.Media(), MediaQueryParser/RuleParser lists) only test it against the medium.
internal interface ICondition
{
    bool Matches(MediaContext context);
}
