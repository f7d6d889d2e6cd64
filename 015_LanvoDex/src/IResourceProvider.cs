/// <summary>
/// Supplies a ResourceItem on request through a single parameterless GetResource call.
/// </summary>
internal interface IResourceProvider
{
    ResourceItem GetResource();
}
