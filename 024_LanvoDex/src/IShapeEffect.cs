/// <summary>
/// Applies a shape effect to a LayoutElement2 and reports whether it is enabled and which effect
/// type it is.
/// </summary>
internal interface IShapeEffect
{
	LayoutElement2 Apply(LayoutElement2 element);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType GetEffectType();
}
