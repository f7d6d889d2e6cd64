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

    public bool HasAtLeast(int count)
    {
        return this.stack.Count() >= count;
    }

    // the names the char-string interpreter ContentRenderer (ContentRenderer.4.cs) checks its operands by
    public bool HasOperand()
    {
        return this.HasItems();
    }

    public bool HasTwoOperands()
    {
        return this.HasAtLeastTwo();
    }

    public bool HasOperands(int count)
    {
        return this.HasAtLeast(count);
    }
}
