/*
 * Creates one FontTables instance and returns that same instance from every Store() call.
 */
using System.Runtime.CompilerServices;

internal class StoreHolder
{
    private FontTables store;
    public StoreHolder()
    {
        store = new FontTables();
    }
    [SpecialName]
    public FontTables Store()
    {
        return store;
    }
}
