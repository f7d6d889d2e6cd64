/*
 * Declares an event delegate type whose event payload is a System.Drawing Point.
 */
using System.Drawing;

namespace ZalviTraer
{
    public delegate void MoveByHandler(object sender, Point e);
}
