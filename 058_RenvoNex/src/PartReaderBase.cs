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

	// The tag the callback is asked about (from SegmentWriter's calls and its left-out twin MarkupWriter, which
	// calls the same coded names on a base no copy holds): its id, whether it is an end tag, the caller's flag, and its
	// pending attributes (count and the tag part they make).
	private ContentType2 tagId;

	private bool isEndTag;

	private bool entryFlag;

	private bool pendingFlag;

	private int attributeCount;

	private TagInfo tagPart;

	/// <summary>SegmentWriter.WriteEntry: the tag (end tag or start tag) and the caller's flag.</summary>
	protected void hgt(bool endTag, ContentType2 tag, bool flag)
	{
		isEndTag = endTag;
		tagId = tag;
		entryFlag = flag;
	}

	/// <summary>SegmentWriter.FlushPending: how many attribute segments wait, and the tag part (with or without attributes).</summary>
	protected void hgt(bool flag, int count, TagInfo part)
	{
		pendingFlag = flag;
		attributeCount = count;
		tagPart = part;
	}

	/// <summary>SegmentWriter.WriteAll: attribute index written (its name and/or value) when it is one of the pending ones.</summary>
	protected void hgt(int index, bool writeName, bool writeValue)
	{
		if (index < 0 || index >= attributeCount)
		{
			throw new System.ArgumentOutOfRangeException("index");
		}
		WritePart(index, writeName, writeValue);
	}

	/// <summary>The tag's id.</summary>
	protected ContentType2 hhh()
	{
		return tagId;
	}

	/// <summary>Whether the tag is an end tag.</summary>
	protected bool hhe()
	{
		return isEndTag;
	}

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
