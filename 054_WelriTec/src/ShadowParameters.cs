#region Using

using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#endregion

/// <summary>
/// Holds shadow settings that subclasses fill in. The getters do no validation.
/// </summary>
internal abstract class ShadowParameters
{
	protected ArrayList colors;

	protected List<double> offsetsX;

	protected List<double> offsetsY;

	protected double scaleXToX;

	protected double scaleXToY;

	protected double scaleYToX;

	protected double scaleYToY;

	protected double originX;

	protected double originY;

	protected double perspectiveX;

	protected double perspectiveY;

	protected FieldKind shadowKind;

	/// <summary>
	/// The index must be below the count of offsets the subclass added. Otherwise the list throws.
	/// </summary>
	public double GetOffsetX(int index)
	{
		return offsetsX[index];
	}

	public double GetOffsetY(int index)
	{
		return offsetsY[index];
	}

#if WELRITEC_SHADOWPARAMETERS_GETCOLOR_UNUSED // named by nothing built; spr䎛 is declared nowhere and settled by no twin
	/// <summary>
	/// The cast assumes every entry in colors is an spr䎛.
	/// </summary>
	public spr䎛 GetColor(int index)
	{
		return (spr䎛)colors[index];
	}
#endif

	[SpecialName]
	public double GetScaleXToX()
	{
		return scaleXToX;
	}

	[SpecialName]
	public double GetScaleXToY()
	{
		return scaleXToY;
	}

	[SpecialName]
	public double GetScaleYToX()
	{
		return scaleYToX;
	}

	[SpecialName]
	public double GetScaleYToY()
	{
		return scaleYToY;
	}

	[SpecialName]
	public double GetOriginX()
	{
		return originX;
	}

	[SpecialName]
	public double GetOriginY()
	{
		return originY;
	}

	[SpecialName]
	public double GetPerspectiveX()
	{
		return perspectiveX;
	}

	[SpecialName]
	public double GetPerspectiveY()
	{
		return perspectiveY;
	}

	[SpecialName]
	public FieldKind GetShadowKind()
	{
		return shadowKind;
	}

	/// <summary>
	/// Returns false unless a subclass overrides it.
	/// </summary>
	[SpecialName]
	public virtual bool HasHighlight()
	{
		return false;
	}
}
