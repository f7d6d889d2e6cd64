/// <summary>
/// Represents a document resource of kind XObject, built on ContentBase for a given document.
/// </summary>
internal class PdfXObjectResource : ContentBase {
    
    internal PdfXObjectResource(PdfDocument document) : 
            base(document, false) {
    }
    
    /// <summary>
    /// Always reports XObject, regardless of instance state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType GetResourceType() {
        return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject;
    }
}
