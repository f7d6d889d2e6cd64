internal class LeftProperty : CssPropertyValue<NullableLengthValue> {
    internal LeftProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, token, values)
    {
    }

    internal LeftProperty(NullableLengthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, value)
    {
    }

    private LeftProperty()
        : base()
    {
    }

    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new LeftProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LeftProperty Create()
    {
        return new LeftProperty(NullableLengthValue.Default());
    }
}
