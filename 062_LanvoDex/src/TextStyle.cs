/*
 * Holds a named text style with visibility and lock flags, a fill color, a border LayoutOptions
 * and the owning ScaledFont, and passes itself to a DocumentBuilder for processing.
 */
using System.Drawing;

internal class TextStyle : ContentElement
{
    private string name;
    private ScaledFont owner;
    private bool visible;
    private bool locked;
    /// <summary>
    /// Each instance gets its own LayoutOptions, and Border has no setter, so callers change the
    /// border by mutating the returned object.
    /// </summary>
    private LayoutOptions border = new LayoutOptions();
    /// <summary>
    /// Starts as Color.Empty until FillColor is set.
    /// </summary>
    private Color fillColor = Color.Empty;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked()
    {
        return this.locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsLocked(bool value)
    {
        this.locked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible()
    {
        return this.visible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsVisible(bool value)
    {
        this.visible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return this.name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value)
    {
        this.name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutOptions Border()
    {
        return this.border;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color FillColor()
    {
        return this.fillColor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FillColor(Color value)
    {
        this.fillColor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ScaledFont Owner()
    {
        return this.owner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Owner(ScaledFont value)
    {
        this.owner = value;
    }

    public void ApplyVisitor(DocumentBuilder builder)
    {
        // Double dispatch: the builder picks its Visit overload for TextStyle, so the handling
        // specific to TextStyle lives in DocumentBuilder.
        builder.Visit(this);
    }

    public override string ToString()
    {
        // Returns null while no name has been set.
        return this.name;
    }
}
