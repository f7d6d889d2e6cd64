/*
 * Wraps an inner text-layer state and forwards every getter and setter to it, reaching that state
 * through the base class's oue. The inner state is either built from a LayerType through spr2597
 * or passed in directly. Each setter first updates the inner state and then calls ouf with a
 * string label, so the base is told only after the value has changed. Clone2 wraps a clone of the
 * inner state rather than sharing it.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerStateProxy : spr1533, spr3550
{
    /// <summary>
    /// Builds a new spr2597 for the layer type and hands it to the base as the wrapped state.
    /// </summary>
    public LayerStateProxy(LayerType A_0)
        : base(new spr2597(A_0))
    {
    }

    /// <summary>
    /// Wraps an existing state object as is; Clone2 uses this overload to wrap its cloned copy.
    /// </summary>
    public LayerStateProxy(spr3550 A_0)
        : base(A_0)
    {
    }

    public double CharacterSpacing()
    {
        return InnerState.CharacterSpacing();
    }

    public void CharacterSpacing(double A_0)
    {
        InnerState.CharacterSpacing(A_0);
        // The label given to ouf is chosen per setter and does not always match the property name,
        // so change it only together with whatever reads these labels.
        ouf("TextKerning");
    }

    public double WordSpacing()
    {
        return InnerState.WordSpacing();
    }

    public void WordSpacing(double A_0)
    {
        InnerState.WordSpacing(A_0);
        ouf("TextSpace");
    }

    public double HorizontalScaling()
    {
        return InnerState.HorizontalScaling();
    }

    public void HorizontalScaling(double A_0)
    {
        InnerState.HorizontalScaling(A_0);
        ouf("TextScaling");
    }

    public spr5381 Transform()
    {
        return InnerState.Transform();
    }

    public void Transform(spr5381 A_0)
    {
        InnerState.Transform(A_0);
        ouf("Font");
    }

    public double Rise()
    {
        return InnerState.Rise();
    }

    public void Leading(double A_0)
    {
        InnerState.Leading(A_0);
        ouf("Size");
    }

    public TextRenderingMode TextRenderingMode()
    {
        return InnerState.TextRenderingMode();
    }

    public void TextRenderingMode(TextRenderingMode A_0)
    {
        InnerState.TextRenderingMode(A_0);
        ouf("Mode");
    }

    public double RenderScale()
    {
        return InnerState.RenderScale();
    }

    public void Rise(double A_0)
    {
        InnerState.Rise(A_0);
        ouf("TextLeading");
    }

    public double FontSize()
    {
        return InnerState.FontSize();
    }

    public void TextRenderingScale(double A_0)
    {
        InnerState.TextRenderingScale(A_0);
        ouf("TextRise");
    }

    public spr667 Foreground()
    {
        return InnerState.Foreground();
    }

    public spr667 Background()
    {
        return InnerState.Background();
    }

    public object Tag()
    {
        return InnerState.Tag();
    }

    public void Tag(object A_0)
    {
        InnerState.Tag(A_0);
        // Tag passes an empty label, unlike every other setter.
        ouf("");
    }

    /// <summary>
    /// Each call re-reads and casts whatever the base currently holds, so the proxy keeps no copy
    /// of its own.
    /// </summary>
    private spr3550 InnerState
    {
        get
        {
            return (spr3550)oue();
        }
    }

    public override object Clone2()
    {
        return new LayerStateProxy((spr3550)InnerState.Clone());
    }
}
