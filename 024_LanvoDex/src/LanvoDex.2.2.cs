/*
 * Holds one highlight color and reports it to callers as a single action paired with that color;
 * as an INode it has no children. ApplyColor builds one object from a fixed string, sets it once
 * according to the color, and then hands it to the given handler. A separate static helper
 * allocates a jagged float array in which every row has the same length.
 */
using LanvoDex.Actions;
using System.ComponentModel;
internal class HighlightAnnotation : INode
{
	/// <summary>
	/// Each member carries its lowercase, hyphenated text in a Description attribute; None (16) and
	/// NullValue (17) are two distinct values.
	/// </summary>
	internal enum WhighlightColorValues
	{
		[Description("black")]
		Black = 0,
		[Description("blue")]
		Blue = 1,
		[Description("cyan")]
		Cyan = 2,
		[Description("green")]
		Green = 3,
		[Description("magenta")]
		Magenta = 4,
		[Description("red")]
		Red = 5,
		[Description("yellow")]
		Yellow = 6,
		[Description("white")]
		White = 7,
		[Description("dark-blue")]
		Dark_blue = 8,
		[Description("dark-cyan")]
		Dark_cyan = 9,
		[Description("dark-green")]
		Dark_green = 10,
		[Description("dark-magenta")]
		Dark_magenta = 11,
		[Description("dark-red")]
		Dark_red = 12,
		[Description("dark-yellow")]
		Dark_yellow = 13,
		[Description("dark-gray")]
		Dark_gray = 14,
		[Description("light-gray")]
		Light_gray = 15,
		[Description("none")]
		None = 16,
		[Description("null value")]
		NullValue = 17
	}

	/// <summary>
	/// NullValue is only the field initializer, since the one shown constructor always overwrites
	/// it.
	/// </summary>
	private HighlightAnnotation.WhighlightColorValues color = HighlightAnnotation.WhighlightColorValues.NullValue;

	public HighlightAnnotation.WhighlightColorValues Color
	{
		get
		{
			return this.color;
		}
		set
		{
			this.color = value;
		}
	}

	/// <summary>
	/// Stores A_0 unchecked, so an integer cast outside 0 to 17 is kept as it is.
	/// </summary>
	internal HighlightAnnotation(HighlightAnnotation.WhighlightColorValues A_0)
	{
		this.color = A_0;
	}

	/// <summary>
	/// Builds a new one-element array on every call, pairing the string from PdfNamedAction.b with
	/// argument 11 and the current color. The enum is copied by value, so a later change to Color
	/// does not alter arrays already returned.
	/// </summary>
	public sprḾ[] GetActions()
	{
		int num = 11;
		return new sprḾ[]
		{
			new sprḾ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", num), this.color)
		};
	}

	/// <summary>
	/// Returns an empty array rather than null, so callers can iterate it without a null check.
	/// </summary>
	public spr᷌[] GetChildren()
	{
		return new spr᷌[0];
	}

	/// <summary>
	/// The explicit interface member forwards to GetChildren, so both routes give the same result.
	/// </summary>
	spr᷌[] INode.ᜁ()
	{
		return this.GetChildren();
	}

	internal void ApplyColor(ActionHandler A_0)
	{
		// Uses the same string as GetActions, but with argument 2 instead of 11.
		sprḚ sprḚ = new sprḚ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
		// Each path, including default for any value outside the named cases, calls ᜃ once before
		// the object is passed on.
		switch (this.color)
		{
		case HighlightAnnotation.WhighlightColorValues.Black:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Blue:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Cyan:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Green:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Magenta:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Red:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Yellow:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.White:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_blue:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_cyan:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_green:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_magenta:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_red:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_yellow:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Dark_gray:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		case HighlightAnnotation.WhighlightColorValues.Light_gray:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		default:
			sprḚ.ᜃ(PdfNamedAction.b("\ub88f\ubc9a\ub69f\ub497", 2));
			break;
		}
		// The handler receives the object only after the switch has set it.
		A_0.ᜀ(sprḚ);
	}
}
internal static class ArrayFactory
{
	/// <summary>
	/// For example, (2, 3) gives two separate rows of three zeroed floats. Zero rows gives an empty
	/// outer array, and a negative size throws OverflowException.
	/// </summary>
	internal static float[][] CreateJaggedArray(int A_0, int A_1)
	{
		float[][] array = new float[A_0][];
		for (int i = 0; i < A_0; i++)
		{
			// Each row is its own allocation, so writing to one row never changes another.
			array[i] = new float[A_1];
		}
		return array;
	}
}
