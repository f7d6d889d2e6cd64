/*
 * Turns a flex shorthand's tokens into separate grow, shrink and basis declarations, reading them
 * left to right and appending them to the caller's list; BuildDefaults gives the three initial
 * declarations instead.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexParser : ShorthandPropertyBase
{
    internal FlexParser(ComponentValue2 name, IList<ComponentValue2> tokens)
        : base(PropertyType.Flex, name, tokens)
    {
    }

    private FlexParser()
    {
    }

    protected override DeclarationList ExpandShorthand(IList<ComponentValue2> tokens, DeclarationList declarations)
    {
        IEnumerator<ComponentValue2> enumerator = tokens.GetEnumerator();

        // An empty value has no grow factor to read, so it fails with the shorthand's name token.
        if (!enumerator.MoveNext())
        {
            throw new CssParseException(GetNameToken());
        }

        // The none keyword maps to grow 0, shrink 0 and basis auto, and no later token is read.
        if (enumerator.Current.GetTokenType() == TokenType.KeywordNone)
        {
            declarations.Add(new FlexGrowProperty(ColumnWidthValue.Zero()));
            declarations.Add(new FlexShrinkProperty(ColumnWidthValue.Zero()));
            declarations.Add(new FlexBasisProperty(ColumnWidthValue.Auto()));
            return declarations;
        }

        // Any other value must open with a number, and that number becomes the grow factor.
        TokenGroups.EnsureType(enumerator.Current, TokenType.Number);
        declarations.Add(new FlexGrowProperty(GetNameToken(), new ComponentValue2[] { enumerator.Current }));

        // A lone number stops here, so only a grow declaration is added.
        if (!enumerator.MoveNext())
        {
            return declarations;
        }

        // The second token is taken as shrink only when it is a number; otherwise it is the basis,
        // so 1 10px gives grow 1 and basis 10px, while 1 2 10px also sets shrink 2.
        if (enumerator.Current.GetTokenType() == TokenType.Number)
        {
            declarations.Add(new FlexShrinkProperty(GetNameToken(), new ComponentValue2[] { enumerator.Current }));
        }
        else
        {
            declarations.Add(new FlexBasisProperty(GetNameToken(), new ComponentValue2[] { enumerator.Current }));
        }

        if (!enumerator.MoveNext())
        {
            return declarations;
        }

        declarations.Add(new FlexBasisProperty(GetNameToken(), new ComponentValue2[] { enumerator.Current }));
        return declarations;
    }

    protected override DeclarationList BuildDefaults()
    {
        DeclarationList declarations = new DeclarationList();
        declarations.Add(FlexGrowProperty.CreateInitial());
        declarations.Add(FlexShrinkProperty.Initial());
        declarations.Add(FlexBasisProperty.CreateDefault());
        return declarations;
    }

    protected override CssProperty<BorderWidthValue2> CreateEmpty()
    {
        return new FlexParser();
    }
}
