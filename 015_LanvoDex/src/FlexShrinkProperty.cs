/// <summary>
/// Flex-shrink property holding a NumberProperty. ParseValue validates the declaration, wraps its
/// first value and rejects negative numbers. Create gives NumberProperty.CreateOne(), and
/// CreateInstance supplies a bare instance for the base class.
/// </summary>
internal class FlexShrinkProperty : CssPropertyValue<NumberProperty> {
    internal FlexShrinkProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexShrink, token, values)
    {
    }

    internal FlexShrinkProperty(NumberProperty value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexShrink, value)
    {
    }

    private FlexShrinkProperty()
        : base()
    {
    }

    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> values)
    {
        DeclarationValues declaration = new DeclarationValues(Reader(), values);
        declaration.Validate();
        NumberProperty length = new NumberProperty(declaration.FirstValue);
        // Zero and positive values pass. A value below 0, such as -1, throws with the first
        // value's token, after the NumberProperty has been built.
        if (length.GetNumber().Value() < 0f)
        {
            throw new UnexpectedTokenException(declaration.FirstValue);
        }

        return length;
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new FlexShrinkProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FlexShrinkProperty Create()
    {
        return new FlexShrinkProperty(NumberProperty.CreateOne());
    }
}
