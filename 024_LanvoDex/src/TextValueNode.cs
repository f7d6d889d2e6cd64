/// <summary>
/// Holds a text value and renders it as a color by parsing it with NamedColorParser. Clone copies
/// the text, then passes the copy to CopyTo.
/// </summary>
internal class TextValueNode : FillElement
{
    private string textValue;

    public TextValueNode()
    {
    }
    public TextValueNode(string text)
    {
        this.textValue = text;
    }

    #region Properties

    public string Text()
    {
        // A null text, left by the parameterless constructor or set through the setter, becomes an
        // empty string on first read and stays so.
        if ( null == this.textValue )
            this.textValue = string.Empty;
        return this.textValue;
    }
    public void Text(string value)
    {
        this.textValue = value;
    }
    #endregion

    #region Object Model

    protected override ArgbColor Render(RenderContext context)
    {
        return NamedColorParser.Parse(this.Text());
    }


    /// <summary>
    /// Creates a new object that is a copy of this instance.
    /// </summary>
    public override Fill Clone()
    {
        TextValueNode _item = new TextValueNode();
        _item.Text(this.Text());
        this.CopyTo(_item);
        return _item;
    }
    #endregion
}
