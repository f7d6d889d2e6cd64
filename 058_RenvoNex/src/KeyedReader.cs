/// <summary>
/// The plain-text header/footer resource of the text converters (ExtractionOptions/ReaderBuilder/ReaderBuilder2 make it
/// from the leading and trailing text when the header/footer format is not HTML; the HTML one is StreamChannel; the other
/// renderings' BufferedStreamReader2, declared in no copy). WriteTo writes the leading text before the body (opening) and
/// the trailing text after it, each once, through the same text writer the body goes to, as StreamChannel does for its
/// text format: the text read as plain text (BufferedReader in text mode) by an embedded WordMarkupConverter that keeps
/// its line breaks. The RTF/HTML writer slots of the base are not called for this resource by anything in the build.
/// </summary>
internal class KeyedReader : ResourceBase
{
	internal KeyedReader(string headerText, string footerText)
	{
		host = headerText;
		userName = footerText;
		options = ToggleMode.Value0;
	}

	internal override void WriteTo(bool opening, ElementWriter writer)
	{
		if (opening)
		{
			if (host == null || isOpen)
			{
				return;
			}
			Write(host, writer);
			isOpen = true;
			return;
		}
		if (host != null && !isOpen)
		{
			isOpen = true;
		}
		if (userName == null || isDisposing)
		{
			return;
		}
		Write(userName, writer);
		isDisposing = true;
	}

	private static void Write(string text, ElementWriter writer)
	{
		BufferedReader reader = new BufferedReader(new CharBuilder(text), false, true, 64, 8);
		WordMarkupConverter converter = new WordMarkupConverter(reader, writer, null, true, true, false);
		while (!converter.IsComplete())
		{
		}
		((System.IDisposable)converter).Dispose();
	}

	internal override void __n5feceb66ffc86f38d952786c(TextEncodingWriter writer)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c(bool first, bool second)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c(int value)
	{
	}

	internal override void SetLength(int length)
	{
	}
}
