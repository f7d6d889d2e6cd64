// The selector-match context (015 FormPage.xaml.cs) under the names its condition classes call: the element being
// matched is Node() (AttributeRegexCondition .Element, ClassNameMatcher GetElement(), AttributeMatcher GetNode(),
// ClassListMatcher/RangeRule/IdentifierMatcher afst(): each passes it to the DomElement attribute helpers of
// AttributeSequence).
internal sealed partial class MatchContext
{
    internal DomElement Element
    {
        get { return this.Node(); }
    }

    internal DomElement GetElement()
    {
        return this.Node();
    }

    internal DomElement GetNode()
    {
        return this.Node();
    }

    internal DomElement afst()
    {
        return this.Node();
    }
}
