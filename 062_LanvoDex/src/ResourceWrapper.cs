/// <summary>
/// Holds the bitmap source passed to the constructor and returns that same reference from Stream();
/// a null argument is stored without a check.
/// </summary>
internal class ResourceWrapper : DisposableBase, IStreamSource
{
    private readonly IBitmapSource m_tilingBrush;

    public ResourceWrapper(IBitmapSource tilingBrush)
    {
        m_tilingBrush = tilingBrush;
    }

    /// <summary>
    /// Gets the wrapped bitmap source.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IBitmapSource Stream()
    {
        return m_tilingBrush;
    }
}
