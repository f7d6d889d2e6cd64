/// <summary>
/// Exposes an spr786 context that can be read and set, plus a read-only spr3577 owner.
/// </summary>
internal interface IIndexedContext
{
    [System.Runtime.CompilerServices.SpecialName]
    spr786 Context();
    [System.Runtime.CompilerServices.SpecialName]
    spr3577 Owner();
    void Context(spr786 value);
}
