using WelriTec.Documents;

internal class ParagraphSdtControlProperties : SdtControlProperties
{
    internal override SdtType ᜀ()
    {
        return SdtType.None;
    }
}
