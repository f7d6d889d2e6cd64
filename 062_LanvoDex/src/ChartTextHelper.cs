/*
 * Static helpers for chart drawing: text is laid out and measured with a font resolved from a
 * format after style defaults are applied, and series shapes take brushes and outlines from the
 * themed shape unless the series style supplies them. Other helpers sum per-index series values,
 * adjust letter case with two regex passes, validate names, map layout fractions to plot
 * rectangles, wrap strings in text documents and shorten labels.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartTextHelper
{
	private const int FirstPassGroup = 5;
	private const int SecondPassGroup = 1;
	private static readonly Regex StripPattern;
	private static readonly Regex NamePattern;
	private static readonly Regex FirstPassPattern;
	private static readonly Regex SecondPassPattern;

	static ChartTextHelper()
	{
		StripPattern = new Regex(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17), RegexOptions.Compiled);
		NamePattern = new Regex(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17), RegexOptions.Compiled);
		FirstPassPattern = new Regex(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17), RegexOptions.Compiled);
		SecondPassPattern = new Regex(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17), RegexOptions.Compiled);
	}

	private ChartTextHelper()
	{
	}

	/// <summary>
	/// Y moves down by the font ascent, so the given point is the top of the text.
	/// </summary>
	internal static TextElement2 BuildTextLayout(string text, PointF location, spr᳨ format, ChartContext2 context, bool useSecondary)
	{
		ScaledFont font = GetScaledFont(format, useSecondary, context);
		ArgbColor fillColor = CreateFontSpec(format, context);
		ArgbColor outlineColor = ResolveFont(format, context);
		location = new PointF(location.X, location.Y + font.Ascent());
		return new TextElement2(font, fillColor, outlineColor, location, text, 0f);
	}

	/// <summary>
	/// Resolves the font the same way layout does; the result is that font's Size.
	/// </summary>
	internal static float GetLineSpacing(spr᳨ format, ChartContext2 context, bool useSecondary)
	{
		return GetScaledFont(format, useSecondary, context).Size();
	}

	internal static float GetTextWidth(spr᳨ format, ChartContext2 context, bool useSecondary)
	{
		return GetScaledFont(format, useSecondary, context).Height();
	}

	private static ScaledFont GetScaledFont(spr᳨ format, bool useSecondary, ChartContext2 context)
	{
		RunProperties defaults = useSecondary ? context.StyleResolver().ᜑ().ᜁ() : context.StyleResolver().ᜑ().ᜀ();
		// format is dereferenced here, so it must not be null, unlike in CreateFontSpec.
		format.ᜁ().CopyFrom(defaults);
		return context.Workbook().ᜀ(format.ᜁ());
	}

	internal static ArgbColor CreateFontSpec(spr᳨ format, ChartContext2 context)
	{
		// A null format gets fresh run properties, leaving the style defaults to decide.
		RunProperties properties = format != null ? format.ᜁ() : new RunProperties();
		properties.CopyFrom(context.StyleResolver().ᜑ().ᜀ());
		return properties.Fill().ᜀ(context.StyleResolver().ᜁ().ᜅ());
	}

	internal static ArgbColor ResolveFont(spr᳨ format, ChartContext2 context)
	{
		RunProperties properties = format != null ? format.ᜁ() : new RunProperties();
		properties.CopyFrom(context.StyleResolver().ᜑ().ᜀ());
		// Used when there is no outline or its ᜄ() entry is null.
		ArgbColor color = ArgbColor.PredefinedColor142;
		if (properties.Outline() != null && properties.Outline().ᜄ() != null)
		{
			color = properties.Outline().ᜄ().ᜀ(context.StyleResolver().ᜁ().ᜅ());
		}
		return color;
	}

	internal static sprỞ GetOrCreateElement(SeriesStyle style, ThemedShapeBase shape, int index)
	{
		// A series fill replaces the shape's outline after being applied with the transform reset;
		// a null result becomes PredefinedColor142 with 0.
		sprỞ result = shape.CreateOutline(index);
		if (style.Fill() != null)
		{
			shape.ApplyElement(style.Fill(), index);
			shape.Transform().ᜀ((sprḧ)null);
			result = style.Fill().ᜀ(shape.Transform());
		}
		if (result == null)
		{
			result = new sprỞ(ArgbColor.PredefinedColor142, 0f);
		}
		return result;
	}

	internal static PsBrush CreateElement(SeriesStyle style, ThemedShapeBase shape, int index, sprᯩ element)
	{
		// A style border replaces the rendered brush; textures are then offset by the transform's
		// bounds.
		PsBrush result = shape.Render(index, element);
		if (style.Border() != null)
		{
			shape.Transform().ᜀ((sprḧ)null);
			result = style.Border().ᜁ(shape.Transform());
		}
		OffsetTexture(result, shape.Transform().ᜀ());
		return result;
	}

	private static void OffsetTexture(PsBrush brush, RectangleF bounds)
	{
		if (brush == null || brush.GetBrushType() != PsBrushType.Texture)
		{
			return;
		}
		sprῘ texture = (sprῘ)brush;
		// A missing transform is replaced first so the append below has a matrix to act on.
		if (TransformMatrix.ᜁ(texture.GetTransform(), (TransformMatrix)null))
		{
			texture.SetTransform(new TransformMatrix());
		}
		texture.GetTransform().ᜀ(bounds.X, bounds.Y, MatrixOrder.Append);
	}

	internal static void AppendElements(sprḖ path, SeriesStyle style, ThemedShapeBase shape, int index)
	{
		path.Style(CreateElement(style, shape, index, path));
		path.Options(GetOrCreateElement(style, shape, index));
	}

	internal static float[] ComputeWeights(sprᷯ group)
	{
		// Each series adds its tertiary value at every index; null values add nothing.
		float[] weights = new float[group.dig()];
		foreach (ChartModel series in group.ᜎ())
		{
			for (int i = 0; i < weights.Length; i++)
			{
				ChartValue value = series.TertiarySeries().ᜀ(i);
				if (value != null)
				{
					weights[i] += value.Value();
				}
			}
		}
		for (int i = 0; i < weights.Length; i++)
		{
			// Zero totals become 1: series with 2 and 3 at index 0 give 5, and an index without
			// values gives 1.
			if (MathUtil.IsZero(weights[i]))
			{
				weights[i] = 1f;
			}
		}
		return weights;
	}

	internal static int CountLinesNeeded(float available, spr᳨ format, ChartContext2 context)
	{
		ScaledFont font = GetScaledFont(format, false, context);
		// Ascent 10 with 4 available gives (int)(10 / 4 + 1) = 3.
		if (available >= font.Ascent())
		{
			return 1;
		}
		return (int)(font.Ascent() / available + 1f);
	}

	internal static string NormalizeCase(string code)
	{
		// Only first matches are used; a pattern without a match leaves the string unchanged.
		string result = code.Replace('m', 'M');
		result = LowerCaseGroup(result, true);
		result = LowerCaseGroup(result, false);
		return result;
	}

	private static string LowerCaseGroup(string code, bool firstPass)
	{
		Regex regex = firstPass ? FirstPassPattern : SecondPassPattern;
		int group = firstPass ? FirstPassGroup : SecondPassGroup;
		Match match = regex.Match(code);
		if (!sprᾘ.IsNotNullOrEmpty(match.Value))
		{
			return code;
		}
		string part = match.Groups[group].Value;
		// Replace hits every occurrence of the matched text, and of the group text inside it.
		return code.Replace(match.Value, match.Value.Replace(part, part.ToLower()));
	}

	internal static bool IsValidName(string name)
	{
		if (!sprᾘ.IsNotNullOrEmpty(name))
		{
			return false;
		}
		// Text matched by StripPattern is removed before NamePattern is tested.
		string text = StripPattern.Replace(name, "");
		return NamePattern.IsMatch(text);
	}

	internal static RectangleF ResolveRectangle(RectangleF rect, LayoutSettings layout, ChartContext2 context)
	{
		if (layout == null)
		{
			return rect;
		}
		// Fractions of the plot size: x uses Width(), y Height(), width Y() and height X().
		float x = (float)(context.PlotSize().Width * layout.Width());
		float y = (float)(context.PlotSize().Height * layout.Height());
		float width = (float)(context.PlotSize().Width * layout.Y());
		float height = (float)(context.PlotSize().Height * layout.X());
		// HeightMode Edge makes width a far edge: plot width 400, Width() 0.25 and Y() 0.5 give x
		// 100 and width 100.
		if (layout.HeightMode() == LayoutMode.Edge)
		{
			width -= x;
		}
		if (layout.XMode() == LayoutMode.Edge)
		{
			height -= y;
		}
		// A non-positive size falls back to the rest of the plot, such as 400 - 100 = 300.
		if (width <= 0f)
		{
			width = context.PlotSize().Width - x;
		}
		if (height <= 0f)
		{
			height = context.PlotSize().Height - y;
		}
		return new RectangleF(x, y, width, height);
	}

	internal static spr᷐ CreateDocument(string content)
	{
		return CreateDocumentFromItems(new string[1] { content });
	}

	internal static spr᷐ CreateDocumentFromItems(string[] items)
	{
		spr᷐ document = new spr᷐();
		document.ᜀ(new RecordRegistry());
		foreach (string item in items)
		{
			// One ShapeContainer2 with one TextContent per string; an empty array adds none.
			ShapeContainer2 container = new ShapeContainer2();
			document.ᜂ().ᜀ(container);
			TextContent content = new TextContent();
			container.AddChild(content);
			content.Text(item);
		}
		return document;
	}

	internal static string TruncateLabel(ChartValue value)
	{
		string result = "";
		if (value == null || (int)value.ValueKind() == 0)
		{
			return result;
		}
		result = value.Text();
		// Up to 22 characters pass through; longer text keeps its first 22 for the format string.
		if (result.Length <= 22)
		{
			return result;
		}
		return string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10), result.Substring(0, 22));
	}
}
