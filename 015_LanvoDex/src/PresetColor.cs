internal partial class PresetColor : ColorBase
{
    public PresetColor()
    {
    }

    public PresetColor(string text)
    {
        this.colorText = text;
    }

    /// <summary>
    /// Replaces a null text with an empty string on first read, so callers and Resolve never
    /// receive null.
    /// </summary>
    public string GetColorText()
    {
        if (this.colorText == null)
        {
            this.colorText = string.Empty;
        }
        return this.colorText;
    }

    public void SetColorText(string text)
    {
        this.colorText = text;
    }

    /// <summary>
    /// Ignores the context: the color comes only from parsing the stored text with ColorParser.
    /// </summary>
    protected override Argb Resolve(ColorContext context)
    {
        return ColorParser.Parse(this.GetColorText());
    }

    public override ColorDefinition Clone()
    {
        PresetColor clone = new PresetColor();
        clone.SetColorText(this.GetColorText());
        this.CopyTo(clone);
        return clone;
    }
}
