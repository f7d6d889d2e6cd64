// The binarizer's functions in the call forms the region finders use.
partial class ImageBinarizer
{
    internal static ByteMatrix Resize(ByteMatrix image, double scale) { return Scale(image, scale); }

    internal static ByteMatrix Binarize(ByteMatrix image) { return BinarizeByOtsu(image); }

    internal static ByteMatrix ᜀ(ByteMatrix image) { return BinarizeByOtsu(image); }

    internal static byte ComputeThreshold(ByteMatrix image) { return GetOtsuThreshold(image); }

    /// <summary>Keeps the values of a grid that reach the limit and sets the others to zero.</summary>
    internal static sprᤪ ᜃ(sprᤪ grid, int limit)
    {
        int[,] values = new int[grid.ᜀ(), grid.ᜁ()];
        for (int row = 0; row < grid.ᜀ(); row++)
        {
            for (int column = 0; column < grid.ᜁ(); column++)
            {
                int value = grid.ᜀ(row, column);
                values[row, column] = value >= limit ? value : 0;
            }
        }
        return new sprᤪ(values, grid.ᜀ(), grid.ᜁ());
    }
}
