/*
 * Marks structured document tag properties as a group control.
 */
using WelriTec.Documents;

internal class GroupSdtProperties : SdtControlProperties
{
    internal override SdtType ControlType
    {
        get
        {
            return SdtType.Group;
        }
    }
}
