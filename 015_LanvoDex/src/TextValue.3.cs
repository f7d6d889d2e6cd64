internal partial class TextValue : ColorFillBase
{
    public TextValue() { }

    public TextValue(string text)
    {
        this.vxv = text;
    }

    public string Text
    {
        // A null field is replaced by an empty string on read, so Text never returns null, though
        // the setter can store null again.
        get
        {
            if (this.vxv == null)
            {
                this.vxv = string.Empty;
            }
            return this.vxv;
        }
        set => this.vxv = value;
    }

    protected override ColorValue ResolveValue(ParentContext2 context)
    {
        // The colour is derived from Text, so a null field resolves as an empty string.
        return spr5642.almd(this.Text);
    }

    public override IItemCollection2 Clone()
    {
        TextValue copy = new TextValue();
        copy.Text = this.Text;
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
}
