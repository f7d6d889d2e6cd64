using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a CSS selector.
/// </summary>
internal abstract class CssSelector
{
    #region Fields and Consts

    /// <summary>
    /// The token the selector was created from.
    /// </summary>
    private readonly TokenReader _node;

    /// <summary>
    /// The CSS vendor of the selector.
    /// </summary>
    private readonly Vendor _vendor;

    #endregion

    #region Ctor

    /// <summary>
    /// Initialize the base CSS selector.
    /// </summary>
    /// <param name="node">The token of the selector</param>
    internal CssSelector(TokenReader node)
    {
        _node = node;
        string normalizedText;
        VendorParser.Parse(node.GetValue(), out _vendor, out normalizedText);
    }

    #endregion

    /// <summary>
    /// Check if the given element is match-able by this selector.
    /// </summary>
    /// <param name="e">the element to check</param>
    internal bool Test(ActionContext e)
    {
        if (e == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));

        return Matches(e);
    }

    /// <summary>
    /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
    /// </returns>
    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Check if the given element is match-able by this selector.
    /// </summary>
    /// <param name="e">the element to check</param>
    internal abstract bool Matches(ActionContext e);

    /// <summary>
    /// Gets the name of the selector.
    /// </summary>
    internal virtual string Name
    {
        get { return Tag; }
    }

    /// <summary>
    /// Gets the value of the selector token.
    /// </summary>
    protected string Tag
    {
        get { return _node.GetValue(); }
    }

    /// <summary>
    /// Gets the original complete selector text.
    /// </summary>
    protected string Text
    {
        get { return _node.GetText(); }
    }

    /// <summary>
    /// Gets the token the selector was created from.
    /// </summary>
    internal TokenReader Node
    {
        get { return _node; }
    }

    /// <summary>
    /// Gets the CSS vendor of the selector.
    /// </summary>
    internal Vendor Vendor
    {
        get { return _vendor; }
    }

    #region Protected methods

    /// <summary>
    /// Check if the given element has the given attribute.
    /// </summary>
    protected static bool HasAttribute(ElementNode2 element, string name)
    {
        return FindAttribute(element, name) != null;
    }

    /// <summary>
    /// Get the given attribute of the given element.
    /// </summary>
    protected static AttributeBuilder FindAttribute(ElementNode2 element, string name)
    {
        return element.GetAttributeNode(LanvoDex.Actions.PdfNamedAction.b("", 4), name);
    }

    /// <summary>
    /// Get all attributes of the given element with the given name.
    /// </summary>
    protected static IEnumerable<AttributeBuilder> FindAttributes(ElementNode2 element, string name)
    {
        foreach (var attribute in element.Attributes())
        {
            if (attribute.GetName().Equals(name, StringComparison.OrdinalIgnoreCase))
                yield return attribute;
        }
    }

    /// <summary>
    /// Get the value of the given attribute of the given element.
    /// </summary>
    protected static string GetAttributeValue(ElementNode2 element, string name)
    {
        return FindAttribute(element, name).GetValue();
    }

    /// <summary>
    /// Check if the given attribute value of the given element equals the given value.
    /// </summary>
    protected static bool AttributeEquals(ElementNode2 element, string name, string expected, bool ignoreCase)
    {
        var value = element.GetAttributeValue(name);
        return ignoreCase
                   ? value.Equals(expected, StringComparison.OrdinalIgnoreCase)
                   : value.Equals(expected);
    }

    /// <summary>
    /// Check if the given attribute value of the given element equals the given value.
    /// </summary>
    protected static bool AttributeEquals(ElementNode2 element, string name, string expected)
    {
        return AttributeEquals(element, name, expected, false);
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Creates a new instance of <see cref="TagSelector"/> class.
    /// </summary>
    internal static CssSelector CreateTag(TokenReader node)
    {
        return new TagSelector(node);
    }

    /// <summary>
    /// Creates a new instance of <see cref="SeparatedValueMatcher"/> class.
    /// </summary>
    internal static CssSelector CreateClass(TokenReader node)
    {
        return new SeparatedValueMatcher(node);
    }

    /// <summary>
    /// Creates a new instance of <see cref="AttributeEqualsSelector"/> class.
    /// </summary>
    internal static CssSelector CreateAttribute(TokenReader node)
    {
        return new AttributeEqualsSelector(node);
    }

    /// <summary>
    /// Creates a new instance of <see cref="UniversalSelector"/> class.
    /// </summary>
    internal static CssSelector CreateUniversal(TokenReader node)
    {
        return new UniversalSelector(node);
    }

    /// <summary>
    /// Creates the correct instance of <see cref="CssSelector"/> by the name of the <paramref name="node"/>.
    /// </summary>
    internal static CssSelector Create(TokenReader node)
    {
        var normalizedText = node.GetValue().TrimStart(':').ToLower();
        Vendor vendor;
        VendorParser.Parse(normalizedText, out vendor, out normalizedText);
        PseudoElementType type;
        if (CssEnumRegistry.GetConverter<PseudoElementType>().TryParse(normalizedText, out type))
            return new PseudoElementSelector(node, type);

        //default
        return SelectorList.Create(node);
    }

    /// <summary>
    /// Gets a value indicating whether the selector contains a pseudo element.
    /// </summary>
    internal static bool HasPseudoElement(CssSelector selector)
    {
        var pseudoSelector = selector as PseudoElementSelector;
        if (pseudoSelector != null)
            return true;

        var partSelector = selector as ElementSelectorPart;
        if (partSelector != null)
            return HasPseudoElement(partSelector.GetRight());

        return false;
    }

    /// <summary>
    /// Builds the chain of pseudo elements of the given selector.
    /// </summary>
    internal static SelectorChain ResolveSelector(CssSelector selector)
    {
        var pseudoSelector = selector as PseudoElementSelector;
        if (pseudoSelector != null)
            return new SelectorChain(pseudoSelector.GetElementType());

        var partSelector = selector as ElementSelectorPart;
        if (partSelector == null)
            return null;

        var left = ResolveSelector(partSelector.GetLeft());
        var right = ResolveSelector(partSelector.GetRight());

        if (!SelectorChain.IsNotEqualTo(left, null))
            return right;

        if (SelectorChain.IsNotEqualTo(right, null))
            left.LinkNext(right);

        return left;
    }

    #endregion
}
