/*
 * Pulls items from a token reader one per step and writes their text runs to a rich-text writer
 * until the reader reports end of file. IsComplete drives the work: each call made while Done is
 * false runs one Process step, so callers poll it until it returns true. Emit(string) passes text
 * to the reader and clears Done so that polling resumes.
 */
using System;

/// <summary>
/// Writes the text runs read from a token reader as rich text.
/// </summary>
internal class RtfTextConverter : RtfConversionStep, IDisposable
{
    internal bool Done;
    internal TextEncodingWriter Writer;
    internal TokenReader Reader;

    internal RtfTextConverter(TokenReader reader, TextEncodingWriter writer)
    {
        Writer = writer;
        Reader = reader;
    }

    public override bool IsComplete()
    {
        if (!Done)
        {
            Process();
        }
        return Done;
    }

    internal void Emit(string text)
    {
        Reader.lhi(text);
        Done = false;
    }

    internal void Emit(ISourceItem item)
    {
        // End of file is the only item that sets Done; every other non-Text item is skipped, and
        // the next step reads on.
        if (item == ISourceItem.EndOfFile)
        {
            Done = true;
            return;
        }
        if (item != ISourceItem.Text)
        {
            return;
        }

        PieceTable.Walker walker = Reader.lhj().WalkerView().AsWalker();
        while (walker.HasMoreText())
        {
            TextBufferCursor cursor = walker.Chars();
            // Only runs carrying exactly this flag value are written; any other run is skipped.
            if (cursor.Flags() != 16777216u)
            {
                continue;
            }

            switch (cursor.CurrentKind())
            {
                case TokenFlags.Space:
                case TokenFlags.Padding:
                    // Each unit of the run's length becomes its own space write, so a run of
                    // length 3 writes three spaces.
                    for (int i = 0; i < cursor.ComputeLength(); i++)
                    {
                        Writer.WriteLine(" ");
                    }
                    break;

                case TokenFlags.LineBreak:
                    Writer.WriteText("\\line\r\n", false);
                    break;

                case TokenFlags.Tab:
                    for (int i = 0; i < cursor.ComputeLength(); i++)
                    {
                        Writer.WriteText("\\tab", true);
                    }
                    break;

                case TokenFlags.NonBreakingSpace:
                    for (int i = 0; i < cursor.ComputeLength(); i++)
                    {
                        Writer.WriteLine("\u00A0");
                    }
                    break;

                case TokenFlags.Text:
                    Writer.WriteChars(cursor.Buffer(), cursor.Offset(), cursor.Length());
                    break;
            }
        }
    }

    public override void Process()
    {
        if (Done)
        {
            return;
        }
        ISourceItem item = Reader.lhh();
        // A None item leaves Done false, so the next IsComplete call reads again.
        if (item == ISourceItem.None)
        {
            return;
        }
        Emit(item);
    }

    void IDisposable.Dispose()
    {
        if (Reader != null)
        {
            ((IDisposable)Reader).Dispose();
        }
        Reader = null;
        Writer = null;
        GC.SuppressFinalize(this);
    }
}
