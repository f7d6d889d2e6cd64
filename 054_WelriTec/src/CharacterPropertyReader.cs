/*
 * Reads a tagged stream of run-property records and applies each one to a shared CharacterFormat.
 * A caller hands a format to ApplyFormat, which stores it and has method_3().method_11 call
 * ApplyCharacterProperty once per child tag. Nested records, such as text colour, shading and
 * revisions, are walked the same way with their own callbacks. Those callbacks read and write the
 * format held in currentCharacterFormat rather than receiving it as an argument. Revision records
 * fill the four revision fields one tag at a time, so a revision object can only use tags that
 * arrived before it is built.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;

/// <summary>
/// Parse state lives in fields, so a nested call that swaps the current format must put it back
/// afterwards, as ApplyRevisionProperty does.
/// </summary>
internal class CharacterPropertyReader : ContentParserBase
{
	private CharacterFormat currentCharacterFormat;

	private CellFormat currentCellFormat;

	private TextRange currentTextRange;

	/// <summary>
	/// ReadRevisionField and ApplyRevisionProperty fill these four fields tag by tag.
	/// ReadEditRevision clears all four before reading, but ApplyRevisionProperty does not.
	/// </summary>
	private string revisionAuthor;

	private string revisionDate;

	private long? revisionId;

	private string revisionValue;

	internal void set_CharacterFormat(CharacterFormat format)
	{
		currentCharacterFormat = format;
	}

	internal CharacterFormat get_CharacterFormat()
	{
		return currentCharacterFormat;
	}

	internal void set_CellFormat(CellFormat format)
	{
		currentCellFormat = format;
	}

	internal CellFormat get_CellFormat()
	{
		return currentCellFormat;
	}

	internal TextRange get_TextRange()
	{
		return currentTextRange;
	}

	internal void set_TextRange(TextRange range)
	{
		currentTextRange = range;
	}

	/// <summary>
	/// Passes a null range, which leaves any TextRange stored by an earlier call in place.
	/// </summary>
	internal int ApplyFormat(long length, WordAttrCollection attributes)
	{
		return ApplyFormat(length, attributes, null);
	}

	/// <summary>
	/// The runtime type of attributes decides which field is replaced: a CharacterFormat replaces
	/// the character format, a CellFormat replaces the cell format, and any other type replaces
	/// neither. ApplyCharacterProperty works on the character format, so a call with a CellFormat
	/// parses into whatever character format was stored before.
	/// </summary>
	internal int ApplyFormat(long length, WordAttrCollection attributes, TextRange range)
	{
		if (attributes is CharacterFormat)
		{
			set_CharacterFormat((CharacterFormat)attributes);
		}
		else if (attributes is CellFormat)
		{
			set_CellFormat((CellFormat)attributes);
		}
		if (range != null)
		{
			set_TextRange(range);
		}
		return method_3().method_11(length, new BodyReadCallback(ApplyCharacterProperty));
	}

	internal int ApplyCharacterProperty(byte tag, long length)
	{
		// Stays int_2 unless the tag is unknown or the case returns the result of a nested read.
		int result = ResultCodes.int_2;
		CharacterFormat characterFormat = get_CharacterFormat();
		switch ((RunPropertyKind)tag)
		{
		default:
			result = ResultCodes.int_3;
			break;
		case RunPropertyKind.const_0:
			// Flag tags store On for any non-zero value and Off for zero, so 2 gives On.
			characterFormat.SetAttr(60, (method_1().method_93() != 0 ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_1:
			characterFormat.SetAttr(70, (method_1().method_93() != 0 ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_2:
			characterFormat.SetAttr(140, (UnderlineStyle)method_1().method_93());
			break;
		case RunPropertyKind.const_3:
			characterFormat.SetAttr(80, (method_1().method_93() != 0 ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_4:
			// Font-name tags read a string of the record's length. Keys 230, 240, 235 and 270 are
			// also written by the theme-font cases below, so whichever record is applied later
			// replaces the earlier name.
			characterFormat.method_38(230, method_1().method_109((int)length));
			break;
		case RunPropertyKind.const_5:
			characterFormat.method_38(240, method_1().method_109((int)length));
			break;
		case RunPropertyKind.const_6:
			characterFormat.method_38(235, method_1().method_109((int)length));
			break;
		case RunPropertyKind.const_7:
			characterFormat.method_38(270, method_1().method_109((int)length));
			break;
		case RunPropertyKind.const_8:
			// The stored value is half the number read, so 24 becomes 12. Key 220 below uses the
			// same halving.
			characterFormat.SetAttr(190, (float)method_1().method_99() / 2f);
			break;
		case RunPropertyKind.const_9:
			characterFormat.method_70(method_3().method_20());
			break;
		case RunPropertyKind.const_10:
			characterFormat.SetAttr(210, Convert.ToInt32(method_1().method_93()));
			break;
		case RunPropertyKind.const_11:
			characterFormat.SetAttr(20, method_3().method_20());
			break;
		case RunPropertyKind.const_12:
			// Only a zero value clears the highlight; any other value leaves HighlightColor as it
			// was.
			if (method_1().method_93() == 0)
			{
				characterFormat.HighlightColor = Color.Empty;
			}
			break;
		case RunPropertyKind.const_13:
		{
			string styleName = method_1().method_109((int)length);
			// A style name missing from StyleNameIds is ignored, and the run keeps its current
			// style.
			if (method_5().StyleNameIds.ContainsKey(styleName))
			{
				characterFormat.method_89(method_5().StyleNameIds[styleName]);
			}
			break;
		}
		case RunPropertyKind.const_14:
			// The centimetre value is converted to twips and rounded to a whole number before
			// being stored in points.
			characterFormat.SetAttr(150, (float)UnitConverter.RoundToLong((float)method_3().method_19() * UnitConverter.TwipsPerCentimeter) * UnitConverter.PointsPerTwip);
			break;
		case RunPropertyKind.const_15:
			characterFormat.SetAttr(300, (method_1().method_93() != 0 ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_16:
			characterFormat.SetAttr(120, (method_1().method_93() != 0 ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_17:
			characterFormat.SetAttr(110, (method_1().method_93() != 0 ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_18:
			// Unlike the key 150 case, the rounded twip count is stored without conversion to
			// points, so a result of 40 twips is stored as 40.
			characterFormat.SetAttr(200, (float)UnitConverter.RoundToLong((float)method_3().method_19() * UnitConverter.TwipsPerCentimeter));
			break;
		case RunPropertyKind.const_19:
			// Enum.ToObject does not check that the value is a defined member, so an unknown
			// number is stored as is.
			characterFormat.SetAttr(400, (OpacityKind)Enum.ToObject(typeof(OpacityKind), method_1().method_93()));
			break;
		case RunPropertyKind.const_20:
			characterFormat.SetAttr(250, (method_1().method_95() ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_21:
			characterFormat.SetAttr(260, (method_1().method_95() ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_22:
			characterFormat.SetAttr(350, (float)(int)method_1().method_99());
			break;
		case RunPropertyKind.const_23:
			characterFormat.SetAttr(268, (method_1().method_95() ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_24:
			characterFormat.SetAttr(265, (method_1().method_95() ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_25:
		{
			string text4 = method_1().method_109((int)length);
			// The locale string is converted by LocaleUtils.smethod_0 and narrowed to short. The
			// three language tags differ only in the target key.
			characterFormat.SetAttr(380, (short)LocaleUtils.smethod_0(text4, true));
			break;
		}
		case RunPropertyKind.const_26:
		{
			string text3 = method_1().method_109((int)length);
			characterFormat.SetAttr(390, (short)LocaleUtils.smethod_0(text3, true));
			break;
		}
		case RunPropertyKind.const_27:
		{
			string text2 = method_1().method_109((int)length);
			characterFormat.SetAttr(340, (short)LocaleUtils.smethod_0(text2, true));
			break;
		}
		case RunPropertyKind.const_28:
			// Colour and shading are nested records. Their callbacks fetch the same current
			// character format, so no format is passed along.
			result = method_3().method_11(length, new BodyReadCallback(ApplyTextColor));
			break;
		case RunPropertyKind.const_29:
			result = method_3().method_11(length, new BodyReadCallback(ApplyShadow));
			break;
		case RunPropertyKind.const_30:
			characterFormat.SetAttr(130, (method_1().method_95() ? FlagValue.On : FlagValue.Off));
			break;
		case RunPropertyKind.const_31:
		{
			// The end offset is taken before the writer reads and is passed to method_90
			// afterwards, so the parse position after this case is set by the record length, not
			// by how much the writer consumed.
			long num2 = method_1().method_116() + length;
			method_1().method_92(1L);
			StringBuilder stringBuilder = new StringBuilder();
			DrawingXmlWriter writer = new DrawingXmlWriter();
			writer.NamespacePrefix = "w14:";
			writer.set_Reader(method_1());
			writer.SetOutputBuilder(stringBuilder);
			// The opening tag is appended without its closing bracket. ReadLineProperties writes
			// into the same builder before the end tag is added.
			stringBuilder.Append("<w14:textOutline xmlns:w14=\"http://schemas.microsoft.com/office/word/2010/wordml\"");
			writer.ReadLineProperties();
			stringBuilder.Append("</w14:textOutline>");
			MemoryStream stream2 = new MemoryStream(Encoding.UTF8.GetBytes(stringBuilder.ToString()));
			characterFormat.XmlProps2010.Add(stream2);
			method_1().method_90(num2);
			break;
		}
		case RunPropertyKind.const_32:
		{
			long num = method_1().method_116() + length;
			method_1().method_92(1L);
			ColorElementWriter colorWriter = new ColorElementWriter();
			colorWriter.vmethod_10(method_1());
			StringBuilder stringBuilder2 = new StringBuilder();
			// The fill XML wraps whatever the colour writer produces for the w14 prefix, after it
			// has read its data from the shared reader.
			stringBuilder2.Append("<w14:textFill xmlns:w14=\"http://schemas.microsoft.com/office/word/2010/wordml\">").Append(colorWriter.vmethod_6("w14")).Append("</w14:textFill>");
			MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(stringBuilder2.ToString()));
			characterFormat.XmlProps2010.Add(stream);
			method_1().method_90(num);
			break;
		}
		case RunPropertyKind.const_33:
			// Both this case and the next one set the revision flag before the revision data is
			// read.
			characterFormat.IsDeleteRevision = true;
			// If the author or date is missing, editRevision is null, so the format can be flagged
			// as deleted while DeleteRevision is null.
			result = ReadEditRevision(length, out var editRevision, EditRevisionType.Deletion);
			characterFormat.DeleteRevision = editRevision;
			break;
		case RunPropertyKind.const_34:
			characterFormat.IsInsertRevision = true;
			result = ReadEditRevision(length, out editRevision, EditRevisionType.Insertion);
			characterFormat.InsertRevision = editRevision;
			break;
		case RunPropertyKind.const_35:
			// Format-change revisions use method_6 with ApplyRevisionProperty, which can parse a
			// nested property set into a separate format.
			result = method_3().method_6(length, new BodyReadCallback(ApplyRevisionProperty));
			break;
		case RunPropertyKind.const_36:
			// These two tags read the revision data only to consume the record; nothing is stored
			// on the format.
			result = ReadEditRevision(length, out editRevision, EditRevisionType.Insertion);
			break;
		case RunPropertyKind.const_37:
			result = ReadEditRevision(length, out editRevision, EditRevisionType.Insertion);
			break;
		case RunPropertyKind.const_38:
			// This is a second encoding for key 150: a twip count multiplied by PointsPerTwip,
			// with no centimetre step. Key 200 below likewise takes the raw number.
			characterFormat.SetAttr(150, (float)method_1().method_99() * UnitConverter.PointsPerTwip);
			break;
		case RunPropertyKind.const_39:
			characterFormat.SetAttr(200, (float)method_1().method_99());
			break;
		case RunPropertyKind.const_40:
			// The byte selects a theme-font slot. The third argument receives the slot's setting,
			// and the last is the font-name key that a resolved theme font overwrites.
			ApplyThemeFont(characterFormat, method_1().method_94(), 530, FontTypeHint.Default, 230);
			break;
		case RunPropertyKind.const_41:
			ApplyThemeFont(characterFormat, method_1().method_94(), 540, FontTypeHint.Default, 240);
			break;
		case RunPropertyKind.const_42:
			ApplyThemeFont(characterFormat, method_1().method_94(), 550, FontTypeHint.EastAsia, 235);
			break;
		case RunPropertyKind.const_43:
			ApplyThemeFont(characterFormat, method_1().method_94(), 560, FontTypeHint.ComplexScript, 270);
			break;
		case RunPropertyKind.const_44:
			characterFormat.SetAttr(220, (float)method_1().method_99() / 2f);
			break;
		case RunPropertyKind.const_45:
			// The number goes through its string form into Convert.ToInt16, so a value outside the
			// short range throws OverflowException.
			characterFormat.SetAttr(290, Convert.ToInt16(method_1().method_99().ToString()));
			break;
		}
		return result;
	}

	/// <summary>
	/// An unknown slot changes nothing. For a known slot, the setting is stored even when the
	/// document has no themes. The font name is written only when the theme returns a non-empty
	/// name; otherwise any existing name under fontKey stays.
	/// </summary>
	private void ApplyThemeFont(CharacterFormat format, byte slot, int settingKey, FontTypeHint hint, int fontKey)
	{
		if (ThemeFontSlots.TryGetThemeFont(slot, out var fontSetting, out var themeFontName))
		{
			format.SetAttr(settingKey, fontSetting);
			if (format.Document != null && format.Document.Themes != null)
			{
				string text = format.Document.Themes.method_19(themeFontName, hint);
				if (!string.IsNullOrEmpty(text))
				{
					format.method_38(fontKey, text);
				}
			}
		}
	}

	/// <summary>
	/// Every call marks the current format as changed, whatever the tag, and creates a fresh format
	/// that only the const_8 case uses.
	/// </summary>
	internal int ApplyRevisionProperty(byte tag, long length)
	{
		int result = ResultCodes.int_2;
		CharacterFormat characterFormat = get_CharacterFormat();
		characterFormat.IsChangedFormat = true;
		CharacterFormat characterFormat2 = new CharacterFormat(characterFormat.Document);
		switch ((MiscElementType)tag)
		{
		case MiscElementType.const_0:
			revisionAuthor = method_1().method_109((int)length);
			break;
		case MiscElementType.const_1:
			revisionDate = method_1().method_109((int)length);
			break;
		case MiscElementType.const_2:
			revisionId = method_1().method_99();
			break;
		case MiscElementType.const_3:
			revisionValue = method_1().method_109((int)length);
			break;
		case MiscElementType.const_8:
			// The revision takes the author and date from tags seen earlier. Because the fields
			// are not cleared here, a tag missing from this record leaves the value from a
			// previous revision.
			characterFormat.FormatRevision = new sprぶ(characterFormat2, revisionAuthor, DateFormatter.smethod_4(revisionDate));
			// ApplyFormat makes characterFormat2 the current format, so the nested properties land
			// in the revision's format. The next line restores the run's own format; without it,
			// later tags would go to characterFormat2.
			result = ApplyFormat(length, characterFormat2, null);
			set_CharacterFormat(characterFormat);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	private int ReadEditRevision(long length, out EditRevision revision, EditRevisionType revisionType)
	{
		// Clearing first stops values from an earlier revision from carrying into this one.
		revisionAuthor = null;
		revisionDate = null;
		revisionId = null;
		revisionValue = null;
		revision = null;
		int result = method_3().method_6(length, new BodyReadCallback(ReadRevisionField));
		// A revision is built only when both author and date are non-empty. Otherwise revision
		// stays null, and the read result is still returned.
		if (!string.IsNullOrEmpty(revisionAuthor) && !string.IsNullOrEmpty(revisionDate))
		{
			switch (revisionType)
			{
			case EditRevisionType.Insertion:
				revision = new EditRevision(revisionType, revisionAuthor, DateFormatter.smethod_4(revisionDate));
				break;
			case EditRevisionType.Deletion:
				revision = new EditRevision(revisionType, revisionAuthor, DateFormatter.smethod_4(revisionDate));
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Handles one tag per call and keeps what it reads in the shared fields for ReadEditRevision.
	/// </summary>
	internal int ReadRevisionField(byte tag, long length)
	{
		int result = ResultCodes.int_2;
		switch ((MiscElementType)tag)
		{
		case MiscElementType.const_0:
			revisionAuthor = method_1().method_109((int)length);
			break;
		case MiscElementType.const_1:
			revisionDate = method_1().method_109((int)length);
			break;
		case MiscElementType.const_2:
			revisionId = method_1().method_99();
			break;
		case MiscElementType.const_3:
			revisionValue = method_1().method_109((int)length);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	internal int ApplyTextColor(byte tag, long length)
	{
		int result = ResultCodes.int_2;
		CharacterFormat characterFormat = get_CharacterFormat();
		// A value of -1 means the number was not read in this call. Each call handles a single
		// tag, so at most one of the three is set.
		int num = -1;
		int num2 = -1;
		int num3 = -1;
		switch ((UnderlineKind)tag)
		{
		case UnderlineKind.Value0:
			characterFormat.IsSetAsAutoColor = true;
			break;
		case UnderlineKind.Value1:
			num = method_1().method_93();
			break;
		case UnderlineKind.Value2:
			num2 = method_1().method_93();
			break;
		case UnderlineKind.Value3:
			num3 = method_1().method_93();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		// Tint and shade are applied on their own, since each arrives in a separate call.
		if (num != -1)
		{
			// UnitConverter.SchemeColorName turns the theme colour index into a scheme colour
			// name.
			characterFormat.TextThemeColor.method_1(UnitConverter.SchemeColorName(num));
		}
		if (num3 != -1)
		{
			// Stored as two-digit uppercase hex, so 191 becomes "BF" and 5 becomes "05".
			characterFormat.TextThemeColor.method_3(num3.ToString("X2"));
		}
		if (num2 != -1)
		{
			characterFormat.TextThemeColor.method_5(num2.ToString("X2"));
		}
		return result;
	}

	internal int ApplyShadow(byte tag, long length)
	{
		int result = ResultCodes.int_2;
		ShadingFormat shading = get_CharacterFormat().Shading;
		// The first tag maps its number to a texture through UnitConverter.ToTextureStyle. The
		// third opens another nested record, handled by ApplyShadowColor.
		switch ((DashKind)tag)
		{
		case DashKind.Value0:
			shading.SetAttr(1, UnitConverter.ToTextureStyle(method_1().method_93()));
			break;
		case DashKind.Value1:
			shading.method_69(method_3().method_20());
			break;
		case DashKind.Value2:
			result = method_3().method_11(length, new BodyReadCallback(ApplyShadowColor));
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	internal int ApplyShadowColor(byte tag, long length)
	{
		int result = ResultCodes.int_2;
		ShadingFormat shading = get_CharacterFormat().Shading;
		int num = -1;
		int num2 = -1;
		int num3 = -1;
		// Tag 2 is read into num3 and goes to method_83, and tag 3 is read into num2 and goes to
		// method_81. Tag 0 clears the shading colour with Color.Empty rather than setting an auto
		// flag.
		switch ((UnderlineKind)tag)
		{
		case UnderlineKind.Value0:
			shading.method_73(Color.Empty);
			break;
		case UnderlineKind.Value1:
			num = method_1().method_93();
			break;
		case UnderlineKind.Value2:
			num3 = method_1().method_93();
			break;
		case UnderlineKind.Value3:
			num2 = method_1().method_93();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		// The scheme name is computed even when no index was read, but it is used only when num is
		// not -1.
		string text = UnitConverter.SchemeColorName(num);
		if (num != -1)
		{
			shading.method_79(text);
		}
		if (num3 != -1)
		{
			shading.method_83(num3.ToString("X2"));
		}
		if (num2 != -1)
		{
			shading.method_81(num2.ToString("X2"));
		}
		return result;
	}
}
