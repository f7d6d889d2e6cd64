/*
 * Static helpers that derive drawable text and chart values from a text body and a render context.
 * The font comes from context.mtf().aehy(), drf() when alternate is set and dre() otherwise, and
 * line placement, height, width and count come from the resulting FontInfo. Other helpers build
 * chart elements from a binder, sum series weights, pad bounds, wrap strings in a SeriesLayout,
 * and normalise, validate or truncate text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing;

internal class TextMeasurer
{
	/// <summary>
	/// Capture groups lowercased for firstCasePattern and secondCasePattern matches.
	/// </summary>
	private const int FirstPatternGroup = 5;
	private const int SecondPatternGroup = 1;

	private static readonly Regex stripPattern;
	private static readonly Regex formatPattern;
	private static readonly Regex firstCasePattern;
	private static readonly Regex secondCasePattern;

	/// <summary>
	/// The patterns come from Pdf3DActivation.b with key 6 and are compiled once for every later
	/// call.
	/// </summary>
	static TextMeasurer()
	{
		int key = 6;
		TextMeasurer.stripPattern = new Regex(Pdf3DActivation.b("∠搢愤", key), RegexOptions.Compiled);
		TextMeasurer.formatPattern = new Regex(Pdf3DActivation.b("吨嬰嘲復吴", key), RegexOptions.Compiled);
		TextMeasurer.firstCasePattern = new Regex(Pdf3DActivation.b("尲尵屳", key), RegexOptions.Compiled);
		TextMeasurer.secondCasePattern = new Regex(Pdf3DActivation.b("忬岮崰尲툴", key), RegexOptions.Compiled);
	}

	private TextMeasurer()
	{
	}

	/// <summary>
	/// Y is increased by fzw() before the ChildItem is built, so Y 10 with fzw() 12 is passed as
	/// 22.
	/// </summary>
	internal static ChildItem CreateLine(string text, PointF location, TextBody body, RenderContext context, bool alternate)
	{
		FontInfo font = TextMeasurer.GetFontInfo(body, alternate, context);
		ArgbColor runColor = TextMeasurer.GetRunBrush(body, context);
		ArgbColor fillColor = TextMeasurer.GetFillBrush(body, context);
		location = new PointF(location.X, location.Y + font.fzw());
		return new ChildItem(font, runColor, fillColor, location, text, 0f);
	}

	internal static float MeasureLineHeight(TextBody body, RenderContext context, bool alternate)
	{
		return TextMeasurer.GetFontInfo(body, alternate, context).fzu();
	}

	internal static float MeasureLineWidth(TextBody body, RenderContext context, bool alternate)
	{
		return TextMeasurer.GetFontInfo(body, alternate, context).fzx();
	}

	/// <summary>
	/// Assigns the chosen font to body.imw() through mqo, so the body keeps it after the call; body
	/// must not be null here.
	/// </summary>
	private static FontInfo GetFontInfo(TextBody body, bool alternate, RenderContext context)
	{
		FontHandle font;
		if (alternate)
		{
			font = context.mtf().aehy().drf();
		}
		else
		{
			font = context.mtf().aehy().dre();
		}
		body.imw().mqo(font);
		return context.mth().__n5feceb66ffc86f38d952786c(body.imw());
	}

	/// <summary>
	/// A null body gets a fresh FontHandle, and only dre() is applied, never drf().
	/// </summary>
	internal static ArgbColor GetRunBrush(TextBody body, RenderContext context)
	{
		FontHandle handle = body != null ? body.imw() : new FontHandle();
		handle.mqo(context.mtf().aehy().dre());
		return handle.mqm().__n8527a891e224136950ff32ca(context.mtf().aehz().dqt());
	}

	internal static ArgbColor GetFillBrush(TextBody body, RenderContext context)
	{
		FontHandle handle = body != null ? body.imw() : new FontHandle();
		handle.mqo(context.mtf().aehy().dre());
		ArgbColor result = ArgbColor.ltl;
		if (handle.mrg() != null && handle.mrg().lli() != null)
		{
			result = handle.mrg().lli().__n8527a891e224136950ff32ca(context.mtf().aehz().dqt());
		}
		return result;
	}

	/// <summary>
	/// When utx() exists it is passed to binder.dqw and the converter is cleared with kdk(null)
	/// before utx() derives the result; a null result becomes ArgbColor.ltl with 0, so null is
	/// never returned.
	/// </summary>
	internal static ExecutionContext ComputeOffset(AxisLine line, BinderBase binder, int index)
	{
		ExecutionContext result = binder.dqt(index);
		if (line.utx() != null)
		{
			binder.dqw(line.utx(), index);
			binder.dqt().kdk((IConverter)null);
			result = line.utx().__n5feceb66ffc86f38d952786c(binder.dqt());
		}
		if (result == null)
		{
			result = new ExecutionContext(ArgbColor.ltl, 0f);
		}
		return result;
	}

	internal static ElementNode CreateElement(AxisLine line, BinderBase binder, int index, PathElement path)
	{
		ElementNode result = binder.dqw(index, path);
		if (line.utw() != null)
		{
			binder.dqt().kdk((IConverter)null);
			result = line.utw().__ne629fa6598d732768f7c726b(binder.dqt());
		}
		// A texture brush then receives the X and Y of binder.dqt().kdl().
		TextMeasurer.ApplyTextureOffset(result, binder.dqt().kdl());
		return result;
	}

	private static void ApplyTextureOffset(ElementNode node, RectangleF bounds)
	{
		if (node == null || node.ipe() != PsBrushType.Texture)
		{
			return;
		}
		IWidthSetter setter = (IWidthSetter)node;
		// A new matrix is installed when ykr(matrix, null) holds, so ykp has one to act on; Append
		// applies the step after the existing transform.
		if (TransformMatrix.ykr(setter.wsw(), (TransformMatrix)null))
		{
			setter.wsx(new TransformMatrix());
		}
		setter.wsw().ykp(bounds.X, bounds.Y, MatrixOrder.Append);
	}

	internal static void AppendParts(ElementCollection2 collection, AxisLine line, BinderBase binder, int index)
	{
		collection.olb(TextMeasurer.CreateElement(line, binder, index, (PathElement)collection));
		collection.olb(TextMeasurer.ComputeOffset(line, binder, index));
	}

	/// <summary>
	/// Sums tick values per index across all series, skipping null ticks, so 2 and 3 at index 0
	/// give 5; slots where ColorMath.giv holds then become 1.
	/// </summary>
	internal static float[] BuildWeights(ChartHost host)
	{
		float[] weights = new float[host.dqa()];
		foreach (ChartSeries series in host.dpu())
		{
			for (int i = 0; i < weights.Length; i++)
			{
				AxisTick tick = series.utc().yih(i);
				if (tick != null)
				{
					weights[i] += tick.__n6b86b273ff34fce19d6b804e();
				}
			}
		}
		for (int i = 0; i < weights.Length; i++)
		{
			if (ColorMath.giv((double)weights[i]))
			{
				weights[i] = 1f;
			}
		}
		return weights;
	}

	/// <summary>
	/// Returns 1 when size reaches fzw(); otherwise it truncates fzw()/size + 1, so fzw() 25 and
	/// size 10 give 3.5, which becomes 3.
	/// </summary>
	internal static int CountLines(float size, TextBody body, RenderContext context)
	{
		FontInfo font = TextMeasurer.GetFontInfo(body, false, context);
		if (size >= font.fzw())
		{
			return 1;
		}
		return (int)(font.fzw() / size + 1f);
	}

	/// <summary>
	/// Uppercases every 'm', then lowercases group 5 of the first firstCasePattern match and group
	/// 1 of the first secondCasePattern match.
	/// </summary>
	internal static string NormalizeText(string text)
	{
		string result = text.Replace('m', 'M');
		result = TextMeasurer.LowercaseMatchedGroup(result, true);
		result = TextMeasurer.LowercaseMatchedGroup(result, false);
		return result;
	}

	private static string LowercaseMatchedGroup(string text, bool useFirstPattern)
	{
		Regex regex = useFirstPattern ? TextMeasurer.firstCasePattern : TextMeasurer.secondCasePattern;
		int group = useFirstPattern ? FirstPatternGroup : SecondPatternGroup;
		Match match = regex.Match(text);
		if (!AlignmentHelper.ablu(match.Value))
		{
			return text;
		}
		string value = match.Groups[group].Value;
		// Every occurrence of the matched text is replaced, each with all copies of the group text
		// lowercased.
		return text.Replace(match.Value, match.Value.Replace(value, value.ToLower()));
	}

	internal static bool IsValidFormat(string format)
	{
		if (!AlignmentHelper.ablu(format))
		{
			return false;
		}
		// formatPattern is tested only on what remains after stripPattern matches are removed.
		string input = TextMeasurer.stripPattern.Replace(format, "");
		return TextMeasurer.formatPattern.IsMatch(input);
	}

	internal static RectangleF ResolveBounds(RectangleF bounds, PaddingSpec padding, RenderContext context)
	{
		if (padding == null)
		{
			return bounds;
		}
		// Padding values scale the size of context.mti(); the bounds argument is used only when
		// padding is null.
		float x = (float)(context.mti().Width * padding.wrj());
		float y = (float)(context.mti().Height * padding.wrk());
		float width = (float)(context.mti().Width * padding.wrh());
		float height = (float)(context.mti().Height * padding.wrc());
		// A zero wrd() makes wrh() an end position: width 400, wrj 0.25 and wrh 0.5 give x 100 and
		// width 100; wre() does the same for height.
		if (padding.wrd() == 0)
		{
			width -= x;
		}
		if (padding.wre() == 0)
		{
			height -= y;
		}
		// Non-positive sizes extend to the far edge: wrh 0.2 gives 80 - 100 = -20, so the width
		// becomes 300.
		if (width <= 0f)
		{
			width = context.mti().Width - x;
		}
		if (height <= 0f)
		{
			height = context.mti().Height - y;
		}
		return new RectangleF(x, y, width, height);
	}

	internal static SeriesLayout CreateFromText(string text)
	{
		return TextMeasurer.CreateFromLines(new string[] { text });
	}

	/// <summary>
	/// Each line gets its own DocumentPart with one TextContent, in order; an empty array gives a
	/// styled layout with no parts.
	/// </summary>
	internal static SeriesLayout CreateFromLines(string[] lines)
	{
		SeriesLayout layout = new SeriesLayout();
		layout.ine(new DocumentStyle());
		foreach (string line in lines)
		{
			DocumentPart part = new DocumentPart();
			layout.inh().wqb(part);
			TextContent content = new TextContent();
			part.kca((ContentBase)content);
			content.iks(line);
		}
		return layout;
	}

	internal static string TruncateText(AxisTick tick)
	{
		string text = "";
		// A null tick or a zero fxf() yields an empty string; text over 22 characters is cut to
		// its first 22 before formatting.
		if (tick == null || tick.fxf() == 0)
		{
			return text;
		}
		text = tick.__nd4735e3a265e16eee03f5971();
		if (text.Length <= 22)
		{
			return text;
		}
		return string.Format(Pdf3DActivation.b("", 6), text.Substring(0, 22));
	}
}
