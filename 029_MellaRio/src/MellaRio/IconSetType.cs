/*
 * Icon set names numbered 0 to 17 by position; None is last at 17, not 0, so ThreeArrows is the
 * default.
 */
namespace MellaRio
{
    public enum IconSetType
    {
        ThreeArrows,
        ThreeArrowsGray,
        ThreeFlags,
        ThreeTrafficLights1,
        ThreeTrafficLights2,
        ThreeSigns,
        ThreeSymbols,
        ThreeSymbols2,
        FourArrows,
        FourArrowsGray,
        FourRedToBlack,
        FourRating,
        FourTrafficLights,
        FiveArrows,
        FiveArrowsGray,
        FiveRating,
        FiveQuarters,
        None
    }
}
