/// <summary>
/// Column-fill property storing a ColumnFill enum value through CssStructValue, either built by the
/// base class from tokens or given directly. Create gives Balance as the default. CreateInstance
/// supplies a bare instance for the base class to fill.
/// </summary>
internal class ColumnFillProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.ColumnFill> {
    internal ColumnFillProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnFill, token, values)
    {
    }

    internal ColumnFillProperty(LanvoDex.General.Paper.Css.Model.ColumnFill value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnFill, value)
    {
    }

    private ColumnFillProperty()
        : base()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.ColumnFill>> CreateInstance()
    {
        return new ColumnFillProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnFillProperty Create()
    {
        return new ColumnFillProperty(LanvoDex.General.Paper.Css.Model.ColumnFill.Balance);
    }
}
