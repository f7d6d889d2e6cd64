/// <summary>
/// Registers and detaches ContentChangedHandler callbacks for property change notifications.
/// </summary>
internal interface IRenderable
{
    [System.Runtime.CompilerServices.SpecialName]
    void add_OnPropChanged(ContentChangedHandler handler);

    [System.Runtime.CompilerServices.SpecialName]
    void Detach(ContentChangedHandler handler);
}
