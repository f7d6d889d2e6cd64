using WelriTec.Documents;

internal class EmptySdtProperties : SdtControlProperties
{
    override internal SdtType ControlType()
    {
        return SdtType.None;
    }
}
