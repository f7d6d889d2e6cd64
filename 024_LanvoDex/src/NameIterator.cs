/*
 * Returns the source's names in round-robin order and ignores the requested index. The position
 * persists between calls and wraps to zero after the last name.
 */
using System;

internal class NameIterator : NameIteratorBase
{
    private int position;

    public NameIterator(NameSource source) : base(source)
    {
    }

    public override string GetName(int index)
    {
        if (this.Source().Names().Count == 0)
        {
            return string.Empty;
        }
        string str = this.Source().Names()[this.position];
        this.position++;
        if (this.position == this.Source().Names().Count)
        {
            this.position = 0;
        }
        return str;
    }
}
