/// <summary>
/// The name 062 GraphicsStateProxy raises its change notice by (base.NotifyChanged(property) after each setter; the
/// 015 copy of that proxy, LayerRenderState, calls it RaiseStateChanged): this base's RaiseChanged.
/// </summary>
internal abstract partial class GraphicsStateBase
{
	protected void NotifyChanged(string propertyName)
	{
		RaiseChanged(propertyName);
	}
}
