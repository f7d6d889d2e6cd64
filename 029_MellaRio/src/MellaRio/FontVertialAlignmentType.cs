/*
 * Vertical text placement codes 0 to 2, with Baseline at 0 as the default.
 */
namespace MellaRio
{
    public enum FontVertialAlignmentType
    {
        Baseline = 0,
        Superscript = 1,
        Subscript = 2
    }
}
