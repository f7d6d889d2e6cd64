internal class LayoutMeasurer : LayoutBase2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutMeasurer" /> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="cache">The page cache.</param>
    public LayoutMeasurer(ByteReader reader, PageCache cache)
		: base(reader, cache)
	{
    }

    /// <summary>
    /// Returns the content output for whatever fits within size.
    /// </summary>
    protected override ContentStream Measure(System.Drawing.SizeF size, sprẇ context)
	{
		// A new writer per call, so no writer instance is shared between measurements.
		ElementWriter writer = new sprᴍ(ᜁ(), hmu);
		return writer.ᜀ(size, context.ᜅ());
    }
}
