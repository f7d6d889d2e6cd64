using System;

/// <summary>
/// Codec class that uses the default codec and version 2.
/// </summary>
internal class StandardImageCodec : ImageCodecBase
{
    /// <summary>
    /// Creates the codec object.
    /// </summary>
    protected override RecordBase CreateCodec()
    {
        // Each call returns a new DefaultCodec instance.
        return new DefaultCodec();
    }

    /// <summary>
    /// Gets the version.
    /// </summary>
    protected override ushort Version()
    {
        // Every instance reports version 2.
        return 2;
    }

    public StandardImageCodec()
    {
    }
}
