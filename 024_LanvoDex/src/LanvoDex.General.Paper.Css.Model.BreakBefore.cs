/*
 * Models the CSS break-before property as an enum property over Break, built from parsed component
 * values plus candidates, from a Break value directly, or blank.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BreakBeforeProperty:EnumPropertyBase<Break> {
#region Constructor
internal BreakBeforeProperty(ComponentValue rCssProperty,System.Collections.Generic.IList<ComponentValue> rCandidates):base(PropertyType.BreakBefore,rCssProperty,rCandidates) {
}
internal BreakBeforeProperty(Break rBreakBefore):base(PropertyType.BreakBefore,rBreakBefore) {
}
private BreakBeforeProperty() {
}
#endregion Constructor
#region Methods
/// <summary>
/// Returns a blank instance made by the private parameterless constructor, which no code outside
/// this class can call.
/// </summary>
protected override PropertyBase<EnumValue<Break>> CreateEmpty() {
var rv = new BreakBeforeProperty();
return rv;
}
#endregion Methods
#region Static Methods
/// <summary>
/// Shorthand for a property holding Break.Auto.
/// </summary>
public static BreakBeforeProperty CreateAuto() {
var rv = new BreakBeforeProperty(Break.Auto);
return rv;
}
#endregion Static Methods
}
