using System.IO;

internal class NamedStreamBuffer : StreamBuffer
{
#if WELRITEC_NAMEDSTREAMBUFFER_HELPERS_UNUSED // named by nothing built; StreamHelpers is declared nowhere and settled by no twin
	/// <summary>
	/// Takes the content from obh and the name from obb.
	/// </summary>
	public NamedStreamBuffer(StreamHelpers helpers) : base(helpers.obh)
	{
		this.name = helpers.obb;
	}
#endif

	internal NamedStreamBuffer(Stream stream, string streamName) : base(stream)
	{
		this.name = streamName;
	}

	internal NamedStreamBuffer(StreamBuffer buffer) : base(buffer.BaseStream)
	{
		this.name = buffer.Name;
	}

	/// <summary>
	/// Makes an independent copy of the content that keeps the name but not path, source or hash.
	/// </summary>
	internal StreamBuffer Duplicate()
	{
		return new NamedStreamBuffer(this.baseStream, this.name);
	}
}
