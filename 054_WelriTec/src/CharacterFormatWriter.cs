/*
 * Gathers a character format's attributes into a fresh FormatState2 and, when any of them counted,
 * writes them as one element through the owner's ElementWriter. WriteCharacterFormatCore runs
 * CollectFormat and then WriteProperties. WriteProperties reads only the state that the collection
 * left behind, so that order is required. CollectAttributes turns each attribute value into a
 * string on a state field and keeps a running count in state.ᜀ. Keys it does not handle, and
 * values that yield nothing, take back their increment. Font names held in the state are also
 * registered with the owner while the element is written.
 */
using System;

using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OMaths;
using WelriTec.Formatting;

internal class CharacterFormatWriter
{
	/// <summary>
	/// Supplies the ElementWriter, the document passed to FontInformation and CharacterFormat, and
	/// the object that receives FontInformation entries.
	/// </summary>
	private readonly spr᜔ owner;
	/// <summary>
	/// Replaced by each CollectFormat call. WriteProperties reads whatever the last collection left
	/// here, so it must come after one.
	/// </summary>
	private FormatState2 state;
	internal CharacterFormatWriter(spr᜔ owner)
	{
		this.owner = owner;
	}

	internal void WriteCharacterFormat(IRunAttrSource source, CharacterFormat format)
	{
		WriteCharacterFormatCore(source, format, false);
	}

	internal void WriteCharacterFormatCore(IRunAttrSource source, CharacterFormat format, bool isStyle)
	{
		CollectFormat(source, format, isStyle);
		// state.ᜀ counts the attributes that produced a value. When it is zero or less, no element
		// is opened at all.
		if (state.ᜀ <= 0)
		{
			return;
		}
		WriteProperties(isStyle);
	}

