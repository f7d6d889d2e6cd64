/// <summary>
/// Column-gap property holding a ColumnGapValue. ParseValue validates the declaration and passes
/// only its first value to ColumnGapValue, which does the value-specific reading. Create uses
/// ColumnGapValue.Default().
/// </summary>
internal class ColumnGapProperty : CssPropertyValue<ColumnGapValue> {
    internal ColumnGapProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnGap, token, values)
    {
    }

    internal ColumnGapProperty(ColumnGapValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnGap, value)
    {
    }

    private ColumnGapProperty()
        : base()
    {
    }

    internal override ColumnGapValue ParseValue(System.Collections.Generic.IList<Token> values)
    {
        DeclarationValues declaration = new DeclarationValues(Reader(), values);
        declaration.Validate();
        // Only the first value reaches ColumnGapValue, so any later tokens are not read here.
        return new ColumnGapValue(declaration.FirstValue);
    }

    protected override CssPropertyValue<ColumnGapValue> CreateInstance()
    {
        return new ColumnGapProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnGapProperty Create()
    {
        return new ColumnGapProperty(ColumnGapValue.Default());
    }
}
