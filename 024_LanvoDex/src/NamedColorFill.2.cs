internal partial class NamedColorFill : nf
{
    public NamedColorFill()
    {
    }

    public NamedColorFill(string label)
    {
        ijp = label;
    }

    public string Label
    {
        get
        {
            // A null label is replaced by an empty string and stored, so Evaluate and Clone never
            // pass null on.
            if (ijp == null)
            {
                ijp = string.Empty;
            }
            return ijp;
        }
        set
        {
            ijp = value;
        }
    }

    protected override Color Evaluate(sprᵟ context)
    {
        // The context is not used here; the resulting color depends only on Label.
        return ahw.ᜀ(Label);
    }

    public override sprᡓ Clone()
    {
        NamedColorFill copy = new NamedColorFill();
        copy.Label = Label;
        ᜀ((nf)copy);
        return copy;
    }
}
