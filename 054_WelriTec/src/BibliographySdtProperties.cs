/*
 * Content control properties whose GetSdtType override always reports SdtType.Bibliography.
 */
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using spr=WelriTec;

internal class BibliographySdtProperties:SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Bibliography;
    }
}
