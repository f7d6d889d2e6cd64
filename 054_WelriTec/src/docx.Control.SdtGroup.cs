/*
 * SdtControlProperties subclass whose GetSdtType always returns SdtType.Group.
 */
using WelriTec.Documents;

internal class GroupControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Group;
    }
    public GroupControlProperties()
    {
    }
}
