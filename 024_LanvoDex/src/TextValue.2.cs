/// <summary>
/// Holds a string, read through Value, that Resolve turns into a color with ResultFactory.ᜀ. Clone
/// copies the string to a new instance and then calls ᜀ on the copy.
/// </summary>
internal class TextValue : ShapeNodeBase
{
    private string text;

    public TextValue()
        : base()
    {
    }

    public TextValue(string value)
        : base()
    {
        text = value;
    }

    public string Value
    {
        get
        {
            // A null string is replaced by an empty one the first time it is read and then kept,
            // so Resolve and Clone never pass null on.
            if (text == null)
            {
                text = string.Empty;
            }
            return text;
        }
        set
        {
            text = value;
        }
    }

    protected override Color Resolve(RenderInput input)
    {
        return ResultFactory.ᜀ(this.Value);
    }

    public override EffectColor Clone()
    {
        TextValue copy = new TextValue();
        // The copy goes through the getter, so a null string here reaches the copy as an empty
        // string.
        copy.Value = this.Value;
        ᜀ(copy);
        return copy;
    }
}
