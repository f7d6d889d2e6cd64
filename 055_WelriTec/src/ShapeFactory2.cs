/*
 * CreateShape turns a PathShape into a BorderSet holding a single Polyline of text. If
 * FlagChecker.ᜋ rejects info.ᜑ(), it returns an empty set. Otherwise it gets the text, two colours
 * that fall back to ArgbColor.ទ, and text metrics sized by the shape's height with a style from
 * GetFontStyle. It then stretches the text across the shape's width and rotates it about the
 * centre when the rotation is nonzero.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeFactory2
{
	internal static BorderSet CreateShape(PathShape shape)
	{
		HyperlinkInfo info = shape.ᜉ().ᜡ();
		BorderSet result = new BorderSet();
		if (!FlagChecker.ᜋ(info.ᜑ()))
		{
			return result;
		}
		string text = ShapeUtils.ᜃ(info.ᜑ());
		ArcParams arc = shape.ᜇ();
		sprṯ fill = shape.ᜎ() as sprṯ;
		sprṯ arcFill = null;
		if (arc != null)
		{
			arcFill = arc.ᜌ() as sprṯ;
		}
		SizeF size = shape.ᜉ().GetSize();
		float width = size.Width;
		float height = size.Height;
		float rotation = (float)shape.ᜉ().GetScaledValue();
		int style = ShapeFactory2.GetFontStyle(info.ᜋ(), info.ᜇ(), info.ᜍ());
		TextMetrics metrics = ((__nfea68364048b4417dd32723d)__n62b217ccea44bb4527e7b4e3.ᜁ()).ᜀ(info.ᜈ(), height, (FontStyle)style, info.ᜈ());
		PointF origin = new PointF(0f, metrics.ᜐ() - (metrics.ᜎ() - metrics.ᜃ()));
		// ArgbColor.ទ is used when the object is missing, or when ArgbColor.ᜁ holds for its colour
		// and null.
		ArgbColor fillColor = (fill == null || ArgbColor.ᜁ(fill.ᜀ(), (ArgbColor)null)) ? ArgbColor.ទ : fill.ᜀ();
		ArgbColor arcColor = (arcFill == null || ArgbColor.ᜁ(arcFill.ᜀ(), (ArgbColor)null)) ? ArgbColor.ទ : arcFill.ᜀ();
		Polyline polyline = new Polyline(metrics, fillColor, arcColor, origin, text, SizeF.Empty, (float)info.ᜎ());
		SizeF textSize = metrics.ᜃ(text);
		// The first value is the shape width over the measured text width, so a width of 200 and
		// text 50 wide give 4; the second row stays 0, 1.
		polyline.ᜀ(new spr᮪(width / textSize.Width, 0f, 0f, 1f, 0f, 0f));
		if (rotation != 0f)
		{
			// The pivot is the shape's centre, so 100×40 rotates about (50,20). Append applies the
			// rotation after the transform already set.
			float num = width * 0.5f;
			float num2 = height * 0.5f;
			polyline.ᜃ().ᜀ(rotation, new PointF(num, num2), MatrixOrder.Append);
		}
		((Collection)result).ᜁ(polyline);
		return result;
	}

	private static int GetFontStyle(bool bold, bool italic, bool underline)
	{
		int style = 0;
		if (bold)
		{
			style |= 1;
		}
		if (italic)
		{
			style |= 2;
		}
		if (underline)
		{
			style |= 4;
		}
		return style;
	}
}
