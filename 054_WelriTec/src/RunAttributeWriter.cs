/*
 * Turns a run's character formatting into a set of strings and writes them through the owner's
 * element writer. CollectAttributes resets the RunAttrState and fills it from the attribute
 * collection via ExtractAttributes. When that pass finds a RevisionInfo, it fills the state again
 * from the revision's collection, and the counter it leaves decides whether anything is written.
 * WriteAttributeSet then writes the collected strings in a fixed order between an opening call and
 * a closing call. Along the way it adds a FontTableEntry to the owner's font table for each font
 * name that was set. The two phases share the state field, so writing uses whatever the latest
 * collection left there.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields;

internal class RunAttributeWriter
{
	/// <summary>
	/// Supplies the ElementWriter (jfc), the object cast to IDocument whose Settings are read (ᜢ),
	/// and the object that receives font entries (ᜄ).
	/// </summary>
	private readonly spr᜔ owner;
	/// <summary>
	/// Null until the first CollectAttributes call, which replaces it with a fresh instance;
	/// WriteAttributeSet reads it without checking, so it needs a prior collection.
	/// </summary>
	private RunAttrState state;

	#region Constructors

	internal RunAttributeWriter(spr᜔ A_0)
	{
		this.owner = A_0;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Non-section form: the section flag is false, so the paragraph value ᜫ is written rather than
	/// the document setting.
	/// </summary>
	internal void WriteRunAttributes(IRunAttrSource ad1, CharacterFormat ad2)
	{
		WriteRunAttributes(ad1, ad2, false);
	}

	/// <summary>
	/// Nothing at all is written when the counter stays at zero, not even the opening and closing
	/// writer calls.
	/// </summary>
	internal void WriteRunAttributes(IRunAttrSource ad1, CharacterFormat ad2, bool bSect)
	{
		CollectAttributes(ad1, ad2, bSect);
		if (state.ᜀ > 0)
		{
			WriteAttributeSet(bSect);
		}
	}

	#endregion

	/// <summary>
	/// The order of the ᜃ calls is the output order, so reordering them changes what is emitted;
	/// null field values are passed to the writer as they are.
	/// </summary>
	internal void WriteAttributeSet(bool bSect)
	{
		ElementWriter intensity = owner.jfc();
		int codePage = 15;

		intensity.ᜊ(BookmarkStart.b("", codePage));

		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜩ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜨ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜧ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜦ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜤ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜥ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜣ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜢ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜡ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜠ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜟ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hfd);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hfc);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hez);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hfa);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hfb);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.heu);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜁ);

		// The font entry is added only after its name has been written, and only when a name was
		// collected (key 230 for this one).
		if (state.ᜁ != null)
		{
			FontTableEntry asciiFont = new FontTableEntry((IDocument)owner.ᜢ(), state.ᜁ);
			owner.ᜄ().ᜀ(asciiFont);
		}

		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜄ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜃ);

		if (state.ᜃ != null)
		{
			FontTableEntry farEastFont = new FontTableEntry((IDocument)owner.ᜢ(), state.ᜃ);
			owner.ᜄ().ᜀ(farEastFont);
		}

		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜆ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜂ);

		if (state.ᜂ != null)
		{
			FontTableEntry complexFont = new FontTableEntry((IDocument)owner.ᜢ(), state.ᜂ);
			owner.ᜄ().ᜀ(complexFont);
		}

		// The value from key 350 takes this slot; without it, the key 190 value is written here a
		// second time.
		if (state.ᜅ != null)
		{
			intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜅ);
		}
		else
		{
			intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜄ);
		}

		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜇ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜈ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜉ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜍ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜎ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜏ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hev);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hew);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hex);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.hey);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜮ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜰ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜱ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜐ);

		// These extra underline values are written only when key 140 produced a value that is
		// non-null and differs from the comparison string.
		if (state.ᜐ != BookmarkStart.b("", codePage) && state.ᜐ != null)
		{
			intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜑ);
			intensity.ᜃ(BookmarkStart.b("", codePage), state.hes);
			intensity.ᜃ(BookmarkStart.b("", codePage), state.her);

			// The key 450 color is written only if it is present and differs from the key 160
			// color in heu; otherwise a fixed string fills the slot.
			if (state.heu != state.het && state.het != null)
			{
				intensity.ᜃ(BookmarkStart.b("", codePage), state.het);
			}
			else
			{
				intensity.ᜃ(BookmarkStart.b("", codePage), BookmarkStart.b("", codePage));
			}
		}

		// In section mode the paragraph value ᜫ is skipped, and the document setting iyx is
		// written only when it is true.
		if (bSect)
		{
			if (owner.ᜢ().Settings.iyx)
			{
				intensity.ᜀ(BookmarkStart.b("", codePage), owner.ᜢ().Settings.iyx);
			}
		}
		else
		{
			intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜫ);
		}

		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜬ);
		intensity.ᜃ(BookmarkStart.b("", codePage), state.ᜭ);
		intensity.ᜇ(BookmarkStart.b("", codePage));
	}

	/// <summary>
	/// Runs a non-section collection and reports whether anything counted; it also replaces the
	/// state, so a following WriteAttributeSet writes this result.
	/// </summary>
	internal bool HasRunAttributes(IRunAttrSource A_0, CharacterFormat A_1)
	{
		return CollectAttributes(A_0, A_1, false);
	}

	/// <summary>
	/// The second pass writes over fields from the first pass, and the counter keeps adding across
	/// both. For example, 3 counted format entries plus a revision with 2 counted entries give 5,
	/// plus any paragraph or section increments made in each pass.
	/// </summary>
	private bool CollectAttributes(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		this.state = new RunAttrState();
		ExtractAttributes(A_0, A_1, A_2);

		if (state.ᜯ != null)
		{
			ExtractAttributes(A_0, (AttrCollection)state.ᜯ.ᜀ(), A_2);
		}

		return state.ᜀ > 0;
	}

	/// <summary>
	/// Reads key/value pairs by index (dwl gives the key, dwm the value) and skips null values.
	/// Each remaining pair raises the counter before the switch, and the default case and some
	/// value checks take that increment back.
	/// </summary>
	private void ExtractAttributes(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		int codePage = 7;

		bool isParagraph = A_0 is Paragraph;
		Paragraph owner_par = isParagraph ? (Paragraph)A_0 : null;
		AttrCollection obj_attrs_of_run = GetEffectiveAttributes(A_0, A_1, A_2);

		for (int cnt_attr_in_run = 0; cnt_attr_in_run < obj_attrs_of_run.Count; cnt_attr_in_run++)
		{
			// The value is cast per key, so a value of an unexpected type for its key throws
			// InvalidCastException.
			int tmp_run_attr = obj_attrs_of_run.dwl(cnt_attr_in_run);
			object tmp_attr_val = obj_attrs_of_run.dwm(cnt_attr_in_run);
			if (tmp_attr_val == null)
			{
				continue;
			}

			state.ᜀ++;
			CharacterFormat format = obj_attrs_of_run as CharacterFormat;

			switch (tmp_run_attr)
			{
				case 20:
					state.ᜢ = DocumentFormatHelper.FormatColor((Color)tmp_attr_val, false);
					break;

				case 60:
					state.hev = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), BookmarkStart.b("", codePage));
					break;

				case 70:
					state.hez = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), BookmarkStart.b("", codePage));
					break;

				case 80:
					state.ᜟ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					if (state.ᜟ == null)
					{
						state.ᜟ = BookmarkStart.b("", codePage);
					}
					break;

				case 90:
					state.ᜣ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					break;

				case 100:
					state.ᜤ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					break;

				case 110:
					state.hfc = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					break;

				case 120:
					state.hfd = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					break;

				case 130:
					state.ᜦ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), BookmarkStart.b("", codePage));
					break;

				case 140:
				{
					UnderlineStyle underline = (UnderlineStyle)tmp_attr_val;
					state.ᜐ = ValueConverter2.ᜀ(underline);
					state.hes = ValueConverter2.ᜁ(underline);
					if (underline == UnderlineStyle.Double || underline == UnderlineStyle.WavyDouble)
					{
						state.ᜑ = BookmarkStart.b("", codePage);
					}
					if (underline == UnderlineStyle.Words)
					{
						state.her = BookmarkStart.b("", codePage);
					}
					break;
				}

				case 150:
					state.ᜩ = DocumentFormatHelper.FormatTwipsAsPoints(tmp_attr_val);
					break;

				case 160:
					// Color.Empty leaves heu unset, but the entry still counts.
					if ((Color)tmp_attr_val != Color.Empty)
					{
						state.heu = DocumentFormatHelper.FormatColorHex((Color)tmp_attr_val);
					}
					break;

				case 170:
					state.ᜥ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					break;

				case 180:
					state.ᜥ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					break;

				case 190:
					state.ᜄ = DocumentFormatHelper.FormatSinglePoints(tmp_attr_val);
					break;

				case 200:
					// The ratio is taken against the FontSize of this same collection, so the
					// collection has to be a CharacterFormat for this key.
					state.ᜡ = DocumentFormatHelper.FormatRatioPercent(tmp_attr_val, (object)((CharacterFormat)obj_attrs_of_run).FontSize);
					break;

				case 210:
					state.ᜡ = ValueConverter2.ᜀ((SubSuperScript)tmp_attr_val);
					break;

				case 220:
					state.ᜰ = BookmarkStart.b("", codePage);
					if ((float)tmp_attr_val == 0f)
					{
						state.ᜰ = BookmarkStart.b("", codePage);
					}
					break;

				case 230:
					state.ᜁ = (string)tmp_attr_val;
					break;

				case 235:
					state.ᜃ = (string)tmp_attr_val;
					break;

				case 250:
					state.hex = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), BookmarkStart.b("", codePage));
					break;

				case 260:
					state.hfb = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), BookmarkStart.b("", codePage));
					break;

				case 270:
					state.ᜂ = (string)tmp_attr_val;
					break;

				case 290:
					state.ᜨ = string.Format(BookmarkStart.b("", codePage), (object)(short)tmp_attr_val);
					break;

				case 300:
					state.ᜠ = SelectFormatValue(format, tmp_run_attr, BookmarkStart.b("", codePage), null);
					if (state.ᜟ == null)
					{
						state.ᜟ = BookmarkStart.b("", codePage);
					}
					break;

				case 310:
					// TextEffect.None counts as nothing set and undoes the increment.
					if ((TextEffect)tmp_attr_val != TextEffect.None)
					{
						state.ᜧ = BookmarkStart.b("", codePage);
					}
					else
					{
						state.ᜀ--;
					}
					break;

				case 340:
					// The value goes through ToString and int.Parse, so text that is not an
					// integer throws FormatException.
					state.ᜌ = ValueConverter2.ᜀ(int.Parse(tmp_attr_val.ToString()));
					if (state.ᜌ == BookmarkStart.b("", codePage))
					{
						state.ᜀ--;
					}
					break;

				case 350:
					state.ᜆ = DocumentFormatHelper.FormatSinglePoints((object)((CharacterFormat)obj_attrs_of_run).FontSize);
					state.ᜅ = DocumentFormatHelper.FormatSinglePoints(tmp_attr_val);
					break;

				case 370:
					state.ᜢ = DocumentFormatHelper.FormatShadingColor((AttributeValue)tmp_attr_val);
					break;

				case 380:
					state.ᜊ = ValueConverter2.ᜀ((int)(short)tmp_attr_val);
					if (state.ᜊ == BookmarkStart.b("", codePage))
					{
						state.ᜀ--;
					}
					break;

				case 390:
					state.ᜋ = ValueConverter2.ᜀ((int)(short)tmp_attr_val);
					if (state.ᜋ == BookmarkStart.b("", codePage))
					{
						state.ᜀ--;
					}
					break;

				case 450:
					state.het = DocumentFormatHelper.FormatColor((Color)tmp_attr_val, false);
					break;

				case 770:
					state.ᜱ = GetEmphasisValue((Emphasis)tmp_attr_val);
					break;

				case 780:
				{
					ShadingSpec shading = (ShadingSpec)tmp_attr_val;
					if (shading.ᜄ())
					{
						state.ᜮ = BookmarkStart.b("", codePage);
					}
					if (shading.ᜁ())
					{
						state.hey = BookmarkStart.b("", codePage);
					}
					break;
				}

				case 10010:
					state.ᜯ = (RevisionInfo)tmp_attr_val;
					break;

				default:
					state.ᜀ--;
					break;
			}
		}

		// Keys 340, 380 and 390 are never written directly. Only these six derived strings reach
		// the writer, and they are computed even when those keys were absent.
		state.ᜇ = ValueConverter2.ᜂ(state.ᜊ);
		state.ᜍ = ValueConverter2.ᜁ(state.ᜊ);
		state.ᜈ = ValueConverter2.ᜂ(state.ᜋ);
		state.ᜎ = ValueConverter2.ᜁ(state.ᜋ);
		state.ᜉ = ValueConverter2.ᜂ(state.ᜌ);
		state.ᜏ = ValueConverter2.ᜁ(state.ᜌ);

		// For a non-paragraph object inside a paragraph in a table cell, cell format key 3050
		// replaces any hey value set by key 780. It counts only when the conversion gives a
		// non-null string.
		if (!isParagraph && A_0 is DocumentObject)
		{
			DocumentObject docObject = (DocumentObject)A_0;
			if (docObject.ParentObject is Paragraph)
			{
				Paragraph parentPara = (Paragraph)docObject.ParentObject;
				object textDirection = null;
				if (parentPara.IsInCell)
				{
					textDirection = ((TableCell)parentPara.OwnerTextBody).CellFormat.ᜐ(3050);
				}
				if (textDirection != null)
				{
					state.hey = ValueConverter2.ᜀ((WelriTec.Fields.Shape.TextOrientation)textDirection);
					if (state.hey != null)
					{
						state.ᜀ++;
					}
				}
			}
		}

		// Paragraph format key 1410 counts once whether it is true or false: true sets three
		// values and false sets only ᜫ.
		if (owner_par != null)
		{
			object paraValue = owner_par.Format.ᜐ(1410);
			if (paraValue != null)
			{
				if ((bool)paraValue)
				{
					state.ᜫ = BookmarkStart.b("", codePage);
					state.ᜬ = BookmarkStart.b("", codePage);
					state.ᜭ = BookmarkStart.b("", codePage);
					state.ᜀ++;
				}
				else
				{
					state.ᜫ = BookmarkStart.b("", codePage);
					state.ᜀ++;
				}
			}
		}

		// Section mode adds one to the counter on every pass, so a revision pass adds it twice.
		if (A_2)
		{
			state.ᜪ = BookmarkStart.b("", codePage);
			state.ᜀ++;
		}
	}

	/// <summary>
	/// Returns A_1 unchanged unless spr᜔.ᜀ accepts the source and flag. In that case it returns a
	/// new document CharacterFormat with the excluded keys removed, after handing that new
	/// collection to A_1.ᜀ.
	/// </summary>
	private AttrCollection GetEffectiveAttributes(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		AttrCollection obj_paths_src = A_1;
		if (spr᜔.ᜀ((object)A_0, A_2))
		{
			obj_paths_src = new CharacterFormat((IDocument)owner.ᜢ());

			for (int attrs = obj_paths_src.Count - 1; attrs >= 0; attrs--)
			{
				if (IsExcludedAttribute(obj_paths_src.dwl(attrs)))
				{
					obj_paths_src.dwj(attrs);
				}
			}
			A_1.ᜀ(obj_paths_src);
		}

		return obj_paths_src;
	}

	/// <summary>
	/// Seven keys are excluded. They include the three font-name keys (230, 235, 270) and the three
	/// keys behind the derived values (340, 380, 390).
	/// </summary>
	private static bool IsExcludedAttribute(int insertPos)
	{
		switch (insertPos)
		{
			case 230:
			case 235:
			case 240:
			case 270:
			case 340:
			case 380:
			case 390:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Returns A_2 when the format's ᜁ test passes for the key, otherwise A_3. Callers that pass
	/// null as A_3 leave the field null when the test fails, and A_0 must not be null.
	/// </summary>
	public string SelectFormatValue(CharacterFormat A_0, int A_1, string A_2, string A_3)
	{
		if (A_0.ᜁ((short)A_1))
		{
			return A_2;
		}
		else
		{
			return A_3;
		}
	}

	/// <summary>
	/// Each of the four named emphasis values has its own return; any other value, including
	/// undefined ones, reaches the final return.
	/// </summary>
	private string GetEmphasisValue(Emphasis A_0)
	{
		int codePage = 13;

		switch (A_0)
		{
			case Emphasis.Dot:
				return BookmarkStart.b("", codePage);

			case Emphasis.CommaAbove:
				return BookmarkStart.b("", codePage);

			case Emphasis.CircleAbove:
				return BookmarkStart.b("", codePage);

			case Emphasis.DotBelow:
				return BookmarkStart.b("", codePage);
		}
		return BookmarkStart.b("", codePage);
	}
}
