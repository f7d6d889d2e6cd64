/*
 * Two content-control property classes that differ only in the SdtType their GetSdtType override
 * reports, Picture or Group.
 */
using WelriTec.Documents;

namespace WelriTec
{
	internal  class PictureSdtProperties : SdtControlProperties
	{
        internal override SdtType GetSdtType()
        {
            return SdtType.Picture;
        }
    }

    internal class GroupSdtProperties : SdtControlProperties
    {
        internal override SdtType GetSdtType()
        {
            return SdtType.Group;
        }
    }
}
