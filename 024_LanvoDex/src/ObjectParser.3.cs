/*
 * Parses a file source by taking its first stream, building an ObjectInfo from the source and
 * handing both to an ObjectResolver. The resolver's result then replaces the ObjectInfo and is
 * returned. If the stream ends early, the failure is tolerated only in Tolerant strictness, and
 * whatever ObjectInfo was built so far is returned. The overload that takes a reader always
 * returns null.
 */
using System;

using System.IO;





internal class ObjectParser : BaseParser
{
	private ObjectInfo objectInfo;

	private ImageStream imageStream;

	public ObjectParser()
	{
	}

	public FontDescriptor Parse(FileSource source)
	{
		int key = 7;
		try
		{
			this.imageStream = source.GetStreams()[0];
			this.objectInfo = new ObjectInfo(source);
			this.ResolveObjects();
		}
		catch (EndOfStreamException ex)
		{
			if (ParserConfig.GetInstance().GetStrictness() != ParserConfig.ParsingStrictness.Tolerant)
			{
				throw new ParseException(LanvoDex.Actions.PdfNamedAction.b("⍭⍭⍮⍯⍰┱Ⲳ⍴ㅵⲶ⍷⌸⚺⌻⚼ではⱿ⍾❀ℾ⍿⍀⌁⍂⍃┄Ⲅ", key), ex);
			}
		}
		catch (SpecialParseException)
		{
			// This exception type passes through unchanged instead of being wrapped by the general
			// handler below.
			throw;
		}
		catch (Exception ex)
		{
			throw new ParseException(LanvoDex.Actions.PdfNamedAction.b("⍭⍭⍮⍯⍰┱Ⲳ⍴ㅵⲶ⍷⌸⚺⌻⚼ℽ⌾⍿⍀ⱀ⍂⍃┄Ⲅ", key), ex);
		}
		return this.objectInfo;
	}

	public FontDescriptor Parse(FileSource source, ByteReader reader)
	{
		return null;
	}

	private void ResolveObjects()
	{
		// The stream spans the full length of the source, and it is disposed in the finally block
		// even when Resolve throws, in which case objectInfo keeps its value from before the call.
		ObjectStream stream = new ObjectStream(this.imageStream.GetSource(), this.imageStream.GetSource().GetLength());
		try
		{
			ObjectResolver resolver = new ObjectResolver(stream, this.objectInfo);
			this.objectInfo = resolver.Resolve();
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}
}
