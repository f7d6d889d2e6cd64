/*
 * Holds an index and a ShapeGroup2, and exposes that group's style edges as Left, Top, Right and
 * Bottom.
 */
using System;



internal partial class ShapeAnchor

{

    private int index;



    private ShapeGroup2 bounds;



    internal int Index()

    {

        return this.index;

    }



    internal void Index(int value)

    {

        this.index = value;

    }



    /// <summary>
    /// Each edge getter goes through bounds, so Bounds(value) must be given a group first.
    /// </summary>
    internal int Left()

    {

        return this.Bounds().GroupStyle().Left;

    }



    internal int Top()

    {

        return this.Bounds().GroupStyle().Top;

    }



    internal int Right()

    {

        return this.Bounds().GroupStyle().Right;

    }



    internal int Bottom()

    {

        return this.Bounds().GroupStyle().Bottom;

    }



    internal ShapeGroup2 Bounds()

    {

        return this.bounds;

    }



    internal void Bounds(ShapeGroup2 value)

    {

        this.bounds = value;

    }

}
