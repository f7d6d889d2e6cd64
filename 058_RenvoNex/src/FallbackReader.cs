using System;

/// <summary>
/// ParserOptions' RTF -> HTML reader for auto-detect without a usable block stream ("defers the choice to a fallback
/// reader"). No copy holds it; plainest form its callers allow (assumed): with no block stream to report the
/// encapsulation, the RTF is read as plain RTF - the options' own ParseStream with RtfEncapsulation.None (the
/// BytecodeCompiler path, the options' header/footer channel included), built on the first step.
/// </summary>
internal class FallbackReader : ParseResult, IDisposable
{
	private BlockDecoder decoder;

	private readonly MarkupWriterBase writer;

	private readonly ParserOptions options;

	private ParseResult inner;

	internal FallbackReader(BlockDecoder decoder, MarkupWriterBase writer, ParserOptions options)
	{
		this.decoder = decoder;
		this.writer = writer;
		this.options = options;
	}

	private ParseResult Inner()
	{
		if (inner == null)
		{
			inner = options.ParseStream(RetryPolicy2.None, decoder, writer);
		}
		return inner;
	}

	public override bool IsComplete()
	{
		return Inner().IsComplete();
	}

	public override void Process()
	{
		Inner().Process();
	}

	public void Dispose()
	{
		IDisposable disposable = inner as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		inner = null;
		decoder = null;
	}
}
