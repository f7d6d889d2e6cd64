using WelriTec.Documents;

internal class BibliographyControlProperties : SdtControlProperties
{
    public BibliographyControlProperties()
    {
    }

    internal override SdtType __n5feceb66ffc86f38d952786c()
    {
        return SdtType.Bibliography;
    }
}
