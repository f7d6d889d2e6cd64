/*
 * Base for selectors that come from a name token, with an optional list of argument tokens whose
 * text is copied at construction. GetText rebuilds the selector text from the token text followed
 * by the joined argument texts. Two factories map a token's text to a concrete subclass by
 * checking names in a fixed order, where the first match wins and an unknown name throws
 * ParseException2. ElementNodeSelector matches a node whose parent is an element and which has no
 * previous sibling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Represents a selector built from a name and an optional list of arguments.
/// </summary>
internal abstract class CompositeSelector : CssSelector
{
    private IList<CssToken> _arguments;
    private string[] _texts;

    /// <summary>
    /// This constructor leaves _arguments and _texts null, and GetText checks for that before using
    /// them.
    /// </summary>
    protected CompositeSelector(CssToken source)
        : base(source)
    {
    }

    /// <summary>
    /// arguments must not be null, because its Count is read at once. Each token's Text is copied a
    /// single time into _texts.
    /// </summary>
    protected CompositeSelector(CssToken source, IList<CssToken> arguments)
        : this(source)
    {
        _arguments = arguments;
        _texts = new string[_arguments.Count];

        for (var i = 0; i < _arguments.Count; i++)
        {
            _texts[i] = arguments[i].Text;
        }
    }

    protected string[] Texts
    {
        get { return _texts; }
    }

    internal override string GetText()
    {
        var builder = new StringBuilder();
        builder.Append(TokenText);

        // The argument part is written only when at least one argument exists. The texts are
        // joined with a separator between neighbours, and a closing piece follows the last one.
        if (_arguments != null && _arguments.Count != 0)
        {
            for (var i = 0; i < Texts.Length; i++)
            {
                builder.Append(Texts[i]);

                if (i != Texts.Length - 1)
                    builder.Append("");
            }

            builder.Append("");
        }

        return builder.ToString();
    }

    /// <summary>
    /// This hides CssSelector.CreateSelector and is reached from there once the pseudo-element
    /// check fails. It receives the original token text, colons and all.
    /// </summary>
    public static new CompositeSelector CreateSelector(CssToken source)
    {
        // The name is lowercased once, and each comparison below is exact on that result. Because
        // the first equal name returns, order decides which selector a name builds.
        var name = source.Text.ToLower();

        if (name.Equals(""))
            return new ElementNodeSelector(source);

        if (name.Equals(""))
            return new ContainsSelector(source);

        if (name.Equals(""))
            return new EmptySelector(source);

        if (name.Equals(""))
            return new LangSelector(source);

        if (name.Equals(""))
            return new ElementNameSelector(source);

        if (name.Equals(""))
            return new NotSelector(source);

        if (name.Equals(""))
            return new NameMatchFilter(source);

        if (name.Equals(""))
            return new AfterSelector(source);

        if (name.Equals(""))
            return new BeforeSelector(source);

        if (name.Equals(""))
            return new LastChildSelector(source);

        if (name.Equals(""))
            return new DisabledSelector(source);

        if (name.Equals(""))
            return new HoverSelector(source);

        if (name.Equals(""))
            return new AttributeMatchSelector(source);

        if (name.Equals(""))
            return new LinkSelector(source);

        if (name.Equals(""))
            return new NamedActionFilter(source);

        if (name.Equals(""))
            return new ComparisonValidator(source);

        if (name.Equals(""))
            return new ActionConditionEvaluator(source);

        if (name.Equals(""))
            return new ActiveSelector(source);

        if (name.Equals(""))
            return new TargetSelector(source);

        if (name.Equals(""))
            return new AttributeSelector2(source);

        throw new ParseException2(source);
    }

    /// <summary>
    /// Argument-taking selectors are chosen by comparing the raw token text with OrdinalIgnoreCase,
    /// not by lowercasing first. As above, the first match wins, and no match throws
    /// ParseException2 with the token.
    /// </summary>
    public static CompositeSelector CreateWithArguments(CssToken source, IList<CssToken> arguments)
    {
        if (source.Text.Equals("", StringComparison.OrdinalIgnoreCase))
            return new ClassNameSelector(source, arguments);

        if (source.Text.Equals("", StringComparison.OrdinalIgnoreCase))
            return new UniversalSelector(source, arguments);

        if (source.Text.Equals("", StringComparison.OrdinalIgnoreCase))
            return new DescendantSelector(source, arguments);

        if (source.Text.Equals("", StringComparison.OrdinalIgnoreCase))
            return new TypeNameSelector(source, arguments);

        if (source.Text.Equals("", StringComparison.OrdinalIgnoreCase))
            return new AttributeSelector3(source, arguments);

        if (source.Text.Equals("", StringComparison.OrdinalIgnoreCase))
            return new IdSelector(source, arguments);

        throw new ParseException2(source);
    }
}

/// <summary>
/// Represents a selector that matches a node whose parent is an element and that has no preceding node.
/// </summary>
internal class ElementNodeSelector : CompositeSelector
{
    public ElementNodeSelector(CssToken source)
        : base(source)
    {
    }

    /// <summary>
    /// A node with no parent, such as a root, fails, and so does one whose parent is not an
    /// element, such as a child of a document node. Otherwise the node matches only when
    /// GetPreviousSibling returns null. A previous sibling of any node type that call returns makes
    /// it fail.
    /// </summary>
    internal override bool Matches(ContextScope document)
    {
        var node = document.GetScope();

        if (node.GetParentNode() == null)
            return false;

        if (node.GetParentNode().GetNodeType() != NodeType.Element)
            return false;

        return node.GetPreviousSibling() == null;
    }
}
