/// <summary>
/// Represents the sequence of transitions.
/// </summary>
internal partial class TransitionProperty: ShorthandPropertyBase // shorthand
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TransitionProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal TransitionProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transition, parent, stylesheetLine)
    {
    }
    /// <summary>
    /// Parameterless constructor, used only by the instance factory override at the end of the
    /// class.
    /// </summary>
    private TransitionProperty()
    {
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Expands the shorthand into longhand declarations: each unit is classified on its own by
    /// ParseItem and appended to the given list, which is then returned. One State value is carried
    /// across all units, so a time value's meaning depends on what came before it. An empty unit
    /// list throws CssParseException.
    /// </summary>
    protected override DeclarationList __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> units, DeclarationList declarations)
    {
        if (units.Count > 0)
        {
            System.Collections.Generic.IEnumerator<ComponentValue2> enumerator = units.GetEnumerator();
            // Starting at Undefined makes the first time value a duration. For "1s 2s", 1s becomes
            // the duration and 2s the delay.
            TransitionProperty.State state = TransitionProperty.State.Undefined;
            while (enumerator.MoveNext())
            {
                // Units are not deduplicated, so two identifiers in the input yield two name
                // declarations.
                declarations.Add(ParseItem(enumerator.Current, ref state));
            }
            return declarations;
        }
        else
            throw new CssParseException(ilz());
    }
    /// <summary>
    /// Initial longhands in this order: name, duration, delay and timing function, each taken from
    /// its property's own default factory.
    /// </summary>
    protected override DeclarationList DefaultValues()
    { 
        DeclarationList list = new DeclarationList();
        list.Add(TransitionNameProperty.aiyx());
        list.Add(TransitionDurationProperty.CreateDefault());
        list.Add(DelayProperty.altq());
        list.Add(TimingFunctionProperty.sup());
        return list;
    }

    /// <summary>
    /// Gets the parsed property instance by the given source unit.
    /// </summary>
    /// <param name="unit">The unit.</param>
    /// <returns>The parsed property instance.</returns>
    private Declaration ParseItem(ComponentValue2 unit, ref TransitionProperty.State state)
    {
        switch (unit.wit())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                // A name sets the state back to TransitionProperty, so the next time value is read
                // as a duration again. For "a 1s b 2s", both 1s and 2s are durations.
                state = TransitionProperty.State.TransitionProperty;
                return new TransitionNameProperty(ilz(), new ComponentValue2 [] { unit });
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                // Any earlier timing function or time value sends this time to delay. For "1s ease
                // 2s", ease leaves state at TransitionTimingFunction, so 2s becomes the delay. In
                // "1s 2s 3s", 3s is also a delay.
                if (state == TransitionProperty.State.Undefined || state == TransitionProperty.State.TransitionProperty)
                {
                    state = TransitionProperty.State.TransitionDuration;
                    return new TransitionDurationProperty(ilz(), new ComponentValue2 [] { unit });
                }
                else
                {
                    state = TransitionProperty.State.TransitionDelay;
                    return new DelayProperty(ilz(), new ComponentValue2 [] { unit });
                }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                state = TransitionProperty.State.TransitionTimingFunction;
                return new TimingFunctionProperty(ilz(), new ComponentValue2 [] { unit });
            // Any other token type, such as a unitless number, throws for that unit and aborts the
            // whole shorthand.
            default:
                throw new CssParseException(unit);
        }
    }

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
    { return new TransitionProperty(); }
    #endregion
}
