/*
 * Gradient color modes 0 to 2; OneColor is the default value.
 */
namespace MellaRio
{
    public enum GradientColorType
    {
        OneColor,
        TwoColor,
        Preset
    }
}
