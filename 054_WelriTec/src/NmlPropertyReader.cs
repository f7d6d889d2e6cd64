/*
 * Reads formatting values from a property stream and turns them into document-model values such as
 * borders, shading, preferred widths, measurements, flags and symbol characters. Most readers loop
 * while ᜧ returns true, take a name from ᜭ, skip null names, and dispatch on that name to read a
 * value through ᜪ. Measurement strings go through ParseMeasure, ParseUnit, ConvertUnit and Round
 * to become whole half-points or twips. Width readers divide by 50 or 20 to reach percent or
 * points. The class also holds parse state, such as field stacks, a text buffer, a nesting level,
 * the current paragraph and a byte stack, which callers read and set through accessors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.NML;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class NmlPropertyReader : hh
{
    internal bool Enabled;
    /// <summary>
    /// Created lazily by GetByteStack, so PeekBytes returns null until that has been called at
    /// least once.
    /// </summary>
    private Stack<byte[]> byteStack;
    private bool isInField;
    private int level;
    private Document document;
    private Paragraph paragraph;
    private readonly StringBuilder textBuilder = new StringBuilder();
    /// <summary>
    /// Untyped stack holding boxed FieldCharType values; GetCurrentFieldCharType unboxes the top
    /// entry.
    /// </summary>
    private readonly Stack fieldCharTypes = new Stack();
    private Stack<Field> fields = new Stack<Field>();

	internal NmlPropertyReader(Stream stream) : base(stream)
	{
    }

    /// <summary>
    /// Only this constructor stores a document; after the other two, GetDocument returns null.
    /// </summary>
    internal NmlPropertyReader(Document document):base()
	{
        this.document = document;
    }

    internal NmlPropertyReader(string path, Hashtable table) : base(path, table)
	{
    }

    /// <summary>
    /// The override is empty, so calling ᜂ on this type does nothing; ResetBase is the only way
    /// shown to run the base implementation.
    /// </summary>
    public override void ᜂ()
	{
    }

    internal void ResetBase()
	{
		base.ᜂ();
	}

	/// <summary>
	/// Always throws, whatever the state, so any caller needing a real answer must use a subclass
	/// that overrides it.
	/// </summary>
	internal virtual bool IsLexerReady()
	{
		throw new InvalidOperationException("You cannot call init on the lexer itself as it is just a base class");
	}

	internal string GetToken()
	{
		return this.ᜀ("_html.dll;RI:tok", null);
	}

	internal string GetContent()
	{
		return this.ᜀ("_html.dll;RI:cont", null);
	}

	/// <summary>
	/// Returns 0 whenever sprᯟ.ᜋ rejects the content; otherwise the parsing is delegated to sprẬ.ᜑ.
	/// </summary>
	internal int GetContentAsInt()
	{
		string text = this.GetContent();
		if (sprᯟ.ᜋ(text))
		{
			return sprẬ.ᜑ(text);
		}
		return 0;
	}

	internal long GetContentAsLong()
	{
		string text = this.GetContent();
		if (sprᯟ.ᜋ(text))
		{
			// Invariant culture keeps parsing independent of the machine locale; a non-integer or
			// out-of-range value makes long.Parse throw rather than return 0.
			return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}
		return 0L;
	}

	/// <summary>
	/// When sprᯟ.ᜋ rejects the content this returns true, not false, so an item with no usable
	/// content counts as switched on.
	/// </summary>
	internal bool GetContentAsBool()
	{
		string text = this.GetContent();
		if (sprᯟ.ᜋ(text))
		{
			return this.ParseBool(text);
		}
		return true;
	}

	internal ow GetContentAsTriState()
	{
		string text = this.GetContent();
		if (sprᯟ.ᜋ(text))
		{
			return ow.ᜀ(this.ParseBool(text));
		}
		// ow.ᜆ is the result whenever sprᯟ.ᜋ rejects the content, as opposed to a parsed true or
		// false.
		return ow.ᜆ;
	}

	/// <summary>
	/// Only the exact strings "single" and "none" are recognised; null and every other string yield
	/// the caller's default.
	/// </summary>
	internal bool ReadSingleFlag(bool defaultValue)
	{
        string text = this.ᜢ();
        if (text == null)
		{
			return defaultValue;
		}
		if (text == "single")
		{
			return true;
		}
		if (text == "none")
		{
			return false;
		}
		return defaultValue;
	}

    internal char ReadSymbolFont(CharacterFormat format)
    {
        char result = '\uF0FF';
        string fontName = "Default";
        while (this.ᜧ())
        {
            string name = this.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == "font")
            {
                fontName = this.ᜪ();
            }
            else if (name == "char")
            {
                result = (char)sprᩪ.ᜆ(this.ᜪ());
            }
        }
        format.FontName = fontName;
        return result;
    }

    internal Border ReadBorderOrNull(Border border)
	{
		return this.ReadBorderCore(true, border);
	}

	internal Border ReadBorder(Border border)
	{
		return this.ReadBorderCore(false, border);
	}

    /// <summary>
    /// Returns null only for the OrNull variant, when a case-0 item read "single" and no case-9
    /// item set zeroFlag; otherwise the same border instance that was passed in is updated and
    /// returned.
    /// </summary>
    private Border ReadBorderCore(bool allowNull, Border border)
    {
        bool matchesType = false;
        bool zeroFlag = false;
        while (this.ᜧ())
        {
            string name = this.ᜭ();
            if (name == null)
            {
                continue;
            }
            // The name-to-case table is built once into a static field on sprᨌ and reused on later
            // calls; names missing from it are skipped.
            if (sprᨌ.ᜮ == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10)
                {
                    { "single", 0 },
                    { "thick", 1 },
                    { "double", 2 },
                    { "dot", 3 },
                    { "dashsmallgap", 4 },
                    { "dashlargegap", 5 },
                    { "dotdash", 6 },
                    { "dotdotdash", 7 },
                    { "triple", 8 },
                    { "thinthicksmallgap", 9 }
                };
                sprᨌ.ᜮ = dictionary;
            }
            int index;
            if (!sprᨌ.ᜮ.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    border.BorderType = this.GetBorderStyle();
                    // matchesType reflects only the last case-0 item read, because each one
                    // overwrites it.
                    matchesType = (this.ᜪ() == "single");
                    border.IsChanged = true;
                    break;
                case 1:
                    {
                        float width = this.GetValueScaled(8f);
                        // GetValueScaled returns float.MaxValue when there is no value, so this
                        // check leaves LineWidth unchanged for an empty item; for example "16"
                        // gives 16 / 8 = 2.
                        if (width != float.MaxValue)
                        {
                            border.LineWidth = width;
                            border.IsChanged = true;
                        }
                        break;
                    }
                case 2:
                    {
                        float space = this.GetValueScaled(1f);
                        if (space != float.MaxValue)
                        {
                            border.Space = space;
                            border.IsChanged = true;
                        }
                        break;
                    }
                case 3:
                    border.Color = sprᩪ.ᜄ(this.ᜪ());
                    border.IsChanged = true;
                    break;
                case 4:
                    border.Shadow = this.GetValueAsBool();
                    break;
                case 6:
                    border.ColorShemeName = this.ᜪ();
                    break;
                case 7:
                    border.ShadeTheme = this.ᜪ();
                    break;
                case 9:
                    {
                        // Unlike cases 1 and 2, the value here is stored without checking for
                        // float.MaxValue, and the divisor is 20.
                        float lineWidth = this.GetValueScaled(20f);
                        border.LineWidth = lineWidth;
                        zeroFlag = (this.ᜩ() == 0);
                        break;
                    }
                default:
                    break;
            }
        }
        if (allowNull && matchesType && !zeroFlag)
        {
            return null;
        }
        return border;
    }

    /// <summary>
    /// Reads the same names as ReadBorderCore but never sets IsChanged and never returns null; it
    /// uses its own cached table on sprᨌ.
    /// </summary>
    internal void ReadBorderProperties(Border border, bool unused)
    {
        while (this.ᜧ())
        {
            string name = this.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (sprᨌ.ᜯ == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10)
                {
                    { "single", 0 },
                    { "thick", 1 },
                    { "double", 2 },
                    { "dot", 3 },
                    { "dashsmallgap", 4 },
                    { "dashlargegap", 5 },
                    { "dotdash", 6 },
                    { "dotdotdash", 7 },
                    { "triple", 8 },
                    { "thinthicksmallgap", 9 }
                };
                sprᨌ.ᜯ = dictionary;
            }
            int index;
            if (!sprᨌ.ᜯ.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    border.BorderType = this.GetBorderStyle();
                    this.ᜪ();
                    break;
                case 1:
                    {
                        float width = this.GetValueScaled(8f);
                        if (width != float.MaxValue)
                        {
                            border.LineWidth = width;
                        }
                        break;
                    }
                case 2:
                    {
                        float space = this.GetValueScaled(1f);
                        if (space != float.MaxValue)
                        {
                            border.Space = space;
                        }
                        break;
                    }
                case 3:
                    border.Color = sprᩪ.ᜄ(this.ᜪ());
                    break;
                case 4:
                    border.Shadow = this.GetValueAsBool();
                    break;
                case 6:
                    border.ColorShemeName = this.ᜪ();
                    break;
                case 7:
                    border.ShadeTheme = this.ᜪ();
                    break;
                case 9:
                    this.ᜩ();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a new abf and sends each recognised item's value to a separate setter; the nine-entry
    /// table is cached in a static field on sprᨌ after first use.
    /// </summary>
    internal abf ReadShading()
	{
		abf shading = new abf();
		while (this.ᜧ())
		{
			string name = this.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (sprᨌ.ᜰ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9)
				{
					{ "single", 0 },
					{ "thick", 1 },
					{ "double", 2 },
					{ "dot", 3 },
					{ "dashsmallgap", 4 },
					{ "dashlargegap", 5 },
					{ "dotdash", 6 },
					{ "dotdotdash", 7 },
					{ "triple", 8 }
				};
				sprᨌ.ᜰ = dictionary;
			}
			int index;
			if (!sprᨌ.ᜰ.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				shading.SetAttr(1, ht.ᜁ(this.ᜪ()));
				break;
			case 1:
				shading.ᜂ(sprᩪ.ᜄ(this.ᜪ()));
				break;
			case 2:
				shading.ᜁ(sprᩪ.ᜄ(this.ᜪ()));
				break;
			case 3:
				shading.ᜂ(this.ᜪ());
				break;
			case 4:
				shading.ᜄ(this.ᜪ());
				break;
			case 5:
				shading.ᜃ(this.ᜪ());
				break;
			case 6:
				shading.ᜁ(this.ᜪ());
				break;
			case 7:
				shading.ᜀ(this.ᜪ());
				break;
			case 8:
				shading.ᜅ(this.ᜪ());
				break;
			}
		}
		return shading;
	}

	internal int GetPreferredWidthValue()
	{
		return this.ReadPreferredWidth().Value;
	}

	internal float GetPreferredWidthInPoints()
	{
		// The width is taken as twentieths of a point, so 1440 gives 72.
		return float.Parse(this.ReadPreferredWidth().Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
	}

	/// <summary>
	/// A "pt" unit is taken as points; any other unit, including none, is divided by 20, so "240"
	/// gives 12. An empty value makes float.Parse throw.
	/// </summary>
	internal float GetMeasuredValue()
	{
		string value = this.ᜀ("_html.dll;RI:prcv", string.Empty);
		string unit = this.ᜀ("_html.dll;RI:unit", string.Empty);
		float result;
		if (unit == "pt")
		{
			result = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		else
		{
			result = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		return result;
	}

    /// <summary>
    /// If several width items appear, the last one wins. A percentage type whose number lacks a '%'
    /// is divided by 50, so 5000 becomes 100, while "50%" stays 50.
    /// </summary>
    internal sprᨷ ReadPreferredWidthInfo()
    {
        int width = 0;
        FtsWidth widthType = FtsWidth.Auto;
        bool isPercentage = false;

        while (this.ᜧ())
        {
            string name = this.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == "_wdoc.dll;RI:w")
            {
                // isPercentage and width come from two separate ᜪ calls.
                isPercentage = IsPercentage(this.ᜪ());
                width = this.ParseWidth(this.ᜪ());
            }
            else if (name == "_html.dll;RI:fts")
            {
                widthType = ht.ᜃ(this.ᜪ());
            }
        }
        if (widthType == FtsWidth.Percentage && !isPercentage)
        {
            width /= 50;
        }
        return new sprᨷ(widthType, width);
    }

    /// <summary>
    /// Same logic as ReadPreferredWidthInfo but yields WidthType and a short. The (short) cast
    /// wraps any width outside the short range.
    /// </summary>
    internal PreferredWidth ReadPreferredWidth()
    {
        short width = 0;
        WidthType widthType = WidthType.Auto;
        bool isPercentage = false;
        while (this.ᜧ())
        {
            string name = this.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == "_wdoc.dll;RI:w")
            {
                isPercentage = IsPercentage(this.ᜪ());
                width = (short)this.ParseWidth(this.ᜪ());
            }
            else if (name == "_html.dll;RI:fts")
            {
                widthType = ht.ᜂ(this.ᜪ());
            }
        }
        if (widthType == WidthType.Percentage && !isPercentage)
        {
            width /= 50;
        }
        return new PreferredWidth(widthType, width);
    }

    /// <summary>
    /// Auto and None zero CellWidth; Percentage sets CellScaling to value / 50 (5000 gives 100) and
    /// Point sets CellWidth to value / 20 (2880 gives 144); neither of those two touches CellWidth
    /// or CellScaling respectively.
    /// </summary>
    internal void ApplyCellWidth(CellFormat cellFormat)
    {
        sprᨷ preferredWidthInfo = this.ReadPreferredWidthInfo();
        cellFormat.PreferredWidth = preferredWidthInfo;
        switch (preferredWidthInfo.ᜁ())
        {
            case FtsWidth.Auto:
                cellFormat.WidthUnit = FtsWidth.Auto;
                cellFormat.CellWidth = 0f;
                break;
            case FtsWidth.None:
                cellFormat.WidthUnit = FtsWidth.None;
                cellFormat.CellWidth = 0f;
                break;
            case FtsWidth.Percentage:
                cellFormat.WidthUnit = FtsWidth.Percentage;
                cellFormat.CellScaling = (float)preferredWidthInfo.ᜃ() / 50f;
                break;
            case FtsWidth.Point:
                cellFormat.WidthUnit = FtsWidth.Point;
                cellFormat.CellWidth = (float)preferredWidthInfo.ᜃ() / 20f;
                break;
        }
    }

    /// <summary>
    /// Updates the sprᨷ returned by TablePreferredWidthInfo through its setters rather than
    /// assigning a new one; the raw value is copied without the division used for cells.
    /// </summary>
    internal void ApplyTableWidth(RowFormat rowFormat)
    {
        sprᨷ preferredWidthInfo = this.ReadPreferredWidthInfo();
        sprᨷ tableFtsWInfo = rowFormat.TablePreferredWidthInfo;
        switch (preferredWidthInfo.ᜁ())
        {
            case FtsWidth.Auto:
                tableFtsWInfo.ᜀ(FtsWidth.Auto);
                tableFtsWInfo.ᜀ(0f);
                break;
            case FtsWidth.None:
                tableFtsWInfo.ᜀ(FtsWidth.None);
                tableFtsWInfo.ᜀ(0f);
                break;
            case FtsWidth.Percentage:
                tableFtsWInfo.ᜀ(FtsWidth.Percentage);
                tableFtsWInfo.ᜀ(preferredWidthInfo.ᜃ());
                break;
            case FtsWidth.Point:
                tableFtsWInfo.ᜀ(FtsWidth.Point);
                tableFtsWInfo.ᜀ(preferredWidthInfo.ᜃ());
                break;

        }
    }

    internal int GetContentInHalfPoints()
	{
		return Round(this.ParseMeasure(this.GetContent(), NMLUnit.HalfPoints));
	}

	internal int GetContentInTwips()
	{
		return Round(this.ParseMeasure(this.GetContent(), NMLUnit.Twips));
	}

	/// <summary>
	/// Scans back from the end past non-digits to split the number from its unit, so "12.5pt"
	/// splits into "12.5" and "pt". Converted to HalfPoints, Point has no factor and the scale is
	/// 2, giving 25. An empty string gives 0 and an unknown suffix makes ParseUnit throw.
	/// </summary>
	internal double ParseMeasure(string text, NMLUnit defaultUnit)
	{
		double result;
		if (!(text != string.Empty))
		{
			result = 0.0;
		}
		else
		{
			int i = text.Length - 1;
			while (i >= 0 && (text[i] < '0' || text[i] > '9'))
			{
				i--;
			}
			double num = sprẬ.ᜍ(text.Substring(0, i + 1));
			NMLUnit nmlunit = ParseUnit(text.Substring(i + 1, text.Length - i - 1), defaultUnit);
			if (double.IsNaN(num))
			{
				result = 0.0;
			}
			else
			{
				// The result passes through float, so the precision of very large or finely
				// divided values is lost before rounding.
				result = (float)ConvertUnit(num, nmlunit, defaultUnit);
			}
		}
		return result;
	}

	/// <summary>
	/// "50%" is parsed without its sign through sprẬ.ᜏ and truncated to int; text without '%' goes
	/// through sprẬ.ᜑ.
	/// </summary>
	internal int ParseWidth(string text)
	{
		if (IsPercentage(text))
		{
			return (int)sprẬ.ᜏ(text.Substring(0, text.Length - 1));
		}
		return sprẬ.ᜑ(text);
	}

    /// <summary>
    /// Subclasses override this to supply the style stored by case 0 of the border readers.
    /// </summary>
    protected virtual BorderStyle GetBorderStyle()
    {
        return BorderStyle.None;
    }

	private static bool IsPercentage(string text)
	{
		return text.Length >= 1 && text[text.Length - 1] == '%';
	}

    /// <summary>
    /// First brings the value to points (pica times 12, the others through sprᬰ helpers) and then
    /// scales to the target unit; for example "2pc" in twips is 2 × 12 × 20 = 480. Matching units
    /// return the value untouched, so "300" read with a Twips default stays 300.
    /// </summary>
    private static double ConvertUnit(double value, NMLUnit fromUnit, NMLUnit toUnit)
    {
        if (fromUnit == toUnit)
        {
            return value;
        }
        switch (fromUnit)
        {
            case NMLUnit.Point:
                break;
            case NMLUnit.Pica:
                value *= 12.0;
                break;
            case NMLUnit.Inch:
                value = sprᬰ.jyj(value);
                break;
            case NMLUnit.Milimiter:
                value = sprᬰ.jyl(value);
                break;
            case NMLUnit.Centimeter:
                value = sprᬰ.ᜐ(value);
                break;
            default:
                throw new InvalidOperationException();
        }
        value *= (double)GetUnitScale(toUnit);
        return value;
    }

    private static float GetUnitScale(NMLUnit unit)
    {
        switch (unit)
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
    /// Matching is exact and case-sensitive; the empty suffix falls back to the caller's unit, and
    /// "mi" selects Milimiter.
    /// </summary>
    private static NMLUnit ParseUnit(string text, NMLUnit defaultUnit)
    {
        NMLUnit result;
        switch (text)
        {
            case "pt":
                result = NMLUnit.Point;
                break;
            case "pc":
                result = NMLUnit.Pica;
                break;
            case "in":
                result = NMLUnit.Inch;
                break;
            case "cm":
                result = NMLUnit.Centimeter;
                break;
            case "mi":
                result = NMLUnit.Milimiter;
                break;
            case "":
                result = defaultUnit;
                break;
            default:
                throw new ArgumentOutOfRangeException(String.Format("Unsupported unit: {0}", text));
        }
        return result;
    }

    internal StringBuilder GetTextBuilder()
	{
		return this.textBuilder;
	}

	internal Stack GetFieldCharTypes()
	{
		return this.fieldCharTypes;
	}

	/// <summary>
	/// Returns FieldCharType.Unknown when no field character type has been pushed.
	/// </summary>
	internal FieldCharType GetCurrentFieldCharType()
	{
		if (this.fieldCharTypes != null && this.fieldCharTypes.Count > 0)
		{
			return (FieldCharType)this.fieldCharTypes.Peek();
		}
		return FieldCharType.Unknown;
	}

	internal Stack<Field> GetFields()
	{
		return this.fields;
	}

	internal bool IsInField()
	{
		return this.isInField;
	}

	internal void SetInField(bool value)
	{
		this.isInField = value;
	}

	/// <summary>
	/// Returns null when the field stack is empty rather than throwing.
	/// </summary>
	internal Field GetCurrentField()
	{
		if (this.fields != null && this.fields.Count > 0)
		{
			return this.fields.Peek();
		}
		return null;
	}

	internal int GetLevel()
	{
		return this.level;
	}

	internal void SetLevel(int value)
	{
		this.level = value;
	}

	internal int GetValueInHalfPoints()
	{
		return Round(this.ParseMeasure(this.ᜪ(), NMLUnit.HalfPoints));
	}

	internal int GetValueInTwips()
	{
		return Round(this.ParseMeasure(this.ᜪ(), NMLUnit.Twips));
	}

	internal float GetValueInPoints()
	{
		if (!string.IsNullOrEmpty(this.ᜪ()))
		{
			return float.Parse(this.ᜪ(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		// float.MaxValue is the "no value" marker, matching GetValueScaled; otherwise the value is
		// treated as twentieths of a point.
		return float.MaxValue;
	}

	internal bool GetValueAsBool()
	{
		return this.ParseBool(this.ᜪ());
	}

	internal Paragraph GetParagraph()
	{
		return this.paragraph;
	}

	internal void SetParagraph(Paragraph value)
	{
		this.paragraph = value;
	}

	internal Document GetDocument()
	{
		return this.document;
	}

	internal byte[] PeekBytes()
	{
		if (this.byteStack != null && this.byteStack.Count > 0)
		{
			return this.byteStack.Peek();
		}
		return null;
	}

	internal Stack<byte[]> GetByteStack()
	{
		if (this.byteStack == null)
		{
			this.byteStack = new Stack<byte[]>();
		}
		return this.byteStack;
	}

	/// <summary>
	/// A NaN divisor or an empty value yields float.MaxValue, which the border readers test before
	/// assigning.
	/// </summary>
	internal float GetValueScaled(float divisor)
	{
        if (!float.IsNaN(divisor) && !string.IsNullOrEmpty(this.ᜪ()))
        {
            return (float)(float.Parse(this.ᜪ(), NumberStyles.Float, CultureInfo.InvariantCulture) / divisor);
        }
        return float.MaxValue;
	}

    /// <summary>
    /// Comparison is exact and case-sensitive: only "true", "tru", "yes", "on" and "1" are true, so
    /// "True" or "0" or null give false.
    /// </summary>
    internal bool ParseBool(string text)
    {
        if (text == "true" || text == "tru" || text == "yes" || text == "on" || text == "1")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    private static int Round(double value)
    {
        return (int)Math.Round(value);
    }
}
