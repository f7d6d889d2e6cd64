/// <summary>
/// Base for data elements: keeps a fixed integer type code and leaves array status and array length
/// to subclasses.
/// </summary>
internal abstract class DataElement
{
    private readonly int elementType;

    internal abstract bool IsArray { get; }
    internal abstract int ArrayLength { get; }

    internal DataElement(int elementType)
    {
        this.elementType = elementType;
    }

    internal int ElementType
    {
        get { return elementType; }
    } 
}
