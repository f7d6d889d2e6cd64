/*
 * Hands out the source's names in round-robin order, starting again at the first after the last;
 * the index argument is ignored.
 */
using System;

internal partial class NameListProvider : ItemProviderBase
{
    public NameListProvider(ItemSource source)
    : base(source)
    {
    }

    public override string GetNext(int index)
    {
        if (this.GetSource().GetNames().Count == 0)
        {
            // An empty list yields an empty string and leaves the position unchanged.
            return string.Empty;
        }
        string result = this.GetSource().GetNames()[this.position];
        this.position++;
        if (this.position == this.GetSource().GetNames().Count)
        {
            // With three names, successive calls return names 0, 1, 2, 0 and so on.
            this.position = 0;
        }
        return result;
    }
}
