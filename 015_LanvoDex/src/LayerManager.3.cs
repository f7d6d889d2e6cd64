internal partial class LayerManager : IPdfElement
{
    /// <summary>
    /// Returns properties without building it, so the result is null until a lookup or AddLayer has
    /// run.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public PdfPrimitive Root()
    {
        return this.properties;
    }

    PdfPrimitive IPdfElement.Items()
    {
        return this.Root();
    }
}
