partial class TableLayouter : LayoutBase {
    /// <summary>
    /// Returns layoutContext as stored, with no copying or checks.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal FloatingBoundsStore GetLayoutContext() {
        return layoutContext;
    }

    /// <summary>
    /// Replaces layoutContext outright; null is stored without checks.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLayoutContext(FloatingBoundsStore value) {
        this.layoutContext = value;
    }
}
