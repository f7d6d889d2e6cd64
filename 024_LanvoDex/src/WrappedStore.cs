/*
 * Holds two integers for the base class and a StoreHandle that Store returns as given.
 */
using System.Drawing.Imaging;

internal class WrappedStore : DimensionedBase, IStoreProvider
{
    private StoreHandle store;

    public WrappedStore(int A_0, int A_1, StoreHandle A_2) : base(A_0, A_1)
    {
        this.store = A_2;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StoreHandle Store()
    {
        return this.store;
    }
}
