/*
 * Binds a context and a cursor over a page table, and MoveTo calls OnSeek for each run of
 * consecutive entries whose value equals the one given. Attach must be called before MoveTo.
 */
using System;

internal abstract class PageIterator
{
    private DocumentContext5 context;
    private IndexCursor cursor;

    protected PageIterator()
    {
    }

    protected abstract void OnSeek(DocumentContext5 context, System.Int32 index);

    internal void Attach(DocumentContext5 context, PageTable table, System.Int32 start)
    {
        this.context = context;
        this.cursor = table.dly(start);
    }
    internal System.Int32 GetCurrentIndex() => this.cursor.Value;

    internal void MoveTo(System.Int32 value)
    {
        // The loop stops at the first differing value or at exhaustion, and OnSeek still runs for
        // the entry where exhaustion is found.
        while (this.cursor.Value == value)
        {
            this.OnSeek(this.context, this.cursor.Index);
            if (this.cursor.IsExhausted())
            {
                return;
            }
            this.cursor.Advance();
        }
    }
}
