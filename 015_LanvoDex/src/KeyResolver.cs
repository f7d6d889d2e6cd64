/// <summary>
/// Declares the single operation resolvers perform on an ArrayList of keys.
/// </summary>
internal abstract class KeyResolver
{
    internal abstract void Resolve(System.Collections.ArrayList keys);
}
