/// <summary>
/// Mutable per-point options for a chart series: index, rotation, visibility, value display,
/// layout, style and picture format. Layout and Style are created on first read, so they never
/// return null. Format is only ever set through SetFormat and may be null.
/// </summary>
internal class DataLabelOptions {
        
    private sprṯ layout;
        
    private SeriesStyle style;
        
    /// <summary>
    /// Defaults to -1. DoughnutSeriesRenderer passes this value as the explosion percentage, and
    /// there -1 and 0 both mean no offset.
    /// </summary>
    private int rotation = -1;
        
    private int index;
        
    private bool visible;
        
    private bool showValue;
        
    private ChartPictureOptions format;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Index() {
        return this.index;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(int value) {
        this.index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Rotation() {
        return this.rotation;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRotation(int value) {
        this.rotation = value;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVisible() {
        return this.visible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVisible(bool value) {
        this.visible = value;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ShowValue() {
        return this.showValue;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowValue(bool value) {
        this.showValue = value;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal sprṯ Layout() {
        // Reading Layout creates the object, so HasLayout returns true from then on.
        if ((this.layout == null)) {
            this.layout = new sprṯ();
        }
        return this.layout;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLayout(sprṯ value) {
        // Passing null resets the field, so HasLayout returns false and the next Layout call
        // creates a fresh object.
        this.layout = value;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasLayout() {
        if ((this.layout == null)) {
            return false;
        }
        return true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesStyle Style() {
        // Unlike Format, the style is created on demand, so callers can change its border or fill
        // without a null check.
        if ((this.style == null)) {
            this.style = new SeriesStyle();
        }
        return this.style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartPictureOptions Format() {
        return this.format;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormat(ChartPictureOptions value) {
        this.format = value;
    }
}
