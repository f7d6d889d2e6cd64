/*
 * Pulls tokens one at a time from a BodyWriter and turns them into calls on an HtmlBodyConverter,
 * emitting a start sequence before the first token and a closing sequence at end of file. In
 * non-inline mode a HeaderFooterWriterBase adds header text at the start and footer text at the
 * end, and the sink is disposed with the parser; in inline mode the header and footer are skipped.
 * IsComplete and ProcessTokens advance by at most one token per call, and Reset reloads the token
 * source and clears all progress so the same instance can parse new text.
 */
using System;
internal class PlainTextParser : MessageReader, IDisposable
{

    protected bool isInline;
    protected bool Done;
    protected HeaderFooterWriterBase Encoding;
    protected int LineCount;
    protected int ColumnCount;
    protected int Depth;
    protected HtmlBodyConverter Sink;
    protected bool HasPending;
    protected BodyWriter Tokens;
    protected int NestLevel;
    bool started;

    protected bool KeepWhitespace;

    public PlainTextParser(BodyWriter tokens, HtmlBodyConverter sink, HeaderFooterWriterBase headerFooter, bool inline, bool keepWhitespace)
    {
        KeepWhitespace = keepWhitespace;
        isInline = inline;
        Sink = sink;
        Tokens = tokens;

        // The header/footer writer is kept only outside inline mode, so Encoding stays null when
        // inline and every header and footer check skips.
        if (!isInline)
        {
            Encoding = headerFooter;
        }
    }

    public override bool IsComplete()
    {
        // Each call advances at most one token, so callers poll until this returns true.
        if (!Done)
        {
            ProcessTokens();
        }
        return Done;
    }

    public void Reset(string text)
    {
        Tokens.ivj(text);
        Done = false;
        LineCount = 0;
        Depth = 0;
        NestLevel = 0;
        ColumnCount = 0;
        HasPending = false;
        // Clearing started makes the next token emit the start sequence and header again.
        started = false;
    }

    void WriteText(TextRun run)
    {
        CharHelper.TextRun source = run.hta();
        CharHelper.TextRun pieces = source.huo();

        while (pieces.hup())
        {
            TextData piece = pieces.hun();

            // Pieces whose bqe() matches neither value are skipped.
            if (piece.bqe() == 16777216u)
            {
                RenvoNex.Implementation.IO.RunTextType runType = piece.bpv();

                // This comparison splits run types into two groups that are checked separately; a
                // type not listed in its group produces no sink call.
                if ((uint)runType > 402653184u)
                {
                    if (runType == RenvoNex.Implementation.IO.RunTextType.LastWhitespace)
                    {
                        Sink.sel(piece.bqg());
                    }
                    else if (runType == RenvoNex.Implementation.IO.RunTextType.Nbsp)
                    {
                        // Unless whitespace is kept, a non-breaking space goes to sej; otherwise
                        // it is written through sel like an ordinary space.
                        if (!KeepWhitespace)
                        {
                            Sink.sej(piece.bqg());
                        }
                        else
                        {
                            Sink.sel(piece.bqg());
                        }
                    }
                    else if (runType == RenvoNex.Implementation.IO.RunTextType.Last)
                    {
                        Sink.sej(piece.bqa(), piece.bqb(), piece.bqc(), RenvoNex.Implementation.IO.Plain.TextMapping.Variant);
                    }
                }
                else
                {
                    if (runType == RenvoNex.Implementation.IO.RunTextType.Space)
                    {
                        Sink.sel(piece.bqg());
                    }
                    else if (runType == RenvoNex.Implementation.IO.RunTextType.NewLine)
                    {
                        Sink.sek();
                    }
                    else if (runType == RenvoNex.Implementation.IO.RunTextType.Tabulation)
                    {
                        Sink.__n4b227777d4dd1fc61c6f884f(piece.bqg());
                    }
                }
            }
            else if (piece.bqe() == 167772160u)
            {
                // The cast keeps only the low 16 bits of bqh(), so 65601 becomes 65.
                Sink.seg((int)(ushort)piece.bqh());
            }
        }
    }

    protected void WriteToken(RenvoNex.Implementation.IO.Plain.PlainTokenId token)
    {
        if (!started)
        {
            if (!isInline)
            {
                Sink.sei();
                if (Encoding != null && Encoding.HasHeaderText())
                {
                    Encoding.__n5feceb66ffc86f38d952786c(true, Sink);
                }
            }
            Sink.__nef2d127de37b942baad06145(0);
            started = true;
        }

        switch (token)
        {
            case RenvoNex.Implementation.IO.Plain.PlainTokenId.EndOfFile:
                if (!isInline)
                {
                    if (Encoding != null && Encoding.HasFooterText())
                    {
                        // A line break is added before the footer only when sem() reports false.
                        if (!Sink.sem())
                        {
                            Sink.sek();
                        }
                        Encoding.__n5feceb66ffc86f38d952786c(false, Sink);
                    }
                    Sink.sef();
                }
                else
                {
                    Sink.see();
                }
                Done = true;
                return;
            case RenvoNex.Implementation.IO.Plain.PlainTokenId.Text:
                WriteText(Tokens.ivk());
                return;
            case RenvoNex.Implementation.IO.Plain.PlainTokenId.EncodingChange:
                // Encoding changes are applied only outside inline mode and only when sel()
                // returns true; the code page number comes from the current text run.
                if (!isInline && Sink.sel())
                {
                    int codePage = Tokens.ivk().hsv();

                    Sink.seh(CodePageInfo.GetEncoding(codePage));
                }
                return;
        }
    }

    public override void ProcessTokens()
    {
        if (Done)
        {
            return;
        }
        RenvoNex.Implementation.IO.Plain.PlainTokenId token = Tokens.ivi();
        // A default token means none is available yet, so nothing is written and Done stays false.
        if (token == default(RenvoNex.Implementation.IO.Plain.PlainTokenId))
        {
            return;
        }
        WriteToken(token);
    }

    void IDisposable.Dispose()
    {
        if (Tokens != null)
        {
            ((IDisposable)Tokens).Dispose();
        }
        // In inline mode the sink is left undisposed.
        if (!isInline && Sink != null)
        {
            ((IDisposable)Sink).Dispose();
        }
        Tokens = null;
        Sink = null;
        GC.SuppressFinalize(this);
    }
}
