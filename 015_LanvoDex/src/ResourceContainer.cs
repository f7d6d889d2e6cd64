/// <summary>
/// Creates every part in its constructor and hands out those same instances through getters. No
/// getter returns null, and callers work on the shared objects directly because there are no
/// setters. Six parts are separate sprẕ instances: header, footer, sidebar, body, margin and
/// padding. The rest are one instance each of sprᬓ, pu, bfj and bfi.
/// </summary>
class ResourceContainer
{
    private sprẕ header = null;
    private sprẕ footer = null;
    private sprẕ sidebar = null;
    private sprẕ body = null;
    private sprẕ margin = null;
    private sprẕ padding = null;
    private sprᬓ layout = null;
    private pu catalog = null;
    private bfj defaults = null;
    private bfi options = null;

    public ResourceContainer()
    {
        options = new bfi();
        defaults = new bfj();
        header = new sprẕ();
        footer = new sprẕ();
        sidebar = new sprẕ();
        body = new sprẕ();
        margin = new sprẕ();
        padding = new sprẕ();
        layout = new sprᬓ();
        catalog = new pu();
    }
    public bfi GetOptions()
    {
        return options;
    }
    public bfj GetDefaults()
    {
        return defaults;
    }
    public sprẕ GetHeader()
    {
        return header;
    }
    public sprẕ GetFooter()
    {
        return footer;
    }
    public sprẕ GetSidebar()
    {
        return sidebar;
    }
    public sprẕ GetBody()
    {
        return body;
    }
    public sprẕ GetMargin()
    {
        return margin;
    }
    public sprẕ GetPadding()
    {
        return padding;
    }
    public sprᬓ GetLayout()
    {
        return layout;
    }
    public pu GetCatalog()
    {
        return catalog;
    }
}
