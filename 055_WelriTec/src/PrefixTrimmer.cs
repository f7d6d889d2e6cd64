/*
 * Removes a configured leading string from values.
 */
using System;
using System.Collections.Generic;

internal class PrefixTrimmer : PathTransformer
{
    private string prefix;

    public PrefixTrimmer(string prefix) { this.prefix = prefix; }

    public string RemovePrefix(string value)
    {
        if (prefix == null)
        {
            return value;
        }
        // Only one leading occurrence goes: prefix "a/" turns "a/a/b" into "a/b".
        if (value.StartsWith(prefix))
        {
            return value.Remove(0, prefix.Length);
        }
        return value;
    }
}
