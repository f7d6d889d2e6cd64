using System;
using RenvoNex.Implementation.IO.Rtf;

internal partial class SubdocumentWriter : MessageReader, IDisposable
{
	private MessageReader inner;

	private int subdocumentCount;

	private HtmlEscapingWriter output;

	private FontNameLookup source;

    internal SubdocumentWriter(FontNameLookup source, HtmlEscapingWriter output, RtfMessageWriter writerFactory)
    {
        this.source = source;
        this.output = output;
        suq = writerFactory;
    }

	/// <summary>
	/// Until a writer is chosen, each call runs one selection pass and reports no more content.
	/// </summary>
	public override bool HasMoreContent()
    {
        if (inner != null)
        {
            return inner.HasMoreContent();
        }

        Process();
        return false;
    }

	/// <summary>
	/// Returns with no writer at token 0 or when kfc(false) fails; a later Process call resumes the
	/// scan.
	/// </summary>
	private void SelectWriter()
    {
        while (true)
        {
            if (source.tp())
            {
                ushort token = source.ub();
                if (token == 0)
                {
                    return;
                }

                if (token == 8192)
                {
                    // The first 8192 token passes without a writer; later ones pick plain output.
                    // The counter is shared with 20480 tokens.
                    int previous = subdocumentCount++;
                    if (previous != 0)
                    {
                        StartWriter(RtfEncapsulation.None);
                    }
                    return;
                }

                if (token == 20480)
                {
                    int depth = subdocumentCount++;
                    // Once more than ten such tokens were counted before this one, plain output is
                    // forced.
                    if (depth > 10)
                    {
                        StartWriter(RtfEncapsulation.None);
                        return;
                    }

                    // 291 gives HTML only when tu() is at least 1; 328 gives text; any other value
                    // leaves no writer, so scanning continues on the next call.
                    if (source.tt() == 291)
                    {
                        if (source.tu() < 1)
                        {
                            StartWriter(RtfEncapsulation.None);
                        }
                        else
                        {
                            StartWriter(RtfEncapsulation.Html);
                        }
                        return;
                    }

                    if (source.tt() == 328)
                    {
                        StartWriter(RtfEncapsulation.Text);
                    }
                    return;
                }

                // Any other nonzero token falls back to plain output.
                StartWriter(RtfEncapsulation.None);
                return;
            }

            if (source.tw())
            {
                StartWriter(RtfEncapsulation.None);
                return;
            }

            if (!source.kfc(false))
            {
                return;
            }
        }
    }

	private void StartWriter(RtfEncapsulation encapsulation)
    {
        source.kfg();
        // Once inner is set, Process and HasMoreContent only forward to it and selection never
        // runs again.
        inner = suq.BuildWriter(encapsulation, source, output);
    }

	public override void Process()
    {
        if (inner != null)
        {
            inner.Process();
        }
        else
        {
            SelectWriter();
        }
    }

	void IDisposable.Dispose()
    {
        IDisposable disposableSource = source as IDisposable;
        if (disposableSource != null)
        {
            disposableSource.Dispose();
        }

        if (output != null)
        {
            ((IDisposable)output).Dispose();
        }

        source = null;
        output = null;
        GC.SuppressFinalize(this);
    }
}
