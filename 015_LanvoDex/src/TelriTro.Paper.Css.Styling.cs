/// <summary>
/// Resolves the target name, new and position properties for an element through
/// PropertyResolverBase, with a default supplied for each.
/// </summary>
internal class TargetStyle : PropertyResolverBase {
internal TargetStyle(ElementStyle A_0) : base(A_0) {
}
[System.Runtime.CompilerServices.SpecialName]
public TargetNameValue GetTargetName() {
// The name is returned as the whole value object, while the other two getters reduce their values
// to a keyword.
return base.Resolve<TargetNameProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.TargetName, TargetNameProperty.DefaultTargetName).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public LanvoDex.General.Paper.Css.Model.TargetNew GetTargetNew() {
return base.Resolve<TargetNewProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, TargetNewProperty.CreateDefault()).Value().Keyword();
}
[System.Runtime.CompilerServices.SpecialName]
public LanvoDex.General.Paper.Css.Model.TargetPosition GetTargetPosition() {
return base.Resolve<TargetPositionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.TargetPosition, TargetPositionProperty.CreateDefault).Value().Keyword();
}
}
