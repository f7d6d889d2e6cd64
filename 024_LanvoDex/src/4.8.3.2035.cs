/// <summary>
/// Four CSS property classes that turn a property's value terms into typed values. TargetParser
/// sorts each term by its token type into one of three target value kinds. OutlineStyleProperty and
/// MarksProperty rely on an enum base class for BorderStyle and Marks values. MoveToProperty reads
/// its terms through a ComponentValueReader. Each class pairs a constructor taking a name term and
/// value terms with a private parameterless constructor that CreateParser returns, and all but
/// TargetParser offer a static factory that builds a ready value without parsing.
/// </summary>
internal class TargetParser:
    AnimationParserBase
{
    internal TargetParser(
        CssTerm nameTerm,
        System.Collections.Generic.IList<
            CssTerm
        >
            valueTerms)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.Target,
            nameTerm,
            valueTerms)
    {
    }

    /// <summary>
    /// Bare instance returned by CreateParser; it is given no property type, name term or value
    /// terms of its own.
    /// </summary>
    private TargetParser()
    {
    }

    /// <summary>
    /// Produces one declaration per term, in term order, and appends each to the list passed in,
    /// then returns that same list. An empty terms list returns declarations untouched. For
    /// example, a KeywordFront term followed by a KeywordTab term appends a TargetPlacementValue
    /// and then a TargetWindowValue.
    /// </summary>
    protected override
    DeclarationList
    Parse(
        System.Collections.Generic.IList<
            CssTerm
        >
            terms,
        DeclarationList
        declarations)
    {
        var term =
            default(
                CssTerm
            );

        var tokenType =
            default(
                LanvoDex.General.Paper.Css.Parser.TokenType
            );

        foreach (
            var item
            in
                terms)
        {
            term =
                item;

            // The token type alone picks the value class below; the term's text is not inspected
            // here.
            tokenType =
                term.ykk();

            switch (
                tokenType)
            {
                // Placement keywords; each value wraps only the current term, so a value never
                // spans several terms.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFront:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBack:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                    {
                        declarations.Add(
                            new TargetPlacementValue(
                                izz(),
                                new CssTerm[] {
                                    term
                                    }));

                        break;
                    }

                // KeywordNone is grouped with the window and tab keywords, so it becomes a
                // TargetWindowValue.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWindow:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTab:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    {
                        declarations.Add(
                            new TargetWindowValue(
                                izz(),
                                new CssTerm[] {
                                    term
                                    }));

                        break;
                    }

                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordParent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNew:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordModal:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot:
                // A String token shares TargetKeywordValue with the named keywords, so a quoted
                // target is stored the same way as a keyword target.
                case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                    {
                        declarations.Add(
                            new TargetKeywordValue(
                                izz(),
                                new CssTerm[] {
                                    term
                                    }));

                        break;
                    }

                // Any other token aborts the whole parse with the offending term. Values added for
                // earlier terms are already in the caller's declarations list at that point.
                default:
                    {
                        throw new CssParseException(
                            term);
                    }
            }
        }

        return declarations;
    }

    /// <summary>
    /// Holds one entry from each of the three value classes, matching the three kinds Parse can
    /// emit.
    /// </summary>
    protected override DeclarationList
    CreateHandlers()
    {
        return new DeclarationList()
        {
            TargetKeywordValue.aius(),
            TargetWindowValue.unp(),
            TargetPlacementValue.aasa()
        };
    }

    protected override PropertyBase<
        IPropertyValue
    >
    CreateParser()
    {
        return new TargetParser();
    }
}
internal class OutlineStyleProperty:
    EnumPropertyBase<
        LanvoDex.General.Paper.Css.Model.BorderStyle
    >
{
    internal OutlineStyleProperty(
        CssTerm nameTerm,
        System.Collections.Generic.IList<
            CssTerm
        >
            valueTerms)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.OutlineStyle,
            nameTerm,
            valueTerms)
    {
    }

    /// <summary>
    /// Builds the property straight from a BorderStyle, with no terms to parse; CreateNone uses
    /// this path.
    /// </summary>
    internal OutlineStyleProperty(
        LanvoDex.General.Paper.Css.Model.BorderStyle value)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.OutlineStyle,
            value)
    {
    }

    private OutlineStyleProperty()
    {
    }

    protected override PropertyBase<
        PropertyValue2<
            LanvoDex.General.Paper.Css.Model.BorderStyle
        >
    >
    CreateParser()
    {
        return new OutlineStyleProperty();
    }

    /// <summary>
    /// Shortcut for an outline style of BorderStyle.None.
    /// </summary>
    public static OutlineStyleProperty
    CreateNone()
    {
        return new OutlineStyleProperty(
            LanvoDex.General.Paper.Css.Model.BorderStyle.None);
    }
}
internal class MoveToProperty:
    PropertyBase<
        MoveToValue
    >
{
    internal MoveToProperty(
        CssTerm nameTerm,
        System.Collections.Generic.IList<
            CssTerm
        >
            valueTerms)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.MoveTo,
            nameTerm,
            valueTerms)
    {
    }

    private MoveToProperty()
    {
    }

    internal MoveToProperty(
        MoveToValue value)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.MoveTo,
            value)
    {
    }

    /// <summary>
    /// Reads all terms through a single reader bound to izz(). adeg is called before adee, and the
    /// result of adee becomes the MoveToValue; the calls run in that order.
    /// </summary>
    internal override MoveToValue
    Parse(
        System.Collections.Generic.IList<
            CssTerm
        >
            terms)
    {
        var reader =
            new ComponentValueReader(
                izz(),
                terms);

        reader.adeg();

        return new MoveToValue(
            reader.adee());
    }

    protected override PropertyBase<
        MoveToValue
    >
    CreateParser()
    {
        return new MoveToProperty();
    }

    /// <summary>
    /// The default value comes from MoveToValue.sfi() rather than from parsed terms, so no name
    /// term or value terms are involved.
    /// </summary>
    public static MoveToProperty
    CreateDefault()
    {
        return new MoveToProperty(
            MoveToValue.sfi());
    }
}
internal class MarksProperty:
    EnumPropertyBase<
        LanvoDex.General.Paper.Css.Model.Marks
    >
{
    internal MarksProperty(
        CssTerm nameTerm,
        System.Collections.Generic.IList<
            CssTerm
        >
            valueTerms)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.Marks,
            nameTerm,
            valueTerms)
    {
    }

    /// <summary>
    /// Builds the property from a Marks value directly, bypassing term parsing; CreateNone relies
    /// on it.
    /// </summary>
    internal MarksProperty(
        LanvoDex.General.Paper.Css.Model.Marks value)
        : base(
            LanvoDex.General.Paper.Css.Model.PropertyType.Marks,
            value)
    {
    }

    private MarksProperty()
    {
    }

    protected override PropertyBase<
        PropertyValue2<
            LanvoDex.General.Paper.Css.Model.Marks
        >
    >
    CreateParser()
    {
        return new MarksProperty();
    }

    /// <summary>
    /// Shortcut for Marks.None.
    /// </summary>
    public static MarksProperty
    CreateNone()
    {
        return new MarksProperty(
            LanvoDex.General.Paper.Css.Model.Marks.None);
    }
}
