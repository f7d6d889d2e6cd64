/*
 * Groups the parts of a content stream: items, settings, resources, metadata, layout, options and
 * annotations. The constructor creates each of these, so none starts out null except Name. Most
 * parts are exposed only through getters, so callers fill them in place. ToString writes the items
 * one per line, then appends the settings text and the layout text, each only when it holds
 * entries.
 */
using System.Collections.Generic;
using System.Text;

internal class ContentStream
{
    private ContentSettings settings;
    private List<ContentItem> items;
    private ResourceCollection resources;
    private MetadataSet metadata;
    private LayoutSettings layout;
    private ContentOptions options;
    private IList<Annotation> annotations;
    private string name;

    public ContentStream()
    {
      this.settings = new ContentSettings();
      this.items = new List<ContentItem>();
      this.resources = new ResourceCollection();
      this.metadata = new MetadataSet();
      this.layout = new LayoutSettings();
      this.options = ContentOptions.CreateDefault();
      this.annotations = (IList<Annotation>) new List<Annotation>();
    }

    internal SettingsContainer Settings
    {
      get { return this.settings; }
    }

    internal List<ContentItem> Items
    {
      get { return this.items; }
    }

    public ResourceCollection Resources
    {
      get { return this.resources; }
    }

    internal MetadataSet Metadata
    {
      get { return this.metadata; }
    }

    internal LayoutSettings Layout
    {
      get { return this.layout; }
    }

    public IList<Annotation> Annotations
    {
      get { return this.annotations; }
    }

    public ContentOptions Options
    {
      get { return this.options; }
    }

    internal string Name
    {
      get { return this.name; }
      set { this.name = value; }
    }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      for (int index = 0; index < this.Items.Count; ++index)
      {
        ContentItem item = this.Items[index];
        stringBuilder.Append((object) item);
        // The newline goes only between items, so the settings and layout text follow the last
        // item with no separator. For example, items A and B with one setting give A, a newline,
        // B, and then the setting text.
        if (index != this.Items.Count - 1)
          stringBuilder.Append("\n");
      }
      if (this.Settings.Count != 0)
        stringBuilder.Append(this.Settings.ToString());
      if (this.Layout.Count != 0)
        stringBuilder.Append((object) this.Layout);
      return stringBuilder.ToString();
    }
}
