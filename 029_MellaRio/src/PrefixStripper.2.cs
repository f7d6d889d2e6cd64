/*
 * Removes the prefix once from the start of text, returning text unchanged when the prefix is null
 * or absent.
 */
using System;

internal class PrefixStripper : TextProcessor
{
    private string prefix;

    public PrefixStripper(string prefix)
    {
        this.prefix = prefix;
    }

    public string __n5feceb66ffc86f38d952786c(string text)
    {
        string str = text;
        if ((this.prefix != null) && text.StartsWith(this.prefix))
        {
            str = text.Remove(0, this.prefix.Length);
        }
        return str;
    }
}
