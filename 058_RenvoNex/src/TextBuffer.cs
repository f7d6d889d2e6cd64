/// <summary>
/// The visible text of the link being written (WordMarkupConverter/UrlRequestWriter linkText): Start with the link's
/// address begins capturing, the text readers write the anchor's text into it (CharSink), and at the end of the anchor
/// IsEmpty tells whether the link had any visible text (the writers then close it without one). Only whether a
/// non-whitespace character came matters, so capturing stops at the first one. From its callers; no copy holds it.
/// </summary>
internal class TextBuffer : CharSink
{
	private string address;
	private bool capturing;
	private bool hasText;

	internal void Start(string url)
	{
		address = url;
		capturing = true;
		hasText = false;
	}

	internal bool IsCapturing()
	{
		return capturing;
	}

	internal bool IsEmpty()
	{
		return !hasText;
	}

	internal string Address()
	{
		return address;
	}

	internal void Clear()
	{
		address = null;
		capturing = false;
		hasText = false;
	}

	public bool IsFull()
	{
		return !capturing;
	}

	public void Write(char[] buffer, int offset, int count)
	{
		for (int i = offset; i < offset + count && capturing; i++)
		{
			Take(buffer[i]);
		}
	}

	public void Write(int codePoint)
	{
		if (capturing)
		{
			Take(codePoint > 0xFFFF ? 'x' : (char)codePoint);
		}
	}

	private void Take(char c)
	{
		if (!char.IsWhiteSpace(c) && c != '\u00A0')
		{
			hasText = true;
			capturing = false;
		}
	}
}
