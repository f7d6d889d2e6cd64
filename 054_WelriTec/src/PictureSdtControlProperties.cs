/*
 * Control properties that always report SdtType.Picture as their tag type.
 */
using WelriTec.Documents;
using WelriTec.Interface;

internal class PictureSdtControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Picture;
    }
}
