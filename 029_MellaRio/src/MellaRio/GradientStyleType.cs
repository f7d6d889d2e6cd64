/*
 * Gradient directions with implicit values 0 to 5, Horizontal first and default.
 */
namespace MellaRio
{
    public enum GradientStyleType
    {
        Horizontal,
        Vertical,
        Diagonl_Up,
        Diagonl_Down,
        From_Corner,
        From_Center
    }
}
