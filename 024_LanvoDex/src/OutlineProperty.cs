using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the CSS outline shorthand property.
/// </summary>
internal class OutlineProperty : ListPropertyBase
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">The first token of the property.</param>
    /// <param name="values">The values of the property.</param>
    internal OutlineProperty(TokenReader d, IList<TokenReader> values) : base(PropertyType.Outline, d, values)
    { }

    private OutlineProperty() { }

    /// <summary>
    /// Splits the shorthand values into width, color and style declarations.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <param name="term">The list that receives the declarations.</param>
    /// <returns></returns>
    protected override DeclarationList ParseTokens(IList<TokenReader> values, DeclarationList term)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(PType());
        }

        foreach (var d in values)
        {
            switch (d.Type)
            {
                case TokenType.Hexcolor:
                case TokenType.Ident:
                case TokenType.KeywordInvert:
                    term.Add(new ColorDeclaration(PType(), new[] { d }));
                    break;
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                    term.Add(new LengthDeclaration(PType(), new[] { d }));
                    break;
                case TokenType.KeywordNone:
                case TokenType.KeywordHidden:
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordGroove:
                case TokenType.KeywordRidge:
                case TokenType.KeywordInset:
                case TokenType.KeywordOutset:
                    term.Add(new OutlineStyleParser(PType(), new[] { d }));
                    break;
                default:
                    throw new CssParseException(d);
            }
        }
        return term;
    }

    /// <summary>
    /// Gets the default declarations.
    /// </summary>
    /// <returns></returns>
    protected override DeclarationList DefaultValues()
    {
        var term = new DeclarationList();
        term.Add(LengthDeclaration.CreateInitial);
        term.Add(ColorDeclaration.CreateInitial);
        term.Add(OutlineStyleParser.Instance);
        return term;
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
        return new OutlineProperty();
    }
}
