internal class DefaultFactory : IColorSupplier {
    public IStringSink __n5feceb66ffc86f38d952786c() {
        return new Logger();
    }
}
