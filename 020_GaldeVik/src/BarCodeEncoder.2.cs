/*
 * Turns input text into a four-state bar pattern with error-correcting parity, and sets the bar
 * width and height on the layout. Decode takes an eight-digit prefix and, for some kinds, a
 * customer field, then calls BuildBars. BuildBars joins format bars, digit bars and padded
 * customer bars, reads them as base-4 triples, and appends four parity symbols from ComputeParity.
 * Decode then maps each bar state to a letter. The instance fields set in Decode are read by
 * BuildBars, and the static tables are built once before any instance exists.
 */
using System;
using System.Drawing;
using System.Text;
using GaldeVik.WebUI;

internal class BarCodeEncoder : EncoderBase
{
	private const string StartBars = "13";

	private const string StopBars = "13";

	private const string CharacterBars = "000001002010011012020021022100101102110111112120121122200201202210211212220221023030031032033103113123130131132133203213223230231232233303313323330331332333222300301302310311312320321322003013";

	/// <summary>
	/// Eight-digit prefix taken from the input by Decode; EncodeDigits turns each character into
	/// one DigitBars entry, so it must hold only digits.
	/// </summary>
	private string deliveryPointId;

	private string formatCode;

	private string customerInfo;

	/// <summary>
	/// Collects the parity values written by BuildBars, each after a decoded separator; Decode
	/// shows it at the end of the display text.
	/// </summary>
	private string parityText;

	/// <summary>
	/// Chooses the format bars and the customer field length: 16 bars for Check, 31 for Data2, and
	/// none for other kinds.
	/// </summary>
	private BarKind kind;

	private static string[] DigitBars;

	private static string[] SymbolBars;

	/// <summary>
	/// The four low coefficients and the leading 1 of the degree-4 generator polynomial, so
	/// ComputeParity yields four parity symbols.
	/// </summary>
	private static int[] GeneratorCoefficients;

	/// <summary>
	/// MultiplyTable[a, b] holds the product of a and b in the 64-element field built below; both
	/// indexes must be 0 to 63.
	/// </summary>
	private static int[,] MultiplyTable;

