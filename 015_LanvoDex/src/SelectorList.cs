/*
 * Turns a selector token, and optionally its list of argument tokens, into a concrete selector
 * subclass. The constructor that takes items stores them and copies each item's value into a
 * string array once. Name rebuilds the selector text from Tag and those cached values, each value
 * followed by the separator string. Create picks a subclass from the token's lowercased value, and
 * CreateSelectorGroup does the same from a case-insensitive comparison, handing the items on. Both
 * throw CssParseException when no name matches, so CssSelector.Create, which falls back to Create,
 * gets a selector or an exception and never null.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Represents the multi selector
/// </summary>
internal abstract class SelectorList : CssSelector
{
    #region Fields and Consts

    /// <summary>
    /// Holds all the selectors in the list
    /// </summary>
    private IList<TokenReader> _items;

    /// <summary>
    /// The string to represent the multi selector
    /// </summary>
    private string[] _texts;

    #endregion

    /// <summary>
    /// Creates a new instance of <see cref="SelectorList"/>.
    /// </summary>
    protected SelectorList(TokenReader node) : base(node)
    {

    }

    /// <summary>
    /// Creates a new instance of <see cref="SelectorList"/>
    /// </summary>
    protected SelectorList(TokenReader node, IList<TokenReader> items) : this(node)
    {
        // Item values are read only here, so later changes to the list are not reflected in Names.
        _items = items;
        // items must not be null, or reading Count throws; the one-argument constructor leaves
        // both fields null instead.
        _texts = new string[_items.Count];
        for (int i = 0; i < _items.Count; i++)
        {
            _texts[i] = items[i].GetValue();
        }
    }

    #region Properties

    /// <summary>
    /// String representations of the list items (without the delimiter).
    /// </summary>
    protected string[] Names
    {
        // Null for instances built with the one-argument constructor.
        get { return _texts; }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Gets the text for the multi selector
    /// </summary>
    internal override string Name
    {
        get
        {
            var builder = new StringBuilder();
            builder.Append(Tag);
            // The null check covers the one-argument constructor, whose _texts is also null, so
            // Names is never read in that case; an empty list adds nothing and Name equals Tag.
            if (_items != null && _items.Count > 0)
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    // Example: with items A, B and C the result is Tag, A, s, B, s, C, s, where s
                    // is the separator string, so a separator goes between items and another after
                    // the last.
                    if (i > 0)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
                    }

                    builder.Append(Names[i]);
                }

                // Appended only when at least one item exists, never after a bare Tag.
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }

            return builder.ToString();
        }
    }

    #endregion

    /// <summary>
    /// Gets a CssSelector instance by the given token.
    /// </summary>
    public static SelectorList Create(TokenReader node)
    {
        // ToLower without arguments uses the current culture; the comparisons below are exact, so
        // each expected name must already be lowercase to match.
        var name = node.GetValue().ToLower();

        // Branches are tested top to bottom and the first match wins, so the order of these checks
        // decides which subclass a name maps to.
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new HoverSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new SubsetSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new ChildSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new ActiveSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new FocusSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new NamedLinkMatcher(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new NameMatchCondition(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new VisitedSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new LastChildSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new NameRangeMatcher(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new RootSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new AnchorSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new LangSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new AdjacentSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new BeforeSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new NthLastChildSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new NthChildSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new EmptySelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new AfterSelector(node);
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            return new FirstChildSelector(node);

        // An unknown name is a parse error rather than a null result.
        throw new CssParseException(node);
    }

    /// <summary>
    /// Gets a CssSelector instance by the given token and its arguments.
    /// </summary>
    public static SelectorList CreateSelectorGroup(TokenReader node, IList<TokenReader> items)
    {
        // This comparison ignores case itself, so the value is not lowercased first as in Create.
        if (node.GetValue().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), StringComparison.OrdinalIgnoreCase))
            return new DashMatchSelector(node, items);

        if (node.GetValue().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), StringComparison.OrdinalIgnoreCase))
            return new GroupSelector(node, items);

        if (node.GetValue().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), StringComparison.OrdinalIgnoreCase))
            return new PreviousSiblingSelector(node, items);

        if (node.GetValue().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), StringComparison.OrdinalIgnoreCase))
            return new NthOfTypeSelector(node, items);

        if (node.GetValue().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), StringComparison.OrdinalIgnoreCase))
            return new SiblingSelector(node, items);

        if (node.GetValue().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), StringComparison.OrdinalIgnoreCase))
            return new ChildrenSelector(node, items);

        // No matching group name: the token cannot be turned into a selector group.
        throw new CssParseException(node);
    }
}
