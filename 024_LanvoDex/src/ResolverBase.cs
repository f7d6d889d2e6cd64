/// <summary>
/// Resolves an ElementItem from a ResolveContext, optionally guided by an array of ResolveOption
/// values.
/// </summary>
internal interface ResolverBase
{
    ElementItem Resolve(ResolveContext context);

    ElementItem Resolve(ResolveOption[] options, ResolveContext context);
}
