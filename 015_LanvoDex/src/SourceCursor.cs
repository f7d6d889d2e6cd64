/*
 * Holds a position in an ItemSource and the value read there; Advance moves Index forward one step
 * and then reloads CurrentValue from the new index.
 */
using System;

internal class SourceCursor
{
    public int Index;

    public ItemSource Source;

    public int CurrentValue;

    public SourceCursor(ItemSource A_0, int A_1, int A_2)
    {
        this.Source = A_0;
        this.Index = A_1;
        this.CurrentValue = A_2;
    }

    public bool HasMore()
    {
        return this.Source.GetCount() <= this.Index;
    }

    public void Advance()
    {
        this.Index++;
        this.CurrentValue = this.Source.GetValueAt(this.Index);
    }
}
