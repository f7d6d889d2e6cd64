/*
 * Holds page width, height, orientation and a scale factor, where only the scale setter checks its
 * input.
 */
using System;
internal class PageSetup
{
    /// <summary>
    /// Width and height start as NaN until a value is assigned, and their setters store any value.
    /// </summary>
    double width = Double.NaN;
    double height = Double.NaN;
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation orientation = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax;
    /// <summary>
    /// Scale stays 0 until an in-range value is assigned.
    /// </summary>
    double scale;
    public double Scale
    {
    	get
    	{
    		return scale;
    	}
    	set
    	{
    		// Values outside 2 to 1000 inclusive are silently ignored, so setting 1 leaves the
    		// previous scale unchanged.
    		if (value >= 2d && value <= 1000d)
    		{
    			scale = value;
    		}
    	}
    }
    public double Width
    {
    	get
    	{
    		return width;
    	}
    	set
    	{
    		width = value;
    		return;
    	}
    }
    public double Height
    {
    	get
    	{
    		return height;
    	}
    	set
    	{
    		height = value;
    		return;
    	}
    }
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation PageOrientation
    {
    	get
    	{
    		return orientation;
    	}
    	set
    	{
    		orientation = value;
    		return;
    	}
    }
}
