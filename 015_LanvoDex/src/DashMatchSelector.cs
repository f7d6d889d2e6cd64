/*
 * Dash-match test. The value comes from a named attribute on the element when it has one,
 * otherwise from the context's attribute. It matches when it equals the first name, or starts with
 * that name followed directly by a hyphen, ignoring case.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class DashMatchSelector : SelectorList
{
    public DashMatchSelector(TokenReader tokenizer, IList<TokenReader> values)
        : base(tokenizer, values)
    {
    }

    internal override bool Matches(ActionContext nodes)
    {
        var element = nodes.Element;
        var value = String.Empty;

        if (CssSelector.HasAttribute(element, PdfNamedAction.b("", 16)))
        {
            value = CssSelector.GetAttributeValue(element, PdfNamedAction.b("", 16));
        }
        else
        {
            value = nodes.Attribute.Value;
        }

        if (value == null)
        {
            return false;
        }

        var needle = Names[0];

        // A shorter value can never match, and this check also keeps the value[needle.Length]
        // index below in range.
        if (value.Length < needle.Length)
        {
            return false;
        }

        // With needle "en", the value "en-US" matches because value[2] is '-', while "english"
        // fails because value[2] is 'g'.
        if (value.Length != needle.Length)
        {
            return value.StartsWith(needle, StringComparison.OrdinalIgnoreCase) && value[needle.Length] == '-';
        }

        return value.Equals(needle, StringComparison.OrdinalIgnoreCase);
    }
}
