/*
 * Holds four read-only integer edges set once by the constructor, and uses them to rescale a size.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;

internal class PageBounds
{
    // Fields
    private readonly int right;
    private readonly int bottom;
    private readonly int left;
    private readonly int top;

    // Methods
    public PageBounds(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    // Properties


    public int Left
    {
        get
        {
            return this.left;
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }
    }

    public int Right
    {
        get
        {
            return this.right;
        }
    }

    public int Bottom
    {
        get
        {
            return this.bottom;
        }
    }

    // Methods
    public SizeF Scale(SizeF A_0)
    {
        // Width is multiplied by Bottom and divided by Right, and height is multiplied by Top and
        // divided by Left. For example, width 10 with Bottom 4 and Right 2 gives 20. Both divisors
        // are checked first, so neither division can be by zero.
        if (this.Left == 0)
        {
            throw new InvalidOperationException();
        }
        if (this.Right == 0)
        {
            throw new InvalidOperationException();
        }
        return new SizeF((A_0.Width * ((float) this.Bottom)) / ((float) this.Right), (A_0.Height * ((float) this.Top)) / ((float) this.Left));
    }
}
