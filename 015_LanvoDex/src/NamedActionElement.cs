internal class NamedActionElement : ElementBase
{
    private PageSettings2 settings;
    public NamedActionElement(ParentContext context, ElementBase parent) : base(context, parent)
    {
        int key = 12;
        this.gfs = new byte[][]
        {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
        };

        this.gfr = new byte[][]
        {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
        };

        this.ᜀ(new ElementGroup[]
        {
            new NamedActionItem(context, this)
        });
    }

    public PageSettings2 Settings
    {
        get
        {
            return this.settings;
        }
        set
        {
            this.settings = value;
        }
    }

    public override void Reset()
    {
        this.settings = new PageSettings2();
        base.Reset();
    }

    protected override void ApplyIndex(int index)
    {
        base.ApplyIndex(index);
    }

    public override void HandleItem(object item)
    {
        if (item is NamedActionItem obj)
        {
            ObjectEntry num = new ObjectEntry();
            num.ᜀ((object)obj.ᜀ());
            num.ᜀ(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
            this.Settings
                .ᜀ()
                .ᜀ(num);
        }

        base.HandleItem(item);
    }
}
