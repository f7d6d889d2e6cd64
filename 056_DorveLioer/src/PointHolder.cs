/*
 * Holds a single PointF, read and written through Offset without checks.
 */
using System.Drawing;

internal class PointHolder
{
    private PointF _LocationBeforeMove;

    public PointF Offset
    {
        get { return _LocationBeforeMove; }
        set { _LocationBeforeMove = value; }
    }
}
