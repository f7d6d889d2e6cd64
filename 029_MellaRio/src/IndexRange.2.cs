/*
 * Function expression over a byte index range: the value-kind queries go to the wrapped
 * ItemHolderBase, and the two byte bounds are exposed as ints.
 */
using System.Runtime.CompilerServices;

internal partial class IndexRange : FunctionExpression {
    private readonly ItemHolderBase holder;

    private readonly byte firstIndex;

    private readonly byte lastIndex;

    public IndexRange(ItemHolderBase holder, byte firstIndex, byte lastIndex) {
        this.holder = holder;
        this.firstIndex = firstIndex;
        this.lastIndex = lastIndex;
    }

    [SpecialName]
    public ValueKind __n5feceb66ffc86f38d952786c() {
        return holder.__n5feceb66ffc86f38d952786c();
    }

    public ValueKind __n5feceb66ffc86f38d952786c(int index) {
        return holder.__n5feceb66ffc86f38d952786c(index);
    }

    public ValueKind FindRange(int index) {
        // Forwards to a different holder member than the value-kind overloads do.
        return holder.__n6b86b273ff34fce19d6b804e(index);
    }

    [SpecialName]
    public virtual int LastIndex() {
        // A byte widened to int already lies in 0–255, so a stored 200 returns 200.
        return lastIndex & 0xFF;
    }

    [SpecialName]
    public virtual int FirstIndex() {
        return firstIndex & 0xFF;
    }

    [SpecialName]
    public virtual bool IsSingleIndex() {
        // True when both bounds are equal, as with 5 and 5.
        return firstIndex == lastIndex;
    }
}
