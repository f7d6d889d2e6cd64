/*
 * Abstract base for items that subclasses draw at a point through Graphics, each holding an
 * integer priority.
 */
using System.Drawing;

internal abstract class ChainBase {
    private int priority;

    internal abstract void draw(Graphics graphics, PointF point);

    [System.Runtime.CompilerServices.SpecialName]
    internal int get_Priority() {return priority;}

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Priority(int value) {priority = value;}

    /// <summary>
    /// Priority starts at zero until set_Priority is called.
    /// </summary>
    protected ChainBase() {
    }
}
