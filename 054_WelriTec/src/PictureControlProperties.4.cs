/*
 * Tags structured document tag properties as a picture via GetSdtType.
 */
using WelriTec.Interface;
using WelriTec.Documents;

internal class PictureControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Picture;
    }

    public PictureControlProperties()
    { }
}