	/// <summary>
	/// ᜊ opens the element, each ᜃ call writes a key string and one state value, and ᜇ closes it.
	/// The order of the ᜃ calls is the order in which the values appear.
	/// </summary>
	internal void WriteProperties(bool isStyle)
	{
		ElementWriter writer = owner.jfi();
		int textId = 14;
		writer.ᜊ(BookmarkStart.b("", textId));
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜩ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜨ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜧ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜦ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜤ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜥ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜣ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜢ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜡ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜠ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜟ);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfj);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfi);
		writer.ᜃ(BookmarkStart.b("", textId), state.hff);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfg);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfh);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfa);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜁ);
		// When the value is non-null, the font name is also registered through owner.ᜄ() as a
		// FontInformation built on the document. The same is done for ᜃ and ᜂ below.
		if (state.ᜁ != null)
		{
			FontInformation font = new FontInformation(owner.ᜢ(), state.ᜁ);
			owner.ᜄ().ᜀ(font);
		}
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜄ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜃ);
		if (state.ᜃ != null)
		{
			FontInformation font = new FontInformation(owner.ᜢ(), state.ᜃ);
			owner.ᜄ().ᜀ(font);
		}
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜆ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜂ);
		if (state.ᜂ != null)
		{
			FontInformation font = new FontInformation(owner.ᜢ(), state.ᜂ);
			owner.ᜄ().ᜀ(font);
		}
		// ᜅ, set only by key 350, takes precedence. When it is absent, ᜄ (key 190) is written a
		// second time in its place.
		if (state.ᜅ != null)
		{
			writer.ᜃ(BookmarkStart.b("", textId), state.ᜅ);
		}
		else
		{
			writer.ᜃ(BookmarkStart.b("", textId), state.ᜄ);
		}
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜇ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜈ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜉ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜍ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜎ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜏ);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfb);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfc);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfd);
		writer.ᜃ(BookmarkStart.b("", textId), state.hfe);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜮ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜰ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜱ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜐ);
		// ᜑ, hey, hex and hez are written only when ᜐ, from the underline style of key 140, is
		// non-null and differs from the string returned here.
		if (state.ᜐ != BookmarkStart.b("", textId) && state.ᜐ != null)
		{
			writer.ᜃ(BookmarkStart.b("", textId), state.ᜑ);
			writer.ᜃ(BookmarkStart.b("", textId), state.hey);
			writer.ᜃ(BookmarkStart.b("", textId), state.hex);
			// When hez (key 450) is missing or equals hfa (key 160), a fixed string is written in
			// its place.
			if (state.hfa == state.hez || state.hez == null)
			{
				writer.ᜃ(BookmarkStart.b("", textId), BookmarkStart.b("", textId));
			}
			else
			{
				writer.ᜃ(BookmarkStart.b("", textId), state.hez);
			}
		}
		// A style writes the document setting izd, and only when that setting is true. Any other
		// format writes ᜫ, which comes from paragraph attribute 1410.
		if (isStyle)
		{
			if (owner.ᜢ().Settings.izd)
			{
				writer.ᜀ(BookmarkStart.b("", textId), owner.ᜢ().Settings.izd);
			}
		}
		else
		{
			writer.ᜃ(BookmarkStart.b("", textId), state.ᜫ);
		}
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜬ);
		writer.ᜃ(BookmarkStart.b("", textId), state.ᜭ);
		writer.ᜇ(BookmarkStart.b("", textId));
	}

	/// <summary>
	/// Collects without writing and reports whether anything counted. The state stays filled for a
	/// later WriteProperties call.
	/// </summary>
	internal bool TryCollectFormat(IRunAttrSource source, CharacterFormat format)
	{
		return CollectFormat(source, format, false);
	}

	/// <summary>
	/// If key 10010 stored a FormatRevisionInfo, the collection it returns is gathered into the
	/// same state. Its values then overwrite earlier ones and its counts add to the total.
	/// </summary>
	private bool CollectFormat(IRunAttrSource source, AttrCollection formatAttributes, bool isStyle)
	{
		state = new FormatState2();
		CollectAttributes(source, formatAttributes, isStyle);
		if (state.ᜯ != null)
		{
			CollectAttributes(source, (AttrCollection)state.ᜯ.ᜀ(), isStyle);
		}
		return state.ᜀ > 0;
	}

	private void CollectAttributes(IRunAttrSource source, AttrCollection formatAttributes, bool isStyle)
	{
		int textId = 2;
		// paragraph is non-null only when the source itself is a Paragraph.
		bool isParagraph = source is Paragraph;
		Paragraph paragraph = isParagraph ? (Paragraph)source : null;
		AttrCollection attributes = PrepareAttributes(source, formatAttributes, isStyle);
		for (int index = 0; index < attributes.Count; index++)
		{
			int key = attributes.dws(index);
			object value = attributes.dwt(index);
			// A null value is skipped without being counted.
			if (value == null)
			{
				continue;
			}
			// Each value is counted up front. Branches that produce nothing (the default case,
			// TextEffect.None, or certain converted strings) subtract it again.
			state.ᜀ++;
			switch (key)
			{
			case 20:
				state.ᜢ = DocumentFormatHelper.FormatColorValue((Color)value, false);
				break;
			case 60:
				// SelectByFlag picks one of two strings, depending on whether this key's flag is
				// set on the format.
				state.hfb = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), BookmarkStart.b("", textId));
				break;
			case 70:
				state.hff = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), BookmarkStart.b("", textId));
				break;
			case 80:
				// When the flag is clear, the null result is replaced with a fixed string, so ᜟ
				// always has a value after key 80.
				state.ᜟ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				if (state.ᜟ == null)
				{
					state.ᜟ = BookmarkStart.b("", textId);
				}
				break;
			case 90:
				state.ᜣ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				break;
			case 100:
				state.ᜤ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				break;
			case 110:
				state.hfi = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				break;
			case 120:
				state.hfj = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				break;
			case 130:
				state.ᜦ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), BookmarkStart.b("", textId));
				break;
			case 140:
			{
				// Key 140 always sets ᜐ and hey. It sets ᜑ only for Double and WavyDouble, and hex
				// only for Words.
				UnderlineStyle underlineStyle = (UnderlineStyle)value;
				state.ᜐ = EnumConverter2.ᜀ(underlineStyle);
				state.hey = EnumConverter2.ᜁ(underlineStyle);
				if (underlineStyle == UnderlineStyle.Double || underlineStyle == UnderlineStyle.WavyDouble)
				{
					state.ᜑ = BookmarkStart.b("", textId);
				}
				if (underlineStyle == UnderlineStyle.Words)
				{
					state.hex = BookmarkStart.b("", textId);
				}
				break;
			}
			case 150:
				state.ᜩ = DocumentFormatHelper.FormatObjectPercent(value);
				break;
			case 160:
				// Color.Empty leaves hfa unset, although the attribute still counts.
				if ((Color)value != Color.Empty)
				{
					state.hfa = DocumentFormatHelper.FormatColor((Color)value);
				}
				break;
			case 170:
				state.ᜥ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				break;
			case 180:
				state.ᜥ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				break;
			case 190:
				state.ᜄ = DocumentFormatHelper.FormatObjectValue(value);
				break;
			case 200:
				// Formatted relative to the format's FontSize. This cast requires the collection
				// to be a CharacterFormat.
				state.ᜡ = DocumentFormatHelper.FormatRatioPercent(value, ((CharacterFormat)attributes).FontSize);
				break;
			case 210:
				state.ᜡ = EnumConverter2.ᜀ((SubSuperScript)value);
				break;
			case 220:
				state.ᜰ = BookmarkStart.b("", textId);
				if ((float)value == 0f)
				{
					state.ᜰ = BookmarkStart.b("", textId);
				}
				break;
			case 230:
				state.ᜁ = (string)value;
				break;
			case 235:
				state.ᜃ = (string)value;
				break;
			case 250:
				state.hfd = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), BookmarkStart.b("", textId));
				break;
			case 260:
				state.hfh = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), BookmarkStart.b("", textId));
				break;
			case 270:
				state.ᜂ = (string)value;
				break;
			case 290:
				// The value is unboxed as a short and passed to a format string.
				state.ᜨ = string.Format(BookmarkStart.b("", textId), (short)value);
				break;
			case 300:
				state.ᜠ = SelectByFlag(attributes as CharacterFormat, key, BookmarkStart.b("", textId), null);
				if (state.ᜟ == null)
				{
					state.ᜟ = BookmarkStart.b("", textId);
				}
				break;
			case 310:
				// TextEffect.None produces nothing, so its count is taken back.
				if ((TextEffect)value != TextEffect.None)
				{
					state.ᜧ = BookmarkStart.b("", textId);
				}
				else
				{
					state.ᜀ--;
				}
				break;
			case 340:
				// Keys 340, 380 and 390 store their converted strings in ᜌ, ᜊ and ᜋ. A result
				// equal to the fixed string here is not counted.
				state.ᜌ = EnumConverter2.ᜀ(int.Parse(value.ToString()));
				if (state.ᜌ == BookmarkStart.b("", textId))
				{
					state.ᜀ--;
				}
				break;
			case 350:
				// Key 350 also captures the format's FontSize into ᜆ, alongside its own value in
				// ᜅ.
				state.ᜆ = DocumentFormatHelper.FormatObjectValue(((CharacterFormat)attributes).FontSize);
				state.ᜅ = DocumentFormatHelper.FormatObjectValue(value);
				break;
			case 370:
				state.ᜢ = DocumentFormatHelper.FormatShadingColor((CellBorders)value);
				break;
			case 380:
				state.ᜊ = EnumConverter2.ᜀ((int)(short)value);
				if (state.ᜊ == BookmarkStart.b("", textId))
				{
					state.ᜀ--;
				}
				break;
			case 390:
				state.ᜋ = EnumConverter2.ᜀ((int)(short)value);
				if (state.ᜋ == BookmarkStart.b("", textId))
				{
					state.ᜀ--;
				}
				break;
			case 450:
				state.hez = DocumentFormatHelper.FormatColorValue((Color)value, false);
				break;
			case 770:
				state.ᜱ = FormatEmphasis((Emphasis)value);
				break;
			case 780:
			{
				// Each of the two ShapeSettings2 checks sets its own field.
				ShapeSettings2 shapeSettings = (ShapeSettings2)value;
				if (shapeSettings.ᜄ())
				{
					state.ᜮ = BookmarkStart.b("", textId);
				}
				if (shapeSettings.ᜁ())
				{
					state.hfe = BookmarkStart.b("", textId);
				}
				break;
			}
			case 10010:
				// Stored so that CollectFormat can run a second pass over the revision's
				// attributes.
				state.ᜯ = (FormatRevisionInfo)value;
				break;
			// Keys not listed above are not counted.
			default:
				state.ᜀ--;
				break;
			}
		}
		// Each of ᜊ, ᜋ and ᜌ is converted by both ᜂ and ᜁ into the six fields that WriteProperties
		// writes. This runs even when those keys were absent.
		state.ᜇ = EnumConverter2.ᜂ(state.ᜊ);
		state.ᜍ = EnumConverter2.ᜁ(state.ᜊ);
		state.ᜈ = EnumConverter2.ᜂ(state.ᜋ);
		state.ᜎ = EnumConverter2.ᜁ(state.ᜋ);
		state.ᜉ = EnumConverter2.ᜂ(state.ᜌ);
		state.ᜏ = EnumConverter2.ᜁ(state.ᜌ);
		// For a non-paragraph DocumentObject whose parent paragraph sits in a table cell, the
		// cell's attribute 3050 is converted into hfe. It counts only when the result is non-null,
		// and it can overwrite hfe set by key 780.
		if (!isParagraph && source is DocumentObject)
		{
			DocumentObject documentObject = (DocumentObject)source;
			if (documentObject.ParentObject is Paragraph)
			{
				Paragraph parentParagraph = (Paragraph)documentObject.ParentObject;
				object textOrientation = null;
				if (parentParagraph.IsInCell)
				{
					textOrientation = ((TableCell)parentParagraph.OwnerTextBody).CellFormat.ᜐ(3050);
				}
				if (textOrientation != null)
				{
					state.hfe = EnumConverter2.ᜀ((WelriTec.Fields.Shape.TextOrientation)textOrientation);
					if (state.hfe != null)
					{
						state.ᜀ++;
					}
				}
			}
		}
		if (paragraph != null)
		{
			// Paragraph attribute 1410: true sets three fields, false sets only ᜫ. Either case
			// counts once.
			object paragraphFlag = paragraph.Format.ᜐ(1410);
			if (paragraphFlag != null)
			{
				if ((bool)paragraphFlag)
				{
					state.ᜫ = BookmarkStart.b("", textId);
					state.ᜬ = BookmarkStart.b("", textId);
					state.ᜭ = BookmarkStart.b("", textId);
					state.ᜀ++;
				}
				else
				{
					state.ᜫ = BookmarkStart.b("", textId);
					state.ᜀ++;
				}
			}
		}
		// Styles always count one extra, so a style with no attributes still passes the check on
		// state.ᜀ and gets written.
		if (isStyle)
		{
			state.ᜪ = BookmarkStart.b("", textId);
			state.ᜀ++;
		}
	}

	private AttrCollection PrepareAttributes(IRunAttrSource source, AttrCollection formatAttributes, bool isStyle)
	{
		AttrCollection attributes = formatAttributes;
		// When spr᜔.ᜀ rejects the source, the given collection is used as it is.
		if (!spr᜔.ᜀ(source, isStyle))
		{
			return attributes;
		}
		// Otherwise a new CharacterFormat is built on the document and excluded keys are removed
		// from it. formatAttributes.ᜀ is called with it, and that new collection is returned.
		attributes = new CharacterFormat(owner.ᜢ());
		// The loop runs backward so that removing an entry does not shift entries still to be
		// visited.
		for (int index = attributes.Count - 1; index >= 0; index--)
		{
			if (IsExcludedKey(attributes.dws(index)))
			{
				attributes.dwq(index);
			}
		}
		formatAttributes.ᜀ(attributes);
		return attributes;
	}

	/// <summary>
	/// When spr᜔.ᜀ accepts the source, empty ᜄ and ᜆ get a fallback string, and ᜅ copies the
	/// resulting ᜆ.
	/// </summary>
	private void ResolveFontSizes(IRunAttrSource source)
	{
		if (spr᜔.ᜀ(source, false))
		{
			state.ᜄ = ValueOrDefault(state.ᜄ);
			state.ᜆ = ValueOrDefault(state.ᜆ);
			state.ᜅ = state.ᜆ;
		}
	}

	/// <summary>
	/// A value with text is returned unchanged. An empty or null one adds one to the count and
	/// becomes a fixed string, so a null ᜄ raises state.ᜀ by 1.
	/// </summary>
	private string ValueOrDefault(string value)
	{
		int textId = 16;
		if (Utilities2.HasText(value))
		{
			return value;
		}
		state.ᜀ++;
		return BookmarkStart.b("", textId);
	}

	private static bool IsExcludedKey(int key)
	{
		// Covers the keys whose values become font names (230, 235, 270), the keys converted into
		// ᜊ, ᜋ and ᜌ (380, 390, 340), and 240.
		return key == 230 || key == 235 || key == 240 || key == 270 || key == 380 || key == 390 || key == 340;
	}

	public string SelectByFlag(CharacterFormat format, int key, string whenSet, string otherwise)
	{
		// For example, a set flag returns whenSet; a clear flag returns otherwise, which may be
		// null.
		return (!format.ᜁ((short)key)) ? otherwise : whenSet;
	}

	private string FormatEmphasis(Emphasis emphasis)
	{
		int textId = 12;
		// Any Emphasis value not listed here falls to the default branch.
		switch (emphasis)
		{
		case Emphasis.Dot:
			return BookmarkStart.b("", textId);
		case Emphasis.CommaAbove:
			return BookmarkStart.b("", textId);
		case Emphasis.CircleAbove:
			return BookmarkStart.b("", textId);
		case Emphasis.DotBelow:
			return BookmarkStart.b("", textId);
		default:
			return BookmarkStart.b("", textId);
		}
	}
}
