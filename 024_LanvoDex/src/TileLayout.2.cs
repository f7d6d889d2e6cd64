internal partial class TileLayout : ContentBase
{

    /// <summary>
    /// Stores the tile flag, the size array (as a shared reference to the caller's array) and the
    /// tile count, without checking them.
    /// </summary>
    public TileLayout(ContentSource source, bool tiled, int[] tileSizes, int tileCount)
        : base(source)
    {
        isTiled = tiled;
        sizes = tileSizes;
        count = tileCount;
    }
}
