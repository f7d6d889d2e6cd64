/// <summary>
/// Specifies a color given by its text value.
/// </summary>
internal class TextValue : ColorDefinition
{
    private string text;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextValue"/> class.
    /// </summary>
    public TextValue()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextValue"/> class.
    /// </summary>
    /// <param name="A_0">The text value.</param>
    public TextValue(string A_0)
    {
        text = A_0;
    }

    /// <summary>
    /// Gets the text value, or an empty string when none is set.
    /// </summary>
    public string Text()
    {
        if (text == null)
        {
            text = string.Empty;
        }
        return text;
    }

    /// <summary>
    /// Sets the text value.
    /// </summary>
    public void Text(string A_0)
    {
        text = A_0;
    }

    ///<inheritdoc/>
    protected override ArgbColor Resolve(RenderContext2 A_0)
    {
        return FillFactory.FromName(Text());
    }

    ///<inheritdoc/>
    public override EffectVisitor Clone()
    {
        TextValue copy = new TextValue();
        copy.Text(Text());
        CopyTo(copy);
        return copy;
    }
}
