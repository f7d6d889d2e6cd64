/*
 * Seven anchor angles in which the right angles take 0 to 3 and the diagonals take 4 to 6, so
 * numeric order is not angle order.
 */
namespace WelriTec
{
    internal enum AnchorKind : int
    {
        Deg0 = 0,
        Deg90 = 1,
        Deg180 = 2,
        Deg270 = 3,
        Deg45 = 4,
        Deg135 = 5,
        Deg225 = 6
    }
}
