/*
 * Holds a replaceable transform and a ShapePath. The constructor sets only the transform, so
 * Context stays null until it is assigned.
 */
using System.Drawing.Drawing2D;


internal class TransformState
{
    private spr䎮 transform;

    /// <summary>
    /// Not set by the constructor.
    /// </summary>
    private ShapePath context;

    internal TransformState(spr䎮 transform)
    {
        this.transform = transform;
    }

    internal spr䎮 Transform
    {
        get
        {
            return this.transform;
        }
        set
        {
            this.transform = value;
        }
    }

    internal ShapePath Context
    {
        get
        {
            return this.context;
        }
        set
        {
            this.context = value;
        }
    }
}
