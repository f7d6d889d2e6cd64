/*
 * Builds a new GradientStop from the input by adding ifh().afry() to a value held in a Rotator.
 */
using System.Windows.Forms;

internal class VerticalOffsetTransform : Transform2
{
    public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop A_0)
    {
        Rotator spr = new Rotator(A_0);
        spr.agkp(spr.agkr() + ifh().afry());
        // Only the second argument changes; A_0.yqx() passes through as it was.
        return new GradientStop(A_0.yqx(), spr.agkq());
    }

    protected override Transform2 __n4e07408562bedb8b60ce05c1()
    {
        return new VerticalOffsetTransform();
    }
}
