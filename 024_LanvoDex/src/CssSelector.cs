/*
 * Base class for selectors that test a ContextScope. Callers go through Match, which rejects null
 * and then hands off to the subclass's Matches. The constructor keeps the source token and takes a
 * vendor prefix from its text. Static factories turn a token into a concrete selector:
 * CreateSelector tries a pseudo-element first and otherwise passes the token to
 * CompositeSelector.CreateSelector. The remaining helpers read attributes for subclasses and walk
 * BinaryNode trees to find pseudo-element selectors.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the most common rule that can be applied to a node.
/// </summary>
internal abstract class CssSelector
{
    private const String DefaultValue = "*";
    private readonly CssToken _source;
    private readonly Vendor _vendor;

    /// <summary>
    /// Abstract evaluate method to be implemented by the inheriting instance.
    /// </summary>
    /// <param name="document">The scope to examine.</param>
    /// <returns>true if the scope is matched, otherwise false.</returns>
    internal abstract bool Matches(ContextScope document);

    /// <summary>
    /// Initializes the selector based on the given token.
    /// </summary>
    /// <param name="source">The token related to the rule.</param>
    internal CssSelector(CssToken source)
    {
        _source = source;
        // Only the vendor part of the parsed text is stored; the remaining name that Parse returns
        // is dropped.
        PropertyNameParser.Parse(source.Text, out _vendor, out String value);
    }

    /// <summary>
    /// Indicates whether the given scope is matched by the current selector instance.
    /// </summary>
    /// <param name="document">The scope to examine.</param>
    /// <returns>true if the scope is matched, otherwise false.</returns>
    internal bool Match(ContextScope document)
    {
        // Checking here lets every subclass's Matches assume a non-null scope.
        if (document == null)
            throw new ArgumentNullException("document");

        return Matches(document);
    }

    /// <summary>
    /// Gets the text that represents the selector.
    /// </summary>
    internal virtual string GetText()
    {
        return TokenText;
    }

    #region helpers

    protected String TokenText
    {
        get { return _source.Text; }
    }

    protected String TokenValue
    {
        get { return _source.Value; }
    }

    internal CssToken Token
    {
        get { return _source; }
    }

    internal Vendor Vendor
    {
        get { return _vendor; }
    }

    public override string ToString()
    {
        return GetText();
    }

    protected static Boolean HasAttribute(DomNode element, String name)
    {
        // An attribute counts as present whenever FindAttribute returns a non-null node, whatever
        // its value.
        return FindAttribute(element, name) != null;
    }

    protected static DomAttribute FindAttribute(DomNode element, String name)
    {
        return element.GetAttributeNode("", name);
    }

    /// <summary>
    /// The method runs lazily, so nothing is read until the caller enumerates it. It yields every
    /// attribute whose Name equals name under ordinal, case-sensitive == comparison, so each
    /// duplicate is yielded in its turn.
    /// </summary>
    protected static IEnumerable<DomAttribute> EnumerateAttributes(DomNode element, String name)
    {
        var attributes = element.Attributes;

        for (var i = 0; i < attributes.Length; i++)
        {
            var attr = attributes[i];

            if (attr.Name == name)
                yield return attr;
        }
    }

    protected static String GetAttributeValue(DomNode element, String name)
    {
        // The result of FindAttribute is used directly, so callers need HasAttribute to be true
        // first.
        return FindAttribute(element, name).Value;
    }

    protected static Boolean AttributeEquals(DomNode element, String name, String value, Boolean ignoreCase)
    {
        var attributevalue = element.GetAttribute(name);

        // With ignoreCase false the comparison is exact: "Foo" against "foo" fails here but passes
        // on the OrdinalIgnoreCase path below.
        if (!ignoreCase)
            return attributevalue.Equals(value);

        return attributevalue.Equals(value, StringComparison.OrdinalIgnoreCase);
    }

    protected static Boolean HasAttributeValue(DomNode element, String name, String value)
    {
        return AttributeEquals(element, name, value, false);
    }

    internal static CssSelector CreateFirstChildSelector(CssToken source)
    {
        return new FirstChildSelector(source);
    }

    internal static CssSelector CreateChildCombinator(CssToken source)
    {
        return new ChildCombinator(source);
    }

    internal static CssSelector CreateNthSelector(CssToken source)
    {
        return new NthSelector(source);
    }

    internal static CssSelector CreateAdjacentSelector(CssToken source)
    {
        return new AdjacentSelector(source);
    }

    internal static CssSelector CreateSelector(CssToken source)
    {
        // All leading colons are removed before lowercasing, so both ":Before" and "::before"
        // become "before" before the vendor prefix is split off.
        var name = source.Text.TrimStart(new char[] { ':' }).ToLower();
        String value;
        Vendor vendor;
        PropertyNameParser.Parse(name, out vendor, out value);

        PseudoElementType pseudoElementType;
        // The pseudo-element selector still gets the original token, so its text keeps the colons.
        // Any name that is not a PseudoElementType falls through to CompositeSelector.
        if (EnumParser.Get<PseudoElementType>().TryParse(value, out pseudoElementType))
            return new PseudoElementSelector(source, pseudoElementType);

        return CompositeSelector.CreateSelector(source);
    }

    /// <summary>
    /// Only the right branch is followed at each BinaryNode. The result is true when the chain
    /// reaches a PseudoElementSelector, and false at the first leaf of any other kind.
    /// </summary>
    internal static Boolean IsPseudoElementChain(CssSelector starting)
    {
        var pseudo = starting as PseudoElementSelector;

        if (pseudo != null)
            return true;

        var binary = starting as BinaryNode;

        if (binary == null)
            return false;

        return IsPseudoElementChain(binary.GetRight());
    }

    /// <summary>
    /// Both branches are searched, and keys found on the right are merged into the left one. For
    /// example, a tree of pseudo A on the left and a binary node (x, pseudo B) on the right yields
    /// key A merged with B. The result is null when no pseudo-element occurs anywhere.
    /// </summary>
    internal static PseudoElementKey CollectSelectorParts(CssSelector starting)
    {
        var pseudo = starting as PseudoElementSelector;

        if (pseudo != null)
            return new PseudoElementKey(pseudo.GetElementType());

        var binary = starting as BinaryNode;

        if (binary == null)
            return null;

        var left = CollectSelectorParts(binary.GetLeft());
        var right = CollectSelectorParts(binary.GetRight());

        if (left == null)
            return right;

        if (right != null)
            left.Merge(right);

        return left;
    }

    #endregion
}
