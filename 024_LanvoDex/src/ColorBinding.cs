/*
 * Holds a ColorLiteral, passes it the rule's kcx() value when tbi() allows, and later returns
 * tbk().
 */
using System.Drawing;

internal class ColorBinding
{
    private ColorLiteral color;

    public ColorBinding(ColorLiteral color, StyleRule rule)
    {
        this.color = color;
        // With a null color or false tbi(), the rule is never read.
        if (color != null && color.tbi())
        {
            color.tbj(rule.kcx());
        }
    }

    public Color GetBoundColor()
    {
        return color.tbk();
    }
}
