/*
 * Forwards text, formatted text and values to a wrapped ActionSink, returning itself from each
 * call so appends can be chained. Each Append variant that wraps a payload writes the same
 * delimiter string before and after it. Finish appends a closing token and hands back the sink,
 * which ends the chain.
 */
using LanvoDex.Actions;

internal class ActionBuilder
{
	/// <summary>
	/// Every call writes straight through to this sink; the builder keeps no text of its own.
	/// </summary>
	private ActionSink sink;

	public ActionBuilder(ActionSink sink)
	{
		this.sink = sink;
	}

	public ActionBuilder AppendText(string text)
	{
		this.sink.ajty(text);
		return this;
	}

	public ActionBuilder AppendFormat(string format, params object[] args)
	{
		this.sink.ajtz(format, args);
		return this;
	}

	/// <summary>
	/// Passes true to the sink's boolean overload first, then appends a closing string, so that
	/// order is kept in the output.
	/// </summary>
	public ActionBuilder Close()
	{
		this.sink.ajtz(true);
		this.AppendText(PdfNamedAction.b(";}\\", 9));
		return this;
	}

	/// <summary>
	/// Returns the sink rather than the builder, so no further builder calls can follow in the same
	/// chain.
	/// </summary>
	public ActionSink Finish()
	{
		this.AppendText(PdfNamedAction.b("ad&*", 19));
		return this.sink;
	}

	public ActionBuilder AppendValue(ActionValue value)
	{
		// The value goes through the sink's ActionValue overload, between two copies of one
		// delimiter.
		this.sink.ajty(PdfNamedAction.b("ÖÑ-", 18)).ajtz(value).ajty(PdfNamedAction.b("ÖÑ-", 18));
		return this;
	}

	public ActionBuilder AppendWrapped(ActionValue value)
	{
		this.sink.ajty(PdfNamedAction.b("ÊÍ6", 15)).ajtz(value).ajty(PdfNamedAction.b("ÊÍ6", 15));
		return this;
	}

	public ActionBuilder AppendQuoted(string text)
	{
		this.sink.ajty(PdfNamedAction.b("ñóøü", 4)).ajty(text).ajty(PdfNamedAction.b("ñóøü", 4));
		return this;
	}

	public ActionBuilder AppendNumber(float number)
	{
		// The float goes through the sink's numeric overload rather than being turned into text
		// here.
		this.sink.ajty(PdfNamedAction.b("ÆÃ0¼", 16)).ajtz(number).ajty(PdfNamedAction.b("ÆÃ0¼", 16));
		return this;
	}

	public ActionBuilder AppendEnclosed(string text)
	{
		this.sink.ajty(PdfNamedAction.b("ïíìþ", 8)).ajty(text).ajty(PdfNamedAction.b("ïíìþ", 8));
		return this;
	}

	public ActionBuilder AppendBracketed(string text)
	{
		this.sink.ajty(PdfNamedAction.b("ÚÝÜÎ", 4)).ajty(text).ajty(PdfNamedAction.b("ÚÝÜÎ", 4));
		return this;
	}

	public ActionBuilder AppendNamed(string text)
	{
		this.sink.ajty(PdfNamedAction.b("üýêø", 12)).ajty(text).ajty(PdfNamedAction.b("üýêø", 12));
		return this;
	}
}
