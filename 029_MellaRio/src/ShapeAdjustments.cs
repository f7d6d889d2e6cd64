internal partial class ShapeAdjustments {
    /// <summary>
    /// Public and reassignable field; the constructor starts it as an empty list rather than null,
    /// and its elements are untyped objects.
    /// </summary>
    public System.Collections.ArrayList Values;

    internal ShapeAdjustments()
    {
        Values = new System.Collections.ArrayList();
    }
}
