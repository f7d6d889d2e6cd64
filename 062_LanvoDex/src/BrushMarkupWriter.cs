/*
 * Serializes a brush through a sprự writer, choosing a private routine by the brush's runtime
 * class and its ᜋ() type code. Solid and gradient brushes are written directly, and their colours
 * go out as stop records through WriteGradientStop. Hatch and texture brushes are first turned
 * into image bytes, then passed to WriteImageBrush, which registers the image with the sprᦈ
 * context. Each routine matches every writer.ᜉ call with a later writer.ᜄ call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class BrushMarkupWriter
{
	private BrushMarkupWriter()
	{
	}

	internal static void WriteBrush(sprự writer, sprᦈ context, sprᢽ brush)
	{
		int key = 16;
		// Tested before the switch, so sprᲇ brushes take the point-gradient path whatever type
		// code ᜋ() reports.
		if (brush is sprᲇ)
		{
			WritePointGradientBrush(writer, (sprᲇ)brush);
			return;
		}
		switch (brush.ᜋ())
		{
		case PsBrushType.Solid:
			WriteSolidBrush(writer, (spr៩)brush);
			break;
		case PsBrushType.Hatch:
			// The casts select the private WriteBrush overloads below, which produce image bytes
			// and then delegate to WriteImageBrush.
			WriteBrush(writer, context, (sprṻ)brush);
			break;
		case PsBrushType.Texture:
			WriteBrush(writer, context, (sprῘ)brush);
			break;
		case PsBrushType.LinearGradient:
			WriteLinearGradientBrush(writer, (mk)brush);
			break;
		case PsBrushType.PathGradient:
			WriteBrush(writer, context, sprḵ.ᜀ((sprᩉ)brush));
			break;
		default:
			// Any type code not listed above ends here.
			throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}

	internal static void WriteImageBrush(sprự writer, sprᦈ context, byte[] imageData, spr᪃ imageTransform, RectangleF viewport, WrapMode wrapMode, spr៦ transform)
	{
		int key = 19;
		sprῴ image = context.ᜀ(imageData, imageTransform);
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), image.ᜁ());
		sprᝋ size = image.ᜂ();
		RectangleF viewbox = new RectangleF(0f, 0f, (float)sprᤈ.ᜀ(size.ᜅ()), (float)sprᤈ.ᜀ(size.ᜃ()));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), viewbox);
		// The viewport is mapped through imageTransform.ᜁ only when spr᪃.ᜀ reports false for that
		// transform.
		if (!spr᪃.ᜀ(imageTransform))
		{
			viewport = imageTransform.ᜁ(viewport);
		}
		// A width or height of zero or less falls back to the image's own size. Hatch brushes pass
		// RectangleF.Empty, which gives an area of 0, 0, image width, image height.
		RectangleF area = new RectangleF(viewport.X, viewport.Y, (viewport.Width > 0f) ? viewport.Width : (float)size.ᜅ(), (viewport.Height > 0f) ? viewport.Height : (float)size.ᜃ());
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), area);
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		// The transform entry is optional and depends on the spr៦.ᜀ check against null; hatch
		// brushes pass null.
		if (spr៦.ᜀ(transform, null))
		{
			writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), transform);
		}
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), sprᤈ.ᜀ(wrapMode));
		writer.ᜄ();
	}

	private static void WriteSolidBrush(sprự writer, spr៩ brush)
	{
		int key = 16;
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), brush.ᜀ());
		writer.ᜄ();
	}

	private static void WriteLinearGradientBrush(sprự writer, mk brush)
	{
		int key = 15;
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		// The axis runs from the rectangle's X, Y to its Right, Top, so it follows the top edge: a
		// rectangle at 10, 20 sized 100 by 50 gives 10, 20 to 110, 20.
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), brush.ᜄ().X, brush.ᜄ().Y);
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), brush.ᜄ().Right, brush.ᜄ().Top);
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		if (spr៦.ᜀ(brush.ᜉ(), null))
		{
			writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), brush.ᜉ());
		}
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		// Explicit stops are written in array order, and an empty array writes no stops. Null
		// falls back to the two end colours at offsets 0 and 1.
		if (brush.ᜇ() != null)
		{
			gd[] stops = brush.ᜇ();
			for (int index = 0; index < stops.Length; index++)
			{
				gd stop = stops[index];
				WriteGradientStop(writer, stop.ᜀ(), stop.ᜁ());
			}
		}
		else
		{
			WriteGradientStop(writer, brush.ᜀ(), 0f);
			WriteGradientStop(writer, brush.ᜁ(), 1f);
		}
		writer.ᜄ();
		writer.ᜄ();
	}

	private static void WritePointGradientBrush(sprự writer, sprᲇ brush)
	{
		int key = 13;
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		PointF start = brush.ᜄ();
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), start.X, start.Y);
		PointF end = brush.ᜃ();
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), end.X, end.Y);
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		// Both colours pass through sprᭅ.ᜀ, and the offsets are fixed at 0 and 1.
		WriteGradientStop(writer, sprᭅ.ᜀ(brush.ᜁ()), 0f);
		WriteGradientStop(writer, sprᭅ.ᜀ(brush.ᜂ()), 1f);
		writer.ᜄ();
		writer.ᜄ();
	}

	private static void WriteGradientStop(sprự writer, sprᭅ color, float offset)
	{
		int key = 1;
		writer.ᜉ(LanvoDex.Actions.PdfNamedAction.b("", key));
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), color);
		writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), offset);
		writer.ᜄ();
	}

	private static void WriteBrush(sprự writer, sprᦈ context, sprṻ brush)
	{
		byte[] imageData = sprᠵ.ᜂ(brush);
		// The call passes no image transform and an empty viewport, so the image size is used,
		// with tiling and no extra transform.
		WriteImageBrush(writer, context, imageData, null, RectangleF.Empty, WrapMode.Tile, null);
	}

	private static void WriteBrush(sprự writer, sprᦈ context, sprῘ brush)
	{
		// source is disposed in the finally block even when reading or writing throws.
		sprḿ source = new sprḿ(brush);
		try
		{
			byte[] imageData = context.ᜇ().ᜀ(source);
			sprᝋ size = sprᾞ.dja(imageData);
			RectangleF viewport = new RectangleF(0f, 0f, (float)size.ᜁ(), (float)size.ᜎ());
			WriteImageBrush(writer, context, imageData, null, viewport, brush.ᜊ(), brush.ᜉ().ᜎ());
		}
		finally
		{
			if (source != null)
			{
				((IDisposable)source).Dispose();
			}
		}
	}
}
