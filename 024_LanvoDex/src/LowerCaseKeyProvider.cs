/*
 * Writes HTML through HtmlWriter, overriding its name lookups so element and attribute names come
 * out lowercased with invariant-culture rules.
 */
using System;

internal class LowerCaseKeyProvider : HtmlWriter
{
    public LowerCaseKeyProvider(string path) : base(path)
    {
    }

    protected override string GetElementName(HtmlTagInfo tag)
    {
        return tag.Name().ToLowerInvariant();
    }

    protected override string GetAttributeName(AttributeName attribute)
    {
        return attribute.Name().ToLowerInvariant();
    }
}
