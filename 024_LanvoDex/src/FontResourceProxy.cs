/*
 * Wraps an attached font resource, forwarding name, family, style, full name, parent and character
 * map requests to it, while keeping its own default root, context and snapshot. Resolve passes a
 * query to the base lookup only when the default root contains it. Cleared, added and removed
 * notifications change the context inside a BeginUpdate/EndUpdate pair, keyed by the name
 * GetKeyName derives from the query. Attach supplies the source that the forwarding getters read.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Font.Common;

internal partial class FontResourceProxy : ResourceBase, IRootedResource, INotifier, IReleasable, IResourceProxy
{
    [SpecialName]
    public override string GetName()
    {
        while (true)
        {
            return source.GetName();
        }
    }

    [SpecialName]
    public override string GetFamilyName()
    {
        while (true)
        {
            return source.GetFamilyName();
        }
    }

    [SpecialName]
    public override FontStyle GetStyle()
    {
        while (true)
        {
            return source.GetStyle();
        }
    }

    [SpecialName]
    public override string GetFullName()
    {
        while (true)
        {
            return source.GetFullName();
        }
    }

    [SpecialName]
    public override Parent GetParent()
    {
        while (true)
        {
            return source.GetParent();
        }
    }

    [SpecialName]
    public override CharMap GetCharMap()
    {
        while (true)
        {
            return source.GetCharMap();
        }
    }

    [SpecialName]
    public RootNode GetDefaultRoot()
    {
        while (true)
        {
            return defaultRoot;
        }
    }

    RootNode IRootedResource.GetRoot()
    {
        return this.GetDefaultRoot();
    }

    [SpecialName]
    internal ResourceContext GetContext()
    {
        while (true)
        {
            return context;
        }
    }

    [SpecialName]
    public virtual Snapshot GetSnapshot()
    {
        while (true)
        {
            return this.EnsureSnapshot();
        }
    }

    Snapshot IRootedResource.GetSnapshot()
    {
        return this.GetSnapshot();
    }

    /// <summary>
    /// A query outside the default root gives null without reaching the base lookup.
    /// </summary>
    public override ResourceEntry Resolve(Query query)
    {
        if (!this.GetDefaultRoot().Contains(query))
        {
            return (ResourceEntry)null;
        }
        while (true)
        {
            return base.Resolve(query);
        }
    }

    /// <summary>
    /// The overridden getters dereference source, so they rely on this having run first.
    /// </summary>
    protected void Attach(ResourceBase resource)
    {
        while (true)
        {
            this.source = resource;
            this.isAttached = true;
            return;
        }
    }

    public void OnCleared(object sender)
    {
        try
        {
            this.context.BeginUpdate();
            this.context.Clear();
        }
        finally
        {
            // EndUpdate sits in finally so the update is closed even when Clear throws.
            this.context.EndUpdate();
        }
    }

    public void OnAdded(object sender, NotifyEventArgs args)
    {
        try
        {
            this.context.BeginUpdate();
            // The key may be null when a KeyItem's code has no named entry in the character map.
            this.context.Add(this.GetKeyName(args.Query));
        }
        finally
        {
            this.context.EndUpdate();
        }
    }

    public void OnRemoved(object sender, NotifyEventArgs args)
    {
        try
        {
            this.context.BeginUpdate();
            this.context.Remove(this.GetKeyName(args.Query));
        }
        finally
        {
            this.context.EndUpdate();
        }
    }

    /// <summary>
    /// Every notification through this interface is handled as a removal.
    /// </summary>
    void INotifier.Notify(object sender, NotifyEventArgs args)
    {
        this.OnRemoved(sender, args);
    }

    /// <summary>
    /// A KeyItem is looked up by its code, cast to char, in the character map and gives the mapped
    /// NamedQuery's name, or null if the entry is not a NamedQuery; a NamedQuery gives its own
    /// name; any other query gives NamedQuery.Default's name.
    /// </summary>
    internal string GetKeyName(Query query)
    {
        KeyItem keyItem;
        if (KeyItem.NotEqual(keyItem = (object)query as KeyItem, null))
        {
            NamedQuery mapped = (object)GetCharMap().GetItem((char)keyItem.GetCode()) as NamedQuery;
            if (Query.NotEqual((Query)mapped, null))
            {
                return mapped.GetName();
            }
            return null;
        }
        NamedQuery named = (object)query as NamedQuery;
        if (!Query.NotEqual((Query)named, null))
        {
            return NamedQuery.Default.GetName();
        }
        return named.GetName();
    }
}
