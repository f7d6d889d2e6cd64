/*
 * Abstract brush that carries its gradient data as three arrays set by callers: blend entries,
 * stop positions and stop levels.
 */
#region Using directives


using LanvoDex.General.Paper.Drawing;

#endregion

internal abstract class GradientBrush : TransformedBrush
{
	#region Fields

	/// <summary>
	/// The setters store the arrays as given, without comparing their lengths. The getters return
	/// those same arrays, so editing an element through a getter changes the brush itself.
	/// </summary>
	private BlendEntry[] gradientStops;
	private float[] stopPositions;
	private float[] stopLevels;

	#endregion

	#region Constructors

    protected GradientBrush(PsBrushType type) : base(type)
	{
	}
	#endregion

	#region Properties

	public BlendEntry[] GradientStops
    {
        get
        {
			return this.gradientStops;
		}
		set
		{
			this.gradientStops = value;
		}
    }

    public float[] StopPositions
    {
        get 
        {
            return this.stopPositions;
        }

        set
        {
            this.stopPositions = value;
        }
    }

    public float[] StopLevels
    {
        get
        {
            return this.stopLevels;
        }

        set
        {
            this.stopLevels = value; 
        }
    }

	#endregion
}
