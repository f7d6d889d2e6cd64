/*
 * Wraps one EffectParams value as a node. The Content getter substitutes a DefaultEffectParams
 * when none is set, and Build, Assign, Clone and Convert all read through that getter, so each of
 * them creates the default on first use.
 */
using System;

internal class ContentNode : Node, INodeCopy
{
    private EffectParams content;

    public ContentNode()
    {
    }
    public ContentNode(EffectParams content)
    {
        this.content = content;
    }
    public EffectParams Content
    {
        get
        {
            if (this.content == null)
            {
                this.content = new DefaultEffectParams();
            }
            return this.content;
        }
        set { this.content = value; }
    }
    public override IWrapper Build(ConverterContext context)
    {
        ConvertedNode node = this.Convert(context);
        return new NodeWrapper(node);
    }
    public override void Assign(EffectParams value)
    {
        this.Content.CopyFrom(value);
    }
    public override Node Clone()
    {
        ContentNode copy = new ContentNode();
        copy.Content = this.Content.Clone();
        return copy;
    }
    public override ConvertedNode Convert(ConverterContext context)
    {
        // The document and settings come from the context; Build wraps this same result in a
        // NodeWrapper.
        return this.Content.ToNode(context.Document(), context.Settings());
    }
}
