/// <summary>
/// Holds an element container and a style store created on first access. SetState records the
/// container and assigns a clone of its style sheet to that store, and both interface getters
/// expose them.
/// </summary>
internal class StateHolder : IContainerCommand
{
    private ElementContainer state;

    private StyleStore store;

    ElementContainer IContainerCommand.GetContainer()
    {
        return State;
    }

    StyleStore IContainerCommand.GetStore()
    {
        return Store;
    }

    public virtual void SetState(ElementContainer container)
    {
        state = container;
        Store.Assign(container.StyleSheet.Clone());
    }

    public ElementContainer State
    {
        get { return state; }
    }

    public StyleStore Store
    {
        get { return store ?? (store = new StyleStore()); }
    }
}
