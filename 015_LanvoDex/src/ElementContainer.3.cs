/// <summary>
/// Abstract base whose subclasses return their child outline elements as an array.
/// </summary>
internal abstract class ElementContainer
{
    internal abstract OutlineElement[] GetChildren();
}
