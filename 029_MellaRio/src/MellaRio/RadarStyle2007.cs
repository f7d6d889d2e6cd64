/*
 * Radar chart styles coded 39, 40 and 41; no member is 0.
 */
namespace MellaRio
{
    public enum RadarStyle2007
    {
        standard = 39,
        marker = 40,
        filled = 41
    }
}
