/*
 * Converts a token stream into an ElementWriter, one item per call. Begin opens the text and
 * resets progress. After that, IsComplete or Process each read one item from the TokenReader and
 * pass it to ProcessStep until the end of the document. A non-terminal writer owns its output: it
 * discards earlier output, frames the body with the resource's description and message sections,
 * and disposes the output with the reader. A terminal writer only flushes pending output at the
 * end.
 */
using System;
internal class NodeWriter : RtfConversionStep, System.IDisposable {
    protected bool isTerminal;
    protected bool isFinished;
    protected ResourceBase node;
    protected int start;
    protected int end;
    protected int position;
    protected ElementWriter output;
    protected bool hasPending;
    protected TokenReader document;
    protected int pending;
    private bool headerWritten;
    protected bool isRoot;
    public NodeWriter(TokenReader reader, ElementWriter writer, ResourceBase resource, bool terminal, bool root) {
        isRoot = root;
        isTerminal = terminal;
        output = writer;
        document = reader;
        // Only a non-terminal writer keeps the resource, so a terminal writer never writes
        // description or message sections.
        if (!isTerminal)
            node = resource;
    }
    /// <summary>
    /// Runs at most one Process step per call, so callers poll until it returns true.
    /// </summary>
    public override bool IsComplete() {
        if (!isFinished)
            Process();
        return isFinished;
    }
    public void Begin(string text) {
        document.Open(text);
        isFinished = false;
        start = 0;
        position = 0;
        pending = 0;
        end = 0;
        hasPending = false;
        headerWritten = false;
    }
    private void WriteSourceView(FallbackSourceView view) {
        PieceTable.Walker walker = view.WalkerView.AsWalker;
        while (walker.HasMoreText()) {
            TextBufferCursor cursor = walker.Chars();
            // Tokens carrying this flag value are laid out by kind: spaces reflow the line, and
            // tabs align to a column taken from the token length.
            if (cursor.Flags == 16777216u) {
                TokenFlags kind = cursor.CurrentKind;
                if (kind == TokenFlags.Space || kind == TokenFlags.BreakingSpace) {
                    output.ReflowLine(cursor.ComputeLength());
                } else if (kind == TokenFlags.NewLine) {
                    output.WriteLineBreak();
                } else if (kind == TokenFlags.Tab) {
                    output.AlignTo(cursor.ComputeLength());
                } else if (kind == TokenFlags.NonBreakingSpace) {
                    // Non-breaking spaces become literal spaces, except in a root writer, where
                    // they reflow like ordinary spaces.
                    if (!isRoot)
                        output.AddSpaces(cursor.ComputeLength());
                    else
                        output.ReflowLine(cursor.ComputeLength());
                } else if (kind == TokenFlags.Text) {
                    output.WriteChars(cursor.Buffer, cursor.Offset, cursor.Length, default(CharsetKind));
                }
            } else if (cursor.Flags == 167772160u) {
                // Amount is narrowed to ushort before widening to int, so the depth passed on lies
                // between 0 and 65535.
                output.SetDepth((int)((ushort)cursor.Amount));
            }
        }
    }
    protected void ProcessStep(ISourceItem item) {
        // The header is written once, before the first item of any kind, so even an empty document
        // gets BeginBody.
        if (!headerWritten) {
            if (!isTerminal) {
                output.Discard();
                if (node != null && node.HasDescription)
                    node.WriteSection(true, output);
            }
            output.BeginBody(0);
            headerWritten = true;
        }
        switch (item) {
        case ISourceItem.EndOfDocument:
            if (!isTerminal) {
                if (node != null && node.HasMessage) {
                    if (!output.IsAtLineStart)
                        output.WriteLineBreak();
                    node.WriteSection(false, output);
                }
                output.WriteBufferedText();
            } else {
                output.FlushPending();
            }
            isFinished = true;
            break;
        case ISourceItem.Text:
            WriteSourceView(document.CurrentView());
            break;
        case ISourceItem.EncodingChange:
            if (!isTerminal && output.HasEncoding) {
                // The code page number is carried in the length of the current view, not in its
                // text.
                int codePage = document.CurrentView().Length;
                output.Encoding = CodePageLookup.GetEncodingByCodePage(codePage);
            }
            break;
        }
    }
    public override void Process() {
        ISourceItem item;
        if (!isFinished) {
            item = document.ReadItem();
            if (item != ISourceItem.None)
                ProcessStep(item);
        }
    }
    void System.IDisposable.Dispose() {
        if (document != null)
            ((System.IDisposable)document).Dispose();
        // Clearing the fields afterwards makes a repeated disposal do nothing.
        if (!isTerminal) {
            if (output != null)
                ((System.IDisposable)output).Dispose();
        }
        document = null;
        output = null;
        GC.SuppressFinalize(this);
    }
}
