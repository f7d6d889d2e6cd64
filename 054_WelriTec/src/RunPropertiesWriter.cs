/*
 * Turns a run's character formatting into one element of attributes. BuildState resets the shared
 * FormatState. CollectAttributes then walks each key/value pair of the format, turns recognised
 * keys into strings on that state and counts the ones that yield output. If the format carries a
 * revision, that revision's format is walked into the same state afterwards. WriteProperties reads
 * the state and emits the attributes through the export context's attribute writer, registering
 * each ASCII, far-east and bidi font name as an embedded font; because the state is a field, it
 * only reflects the most recent BuildState call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class RunPropertiesWriter
{
    #region متحولات

    /// <summary>
    /// Source of the attribute writer, the document and the embedded font list used while writing.
    /// </summary>
    private readonly StyleExportContext context;
    /// <summary>
    /// Replaced by every BuildState call and read by WriteProperties, so one instance handles one
    /// run at a time and the two calls must happen in that order.
    /// </summary>
    private FormatState state;
	#endregion

	#region بناء
	internal RunPropertiesWriter(StyleExportContext A_0)
	{
        context = A_0;
	}
	#endregion

	#region طرق

	internal void WriteRun(IRunAttrSource A_0, CharacterFormat A_1)
	{
		// Passing false means no extra style marker is counted and WriteProperties takes the
		// paragraph direction branch rather than the font hint branch.
		this.WriteRunWithFlag(A_0, A_1, false);
	}

	internal void WriteRunWithFlag(IRunAttrSource A_0, CharacterFormat A_1, bool A_2)
	{
		// Nothing is written when the count is zero, for example a format whose values are all
		// null or whose keys all fall to the default case.
		BuildState(A_0, A_1, A_2);
		if (state.AttributeCount > 0)
		{
			this.WriteProperties(A_2);
		}
	}

	internal void WriteProperties(bool A_0)
	{
		// Attributes are written in a fixed order inside one element, and the element is closed
		// only at the end of this method.
		AttrWriter writer = this.context.GetAttrWriter();
		writer.StartElement(BookmarkStart.b("", 6));
		writer.WriteAttribute(BookmarkStart.b("", 6), state.ScaleValue);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.SpacingValue);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.TextEffect);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Emboss);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.DoubleStrike);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Caps);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Strikeout);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.ShadeColor);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.VerticalPosition);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Engrave);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Italic);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Outline);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Shadow);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.BoldBidi);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Vanish);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Hidden);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.TextColor);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.AsciiFontName);

		// A font is registered only when its name was collected, so a run without a font key adds
		// nothing to the embedded font list.
		if (state.AsciiFontName != null)
		{
			EmbeddedFont asciiFont = new EmbeddedFont((IDocument)this.context.GetDocument(), state.AsciiFontName);
			this.context.GetEmbeddedFonts().Add(asciiFont);
		}

		writer.WriteAttribute(BookmarkStart.b("", 6), state.FontSize);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.FarEastFontName);
		if (state.FarEastFontName != null)
		{
			EmbeddedFont farEastFont = new EmbeddedFont((IDocument)this.context.GetDocument(), state.FarEastFontName);
			this.context.GetEmbeddedFonts().Add(farEastFont);
		}

		writer.WriteAttribute(BookmarkStart.b("", 6), state.BidiFontSize);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.BidiFontName);
		if (state.BidiFontName != null)
		{
			EmbeddedFont bidiFont = new EmbeddedFont((IDocument)this.context.GetDocument(), state.BidiFontName);
			this.context.GetEmbeddedFonts().Add(bidiFont);
		}

		// BidiFontSizeValue is set only by key 350; without that key the regular FontSize is
		// written in its place.
		if (state.BidiFontSizeValue != null)
		{
			writer.WriteAttribute(BookmarkStart.b("", 6), state.BidiFontSizeValue);
		}
		else
		{
			writer.WriteAttribute(BookmarkStart.b("", 6), state.FontSize);
		}

		writer.WriteAttribute(BookmarkStart.b("", 6), state.LanguageName);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.FarEastLanguageName);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.BidiLanguageName);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.CountryName);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.FarEastCountryName);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.BidiCountryName);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Bold);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Decoration);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.ItalicBidi);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.TextDirection);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.ShapeMark);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.Kerning);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.EmphasisMark);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.UnderlineName);

		// Underline details and highlight are written only when an underline name exists and
		// differs from one particular literal.
		if (state.UnderlineName != BookmarkStart.b("", 6) && state.UnderlineName != null)
		{
			writer.WriteAttribute(BookmarkStart.b("", 6), state.DoubleUnderline);
			writer.WriteAttribute(BookmarkStart.b("", 6), state.UnderlineLine);
			writer.WriteAttribute(BookmarkStart.b("", 6), state.WordUnderline);
			// Highlight is written only when it is present and not equal to the text colour;
			// otherwise a fixed literal is written instead.
			if (state.TextColor != state.Highlight && state.Highlight != null)
			{
				writer.WriteAttribute(BookmarkStart.b("", 6), state.Highlight);
			}
			else
			{
				writer.WriteAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
			}
		}

		// With A_0 false the paragraph direction is written. With A_0 true the document's font
		// hint setting is written only when it is enabled, so a true flag with hints off writes
		// neither.
		if (!A_0)
		{
			writer.WriteAttribute(BookmarkStart.b("", 6), state.Direction);
		}
		else if (this.context.GetDocument().Settings.UseFontHints)
		{
			writer.WriteAttribute(BookmarkStart.b("", 6), this.context.GetDocument().Settings.UseFontHints);
		}

		writer.WriteAttribute(BookmarkStart.b("", 6), state.UnicodeBidi);
		writer.WriteAttribute(BookmarkStart.b("", 6), state.TextAlign);
		writer.EndElement(BookmarkStart.b("", 6));
	}

	internal bool HasRunAttributes(IRunAttrSource A_0, CharacterFormat A_1)
	{
		// Runs the full BuildState, so the state is left filled and a following WriteProperties
		// writes exactly what was tested here.
		return this.BuildState(A_0, A_1, false);
	}

	/// <summary>
	/// The revision pass adds into the same state, so revision values overwrite earlier ones for
	/// the same key and both passes add to one count. Only one level of revision is followed,
	/// because Revision is checked once after the first pass.
	/// </summary>
	private bool BuildState(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		this.state = new FormatState();
		this.CollectAttributes(A_0, A_1, A_2);
		if (state.Revision != null)
		{
			this.CollectAttributes(A_0, (AttrCollection)state.Revision.GetFormat(), A_2);
		}
		return state.AttributeCount > 0;
	}

	private void CollectAttributes(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		// Non-null only when the source itself is a paragraph; it is used later to read the
		// paragraph's direction property.
		Paragraph para = (A_0 is Paragraph) ? (A_0 as Paragraph) : null;
		AttrCollection tempCharacterFormat = this.PrepareFormat(A_0, A_1, A_2);
		int index = 0;
		while (index < tempCharacterFormat.Count)
		{
			int key = tempCharacterFormat.GetKeyAt(index);
			object obj = tempCharacterFormat.GetValueAt(index);
			// Null values are neither counted nor converted.
			if (obj != null)
			{
				// Every non-null value is counted first, and cases that produce nothing undo the
				// count: the default case, TextEffect.None and locale names equal to one
				// particular literal.
				state.AttributeCount++;
				switch (key)
				{
				case 20:
					state.ShadeColor = UnitConverter.FormatColor((Color)obj, false);
					break;
				case 60:
					// SelectValue reads the boolean stored under the same key in the format and
					// picks the first string when it is true, the second otherwise.
					state.Bold = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), BookmarkStart.b("", 17));
					break;
				case 70:
					state.BoldBidi = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), BookmarkStart.b("", 17));
					break;
				case 80:
					state.Italic = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					if (state.Italic == null)
					{
						state.Italic = BookmarkStart.b("", 17);
					}
					break;
				case 90:
					state.Strikeout = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					break;
				case 100:
					state.DoubleStrike = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					break;
				case 110:
					state.Shadow = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					break;
				case 120:
					state.Outline = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					break;
				case 130:
					state.Emboss = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), BookmarkStart.b("", 17));
					break;
				case 140:
				{
					// Double and WavyDouble both set the double-underline attribute, and Words
					// sets the word-underline attribute; every style also sets a name and a line
					// value.
					UnderlineStyle underline = (UnderlineStyle)obj;
					state.UnderlineName = EnumConverter.ToUnderlineName(underline);
					state.UnderlineLine = EnumConverter.ToUnderlineLine(underline);
					if (underline == UnderlineStyle.Double || underline == UnderlineStyle.WavyDouble)
					{
						state.DoubleUnderline = BookmarkStart.b("", 17);
					}
					if (underline == UnderlineStyle.Words)
					{
						state.WordUnderline = BookmarkStart.b("", 17);
					}
					break;
				}
				case 150:
					state.ScaleValue = UnitConverter.FormatScale(obj);
					break;
				case 160:
				{
					Color pColor = (Color)obj;
					// An empty colour leaves TextColor unset, although the value was already
					// counted above.
					if (pColor != Color.Empty)
					{
						state.TextColor = UnitConverter.FormatColor(pColor);
					}
					break;
				}
				case 170:
				// Keys 170 and 180 both write Caps, so whichever appears later in the collection
				// wins.
				case 180:
					state.Caps = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					break;
				case 190:
					state.FontSize = UnitConverter.FormatSize(obj);
					break;
				case 200:
					// The position is formatted together with the format's own FontSize. Key 210
					// writes the same field, so the later key in the collection decides the
					// result.
					state.VerticalPosition = UnitConverter.FormatPosition(obj, (object)((CharacterFormat)tempCharacterFormat).FontSize);
					break;
				case 210:
					state.VerticalPosition = EnumConverter.ToVerticalAlign((SubSuperScript)obj);
					break;
				case 220:
					state.Kerning = BookmarkStart.b("", 17);
					if ((float)obj == 0f)
					{
						state.Kerning = BookmarkStart.b("", 17);
					}
					break;
				case 230:
					state.AsciiFontName = (string)obj;
					break;
				case 235:
					state.FarEastFontName = (string)obj;
					break;
				case 250:
					state.ItalicBidi = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), BookmarkStart.b("", 17));
					break;
				case 260:
					state.Hidden = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), BookmarkStart.b("", 17));
					break;
				case 270:
					state.BidiFontName = (string)obj;
					break;
				case 290:
					// The value must be boxed as a short; any other boxed type throws
					// InvalidCastException on the unbox.
					state.SpacingValue = string.Format(BookmarkStart.b("", 17), (short)obj);
					break;
				case 300:
					state.Engrave = this.SelectValue(tempCharacterFormat as CharacterFormat, key, BookmarkStart.b("", 17), null);
					if (state.Italic == null)
					{
						state.Italic = BookmarkStart.b("", 17);
					}
					break;
				case 310:
					if ((TextEffect)obj != TextEffect.None)
					{
						state.TextEffect = BookmarkStart.b("", 17);
					}
					else
					{
						state.AttributeCount--;
					}
					break;
				case 340:
					// The value is parsed from its string form, so a value that does not print as
					// an integer throws FormatException.
					state.BidiLocaleName = EnumConverter.ToLocaleName(int.Parse(obj.ToString()));
					if (state.BidiLocaleName == BookmarkStart.b("", 17))
					{
						state.AttributeCount--;
					}
					break;
				case 350:
					// Both sizes are recorded: the format's regular FontSize and this key's own
					// value, which WriteProperties prefers for the bidi size.
					state.BidiFontSize = UnitConverter.FormatSize((object)((CharacterFormat)tempCharacterFormat).FontSize);
					state.BidiFontSizeValue = UnitConverter.FormatSize(obj);
					break;
				case 370:
					state.ShadeColor = UnitConverter.FormatColor((ColorValue)obj);
					break;
				case 380:
					// The unbox requires a boxed short exactly before widening to int; a boxed int
					// here would throw InvalidCastException.
					state.LocaleName = EnumConverter.ToLocaleName((int)(short)obj);
					if (state.LocaleName == BookmarkStart.b("", 17))
					{
						state.AttributeCount--;
					}
					break;
				case 390:
					state.FarEastLocaleName = EnumConverter.ToLocaleName((int)(short)obj);
					if (state.FarEastLocaleName == BookmarkStart.b("", 17))
					{
						state.AttributeCount--;
					}
					break;
				case 450:
					state.Highlight = UnitConverter.FormatColor((Color)obj, false);
					break;
				case 770:
					state.EmphasisMark = this.GetEmphasisMark((Emphasis)obj);
					break;
				case 780:
				{
					ShapeSpec shapeSpec = (ShapeSpec)obj;
					if (shapeSpec.HasMark())
					{
						state.ShapeMark = BookmarkStart.b("", 17);
					}
					if (shapeSpec.IsVertical())
					{
						state.TextDirection = BookmarkStart.b("", 17);
					}
					break;
				}
				case 10010:
					// Stored for the second pass in BuildState; the key also counts as an
					// attribute, so a run with only a revision still produces an element.
					state.Revision = (RevisionInfo)obj;
					break;
				default:
					state.AttributeCount--;
					break;
				}
			}
			index++;
		}

		// Language and country are derived after the loop, once all locale keys have been seen; a
		// missing locale key leaves its name null for these conversions.
		state.LanguageName = EnumConverter.ToLanguage(state.LocaleName);
		state.CountryName = EnumConverter.ToCountry(state.LocaleName);
		state.FarEastLanguageName = EnumConverter.ToLanguage(state.FarEastLocaleName);
		state.FarEastCountryName = EnumConverter.ToCountry(state.FarEastLocaleName);
		state.BidiLanguageName = EnumConverter.ToLanguage(state.BidiLocaleName);
		state.BidiCountryName = EnumConverter.ToCountry(state.BidiLocaleName);

		// For a child of a paragraph inside a table cell, cell property 3050 supplies the text
		// direction. It overrides any value set by key 780 and is counted only when the conversion
		// gives a non-null result.
		if (!(A_0 is Paragraph) && A_0 is DocumentObject && (A_0 as DocumentObject).ParentObject is Paragraph)
		{
			Paragraph ownerPara = (A_0 as DocumentObject).ParentObject as Paragraph;
			object textDirObj = null;
			if (ownerPara.IsInCell)
			{
				// The cast relies on IsInCell meaning the owning body is a TableCell; any other
				// body type throws InvalidCastException.
				TableCell ownerCell = (TableCell)ownerPara.OwnerTextBody;
				textDirObj = ownerCell.CellFormat.GetPropValue(3050);
			}
			if (textDirObj != null)
			{
				state.TextDirection = EnumConverter.ToTextDirection((WelriTec.Fields.Shape.TextOrientation)textDirObj);
				if (state.TextDirection != null)
				{
					state.AttributeCount++;
				}
			}
		}

		if (para != null)
		{
			// Paragraph property 1410 is read as a bool. True sets direction, unicode-bidi and
			// alignment, false sets direction only, and either branch adds exactly one to the
			// count.
			object bidiObj = para.Format.GetPropValue(1410);
			if (bidiObj != null)
			{
				if ((bool)bidiObj)
				{
					state.Direction = BookmarkStart.b("", 17);
					state.UnicodeBidi = BookmarkStart.b("", 17);
					state.TextAlign = BookmarkStart.b("", 17);
					state.AttributeCount++;
				}
				else
				{
					state.Direction = BookmarkStart.b("", 17);
					state.AttributeCount++;
				}
			}
		}

		// The flag always raises the count, so a flagged run always reaches WriteProperties even
		// when the format itself is empty.
		if (A_2)
		{
			state.ExtraStyle = BookmarkStart.b("", 17);
			state.AttributeCount++;
		}
	}

	/// <summary>
	/// For runs the context treats as default, the result is a fresh document character format with
	/// the keys from IsInheritedKey removed, with A_1 applied on top. Other runs use A_1 unchanged.
	/// Removing from the end keeps the indices of the entries not yet visited stable.
	/// </summary>
	private AttrCollection PrepareFormat(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		AttrCollection result = A_1;
		if (StyleExportContext.IsDefaultRun(A_0, A_2))
		{
			CharacterFormat characterFormat = new CharacterFormat((IDocument)this.context.GetDocument());
			int num = characterFormat.Count - 1;
			while (num >= 0)
			{
				if (IsInheritedKey(characterFormat.GetKeyAt(num)))
				{
					characterFormat.RemoveAt(num);
				}
				num--;
			}
			A_1.ApplyTo(characterFormat);
			result = characterFormat;
		}
		return result;
	}

	/// <summary>
	/// Only for default runs: empty regular and bidi sizes are filled with a fixed literal, and the
	/// bidi value is made equal to the bidi size.
	/// </summary>
	private void NormalizeFontSizes(IRunAttrSource A_0)
	{
		if (StyleExportContext.IsDefaultRun(A_0, false))
		{
			this.state.FontSize = this.EnsureValue(this.state.FontSize);
			this.state.BidiFontSize = this.EnsureValue(this.state.BidiFontSize);
			this.state.BidiFontSizeValue = this.state.BidiFontSize;
		}
	}

	/// <summary>
	/// Returns the input when it has text. Otherwise it returns a fixed literal and adds one to the
	/// count, because an attribute is now produced where there was none.
	/// </summary>
	private string EnsureValue(string A_0)
	{
		string b;
		if (DataUtilities.HasText(A_0))
		{
			b = A_0;
		}
		else
		{
			this.state.AttributeCount++;
			b = BookmarkStart.b("", 15);
		}
		return b;
	}

	private static bool IsInheritedKey(int A_0)
	{
		// These keys are removed from the document defaults in PrepareFormat, so their values come
		// only from the run's own format; 230, 235 and 270 hold font names, and 340, 380 and 390
		// are locale keys.
		return A_0 == 230 || A_0 == 235 || A_0 == 240 || A_0 == 270 || A_0 == 380 || A_0 == 390 || A_0 == 340;
	}

	public string SelectValue(CharacterFormat A_0, int A_1, string A_2, string A_3)
	{
		string result;
		// The key is narrowed to short for the lookup; every key in the switch fits, the largest
		// being 10010.
		if (A_0.GetBoolValue((short)A_1))
		{
			result = A_2;
		}
		else
		{
			result = A_3;
		}
		return result;
	}

	private string GetEmphasisMark(Emphasis A_0)
	{
		int num = 11;
		string result;
		// Emphasis values not listed fall to the default branch rather than throwing.
		switch (A_0)
		{
			case Emphasis.Dot:
				result = BookmarkStart.b("", num);
				break;
			case Emphasis.DotBelow:
				result = BookmarkStart.b("", num);
				break;
			case Emphasis.CircleAbove:
				result = BookmarkStart.b("", num);
				break;
			case Emphasis.CommaAbove:
				result = BookmarkStart.b("", num);
				break;
			default:
				result = BookmarkStart.b("", num);
				break;
		}
		return result;
	}
	#endregion

}
