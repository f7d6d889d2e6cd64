/// <summary>
/// Reads the grid column span, alignment and sizing for an element through PropertyResolverBase,
/// with each property falling back to its own default.
/// </summary>
internal class GridColumnStyle : PropertyResolverBase {
internal GridColumnStyle(ElementStyle A_0) : base(A_0) {
}
[System.Runtime.CompilerServices.SpecialName]
public int GetColumnSpan() {
// The span is unwrapped down to the numeric value of its content and then cast, so 3.9 becomes 3.
return (int)base.Resolve<GridColumnSpanProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumnSpan, GridColumnSpanProperty.CreateDefault()).Value().Content().Value();
}
[System.Runtime.CompilerServices.SpecialName]
public LanvoDex.General.Paper.Css.Model.GridAlign GetColumnAlign() {
return base.Resolve<GridColumnAlignProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumnAlign, GridColumnAlignProperty.DefaultGridColumnAlign).Value().Keyword();
}
[System.Runtime.CompilerServices.SpecialName]
public LengthOrKeyword GetColumnSizing() {
// Sizing returns the LengthOrKeyword content as is, so callers must check whether it holds a
// length or a keyword.
return base.Resolve<GridColumnSizingProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumnSizing, GridColumnSizingProperty.CreateDefault()).Value().Content();
}
}
