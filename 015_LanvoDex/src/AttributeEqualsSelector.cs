/*
 * A selector that matches only when the base MatchesElement check passes and a value read from the
 * element equals NamespaceUri, compared ordinally and ignoring case.
 */
using System;

internal class AttributeEqualsSelector : AttributeKeyValueSelector
{
    public AttributeEqualsSelector(TokenReader tokenizer)
        : base(tokenizer)
    {
    }

    internal override bool Matches(ActionContext nodes)
    {
        var element = nodes.Element;

        if (!MatchesElement(element, nodes))
        {
            return false;
        }

        return element.ChildCount.Equals(NamespaceUri, StringComparison.OrdinalIgnoreCase);
    }
}
