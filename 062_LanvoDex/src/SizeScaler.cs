/*
 * Scales a SizeF by a separate rational factor on each axis, multiplying the width by
 * XNumerator/XDenominator and the height by YNumerator/YDenominator.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class SizeScaler
{
	private readonly int xDenominator;

	private readonly int xNumerator;

	private readonly int yDenominator;

	private readonly int yNumerator;

	public int YDenominator => yDenominator;

	public int YNumerator => yNumerator;

	public int XDenominator => xDenominator;

	public int XNumerator => xNumerator;

	/// <summary>
	/// The parameters come as the y pair before the x pair, each with the denominator first, so
	/// callers must pass them in that order.
	/// </summary>
	public SizeScaler(int yDenominator, int yNumerator, int xDenominator, int xNumerator)
	{
		this.yDenominator = yDenominator;
		this.yNumerator = yNumerator;
		this.xDenominator = xDenominator;
		this.xNumerator = xNumerator;
	}

	public SizeF Scale(SizeF size)
	{
		// Both denominators are checked before any division, so a zero on either axis fails the
		// whole call.
		if (YDenominator == 0 || XDenominator == 0)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("㔖ꩨ\ud88e\udc50摚牜扞慠湩\ue002摦瑩湡眯攠楨桧⁴", 14));
		}
		// The numerator is multiplied in first, in float: a width of 100 with 3/4 gives 300/4 =
		// 75.
		return new SizeF(size.Width * (float)XNumerator / (float)XDenominator, size.Height * (float)YNumerator / (float)YDenominator);
	}
}
