/*
 * Shape-related enums. LayoutFlow's numbers are listed out of order and Horizontal is 0, so an
 * unset value is Horizontal.
 */
namespace WelriTec.Fields.Shape
{
    public enum DigitalSignatureType
    {
        Unknown = 0,
        CryptoApi = 1,
        XmlDsig = 2
    }

    public enum LayoutFlow
    {
        Horizontal = 0,
        Vertical = 3,
        TopToBottom = 5,
        BottomToTop = 2,
        HorizontalIdeographic = 4,
        TopToBottomIdeographic = 1
    }
}
