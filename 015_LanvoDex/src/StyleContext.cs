using System.Windows.Media.Effects;

class StyleContext : ReaderContext {
    Theme theme;
    Outline outline;
    Fill2 fill;

    public Outline Outline
    {
        get { return outline; }
        set { outline = value; }
    }

    public Fill2 Fill
    {
        get { return fill; }
        set { fill = value; }
    }

    public Theme Theme
    {
        get
        {

            // A null theme falls back to spr3481.qfr on first read, so assigning null resets it to
            // that default.
            if (theme == null)
            {
                theme = spr3481.qfr;
            }

            return this.theme;
        }
        set
        {
            this.theme = value;
        }
    }
}
