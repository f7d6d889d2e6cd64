/// <summary>
/// Declares AppendMapped, which subclasses implement to extend a given list in place.
/// </summary>
internal abstract class SerializerBase {
    internal abstract void AppendMapped(System.Collections.ArrayList items);
    protected SerializerBase() {
    }
}
