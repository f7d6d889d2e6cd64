/// <summary>
/// The tag context handed to the HTML writer's tag callback (ValueChangedHandler): SegmentWriter is the one compiled
/// subclass (DelegatingReader, its twin, is left out). Declared in no copy; written from SegmentWriter's overrides and
/// HtmlWriter's reads. The three outcome flags are what a callback decides for the current tag (drop its end tag, drop its
/// content, write a replacement end); HtmlWriter reads them after the callback. No callback in this library sets them, so
/// they stay false and every tag is written as it is.
/// </summary>
internal abstract class PartReaderBase
{
	protected bool suppressesEnd;

	protected bool skipsContent;

	protected bool replacesEnd;

	internal abstract ErrorCode3 GetPartMeta(int index);

	internal abstract string GetPartText(int index);

	internal abstract AttributeInfo GetDefaultAttribute(int index);

	internal abstract string GetPartValue(int index);

	internal abstract string ReadName();

	internal abstract int CopyPart(int index, char[] buffer, int offset, int count);

	internal abstract void WritePart(int index, bool writeName, bool writeValue);

	internal abstract void WriteAll(bool value);

	internal bool SuppressesEnd()
	{
		return suppressesEnd;
	}

	internal bool SkipsContent()
	{
		return skipsContent;
	}

	internal bool ReplacesEnd()
	{
		return replacesEnd;
	}
}
