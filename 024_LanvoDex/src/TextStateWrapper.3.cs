/// <summary>
/// Wraps an ITextState that the base class holds as its item and exposes its text properties, each
/// setter writing the value to that wrapped state and then passing a property token to
/// SetPropertyHasToken. HorizontalScale can only be set here, while Rise, Outline and Path can only
/// be read. Clone2 clones the wrapped state and puts the copy in a new wrapper.
/// </summary>
internal sealed class TextStateWrapper : TextStateBase, ITextState
{
    /// <summary>
    /// Builds a new LayerTextState for the given layer type and passes it to the base class as the
    /// wrapped item.
    /// </summary>
    public TextStateWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new LayerTextState(layerType))
    {
    }

    /// <summary>
    /// The given state becomes the item that Description reads and writes.
    /// </summary>
    public TextStateWrapper(ITextState description) : base(description)
    {
    }

    public double FontSize
    {
        get { return Description.FontSize; }
        set
        {
            // The value goes to the wrapped state before the property is marked, the same order
            // every setter here follows.
            Description.FontSize = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }
    }

    public double CharacterSpacing
    {
        get { return Description.CharacterSpacing; }
        set
        {
            Description.CharacterSpacing = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        }
    }

    public double WordSpacing
    {
        get { return Description.WordSpacing; }
        set
        {
            Description.WordSpacing = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
    }

    public TransformMatrix TextMatrix
    {
        get { return Description.TextMatrix; }
        set
        {
            Description.TextMatrix = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
    }

    public double Leading
    {
        get { return Description.Leading; }
        set
        {
            Description.Leading = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        }
    }

    /// <summary>
    /// There is no getter, so this value can only be read from the wrapped state itself.
    /// </summary>
    public double HorizontalScale
    {
        set
        {
            Description.HorizontalScale = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode TextRenderingMode
    {
        get { return Description.TextRenderingMode; }
        set
        {
            Description.TextRenderingMode = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
    }

    public double Rise
    {
        get { return Description.Rise; }
    }

    public double Scaling
    {
        get { return Description.Scaling; }
        set
        {
            Description.Scaling = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }
    }

    public GlyphOutline Outline
    {
        get { return Description.Outline; }
    }

    public GlyphOutline Path
    {
        get { return Description.Path; }
    }

    public object UserData
    {
        get { return Description.UserData; }
        set
        {
            Description.UserData = value;
            SetPropertyHasToken(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        }
    }

    /// <summary>
    /// Casts the base item on every access, so an item that is not an ITextState throws
    /// InvalidCastException.
    /// </summary>
    private ITextState Description
    {
        get
        {
            return (ITextState)GetItem();
        }
    }

    /// <summary>
    /// Passes a clone of the wrapped state, not this wrapper, to the new wrapper.
    /// </summary>
    public override object Clone2()
    {
        ITextState description = (ITextState)Description.Clone();
        return new TextStateWrapper(description);
    }
}
