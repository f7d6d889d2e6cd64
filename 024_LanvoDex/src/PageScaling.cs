/*
 * Computes the rectangle a page's content occupies inside a target area for the chosen scaling
 * mode. Arrange dispatches on ScalingMode to one helper per mode, passing each only the rectangles
 * it uses. CenterPage picks centering or top-left placement for actual-size and custom-scale
 * layouts, while shrink mode ignores it.
 */
using LanvoDex.Actions;
using LanvoDex.Print;
using System;
using System.Drawing;

internal class PageScaling
{
	private PdfSinglePageScalingMode scalingMode;

	private float scaleFactor;

	private bool centerPage;

	public PdfSinglePageScalingMode ScalingMode
	{
		get
		{
			return scalingMode;
		}
		set
		{
			scalingMode = value;
		}
	}

	public float ScaleFactor
	{
		get
		{
			return scaleFactor;
		}
		set
		{
			scaleFactor = value;
		}
	}

	public bool CenterPage
	{
		get
		{
			return centerPage;
		}
		set
		{
			centerPage = value;
		}
	}

	internal PageScaling()
	{
		// Defaults fill the target area, keep a 100 percent scale and center the page.
		scalingMode = PdfSinglePageScalingMode.FitSize;
		scaleFactor = 100f;
		centerPage = true;
	}

	internal RectangleF Arrange(RectangleF A_0, RectangleF A_1, RectangleF A_2)
	{
		switch (scalingMode)
		{
		case PdfSinglePageScalingMode.ShrinkOversized:
			return GetShrinkBounds(A_0, A_2);
		case PdfSinglePageScalingMode.CustomScale:
			return GetCustomScaleBounds(A_0, A_2);
		case PdfSinglePageScalingMode.FitSize:
			return GetFitBounds(A_0);
		// Actual size positions the content within the second rectangle, not the first.
		case PdfSinglePageScalingMode.ActualSize:
			return GetActualSizeBounds(A_1, A_2);
		default:
			throw new ArgumentException(PdfNamedAction.b("킻䍄䕆⑈╊☌♎⼐⼒⬔ⶖ⦘ₚₜ№⬠ⴢ㜤㐦㔨㠪㘬㜮㈰㨲㼴㰶ㄸ㤺㖼㨾", 9));
		}
	}

	private RectangleF GetFitBounds(RectangleF A_0)
	{
		return A_0;
	}

	private RectangleF GetActualSizeBounds(RectangleF A_0, RectangleF A_1)
	{
		if (CenterPage)
		{
			float x = A_0.X + (A_0.Width - A_1.Width) / 2f;
			float y = A_0.Y + (A_0.Height - A_1.Height) / 2f;
			return new RectangleF(x, y, A_1.Width, A_1.Height);
		}
		return new RectangleF(A_0.X, A_0.Y, A_1.Width, A_1.Height);
	}

	private RectangleF GetCustomScaleBounds(RectangleF A_0, RectangleF A_1)
	{
		RectangleF result = default(RectangleF);
		// ScaleFactor is a percentage, so 50 turns 200 by 100 content into 100 by 50.
		result.Width = A_1.Width * scaleFactor / 100f;
		result.Height = A_1.Height * scaleFactor / 100f;
		if (CenterPage)
		{
			result.X = A_0.X + (A_0.Width - result.Width) / 2f;
			result.Y = A_0.Y + (A_0.Height - result.Height) / 2f;
		}
		else
		{
			result.X = A_0.X;
			result.Y = A_0.Y;
		}
		return result;
	}

	private RectangleF GetShrinkBounds(RectangleF A_0, RectangleF A_1)
	{
		// The larger content-to-area ratio decides. With a 600 by 800 area, 300 by 400 content
		// gives 0.5 and is centered at offset 150, 200, while content at least as wide or tall as
		// the area gets the whole area.
		float num = A_1.Width / A_0.Width;
		float num2 = A_1.Height / A_0.Height;
		float num3;
		if (num >= num2)
		{
			num3 = num;
		}
		else
		{
			num3 = num2;
		}
		if (!(num3 >= 1f))
		{
			float x = A_0.X + (A_0.Width - A_1.Width) / 2f;
			float y = A_0.Y + (A_0.Height - A_1.Height) / 2f;
			return new RectangleF(x, y, A_1.Width, A_1.Height);
		}
		return A_0;
	}
}
