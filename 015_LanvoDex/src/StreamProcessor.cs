/*
 * Chooses a concrete processor from the runtime type of the run, then binds it to that run and
 * stream before returning it.
 */
using System.IO;
using LanvoDex.Actions;

internal abstract class StreamProcessor
{
    protected ITextRun Owner;
    protected Stream Source;

    public abstract void Process();

    public static StreamProcessor Create(ITextRun run, Stream stream)
    {
        StreamProcessor processor = null;
        // The type tests run in order, so a run that matches more than one type gets the first
        // match; a run that matches none throws FontException3.
        if (run is SyncedPageWrapper)
        {
            processor = new EntryMerger();
        }
        else if (run is OpenTypeFace)
        {
            processor = new FontSubsetWriter();
        }
        else if (run is DocumentFont)
        {
            processor = new EexecFontWriter();
        }
        else if (run is PdfFont2)
        {
            processor = new ResourceLoader();
        }
        else
        {
            throw new FontException3(PdfNamedAction.b("", 19));
        }
        processor.Owner = run;
        processor.Source = stream;
        return processor;
    }
}
