/// <summary>
/// Typed add and remove wrappers over CollectionBase's list, storing CollectionElement items as
/// objects.
/// </summary>
internal class ElementCollection2 : System.Collections.CollectionBase {
    public void AddElement(CollectionElement element) {
        List.Add((object)element);
    }

    public void RemoveElement(CollectionElement element) {
        List.Remove((object)element);
    }
}
