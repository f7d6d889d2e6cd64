/*
 * Shading variant numbers 1 to 4; 0 is unnamed yet is the default.
 */
namespace MellaRio
{
    public enum GradientVariantsType
    {
        ShadingVariants1 = 1,
        ShadingVariants2 = 2,
        ShadingVariants3 = 3,
        ShadingVariants4 = 4
    }
}
