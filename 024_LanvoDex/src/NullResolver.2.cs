/// <summary>
/// Resolves nothing: both overloads return null, the shorter one forwarding with null options.
/// </summary>
internal class NullResolver : ResolverBase {
    public ElementItem Resolve(ResolveContext context) {
        return Resolve((ResolveOption[])null, context);
    }

    public ElementItem Resolve(ResolveOption[] options, ResolveContext context) {
        return null;
    }
}
