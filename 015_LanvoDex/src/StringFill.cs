internal partial class StringFill : sprἲ
{
    public StringFill()
    {
    }

    public StringFill(string value)
    {
        this.hja = value;
    }

    /// <summary>
    /// A null value is replaced with string.Empty on first read and stored, so Apply and Clone
    /// never pass null on, even though the setter can store null again.
    /// </summary>
    public string Value()
    {
        if (this.hja == null)
        {
            this.hja = string.Empty;
        }
        return this.hja;
    }

    public void Value(string value)
    {
        this.hja = value;
    }

    protected override sprẜ Apply(RenderContext context)
    {
        // The fill color comes from handing the text value to sprᣴ.ᜀ.
        return sprᣴ.ᜀ(this.Value());
    }

    public override ColorSpace Clone()
    {
        StringFill clone = new StringFill();
        clone.Value(this.Value());
        // this.ᜀ(clone) runs after the value has been copied into the new instance.
        this.ᜀ(clone);
        return clone;
    }
}
