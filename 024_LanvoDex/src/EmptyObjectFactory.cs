/// <summary>
/// Overrides the inherited factory method to produce fresh instances of itself.
/// </summary>
internal class EmptyObjectFactory : sprℜ
{
    /// <summary>
    /// Each call allocates a new object; nothing is cached or reused.
    /// </summary>
    public override et ᜇ()
    {
        return new EmptyObjectFactory();
    }
}
