/// <summary>
/// The base of the drawing elements of the 015 element tree (lines, paths, images, text, markers and the
/// element groups) that the painters and bounds calculators walk with a Dispatcher. 024 names the same
/// base PdfElement2 and 062 ContentNode (sprᯩ). Written from its callers: each element
/// sends itself to the dispatcher in Accept, and Clone copies the element (subclasses deepen the copy).
/// </summary>
internal abstract class PathElement2
{
    public abstract void Accept(Dispatcher dispatcher);

    public virtual PathElement2 Clone()
    {
        return (PathElement2)MemberwiseClone();
    }

    // The group holding the element (062 ContentNode's parent link; PathElementGroup.Add3/Insert set it).
    private PathElementGroup parent;

    internal PathElementGroup GetParent()
    {
        return parent;
    }

    internal void SetParent(PathElementGroup value)
    {
        parent = value;
    }
}