	private BarKind Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	static BarCodeEncoder()
	{
		int key = 19;
		DigitBars = new string[10] { BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key) };
		SymbolBars = new string[64];
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				for (int k = 0; k < 4; k++)
				{
					// SymbolBars[n] is n written as three base-4 digits, most significant first:
					// 27 = 1*16 + 2*4 + 3 gives "123".
					SymbolBars[num] = i + "" + j + k;
					num++;
				}
			}
		}
		GeneratorCoefficients = new int[5] { 48, 17, 29, 30, 1 };
		MultiplyTable = new int[64, 64];
		for (int val = 0; val < 64; val++)
		{
			// Rows 0 and 1 are seeded directly, because the doubling loop starts from row 1 and
			// never reaches row 0.
			MultiplyTable[0, val] = 0;
			MultiplyTable[1, val] = val;
		}
		int fieldSize = 64;
		int primitive = 67;
		int previous = 1;
		// Each pass builds the row for the next power of 2 by doubling every entry of the previous
		// row, and XORs in 67 when the result reaches 64. From 32, the next power is 64 ^ 67 = 3.
		for (int power = 1; power < 64; power++)
		{
			int current = previous * 2;
			if (current >= fieldSize)
			{
				current ^= primitive;
			}
			for (int l = 0; l < 64; l++)
			{
				MultiplyTable[current, l] = MultiplyTable[previous, l] * 2;
				if (MultiplyTable[current, l] >= fieldSize)
				{
					MultiplyTable[current, l] = MultiplyTable[current, l] ^ primitive;
				}
			}
			previous = current;
		}
	}

	internal BarCodeEncoder(BarcodeControl control)
		: base(control)
	{
		int key = 7;
		deliveryPointId = BarCodeHtmlHelper.DecodeString("", key);
		formatCode = BarCodeHtmlHelper.DecodeString("", key);
		customerInfo = "";
		parityText = "";
		// The Start2 value is overwritten at once by the base's Palette through the Kind setter.
		kind = BarKind.Start2;
		Kind = Palette;
	}

	internal override void RenderPrimary()
	{
		float width = GraphicsUnitConverter.FromMillimeters(Source.Unit, Source.Resolution.Width, Source.NarrowBarWidth);
		GraphicsUnit unit = GraphicsUnit.Millimeter;
		// A width outside 0.4 to 0.6 mm falls back to 0.5 mm, so 0.7 mm is drawn as 0.5 mm. Adding
		// 0.5 before the int cast rounds positive values to the nearest pixel.
		if (width < 0.4f || width > 0.6f)
		{
			Layout.SetBarWidth((int)(GraphicsUnitConverter.ToPixels(unit, Source.Resolution.Width, 0.5f) + 0.5));
			return;
		}
		Layout.SetBarWidth((int)(GraphicsUnitConverter.ToPixels(unit, Source.Resolution.Width, width) + 0.5));
	}

	internal override void WriteOutput()
	{
		float height = GraphicsUnitConverter.FromMillimeters(Source.Unit, Source.Resolution.Height, Source.QuietZoneTop);
		GraphicsUnit unit = GraphicsUnit.Millimeter;
		// A height outside 4.2 to 5.8 mm falls back to 5 mm.
		if (height < 4.2f || height > 5.8f)
		{
			Layout.SetBarHeight((int)(GraphicsUnitConverter.ToPixels(unit, Source.Resolution.Height, 5f) + 0.5));
		}
		else
		{
			Layout.SetBarHeight((int)(GraphicsUnitConverter.ToPixels(unit, Source.Resolution.Height, height) + 0.5));
		}
		// For a 60-pixel bar, 60 * 3.15 / 5 = 37.8 rounds to 38, so the offset is 22.
		Layout.SetShortBarOffset(Layout.GetBarHeight() - (int)(Layout.GetBarHeight() * 3.15f / 5f + 0.5));
	}

	internal override string Decode(string text)
	{
		int key = 9;
		// Null input returns empty without touching any state or the display text.
		if (text == null)
		{
			return "";
		}
		// Only an all-digit eight-character prefix replaces deliveryPointId; otherwise the earlier
		// value stays.
		if (text.Length >= 8)
		{
			string prefix = text.Substring(0, 8);
			if (CharValidator.IsAllDigits(prefix))
			{
				deliveryPointId = prefix;
			}
		}
		BarKind current = kind;
		if (current == BarKind.Start2)
		{
			formatCode = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (current == BarKind.Middle)
		{
			formatCode = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (current == BarKind.Check)
		{
			// Here the text must have at least 8 characters, since Substring(8) throws otherwise
			// and this is outside the try block.
			customerInfo = text.Substring(8);
			if (customerInfo.Length > 10)
			{
				customerInfo = customerInfo.Substring(0, 5);
			}
			formatCode = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (current == BarKind.Data2)
		{
			customerInfo = text.Substring(8);
			if (customerInfo.Length > 10)
			{
				customerInfo = customerInfo.Substring(0, 10);
			}
			formatCode = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (current == BarKind.Separator)
		{
			formatCode = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (current == BarKind.Stop)
		{
			formatCode = BarCodeHtmlHelper.DecodeString("", key);
		}
		string result = "";
		// Any exception from BuildBars or from an unknown state leaves result empty, but the
		// display text below is still set.
		try
		{
			string bars = BuildBars();
			StringBuilder builder = new StringBuilder();
			// Each state becomes one letter plus a '0' spacer, so the output is twice the bar
			// count: 3 gives T, 2 gives D, 1 gives A and 0 gives 1.
			for (int i = 0; i < bars.Length; i++)
			{
				switch (bars[i])
				{
				case '3':
					builder.Append('T');
					break;
				case '2':
					builder.Append('D');
					break;
				case '1':
					builder.Append('A');
					break;
				case '0':
					builder.Append('1');
					break;
				default:
					throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
				}
				builder.Append('0');
			}
			result = builder.ToString();
		}
		catch (Exception)
		{
		}
		SetDisplayText(formatCode + BarCodeHtmlHelper.DecodeString("", key) + deliveryPointId + BarCodeHtmlHelper.DecodeString("", key) + customerInfo + parityText);
		return result;
	}

	private string BuildBars()
	{
		int key = 5;
		StringBuilder builder = new StringBuilder();
		// Parity covers the format bars, the delivery point digits and the customer field
		// together.
		builder.Append(GetFormatBars(kind));
		builder.Append(EncodeDigits(deliveryPointId));
		if (kind == BarKind.Check)
		{
			string customerBars = EncodeCustomerInfo(customerInfo);
			int length = customerBars.Length;
			// The customer bars are padded with filler and then exactly 16 characters are copied,
			// so longer customer bars are cut off.
			for (int i = 0; i < 16 - length; i++)
			{
				customerBars += BarCodeHtmlHelper.DecodeString("", key);
			}
			for (int j = 0; j < 16; j++)
			{
				builder.Append(customerBars[j]);
			}
		}
		else if (kind == BarKind.Data2)
		{
			string customerBars = EncodeCustomerInfo(customerInfo);
			int length = customerBars.Length;
			for (int i = 0; i < 31 - length; i++)
			{
				customerBars += BarCodeHtmlHelper.DecodeString("", key);
			}
			for (int j = 0; j < 31; j++)
			{
				builder.Append(customerBars[j]);
			}
		}
		else
		{
			builder.Append(BarCodeHtmlHelper.DecodeString("", key));
		}
		// Every three bars become one symbol; the four parity symbols go back to twelve bars
		// appended after the data.
		IntList symbols = ToSymbols(builder.ToString());
		int[] parity = ComputeParity(symbols);
		for (int k = 0; k < parity.Length; k++)
		{
			parityText = parityText + BarCodeHtmlHelper.DecodeString("", key) + parity[k];
		}
		builder.Append(BarsFromSymbols(parity));
		// The decoded start and stop strings wrap the whole pattern and are outside the parity.
		return BarCodeHtmlHelper.DecodeString("", key) + builder.ToString() + BarCodeHtmlHelper.DecodeString("", key);
	}

	private static string BarsFromSymbols(int[] symbols)
	{
		string text = "";
		for (int i = 0; i < symbols.Length; i++)
		{
			// Each symbol must be 0 to 63 and adds its three base-4 bars.
			text += SymbolBars[symbols[i]];
		}
		return text;
	}

	private static IntList ToSymbols(string bars)
	{
		IntList list = new IntList();
		// A triple with a character outside 0 to 3 matches no entry and is dropped, and a trailing
		// group shorter than three makes Substring throw.
		for (int i = 0; i < bars.Length; i += 3)
		{
			string triple = bars.Substring(i, 3);
			for (int j = 0; j < 64; j++)
			{
				if (triple.Equals(SymbolBars[j]))
				{
					list.Add(j);
					break;
				}
			}
		}
		return list;
	}

	private static int[] ComputeParity(IntList symbols)
	{
		// Data symbols go into work[4..length-1] in reverse, so two symbols give work[5] = data[0]
		// and work[4] = data[1]. The 31-slot work array limits input to 27 symbols.
		int length = symbols.Count + 4;
		int[] work = new int[31];
		int[] data = new int[symbols.Count];
		symbols.CopyTo(data);
		for (int i = 4; i < length; i++)
		{
			work[i] = data[length - i - 1];
		}
		// Long division from the top term down: each step XORs the generator, scaled by the
		// leading term work[j+4], into the four positions below it. The remainder is left in
		// work[0..3].
		for (int j = data.Length - 1; j >= 0; j--)
		{
			for (int k = 0; k < 4; k++)
			{
				work[j + k] = work[j + k] ^ MultiplyTable[GeneratorCoefficients[k], work[j + 4]];
			}
		}
		int[] parity = new int[4];
		// Parity is returned highest degree first.
		for (int l = 0; l < 4; l++)
		{
			parity[l] = work[3 - l];
		}
		return parity;
	}

	private static string EncodeCustomerInfo(string info)
	{
		int key = 4;
		string text = "";
		for (int i = 0; i < info.Length; i++)
		{
			char c = info[i];
			int index;
			// Each character picks a three-bar group by offset into the decoded table: capitals
			// from 0, lower case from 78 and digits from 156. For example, 'C' gives (67 - 65) * 3
			// = 6. Space and '#' take the last two groups, and other characters take offset 32.
			if (c >= 'A' && c <= 'Z')
			{
				index = (c - 65) * 3;
			}
			else if (c >= 'a' && c <= 'z')
			{
				index = (c - 97) * 3 + 78;
			}
			else if (c >= '0' && c <= '9')
			{
				index = (c - 48) * 3 + 156;
			}
			else if (c == ' ')
			{
				index = BarCodeHtmlHelper.DecodeString("", key).Length - 6;
			}
			else if (c == '#')
			{
				index = BarCodeHtmlHelper.DecodeString("", key).Length - 3;
			}
			else
			{
				index = 32;
			}
			text += BarCodeHtmlHelper.DecodeString("", key).Substring(index, 3);
		}
		return text;
	}

	private static string GetFormatBars(BarKind barKind)
	{
		int key = 4;
		// This default is used for Start2 and for any kind not listed below.
		string result = BarCodeHtmlHelper.DecodeString("", key);
		if (barKind == BarKind.Data2)
		{
			result = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (barKind == BarKind.Separator)
		{
			result = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (barKind == BarKind.Stop)
		{
			result = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (barKind == BarKind.Middle)
		{
			result = BarCodeHtmlHelper.DecodeString("", key);
		}
		else if (barKind == BarKind.Check)
		{
			result = BarCodeHtmlHelper.DecodeString("", key);
		}
		return result;
	}

	private static string EncodeDigits(string digits)
	{
		string text = "";
		for (int i = 0; i < digits.Length; i++)
		{
			// A non-digit character makes int.Parse throw.
			text += DigitBars[int.Parse(digits.Substring(i, 1))];
		}
		return text;
	}
}
