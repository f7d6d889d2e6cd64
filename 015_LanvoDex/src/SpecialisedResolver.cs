/// <summary>
/// Resolves an element style through a chain of calls on the context; CreateInstance returns a new
/// resolver.
/// </summary>
internal class SpecialisedResolver : Operation
{

    public ElementStyle Resolve(EvaluationContext A_0)
    {
        return A_0.ᜄ().ᜀ(A_0).ᜀ(A_0);
    }

    public Operation CreateInstance()
    {
        return new SpecialisedResolver();
    }
}
