using System.Text;

/// <summary>
/// The character source ParserOptions.ParseStream puts under its HTML reader for RTF that carries HTML (the
/// de-encapsulation path; its BlockDecoder reads a plain stream, BlockReadStream's inner one). No copy holds it; plainest
/// form its callers allow (assumed): the RTF control-word table (the Outlook side's CodePageTable) maps no \htmltag or
/// \htmlrtf, so the kept HTML tags cannot be taken out; the source gives the RTF's text (BytecodeCompiler.TextCapture,
/// UrlRequestWriter) as HTML text - '&amp;', '&lt;', '&gt;' escaped, a br for each line break - which the HTML reader
/// then reads. The text survives, the HTML markup does not.
/// </summary>
internal class ByteSource2 : CharBuilder
{
	internal ByteSource2(BlockDecoder decoder, int bufferSize)
		: base(ToHtmlText(decoder))
	{
	}

	private static string ToHtmlText(BlockDecoder decoder)
	{
		BytecodeCompiler.TextCapture capture = new BytecodeCompiler.TextCapture(decoder);
		string text = capture.ReadToEnd();
		capture.Dispose();
		StringBuilder html = new StringBuilder(text.Length + 16);
		foreach (char ch in text.Replace("\r\n", "\n"))
		{
			switch (ch)
			{
				case '&': html.Append("&amp;"); break;
				case '<': html.Append("&lt;"); break;
				case '>': html.Append("&gt;"); break;
				case '\n': html.Append("<br>"); break;
				default: html.Append(ch); break;
			}
		}
		return html.ToString();
	}
}
