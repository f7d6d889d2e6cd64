/// <summary>
/// Parses nav-index as a number that must be greater than zero. The initial value is built from a
/// separate auto index rather than from a parsed number.
/// </summary>
internal class NavIndexProperty : CssProperty<NumberValue> {
    internal NavIndexProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, nameToken, values) {
    }

    private NavIndexProperty(NumberValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, value) {
    }

    private NavIndexProperty() {
    }

    internal override NumberValue Parse(System.Collections.Generic.IList<ComponentValue> values) {
        CssValueParser parser = new CssValueParser(isz(), values);
        NumberValue number = new NumberValue(parser.abgw());
        // The check runs on the float from iup().jdi(), so 0 or -3 throws while 1 or 0.5 passes.
        // The error points at the same token abgw() returned.
        if (number.iup().jdi() <= 0f) {
            throw new CssSyntaxException(parser.abgw());
        }
        return number;
    }

    protected override CssProperty<NumberValue> CreateEmpty() {
        return new NavIndexProperty();
    }

    internal static NavIndexProperty CreateInitial() {
        // The value constructor is private, so this factory is the only place in this class that
        // builds an instance from a NumberValue. It pairs ComponentValue.wxb() with
        // AutoIndex.aicj().
        return new NavIndexProperty(new NumberValue(ComponentValue.wxb(), AutoIndex.aicj()));
    }
}
