/// <summary>
/// Action node holding a string that the Text getter turns from null into empty on first read;
/// BuildValue hands that text to AttributeValueFactory.ᜀ, and Clone copies it into a new node.
/// </summary>
internal class TextValue : ActionNode
{
    private string text;

    public TextValue()
    {
    }

    public TextValue(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get
        {
            if (this.text == null)
            {
                this.text = string.Empty;
            }
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    protected override ColorValue2 BuildValue(ParentContext context)
    {
        return AttributeValueFactory.ᜀ(this.Text);
    }

    public override CellRow Clone()
    {
        TextValue copy = new TextValue();
        copy.Text = this.Text;
        this.ᜀ(copy);
        return copy;
    }
}
