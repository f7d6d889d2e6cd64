/*
 * Content-control properties whose GetSdtType override reports the picture type, SdtType.Picture.
 */
using WelriTec.Documents;

internal class PictureControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Picture;
    }
}
