/*
 * Walks a PageTable by index and keeps the value read at the current index. Advance steps once and
 * reads the next value from Source.dmb, and IsExhausted turns true once Index reaches
 * Source.dlu().
 */
using System;

internal class IndexCursor
{

    public Int32 Index;
    public PageTable Source;
    public Int32 Value;

    public IndexCursor(PageTable source, Int32 index, Int32 value)
    {
        this.Source = source;
        this.Index = index;
        this.Value = value;
    }

    public bool IsExhausted()
    {
        return this.Source.dlu() <= this.Index;
    }

    public void Advance()
    {
        this.Index++;
        this.Value = this.Source.dmb(this.Index);
    }
}
