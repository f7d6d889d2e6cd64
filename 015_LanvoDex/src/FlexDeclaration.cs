/*
 * Parses the flex shorthand into three components: grow, shrink and basis. The keyword none
 * expands to fixed values. Otherwise the leading number and the optional tokens after it are
 * mapped in position onto those components.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexDeclaration : MultiValueProperty
{
    internal FlexDeclaration(Token name, IList<Token> tokens) : base(PropertyType.Flex, name, tokens)
    {
    }

    private FlexDeclaration()
    {
    }

    /// <summary>
    /// An empty token list throws. The none keyword gives grow 0, shrink 0 and basis normal.
    /// Otherwise the first token must be a number and becomes grow. A second number becomes shrink,
    /// while any other second token becomes basis. A third token becomes basis. So "1 2 10px" gives
    /// grow 1, shrink 2, basis 10px, and "1 10px" gives grow 1 and basis 10px.
    /// </summary>
    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList components)
    {
        IEnumerator<Token> enumerator = tokens.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            throw new UnexpectedTokenException(Reader());
        }
        if (enumerator.Current.Kind == TokenType.KeywordNone)
        {
            components.Add(new FlexGrowProperty(NumberProperty.CreateZero()));
            components.Add(new FlexShrinkProperty(NumberProperty.CreateZero()));
            components.Add(new FlexBasisProperty(NumberProperty.CreateNormal()));
            return components;
        }
        CssParsingHelper.ExpectToken(enumerator.Current, TokenType.Number);
        components.Add(new FlexGrowProperty(Reader(), new Token[] { enumerator.Current }));
        // A lone number, such as "2", sets only grow and leaves shrink and basis out of the list.
        if (!enumerator.MoveNext())
        {
            return components;
        }
        if (enumerator.Current.Kind == TokenType.Number)
        {
            components.Add(new FlexShrinkProperty(Reader(), new Token[] { enumerator.Current }));
        }
        else
        {
            components.Add(new FlexBasisProperty(Reader(), new Token[] { enumerator.Current }));
        }
        if (enumerator.MoveNext())
        {
            components.Add(new FlexBasisProperty(Reader(), new Token[] { enumerator.Current }));
        }
        return components;
    }

    /// <summary>
    /// Supplies the default grow, shrink and basis components in that order.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        ComponentList components = new ComponentList();
        components.Add(FlexGrowProperty.CreateDefault());
        components.Add(FlexShrinkProperty.Create());
        components.Add(FlexBasisProperty.CreateDefault());
        return components;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new FlexDeclaration();
    }
}
