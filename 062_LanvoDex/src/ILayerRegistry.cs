/*
 * Registers LayerHandler objects, reports its LayerType, and checks or resolves handlers by
 * System.Type.
 */
using LanvoDex.General.Render.ViewLayer;

internal interface ILayerRegistry
{
	[System.Runtime.CompilerServices.SpecialName]
	LayerType LayerType();

	void Register(LayerHandler layer);

	bool IsRegistered(System.Type type);

	LayerHandler Resolve(System.Type type);
}
