/*
 * Turns a shape's WordArt into a ShapeContainer holding one TextPathLayout, laid out with a font
 * as tall as the shape, stretched horizontally to the shape's width and rotated about its centre.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class WordArtShapeBuilder
{
	internal static ShapeContainer CreateShape(sprῺ shape)
	{
		string text = null;
		WordArt wordArt = shape.ᜉ().WordArt;
		ShapeContainer result = new ShapeContainer();
		// Text that sprḦ.ᜋ rejects yields an empty container.
		if (!sprḦ.ᜋ(wordArt.Text))
		{
			return result;
		}
		text = sprᮥ.ᜃ(wordArt.Text);
		__ne9ce6fdfe15c0af9abebacda textProvider = shape.ᜇ();
		RunStyle runStyle = shape.ᜎ() as RunStyle;
		RunStyle providerStyle = null;
		if (textProvider != null)
		{
			providerStyle = textProvider.ᜌ() as RunStyle;
		}
		SizeF sizeInPoints = shape.ᜉ().SizeInPoints;
		float width = sizeInPoints.Width;
		float height = sizeInPoints.Height;
		float num = (float)shape.ᜉ().Rotation;
		int style = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.Underline);
		FontMetrics metrics = ((FontCreator)FontProvider.ᜂ()).ᜀ(wordArt.FontFamily, height, (FontStyle)style, wordArt.FontFamily);
		PointF point = new PointF(0f, metrics.ᜑ() - (metrics.ᜏ() - metrics.ᜃ()));
		// Each fill stays FillStyle.ទ unless its style (the shape's run style first, the text
		// provider's style second) has a fill for which FillStyle.ᜁ with null returns false.
		FillStyle primaryFill = FillStyle.ទ;
		if (runStyle != null && !FillStyle.ᜁ(runStyle.ᜀ(), (FillStyle)null))
		{
			primaryFill = runStyle.ᜀ();
		}
		FillStyle secondaryFill = FillStyle.ទ;
		if (providerStyle != null && !FillStyle.ᜁ(providerStyle.ᜀ(), (FillStyle)null))
		{
			secondaryFill = providerStyle.ᜀ();
		}
		TextPathLayout layout = new TextPathLayout(metrics, primaryFill, secondaryFill, point, text, SizeF.Empty, (float)wordArt.Spacing);
		SizeF sizeF = metrics.ᜃ(text);
		// Horizontal scale: a shape 200 points wide with text measured at 50 points gives 4.
		float num2 = width / sizeF.Width;
		layout.ᜀ(new AffineMatrix(num2, 0f, 0f, 1f, 0f, 0f));
		if (num != 0f)
		{
			float num3 = width * 0.5f;
			float num4 = height * 0.5f;
			// Append applies the rotation after the scale, turning about the shape's centre.
			layout.ᜃ().ᜀ(num, new PointF(num3, num4), MatrixOrder.Append);
		}
		((IShapeContainer)result).ᜁ((Segment)layout);
		return result;
	}

	/// <summary>
	/// Flags 1, 2 and 4 match System.Drawing.FontStyle Bold, Italic and Underline, so bold with
	/// underline gives 5.
	/// </summary>
	private static int GetFontStyle(bool bold, bool italic, bool underline)
	{
		int num = 0;
		if (bold)
		{
			num |= 1;
		}
		if (italic)
		{
			num |= 2;
		}
		if (underline)
		{
			num |= 4;
		}
		return num;
	}
}
