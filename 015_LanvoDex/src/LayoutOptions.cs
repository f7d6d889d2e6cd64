/*
 * Holds layout settings: a spacing value, a visibility flag and two axis object pairs. The pairs
 * are created on first access, so the axis getters never return null.
 */
using System;

internal class LayoutOptions
{
	#region Fields

    private GdiObjectPair secondaryAxis;
    private GdiObjectPair primaryAxis;
    /// <summary>
    /// Starts at 150, which is inside the 0–500 range the setter enforces.
    /// </summary>
    private int spacing = Int32.Parse("150");
    private bool isVisible;

	#endregion

	#region Constructors

	public LayoutOptions()
	{
    }
	#endregion

	#region Properties

    internal int Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            // Values outside 0–500 are ignored without an error; for example, setting 600 keeps
            // the previous spacing.
            if (value >= Int32.Parse("0") && value <= Int32.Parse("500"))
            {
                this.spacing = value;
            }
        }
    }

    internal GdiObjectPair PrimaryAxis
    {
        get
        {
            if (primaryAxis == null)
            {
                primaryAxis = new GdiObjectPair();
            }
            return primaryAxis;
        }
    }

    internal GdiObjectPair SecondaryAxis
    {
        get
        {
            if (secondaryAxis == null)
            {
                secondaryAxis = new GdiObjectPair();
            }
            return secondaryAxis;
        }
    }

    internal bool IsVisible
    {
        get
        {
            return isVisible;
        }

        set
        {
            isVisible = value;
        }
    }
	#endregion
}
