/*
 * Builds a character format from the attributes that the context's reader currently holds. It
 * walks the attributes once. Most of them set a format attribute straight away. Language, country
 * and underline parts are only collected in locals during the walk, and they are combined into
 * format attributes after it, so their order in the input does not matter. A single ParseState is
 * created lazily, shared by two attribute branches, and attached to the format only if one of them
 * needed it.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// docformat
/// </summary>
internal class CharacterFormatBuilder
{
	/// <summary>
	/// Private constructor: the class is only used through its static methods.
	/// </summary>
	private CharacterFormatBuilder()
	{
	}

	/// <summary>
	/// The result is built on the context's own format source; the label receives a few values
	/// directly rather than through the returned format.
	/// </summary>
	internal static CharacterFormat BuildCharacterFormat(DocumentContext3 context, LabelBase label)
	{
		AttributeReader reader = context.syy();
		CharacterFormat format = new CharacterFormat(context.syw());
		// The size is read and parsed before the loop because the later size-relative attribute at
		// key 200 is computed from it.
		string sizeText = reader.ece("", "");
		if (sizeText.EndsWith(""))
		{
			sizeText = "";
		}
		float baseSize = ValueConverter3.aeaq(sizeText);
		string latinLanguage = "";
		string latinCountry = "";
		string farEastLanguage = "";
		string farEastCountry = "";
		string bidiLanguage = "";
		string bidiCountry = "";
		string underlineType = "";
		string underlineStyle = "";
		string underlineMode = "";
		string underlineWidth = "";
		// Stays null unless a branch needs it, so key 780 is written only in that case.
		ParseState state = null;
		// The reader is prepared before ecn() is used to step through the attributes.
		reader.ecm();
		while (reader.ecn())
		{
			string value = reader.ecf();
			string name = reader.ecd();
			// Attributes without a name are skipped.
			if (name == null)
			{
				continue;
			}
			if (name == "")
			{
				bool isOn = value == "";
				// The document-wide setting changes only under this label condition, but the
				// label's own attribute is set in every case, to the inverse value.
				if (label.iuz() == "" && label.ius() == null)
				{
					context.syw().Settings.dog = isOn;
				}
				label.ivl().SetAttr(1410, !isOn);
			}
			else if (name == "")
			{
				if (value == "")
				{
					format.SetAttr(110, true);
				}
			}
			else if (name == "")
			{
				if (value == "")
				{
					format.SetAttr(120, true);
				}
			}
			else if (name == "")
			{
				format.SetAttr(160, ValueConverter3.aebg(value));
			}
			else if (name == "")
			{
				if (value == "")
				{
					format.SetAttr(90, true);
				}
			}
			else if (name == "")
			{
				if (value == "")
				{
					format.SetAttr(300, true);
				}
				if (value == "")
				{
					format.SetAttr(80, true);
				}
			}
			else if (name == "")
			{
				if (value == "")
				{
					format.SetAttr(80, true);
				}
				else if (value == "")
				{
					format.SetAttr(80, false);
				}
			}
			else if (name == "")
			{
				// Key 210 is set only for the two matching values, while key 200 is always set
				// from the value relative to baseSize.
				if (value == "" || value == "")
				{
					format.SetAttr(210, DocEnumConverter.ParseSubSuperScript(value));
				}
				format.SetAttr(200, (float)ValueConverter3.aeap(value, baseSize));
			}
			else if (name == "")
			{
				// The attribute value is a key into the context's font table, and a name is
				// assigned only when StringHelper.gnq accepts the looked-up entry.
				string asciiFont = (string)context.szt()[reader.ecf()];
				if (StringHelper.gnq(asciiFont))
				{
					format.FontNameAscii = asciiFont;
					format.FontNameAscii = format.FontNameAscii;
				}
			}
			else if (name == "")
			{
				string bidiFont = (string)context.szt()[reader.ecf()];
				if (StringHelper.gnq(bidiFont))
				{
					format.FontNameBidi = (string)context.szt()[reader.ecf()];
				}
			}
			else if (name == "")
			{
				string farEastFont = (string)context.szt()[reader.ecf()];
				if (StringHelper.gnq(farEastFont))
				{
					format.FontNameFarEast = (string)context.szt()[reader.ecf()];
				}
			}
			else if (name == "")
			{
				ValueConverter3.aeap(reader.ecf(), label, format, 190);
			}
			else if (name == "" || name == "")
			{
				ValueConverter3.aeap(reader.ecf(), label, format, 350);
			}
			else if (name == "")
			{
				format.SetAttr(60, ValueConverter3.aeat(reader.ecf()));
			}
			else if (name == "" || name == "")
			{
				format.SetAttr(250, ValueConverter3.aeat(reader.ecf()));
			}
			else if (name == "")
			{
				format.SetAttr(70, ValueConverter3.aeas(reader.ecf()));
			}
			else if (name == "" || name == "")
			{
				format.SetAttr(260, ValueConverter3.aeas(reader.ecf()));
			}
			else if (name == "")
			{
				latinLanguage = reader.ecf();
			}
			else if (name == "")
			{
				latinCountry = reader.ecf();
			}
			else if (name == "")
			{
				farEastLanguage = reader.ecf();
			}
			else if (name == "")
			{
				farEastCountry = reader.ecf();
			}
			else if (name == "")
			{
				bidiLanguage = reader.ecf();
			}
			else if (name == "")
			{
				bidiCountry = reader.ecf();
			}
			else if (name == "")
			{
				format.SetAttr(370, ValueConverter3.aeap(value, (CellShading)format.ebg(370)));
			}
			else if (name == "")
			{
				// The parsed number is divided by 20, so a parsed value of 240 gives 12f; the
				// matching value gives 0f without parsing.
				format.SetAttr(150, reader.ecf() == "" ? 0f : ValueConverter3.aebn(reader.ecf()) / 20f);
			}
			else if (name == "")
			{
				if (reader.ecf() == "")
				{
					format.SetAttr(180, true);
				}
				if (reader.ecf() == "")
				{
					format.SetAttr(170, true);
				}
			}
			else if (name == "")
			{
				if (reader.ecf() == "")
				{
					format.SetAttr(130, true);
				}
				if (reader.ecf() == "")
				{
					format.SetAttr(130, false);
				}
			}
			else if (name == "")
			{
				if (reader.ecf() == "")
				{
					format.SetAttr(310, TextEffect.BlinkingBackground);
				}
			}
			else if (name == "")
			{
				format.SetAttr(290, (short)NumberParser.wah(reader.ecf().Replace("", "")));
			}
			else if (name == "")
			{
				if (reader.ecf() != "")
				{
					format.SetAttr(100, true);
				}
			}
			else if (name == "")
			{
				underlineType = reader.ecf();
			}
			else if (name == "")
			{
				underlineStyle = reader.ecf();
			}
			else if (name == "")
			{
				underlineWidth = reader.ecf();
			}
			else if (name == "")
			{
				underlineMode = reader.ecf();
			}
			else if (name == "")
			{
				if (reader.ecf() != "")
				{
					format.SetAttr(450, ValueConverter3.aebg(reader.ecf()));
				}
			}
			else if (name == "")
			{
				if (reader.ecf() == "")
				{
					if (state == null)
					{
						state = CreateParseState(context);
					}
					state.ehf(true);
				}
			}
			else if (name == "")
			{
				// C#'s % keeps the sign, so 405 becomes 45 and -270 stays -270; both fall in a
				// tested range and turn the flag on, while 200 matches neither range.
				int angle = NumberParser.waq(value) % 360;
				if ((angle >= 45 && angle < 180) || (angle >= -315 && angle < -180))
				{
					if (state == null)
					{
						state = CreateParseState(context);
					}
					state.ehc(true);
				}
				// The label gets the orientation only if no ParseState exists, whether from this
				// attribute or an earlier one.
				if (state == null)
				{
					label.ivj(DocEnumConverter.ParseTextOrientation2(reader.ecf()));
				}
			}
		}
		if (state != null)
		{
			format.SetAttr(780, state);
		}
		// The language ids are written even when no language attributes arrived, using the initial
		// local values.
		format.SetAttr(380, (short)DocEnumConverter.GetLanguageId(string.Format("", latinLanguage, latinCountry)));
		format.SetAttr(390, (short)DocEnumConverter.GetLanguageId(string.Format("", farEastLanguage, farEastCountry)));
		format.SetAttr(340, (short)DocEnumConverter.GetLanguageId(string.Format("", bidiLanguage, bidiCountry)));
		// The underline style is set only when a style passed gnq, or when the mode or the type
		// matches.
		if (StringHelper.gnq(underlineStyle) || underlineMode == "" || underlineType == "")
		{
			format.SetAttr(140, DocEnumConverter.GetUnderlineStyle(underlineStyle, underlineType, underlineMode, underlineWidth));
		}
		return format;
	}

	/// <summary>
	/// Each call seeds the new state with the context's counter and then increments it, so
	/// successive states get consecutive values.
	/// </summary>
	private static ParseState CreateParseState(DocumentContext3 context)
	{
		ParseState state = new ParseState();
		state.ehc(context.szv());
		context.syt(context.szv() + 1);
		return state;
	}
}
