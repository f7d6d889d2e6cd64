/*
 * Base for nodes that own children. AddChild keeps non-null children in insertion order and makes
 * itself their parent. Accept calls ndr on the render context's xuy() with the lazily created
 * context, and feeds each child's Accept result to hvi on the subclass's CreateResult. The
 * matching nds sits in finally, so it runs even if a child throws.
 */
using System.Collections;

internal abstract class ContainerNode2 : EffectNodeBase
{
    private ScalableElement context;
    
    internal System.Collections.ArrayList  Children()
    {
        return children;
    }

    public override Element2  GetContext()
    {
        if (context == null)
        {
            context = new ScalableElement();
        }
        
        return context;
    }

    internal void  SetContext(ScalableElement  value)
    {
        context = value;
    }

    public override PathElement2 Accept(RenderContext3  renderContext)
    {
        renderContext.xuy().ndr(GetContext());

        try
        {
            ChartElement  result = CreateResult();
            foreach (TreeNode2 child in Children())
            {
                PathElement2  element = child.Accept(renderContext);
                result.hvi(element);
            }

            return result;
        }
        finally
        {
            renderContext.xuy().nds();
        }
    }

    protected abstract ChartElement CreateResult();

    private readonly ArrayList  children = new ArrayList();

    internal void  AddChild(TreeNode2  child)
    {
        if (child == null)
        {
            return;
        }

        children.Add(child);
        child.SetParent(this);
    }
}
