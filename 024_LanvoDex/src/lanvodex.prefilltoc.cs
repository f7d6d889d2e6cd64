/*
 * Forwards resolution and evaluation to whichever node the context's reference points at, and
 * offsets a result's alpha by the filter argument scaled to the 0–255 byte range.
 */
using System;

internal class ForwardingNode : RenderNode, IDispatchable
{
    #region Methods (4) 

    // Public Methods (4) 

    public override RenderResult2 Resolve(RenderContext3 context)
    {
        // The target is looked up again on every call, so each context follows its own reference.
        RenderNode target = context.GetReference().ResolveNode(context);
        return target.Resolve(context);
    }

    public override void Paint(Painter painter)
    {
    }

    public override RenderNode CreateInstance()
    {
        return new ForwardingNode();
    }

    public override RenderResult Evaluate(RenderContext3 context)
    {
        RenderNode target = context.GetReference().ResolveNode(context);
        return target.Evaluate(context);
    }

    #endregion Methods 
}

internal class OpacityFilter : Filter
{
    #region Methods (2) 

    // Public Methods (1) 

    public override RenderResult Apply(RenderResult source)
    {
        // For example, argument 0.5 adds 255 × 0.5 = 127.5, rounded by MathUtil.Round, to the
        // source alpha.
        return new RenderResult(source.GetAlpha() + MathUtil.Round(Convert.ToDouble(255) * GetArgument().GetNumber()), source);
    }

    // Protected Methods (1) 

    protected override Filter CreateInstance()
    {
        return new OpacityFilter();
    }

    #endregion Methods 
}
