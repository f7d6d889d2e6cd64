/*
 * Builds run-property markup for a character format by layering its sources: the document's
 * default character format, then the current paragraph's style chain (or the writer's
 * `paragraphStyle` field when no paragraph is current), then the run's character style, and
 * finally the format itself. Later layers overwrite earlier ones only when they carry a value.
 * Font size, font names with locales, and the emboss/outline effect each follow this same path.
 * The resolve helpers return their incoming value unchanged when a layer has nothing to add.
 * Smaller helpers convert colours, booleans and borders.
 */
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
	private string BuildCharacterStyle(CharacterFormat format)
	{
		float savedSize = 0f;
		StringBuilder stringBuilder = new StringBuilder();
		float fontSize = 0f;
		// A list-level format yields no size while a paragraph is being written.
		if (format.OwnerBase is ListLevel && this.currentParagraph != null)
		{
			return stringBuilder.ToString();
		}
		if (format.Document.DefCharFormat != null)
		{
			fontSize = this.ResolveFontSize(format.Document.DefCharFormat, fontSize);
		}
		if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null)
		{
			// The style chain is walked from the paragraph's own style through its bases, and the
			// first style with a size wins. If none has one, the document default kept in
			// savedSize comes back, e.g. default 20 with no styled size stays 20.
			savedSize = fontSize;
			fontSize = 0f;
			for (ParagraphStyle style = this.currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
			{
				fontSize = this.ResolveFontSize(style.CharacterFormat, fontSize);
				if (fontSize != 0f)
				{
					break;
				}
			}
			if (fontSize == 0f)
			{
				fontSize = savedSize;
			}
		}
		else if (this.paragraphStyle != null)
		{
			fontSize = this.ResolveFontSize(this.paragraphStyle.CharacterFormat, fontSize);
		}
		if (format.CharStyle != null)
		{
			fontSize = this.ResolveFontSize(format.CharStyle.CharacterFormat, fontSize);
		}
		if (format != null)
		{
			fontSize = this.ResolveFontSize(format, fontSize);
		}
		// Zero means no layer supplied a size, so no element is written.
		if (fontSize > 0f)
		{
			stringBuilder.Append(string.Concat("<w:sz w:val=\"", XmlConvert.ToString(fontSize), "\"/>"));
		}
		return stringBuilder.ToString();
	}
	/// <summary>
	/// The size flag (190) is looked up on the format and its base formats. The size replaces the
	/// incoming one only for baseline text, so a sub- or superscript run keeps the size inherited
	/// from earlier layers.
	/// </summary>
	private float ResolveFontSize(CharacterFormat format, float fontSize)
	{
		bool hasSize = false;
		for (FormatBase current = format; current != null && !hasSize; current = current.BaseFormat)
		{
			hasSize = current.HasValue(190);
		}
		if (hasSize && format.SubSuperScript == SubSuperScript.Baseline)
		{
			fontSize = format.FontSize;
		}
		return fontSize;
	}
	private string BuildFontStyle(CharacterFormat format)
	{
		// Each layer is read by ReadFontInfo, which either returns a complete spec for that layer
		// or the previous one. Fields are therefore never merged across layers.
		FontSpec fontSpec = new FontSpec();
		if (format.Document.DefCharFormat != null)
		{
			fontSpec = this.ReadFontInfo(format.Document.DefCharFormat, fontSpec);
		}
		if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null)
		{
			FontSpec savedSpec = fontSpec;
			fontSpec = new FontSpec();
			for (ParagraphStyle style = this.currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
			{
				fontSpec = this.ReadFontInfo(style.CharacterFormat, fontSpec);
				if (fontSpec.HasAnyValue())
				{
					break;
				}
			}
			if (!fontSpec.HasAnyValue())
			{
				fontSpec = savedSpec;
			}
		}
		else if (this.paragraphStyle != null)
		{
			fontSpec = this.ReadFontInfo(this.paragraphStyle.CharacterFormat, fontSpec);
		}
		if (format.CharStyle != null)
		{
			fontSpec = this.ReadFontInfo(format.CharStyle.CharacterFormat, fontSpec);
		}
		if (format != null)
		{
			fontSpec = this.ReadFontInfo(format, fontSpec);
		}
		return this.FormatFontNames(fontSpec);
	}
	private string FormatFontNames(FontSpec fontSpec)
	{
		// The primary name is the first non-empty of ASCII, far-east and bidi. If only a far-east
		// font is set, it is written both as the primary and as the far-east entry.
		string primaryFont;
		int key = 3;
		StringBuilder stringBuilder = new StringBuilder();
		if (!string.IsNullOrEmpty(fontSpec.AsciiFont))
		{
			primaryFont = fontSpec.AsciiFont;
		}
		else if (!string.IsNullOrEmpty(fontSpec.FarEastFont))
		{
			primaryFont = fontSpec.FarEastFont;
		}
		else if (!string.IsNullOrEmpty(fontSpec.BidiFont))
		{
			primaryFont = fontSpec.BidiFont;
		}
		else
		{
			primaryFont = string.Empty;
		}
		if (!string.IsNullOrEmpty(primaryFont))
		{
			stringBuilder.Append(string.Concat(BookmarkStart.b("", key), primaryFont, BookmarkStart.b("", key)));
		}
		if (!string.IsNullOrEmpty(fontSpec.FarEastFont))
		{
			stringBuilder.Append(string.Concat(BookmarkStart.b("", key), fontSpec.FarEastFont, BookmarkStart.b("", key)));
		}
		if (!string.IsNullOrEmpty(fontSpec.BidiFont))
		{
			stringBuilder.Append(string.Concat(BookmarkStart.b("", key), fontSpec.BidiFont, BookmarkStart.b("", key)));
		}
		if (!string.IsNullOrEmpty(fontSpec.AsciiLocale))
		{
			stringBuilder.Append(string.Concat(BookmarkStart.b("", key), fontSpec.AsciiLocale, BookmarkStart.b("", key)));
		}
		if (!string.IsNullOrEmpty(fontSpec.FarEastLocale))
		{
			stringBuilder.Append(string.Concat(BookmarkStart.b("", key), fontSpec.FarEastLocale, BookmarkStart.b("", key)));
		}
		if (!string.IsNullOrEmpty(fontSpec.BidiLocale))
		{
			stringBuilder.Append(string.Concat(BookmarkStart.b("", key), fontSpec.BidiLocale, BookmarkStart.b("", key)));
		}
		return stringBuilder.ToString();
	}
	private FontSpec ReadFontInfo(CharacterFormat format, FontSpec fallback)
	{
		// Only properties set on this exact format are read; inherited values are not consulted
		// here.
		FontSpec fontSpec = new FontSpec();
		if (format.HasValue(2))
		{
			fontSpec.AsciiFont = this.NormalizeFontName(format.FontName);
		}
		if (format.HasValue(230))
		{
			// Checked after the general font name, so an explicit ASCII name takes precedence over
			// it.
			fontSpec.AsciiFont = this.NormalizeFontName(format.FontNameAscii);
		}
		if (format.HasValue(235))
		{
			fontSpec.FarEastFont = this.NormalizeFontName(format.FontNameFarEast);
		}
		if (format.HasValue(270))
		{
			fontSpec.BidiFont = this.NormalizeFontName(format.FontNameBidi);
		}
		if (format.HasValue(240))
		{
			fontSpec.OtherFont = this.NormalizeFontName(format.FontNameNonFarEast);
		}
		if (format.HasValue(380))
		{
			fontSpec.AsciiLocale = this.LocaleTag((int)format.LocaleIdASCII);
		}
		if (format.HasValue(390))
		{
			fontSpec.FarEastLocale = this.LocaleTag((int)format.LocaleIdFarEast);
		}
		if (format.HasValue(340))
		{
			fontSpec.BidiLocale = this.LocaleTag((int)format.LocaleIdBi);
		}
		// A layer that sets even one locale replaces the whole incoming spec, dropping font names
		// from earlier layers.
		if (fontSpec.HasAnyValue())
		{
			return fontSpec;
		}
		return fallback;
	}
	private string LocaleTag(int localeId)
	{
		// ID 1034 maps to an empty tag. Other IDs use the enum member name with underscores turned
		// into hyphens and upper-cased, e.g. a member named ab_CD gives "AB-CD".
		if (localeId != 1034)
		{
			return ((LocaleIDs)localeId).ToString().Replace('_', '-').ToUpperInvariant();
		}
		else
		{
			return string.Empty;
		}
	}
	private string MergeValue(string value, string addition)
	{
		// An empty value simply takes the addition. Otherwise the addition is appended after a
		// separator unless it already occurs anywhere in the value, which is a substring test.
		if (string.IsNullOrEmpty(value))
		{
			value = addition;
		}
		else if (!value.Contains(addition))
		{
			value = string.Concat(value, BookmarkStart.b("", 12), addition);
		}
		return value;
	}
	private string NormalizeFontName(string fontName)
	{
		// Names that are empty after trimming become empty. A trimmed name containing the marker
		// string is wrapped in it on both sides.
		string trimmed = fontName.Trim();
		if (!string.IsNullOrEmpty(trimmed))
		{
			if (!trimmed.Contains(BookmarkStart.b("", 3)))
			{
				return trimmed;
			}
			else
			{
				return string.Concat(BookmarkStart.b("", 3), trimmed, BookmarkStart.b("", 3));
			}
		}
		else
		{
			return string.Empty;
		}
	}
	private string BuildStyleChain(CharacterFormat format)
	{
		string savedEffect;
		StringBuilder stringBuilder = new StringBuilder();
		string effect = string.Empty;
		if (format.Document.DefCharFormat != null)
		{
			effect = this.ApplyTextEffect(format.Document.DefCharFormat, effect);
		}
		if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null)
		{
			savedEffect = effect;
			effect = string.Empty;
			for (ParagraphStyle style = this.currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
			{
				effect = this.ApplyTextEffect(style.CharacterFormat, effect);
				if (effect != string.Empty)
				{
					break;
				}
			}
			if (effect == string.Empty)
			{
				effect = savedEffect;
			}
		}
		else if (this.paragraphStyle != null)
		{
			effect = this.ApplyTextEffect(this.paragraphStyle.CharacterFormat, effect);
		}
		if (format.CharStyle != null)
		{
			effect = this.ApplyTextEffect(format.CharStyle.CharacterFormat, effect);
		}
		if (format != null)
		{
			effect = this.ApplyTextEffect(format, effect);
		}
		if (effect != string.Empty)
		{
			stringBuilder.Append(effect);
		}
		return stringBuilder.ToString();
	}
	private string ApplyTextEffect(CharacterFormat format, string effect)
	{
		// Only this format's own flags (170 or 90) are tested, not its base formats.
		if (!format.HasValue(170) && !format.HasValue(90))
		{
			return effect;
		}
		// A layer that sets a flag but has neither emboss nor outline clears the effect, so it can
		// switch off an inherited one.
		if (format.Emboss || format.IsOutLine)
		{
			effect = BookmarkStart.b("", 12);
		}
		else
		{
			effect = string.Empty;
		}
		return effect;
	}
	private string ColorToHex(Color color)
	{
		int key = 3;
		// ToArgb packs alpha into the top byte; the mask keeps the low 24 colour bits.
		int rgb = color.ToArgb() & 16777215;
		return string.Concat(BookmarkStart.b("", key), rgb.ToString(BookmarkStart.b("", key)));
	}
	private void AppendIfSet(short propertyKey, string trueValue, string falseValue, CharacterFormat format, StringBuilder builder)
	{
		// A true value writes trueValue, and an explicitly set false writes falseValue. An unset
		// property writes nothing.
		if (format.GetBoolValue(propertyKey))
		{
			builder.Append(trueValue);
		}
		else if (format.HasValue(propertyKey))
		{
			builder.Append(falseValue);
		}
	}
	private float GetScriptFontSize(CharacterFormat format)
	{
		// Halves the run's size, e.g. 24 gives 12. Sizes of 1 or less fall back to 8.
		if (format.FontSize > 1f)
		{
			return format.FontSize / 2f;
		}
		else
		{
			return 8f;
		}
	}
	private string AppendBorders(Borders borders, StringBuilder builder, bool isTable)
	{
		int key = 2;
		// Sides are appended in the order top, left, right, bottom. The returned string is the
		// builder's whole content, including anything it held before.
		this.AppendBorderSide(BookmarkStart.b("", key), borders.Top, builder, isTable);
		this.AppendBorderSide(BookmarkStart.b("", key), borders.Left, builder, isTable);
		this.AppendBorderSide(BookmarkStart.b("", key), borders.Right, builder, isTable);
		this.AppendBorderSide(BookmarkStart.b("", key), borders.Bottom, builder, isTable);
		return builder.ToString();
	}
}
