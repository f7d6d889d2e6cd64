/*
 * Matches the namespace part of a CSS selector. The constructor splits the token text into an
 * optional prefix and a local name, and Initialize picks one strategy object from that prefix.
 * Matching then passes the prefix of the element or attribute node, together with the context, to
 * that strategy, which may consult the stylesheet's namespace table. The strategy is fixed at
 * construction, so each match call only does the comparison.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal class NamespacedNameSelector : CssSelector
{
    private abstract class NamespaceMatchStrategy
    {
        public abstract bool Matches(string prefix, ActionContext context);

        protected NamespaceMatchStrategy()
        {
        }
    }

    private class AnyNamespaceMatch : NamespaceMatchStrategy
    {
        public override bool Matches(string prefix, ActionContext context)
        {
            return true;
        }
    }

    private class ElementNameMatch : NamespaceMatchStrategy
    {
        public override bool Matches(string prefix, ActionContext context)
        {
            // With no stylesheet or no default namespace, any prefix matches. Otherwise the prefix
            // must equal the default namespace, ignoring case.
            if (context.StyleSheet() == null || !context.StyleSheet().Namespaces().HasDefault())
            {
                return true;
            }
            string defaultNamespace = context.StyleSheet().Namespaces().DefaultNamespace();
            return prefix.Equals(defaultNamespace, StringComparison.OrdinalIgnoreCase);
        }
    }

    private class NoNamespaceMatch : NamespaceMatchStrategy
    {
        public override bool Matches(string prefix, ActionContext context)
        {
            return string.IsNullOrEmpty(prefix);
        }
    }

    private class AttributeNameMatch : NamespaceMatchStrategy
    {
        private readonly string namespacePrefix;

        public AttributeNameMatch(string namespacePrefix)
        {
            this.namespacePrefix = namespacePrefix;
        }

        public override bool Matches(string prefix, ActionContext context)
        {
            // An undeclared prefix never matches; a declared one is compared, ignoring case, with
            // the value it maps to.
            if (!context.StyleSheet().Namespaces().Contains(namespacePrefix))
            {
                return false;
            }
            string str = context.StyleSheet().Namespaces().Lookup(namespacePrefix);
            return prefix.Equals(str, StringComparison.OrdinalIgnoreCase);
        }
    }

    private string localName;
    private NamespaceMatchStrategy strategy;
    /// <summary>
    /// Shared by all instances and created by the first constructor call.
    /// </summary>
    private static TokenPattern prefixPattern;

    public NamespacedNameSelector(TokenReader token) : base(token)
    {
        if (prefixPattern == null)
        {
            prefixPattern = TokenPattern.Create(TokenType.NamespacePrefix);
        }
        string text = token.Text();
        // A leading '[' is dropped so that attribute selector text is split the same way as
        // element text.
        if (!string.IsNullOrEmpty(text) && text[0] == '[')
        {
            text = text.Substring(1);
        }
        Match match = prefixPattern.Pattern().Match(text);
        string prefix = null;
        string name;
        if (match.Success)
        {
            // The last character of the match is cut from the prefix, and the name is everything
            // after the whole match. For example, a match of length 3 on text of length 4 gives a
            // two-character prefix and a one-character name.
            prefix = match.Value.Substring(0, match.Value.Length - 1);
            name = text.Substring(match.Length);
        }
        else
        {
            name = text;
        }
        Initialize(prefix, name);
    }

    private void Initialize(string prefix, string name)
    {
        localName = name;
        // A null prefix (no match) uses the default-namespace rule, the anyPrefix literal accepts
        // anything, any other non-empty prefix is resolved through the stylesheet, and an empty
        // prefix requires no namespace.
        if (prefix == null)
        {
            strategy = new ElementNameMatch();
        }
        else if (prefix.Equals("anyPrefix"))
        {
            strategy = new AnyNamespaceMatch();
        }
        else if (prefix.Length != 0)
        {
            strategy = new AttributeNameMatch(prefix);
        }
        else
        {
            strategy = new NoNamespaceMatch();
        }
    }

    internal override bool Matches(ActionContext context)
    {
        return MatchesElement(context.Element(), context);
    }

    protected bool MatchesElement(ElementNode2 element, ActionContext context)
    {
        return strategy.Matches(element.Prefix(), context);
    }

    protected bool MatchesNode(AttributeBuilder node, ActionContext context)
    {
        return strategy.Matches(node.Prefix(), context);
    }

    protected string NamespaceUri()
    {
        return localName;
    }
}
