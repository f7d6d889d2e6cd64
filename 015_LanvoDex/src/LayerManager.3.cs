internal partial class LayerManager : BrilaLioElement
{
    [System.Runtime.CompilerServices.SpecialName]
    public PdfPrimitive Root()
    {
        return this.properties;
    }

    PdfPrimitive BrilaLioElement.Items()
    {
        return this.Root();
    }
}
