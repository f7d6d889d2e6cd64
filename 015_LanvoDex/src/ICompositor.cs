/// <summary>
/// Composes a LayoutRequest into a ComposedResult, optionally using an array of named resources.
/// </summary>
interface ICompositor
{
	ComposedResult Compose(LayoutRequest request);

	ComposedResult Compose(NamedResource[] resources, LayoutRequest request);
}
