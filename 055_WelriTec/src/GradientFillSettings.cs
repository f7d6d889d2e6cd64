/*
 * Plain holder for gradient fill settings (shade type, angle, steps, tile and shift), with one
 * getter and setter per value. Setters store values without any range checks.
 */
using WelriTec.Formatting;
using WelriTec.Documents;

internal class GradientFillSettings
{
	internal GradientShadeType GetShadeType()
	{
		return shadeType;
	}

	internal void SetShadeType(GradientShadeType A_0)
	{
		shadeType = A_0;
	}

	internal int GetAngle()
	{
		return angle;
	}

	internal void SetAngle(int A_0)
	{
		angle = A_0;
	}

	internal int GetSteps()
	{
		return steps;
	}

	internal void SetSteps(int A_0)
	{
		steps = A_0;
	}

	internal int GetTile()
	{
		return tile;
	}

	internal void SetTile(int A_0)
	{
		tile = A_0;
	}

	internal int GetShift()
	{
		return shift;
	}

	internal void SetShift(int A_0)
	{
		shift = A_0;
	}

	/// <summary>
	/// Every field starts at its type's default value until a setter is called.
	/// </summary>
	internal GradientFillSettings()
	{
	}

	private GradientShadeType shadeType;

	private int angle;

	private int steps;

	private int tile;

	private int shift;
}
