internal partial class CMapDecoder {
    /// <summary>
    /// Set to 50 by the static constructor before any member is first used.
    /// </summary>
    private static int defaultCapacity;

    static CMapDecoder() {
        defaultCapacity = 50;
    }
}
