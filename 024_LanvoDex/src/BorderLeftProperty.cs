/*
 * Parses a CSS border-left shorthand into its separate declarations. ParseInto splits the tokens
 * into groups and sends each group to a width, colour or LeftWidthValue declaration, chosen by the
 * type of the group's first token. When no value is given, GetDefaultItems supplies one default of
 * each kind instead. CreateInstance builds an empty instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class BorderLeftProperty : ListPropertyBase
    {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BorderLeftProperty"/> class.
    /// </summary>
    /// <param name="importance">The importance.</param>
    /// <param name="tokens">The tokens.</param>
    internal BorderLeftProperty(
        TokenReader importance,
        IList<TokenReader> tokens )
        : base(
            PropertyType.BorderLeft,
            importance,
            tokens )
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="BorderLeftProperty"/> class from being created.
    /// </summary>
    private BorderLeftProperty()
    {
    }

    #endregion

    #region Functions

    /// <summary>
    /// Parses the tokens
    /// </summary>
    /// <param name="tokens">The tokens.</param>
    /// <param name="collection">The collection to fill.</param>
    /// <returns></returns>
    protected override DeclarationList ParseInto(
        IList<TokenReader> tokens,
        DeclarationList collection)
    {
        IList<TokenReader> item;
        TokenReader token;

        // An empty value is rejected at once, and the exception is built from the importance token
        // because no value token exists.
        if (tokens.Count == 0)
        {
            throw new CssParseException(GetImportance());
        }

        // Values can appear in any order, so each group is classified on its own. For example, if
        // "1px solid red" splits into three single-token groups, it yields a width, a
        // LeftWidthValue and a colour in that order.
        foreach (var tokenList in TokenListSplitter.Split(tokens))
        {
            item = tokenList;
            // Only the first token of a group is inspected, so each group is assumed to hold at
            // least one token.
            token = item[0];
            switch (token.GetTokenType())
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
                    // Each declaration gets the shorthand's importance, so all the parts share it.
                    collection.Add(new BorderLeftWidthProperty(GetImportance(), item));
                    break;

                // Identifiers are treated as colour names, which is why any other keyword must be
                // matched by the cases above or below.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    collection.Add(new BorderLeftColorProperty(GetImportance(), item));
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
                    // Border style keywords are routed to LeftWidthValue.
                    collection.Add(new LeftWidthValue(GetImportance(), item));
                    break;

                default:
                    // Any other first token stops parsing, and the exception carries that token.
                    throw new CssParseException(token);
            }
        }

        // The caller's collection is filled in place and returned, so anything it already held
        // stays ahead of the new entries.
        return collection;
    }


    #endregion

    #region Overrides

    /// <summary>
    /// Gets the default items.
    /// </summary>
    /// <returns></returns>
    protected override DeclarationList GetDefaultItems()
    {
        var collection = new DeclarationList();

        // The defaults follow the same three kinds as the dispatch in ParseInto: width, colour,
        // then LeftWidthValue.
        collection.Add(BorderLeftWidthProperty.CreateWithDefault());
        collection.Add(BorderLeftColorProperty.CreateDefault());
        collection.Add(LeftWidthValue.CreateDefault());

        return collection;
    }

    /// <summary>
    /// Gets the clone without value.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<CommaSeparatedList> CreateInstance()
    {
        return new BorderLeftProperty();
    }

    #endregion
}
