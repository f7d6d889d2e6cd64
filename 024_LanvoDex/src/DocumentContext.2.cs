/*
 * Gathers the collections kept for one document context (element catalog, page at-rules, object
 * registry, palette, actions, options and annotations) and renders part of them back to text. The
 * constructor creates each of them empty, with options taken from ConfigurationOptions.anlt().
 * Callers fill them through the returned references, since no property replaces them. Only Name is
 * settable, and it stays null until set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class CssDocumentContext
{
    private ElementList catalog;
    private List<AtRule> pages;
    private ObjectRegistry registry;
    private ColorPalette3 palette;
    private ActionList actions;
    private ConfigurationOptions options;
    private IList<Annotation> annotations;
    private string name;

    public CssDocumentContext()
    {
        this.catalog = new ElementList();
        this.pages = new List<AtRule>();
        this.registry = new ObjectRegistry();
        this.palette = new ColorPalette3();
        this.actions = new ActionList();
        this.options = ConfigurationOptions.anlt();
        this.annotations = (IList<Annotation>)new List<Annotation>();
    }

    internal ElementList Catalog
    {
        get
        {
            return this.catalog;
        }
    }

    internal List<AtRule> Pages
    {
        get
        {
            return this.pages;
        }
    }

    public ObjectRegistry Registry
    {
        get
        {
            return this.registry;
        }
    }

    internal ColorPalette3 Palette
    {
        get
        {
            return this.palette;
        }
    }

    internal ActionList Actions
    {
        get
        {
            return this.actions;
        }
    }

    public IList<Annotation> Annotations
    {
        get
        {
            return this.annotations;
        }
    }

    public ConfigurationOptions Options
    {
        get
        {
            return this.options;
        }
    }

    internal string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    /// <summary>
    /// Page rules come first, joined by single spaces, so rules "A" and "B" give "A B". The catalog
    /// and actions text follow with no separator. Each is skipped when __n4e07408562bedb8b60ce05c1
    /// or __n19581e27de7ced00ff1ce50b, respectively, returns 0.
    /// </summary>
    public string ToString2()
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < this.Pages.Count; ++index)
        {
            AtRule rule = this.Pages[index];
            stringBuilder.Append((object)rule);
            if (index != this.Pages.Count - 1)
                stringBuilder.Append(" ");
        }
        if (this.Catalog.__n4e07408562bedb8b60ce05c1() != 0)
            stringBuilder.Append(this.Catalog.ToString());
        if (this.Actions.__n19581e27de7ced00ff1ce50b() != 0)
            stringBuilder.Append((object)this.Actions);
        return stringBuilder.ToString();
    }
}
