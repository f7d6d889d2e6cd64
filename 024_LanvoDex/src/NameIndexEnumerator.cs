/*
 * Returns names from rtz().xzr() in rotation and ignores the index argument.
 */
using System;

internal partial class NameIndexEnumerator : NameEnumeratorBase
{
    public NameIndexEnumerator(NameSource source) : base(source)
    {
    }

    public override string __n5feceb66ffc86f38d952786c(int index)
    {
        // An empty list returns an empty string and does not advance currentIndex.
        if (this.rtz().xzr().Count == 0)
        {
            return string.Empty;
        }
        string result = this.rtz().xzr()[this.currentIndex];
        this.currentIndex++;
        // The index wraps to zero after the last name, so three names come back in the order 0, 1,
        // 2, 0, and so on.
        if (this.currentIndex == this.rtz().xzr().Count)
        {
            this.currentIndex = 0;
        }
        return result;
    }
}
