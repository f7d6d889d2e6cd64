/*
 * Parses an optional namespace prefix off a selector term and turns it into a NamespaceMatcher
 * strategy, which later decides whether a node's namespace URI fits. The constructor strips a
 * leading '[', runs the namespace-prefix pattern, and hands the prefix and the remainder to
 * Initialize, which picks one of four matchers. Matches, MatchesNode and MatchesSimple all
 * delegate to that matcher, so it is set up before any of them can be called. Derived selectors
 * read NamespacePrefix and reuse MatchesSimple for attribute nodes.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class NamespaceSelector : CssSelector
{
    public NamespaceSelector(CssTerm term)
        : base(term)
    {
        if (namespacePattern == null)
        {
            namespacePattern = PatternFactory.Create(TokenType.NamespacePrefix);
        }

        var text = term.Text;
        if (string.IsNullOrEmpty(text) == false && text[0] == '[')
        {
            // Attribute selector terms start with '[', and that character is removed before the
            // prefix pattern is tried.
            text = text.Substring(1);
        }

        Match match = namespacePattern.GetRegex().Match(text);
        string prefix = null;
        string name;
        if (match.Success)
        {
            // The prefix is the match minus its final character, and the name is everything in the
            // text after the match.
            prefix = match.Value.Substring(0, match.Value.Length - 1);
            name = text.Substring(match.Length);
        }
        else
        {
            // No match leaves prefix null, which Initialize treats differently from an empty
            // prefix.
            name = text;
        }

        Initialize(prefix, name);
    }

    private void Initialize(string prefix, string name)
    {
        namespacePrefix = name;
        // Order matters: a null prefix means none was written, the special string from
        // PdfNamedAction.b selects any namespace, and only then does an empty prefix mean the
        // no-namespace case.
        if (prefix == null)
        {
            namespaceMatcher = new ElementNamespaceMatcher();
        }
        else if (prefix.Equals(PdfNamedAction.b("", 17)))
        {
            namespaceMatcher = new AnyNamespaceMatcher();
        }
        else if (prefix.Length == 0)
        {
            namespaceMatcher = new EmptyNamespaceMatcher();
        }
        else
        {
            namespaceMatcher = new PrefixNamespaceMatcher(prefix);
        }
    }

    internal override bool Matches(ElementContext2 context)
    {
        return MatchesNode(context.Node, context);
    }

    protected bool MatchesNode(SelectorNode node, ElementContext2 context)
    {
        return namespaceMatcher.IsMatch(node.NamespaceUri, context);
    }

    protected bool MatchesSimple(SimpleSelectorNode node, ElementContext2 context)
    {
        return namespaceMatcher.IsMatch(node.NamespaceUri, context);
    }

    protected string NamespacePrefix
    {
        get { return namespacePrefix; }
    }

    #region Field

    private string namespacePrefix;

    private NamespaceMatcher namespaceMatcher;

    private PatternFactory namespacePattern;

    #endregion

    private abstract class NamespaceMatcher
    {
        protected NamespaceMatcher()
        {
        }

        /// <summary>
        /// The strategy is chosen once per selector; the context supplies the style sheet whose
        /// namespace declarations some matchers consult.
        /// </summary>
        public abstract bool IsMatch(string namespaceUri, ElementContext2 context);
    }

    private class AnyNamespaceMatcher : NamespaceMatcher
    {
        public override bool IsMatch(string namespaceUri, ElementContext2 context)
        {
            return true;
        }
    }

    private class ElementNamespaceMatcher : NamespaceMatcher
    {
        public override bool IsMatch(string namespaceUri, ElementContext2 context)
        {
            // With no style sheet, or no default namespace declared, an unprefixed selector
            // matches nodes in any namespace.
            if (context.StyleSheet == null)
            {
                return true;
            }

            if (!context.StyleSheet.Namespaces.HasDefaultNamespace)
            {
                return true;
            }

            var defaultNamespace = context.StyleSheet.Namespaces.DefaultNamespace;
            // The comparison ignores case, so URIs that differ only in letter case count as equal.
            return namespaceUri.Equals(defaultNamespace, StringComparison.OrdinalIgnoreCase);
        }
    }

    private class EmptyNamespaceMatcher : NamespaceMatcher
    {
        public override bool IsMatch(string namespaceUri, ElementContext2 context)
        {
            // Matches only when the node has no namespace, meaning a null or empty URI.
            return string.IsNullOrEmpty(namespaceUri);
        }
    }

    private class PrefixNamespaceMatcher : NamespaceMatcher
    {
        public PrefixNamespaceMatcher(string prefix)
        {
            this.prefix = prefix;
        }

        public override bool IsMatch(string namespaceUri, ElementContext2 context)
        {
            // A prefix the style sheet never declared makes the selector match nothing; this path
            // needs context.StyleSheet to be non-null.
            if (!context.StyleSheet.Namespaces.HasPrefix(prefix))
            {
                return false;
            }

            var prefixNamespace = context.StyleSheet.Namespaces.GetNamespace(prefix);
            return namespaceUri.Equals(prefixNamespace, StringComparison.OrdinalIgnoreCase);
        }

        private readonly string prefix;
    }
}
