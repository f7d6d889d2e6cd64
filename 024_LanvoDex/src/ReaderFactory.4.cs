/// <summary>
/// Wraps an IRectangleDrawer in ProxyWrapper and any other drawing in PlainObjectWrapper.
/// </summary>
internal class ReaderFactory : IContentConverter {
    public PdfReader __n5feceb66ffc86f38d952786c(IDrawingBase drawing) {
        if (drawing is IRectangleDrawer) {
            return new ProxyWrapper(drawing);
        }

        return new PlainObjectWrapper(drawing);
    }
}
