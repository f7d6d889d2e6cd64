/// <summary>
/// Two content-control property classes that differ only in the type each reports from GetSdtType:
/// Picture or Group.
/// </summary>
internal class PictureSdtProperties : WelriTec.Documents.SdtControlProperties
{
    internal override WelriTec.Documents.SdtType GetSdtType()
    {
        return WelriTec.Documents.SdtType.Picture;
    }
}

internal class GroupSdtProperties : WelriTec.Documents.SdtControlProperties
{
    internal override WelriTec.Documents.SdtType GetSdtType()
    {
        return WelriTec.Documents.SdtType.Group;
    }
}
