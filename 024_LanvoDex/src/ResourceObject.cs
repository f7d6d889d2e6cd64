/*
 * Base class for objects that take a number from their owner's NextVersion when they are built. An
 * object whose ResourceType is not None also gets a name: the type's prefix plus the host's
 * current count for that type plus one. Subclasses override ResourceType and implement Emit.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal abstract class ResourceObject
{
    protected HostAdapterOwner owner;

    protected string resourceName;

    private int index;

    internal ResourceObject(HostAdapterOwner host)
    {
        owner = host;
        index = host.NextVersion();
        // ResourceType is virtual and called from this constructor, so an override runs before the
        // subclass constructor body and cannot rely on fields set there.
        if (HasResource())
        {
            resourceName = BuildResourceName();
        }
    }

    internal int Index()
    {
        return index;
    }

    internal string IndexKey()
    {
        return string.Format(index.ToString() + LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    internal bool HasResource()
    {
        return ResourceType() != PdfResourceType.None;
    }

    internal string ResourceName()
    {
        return resourceName;
    }

    internal virtual PdfResourceType ResourceType()
    {
        return PdfResourceType.None;
    }

    internal virtual string BuildResourceName()
    {
        if (!HasResource())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        string text = PdfResourceManager.GetResourceTypePrefix(ResourceType());
        // A count of 2, for example, gives the prefix followed by 3. The name is only built here;
        // nothing is registered with the host.
        int num = owner.HostResources().GetResourceCount(ResourceType()) + 1;
        return text + num;
    }

    public abstract void Emit(ContentWriter writer);
}
