/*
 * Turns a shape's WordArt text into a render group holding one glyph layout, or an empty group
 * when there is no text. The font is sized to the shape height, and the layout is stretched
 * horizontally to the shape width, then rotated about the shape centre.
 */
using WelriTec.Fields;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WordArtShapeBuilder
{
	internal static RenderGroup BuildShapeGroup(ShapeRenderContext A_0)
	{
		WordArt wordArt = A_0.ShapeObject.WordArt;
		RenderGroup renderGroup = new RenderGroup();
		if (StringHelper.HasText(wordArt.Text))
		{
			string text = TextHelper.NormalizeText(wordArt.Text);
			DashPattern pen = A_0.Pen;
			FormatState brushState = A_0.FinalBrush as FormatState;
			FormatState penState = (pen != null) ? pen.GetFormat() as FormatState : null;
			SizeF sizeInPoints = A_0.ShapeObject.SizeInPoints;
			float width = sizeInPoints.Width;
			float height = sizeInPoints.Height;
			float rotation = (float)A_0.ShapeObject.Rotation;
			int num = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.Underline);
			MeasuredFont font = ((FontMeasureFactory)FontFactory2.GetFactory()).CreateFont(wordArt.FontFamily, height, (FontStyle)num, wordArt.FontFamily);
			PointF pointf = new PointF(0f, font.GetAscent() - (font.GetLineSpacing() - font.GetDescent()));
			// A missing brush or pen, or one with no colour, falls back to the default colour.
			ColorTranslator2 fillColor = (brushState == null || ColorTranslator2.AreEqual(brushState.GetColor(), null)) ? ColorTranslator2.Default : brushState.GetColor();
			ColorTranslator2 strokeColor = (penState == null || ColorTranslator2.AreEqual(penState.GetColor(), null)) ? ColorTranslator2.Default : penState.GetColor();
			GlyphLayout glyphLayout = new GlyphLayout(font, fillColor, strokeColor, pointf, text, SizeF.Empty, (float)wordArt.Spacing);
			SizeF sizeF = font.MeasureText(text);
			// Scales only x so the measured text fills the shape width. A 200pt wide shape with
			// text measuring 50pt gives a factor of 4.
			glyphLayout.SetTransform(new TransformMatrix(width / sizeF.Width, 0f, 0f, 1f, 0f, 0f));
			if (rotation != 0f)
			{
				float num2 = width * 0.5f;
				float num3 = height * 0.5f;
				glyphLayout.GetTransform().RotateAt(rotation, new PointF(num2, num3), MatrixOrder.Append);
			}
			((RenderContainer)renderGroup).AddChild(glyphLayout);
		}
		return renderGroup;
	}

	/// <summary>
	/// Flags 1, 2 and 4 match the Bold, Italic and Underline values of FontStyle, so bold with
	/// underline gives 5.
	/// </summary>
	private static int GetFontStyle(bool A_0, bool A_1, bool A_2)
	{
		int num = 0;
		if (A_0)
		{
			num |= 1;
		}
		if (A_1)
		{
			num |= 2;
		}
		if (A_2)
		{
			num |= 4;
		}
		return num;
	}
}
