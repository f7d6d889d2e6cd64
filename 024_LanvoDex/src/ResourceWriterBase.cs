/*
 * Picks a concrete writer from the runtime type of a font face and gives it the face and the
 * output stream; the caller then runs Read.
 */
using LanvoDex.Actions;

internal abstract class ResourceWriterBase
{
	protected IFontFace source;

	protected System.IO.Stream stream;

	public abstract void Read();

	public static ResourceWriterBase Create(IFontFace face, System.IO.Stream output)
	{
		ResourceWriterBase writer;
		if (face is ArrayReader)
		{
			writer = new XrefReader();
		}
		else if (face is PageResult)
		{
			writer = new RawReader();
		}
		else if (face is FontFile2)
		{
			writer = new Type1FontWriter();
		}
		else if (face is FontProgram)
		{
			writer = new StreamReader();
		}
		else
		{
			// A face of any other type throws here instead of returning null.
			throw new ParseException(PdfNamedAction.b("", 4));
		}
		writer.source = face;
		writer.stream = output;
		return writer;
	}
}
