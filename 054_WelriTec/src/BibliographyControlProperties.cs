/*
 * Properties for a content control whose reported SDT type is Bibliography.
 */
using WelriTec.Documents;

internal class BibliographyControlProperties : SdtControlProperties
{
    public BibliographyControlProperties()
    {
    }

    internal override SdtType GetSdtType()
    {
        return SdtType.Bibliography;
    }
}
