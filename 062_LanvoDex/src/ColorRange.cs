/*
 * Holds an inclusive box of colours between a lower and an upper ArgbColor, built either around
 * one colour with a tolerance or from two given bounds, and tests whether a colour falls inside it
 * channel by channel. Only red, green and blue take part: the tolerance constructor passes no
 * alpha, and Contains compares just the three channels. Both constructors reject a null or empty
 * colour.
 */
using System;
using LanvoDex.Actions;

internal class ColorRange
{
	public ColorRange(ArgbColor color, int tolerance)
	{
		if (ArgbColor.Equality(color, null) || color.IsEmpty)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("亃优", 11));
		}
		// Each channel is widened by tolerance and clamped to 0–255, so colour (250, 10, 100) with
		// tolerance 20 gives lower (230, 0, 80) and upper (255, 30, 120).
		this.lower = new ArgbColor(Math.Max(color.Red - tolerance, 0), Math.Max(color.Green - tolerance, 0), Math.Max(color.Blue - tolerance, 0));
		this.upper = new ArgbColor(Math.Min(color.Red + tolerance, 255), Math.Min(color.Green + tolerance, 255), Math.Min(color.Blue + tolerance, 255));
	}

	public ColorRange(ArgbColor lower, ArgbColor upper)
	{
		if (ArgbColor.Equality(lower, null) || lower.IsEmpty)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("亣优", 17));
		}
		if (ArgbColor.Equality(upper, null) || upper.IsEmpty)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("亣优", 17));
		}
		this.lower = lower;
		this.upper = upper;
	}

	public ArgbColor Lower
	{
		get
		{
			return this.lower;
		}
	}

	public ArgbColor Upper
	{
		get
		{
			return this.upper;
		}
	}

	// The bounds under the names the 015 callers of the colour key give them: RasterImage.SetColorKey GetLowColor()/
	// GetHighColor(), BitmapWrapper LowerBound()/UpperBound() (015 ColorRange.cs's names), PdfPagePainter Low()/High().
	public ArgbColor GetLowColor() { return this.Lower; }
	public ArgbColor GetHighColor() { return this.Upper; }
	public ArgbColor LowerBound() { return this.Lower; }
	public ArgbColor UpperBound() { return this.Upper; }
	public ArgbColor Low() { return this.Lower; }
	public ArgbColor High() { return this.Upper; }

	public override int GetHashCode()
	{
		// The lower hash is multiplied by 397 before the XOR, so the two bounds do not contribute
		// symmetrically and swapped bounds need not hash alike.
		return this.lower.GetHashCode() * 397 ^ this.upper.GetHashCode();
	}

	public bool Contains(ArgbColor color)
	{
		return this.Contains(color.Red, color.Green, color.Blue);
	}

	public bool Contains(int red, int green, int blue)
	{
		// Both ends are inclusive: with the range above, (255, 0, 80) is inside and (229, 0, 80)
		// is not.
		if (red < this.Lower.Red || red > this.Upper.Red)
		{
			return false;
		}
		if (green < this.Lower.Green || green > this.Upper.Green)
		{
			return false;
		}
		if (blue < this.Lower.Blue)
		{
			return false;
		}
		return blue <= this.Upper.Blue;
	}

	private readonly ArgbColor upper;

	private readonly ArgbColor lower;
}
