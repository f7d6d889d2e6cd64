/*
 * Control properties that report their structured document tag type as Citation.
 */
using WelriTec.Documents;

internal class CitationControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Citation;
    }
}
