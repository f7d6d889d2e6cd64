/*
 * Control properties that report the picture structured document tag type.
 */
using WelriTec.Documents;

class PictureControlProperties : SdtControlProperties
{
    internal override SdtType SdtType
    {
        get { return SdtType.Picture; }
    }
}
