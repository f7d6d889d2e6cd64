/// <summary>
/// Effect that holds a start and an end FixedDecimal value, both zero at first and read or written
/// as plain properties, with the resolver passed on to EffectBase.
/// </summary>
internal class DualValueSeries : EffectBase {
    private FixedDecimal start = new FixedDecimal(0d);
    private FixedDecimal end = new FixedDecimal(0d);
    public DualValueSeries(IThemeResolver resolver) : base(resolver) {
    }
    public FixedDecimal Start {
        get {
            return start;
        }
        set {
            start = value;
        }
    }
    public FixedDecimal End {
        get {
            return end;
        }
        set {
            end = value;
        }
    }
}
