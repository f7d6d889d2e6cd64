/// <summary>
/// Supplies default control properties whose GetSdtType always returns SdtType.None.
/// </summary>
class DefaultSdtControlProperties : WelriTec.Documents.SdtControlProperties
{
    override internal WelriTec.Documents.SdtType GetSdtType()
    {
        return WelriTec.Documents.SdtType.None;
    }
}
