/// <summary>
/// Ties the ColumnFill keyword to PropertyType.ColumnFill: both parameterized constructors pass
/// that type to the base, built either from parsed component values or directly from an enum value.
/// </summary>
internal class ColumnFillProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.ColumnFill> {
    internal ColumnFillProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> components) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnFill, value, components) {
    }
    internal ColumnFillProperty(LanvoDex.General.Paper.Css.Model.ColumnFill value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnFill, value) {
    }
    /// <summary>
    /// Only used by CreateInstance, which returns an empty instance of this concrete type.
    /// </summary>
    private ColumnFillProperty() {
    }
    protected override PropertyBase<KeywordValue<LanvoDex.General.Paper.Css.Model.ColumnFill>> CreateInstance() {
        return new ColumnFillProperty();
    }
    /// <summary>
    /// Builds a property holding the Balance keyword via the enum-value constructor.
    /// </summary>
    public static ColumnFillProperty CreateBalanced() {
        return new ColumnFillProperty(LanvoDex.General.Paper.Css.Model.ColumnFill.Balance);
    }
}
