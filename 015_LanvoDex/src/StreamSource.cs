using System.IO;

/// <summary>
/// Represents a source of a stream.
/// </summary>
internal abstract class StreamSource
{
    /// <summary>
    /// Gets the stream.
    /// </summary>
    /// <returns>The stream.</returns>
    public abstract Stream GetStream();

    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <returns>The size.</returns>
    public abstract int GetSize();

    /// <summary>
    /// Determines whether the source is available.
    /// </summary>
    /// <returns></returns>
    public abstract bool IsAvailable();

    protected StreamSource()
    {
    }
}
