/*
 * Turns an effect expression string into an INumericEvaluator. The text is split on spaces and
 * empty pieces are dropped, then the first token selects the evaluator class and helper object to
 * build. The full token array, name included, goes to that constructor. An expression with no
 * tokens, or an unknown name, raises ArgumentOutOfRangeException.
 */
using System;

internal class OperationParser : INameResolver
{
	/// <summary>
	/// Matching on the first token is exact and case-sensitive. For example, "Blur 4 2" yields a
	/// ChannelTransform given {"Blur","4","2"} and a new ClampFunction. Each name maps to one of
	/// three wrappers: ChannelTransform, PairOperation or ListOperation.
	/// </summary>
	public INumericEvaluator __n5feceb66ffc86f38d952786c(string expression)
	{
		string[] tokens = Tokenize(expression);
		string text = tokens[0];
		INumericEvaluator result;
		switch (text)
		{
		case "Blur":
			result = new ChannelTransform(tokens, new ClampFunction());
			break;
		case "FadeInThenOut":
			result = new PairOperation(tokens, new ColorOperand());
			break;
		case "Glow":
			result = new ListOperation(tokens, new FontOperand());
			break;
		case "OuterShadow":
			result = new ChannelTransform(tokens, new VectorMath());
			break;
		case "PresetShadow":
			result = new ListOperation(tokens, new IdentityScaler());
			break;
		case "Reflection":
			result = new ChannelTransform(tokens, new TextOperand());
			break;
		case "SolidColorFill":
			result = new ChannelTransform(tokens, new ProportionCalculator());
			break;
		case "Sharpen":
			result = new PairOperation(tokens, new ScaledTangent());
			break;
		case "SoftEdges":
			result = new ListOperation(tokens, new XObjectOperand());
			break;
		case "Grayscale":
			result = new ChannelTransform(tokens, new ValueSelector());
			break;
		case "SimpleFill":
			result = new ChannelTransform(tokens, new DashOperand());
			break;
		case "Tint":
			result = new ChannelTransform(tokens, new AverageFunction());
			break;
		case "CutAwayBottom":
			result = new PairOperation(tokens, new LineOperand());
			break;
		case "CutAwayTop":
			result = new PairOperation(tokens, new GlyphOperand());
			break;
		case "Inner":
			result = new PairOperation(tokens, new MarkOperand());
			break;
		case "SnapToGrid":
			result = new PairOperation(tokens, new DoubleMaximum());
			break;
		case "Fade":
			result = new ChannelTransform(tokens, new SpaceOperand());
			break;
		default:
			// Any name missing from the cases above, including a differently cased one, ends up
			// here.
			throw new ArgumentOutOfRangeException("0x8003f1bb", string.Format("0x8022f1e2", text));
		}
		return result;
	}

	/// <summary>
	/// Only the space character separates tokens, so tabs or newlines remain inside a token.
	/// </summary>
	private static string[] Tokenize(string expression)
	{
		string[] tokens = expression.Split(new char[]
		{
			' '
		});
		tokens = OperationParser.RemoveEmpty(tokens);
		if (tokens.Length == 0)
		{
			throw new ArgumentOutOfRangeException("0x80038134", string.Format("0x8022f14c", expression));
		}
		return tokens;
	}

	/// <summary>
	/// The first pass counts the tokens that GeneralUtils.HasText accepts so the result array is
	/// sized exactly; the second pass copies them in their original order.
	/// </summary>
	private static string[] RemoveEmpty(string[] tokens)
	{
		int count = 0;
		string[] source = tokens;
		int i = 0;
		while (i < source.Length)
		{
			string text = source[i];
			if (GeneralUtils.HasText(text))
			{
				count++;
			}
			i++;
		}
		string[] result = new string[count];
		int index = 0;
		string[] source2 = tokens;
		int j = 0;
		while (j < source2.Length)
		{
			string text2 = source2[j];
			if (GeneralUtils.HasText(text2))
			{
				result[index++] = text2;
			}
			j++;
		}
		return result;
	}
}
