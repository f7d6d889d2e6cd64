/// <summary>
/// StreamChannel's writer of its leading/trailing text into RTF output (the RTF byte writer EncodingStreamWriter2 =
/// TextEncodingWriter; the HTML side is Parser). No copy holds it (the twin HeaderFooterWriter's HtmlWriter neither);
/// written from StreamChannel's calls in the plainest form: ith(text)/itg(text) take the
/// leading and trailing text, ith() writes the leading text and ith(bool) the trailing one, each as plain RTF text runs
/// ending in \par (PlainRtfWriter.ToRtfText), each at most once. Assumed: itg() (called whenever the channel is attached
/// to a writer) and itg(int)/ith(int) (the channel's timeout/limit slots) have no evident work in this form: itg() writes
/// nothing, the numbers are kept and not used.
/// </summary>
internal class Writer
{
	private readonly EncodingStreamWriter2 output;

	private string leadingText;

	private string trailingText;

	private int value;

	private int limit;

	internal Writer(EncodingStreamWriter2 output)
	{
		this.output = output;
	}

	internal void ith(string text)
	{
		leadingText = text;
	}

	internal void itg(string text)
	{
		trailingText = text;
	}

	internal void itg()
	{
	}

	internal void ith()
	{
		if (leadingText != null)
		{
			output.Write(PlainRtfWriter.ToRtfText(leadingText) + "\\par\r\n");
			leadingText = null;
		}
	}

	internal void ith(bool flag)
	{
		if (trailingText != null)
		{
			output.Write(PlainRtfWriter.ToRtfText(trailingText) + "\\par\r\n");
			trailingText = null;
		}
	}

	internal void itg(int value)
	{
		this.value = value;
	}

	internal void ith(int limit)
	{
		this.limit = limit;
	}
}
