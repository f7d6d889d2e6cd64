/*
 * Pulls parse actions one at a time from a BaseSource and writes a text rendering of the parsed
 * markup to an HtmlEscapingWriter. Each Process call takes one action from NextAction and passes
 * it to HandleAction. Text runs are copied through the token's writer together with the shared
 * printState, some tag ids request a pending newline, suppress text or emit a tab, and end of file
 * writes a final CRLF and flushes. IsComplete runs one Process step while unfinished and reports
 * the end-of-file flag, Reset clears the flags for another run, and Dispose releases both source
 * and output.
 */
using System;

internal class PrettyPrinter : RtfConversionStep, CharBufferSink, IDisposable
{
    private bool endOfFile;
    private bool insideSpecialTag;
    /// <summary>
    /// Set by start tags with ids 31, 74, 75, 91 and 97 and cleared by their end tags; while it is
    /// set, Text actions write nothing.
    /// </summary>
    private bool suppressText;
    /// <summary>
    /// Passed by ref into each text run's WriteToWithMode so that call can read and update it; the
    /// listed tag ids set it to NewLinePending.
    /// </summary>
    private PrintState printState;
    private HtmlEscapingWriter output;
    private BaseSource source;
    /// <summary>
    /// Starts true and is not changed in this class, so tag 8 always updates insideSpecialTag.
    /// </summary>
    private bool trackSpecialTag = true;
    internal PrettyPrinter(BaseSource source, HtmlEscapingWriter output, System.IO.Stream outputStream, bool option, int capacity)
    {
        this.output = output;
        this.source = source;
        // Registers this instance as the source's sink before any action is read.
        this.source.AttachSink(this);
    }

    public bool HasPendingOutput()
    {
        return ((CharBufferSink)this.output).HasPendingOutput();
    }

    public void Flush()
    {
        ((CharBufferSink)this.output).Flush();
    }

    public override bool IsComplete()
    {
        if (!this.endOfFile)
        {
            this.Process();
        }
        return this.endOfFile;
    }

    private void HandleAction(ParseAction action)
    {
        // Fetches the current token before the switch, although the EndOfFile branch does not use
        // it.
        HtmlToken token = this.source.ActiveReader();
        switch (action)
        {
            case ParseAction.EndOfFile:
                // Writes the trailing CRLF and flushes before setting endOfFile, after which
                // Process and IsComplete do no further work.
                this.output.Write("\r\n");
                this.output.Flush();
                this.endOfFile = true;
                return;

            case ParseAction.Text:
                {
                    if (!this.suppressText)
                    {
                        PieceTable.Writer textWriter = token.GetWriter();
                        textWriter.WriteToWithMode((ITextSink)this.output, ref this.printState);
                    }
                    return;
                }

            case ParseAction.EncodingChange:
                {
                    // Only a CharStreamWriter can switch encoding, so for any other output the
                    // action is dropped; even then the new encoding is applied only when AutoFlush
                    // returns true.
                    CharStreamWriter encodingWriter = (object)this.output as CharStreamWriter;
                    if (encodingWriter != null)
                    {
                        int codePage = token.GetCodePage();
                        if (encodingWriter.AutoFlush())
                        {
                            encodingWriter.CurrentEncoding(CodePageLookup.GetEncodingByCodePage(codePage));
                        }
                    }
                    return;
                }

            case ParseAction.Tag:
                {
                    // A Tag action whose token is not a tag is skipped.
                    if (!token.IsTag())
                    {
                        return;
                    }
                    byte tagId = token.TagId();
                    // Tag 8 only records whether a start (true) or end (false) tag was seen and
                    // bypasses the switch below.
                    if (tagId == 8)
                    {
                        if (this.trackSpecialTag)
                        {
                            this.insideSpecialTag = !token.IsEndTag();
                        }
                        return;
                    }
                    switch (tagId)
                    {
                        case 11:
                        case 21:
                        case 23:
                        case 25:
                        case 26:
                        case 29:
                        case 30:
                        case 32:
                        case 35:
                        case 36:
                        case 37:
                        case 38:
                        case 41:
                        case 43:
                        case 46:
                        case 47:
                        case 48:
                        case 49:
                        case 50:
                        case 51:
                        case 53:
                        case 65:
                        case 67:
                        case 68:
                        case 69:
                        case 70:
                        case 78:
                        case 79:
                        case 80:
                        case 81:
                        case 83:
                        case 84:
                        case 92:
                        case 100:
                        case 101:
                        case 102:
                        case 105:
                        case 107:
                        case 109:
                        case 112:
                            // Start and end tags alike set the newline request, which reaches the
                            // next text run through printState.
                            this.printState = PrintState.NewLinePending;
                            break;

                        case 31:
                        case 74:
                        case 75:
                        case 91:
                        case 97:
                            // Suppression is not nested: an end tag of any of these ids clears it
                            // even if another of them is still open.
                            this.suppressText = !token.IsEndTag();
                            break;

                        case 103:
                        case 106:
                            // Only start tags emit a tab; end tags write nothing.
                            if (!token.IsEndTag())
                            {
                                this.output.Write("\t");
                            }
                            break;
                    }
                    return;
                }

            default:
                return;
        }
    }

    /// <summary>
    /// Flushes the output and clears the flags but leaves printState as it was, so a pending
    /// newline carries over into the next run.
    /// </summary>
    public void Reset()
    {
        ((CharBufferSink)this.output).Flush();
        this.endOfFile = false;
        this.suppressText = false;
        this.insideSpecialTag = false;
    }

    public override void Process()
    {
        if (this.endOfFile)
        {
            return;
        }
        // Exactly one action is handled per call; None means nothing is ready, so the call returns
        // without changing state.
        ParseAction action = this.source.NextAction();
        if (action == ParseAction.None)
        {
            return;
        }
        this.HandleAction(action);
    }

    /// <summary>
    /// Disposes the source before the output, then nulls both so a second Dispose call skips them.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (null != this.source)
        {
            ((IDisposable)this.source).Dispose();
        }
        if (null != this.output)
        {
            ((IDisposable)this.output).Dispose();
        }
        source = null;
        output = null;
        GC.SuppressFinalize(this);
    }
}
