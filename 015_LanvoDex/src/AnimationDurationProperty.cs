/// <summary>
/// Holds the animation duration declaration as an AuralTime, built either from parsed tokens or
/// from a ready value, with a zero time as the initial value. ParseValue reads only the first
/// token, and any tokens after it are not looked at.
/// </summary>
internal class AnimationDurationProperty : CssPropertyValue<AuralTime> {
    internal AnimationDurationProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, name, values) {
    }
 
    private AnimationDurationProperty() {
    }
 
    internal AnimationDurationProperty(AuralTime value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, value) {
    }
 
    internal override AuralTime ParseValue(System.Collections.Generic.IList<Token> values) {
        return new AuralTime(values[0]);
    }
    protected override CssPropertyValue<AuralTime> CreateInstance() {
        return new AnimationDurationProperty();
    }
 
    public static AnimationDurationProperty CreateInitial() {
        return new AnimationDurationProperty(AuralTime.CreateZero());
    }
}
