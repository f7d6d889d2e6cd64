/// <summary>
/// Reports its structured document tag type as a citation control, with no other state or
/// behaviour.
/// </summary>
internal class CitationControlProperties : WelriTec.Documents.SdtControlProperties {
    internal override WelriTec.Documents.SdtType GetSdtType() {
        return WelriTec.Documents.SdtType.Citation;
    }
    public CitationControlProperties() {
    }
}
