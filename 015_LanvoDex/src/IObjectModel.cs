/// <summary>
/// Gives accessor-style access to a set of typed parts: string pool, children, bounds, style,
/// geometry, log sink and transform. LoadObject fills them from a SegmentedByteBuffer. Each
/// accessor returns a different type.
/// </summary>
internal interface IObjectModel
{
    [System.Runtime.CompilerServices.SpecialName]
    EmptyTable StringPool();

    [System.Runtime.CompilerServices.SpecialName]
    UnusedPlaceholder Children();

    [System.Runtime.CompilerServices.SpecialName]
    ResourceHolder2 Bounds();

    [System.Runtime.CompilerServices.SpecialName]
    PostScriptStack Style();

    [System.Runtime.CompilerServices.SpecialName]
    ReservedHolder Geometry();

    [System.Runtime.CompilerServices.SpecialName]
    IStringSink Log();

    [System.Runtime.CompilerServices.SpecialName]
    ResourceList2 Transform();

    void LoadObject(SegmentedByteBuffer buffer);
}
