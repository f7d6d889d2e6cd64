using System;


/// <summary>
///. Represents the base class of selectors with an attribute expression.
/// </summary>
internal class TypeSelector : Selector
{
    private static TokenExpectation namespacePattern;

    private string localName;

    private NamespaceMatcher namespaceMatcher;

    /// <summary>
    ///. Initializes a new instance of the TypeSelector class.
    /// </summary>
    /// <param name="token">The token that's associated with the selector.</param>
    public TypeSelector(CssTokenReader token)
        : base(token)
    {
        if (namespacePattern == null)
            namespacePattern = TokenExpectation.aqrx(LanvoDex.General.Paper.Css.Parser.TokenType.NamespacePrefix);

        string text = token.zct();

        while (!string.IsNullOrEmpty(text) && text[0] == '[')
        {
            // Need to eat all the leading '[' so we can get the expression.
            text = text.Substring(1);
        }

        System.Text.RegularExpressions.Match match = namespacePattern.aqrw().Match(text);

        string namespacePrefix = null;

        string s;
        if (match.Success)
        {
            namespacePrefix = match.Value.Substring(0, match.Value.Length - 1);
            s = text.Substring(match.Length);
        }
        else
            s = text;

        ParseExpression(namespacePrefix, s);
    }

    /// <summary>
    ///. Parses the expression that's associated with the attribute.
    /// </summary>
    private void ParseExpression(string namespacePrefix, string name)
    {
        localName = name;

        if (namespacePrefix == null)
            namespaceMatcher = new DefaultNamespaceMatcher();
        else if (namespacePrefix.Equals(LanvoDex.Actions.PdfNamedAction.b("", 9)))
            namespaceMatcher = new AnyNamespaceMatcher();
        else if (namespacePrefix.Length == 0)
            namespaceMatcher = new NoNamespaceMatcher();
        else
            namespaceMatcher = new PrefixNamespaceMatcher(namespacePrefix);
    }

    /// <summary>
    ///. Determines whether the element of the given context matches the selector.
    /// </summary>
    /// <param name="context">A FindContext that is used for second-stage matching.</param>
    /// <returns>A value indicating whether a match was found.</returns>
    internal override bool Matches(SelectorContext context)
    {
        // See if there's a match for the current node.
        return MatchesName(context.Element(), context);
    }

    /// <summary>
    ///. Determines whether a given token is a match for the current attribute selector.
    /// </summary>
    /// <param name="token">The parent token that's currently being examined.</param>
    /// <param name="context">A FindContext that is used for second-stage matching.</param>
    /// <returns>A value indicating whether a match was found.</returns>
    protected bool MatchesName(DomNode2 token, SelectorContext context)
    {
        // Get using the appropriate node selection mode.
        return namespaceMatcher.IsMatch(token.__na665a45920422f9d417e4867(), context);
    }

    /// <summary>
    ///. Determines whether a given tag is a match for the current attribute selector.
    /// </summary>
    /// <param name="token">The tag that's currently being examined.</param>
    /// <param name="context">A FindContext that is used for second-stage matching.</param>
    /// <returns>A value indicating whether a match was found.</returns>
    protected bool MatchesSelectorPart(AttributeNode token, SelectorContext context)
    {
        // Get using the appropriate node selection mode.
        return namespaceMatcher.IsMatch(token.__na665a45920422f9d417e4867(), context);
    }

    protected string LocalName
    {
        get { return localName; }
    }

    #region Helpers

    private abstract class NamespaceMatcher
    {
        public abstract bool IsMatch(string name, SelectorContext context);
    }

    private class AnyNamespaceMatcher : NamespaceMatcher
    {
        public override bool IsMatch(string name, SelectorContext context)
        {
            return true;
        }
    }

    private class DefaultNamespaceMatcher : NamespaceMatcher
    {
        public override bool IsMatch(string name, SelectorContext context)
        {
            if (context.Resources() == null)
                return true;

            if (!context.Resources().apfd().afig())
                return true;

            string defaultNamespace = context.Resources().apfd().afih();

            return name.Equals(defaultNamespace, System.StringComparison.OrdinalIgnoreCase);
        }
    }

    private class NoNamespaceMatcher : NamespaceMatcher
    {
        public override bool IsMatch(string name, SelectorContext context)
        {
            return string.IsNullOrEmpty(name);
        }
    }

    private class PrefixNamespaceMatcher : NamespaceMatcher
    {
        private readonly string namespacePrefix;

        public PrefixNamespaceMatcher(string prefix)
        {
            namespacePrefix = prefix;
        }

        public override bool IsMatch(string name, SelectorContext context)
        {
            if(!context.Resources().apfd().afig(namespacePrefix))
                return false;

            string argument = context.Resources().apfd().afih(namespacePrefix);

            return name.Equals(argument, System.StringComparison.OrdinalIgnoreCase);
        }
    }

    #endregion
}
