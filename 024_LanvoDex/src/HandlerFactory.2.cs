/// <summary>
/// Returns a new resolver for each of three ObjectTypes values, compared with ==; any other type
/// throws NotSupportedException.
/// </summary>
internal class HandlerFactory : IFontSourceProvider {
    public HandlerFactory() {}

    public IFontResolver __n5feceb66ffc86f38d952786c(NamedObject type) {
        if (type == ObjectTypes.num()) {
            return new DictionaryHandler2();
        }

        if (type == ObjectTypes.nun()) {
            return new PageLoader();
        }

        if (type == ObjectTypes.nuo()) {
            return new DefaultHandler();
        }

        throw new System.NotSupportedException();
    }
}
