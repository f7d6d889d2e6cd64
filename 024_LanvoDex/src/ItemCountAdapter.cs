/*
 * Reports how many items the list from agft holds, or 0 when agft returns null.
 */
using Spire.Common;

internal class ItemCountAdapter : CountedSequenceBase, ICountable
{
    internal ItemCountAdapter(SourceStream source)
        : base(source)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override long ItemCount()
    {
        if (agft.__n535fa30d7e25dd8a49f15367() != null)
        {
            // The cast throws InvalidCastException if the returned object is not an ItemList.
            return((ItemList)(agft.__n535fa30d7e25dd8a49f15367())).__n5feceb66ffc86f38d952786c().Count;
        }
        return 0;
    }
}
