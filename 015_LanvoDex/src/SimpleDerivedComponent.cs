internal partial class SimpleDerivedComponent : NameRegistry
{
    /// <summary>
    /// Adds no setup here; NameRegistry's parameterless base constructor runs implicitly first.
    /// </summary>
    public SimpleDerivedComponent()
    {
    }
}
