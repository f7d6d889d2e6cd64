/*
 * Marker shapes in lowercase, none 0 through plus 9 in declared order.
 */
namespace MellaRio
{
    public enum ChartMarkerType2007
    {
        none,
        square,
        diamond,
        triangle,
        x,
        star,
        dot,
        dash,
        circle,
        plus
    }

}
