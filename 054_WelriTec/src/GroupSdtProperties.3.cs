/// <summary>
/// Marks these content control properties as a group: GetSdtType always returns SdtType.Group.
/// </summary>
internal class GroupSdtProperties : WelriTec.Documents.SdtControlProperties {
    [System.Runtime.CompilerServices.SpecialName]
    internal override WelriTec.Documents.SdtType GetSdtType() {
        return WelriTec.Documents.SdtType.Group;
    }
    public GroupSdtProperties() {
    }
}
