/*
 * Expands the border-right shorthand into separate declarations. ParseTokens splits the value on
 * spaces and looks at the first token of each group. Length units and thin, thick or medium become
 * a BorderRightWidthProperty, an identifier or hex color becomes a BorderRightColorProperty, and a
 * border style keyword becomes a BottomWidthValue. CreateInitialValues supplies one default for
 * each of these three parts.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRightProperty : ListPropertyBase
{
    #region Constructors

    internal BorderRightProperty(TokenReader nameToken, IList<TokenReader> valueTokens)
        : base(PropertyType.BorderRight, nameToken, valueTokens)
    {
    }

    private BorderRightProperty()
    {
    }

    #endregion

    #region Overriden methods

    protected override DeclarationList ParseTokens(IList<TokenReader> tokens, DeclarationList declarations)
    {
        IList<TokenReader> group;
        TokenReader token;
        TokenType tokenType;
        // Each space-separated group is classified on its own, so parts may come in any order and
        // each group appends one declaration. A repeated part type therefore adds a second
        // declaration of that kind.
        using (IEnumerator<IList<TokenReader>> enumerator = TokenSplitter.SplitOnSpace(tokens).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                group = enumerator.Current;
                // Only the first token decides the case, and the whole group is passed to the new
                // declaration. This relies on every group from SplitOnSpace holding at least one
                // token.
                token = group[0];
                tokenType = token.Type();
                switch (tokenType)
                {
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
                        declarations.Add(new BorderRightWidthProperty(GetPropertyType(), group));
                        break;

                    // Any identifier is treated as a color, not only known color names, so an
                    // unrecognised bare word reaches BorderRightColorProperty instead of the error
                    // branch.
                    case TokenType.Ident:
                    case TokenType.Hexcolor:
                        declarations.Add(new BorderRightColorProperty(GetPropertyType(), group));
                        break;

                    // Style keywords, including none and hidden, each produce a BottomWidthValue
                    // built from this property type and the group.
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
                        declarations.Add(new BottomWidthValue(GetPropertyType(), group));
                        break;

                    // Any other leading token type aborts the whole shorthand with an exception
                    // naming that token. Declarations already appended for earlier groups stay in
                    // the list.
                    default:
                        throw new CssParseException(token);
                }
            }
        }

        // The caller's list is returned with the new declarations appended in the order their
        // groups appeared.
        return declarations;
    }

    protected override DeclarationList CreateInitialValues()
    {
        // The defaults are added in width, color, style order, one of each.
        DeclarationList initialValues = new DeclarationList();
        initialValues.Add(BorderRightWidthProperty.CreateDefault());
        initialValues.Add(BorderRightColorProperty.CreateDefault());
        initialValues.Add(BottomWidthValue.CreateDefault());
        return initialValues;
    }

    /// <summary>
    /// Gives the base type a blank BorderRightProperty through the private constructor.
    /// </summary>
    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
        return new BorderRightProperty();
    }

    #endregion
}
