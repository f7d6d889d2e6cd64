using System;

/// <summary>
/// This filter adds an offset to one color component of every pixel.
/// </summary>
class ChannelOffsetFilter : TransformBase
{
    /// <summary>
    /// Convert the source pixel to the destination pixel
    /// </summary>
    /// <param name="source">The source to convert</param>        
    public override Color Apply(Color source)
    {
        // Alpha, red and blue pass through unchanged. The offset is the factor scaled to 0–255, so
        // a factor of 0.5 gives 127.5 before ColorMath.ToByte converts it.
        return new Color(source.Alpha, source.Red, source.Green + ColorMath.ToByte(255d * _BlueMultiplier.Factor), source.Blue);
    }

    /// <summary>
    /// Create a new instance of the ChannelOffsetFilter
    /// </summary>
    protected override TransformBase Create()
    {
        // Returns a fresh filter, not a copy of this one's settings.
        return new ChannelOffsetFilter();
    }
}
