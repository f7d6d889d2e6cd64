/*
 * Turns a stream of settings elements into values on the document's settings, footnote options and
 * endnote options; each element reaches a callback as a byte id and a length. ReadSettings hands
 * ReadSettingsElement to a reader, which calls it once per element. Ids that open a nested group
 * are passed on through method_6, method_9 or method_11 to a second-level callback such as
 * ReadLayoutOptions, ReadCompatFlags or ApplyFootnoteOptions. Most callbacks return
 * ResultCodes.int_2 for an id they handle and int_3 for one they do not recognise. Compatibility
 * data is first collected into instance fields: three flag words plus a name, URI and value. These
 * become options only once the whole group, or the value string, has been read.
 */
using System.Collections.Generic;
using WelriTec;

internal class SettingsParser : ContentParserBase
{
	private CharacterPropertyReader parentContext;

	/// <summary>
	/// Flag words from the compatibility group. They are nullable so ApplyCompatFlags can tell a
	/// word that was never read (null, so options are left alone) from a word of zero (every mapped
	/// option switched off). They stay on the instance until a later read overwrites them.
	/// </summary>
	private long? compatFlags;

	private long? compatFlags2;

	private long? compatFlags3;

	/// <summary>
	/// Name, URI and value of one named compatibility setting, filled by ReadCompatStrings. Only
	/// reading the value triggers ApplyCompatSetting, so the name and URI must arrive earlier in
	/// the stream; otherwise whatever name and URI were read last are used.
	/// </summary>
	private string compatName = "";

	private string compatUri = "";

	private string compatValue = "";

	internal CharacterPropertyReader ParentContext
	{
		get
		{
			return parentContext;
		}
		set
		{
			parentContext = value;
		}
	}

	/// <summary>
	/// Entry point: passes ReadSettingsElement as the per-element callback to method_16 and returns
	/// the result code that reader produces.
	/// </summary>
	public int ReadSettings()
	{
		return method_3().method_16(ReadSettingsElement);
	}

