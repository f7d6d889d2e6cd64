/*
 * Turns input text into a bar symbol string and sizes the bar layout from the control's settings.
 * Decode frames the text with marker strings and adds a check character from GetCheckCharacter
 * when the closing marker is absent. It then looks up a pattern for each character in tables built
 * once by the static constructor, and maps the pattern letters to the output alphabet.
 * RenderPrimary and WriteOutput clamp the narrow bar width and the top quiet zone to fixed
 * millimeter ranges and pass rounded pixel sizes to Layout. WriteOutput also passes a value
 * derived from Layout.ᜍ() to Layout.ᜂ.
 */
using System.Drawing;
using System.Text;
using GaldeVik.WebUI;

internal class SymbolEncoder : EncoderBase
{
	/// <summary>
	/// Millimeter bounds and defaults for width, bar height, segment height and tracker height;
	/// RenderPrimary and WriteOutput repeat the same numbers as literals, so a change here must be
	/// matched there.
	/// </summary>
	private readonly float MaxBarWidth = 0.63f;

	private readonly float MinBarWidth = 0.38f;

	private readonly float DefaultBarWidth = 0.55f;

	private readonly float MaxBarHeight = 5.84f;

	private readonly float MinBarHeight = 4.22f;

	private readonly float DefaultBarHeight = 5.03f;

	private readonly float MaxSegmentHeight = 3.68f;

	private readonly float MinSegmentHeight = 2.62f;

	private readonly float DefaultSegmentHeight = 3.15f;

	private readonly float MaxTrackerHeight = 1.52f;

	private readonly float MinTrackerHeight = 1.02f;

	private readonly float DefaultTrackerHeight = 1.27f;

	private int firstIndex;

	private int secondIndex;

	private static string CharacterSet;

	private static int[] RowValues;

	private static int[] ColumnValues;

	private static string[] CheckCharacters;

	private static string[] BarPatterns;

	internal SymbolEncoder(BarcodeControl control)
		: base(control)
	{
	}

	/// <summary>
	/// Reads NarrowBarWidth in millimeters and hands Layout.ᜄ a pixel count; values outside 0.38 to
	/// 0.63 mm fall back to 0.55 mm, so 0.70 mm renders as 0.55 mm. Adding 0.5 before the int cast
	/// rounds the positive pixel value to the nearest whole number.
	/// </summary>
	internal override void RenderPrimary()
	{
		float num = GraphicsUnitConverter.FromMillimeters(Source.Unit, Source.Resolution.Width, Source.NarrowBarWidth);
		GraphicsUnit graphicsUnit = GraphicsUnit.Millimeter;
		if (num < 0.38f || num > 0.63f)
		{
			Layout.ᜄ((int)(GraphicsUnitConverter.ToPixels(graphicsUnit, Source.Resolution.Width, 0.55f) + 0.5));
			return;
		}
		Layout.ᜄ((int)(GraphicsUnitConverter.ToPixels(graphicsUnit, Source.Resolution.Width, num) + 0.5));
	}

	/// <summary>
	/// Applies the same clamping to QuietZoneTop over 4.22 to 5.84 mm, with a 5.03 mm fallback,
	/// before setting Layout.ᜃ.
	/// </summary>
	internal override void WriteOutput()
	{
		float num = GraphicsUnitConverter.FromMillimeters(Source.Unit, Source.Resolution.Height, Source.QuietZoneTop);
		GraphicsUnit graphicsUnit = GraphicsUnit.Millimeter;
		if (num < 4.22f || num > 5.84f)
		{
			Layout.ᜃ((int)(GraphicsUnitConverter.ToPixels(graphicsUnit, Source.Resolution.Height, 5.03f) + 0.5));
		}
		else
		{
			Layout.ᜃ((int)(GraphicsUnitConverter.ToPixels(graphicsUnit, Source.Resolution.Height, num) + 0.5));
		}
		// Subtracts the rounded 3.15/5.03 share of Layout.ᜍ() from Layout.ᜍ(); for 60 that is 60 -
		// (int)(37.57 + 0.5) = 60 - 38 = 22.
		Layout.ᜂ(Layout.ᜍ() - (int)(Layout.ᜍ() * 3.15f / 5.03f + 0.5));
	}

