/*
 * Represents content controls of no specific kind by reporting SdtType.None from GetSdtType.
 */
using WelriTec.Documents;

internal class EmptySdtProperties : SdtControlProperties
{
    override internal SdtType GetSdtType()
    {
        return SdtType.None;
    }
}