	/// <summary>
	/// Handles one top-level settings element. Simple ids read a single value straight into
	/// DocumentSettings. Group ids hand the element's length and a nested callback to method_6 or
	/// method_11, and that read's result becomes this method's result. Ids with no case return
	/// int_3.
	/// </summary>
	private int ReadSettingsElement(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		DocumentSettings settings = method_5().Settings;
		// Runs on every element, before the id is looked at.
		settings.method_10().method_161();
		switch ((DocSettingKind)elementId)
		{
		default:
			result = ResultCodes.int_3;
			break;
		case DocSettingKind.const_1:
			result = method_3().method_11(length, ReadThemeColorMapping);
			break;
		case DocSettingKind.const_2:
		{
			// A double is read and stored as a float only when it is positive, so zero or a
			// negative value keeps the earlier float_0. The const_10 case below writes the same
			// field from an int under the same rule.
			double num2 = method_3().method_19();
			if (num2 > 0.0)
			{
				settings.float_0 = (float)num2;
			}
			break;
		}
		case DocSettingKind.const_3:
			result = method_3().method_6(length, ReadLayoutOptions);
			break;
		case DocSettingKind.const_4:
			method_5().Settings.bool_21 = method_1().method_95();
			break;
		case DocSettingKind.const_5:
			result = method_3().method_6(length, ApplyFootnoteOptions);
			break;
		case DocSettingKind.const_6:
			result = method_3().method_6(length, ApplyEndnoteOptions);
			break;
		case DocSettingKind.const_7:
			// The length is passed to method_92 and its result returned; this is the same call
			// ApplyViewSetting makes for ids it does not handle.
			result = method_1().method_92(length);
			break;
		case DocSettingKind.const_8:
			// The boolean is read to move past it, but its value is not stored.
			method_1().method_95();
			break;
		case DocSettingKind.const_9:
			// The flag words and strings are collected first. ApplyCompatFlags runs only after the
			// whole group has been read, so it sees every word the group contained.
			result = method_3().method_6(length, ReadCompatFlags);
			ApplyCompatFlags();
			break;
		case DocSettingKind.const_10:
		{
			int num = method_1().method_99();
			if (num > 0)
			{
				settings.float_0 = num;
			}
			break;
		}
		case DocSettingKind.const_11:
			// The string is read using the element length cast to int; const_12 does the same for
			// string_7.
			settings.string_6 = method_1().method_109((int)length);
			break;
		case DocSettingKind.const_12:
			settings.string_7 = method_1().method_109((int)length);
			break;
		case DocSettingKind.const_13:
			settings.bool_15 = method_1().method_95();
			break;
		case DocSettingKind.const_14:
			settings.bool_11 = method_1().method_95();
			break;
		case DocSettingKind.const_15:
			settings.bool_44 = method_1().method_95();
			break;
		case DocSettingKind.const_16:
			settings.bool_40 = method_1().method_95();
			break;
		case DocSettingKind.const_17:
			settings.int_18 = method_1().method_99();
			break;
		case DocSettingKind.const_18:
			settings.bool_39 = method_1().method_95();
			break;
		case DocSettingKind.const_19:
			result = method_3().method_6(length, ApplyViewSetting);
			break;
		case DocSettingKind.const_20:
			// The byte passes through UnitConverter.CycleRotation before being cast to
			// CharacterSpacing.
			settings.characterSpacing_0 = (CharacterSpacing)UnitConverter.CycleRotation(method_1().method_93());
			break;
		case DocSettingKind.const_21:
			// Stored inverted: a true value read here turns bool_43 off.
			settings.bool_43 = !method_1().method_95();
			break;
		case DocSettingKind.const_22:
		{
			// Only positive counts are kept for int_20 and int_22, but int_23 below takes any
			// value, including zero and negatives.
			int num = method_1().method_99();
			if (num > 0)
			{
				settings.int_20 = num;
			}
			break;
		}
		case DocSettingKind.const_23:
		{
			int num = method_1().method_99();
			settings.int_21 = num;
			break;
		}
		case DocSettingKind.const_24:
		{
			int num = method_1().method_99();
			if (num > 0)
			{
				settings.int_22 = num;
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Callback for the view group. Unknown ids go to method_92 with their length and still return
	/// int_2, so this method never reports int_3. const_6 converts a byte with
	/// ProtectionCodes.ToProtectionType and passes it to Settings.method_14. const_7 sets
	/// EnforceDocProt on the method_5 object itself rather than on its Settings.
	/// </summary>
	internal int ApplyViewSetting(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		switch ((ViewSettingKind)elementId)
		{
		default:
			method_1().method_92(length);
			break;
		case ViewSettingKind.const_6:
			method_5().Settings.method_14(ProtectionCodes.ToProtectionType(method_1().method_93()));
			break;
		case ViewSettingKind.const_7:
			method_5().EnforceDocProt = method_1().method_95();
			break;
		case ViewSettingKind.const_8:
			method_5().Settings.bool_1 = method_1().method_95();
			break;
		}
		return result;
	}

	/// <summary>
	/// Treats only the exact strings "0", "false" and "off" as false. The check is case-sensitive,
	/// so "False" or "no" give true, as do "1", "on" and any other text. Callers screen out null
	/// and empty values before calling.
	/// </summary>
	private bool ParseOnOff(string value)
	{
		bool result = true;
		if (value == "0" || value == "false" || value == "off")
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns defaultValue for null or empty text. For non-empty text, int.TryParse writes its out
	/// argument even when it fails, so unparsable text such as "abc" gives 0, not defaultValue,
	/// while "12" gives 12. The invariant culture keeps parsing independent of the machine's
	/// locale.
	/// </summary>
	private int ParseInteger(string value, int defaultValue)
	{
		int result = defaultValue;
		if (!string.IsNullOrEmpty(value))
		{
			int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
		}
		return result;
	}

	/// <summary>
	/// Applies the name and value pair just read. Four known names set a boolean option, with an
	/// empty value counting as false. compatibilityMode sets a byte. Any other name is added
	/// through method_139().method_4 as a CompatOption carrying the name, URI and value as held.
	/// </summary>
	private void ApplyCompatSetting()
	{
		CompatibilityOptions compatOptions = method_5().Settings.method_10();
		switch (compatName)
		{
		case "overrideTableStyleFontSizeAndJustification":
			// A null or empty value is false before ParseOnOff is reached, while "1" or "true"
			// switches the option on.
			compatOptions.method_1(Step.const_64, !string.IsNullOrEmpty(compatValue) && ParseOnOff(compatValue));
			break;
		case "enableOpenTypeFeatures":
			compatOptions.method_1(Step.const_65, !string.IsNullOrEmpty(compatValue) && ParseOnOff(compatValue));
			break;
		case "doNotFlipMirrorIndents":
			compatOptions.method_1(Step.const_66, !string.IsNullOrEmpty(compatValue) && ParseOnOff(compatValue));
			break;
		case "differentiateMultirowTableHeader":
			compatOptions.method_1(Step.const_67, !string.IsNullOrEmpty(compatValue) && ParseOnOff(compatValue));
			break;
		case "compatibilityMode":
			// The current mode from method_8 is the fallback. In the default unchecked context the
			// byte cast keeps only the low eight bits, so "15" stores 15 while "300" wraps to 44.
			method_5().Settings.method_9((byte)ParseInteger(compatValue, method_5().Settings.method_8()));
			break;
		default:
			compatOptions.method_139().method_4(new CompatOption(compatName, compatUri, compatValue));
			break;
		}
	}

	/// <summary>
	/// Spreads each flag word that was read over individual options: bit n of a word decides one
	/// Step value. The bit order is fixed by the lines below, not by the Step numbering. A word
	/// left null is skipped, so its options keep their previous state. Only bit 0 of the third word
	/// is used.
	/// </summary>
	private void ApplyCompatFlags()
	{
		DocumentSettings settings = method_5().Settings;
		long value;
		if (compatFlags.HasValue)
		{
			value = compatFlags.Value;
			// Each line pairs one bit with one Step. Reordering or editing these lines changes
			// which option each bit controls, so the pairs must be kept exactly.
			settings.method_10().method_1(Step.const_8, IsBitSet(0, value));
			settings.method_10().method_1(Step.const_29, IsBitSet(1, value));
			settings.method_10().method_1(Step.const_0, IsBitSet(2, value));
			settings.method_10().method_1(Step.const_19, IsBitSet(3, value));
			settings.method_10().method_1(Step.const_20, IsBitSet(4, value));
			settings.method_10().method_1(Step.const_4, IsBitSet(5, value));
			settings.method_10().method_1(Step.const_15, IsBitSet(6, value));
			settings.method_10().method_1(Step.const_27, IsBitSet(7, value));
			settings.method_10().method_1(Step.const_12, IsBitSet(8, value));
			settings.method_10().method_1(Step.const_14, IsBitSet(9, value));
			settings.method_10().method_1(Step.const_13, IsBitSet(10, value));
			settings.method_10().method_1(Step.const_9, IsBitSet(11, value));
			settings.method_10().method_1(Step.const_30, IsBitSet(12, value));
			settings.method_10().method_1(Step.const_18, IsBitSet(13, value));
			settings.method_10().method_1(Step.const_2, IsBitSet(14, value));
			settings.method_10().method_1(Step.const_28, IsBitSet(15, value));
			settings.method_10().method_1(Step.const_10, IsBitSet(16, value));
			settings.method_10().method_1(Step.const_24, IsBitSet(17, value));
			settings.method_10().method_1(Step.const_22, IsBitSet(18, value));
			settings.method_10().method_1(Step.const_7, IsBitSet(19, value));
			settings.method_10().method_1(Step.const_16, IsBitSet(20, value));
			settings.method_10().method_1(Step.const_17, IsBitSet(21, value));
			settings.method_10().method_1(Step.const_6, IsBitSet(22, value));
			settings.method_10().method_1(Step.const_11, IsBitSet(23, value));
			settings.method_10().method_1(Step.const_5, IsBitSet(24, value));
			settings.method_10().method_1(Step.const_23, IsBitSet(25, value));
			settings.method_10().method_1(Step.const_21, IsBitSet(26, value));
			settings.method_10().method_1(Step.const_25, IsBitSet(27, value));
			settings.method_10().method_1(Step.const_26, IsBitSet(28, value));
			settings.method_10().method_1(Step.const_3, IsBitSet(29, value));
			settings.method_10().method_1(Step.const_32, IsBitSet(30, value));
			settings.method_10().method_1(Step.const_31, IsBitSet(31, value));
		}
		if (compatFlags2.HasValue)
		{
			value = compatFlags2.Value;
			// Bits 0 to 31 of the second word are mapped the same way; bit 17 goes to const_68,
			// out of sequence with its neighbours.
			settings.method_10().method_1(Step.const_37, IsBitSet(0, value));
			settings.method_10().method_1(Step.const_35, IsBitSet(1, value));
			settings.method_10().method_1(Step.const_34, IsBitSet(2, value));
			settings.method_10().method_1(Step.const_36, IsBitSet(3, value));
			settings.method_10().method_1(Step.const_1, IsBitSet(4, value));
			settings.method_10().method_1(Step.const_33, IsBitSet(5, value));
			settings.method_10().method_1(Step.const_38, IsBitSet(6, value));
			settings.method_10().method_1(Step.const_39, IsBitSet(7, value));
			settings.method_10().method_1(Step.const_40, IsBitSet(8, value));
			settings.method_10().method_1(Step.const_41, IsBitSet(9, value));
			settings.method_10().method_1(Step.const_42, IsBitSet(10, value));
			settings.method_10().method_1(Step.const_43, IsBitSet(11, value));
			settings.method_10().method_1(Step.const_44, IsBitSet(12, value));
			settings.method_10().method_1(Step.const_45, IsBitSet(13, value));
			settings.method_10().method_1(Step.const_46, IsBitSet(14, value));
			settings.method_10().method_1(Step.const_47, IsBitSet(15, value));
			settings.method_10().method_1(Step.const_48, IsBitSet(16, value));
			settings.method_10().method_1(Step.const_68, IsBitSet(17, value));
			settings.method_10().method_1(Step.const_49, IsBitSet(18, value));
			settings.method_10().method_1(Step.const_50, IsBitSet(19, value));
			settings.method_10().method_1(Step.const_51, IsBitSet(20, value));
			settings.method_10().method_1(Step.const_52, IsBitSet(21, value));
			settings.method_10().method_1(Step.const_53, IsBitSet(22, value));
			settings.method_10().method_1(Step.const_54, IsBitSet(23, value));
			settings.method_10().method_1(Step.const_55, IsBitSet(24, value));
			settings.method_10().method_1(Step.const_56, IsBitSet(25, value));
			settings.method_10().method_1(Step.const_57, IsBitSet(26, value));
			settings.method_10().method_1(Step.const_58, IsBitSet(27, value));
			settings.method_10().method_1(Step.const_59, IsBitSet(28, value));
			settings.method_10().method_1(Step.const_60, IsBitSet(29, value));
			settings.method_10().method_1(Step.const_61, IsBitSet(30, value));
			settings.method_10().method_1(Step.const_62, IsBitSet(31, value));
		}
		if (compatFlags3.HasValue)
		{
			settings.method_10().method_1(Step.const_63, IsBitSet(0, compatFlags3.Value));
		}
	}

	/// <summary>
	/// Shifts the wanted bit down to position 0 and masks it. For flags 10 (binary 1010), bit 1
	/// gives true because 10 &gt;&gt; 1 is 5 and 5 &amp; 1 is 1. Bit 2 gives false because 10
	/// &gt;&gt; 2 is 2 and 2 &amp; 1 is 0.
	/// </summary>
	private bool IsBitSet(int bit, long flags)
	{
		return (flags >> bit & 1) != 0;
	}

	/// <summary>
	/// Callback for the compatibility group. Value0 opens a nested block of name, URI and value
	/// strings. Value4 to Value6 store the three flag words, in that order, for ApplyCompatFlags to
	/// use once the group ends. Any other id returns int_3.
	/// </summary>
	internal int ReadCompatFlags(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		switch ((FieldType2)elementId)
		{
		case FieldType2.Value0:
			result = method_3().method_6(length, ReadCompatStrings);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		case FieldType2.Value4:
			compatFlags = method_1().method_98();
			break;
		case FieldType2.Value5:
			compatFlags2 = method_1().method_98();
			break;
		case FieldType2.Value6:
			compatFlags3 = method_1().method_98();
			break;
		}
		return result;
	}

	/// <summary>
	/// Strings for one named setting. Reading Value3 applies the setting at once, using whatever
	/// name and URI are held at that moment.
	/// </summary>
	internal int ReadCompatStrings(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		switch ((FieldType2)elementId)
		{
		default:
			result = ResultCodes.int_3;
			break;
		case FieldType2.Value1:
			compatName = method_1().method_109((int)length);
			break;
		case FieldType2.Value2:
			compatUri = method_1().method_109((int)length);
			break;
		case FieldType2.Value3:
			compatValue = method_1().method_109((int)length);
			ApplyCompatSetting();
			break;
		}
		return result;
	}

	/// <summary>
	/// Callback for the layout group. Each id opens a nested read through method_11 with its own
	/// single-value callback, and that read's result is returned.
	/// </summary>
	private int ReadLayoutOptions(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		switch ((CompatOptionKind)elementId)
		{
		default:
			result = ResultCodes.int_3;
			break;
		case CompatOptionKind.const_0:
			result = method_3().method_11(length, ReadLayoutMode);
			break;
		case CompatOptionKind.const_1:
			result = method_3().method_11(length, ReadJustifyMode);
			break;
		case CompatOptionKind.const_2:
			result = method_3().method_11(length, ReadAlignmentMode);
			break;
		case CompatOptionKind.const_3:
			result = method_3().method_11(length, ReadLayoutFlag);
			break;
		case CompatOptionKind.const_4:
			result = method_3().method_11(length, ReadFirstMeasure);
			break;
		case CompatOptionKind.const_5:
			result = method_3().method_11(length, ReadFirstSpacingUnit);
			break;
		case CompatOptionKind.const_6:
			result = method_3().method_11(length, ReadSecondMeasure);
			break;
		case CompatOptionKind.const_7:
			result = method_3().method_11(length, ReadThirdMeasure);
			break;
		case CompatOptionKind.const_8:
			result = method_3().method_11(length, ReadLayoutText);
			break;
		case CompatOptionKind.const_9:
			result = method_3().method_11(length, ReadSecondSpacingUnit);
			break;
		case CompatOptionKind.const_10:
			result = method_3().method_11(length, ReadFourthMeasure);
			break;
		case CompatOptionKind.const_11:
			result = method_3().method_11(length, ReadFifthMeasure);
			break;
		case CompatOptionKind.const_12:
			result = method_3().method_11(length, ReadSixthMeasure);
			break;
		case CompatOptionKind.const_13:
			// The flag is switched on as soon as the element appears; ReadSecondFlag may then
			// overwrite it with the value read. const_15 does the same with method_33 and
			// ReadThirdFlag.
			method_5().Settings.class59_0.method_29(true);
			result = method_3().method_11(length, ReadSecondFlag);
			break;
		case CompatOptionKind.const_14:
			result = method_3().method_11(length, ReadSeventhMeasure);
			break;
		case CompatOptionKind.const_15:
			method_5().Settings.class59_0.method_33(true);
			result = method_3().method_11(length, ReadThirdFlag);
			break;
		}
		return result;
	}

	/// <summary>
	/// Resets the mode to const_0 before checking the id, so an unrecognised id, or a byte outside
	/// the three listed values, leaves const_0. Value1 also maps to const_0, so it matches the
	/// default.
	/// </summary>
	private int ReadLayoutMode(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		method_5().Settings.class59_0.method_3(LayoutModes.const_0);
		if (SmallIndexes.Zero == elementId)
		{
			switch ((SpacingKind)method_1().method_93())
			{
			case SpacingKind.Value0:
				method_5().Settings.class59_0.method_3(LayoutModes.const_1);
				break;
			case SpacingKind.Value1:
				method_5().Settings.class59_0.method_3(LayoutModes.const_0);
				break;
			case SpacingKind.Value2:
				method_5().Settings.class59_0.method_3(LayoutModes.const_2);
				break;
			}
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadJustifyMode(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		// Same pattern as ReadLayoutMode: the default const_0 is written first, and it is also
		// what Value2 maps to. Unlisted bytes keep the default.
		method_5().Settings.class59_0.method_5(JustifyModes.const_0);
		if (SmallIndexes.Zero == elementId)
		{
			switch ((IndentKind)method_1().method_93())
			{
			case IndentKind.Value0:
				method_5().Settings.class59_0.method_5(JustifyModes.const_1);
				break;
			case IndentKind.Value1:
				method_5().Settings.class59_0.method_5(JustifyModes.const_2);
				break;
			case IndentKind.Value2:
				method_5().Settings.class59_0.method_5(JustifyModes.const_0);
				break;
			}
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadAlignmentMode(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		// This callback has four values. The default const_0 matches the Value1 mapping, and any
		// other byte keeps it.
		method_5().Settings.class59_0.method_7(AlignmentMode2.const_0);
		if (SmallIndexes.Zero == elementId)
		{
			switch ((EncodingKind)method_1().method_93())
			{
			case EncodingKind.Value0:
				method_5().Settings.class59_0.method_7(AlignmentMode2.const_1);
				break;
			case EncodingKind.Value1:
				method_5().Settings.class59_0.method_7(AlignmentMode2.const_0);
				break;
			case EncodingKind.Value2:
				method_5().Settings.class59_0.method_7(AlignmentMode2.const_2);
				break;
			case EncodingKind.Value3:
				method_5().Settings.class59_0.method_7(AlignmentMode2.const_3);
				break;
			}
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadLayoutFlag(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_9(method_1().method_95());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Accepts the measure in two encodings. Id Zero reads a double through method_3 and truncates
	/// it toward zero, so 12.7 becomes 12 and -3.9 becomes -3. Id Two reads an int directly.
	/// ReadSecondMeasure through ReadSeventhMeasure follow the same rule for their own setters.
	/// </summary>
	private int ReadFirstMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_11((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_11(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadFirstSpacingUnit(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		// The default const_1 is written first and equals the Value0 mapping.
		// ReadSecondSpacingUnit uses the same two values but starts from const_2 instead.
		method_5().Settings.class59_0.method_15(SpacingUnit.const_1);
		if (SmallIndexes.Zero == elementId)
		{
			switch ((ScaleKind)method_1().method_93())
			{
			case ScaleKind.Value1:
				method_5().Settings.class59_0.method_15(SpacingUnit.const_2);
				break;
			case ScaleKind.Value0:
				method_5().Settings.class59_0.method_15(SpacingUnit.const_1);
				break;
			}
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadSecondMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_13((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_13(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadThirdMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_17((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_17(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Reads a string spanning the element's full length, cast to int.
	/// </summary>
	private int ReadLayoutText(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_21(method_1().method_109((int)length));
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadSecondSpacingUnit(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		// The default here is const_2, the Value1 mapping, unlike ReadFirstSpacingUnit.
		method_5().Settings.class59_0.method_23(SpacingUnit.const_2);
		if (SmallIndexes.Zero == elementId)
		{
			switch ((ScaleKind)method_1().method_93())
			{
			case ScaleKind.Value1:
				method_5().Settings.class59_0.method_23(SpacingUnit.const_2);
				break;
			case ScaleKind.Value0:
				method_5().Settings.class59_0.method_23(SpacingUnit.const_1);
				break;
			}
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadFourthMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_25((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_25(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadFifthMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_27((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_27(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadSixthMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_19((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_19(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadSecondFlag(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_29(method_1().method_95());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadSeventhMeasure(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_31((int)method_3().method_19());
		}
		else if (SmallIndexes.Two == elementId)
		{
			method_5().Settings.class59_0.method_31(method_1().method_99());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	private int ReadThirdFlag(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (SmallIndexes.Zero == elementId)
		{
			method_5().Settings.class59_0.method_33(method_1().method_95());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Accepts the twelve slot ids 0 to 11 and passes each, with one byte read from the stream, to
	/// MapThemeColor. The lower bound always holds for a byte, so only ids above 11 return int_3.
	/// </summary>
	private int ReadThemeColorMapping(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		if (elementId >= 0 && elementId <= 11)
		{
			MapThemeColor(elementId, method_1().method_93());
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Turns a slot byte and a colour byte into two names and records slot name to colour name in
	/// the dictionary from Settings.method_12. If either byte has no case, its name stays empty and
	/// nothing is stored. A repeated slot replaces the earlier entry, so the last mapping read
	/// wins. For example, slot const_9 with value const_10 stores "hyperlink" to "light1".
	/// </summary>
	private void MapThemeColor(byte slot, byte colorValue)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		switch ((ThemeColorSlot)slot)
		{
		case ThemeColorSlot.const_0:
			text = "accent1";
			break;
		case ThemeColorSlot.const_1:
			text = "accent2";
			break;
		case ThemeColorSlot.const_2:
			text = "accent3";
			break;
		case ThemeColorSlot.const_3:
			text = "accent4";
			break;
		case ThemeColorSlot.const_4:
			text = "accent5";
			break;
		case ThemeColorSlot.const_5:
			text = "accent6";
			break;
		case ThemeColorSlot.const_6:
			text = "bg1";
			break;
		case ThemeColorSlot.const_7:
			text = "bg2";
			break;
		case ThemeColorSlot.const_8:
			text = "followedHyperlink";
			break;
		case ThemeColorSlot.const_9:
			text = "hyperlink";
			break;
		case ThemeColorSlot.const_10:
			text = "t1";
			break;
		case ThemeColorSlot.const_11:
			text = "t2";
			break;
		}
		// The value names differ from the slot names for the base colours: slots use bg1, bg2, t1
		// and t2, while values use dark1, dark2, light1 and light2.
		switch ((ThemeColorValue)colorValue)
		{
		case ThemeColorValue.const_0:
			text2 = "accent1";
			break;
		case ThemeColorValue.const_1:
			text2 = "accent2";
			break;
		case ThemeColorValue.const_2:
			text2 = "accent3";
			break;
		case ThemeColorValue.const_3:
			text2 = "accent4";
			break;
		case ThemeColorValue.const_4:
			text2 = "accent5";
			break;
		case ThemeColorValue.const_5:
			text2 = "accent6";
			break;
		case ThemeColorValue.const_6:
			text2 = "dark1";
			break;
		case ThemeColorValue.const_7:
			text2 = "dark2";
			break;
		case ThemeColorValue.const_8:
			text2 = "followedHyperlink";
			break;
		case ThemeColorValue.const_9:
			text2 = "hyperlink";
			break;
		case ThemeColorValue.const_10:
			text2 = "light1";
			break;
		case ThemeColorValue.const_11:
			text2 = "light2";
			break;
		}
		if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
		{
			Dictionary<string, string> dictionary = method_5().Settings.method_12();
			if (!dictionary.ContainsKey(text))
			{
				dictionary.Add(text, text2);
			}
			else
			{
				dictionary[text] = text2;
			}
		}
	}

	/// <summary>
	/// Callback for the footnote options group; ApplyEndnoteOptions is identical except that it
	/// writes to EndnoteOptions. Index6 opens a nested read that passes the same options object to
	/// ApplyNumberFormat through method_9. Index11 reads an int and drops it. Other ids return
	/// int_3.
	/// </summary>
	internal int ApplyFootnoteOptions(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		FootEndnoteOptions footEndnoteOptions = method_5().FootnoteOptions;
		if (OrdinalIndexes.Index6 == elementId)
		{
			result = method_3().method_9(length, ApplyNumberFormat, footEndnoteOptions);
		}
		else if (OrdinalIndexes.Index7 == elementId)
		{
			footEndnoteOptions.method_69((FootnoteRestartRule)method_1().method_93());
		}
		else if (OrdinalIndexes.Index8 == elementId)
		{
			footEndnoteOptions.method_70(method_1().method_99());
		}
		else if (OrdinalIndexes.Index9 == elementId)
		{
			// The position byte passes through UnitConverter.MapCode4Swap before the cast, while
			// the restart byte above is cast to FootnoteRestartRule unchanged.
			footEndnoteOptions.method_68((FootnotePosition)UnitConverter.MapCode4Swap(method_1().method_93()));
		}
		else if (OrdinalIndexes.Index11 == elementId)
		{
			method_1().method_99();
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Same handling as ApplyFootnoteOptions, aimed at EndnoteOptions.
	/// </summary>
	internal int ApplyEndnoteOptions(byte elementId, long length)
	{
		int result = ResultCodes.int_2;
		FootEndnoteOptions footEndnoteOptions = method_5().EndnoteOptions;
		if (OrdinalIndexes.Index6 == elementId)
		{
			result = method_3().method_9(length, ApplyNumberFormat, footEndnoteOptions);
		}
		else if (OrdinalIndexes.Index7 == elementId)
		{
			footEndnoteOptions.method_69((FootnoteRestartRule)method_1().method_93());
		}
		else if (OrdinalIndexes.Index8 == elementId)
		{
			footEndnoteOptions.method_70(method_1().method_99());
		}
		else if (OrdinalIndexes.Index9 == elementId)
		{
			footEndnoteOptions.method_68((FootnotePosition)UnitConverter.MapCode4Swap(method_1().method_93()));
		}
		else if (OrdinalIndexes.Index11 == elementId)
		{
			method_1().method_99();
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Only id 25 is read: its byte picks a FootnoteNumberFormat, and any code outside the seven
	/// listed ones falls to DecimalEnclosedCircleChinese. Other ids read nothing and still return
	/// int_2.
	/// </summary>
	internal int ApplyNumberFormat(byte elementId, long length, FootEndnoteOptions options)
	{
		int result = ResultCodes.int_2;
		if (elementId == 25)
		{
			switch (method_1().method_93())
			{
			case 5:
				options.method_67(FootnoteNumberFormat.Arabic);
				break;
			case 47:
				options.method_67(FootnoteNumberFormat.LowerCaseRoman);
				break;
			case 46:
				options.method_67(FootnoteNumberFormat.LowerCaseLetter);
				break;
			case 60:
				options.method_67(FootnoteNumberFormat.UpperCaseLetter);
				break;
			case 61:
				options.method_67(FootnoteNumberFormat.UpperCaseRoman);
				break;
			case 21:
				options.method_67(FootnoteNumberFormat.DecimalFullWidth);
				break;
			case 48:
				options.method_67(FootnoteNumberFormat.None);
				break;
			default:
				options.method_67(FootnoteNumberFormat.DecimalEnclosedCircleChinese);
				break;
			}
		}
		return result;
	}
}
