using System.Windows.Media.Effects;

class StyleContext : ReaderContext {
    IWarningReporter theme;
    IDocumentLoader outline;
    IThemeResolver fill;

    public IDocumentLoader Data
    {
        get { return outline; }
        set { outline = value; }
    }

    public IThemeResolver ThemeResolver
    {
        get { return fill; }
        set { fill = value; }
    }

    public IWarningReporter Theme
    {
        get
        {

            // A null reporter falls back to the shared default reporter on first read, so assigning
            // null resets it to that default.
            if (theme == null)
            {
                theme = DefaultOptions.WarningReporter;
            }

            return this.theme;
        }
        set
        {
            this.theme = value;
        }
    }
}
