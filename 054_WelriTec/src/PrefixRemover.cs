/*
 * Cuts the given prefix from the start of a string; a null prefix or no match returns the string
 * unchanged.
 */
using System;

/// <summary>
/// 去除字符串开头的指定前缀
/// </summary>
internal class PrefixRemover : IStringTransformer
{
    private string prefix;

    public PrefixRemover(string prefix)
    {
        this.prefix = prefix;
    }

    public string Transform(string value)
    {
        return prefix == null || !value.StartsWith(prefix) ? value : value.Remove(0, prefix.Length);
    }
}