	/// <summary>
	/// Returns an empty string for null input, or when a BarcodeEncodingException is thrown while
	/// the pattern string is built.
	/// </summary>
	internal override string Decode(string data)
	{
		if (data == null)
		{
			return "";
		}
		string text = "";
		StringBuilder stringBuilder = new StringBuilder();
		try
		{
			// The opening marker is added only when it is absent, and the check character only
			// when the closing marker is absent, so input that already ends with that marker gets
			// no check character.
			if (!data.StartsWith(BarCodeHtmlHelper.DecodeString("", 18)))
			{
				text = BarCodeHtmlHelper.DecodeString("", 18);
			}
			text += data;
			if (!data.EndsWith(BarCodeHtmlHelper.DecodeString("", 18)))
			{
				string checkCharacter = GetCheckCharacter(data);
				text = text + checkCharacter + BarCodeHtmlHelper.DecodeString("", 18);
			}
			stringBuilder.Append(BarCodeHtmlHelper.DecodeString("", 18));
			// Starting at 1 and stopping before the last index skips the two framing markers;
			// characters not found in CharacterSet are dropped without error.
			for (int i = 1; i < text.Length - 1; i++)
			{
				int index = CharacterSet.IndexOf(text[i]);
				if (index >= 0)
				{
					stringBuilder.Append(BarPatterns[index]);
				}
			}
			stringBuilder.Append(BarCodeHtmlHelper.DecodeString("", 18));
		}
		catch (BarcodeEncodingException)
		{
			return "";
		}
		string text2 = stringBuilder.ToString();
		stringBuilder = new StringBuilder();
		// Maps pattern letters to output symbols: A, D and T pass through, F becomes 1, B becomes
		// 0, and any other character is dropped.
		for (int i = 0; i < text2.Length; i++)
		{
			char c = text2[i];
			switch (c)
			{
			case 'A':
				stringBuilder.Append('A');
				break;
			case 'D':
				stringBuilder.Append('D');
				break;
			case 'T':
				stringBuilder.Append('T');
				break;
			case 'F':
				stringBuilder.Append('1');
				break;
			case 'B':
				stringBuilder.Append('0');
				break;
			}
		}
		// Runs only on the success path, after both passes, and receives the caller's original
		// data.
		ᜇ(data);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Sums the row and column weights of each known character, takes each sum modulo 6 with 0
	/// mapped to 6, and picks CheckCharacters[row-1][column-1]. Characters at indices 0 and 7 give
	/// row 1+2=3 and column 1+2=3, so [2][2]; empty data gives 0 and 0, so [5][5]. Each
	/// CheckCharacters entry must therefore hold at least six characters.
	/// </summary>
	private string GetCheckCharacter(string data)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < data.Length; i++)
		{
			int index = CharacterSet.IndexOf(data[i]);
			if (index >= 0)
			{
				num += RowValues[index];
				num2 += ColumnValues[index];
			}
		}
		int row = num % 6;
		if (row == 0)
		{
			row = 6;
		}
		int column = num2 % 6;
		if (column == 0)
		{
			column = 6;
		}
		return CheckCharacters[row - 1][column - 1].ToString();
	}

	/// <summary>
	/// Builds tables indexed in step with CharacterSet: for index i, RowValues holds (i/6+1)%6,
	/// ColumnValues holds (i+1)%6, and BarPatterns[i] holds that character's pattern. All three
	/// must keep their order matching CharacterSet.
	/// </summary>
	static SymbolEncoder()
	{
		CharacterSet = BarCodeHtmlHelper.DecodeString("", 12);
		RowValues = new int[36]
		{
			1, 1, 1, 1, 1, 1, 2, 2, 2, 2,
			2, 2, 3, 3, 3, 3, 3, 3, 4, 4,
			4, 4, 4, 4, 5, 5, 5, 5, 5, 5,
			0, 0, 0, 0, 0, 0
		};
		ColumnValues = new int[36]
		{
			1, 2, 3, 4, 5, 0, 1, 2, 3, 4,
			5, 0, 1, 2, 3, 4, 5, 0, 1, 2,
			3, 4, 5, 0, 1, 2, 3, 4, 5, 0,
			1, 2, 3, 4, 5, 0
		};
		CheckCharacters = new string[6]
		{
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12)
		};
		BarPatterns = new string[36]
		{
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12),
			BarCodeHtmlHelper.DecodeString("", 12)
		};
	}
}
