/*
 * Base for pseudo-class selectors, with factories that map a pseudo-class token to its concrete
 * matcher. Simple pseudo-classes carry no arguments. Functional ones keep the argument tokens and
 * a parallel array of their values, which GetText appends after the source text. CreatePseudo and
 * CreateFunctional compare the token value against strings from PdfNamedAction.b in a fixed order.
 * The first match wins, and an unknown name raises UnexpectedTokenException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal abstract class PseudoClassSelector : AttributeSequence {
    /// <summary>
    /// Null for selectors built without arguments, which is why GetText checks it before use.
    /// </summary>
    private IList<Token> arguments;
    private string[] argumentTexts;

    protected PseudoClassSelector(Token token)
        : base(token) {
    }

    /// <summary>
    /// argumentTexts is filled index for index from arguments, so both stay the same length;
    /// arguments must not be null here.
    /// </summary>
    protected PseudoClassSelector(Token token, IList<Token> arguments)
        : this(token) {
        this.arguments = arguments;
        this.argumentTexts = new string[this.arguments.Count];
        for (int i = 0; i < this.arguments.Count; i++) {
            this.argumentTexts[i] = arguments[i].Value;
        }
    }

    protected string[] GetSelectorNames()
    {
        return this.argumentTexts;
    }

    /// <summary>
    /// Without arguments only the source text is returned. Otherwise each argument text follows,
    /// with a separator string between neighbours and a closing string after the last, so two
    /// arguments give source, first, separator, second, closing.
    /// </summary>
    internal override string GetText()
    {
        int num;
        int index = 10;
        StringBuilder builder = new StringBuilder();
        builder.Append(this.SourceText());
        if ((this.arguments != null) && (this.arguments.Count > 0)) {
            for (num = 0; num < this.GetSelectorNames().Length; num++) {
                builder.Append(this.GetSelectorNames()[num]);
                if (num != (this.GetSelectorNames().Length - 1))
                {
                    builder.Append(PdfNamedAction.b("", index));
                }
            }
            builder.Append(PdfNamedAction.b("", index));
        }
        return builder.ToString();
    }

    public static PseudoClassSelector CreatePseudo(Token token) {
        int index = 4;
        // The whole lowercased token value is compared, so any leading colons stay part of it,
        // unlike AttributeSequence.CreatePseudo, which strips them only for its pseudo-element
        // check.
        string str = token.Value.ToLower();
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new LinkPseudoClass(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new RootMatcher(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new TagNameMatcher(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new RegexAttributeMatcher(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new EmptyPseudoClass(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new SelectorMatcher(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new RootPseudoClass(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new ElementNameCondition(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new ElementNameFilter(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new IdentifierMatcher(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new ComplexSelector(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new SupportsRule(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new AttributeRegexCondition(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new AfterPseudoElement(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new EmptyFilter(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new TargetPseudoClass(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new RangeRule(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new ParentElementMatcher(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new TypeSelector(token);
        }
        if (str.Equals(PdfNamedAction.b("", index)))
        {
            return new NamedActionSelector(token);
        }
        // Reached only when no name matched; the token itself is carried in the exception.
        throw new UnexpectedTokenException(token);
    }

    public static PseudoClassSelector CreateFunctional(Token token, IList<Token> arguments)
    {
        int index = 11;
        // Comparison here uses OrdinalIgnoreCase on the raw token value instead of lowercasing it
        // first.
        if (token.Value.Equals(PdfNamedAction.b("", index), StringComparison.OrdinalIgnoreCase))
        {
            return new ClassSelector(token, arguments);
        }
        if (token.Value.Equals(PdfNamedAction.b("", index), StringComparison.OrdinalIgnoreCase))
        {
            return new PseudoFunctionSelector(token, arguments);
        }
        if (token.Value.Equals(PdfNamedAction.b("", index), StringComparison.OrdinalIgnoreCase))
        {
            return new TagNameSelector(token, arguments);
        }
        if (token.Value.Equals(PdfNamedAction.b("", index), StringComparison.OrdinalIgnoreCase))
        {
            return new NthLastChildCondition(token, arguments);
        }
        if (token.Value.Equals(PdfNamedAction.b("", index), StringComparison.OrdinalIgnoreCase))
        {
            return new NthChildSelector(token, arguments);
        }
        // The last name is checked inverted: a mismatch throws and a match builds
        // NthOfTypeSelector, so any unrecognized functional name ends in UnexpectedTokenException.
        if (!token.Value.Equals(PdfNamedAction.b("", index), StringComparison.OrdinalIgnoreCase))
        {
            throw new UnexpectedTokenException(token);
        }
        return new NthOfTypeSelector(token, arguments);
    }
}
