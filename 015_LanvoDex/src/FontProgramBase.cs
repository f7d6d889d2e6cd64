/// <summary>
/// Creates one StateHolder2 per instance and returns that same object from Store.
/// </summary>
internal abstract class FontProgramBase : ObjectBase
{
    private StateHolder2 store;

    public FontProgramBase()
    {
        store = new StateHolder2();
    }

    public StateHolder2 Store()
    {
        return store;
    }
}
