/*
 * Answers count questions about a PostScriptStack by comparing stack.Count() with a threshold:
 * above zero, at least two, or at least any given number.
 */
using System.Windows;
using System.Windows.Controls;

internal class PageCountChecker
{
    private PostScriptStack stack;

    public PageCountChecker(PostScriptStack stack)
    {
        this.stack = stack;
    }

    public bool HasAny()
    {
        return stack.Count() > 0;
    }
    public bool HasAtLeastTwo()
    {
        return HasAtLeast(2);
    }
    public bool HasAtLeast(int count)
    {
        return stack.Count() >= count;
    }
}
