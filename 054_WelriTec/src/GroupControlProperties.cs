/*
 * Content-control properties whose GetSdtType override reports the group type, SdtType.Group.
 */
using WelriTec.Documents;

internal class GroupControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Group;
    }
}
