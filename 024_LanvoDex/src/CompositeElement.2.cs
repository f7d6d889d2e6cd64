/*
 * Holds an ordered list of child elements and exports them as one group. Each child's own
 * ExportChildren result is added in the order AddChild received the children, so nested composites
 * export recursively. A graphics state is created on first request and reused after that.
 */
using System.Collections;

internal class CompositeElement : ExportableElement
{
    private ArrayList children;
    private GraphicsState2 state;

    public override ExportResult ExportChildren(ExportContext context)
    {
        ElementGroup2 group = new ElementGroup2();
        // Enumerating the ArrayList throws InvalidOperationException if a child calls AddChild on
        // this element during its export.
        foreach (ExportableElement child in this.children)
        {
            group.emw(child.ExportChildren(context));
        }
        // The same chain on the context is invoked twice, after every child has been exported.
        context.xjy().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c();
        context.xjy().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c();
        return group;
    }

    public override GraphicsState2 GetCurrentState()
    {
        // The state is created lazily, and later calls return the same instance, so changes made
        // to it persist.
        if (this.state == null)
        {
            this.state = new GraphicsState2();
        }
        return this.state;
    }

    internal void AddChild(ExportableElement child)
    {
        this.children.Add(child);
    }

    public CompositeElement()
    {
        // The list exists from construction, so AddChild and ExportChildren never see null, and an
        // element with no children exports an empty group.
        this.children = new ArrayList();
    }
}
