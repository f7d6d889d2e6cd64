/*
 * Control properties that add nothing to SdtControlProperties except reporting
 * SdtType.Bibliography from GetSdtType.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Visitor;

internal class BibliographyControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Bibliography;
    }
}
