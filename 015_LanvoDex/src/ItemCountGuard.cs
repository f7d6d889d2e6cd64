/*
 * Answers depth checks on a wrapped PostScriptStack by comparing its Count with a minimum.
 */
using System;

internal class ItemCountGuard
{
    private PostScriptStack stack;

    public ItemCountGuard(PostScriptStack stack)
    {
        this.stack = stack;
    }

    public bool HasItems()
    {
        return this.stack.Count() > 0;
    }

    public bool HasAtLeastTwo()
    {
        return this.HasAtLeast(2);
    }

    /// <summary>
    /// A count of zero or less always passes.
    /// </summary>
    public bool HasAtLeast(int count)
    {
        return this.stack.Count() >= count;
    }
}
