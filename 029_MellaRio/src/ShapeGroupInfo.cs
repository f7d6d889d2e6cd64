/*
 * Pairs a PathAction target with a list of shapes, exposed through plain getter and setter
 * methods. The getters return the stored references themselves, so changes to the returned list
 * are seen by every holder; both fields start as null.
 */
using System.Runtime.CompilerServices;
using System.Collections;
using System.Drawing.Drawing2D;
using Microsoft.Win32;


internal class ShapeGroupInfo
{
    private PathAction target;

    private ArrayList shapes;

    [SpecialName]
    internal PathAction Target()
    {
        return target;
    }

    [SpecialName]
    internal void SetTarget(PathAction value)
    {
        target = value;
    }

    [SpecialName]
    internal ArrayList Shapes()
    {
        return shapes;
    }

    [SpecialName]
    internal void SetShapes(ArrayList value)
    {
        shapes = value;
    }
}
