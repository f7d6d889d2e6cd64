/// <summary>
/// Abstract base whose subclasses supply a ContentView through Items().
/// </summary>
internal abstract class ItemSourceBase
{
    public abstract ContentView Items();
}
