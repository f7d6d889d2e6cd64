/*
 * Stores a titled node's settings and an item list, and creates its Children, Details and Scope
 * objects lazily. It hands itself to a visitor through Accept. Most members are plain getters and
 * setters, and SetWeight is the only setter that checks its input.
 */
using System.Collections;

internal class SelectorNode : spr5979
{
    private string title;
    /// <summary>
    /// Created in the constructor, so Items never returns null. Callers get the node's own list, so
    /// changes they make are visible to the node.
    /// </summary>
    private ArrayList items;
    private SeriesData children;
    private int weight;
    private spr6577 scope;
    private spr873 details;
    private spr3727 context;
    private bool isEnabled;
    private string description;
    private string alias;
    private spr418 handler;
    private spr3971 resolver;
    private bool isHidden;
    private string text;

    internal SelectorNode(string title)
    {
        this.items = new ArrayList();
        this.title = title;
        // The starting weight, which lies inside the 1 to 48 range that SetWeight enforces.
        this.weight = 2;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title()
    {
        return this.title;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal spr3727 Context()
    {
        return this.context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetContext(spr3727 value)
    {
        this.context = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEnabled()
    {
        return this.isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Description()
    {
        return this.description;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDescription(string value)
    {
        this.description = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Alias()
    {
        return this.alias;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAlias(string value)
    {
        this.alias = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal spr418 Handler()
    {
        return this.handler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHandler(spr418 value)
    {
        this.handler = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal spr3971 Resolver()
    {
        return this.resolver;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetResolver(spr3971 value)
    {
        this.resolver = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHidden()
    {
        return this.isHidden;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsHidden(bool value)
    {
        this.isHidden = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesData Children()
    {
        // Created on first access, so Children never returns null and repeated calls return the
        // same object.
        if (this.children == null)
        {
            this.children = new SeriesData();
        }
        return this.children;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Weight()
    {
        return this.weight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWeight(int value)
    {
        // Values outside 1 to 48 are ignored with no error. SetWeight(0) and SetWeight(49) keep
        // the previous weight, while SetWeight(48) is stored.
        if ((value >= 1) && (value <= 0x30))
        {
            this.weight = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal spr873 Details()
    {
        if (this.details == null)
        {
            // Created on first access, like Children, and kept for later calls.
            this.details = new spr873();
        }
        return this.details;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Text()
    {
        return this.text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetText(string value)
    {
        this.text = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Items()
    {
        return this.items;
    }

    public override ChartElement Accept(spr4405 visitor)
    {
        // The scope goes to the visitor's aakb().odh before the model is built. Scope() creates it
        // on demand, so that call never receives null.
        visitor.aakb().odh(this.Scope());
        return spr1003.irp(this, new ChartModel(this, visitor));
    }

    public override spr6577 Scope()
    {
        // Created on first use and reused afterwards.
        if (this.scope == null)
        {
            this.scope = new spr6577();
        }
        return this.scope;
    }
}
