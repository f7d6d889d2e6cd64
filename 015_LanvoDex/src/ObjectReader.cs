/*
 * Picks a concrete reader from the runtime type of the converted object, binds it to that object
 * and the stream, and returns it. Callers then run Execute to do the work. Any other object type
 * raises ParseException.
 */
using System.IO;

internal abstract class ObjectReader
{
	protected ConvertedObject source;

	protected System.IO.Stream stream;

	public static ObjectReader Create(ConvertedObject source, System.IO.Stream stream)
	{
		ObjectReader reader;
		if (source is TextObject)
		{
			reader = new ReaderB();
		}
		else if (source is ArrayObject)
		{
			reader = new ReaderD();
		}
		else if (source is DictObject)
		{
			reader = new ReaderA();
		}
		else if (source is FontCore)
		{
			reader = new EmbeddedPayloadReader();
		}
		else
		{
			throw new ParseException("Unsupported object type.");
		}
		// These fields are set only after construction, so reader constructors cannot see the
		// source or the stream.
		reader.source = source;
		reader.stream = stream;
		return reader;
	}

	public abstract void Execute();
}
