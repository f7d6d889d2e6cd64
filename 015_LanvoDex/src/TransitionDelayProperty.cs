/// <summary>
/// Holds transition-delay as an AuralTime, starting at a zero time.
/// </summary>
internal class TransitionDelayProperty : CssPropertyValue<AuralTime> {
    internal TransitionDelayProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, name, values) {
    }
 
    private TransitionDelayProperty() {
    }
 
    internal TransitionDelayProperty(AuralTime value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, value) {
    }
 
    /// <summary>
    /// Only the first token becomes the delay; later tokens are not read, and no kind or range
    /// check is made here, so whatever AuralTime accepts is kept.
    /// </summary>
    internal override AuralTime ParseValue(System.Collections.Generic.IList<Token> values) {
        return new AuralTime(values[0]);
    }
    protected override CssPropertyValue<AuralTime> CreateInstance() {
        return new TransitionDelayProperty();
    }
 
    public static TransitionDelayProperty CreateInitial() {
        return new TransitionDelayProperty(AuralTime.CreateZero());
    }
}
