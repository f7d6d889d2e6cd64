/*
 * Display aspects with explicit values: content is 0 and icon is 1.
 */
namespace MellaRio
{
    public enum DVAspect
    {
        DVASPECT_CONTENT    =   0,
        DVASPECT_ICON       =   1
    }
}
