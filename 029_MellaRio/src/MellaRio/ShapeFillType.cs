/*
 * Fill kinds 0 to 4 and 7; 5 and 6 have no member.
 */
namespace MellaRio
{
    public enum ShapeFillType
    {
        SolidColor = 0,
        Pattern = 1,
        Texture = 2,
        Picture = 3,
        UnknownGradient = 4,
        Gradient = 7
    }
}
