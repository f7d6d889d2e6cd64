/*
 * Groups report controllers under one section, with paragraph and run settings that are created on
 * first access. AddElement sets the section on each item before adding it to Children. Attach
 * stores the container and passes its cache to the paragraph settings, their tabs and the run
 * settings.
 */
using System.Collections;

internal class ChartSection
{
    private RunProperties layout;
    private ParagraphSettings properties;
    private ElementContainer owner;
    private readonly ArrayList children = new ArrayList();

    public ChartSection()
    {
    }

    public ArrayList Children
    {
        get { return children; }
    }

    public ParagraphSettings Properties
    {
        get
        {
            if (properties == null)
                properties = new ParagraphSettings();
            return properties;
        }
    }

    public RunProperties Layout
    {
        get
        {
            if (layout == null)
                layout = new RunProperties();
            return layout;
        }
    }

    public ElementContainer Owner
    {
        get { return owner; }
    }

    public void AddElement(ReportController item)
    {
        item.SetDocument(this);
        this.children.Add(item);
    }

    /// <summary>
    /// Reading Properties and Layout here creates them if they are still null, so the cache reaches
    /// them even before any other use.
    /// </summary>
    internal void Attach(ElementContainer container)
    {
        owner = container;
        Properties.BindSource(container.GetCache());
        Properties.Tabs.AddFontResolver(this, container.GetCache());
        Layout.AddFontResolver(this, container.GetCache());
    }
}
