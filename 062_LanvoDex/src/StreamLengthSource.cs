internal class StreamLengthSource : IEncoding
{
	protected PageFontBase source;

	internal StreamLengthSource(PageFontBase stream)
	{
		this.source = stream;
	}


	/// <summary>
	/// Gets the current size.
	/// </summary>
	/// <value>The size.</value>
	public virtual long Length()
	{
		return this.source.Glyphs.ᜍ().ᜀ.Length;
	}
}
