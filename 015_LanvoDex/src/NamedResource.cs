/*
 * Base for resources that take a numeric index from the render context when built. A resource with
 * a type also gets a name made of the type's prefix plus one more than the count already
 * registered for that type, and Key() builds its string from the index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using System;

internal abstract class NamedResource
{
    protected RenderContext context;

    protected string name;

    private int index;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Index()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Key()
    {
        return string.Format(this.index.ToString() + LanvoDex.Actions.PdfNamedAction.b("", 10), new object[0]);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasType()
    {
        return this.ResourceType() != PdfResourceType.None;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Name()
    {
        return this.name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual PdfResourceType ResourceType()
    {
        return PdfResourceType.None;
    }

    /// <summary>
    /// The constructor calls the virtual ResourceType and GenerateName before any derived
    /// constructor body runs, so overrides must not depend on fields a derived constructor sets.
    /// </summary>
    internal NamedResource(RenderContext context)
    {
        this.context = context;
        this.index = context.NextId();
        if (this.HasType())
        {
            this.name = this.GenerateName();
        }
    }

    internal virtual string GenerateName()
    {
        if (!this.HasType())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        // The count is read at construction, so a resource must be added to the registry before
        // the next one of its type is built. For example, with two fonts registered, a third gets
        // the font prefix followed by 3.
        return ResourceRegistry2.GetTypePrefix(this.ResourceType()) + (this.context.get_Secondary().CountOf(this.ResourceType()) + 1);
    }

    public abstract void WriteTo(XrefWriter writer);
}
