// Written from its callers: the appearance of an annotation or form field (namespace LanvoDex.Annotations.Appearance). The compiled
// files only name the type (PdfSoundAnnotationWidget's appearance field, PdfSignature.Appearence, PdfStyledAnnotationWidget's using);
// its states (Normal/Pressed/MouseHover templates, made with the owning annotation or field) are used only by copies left out.
namespace LanvoDex.Annotations.Appearance
{
    public class PdfAppearance
    {
    }
}
