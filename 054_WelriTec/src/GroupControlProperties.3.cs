/*
 * Marks a content control's properties as a group control by overriding the base type query.
 */
using WelriTec;
using WelriTec.Documents;

using System.Resources;
using System.Runtime.Versioning;

internal class GroupControlProperties : SdtControlProperties
{

    internal override SdtType GetControlType()
    {
        return SdtType.Group;
    }
}
