/// <summary>
/// Reads through to the source on every access. Length is 0 when asep() gives null, and HasEntries
/// is true when vrx(3, 0) returns a non-empty array.
/// </summary>
internal class ObjectWrapper : IVisibleBase
{
	private DocumentSource source;

	internal ObjectWrapper(DocumentSource source)
	{
		this.source = source;
	}

	public long Length
	{
		get
		{
			if (source.__nbbb965ab0c80d6538cf2184b().asep() == null)
			{
				return 0L;
			}
			return source.__nbbb965ab0c80d6538cf2184b().asep().ambp();
		}
	}

	public bool HasEntries
	{
		get
		{
			return source.__nbbb965ab0c80d6538cf2184b().ases().vrx(3, 0).Length > 0;
		}
	}
}
