/*
 * Turns a run's character attributes into a flat set of string values and writes them as one
 * attribute group through the owner's AttributeWriter. CollectAttributes builds a fresh
 * RunFormatState. ProcessAttributes walks the effective attribute collection and fills state
 * fields by key, and WriteAttributes later emits those fields in a fixed order. The state field is
 * the only hand-off between the two phases, so WriteAttributes must run after a collect call and
 * reads whatever the most recent collect left there. The counter state.ᜀ decides whether anything
 * is written at all.
 */
using System;
internal class RunPropertiesWriter
{
	/// <summary>
	/// Supplies the AttributeWriter, the document and its settings, and the target for NamedStyle
	/// objects; every output path goes through it.
	/// </summary>
	private readonly sprᜒ owner;
	/// <summary>
	/// Replaced on every CollectAttributes call and never cleared by WriteAttributes, so writing
	/// twice emits the same values again.
	/// </summary>
	private RunFormatState state;
	internal RunPropertiesWriter(sprᜒ owner)
	{
		this.owner = owner;
	}
	internal void ApplyRunFormat(WelriTec.Documents.IRunAttrSource source, WelriTec.Formatting.CharacterFormat format)
	{
		ApplyRunFormatWithFlag(source, format, false);
	}
	/// <summary>
	/// Writes only when collection counted at least one attribute. Example: a collection holding a
	/// null value (skipped), key 310 with TextEffect.None (counted, then uncounted) and key 150
	/// leaves state.ᜀ at 1, so WriteAttributes runs. Without key 150, and with nothing added after
	/// the loop, the count stays 0 and nothing is written.
	/// </summary>
	internal void ApplyRunFormatWithFlag(WelriTec.Documents.IRunAttrSource source, WelriTec.Formatting.CharacterFormat format, bool flag)
	{
		CollectAttributes(source, format, flag);
		if (state.ᜀ > 0)
		{
			WriteAttributes(flag);
		}
	}
	/// <summary>
	/// The line order here fixes the output order: the opening writer.ᜊ, one writer.ᜃ per field
	/// with the conditional blocks in between, then the closing writer.ᜇ. Moving a line changes the
	/// written sequence. Pass the same flag that was used when collecting, because a flagged
	/// collection also sets state.ᜪ.
	/// </summary>
	internal void WriteAttributes(bool flag)
	{
		int stringKey = 16;
		AttributeWriter writer = owner.jdx();
		writer.ᜊ(WelriTec.BookmarkStart.b("", stringKey));
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜩ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜨ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜧ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜦ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜤ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜥ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜣ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜪ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜢ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜡ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜠ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜟ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbx);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbw);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbt);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbu);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbv);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbo);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜁ);
		// Each non-null string from keys 230, 235 and 270 is also wrapped in a NamedStyle for the
		// owner's document. That NamedStyle goes to owner.jen().ᜀ right after the value is
		// written.
		if (state.ᜁ != null)
		{
			NamedStyle style = new NamedStyle((WelriTec.Interface.IDocument)owner.ᜡ(), state.ᜁ);
			owner.jen().ᜀ(style);
		}
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜄ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜃ);
		if (state.ᜃ != null)
		{
			NamedStyle style = new NamedStyle((WelriTec.Interface.IDocument)owner.ᜡ(), state.ᜃ);
			owner.jen().ᜀ(style);
		}
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜆ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜂ);
		if (state.ᜂ != null)
		{
			NamedStyle style = new NamedStyle((WelriTec.Interface.IDocument)owner.ᜡ(), state.ᜂ);
			owner.jen().ᜀ(style);
		}
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜅ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜇ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜈ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜉ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜍ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜎ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜏ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbp);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbq);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbr);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbs);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜮ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜰ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜱ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜐ);
		// This group is written only when key 140 produced a non-null state.ᜐ that differs from
		// the comparison string. The group holds ᜑ, hbm, hbl and a fourth value.
		if (state.ᜐ != WelriTec.BookmarkStart.b("", stringKey) && state.ᜐ != null)
		{
			writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜑ);
			writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbm);
			writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbl);
			// hbn from key 450 is written only when it is non-null and differs from hbo from key
			// 160. Otherwise a fixed string takes its place, so the group always has four entries.
			if (state.hbo != state.hbn && state.hbn != null)
			{
				writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.hbn);
			}
			else
			{
				writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
			}
		}
		// Without flag, the value set by the paragraph right-to-left check is written. With flag,
		// that value is skipped, and writer.ᜀ receives the document setting ivi only when that
		// setting is true.
		if (!flag)
		{
			writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜫ);
		}
		else if (owner.ᜡ().Settings.ivi)
		{
			writer.ᜀ(WelriTec.BookmarkStart.b("", stringKey), owner.ᜡ().Settings.ivi);
		}
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜬ);
		writer.ᜃ(WelriTec.BookmarkStart.b("", stringKey), state.ᜭ);
		writer.ᜇ(WelriTec.BookmarkStart.b("", stringKey));
	}
	/// <summary>
	/// Runs collection only and reports whether anything was counted. The state stays filled, so a
	/// later WriteAttributes call can emit it.
	/// </summary>
	internal bool ApplyRunFormatChanged(WelriTec.Documents.IRunAttrSource source, WelriTec.Formatting.CharacterFormat format)
	{
		return CollectAttributes(source, format, false);
	}
	private bool CollectAttributes(WelriTec.Documents.IRunAttrSource source, WelriTec.Formatting.AttrCollection attributes, bool flag)
	{
		// A fresh state keeps values from an earlier run out of this one.
		state = new RunFormatState();
		ProcessAttributes(source, attributes, flag);
		if (state.ᜯ != null)
		{
			// A nested collection captured under key 10010 gets a second pass on the same state.
			// Its values overwrite fields from the first pass, its counts add to state.ᜀ, and the
			// post-loop steps run again. Only one level is followed: a key 10010 inside the nested
			// set replaces state.ᜯ but is not processed.
			ProcessAttributes(source, (WelriTec.Formatting.AttrCollection)state.ᜯ.ᜀ(), flag);
		}
		return state.ᜀ > 0;
	}
	private void ProcessAttributes(WelriTec.Documents.IRunAttrSource source, WelriTec.Formatting.AttrCollection attributes, bool flag)
	{
		int stringKey = 6;
		bool isParagraph = source is WelriTec.Documents.Paragraph;
		WelriTec.Documents.Paragraph paragraph = isParagraph ? (WelriTec.Documents.Paragraph)source : null;
		// This may be a filtered copy rather than the caller's collection; GetEffectiveAttributes
		// decides.
		WelriTec.Formatting.AttrCollection effective = GetEffectiveAttributes(source, attributes, flag);
		for (int i = 0; i < effective.Count; i++)
		{
			int key = effective.dve(i);
			object value = effective.dvf(i);
			// Null values are skipped before counting, so an attribute that is present but null
			// adds nothing.
			if (value == null)
			{
				continue;
			}
			// Every value is counted up front. Keys that are rejected later decrement the count
			// again: unhandled keys, TextEffect.None, and enum conversions that equal the
			// comparison string.
			state.ᜀ++;
			switch (key)
			{
			case 20:
				state.ᜢ = PropertyConverter.ᜀ((System.Drawing.Color)value, false);
				break;
			case 60:
				// These keys pick between two fixed strings by calling format.ᜁ on the key, not by
				// looking at the stored value. For these keys, effective must be a
				// CharacterFormat.
				state.hbp = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
				break;
			case 70:
				state.hbt = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
				break;
			case 80:
				state.ᜟ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				// When SelectByFlag gives null, key 80 falls back to a fixed string, so ᜟ is never
				// null after this key.
				if (state.ᜟ == null)
				{
					state.ᜟ = WelriTec.BookmarkStart.b("", stringKey);
				}
				break;
			case 90:
				state.ᜣ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				break;
			case 100:
				state.ᜤ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				break;
			case 110:
				state.hbw = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				break;
			case 120:
				state.hbx = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				break;
			case 130:
				state.ᜦ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
				break;
			case 140:
			{
				WelriTec.Documents.UnderlineStyle underline = (WelriTec.Documents.UnderlineStyle)value;
				state.ᜐ = EnumConverter.ᜀ(underline);
				state.hbm = EnumConverter.ᜁ(underline);
				// Double and WavyDouble also set ᜑ, and Words sets hbl. WriteAttributes writes
				// these values only inside the underline group.
				if (underline == WelriTec.Documents.UnderlineStyle.Double || underline == WelriTec.Documents.UnderlineStyle.WavyDouble)
				{
					state.ᜑ = WelriTec.BookmarkStart.b("", stringKey);
				}
				if (underline == WelriTec.Documents.UnderlineStyle.Words)
				{
					state.hbl = WelriTec.BookmarkStart.b("", stringKey);
				}
				break;
			}
			case 150:
				state.ᜩ = PropertyConverter.ᜁ(value);
				break;
			case 160:
				state.hbo = PropertyConverter.ᜀ((System.Drawing.Color)value);
				break;
			case 170:
				state.ᜥ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				break;
			case 180:
				state.ᜥ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				break;
			case 190:
				state.ᜄ = PropertyConverter.ᜀ(value);
				break;
			case 200:
				// Key 200 converts its value together with the format's FontSize. Keys 200 and 210
				// both write ᜡ, so whichever key comes later in the collection wins.
				state.ᜡ = PropertyConverter.ᜀ(value, (object)((WelriTec.Formatting.CharacterFormat)effective).FontSize);
				break;
			case 210:
				state.ᜡ = EnumConverter.ᜀ((WelriTec.Documents.SubSuperScript)value);
				break;
			case 220:
				state.ᜰ = WelriTec.BookmarkStart.b("", stringKey);
				if ((float)value == 0f)
				{
					state.ᜰ = WelriTec.BookmarkStart.b("", stringKey);
				}
				break;
			case 230:
				state.ᜁ = (string)value;
				break;
			case 235:
				state.ᜃ = (string)value;
				break;
			case 250:
				state.hbr = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
				break;
			case 260:
				state.hbv = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
				break;
			case 270:
				state.ᜂ = (string)value;
				break;
			case 290:
				state.ᜨ = string.Format(WelriTec.BookmarkStart.b("", stringKey), (object)(short)value);
				break;
			case 300:
				state.ᜠ = SelectByFlag(effective as WelriTec.Formatting.CharacterFormat, key, WelriTec.BookmarkStart.b("", stringKey), null);
				if (state.ᜟ == null)
				{
					state.ᜟ = WelriTec.BookmarkStart.b("", stringKey);
				}
				break;
			case 310:
				// TextEffect.None leaves ᜧ unset and cancels the count taken above.
				if ((WelriTec.TextEffect)value != WelriTec.TextEffect.None)
				{
					state.ᜧ = WelriTec.BookmarkStart.b("", stringKey);
				}
				else
				{
					state.ᜀ--;
				}
				break;
			case 340:
				// Keys 340, 380 and 390 store converted strings that are never written directly.
				// After the loop, six written fields are derived from them.
				state.ᜌ = EnumConverter.ᜀ(int.Parse(value.ToString()));
				if (state.ᜌ == WelriTec.BookmarkStart.b("", stringKey))
				{
					state.ᜀ--;
				}
				break;
			case 350:
				state.ᜆ = PropertyConverter.ᜀ((object)((WelriTec.Formatting.CharacterFormat)effective).FontSize);
				state.ᜅ = PropertyConverter.ᜀ(value);
				break;
			case 370:
				state.ᜢ = PropertyConverter.ᜀ((EffectKind)value);
				break;
			case 380:
				state.ᜊ = EnumConverter.ᜀ((int)(short)value);
				if (state.ᜊ == WelriTec.BookmarkStart.b("", stringKey))
				{
					state.ᜀ--;
				}
				break;
			case 390:
				state.ᜋ = EnumConverter.ᜀ((int)(short)value);
				if (state.ᜋ == WelriTec.BookmarkStart.b("", stringKey))
				{
					state.ᜀ--;
				}
				break;
			case 450:
				state.hbn = PropertyConverter.ᜀ((System.Drawing.Color)value, false);
				break;
			case 770:
				state.ᜱ = GetEmphasisName((WelriTec.Documents.Emphasis)value);
				break;
			case 780:
			{
				ValueSpec spec = (ValueSpec)value;
				if (spec.ᜄ())
				{
					state.ᜮ = WelriTec.BookmarkStart.b("", stringKey);
				}
				if (spec.ᜁ())
				{
					state.hbs = WelriTec.BookmarkStart.b("", stringKey);
				}
				break;
			}
			case 10010:
				state.ᜯ = (NestedAttributes)value;
				break;
			// Unhandled keys, 240 among them, are uncounted, so they never trigger a write on
			// their own.
			default:
				state.ᜀ--;
				break;
			}
		}
		// This runs after the loop, so it sees the final values of ᜊ, ᜋ and ᜌ. It also runs when
		// those keys were absent.
		state.ᜇ = EnumConverter.ᜂ(state.ᜊ);
		state.ᜍ = EnumConverter.ᜁ(state.ᜊ);
		state.ᜈ = EnumConverter.ᜂ(state.ᜋ);
		state.ᜎ = EnumConverter.ᜁ(state.ᜋ);
		state.ᜉ = EnumConverter.ᜂ(state.ᜌ);
		state.ᜏ = EnumConverter.ᜁ(state.ᜌ);
		// For a non-paragraph DocumentObject whose parent paragraph sits in a table cell, the
		// cell's attribute 3050 is converted. A non-null result overrides any hbs set by key 780
		// and counts as one more attribute.
		if (!isParagraph && source is WelriTec.DocumentObject)
		{
			WelriTec.DocumentObject documentObject = (WelriTec.DocumentObject)source;
			if ((object)documentObject.ParentObject is WelriTec.Documents.Paragraph)
			{
				WelriTec.Documents.Paragraph parent = (WelriTec.Documents.Paragraph)(object)documentObject.ParentObject;
				object orientation = null;
				if (parent.IsInCell)
				{
					orientation = ((WelriTec.TableCell)(object)parent.OwnerTextBody).CellFormat.ᜐ(3050);
				}
				if (orientation != null)
				{
					state.hbs = EnumConverter.ᜀ((WelriTec.Fields.Shape.TextOrientation)orientation);
					if (state.hbs != null)
					{
						state.ᜀ++;
					}
				}
			}
		}
		if (paragraph != null)
		{
			// Paragraph attribute 1410 chooses between setting three fields and setting only ᜫ;
			// each branch counts as one attribute.
			object rightToLeft = paragraph.Format.ᜐ(1410);
			if (rightToLeft != null && (bool)rightToLeft)
			{
				state.ᜫ = WelriTec.BookmarkStart.b("", stringKey);
				state.ᜬ = WelriTec.BookmarkStart.b("", stringKey);
				state.ᜭ = WelriTec.BookmarkStart.b("", stringKey);
				state.ᜀ++;
			}
			else if (!(bool)rightToLeft)
			{
				state.ᜫ = WelriTec.BookmarkStart.b("", stringKey);
				state.ᜀ++;
			}
		}
		// A flagged call always sets ᜪ and counts it, so it always leads to a write.
		if (flag)
		{
			state.ᜪ = WelriTec.BookmarkStart.b("", stringKey);
			state.ᜀ++;
		}
	}
	/// <summary>
	/// When sprᜒ.ᜀ accepts the source and flag, the result is a new CharacterFormat for the owner's
	/// document with keys 230, 235, 240, 270, 340, 380 and 390 removed; that copy is then passed to
	/// attributes.ᜀ. Otherwise the caller's collection is used as is.
	/// </summary>
	private WelriTec.Formatting.AttrCollection GetEffectiveAttributes(WelriTec.Documents.IRunAttrSource source, WelriTec.Formatting.AttrCollection attributes, bool flag)
	{
		WelriTec.Formatting.AttrCollection result = attributes;
		if (sprᜒ.ᜀ((object)source, flag))
		{
			result = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)owner.ᜡ());
			// The loop walks backwards so that removing entry i does not shift the entries still
			// to be checked.
			for (int i = result.Count - 1; i >= 0; i--)
			{
				if (IsToggleKey(result.dve(i)))
				{
					result.dvc(i);
				}
			}
			attributes.ᜀ(result);
		}
		return result;
	}
	/// <summary>
	/// Returns true only for the seven listed keys; every other key, handled or not, stays in the
	/// filtered copy.
	/// </summary>
	private static bool IsToggleKey(int key)
	{
		switch (key)
		{
		case 230:
		case 235:
		case 240:
		case 270:
		case 380:
		case 390:
		case 340:
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns valueIfSet when format.ᜁ accepts the key cast to short, and valueIfNotSet otherwise.
	/// The attribute's own value is never consulted, so key 60 gives the same string whatever it
	/// stores.
	/// </summary>
	public string SelectByFlag(WelriTec.Formatting.CharacterFormat format, int key, string valueIfSet, string valueIfNotSet)
	{
		if (!format.ᜁ((short)key))
		{
			return valueIfNotSet;
		}
		return valueIfSet;
	}
	/// <summary>
	/// The four named Emphasis values each return a string from BookmarkStart.b; any other value
	/// falls through to the final return.
	/// </summary>
	private string GetEmphasisName(WelriTec.Documents.Emphasis emphasis)
	{
		int stringKey = 16;
		switch (emphasis)
		{
		case WelriTec.Documents.Emphasis.Dot:
			return WelriTec.BookmarkStart.b("", stringKey);
		case WelriTec.Documents.Emphasis.CommaAbove:
			return WelriTec.BookmarkStart.b("", stringKey);
		case WelriTec.Documents.Emphasis.CircleAbove:
			return WelriTec.BookmarkStart.b("", stringKey);
		case WelriTec.Documents.Emphasis.DotBelow:
			return WelriTec.BookmarkStart.b("", stringKey);
		}
		return WelriTec.BookmarkStart.b("", stringKey);
	}
}
