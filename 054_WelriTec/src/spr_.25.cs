/*
 * Reads formatting values out of a markup stream on top of gw and turns them into document
 * objects: borders, aar settings, preferred widths, cell and row widths, measurements with unit
 * suffixes and booleans. Most readers loop while ᜧ() returns true, match the string from ᜭ()
 * against a lookup dictionary, and read ᜪ() in the chosen case. Each dictionary is built on first
 * use and cached in a static field of sprᥜ, so later calls reuse it. The class also holds parse
 * state through accessors: field and field-char stacks, a byte-array stack, a text buffer, a
 * counter, a flag and the current paragraph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.NML;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class spr᳣ : gw
{
	/// <summary>
	/// Shared text buffer, handed out by dzq() so callers can append to it.
	/// </summary>
	private readonly StringBuilder textBuffer = new StringBuilder();

	internal bool dza;

	/// <summary>
	/// Non-generic stack of boxed FieldCharType values; ᜟ() casts its top entry back when it reads
	/// it.
	/// </summary>
	private readonly Stack fieldCharTypes = new Stack();

	/// <summary>
	/// Created lazily by ᜆ(); it stays null until then, so ᜍ() checks for null first.
	/// </summary>
	private Stack<byte[]> binaryStack;

	private Stack<Field> fieldStack = new Stack<Field>();

	private bool fieldFlag;

	private int counter;

	/// <summary>
	/// Only the Document constructor assigns this, so with the other two constructors ᜄ() returns
	/// null.
	/// </summary>
	private Document document;

	private Paragraph currentParagraph;

	internal spr᳣(Stream A_0)
		: base(A_0)
	{
	}

	internal spr᳣(Document A_0)
	{
		document = A_0;
	}

	internal spr᳣(string A_0, Hashtable A_1)
		: base(A_0, A_1)
	{
	}

	/// <summary>
	/// Empty override, so calling ᜂ() on this class does nothing; ᜇ() is the way to reach the base
	/// behaviour.
	/// </summary>
	public override void ᜂ()
	{
	}

	internal void ᜇ()
	{
		base.ᜂ();
	}

	[SpecialName]
	internal virtual bool ᜁ()
	{
		int num = 8;
		// Throws InvalidOperationException on every call; because the method is virtual, a
		// subclass can replace it.
		throw new InvalidOperationException(BookmarkStart.b("", num));
	}

	internal string dzj()
	{
		int num = 6;
		return ᜀ(BookmarkStart.b("", num), null);
	}

	internal string dzk()
	{
		int num = 7;
		return ᜀ(BookmarkStart.b("", num), null);
	}

	/// <summary>
	/// Returns 0 when the sprᯝ.ᜋ check on the string from dzk() fails; otherwise sprầ.ᜑ converts
	/// the string.
	/// </summary>
	internal int dzl()
	{
		string a = dzk();
		if (sprᯝ.ᜋ(a))
		{
			return sprầ.ᜑ(a);
		}
		return 0;
	}

	internal long ᜈ()
	{
		string text = dzk();
		if (sprᯝ.ᜋ(text))
		{
			// The parse uses InvariantCulture, so the result does not depend on the thread
			// culture.
			return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}
		return 0L;
	}

	/// <summary>
	/// When the check fails this defaults to true, not false; otherwise the text goes through the
	/// strict boolean parser ᜁ(string).
	/// </summary>
	internal bool ᜉ()
	{
		string text = dzk();
		if (sprᯝ.ᜋ(text))
		{
			return ᜁ(text);
		}
		return true;
	}

	internal oi ᜠ()
	{
		string text = dzk();
		if (sprᯝ.ᜋ(text))
		{
			return oi.ᜀ(ᜁ(text));
		}
		return oi.ᜆ;
	}

	/// <summary>
	/// Returns A_0 when ᜢ() gives null or a string outside both match groups, so the caller's
	/// default covers missing or unknown values.
	/// </summary>
	internal bool ᜀ(bool A_0)
	{
		int num = 19;
		string text = ᜢ();
		if (text == null)
		{
			return A_0;
		}
		if (text == BookmarkStart.b("", num) || text == BookmarkStart.b("", num))
		{
			return true;
		}
		if (text == BookmarkStart.b("", num) || text == BookmarkStart.b("", num))
		{
			return false;
		}
		return A_0;
	}

	internal char ᜀ(CharacterFormat A_0)
	{
		int num = 16;
		// The result keeps this initial value if no matching key is seen in the loop.
		char result = '\uf0ff';
		string fontName = BookmarkStart.b("", num);
		while (ᜧ())
		{
			string text = ᜭ();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", num))
			{
				fontName = ᜪ();
			}
			else if (text == BookmarkStart.b("", num))
			{
				result = (char)sprᩩ.ᜆ(ᜪ());
			}
		}
		// FontName is assigned even when no font key was read, and in that case it gets the
		// initial string.
		A_0.FontName = fontName;
		return result;
	}

	internal Border ᜀ(Border A_0)
	{
		return ReadBorder(true, A_0);
	}

	internal Border ᜁ(Border A_0)
	{
		return ReadBorder(false, A_0);
	}

	/// <summary>
	/// A_0 chooses whether a border can be dropped: when it is true, and case 0 matched its
	/// comparison string, and case 9 did not see ᜩ() return 0, the method returns null instead of
	/// A_1.
	/// </summary>
	private Border ReadBorder(bool A_0, Border A_1)
	{
		int num = 12;
		bool flag = false;
		bool flag2 = false;
		while (ᜧ())
		{
			string text = ᜭ();
			if (text == null)
			{
				continue;
			}
			if (sprᥜ.ᜮ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(BookmarkStart.b("", num), 0);
				dictionary.Add(BookmarkStart.b("", num), 1);
				dictionary.Add(BookmarkStart.b("", num), 2);
				dictionary.Add(BookmarkStart.b("", num), 3);
				dictionary.Add(BookmarkStart.b("", num), 4);
				dictionary.Add(BookmarkStart.b("", num), 5);
				dictionary.Add(BookmarkStart.b("", num), 6);
				dictionary.Add(BookmarkStart.b("", num), 7);
				dictionary.Add(BookmarkStart.b("", num), 8);
				dictionary.Add(BookmarkStart.b("", num), 9);
				sprᥜ.ᜮ = dictionary;
			}
			int value;
			if (!sprᥜ.ᜮ.TryGetValue(text, out value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
				// The border type comes from the virtual ᜀ(), so a subclass decides the style;
				// this class returns None.
				A_1.BorderType = this.ᜀ();
				flag = (ᜪ() == BookmarkStart.b("", num));
				A_1.IsChanged = true;
				break;
			case 1:
			{
				// ᜀ(8f) divides the parsed text by 8, so "12" gives 1.5; float.MaxValue means the
				// value was empty, and the property is then left unchanged.
				float num3 = this.ᜀ(8f);
				if (num3 != float.MaxValue)
				{
					A_1.LineWidth = num3;
					A_1.IsChanged = true;
				}
				break;
			}
			case 2:
			{
				float num4 = this.ᜀ(1f);
				if (num4 != float.MaxValue)
				{
					A_1.Space = num4;
					A_1.IsChanged = true;
				}
				break;
			}
			case 3:
				A_1.Color = sprᩩ.ᜄ(ᜪ());
				A_1.IsChanged = true;
				break;
			case 4:
				A_1.Shadow = ᜃ();
				break;
			case 6:
				A_1.ColorShemeName = ᜪ();
				break;
			case 7:
				A_1.ShadeTheme = ᜪ();
				break;
			// Divides by 20, so "240" gives 12; keys mapped to 5 and 8 match but set nothing.
			case 9:
			{
				float num8 = this.ᜀ(20f);
				A_1.LineWidth = num8;
				flag2 = (ᜩ() == 0);
				break;
			}
			}
		}
		if (A_0 && flag && !flag2)
		{
			return null;
		}
		return A_1;
	}

	/// <summary>
	/// Reads the same keys as ReadBorder but never sets IsChanged and never returns null.
	/// </summary>
	internal void ᜀ(Border A_0, bool A_1)
	{
		int num = 19;
		while (ᜧ())
		{
			string text = ᜭ();
			if (text == null)
			{
				continue;
			}
			if (sprᥜ.ᜯ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(BookmarkStart.b("", num), 0);
				dictionary.Add(BookmarkStart.b("", num), 1);
				dictionary.Add(BookmarkStart.b("", num), 2);
				dictionary.Add(BookmarkStart.b("", num), 3);
				dictionary.Add(BookmarkStart.b("", num), 4);
				dictionary.Add(BookmarkStart.b("", num), 5);
				dictionary.Add(BookmarkStart.b("", num), 6);
				dictionary.Add(BookmarkStart.b("", num), 7);
				dictionary.Add(BookmarkStart.b("", num), 8);
				dictionary.Add(BookmarkStart.b("", num), 9);
				sprᥜ.ᜯ = dictionary;
			}
			int value;
			if (!sprᥜ.ᜯ.TryGetValue(text, out value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
			{
				A_0.BorderType = ᜀ();
				string text2 = ᜪ();
				_ = text2 == BookmarkStart.b("", num);
				break;
			}
			case 1:
			{
				float num4 = this.ᜀ(8f);
				if (num4 != float.MaxValue)
				{
					A_0.LineWidth = num4;
				}
				break;
			}
			case 2:
			{
				float num3 = this.ᜀ(1f);
				if (num3 != float.MaxValue)
				{
					A_0.Space = num3;
				}
				break;
			}
			case 3:
				A_0.Color = sprᩩ.ᜄ(ᜪ());
				break;
			case 4:
				A_0.Shadow = ᜃ();
				break;
			case 6:
				A_0.ColorShemeName = ᜪ();
				break;
			case 7:
				A_0.ShadeTheme = ᜪ();
				break;
			case 9:
				// ᜩ() is still called so the same reader step happens as in ReadBorder, but its
				// result is discarded.
				ᜩ();
				break;
			}
		}
	}

	/// <summary>
	/// Builds a new aar, and each matched key sends the text from ᜪ() to one setter; some cases
	/// convert it first with hi.ᜁ or sprᩩ.ᜄ.
	/// </summary>
	internal aar dzm()
	{
		int num = 12;
		aar result = new aar();
		while (ᜧ())
		{
			string text = ᜭ();
			if (text == null)
			{
				continue;
			}
			if (sprᥜ.ᜰ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(BookmarkStart.b("", num), 0);
				dictionary.Add(BookmarkStart.b("", num), 1);
				dictionary.Add(BookmarkStart.b("", num), 2);
				dictionary.Add(BookmarkStart.b("", num), 3);
				dictionary.Add(BookmarkStart.b("", num), 4);
				dictionary.Add(BookmarkStart.b("", num), 5);
				dictionary.Add(BookmarkStart.b("", num), 6);
				dictionary.Add(BookmarkStart.b("", num), 7);
				dictionary.Add(BookmarkStart.b("", num), 8);
				sprᥜ.ᜰ = dictionary;
			}
			int value;
			if (!sprᥜ.ᜰ.TryGetValue(text, out value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
				result.SetAttr(1, (object)hi.ᜁ(ᜪ()));
				break;
			case 1:
				result.ᜂ(sprᩩ.ᜄ(ᜪ()));
				break;
			case 2:
				result.ᜁ(sprᩩ.ᜄ(ᜪ()));
				break;
			case 3:
				result.ᜂ(ᜪ());
				break;
			case 4:
				result.ᜄ(ᜪ());
				break;
			case 5:
				result.ᜃ(ᜪ());
				break;
			case 6:
				result.ᜁ(ᜪ());
				break;
			case 7:
				result.ᜀ(ᜪ());
				break;
			case 8:
				result.ᜅ(ᜪ());
				break;
			}
		}
		return result;
	}

	internal int ᜐ()
	{
		return dzo().Value;
	}

	internal float ᜊ()
	{
		// Divides by 20, so a width value of 2880 becomes 144.
		return (float)float.Parse(dzo().Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
	}

	/// <summary>
	/// Reads two attributes by name with empty defaults; when the second equals the comparison
	/// string the first is parsed as it stands, otherwise it is divided by 20.
	/// </summary>
	internal float ᜅ()
	{
		int num = 12;
		float result;
		string text = this.ᜀ(BookmarkStart.b("", num), string.Empty);
		string text2 = this.ᜀ(BookmarkStart.b("", num), string.Empty);
		if (text2 != null && text2 == BookmarkStart.b("", num))
		{
			result = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		else
		{
			result = (float)float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		return result;
	}

	internal sprᨶ dzn()
	{
		int num = 4;
		int a = 0;
		WelriTec.FtsWidth ftsWidth = WelriTec.FtsWidth.Auto;
		bool flag = false;
		while (ᜧ())
		{
			string str = ᜭ();
			if (str == null)
			{
				continue;
			}
			if (str == BookmarkStart.b("", num))
			{
				// The '%' check has to run on the raw text before ᜂ strips the sign.
				flag = IsPercentage(ᜪ());
				a = ᜂ(ᜪ());
			}
			else if (str == BookmarkStart.b("", num))
			{
				ftsWidth = hi.ᜃ(ᜪ());
			}
		}
		// A percentage given without '%' is divided by 50 with integer division, so 5000 becomes
		// 100 and 74 becomes 1; a value with '%' is kept as written.
		if (ftsWidth == WelriTec.FtsWidth.Percentage && !flag)
		{
			a /= 50;
		}
		return new sprᨶ(ftsWidth, a);
	}

	/// <summary>
	/// Same parsing as dzn, but the value is cast to short and the result is a PreferredWidth.
	/// </summary>
	internal PreferredWidth dzo()
	{
		int num = 19;
		short a = 0;
		WidthType widthType = WidthType.Auto;
		bool flag = false;
		while (ᜧ())
		{
			string str = ᜭ();
			if (str == null)
			{
				continue;
			}
			if (str == BookmarkStart.b("", num))
			{
				flag = IsPercentage(ᜪ());
				a = (short)ᜂ(ᜪ());
			}
			else if (str == BookmarkStart.b("", num))
			{
				widthType = hi.ᜂ(ᜪ());
			}
		}
		if (widthType == WidthType.Percentage && !flag)
		{
			a /= 50;
		}
		return new PreferredWidth(widthType, a);
	}

	/// <summary>
	/// PreferredWidth is always set; width types other than the four listed leave the unit and
	/// width fields unchanged.
	/// </summary>
	internal void ᜀ(CellFormat A_0)
	{
		sprᨶ sprᨶ2 = dzn();
		A_0.PreferredWidth = sprᨶ2;
		switch (sprᨶ2.ᜁ())
		{
		default:
			return;
		case WelriTec.FtsWidth.Auto:
			A_0.WidthUnit = WelriTec.FtsWidth.Auto;
			A_0.CellWidth = 0f;
			return;
		case WelriTec.FtsWidth.None:
			A_0.WidthUnit = WelriTec.FtsWidth.None;
			A_0.CellWidth = 0f;
			return;
		case WelriTec.FtsWidth.Percentage:
			A_0.WidthUnit = WelriTec.FtsWidth.Percentage;
			// Divides by 50 again after dzn, so raw "2500" without '%' becomes 50 and then a
			// CellScaling of 1.
			A_0.CellScaling = (float)sprᨶ2.ᜃ() / 50f;
			return;
		case WelriTec.FtsWidth.Point:
			A_0.WidthUnit = WelriTec.FtsWidth.Point;
			// Divides by 20, so 1440 becomes a CellWidth of 72.
			A_0.CellWidth = (float)sprᨶ2.ᜃ() / 20f;
			return;
		}
	}

	/// <summary>
	/// Unlike the cell version, the percentage and point values are passed on without dividing by
	/// 50 or 20.
	/// </summary>
	internal void ᜀ(RowFormat A_0)
	{
		sprᨶ sprᨶ2 = dzn();
		sprᨶ sprᨶ3 = A_0.TablePreferredWidthInfo;
		switch (sprᨶ2.ᜁ())
		{
		case WelriTec.FtsWidth.Auto:
			sprᨶ3.ᜀ(WelriTec.FtsWidth.Auto);
			sprᨶ3.ᜀ(0f);
			break;
		case WelriTec.FtsWidth.None:
			sprᨶ3.ᜀ(WelriTec.FtsWidth.None);
			sprᨶ3.ᜀ(0f);
			break;
		case WelriTec.FtsWidth.Percentage:
			sprᨶ3.ᜀ(WelriTec.FtsWidth.Percentage);
			sprᨶ3.ᜀ(sprᨶ2.ᜃ());
			break;
		case WelriTec.FtsWidth.Point:
			sprᨶ3.ᜀ(WelriTec.FtsWidth.Point);
			sprᨶ3.ᜀ(sprᨶ2.ᜃ());
			break;
		}
	}

	internal int dzp()
	{
		return RoundToInt(ᜁ(dzk(), NMLUnit.HalfPoints));
	}

	internal int ᜋ()
	{
		return RoundToInt(ᜁ(dzk(), NMLUnit.Twips));
	}

	/// <summary>
	/// Scans backward past trailing non-digit characters to split the number from its unit suffix.
	/// The suffix maps to a unit through ParseUnit, and the value is converted to A_1. An empty
	/// string or a NaN number returns 0.
	/// </summary>
	internal double ᜁ(string A_0, NMLUnit A_1)
	{
		double a = 0.0;
		if (A_0 != string.Empty)
		{
			int num = A_0.Length - 1;
			while (num >= 0 && (A_0[num] < '0' || A_0[num] > '9'))
			{
				num--;
			}
			double num2 = sprầ.ᜍ(A_0.Substring(0, num + 1));
			NMLUnit nMLUnit = ParseUnit(A_0.Substring(num + 1, A_0.Length - num - 1), A_1);
			if (!double.IsNaN(num2))
			{
				// The cast to float drops precision before the value is widened back to double.
				a = (float)ConvertUnit(num2, nMLUnit, A_1);
			}
		}
		return a;
	}

	internal int ᜂ(string A_0)
	{
		if (IsPercentage(A_0))
		{
			// Strips the trailing '%' and truncates the parsed value to int.
			return (int)sprầ.ᜏ(A_0.Substring(0, A_0.Length - 1));
		}
		return sprầ.ᜑ(A_0);
	}

	/// <summary>
	/// Default border style for ReadBorder and ᜀ(Border, bool); subclasses may override it.
	/// </summary>
	protected virtual WelriTec.Documents.BorderStyle ᜀ()
	{
		return WelriTec.Documents.BorderStyle.None;
	}

	private static bool IsPercentage(string A_0)
	{
		if (A_0.Length >= 1)
		{
			return A_0[A_0.Length - 1] == '%';
		}
		return false;
	}

	/// <summary>
	/// Returns the value unchanged when both units match. Otherwise the source unit is scaled by
	/// its own case, then multiplied by UnitFactor of the target: 3 picas to twips gives 3*12*20 =
	/// 720. A HalfPoints or Twips source with a different target reaches the default case and
	/// throws.
	/// </summary>
	private static double ConvertUnit(double A_0, NMLUnit A_1, NMLUnit A_2)
	{
		int num = 10;
		double result = A_0;
		if (A_1 == A_2)
		{
			return result;
		}
		switch (A_1)
		{
		case NMLUnit.Pica:
			result *= 12.0;
			break;
		case NMLUnit.Point:
			break;
		case NMLUnit.Inch:
			result = sprᬮ.jza(A_0);
			break;
		case NMLUnit.Milimiter:
			result = sprᬮ.jzc(A_0);
			break;
		case NMLUnit.Centimeter:
			result = sprᬮ.ᜐ(A_0);
			break;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", num));
		}
		result *= UnitFactor(A_2);
		return result;
	}

	private static float UnitFactor(NMLUnit A_0)
	{
		switch (A_0)
		{
		case NMLUnit.HalfPoints:
			return 2f;
		case NMLUnit.Twips:
			return 20f;
		default:
			return 1f;
		}
	}

	/// <summary>
	/// Any suffix missing from the table, including null, throws ArgumentOutOfRangeException; the
	/// entry mapped to 6 returns the caller's unit A_1.
	/// </summary>
	private static NMLUnit ParseUnit(string A_0, NMLUnit A_1)
	{
		int num = 8;
		string key = A_0;
		if (key != null)
		{
			if (sprᥜ.ᜱ == null)
			{
				sprᥜ.ᜱ = new Dictionary<string, int>(7)
				{
					{
						BookmarkStart.b("", num),
						0
					},
					{
						BookmarkStart.b("", num),
						1
					},
					{
						BookmarkStart.b("", num),
						2
					},
					{
						BookmarkStart.b("", num),
						3
					},
					{
						BookmarkStart.b("", num),
						4
					},
					{
						BookmarkStart.b("", num),
						5
					},
					{
						"",
						6
					}
				};
			}
			int value;
			if (sprᥜ.ᜱ.TryGetValue(key, out value))
			{
				switch (value)
				{
				case 0:
					return NMLUnit.Inch;
				case 1:
					return NMLUnit.Point;
				case 2:
					return NMLUnit.Milimiter;
				case 3:
					return NMLUnit.Centimeter;
				case 4:
				case 5:
					return NMLUnit.Pica;
				case 6:
					return A_1;
				}
			}
		}
		throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", num), A_0));
	}

	[SpecialName]
	internal StringBuilder dzq()
	{
		return textBuffer;
	}

	[SpecialName]
	internal Stack ᜑ()
	{
		return fieldCharTypes;
	}

	[SpecialName]
	internal FieldCharType ᜟ()
	{
		// Returns Unknown when the stack is empty, so callers do not need to check the count
		// first.
		if (fieldCharTypes == null || fieldCharTypes.Count <= 0)
		{
			return FieldCharType.Unknown;
		}
		return (FieldCharType)fieldCharTypes.Peek();
	}

	[SpecialName]
	internal Stack<Field> dzr()
	{
		return fieldStack;
	}

	[SpecialName]
	internal bool dzs()
	{
		return fieldFlag;
	}

	[SpecialName]
	internal void ᜁ(bool A_0)
	{
		fieldFlag = A_0;
	}

	[SpecialName]
	internal Field dzt()
	{
		if (fieldStack == null || fieldStack.Count <= 0)
		{
			return null;
		}
		return fieldStack.Peek();
	}

	[SpecialName]
	internal int ᜌ()
	{
		return counter;
	}

	[SpecialName]
	internal void ᜀ(int A_0)
	{
		counter = A_0;
	}

	[SpecialName]
	internal int ᜎ()
	{
		return RoundToInt(ᜁ(ᜪ(), NMLUnit.HalfPoints));
	}

	[SpecialName]
	internal int ᜏ()
	{
		return RoundToInt(ᜁ(ᜪ(), NMLUnit.Twips));
	}

	[SpecialName]
	internal float dzu()
	{
		// ᜪ() is called a second time for the parse; an empty value gives the float.MaxValue
		// marker, and other values are divided by 20.
		if (!string.IsNullOrEmpty(ᜪ()))
		{
			return (float)float.Parse(ᜪ(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		return float.MaxValue;
	}

	[SpecialName]
	internal bool ᜃ()
	{
		return ᜁ(ᜪ());
	}

	[SpecialName]
	internal Paragraph dzv()
	{
		return currentParagraph;
	}

	[SpecialName]
	internal void ᜀ(Paragraph A_0)
	{
		currentParagraph = A_0;
	}

	[SpecialName]
	internal Document ᜄ()
	{
		return document;
	}

	[SpecialName]
	internal byte[] ᜍ()
	{
		if (binaryStack != null && binaryStack.Count != 0)
		{
			return binaryStack.Peek();
		}
		return null;
	}

	/// <summary>
	/// Creates the stack on first access, so callers can push onto it without a null check.
	/// </summary>
	[SpecialName]
	internal Stack<byte[]> ᜆ()
	{
		if (binaryStack == null)
		{
			binaryStack = new Stack<byte[]>();
		}
		return binaryStack;
	}

	internal float ᜀ(float A_0)
	{
		// Returns float.MaxValue as a "no value" marker when the text is empty or the divisor is
		// NaN; callers compare against it.
		if (string.IsNullOrEmpty(ᜪ()) || float.IsNaN(A_0))
		{
			return float.MaxValue;
		}
		return (float)(float.Parse(ᜪ(), NumberStyles.Float, CultureInfo.InvariantCulture) / A_0);
	}

	/// <summary>
	/// Accepts only four strings for true and four for false; any other input, null included,
	/// throws InvalidOperationException.
	/// </summary>
	internal bool ᜁ(string A_0)
	{
		int num = 0;
		if (A_0 == BookmarkStart.b("", num) || A_0 == BookmarkStart.b("", num) || A_0 == BookmarkStart.b("", num) || A_0 == BookmarkStart.b("", num))
		{
			return true;
		}
		if (A_0 == BookmarkStart.b("", num) || A_0 == BookmarkStart.b("", num) || A_0 == BookmarkStart.b("", num) || A_0 == BookmarkStart.b("", num))
		{
			return false;
		}
		throw new InvalidOperationException(BookmarkStart.b("", num));
	}

	private static int RoundToInt(double A_0)
	{
		// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
		return (int)Math.Round(A_0);
	}
}
