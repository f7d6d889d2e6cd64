/*
 * Writes document-level settings: the theme color map, numeric and boolean settings, paragraph
 * defaults, footnote and endnote options, compatibility options and protection. WriteSettings is
 * the entry point. It opens the outer scope and calls the other writers in a fixed order. It
 * stores Document.Settings in the settings field, which WriteCompatSettings reads later for the
 * compatibility mode, so WriteCompatSettings depends on WriteSettings having set that field. Small
 * mapping helpers turn enum-like bytes from the paragraph defaults into output codes. Unknown
 * input values fall back to a default code in each helper.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// 与设置相关的方法.Methods related to settings
/// </summary>
internal class SettingsWriter : WriterBase
{
	/// <summary>
	/// Set by WriteSettings and read by WriteCompatSettings; it stays null until WriteSettings
	/// runs.
	/// </summary>
	private DocumentSettings settings;

	/// <summary>
	/// 设置.Settings
	/// </summary>
	internal SettingsWriter(DocumentFormatWriter context, ref Document document, byte kind = 9) : base(ref context, ref document, kind)
	{
	}

	/// <summary>
	/// 主题颜色设置.Theme color setting
	/// </summary>
	internal void WriteThemeColors(Dictionary<string, string> colorMap)
	{
		// A null map writes nothing, not even the enclosing scope.
		if (colorMap == null)
		{
			return;
		}
		// Twelve fixed keys are written to slots 0 through 11 in this order. Keys missing from the
		// map are skipped, but their slot numbers are not reused.
		WriteScope scope = new WriteScope(ref Writer, 0, 0);
		try
		{
			WriteThemeColorIndex(ref colorMap, "accent1", 0);
			WriteThemeColorIndex(ref colorMap, "accent2", 1);
			WriteThemeColorIndex(ref colorMap, "accent3", 2);
			WriteThemeColorIndex(ref colorMap, "accent4", 3);
			WriteThemeColorIndex(ref colorMap, "accent5", 4);
			WriteThemeColorIndex(ref colorMap, "accent6", 5);
			WriteThemeColorIndex(ref colorMap, "bg1", 6);
			WriteThemeColorIndex(ref colorMap, "bg2", 7);
			WriteThemeColorIndex(ref colorMap, "folHlink", 8);
			WriteThemeColorIndex(ref colorMap, "hlink", 9);
			WriteThemeColorIndex(ref colorMap, "tx1", 10);
			WriteThemeColorIndex(ref colorMap, "tx2", 11);
		}
		finally
		{
			((IDisposable)scope)?.Dispose();
		}
	}

	/// <summary>
	/// 设置.Settings
	/// </summary>
	internal void WriteSettings()
	{
		// The method returns before opening its scope when the document has no settings.
		settings = Document.Settings;
		if (settings == null)
		{
			return;
		}
		using (new WriteScope(ref Writer))
		{
			WriteThemeColors(settings.method_12());
			// float_0 is truncated toward zero by the int cast before it is written.
			Writer.method_77(9, (int)settings.float_0);
			Writer.method_77(21, settings.int_20);
			Writer.method_77(22, settings.int_21);
			Writer.method_77(23, settings.int_22);
			// Paragraph defaults are written between the numeric settings and the footnote
			// options; the order of writes here is the order in the output.
			WriteParagraphDefaults(settings.class59_0);
			Writer.method_76(3, settings.bool_21);
			// Footnote and endnote options are passed to the context writer with tags 4 and 5.
			Context.WriteFootEndnoteOptions(Document.FootnoteOptions, 4);
			Context.WriteFootEndnoteOptions(Document.EndnoteOptions, 5);
			// Both strings are written only when non-empty.
			if (!string.IsNullOrEmpty(settings.string_6))
			{
				Writer.method_78(10, settings.string_6);
			}
			if (!string.IsNullOrEmpty(settings.string_7))
			{
				Writer.method_78(11, settings.string_7);
			}
			Writer.method_76(12, settings.bool_15);
			Writer.method_76(13, settings.bool_11);
			Writer.method_76(14, settings.bool_44);
			Writer.method_76(15, settings.bool_40);
			Writer.method_77(16, settings.int_18);
			Writer.method_76(17, settings.bool_39);
			// The value is negated, so bool_43 false writes true.
			Writer.method_76(20, !settings.bool_43);
			// characterSpacing_0 is narrowed to a byte and remapped by UnitConverter before it is
			// written.
			Writer.method_75(19, UnitConverter.MapRotationForward((byte)settings.characterSpacing_0));
			// Compatibility and protection come last, inside the same outer scope.
			WriteCompatSettings(settings.method_10());
			WriteProtection(Document);
		}
	}

	/// <summary> 写入值
	/// </summary>
	private void WriteProtection(Document document)
	{
		DocumentSettings documentSettings = document.Settings;
		// The protection type is converted to a byte code. A code of 2 writes no protection block
		// at all.
		byte protectionCode = ProtectionCodes.ToProtectionCode(documentSettings.method_13());
		if (protectionCode != 2)
		{
			using (new WriteScope(ref Writer, 18, 0))
			{
				// Inside scope 18 the code goes in scope 6, bool_1 in scope 8 and EnforceDocProt
				// in scope 7, in that order.
				using (new WriteScope(ref Writer, 6, 0))
				{
					Writer.method_54(protectionCode);
				}
				using (new WriteScope(ref Writer, 8, 0))
				{
					Writer.method_59(documentSettings.bool_1);
				}
				using (new WriteScope(ref Writer, 7, 0))
				{
					Writer.method_59(document.EnforceDocProt);
				}
			}
		}
	}

	internal void WriteSpacer()
	{
	}

	/// <summary>
	/// 兼容性.Compatibility
	/// </summary>
	/// <param name="options">兼容性属性设置</param>
	internal void WriteCompatSettings(CompatibilityOptions options)
	{
		if (options == null)
		{
			return;
		}
		using (new WriteScope(ref Writer, 8, 0))
		{
			// Each call ORs the ShiftFlag result for one option at bit positions 0 through 31. The
			// bit order does not follow method numbering, so moving a line changes which bit an
			// option lands in.
			int flags = 0;
			flags = 0 | DocumentFormatWriter.ShiftFlag(0, options.method_19());
			flags |= DocumentFormatWriter.ShiftFlag(1, options.method_63());
			flags |= DocumentFormatWriter.ShiftFlag(2, options.method_3());
			flags |= DocumentFormatWriter.ShiftFlag(3, options.method_41());
			flags |= DocumentFormatWriter.ShiftFlag(4, options.method_43());
			flags |= DocumentFormatWriter.ShiftFlag(5, options.method_13());
			flags |= DocumentFormatWriter.ShiftFlag(6, options.method_33());
			flags |= DocumentFormatWriter.ShiftFlag(7, options.method_57());
			flags |= DocumentFormatWriter.ShiftFlag(8, options.method_27());
			flags |= DocumentFormatWriter.ShiftFlag(9, options.method_31());
			flags |= DocumentFormatWriter.ShiftFlag(10, options.method_29());
			flags |= DocumentFormatWriter.ShiftFlag(11, options.method_37());
			flags |= DocumentFormatWriter.ShiftFlag(12, options.method_53());
			flags |= DocumentFormatWriter.ShiftFlag(13, options.method_39());
			flags |= DocumentFormatWriter.ShiftFlag(14, options.method_11());
			flags |= DocumentFormatWriter.ShiftFlag(15, options.method_61());
			flags |= DocumentFormatWriter.ShiftFlag(16, options.method_23());
			flags |= DocumentFormatWriter.ShiftFlag(17, options.method_51());
			flags |= DocumentFormatWriter.ShiftFlag(18, options.method_59());
			flags |= DocumentFormatWriter.ShiftFlag(19, options.method_17());
			flags |= DocumentFormatWriter.ShiftFlag(20, options.method_35());
			flags |= DocumentFormatWriter.ShiftFlag(21, options.method_47());
			flags |= DocumentFormatWriter.ShiftFlag(22, options.method_7());
			flags |= DocumentFormatWriter.ShiftFlag(23, options.method_25());
			flags |= DocumentFormatWriter.ShiftFlag(24, options.method_15());
			flags |= DocumentFormatWriter.ShiftFlag(25, options.method_49());
			flags |= DocumentFormatWriter.ShiftFlag(26, options.method_45());
			flags |= DocumentFormatWriter.ShiftFlag(27, options.method_65());
			flags |= DocumentFormatWriter.ShiftFlag(28, options.method_55());
			flags |= DocumentFormatWriter.ShiftFlag(29, options.method_9());
			flags |= DocumentFormatWriter.ShiftFlag(30, options.method_69());
			flags |= DocumentFormatWriter.ShiftFlag(31, options.method_67());
			Writer.method_77(4, flags);
			flags = 0;
			// The second word uses the same scheme; bit 17 comes from method_133, which is out of
			// sequence with its neighbours.
			flags = 0 | DocumentFormatWriter.ShiftFlag(0, options.method_79());
			flags |= DocumentFormatWriter.ShiftFlag(1, options.method_75());
			flags |= DocumentFormatWriter.ShiftFlag(2, options.method_73());
			flags |= DocumentFormatWriter.ShiftFlag(3, options.method_77());
			flags |= DocumentFormatWriter.ShiftFlag(4, options.method_5());
			flags |= DocumentFormatWriter.ShiftFlag(5, options.method_71());
			flags |= DocumentFormatWriter.ShiftFlag(6, options.method_81());
			flags |= DocumentFormatWriter.ShiftFlag(7, options.method_83());
			flags |= DocumentFormatWriter.ShiftFlag(8, options.method_85());
			flags |= DocumentFormatWriter.ShiftFlag(9, options.method_87());
			flags |= DocumentFormatWriter.ShiftFlag(10, options.method_89());
			flags |= DocumentFormatWriter.ShiftFlag(11, options.method_91());
			flags |= DocumentFormatWriter.ShiftFlag(12, options.method_93());
			flags |= DocumentFormatWriter.ShiftFlag(13, options.method_95());
			flags |= DocumentFormatWriter.ShiftFlag(14, options.method_97());
			flags |= DocumentFormatWriter.ShiftFlag(15, options.method_99());
			flags |= DocumentFormatWriter.ShiftFlag(16, options.method_101());
			flags |= DocumentFormatWriter.ShiftFlag(17, options.method_133());
			flags |= DocumentFormatWriter.ShiftFlag(18, options.method_103());
			flags |= DocumentFormatWriter.ShiftFlag(19, options.method_105());
			flags |= DocumentFormatWriter.ShiftFlag(20, options.method_107());
			flags |= DocumentFormatWriter.ShiftFlag(21, options.method_109());
			flags |= DocumentFormatWriter.ShiftFlag(22, options.method_111());
			flags |= DocumentFormatWriter.ShiftFlag(23, options.method_113());
			flags |= DocumentFormatWriter.ShiftFlag(24, options.method_115());
			flags |= DocumentFormatWriter.ShiftFlag(25, options.method_117());
			flags |= DocumentFormatWriter.ShiftFlag(26, options.method_119());
			flags |= DocumentFormatWriter.ShiftFlag(27, options.method_121());
			flags |= DocumentFormatWriter.ShiftFlag(28, options.method_123());
			flags |= DocumentFormatWriter.ShiftFlag(29, options.method_125());
			flags |= DocumentFormatWriter.ShiftFlag(30, options.method_127());
			flags |= DocumentFormatWriter.ShiftFlag(31, options.method_129());
			Writer.method_77(5, flags);
			flags = 0;
			// The third word carries only bit 0.
			flags = 0 | DocumentFormatWriter.ShiftFlag(0, options.method_131());
			Writer.method_77(6, flags);
            // Each option below sets its own uri and value.
            string uri = "";
            string value = "";
			// Each named option is written only when its key exists in method_2(). The value is
			// "1" or "0" from method_0.
			if (options.method_2().ContainsKey(Step.const_64))
			{
				string name = "overrideTableStyleFontSizeAndJustification";
				uri = "http://schemas.microsoft.com/office/word";
				value = options.method_0(Step.const_64) ? "1" : "0";
				WriteCompatOption(name, uri, value);
			}
			if (options.method_2().ContainsKey(Step.const_65))
			{
				string name = "enableOpenTypeFeatures";
				uri = "http://schemas.microsoft.com/office/word";
				value = options.method_0(Step.const_65) ? "1" : "0";
				WriteCompatOption(name, uri, value);
			}
			if (options.method_2().ContainsKey(Step.const_66))
			{
				string name = "doNotFlipMirrorIndents";
				uri = "http://schemas.microsoft.com/office/word";
				value = options.method_0(Step.const_66) ? "1" : "0";
				WriteCompatOption(name, uri, value);
			}
			if (options.method_2().ContainsKey(Step.const_67))
			{
				string name = "differentiateMultirowTableHeader";
				uri = "http://schemas.microsoft.com/office/word";
				value = options.method_0(Step.const_67) ? "1" : "0";
				WriteCompatOption(name, uri, value);
			}
			// The compatibility mode is written only when it differs from 11, as a decimal string;
			// for example, 14 writes "14".
			if (settings.method_8() != 11)
			{
				string name = "compatibilityMode";
				uri = "http://schemas.microsoft.com/office/word";
				value = $"{settings.method_8()}";
				WriteCompatOption(name, uri, value);
			}
            int i;
			// Any additional options held in method_139() are written afterwards in index order,
			// each with its own name, uri and value.
			for (i = 0; i < options.method_139().method_0(); i++)
			{
				CompatOption option = options.method_139().method_1(i);
				WriteCompatOption(option.method_1(), option.method_3(), option.method_2());
			}
		}
	}

	/// <summary> 写入值
	/// </summary>
	internal void WriteCompatOption(string name, string uri, string value)
	{
		using (new WriteScope(ref Writer, 0, 0))
		{
			// Empty parts are omitted, so an option with an empty value writes only its name and
			// uri.
			if (!string.IsNullOrEmpty(name))
			{
				Writer.method_78(1, name);
			}
			if (!string.IsNullOrEmpty(uri))
			{
				Writer.method_78(2, uri);
			}
			if (!string.IsNullOrEmpty(value))
			{
				Writer.method_78(3, value);
			}
		}
	}

	internal void WriteFiller()
	{
	}

	/// <summary>
	/// 段落默认值设置.Paragraph defaults
	/// </summary>
	internal void WriteParagraphDefaults(ParagraphDefaults defaults)
	{
		// A null defaults object writes nothing.
		if (defaults == null)
		{
			return;
		}
		using (new WriteScope(ref Writer, 2, 0))
		{
			using (new WriteScope(ref Writer, 0, 0))
			{
				// Each default sits in its own numbered scope. Scope 12 is written between 7 and
				// 8, so scope numbers do not follow write order.
				WriteModeMapping((byte)SmallIndexes.Zero, (byte)defaults.method_2());
			}
			using (new WriteScope(ref Writer, 1, 0))
			{
				WriteSideMapping((byte)SmallIndexes.Zero, (byte)defaults.method_4());
			}
			using (new WriteScope(ref Writer, 2, 0))
			{
				WriteBorderStyleMapping((byte)SmallIndexes.Zero, (byte)defaults.method_6());
			}
			using (new WriteScope(ref Writer, 3, 0))
			{
				Writer.method_81((byte)SmallIndexes.Zero, defaults.method_8());
			}
			using (new WriteScope(ref Writer, 4, 0))
			{
				// Measurements are multiplied by TwipsPerPoint and truncated to int before being
				// written with tag 2.
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_10() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 5, 0))
			{
				WriteFlagA((byte)SmallIndexes.Zero, (byte)defaults.method_14());
			}
			using (new WriteScope(ref Writer, 6, 0))
			{
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_12() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 7, 0))
			{
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_16() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 12, 0))
			{
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_18() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 8, 0))
			{
				Writer.method_87((byte)SmallIndexes.Zero, defaults.method_20());
			}
			using (new WriteScope(ref Writer, 9, 0))
			{
				Writer.method_80((byte)SmallIndexes.Zero, (byte)defaults.method_22());
			}
			using (new WriteScope(ref Writer, 10, 0))
			{
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_24() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 11, 0))
			{
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_26() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 13, 0))
			{
				Writer.method_81((byte)SmallIndexes.Zero, defaults.method_28());
			}
			using (new WriteScope(ref Writer, 14, 0))
			{
				Writer.method_83((byte)SmallIndexes.Two, (int)(defaults.method_30() * UnitConverter.TwipsPerPoint));
			}
			using (new WriteScope(ref Writer, 15, 0))
			{
				Writer.method_81((byte)SmallIndexes.Zero, defaults.method_32());
			}
		}
	}

	/// <summary>
	/// 写入值
	/// </summary>
	internal void WriteModeMapping(byte tag, byte value)
	{
		// Input 0 becomes 1, 1 becomes 0, 2 stays 2, and any other value writes 0.
		byte code = 0;
		switch (value)
		{
		case 0:
			code = 1;
			break;
		case 1:
			code = 0;
			break;
		case 2:
			code = 2;
			break;
		}
		Writer.method_80(tag, code);
	}

	/// <summary>
	/// 写入值
	/// </summary>
	internal void WriteSideMapping(byte tag, byte value)
	{
		// Input 0 becomes 2, 1 becomes 0, 2 becomes 1, and any other value writes the default 2.
		byte code = 2;
		switch (value)
		{
		case 0:
			code = 2;
			break;
		case 1:
			code = 0;
			break;
		case 2:
			code = 1;
			break;
		}
		Writer.method_80(tag, code);
	}

	/// <summary>
	/// 写入值
	/// </summary>
	internal void WriteBorderStyleMapping(byte tag, byte value)
	{
		// Input 1 stays 1, 2 becomes 0, 3 becomes 2, 4 becomes 3, and 0 or any other value writes
		// 0.
		byte code = 0;
		switch (value)
		{
		case 1:
			code = 1;
			break;
		case 2:
			code = 0;
			break;
		case 3:
			code = 2;
			break;
		case 4:
			code = 3;
			break;
		}
		Writer.method_80(tag, code);
	}

	/// <summary>
	/// 写入值
	/// </summary>
	internal void WriteFlagA(byte tag, byte value)
	{
		// Only 1 writes 1; 0 and every other value write 0.
		byte code = 0;
		switch (value)
		{
		case 1:
			code = 1;
			break;
		case 0:
			code = 0;
			break;
		}
		Writer.method_80(tag, code);
	}

	/// <summary>
	/// 写入值
	/// </summary>
	internal void WriteFlagB(byte tag, byte value)
	{
		// Same mapping as WriteFlagA: only 1 writes 1, and every other value writes 0.
		byte code = 0;
		switch (value)
		{
		case 1:
			code = 1;
			break;
		case 0:
			code = 0;
			break;
		}
		Writer.method_80(tag, code);
	}

	/// <summary>
	/// 写入值.
	/// </summary>
	internal void WriteThemeColorIndex(ref Dictionary<string, string> colorMap, string key, byte slot)
	{
		// This 17-entry table remaps the index parsed from the scheme color name. A parsed index
		// outside 0 to 16 throws IndexOutOfRangeException.
		int[] map = new int[17]
		{
			0, 1, 2, 3, 4, 5, 10, 11, 6, 7,
			8, 9, 10, 11, 10, 6, 7
		};
		// The entry is the slot byte, then 1, then the mapped index. For example, a value that
		// parses to 14 writes 10.
		if (colorMap.ContainsKey(key))
		{
			Writer.method_54(slot);
			Writer.method_54(1);
			Writer.method_54((byte)map[(int)UnitConverter.ParseSchemeColorIndex(colorMap[key])]);
		}
	}
}
