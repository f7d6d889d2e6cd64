/*
 * Control properties that report the bibliography structured document tag type.
 */
using WelriTec.Documents;

class BibliographyControlProperties : SdtControlProperties
{
    internal override SdtType SdtType
    {
        get
        {
            return SdtType.Bibliography;
        }
    }
}
