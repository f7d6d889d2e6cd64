/// <summary>
/// Holds a FloatingItemSource and, when visited, evaluates its two results (the same-named method
/// first, then liz) and passes both to the visitor in one call.
/// </summary>
internal class ValueForwarder : ElementGroup {
    private readonly FloatingItemSource source;

    internal ValueForwarder(FloatingItemSource source) {
        this.source = source;
    }
    internal override void __n5feceb66ffc86f38d952786c(IDocumentVisitor visitor) {
        visitor.__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c(), source.liz());
    }
}
