using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;

/// <summary>
/// Static helper that moves character formatting between a CharacterFormat and CellFormat3 property
/// records, serialising every public entry point on one shared lock.
/// </summary>
internal class CharacterSprmHelper
{
	private static List<int> excludedSprms;

	private static readonly object syncRoot = new object();

	/// <summary>
	/// Builds the exclusion list once on first call and caches it in the static field; this check
	/// runs outside syncRoot, so the list is only filled under the lock when reached through
	/// ExportCharacterProperties.
	/// </summary>
	private static List<int> GetExcludedSprms()
	{
		if (excludedSprms == null)
		{
			excludedSprms = new List<int>();
			excludedSprms.Add(0);
			excludedSprms.Add(10);
			excludedSprms.Add(15);
			excludedSprms.Add(16);
			excludedSprms.Add(17);
			excludedSprms.Add(30);
			excludedSprms.Add(31);
			excludedSprms.Add(32);
			excludedSprms.Add(33);
			excludedSprms.Add(35);
			excludedSprms.Add(36);
			excludedSprms.Add(40);
			excludedSprms.Add(42);
			excludedSprms.Add(43);
			excludedSprms.Add(44);
			excludedSprms.Add(45);
			excludedSprms.Add(46);
			excludedSprms.Add(50);
			excludedSprms.Add(256);
			excludedSprms.Add(512);
			excludedSprms.Add(2304);
			excludedSprms.Add(2560);
			excludedSprms.Add(3328);
			excludedSprms.Add(3968);
			excludedSprms.Add(4096);
			excludedSprms.Add(4104);
			excludedSprms.Add(4185);
			excludedSprms.Add(4460);
			excludedSprms.Add(4468);
			excludedSprms.Add(6912);
			excludedSprms.Add(7914);
			excludedSprms.Add(8163);
			excludedSprms.Add(8169);
			excludedSprms.Add(8207);
			excludedSprms.Add(8325);
			excludedSprms.Add(8482);
			excludedSprms.Add(8520);
			excludedSprms.Add(8933);
			excludedSprms.Add(8939);
			excludedSprms.Add(8960);
			excludedSprms.Add(9080);
			excludedSprms.Add(9088);
			excludedSprms.Add(9212);
			excludedSprms.Add(9253);
			excludedSprms.Add(9367);
			excludedSprms.Add(9728);
			excludedSprms.Add(9984);
			excludedSprms.Add(10446);
			excludedSprms.Add(10752);
			excludedSprms.Add(10789);
			excludedSprms.Add(10876);
			excludedSprms.Add(11015);
			excludedSprms.Add(11061);
			excludedSprms.Add(11176);
			excludedSprms.Add(11493);
			excludedSprms.Add(11603);
			excludedSprms.Add(11776);
			excludedSprms.Add(12897);
			excludedSprms.Add(12929);
			excludedSprms.Add(13028);
			excludedSprms.Add(13036);
			excludedSprms.Add(13063);
			excludedSprms.Add(13287);
			excludedSprms.Add(13298);
			excludedSprms.Add(13328);
			excludedSprms.Add(13824);
			excludedSprms.Add(17408);
			excludedSprms.Add(19968);
			excludedSprms.Add(20224);
			excludedSprms.Add(21504);
			excludedSprms.Add(21760);
			excludedSprms.Add(22016);
			excludedSprms.Add(24064);
			excludedSprms.Add(24320);
			excludedSprms.Add(26624);
			excludedSprms.Add(27136);
			excludedSprms.Add(27904);
			excludedSprms.Add(29952);
			excludedSprms.Add(30976);
			excludedSprms.Add(31488);
			excludedSprms.Add(32000);
			excludedSprms.Add(32280);
			excludedSprms.Add(32768);
			excludedSprms.Add(33024);
			excludedSprms.Add(33536);
			excludedSprms.Add(34816);
			excludedSprms.Add(35328);
			excludedSprms.Add(35584);
			excludedSprms.Add(35840);
			excludedSprms.Add(38656);
			excludedSprms.Add(40192);
			excludedSprms.Add(40960);
			excludedSprms.Add(41984);
			excludedSprms.Add(42240);
			excludedSprms.Add(42496);
			excludedSprms.Add(43008);
			excludedSprms.Add(43520);
			excludedSprms.Add(43776);
			excludedSprms.Add(44032);
			excludedSprms.Add(44288);
			excludedSprms.Add(45568);
			excludedSprms.Add(45824);
			excludedSprms.Add(46080);
			excludedSprms.Add(46336);
			excludedSprms.Add(47104);
			excludedSprms.Add(47360);
			excludedSprms.Add(47616);
			excludedSprms.Add(47872);
			excludedSprms.Add(48128);
			excludedSprms.Add(49408);
			excludedSprms.Add(52992);
			excludedSprms.Add(53504);
			excludedSprms.Add(58112);
			excludedSprms.Add(58368);
			excludedSprms.Add(58880);
			excludedSprms.Add(59904);
			excludedSprms.Add(60160);
			excludedSprms.Add(60672);
			excludedSprms.Add(61696);
			excludedSprms.Add(64000);
			excludedSprms.Add(64256);
		}
		return excludedSprms;
	}

	/// <summary>
	/// Reads the container's property records and applies them to the format under the shared lock.
	/// </summary>
	public static void ApplyFromPropertyContainer(PropertyContainer container, CharacterFormat format)
	{
		lock (syncRoot)
		{
			ApplyStyleProperties(container.__ne7f6c011776e8db7cd330b54(), format);
		}
	}

	/// <summary>
	/// Copies run or style properties into the format. Nothing happens unless both the record group
	/// and the entry collection are non-null.
	/// </summary>
	public static void ApplyStyleProperties(CellFormat3 props, CharacterFormat format)
	{
		lock (syncRoot)
		{
			if ((props.RecordGroup != null) && (props.Entries != null))
			{
				// The format takes the entry collection itself, so later edits to format.Sprms
				// also reach props.Entries().
				format.Sprms = props.Entries;
#if WELRITEC_UNSETTLED_CHARACTERFORMAT_CHPX // CharacterFormat.jq/jv/jt(CellFormat3): held nowhere, no rendering of this helper or of its callers names them (055 ListFormatConverter's CharacterFormatCopier/CharacterFormatWriter are declared nowhere); the sprms set just above are read into a style's format by DocumentWriterBase.nae(format)
				format.jq(props);
				format.jv(props);
				format.jt(props);
#endif
				WordSprm spr = null;
				// Style names are resolved only for formats not owned by a Style, because a style
				// does not reference a character style by name.
				if (!(format.OwnerBase is Style))
				{
					// The indexer and FindRecord are both queried for record 18992; the first
					// result sets CharStyleName and the second NewCharStyleName, each resolved
					// through the shared string table.
					spr = props.Entries[18992];
					if (spr != null)
					{
						format.CharStyleName = props.SharedStrings.nhd(spr.GetOperandUInt16()).ei();
					}
					spr = props.FindRecord(18992);
					if (spr != null)
					{
						format.NewCharStyleName = props.SharedStrings.nhd(spr.GetOperandUInt16()).ei();
					}
				}
				// When records 2101 and 2140 are both present, record 26646 is added with a fixed
				// 32-bit value. Each call adds it again, because the method never checks whether
				// one is already there.
				if (format.Sprms.vhg(2101) && format.Sprms.vhg(2140))
				{
					spr = new WordSprm(26646);
					spr.SetOperandInt32(13531259);
					format.Sprms.Add(spr);
				}
			}
		}
	}

    /// <summary>
    /// Same as ApplyStyleProperties, but the owner is never checked for being a Style;
    /// skipStyleNames alone decides whether the style names are set.
    /// </summary>
    public static void ApplyStylePropertiesWithFlag(CellFormat3 props, CharacterFormat format, bool skipStyleNames)
    {
        lock (syncRoot)
        {
            if ((props.RecordGroup != null) && (props.Entries != null))
            {
                format.Sprms = props.Entries;
#if WELRITEC_UNSETTLED_CHARACTERFORMAT_CHPX // as in ApplyStyleProperties
                format.jq(props);
                format.jv(props);
                format.jt(props);
#endif
                WordSprm spr = props.Entries[18992];
                if ((spr != null) && !skipStyleNames)
                {
                    format.CharStyleName = props.SharedStrings.nhd(spr.GetOperandUInt16()).ei();
                }
                spr = props.FindRecord(18992);
                if ((spr != null) && !skipStyleNames)
                {
                    format.NewCharStyleName = props.SharedStrings.nhd(spr.GetOperandUInt16()).ei();
                }
                if (format.Sprms.vhg(2101) && format.Sprms.vhg(2140))
                {
                    spr = new WordSprm(26646);
                    spr.SetOperandInt32(13531259);
                    format.Sprms.Add(spr);
                }
            }
        }
    }

#if WELRITEC_DOC_WRITER_UNUSED // the .doc save of a list level's character properties: called only by ListStyleWriter.SaveLevelProperties (under the same #if), reached only from the out .doc writer
    /// <summary>
    /// Writes the format's character properties back into props. Entries already in props win, so a
    /// record is copied only when props has no entry with the same raw value.
    /// </summary>
    public static void ExportCharacterProperties(CharacterFormat format, CellFormat3 props)
	{
		lock (syncRoot)
		{
			format.jv(props.SharedStrings);
			// Record 27139 is removed before filtering, and the remaining records are then reduced
			// to those absent from the exclusion list.
			if (format.Sprms != null)
			{
				RemoveSprm(format.Sprms);
				FilterSprms(format.Sprms);
			}
			WordSprm spr = null;
			for (int i = 0; i < format.CharacterProps.Entries().vhf(); i++)
			{
				spr = format.CharacterProps.Entries().vhe(i);
				if (props.Entries[spr.GetRawValue()] == null)
				{
					props.Entries.__n5feceb66ffc86f38d952786c().Add(spr);
				}
			}
			// A bidirectional run that is bold or italic gets the matching complex-script flag,
			// but only when props does not already carry record 2140 or 2141.
			if (!props.Entries.vhf(2140) && format.Bidi && format.Bold)
			{
				props.Indented = true;
			}
			if (!props.Entries.vhf(2141) && format.Bidi && format.Italic)
			{
				props.Vertical = true;
			}
			// With no grammar and spelling data and a default locale of 32767, all three locale
			// fields are set to 1033 so none is left at that value.
			if ((format.Document.GrammarSpellingData == null) && (props.DefaultLocale == 32767))
			{
				props.Locale = (short)1033;
				props.efg((short)1033);
				props.FarEastLocaleDefault = (short)1033;
			}
		}
	}
#endif

    /// <summary>
    /// Removes at most one record, the first one the indexer returns for 27139.
    /// </summary>
    private static void RemoveSprm(SprmCollection sprms)
    {
        lock (syncRoot)
        {
            WordSprm item = sprms[27139];

            if (item != null)
            {
                sprms.__n5feceb66ffc86f38d952786c().Remove(item);
            }
        }
    }

    /// <summary>
    /// Rebuilds the collection from a copy, keeping only records whose raw word is not in the
    /// exclusion list, so the relative order of the kept records is preserved. The copy is cleared
    /// afterwards.
    /// </summary>
    private static void FilterSprms(SprmCollection sprms)
    {
        SprmCollection spr = sprms.vhe();
        sprms.vhh();
        int count = spr.__n5feceb66ffc86f38d952786c().Count;
        for (int num = 0; num < count; num++)
        {
            WordSprm spr2 = spr.__n5feceb66ffc86f38d952786c()[num];
            if (!GetExcludedSprms().Contains(spr2.GetRawValue()))
            {
                sprms.Add(spr2);
            }
        }
        spr.vhh();
    }

	/// <summary>
	/// Writes a single model property into props by key. The value is cast directly to the type
	/// each key expects, so a value of the wrong type throws InvalidCastException. An unknown key
	/// is silently ignored.
	/// </summary>
	internal static void SetPropertyValue(int key, object value, CellFormat3 props, CharacterFormat format)
	{
		lock (syncRoot)
		{
			switch (key)
			{
			case 1:
				// Stores the exact colour and also the index of its nearest palette entry, so a
				// reader that understands only indexed colours still gets a close match.
				Color color = (Color)value;
				uint colorValue = NamedColor.ToPacked(color);
				props.Pattern = (byte)NamedColor.NearestIndex(colorValue);
				props.ForeColor2 = colorValue;
				break;
			case 2:
				props.Text3 = (string)value;
				break;
			case 3:
				props.FontSize = (float)value;
				break;
			case 4:
				props.Wrapped = (bool)value;
				break;
			case 5:
				props.Shrink = (bool)value;
				break;
			case 6:
				props.Bold = (bool)value;
				break;
			case 7:
				props.Alignment = (byte)(UnderlineStyle)value;
				break;
			// Keys 9, 80 and 81 all rebuild the whole shading record from the format's current
			// values, so setting one of them also rewrites the other two. Keys 100 to 102 count as
			// present for the same fields.
			case 9:
			case 80:
			case 81:
				ShadingRecord shading = new ShadingRecord();
				if (format.HasKey(9) || format.HasKey(100))
				{
					shading.SetBackColor(format.TextBackgroundColor);
				}
				if (format.HasKey(80) || format.HasKey(101))
				{
					shading.SetForeColor(format.ForeColor);
				}
				if (format.HasKey(81) || format.HasKey(102))
				{
					shading.SetTexture(format.TextureStyle);
				}
				props.Stamp = shading;
				break;
			case 10:
				props.Fill = (byte)(SubSuperScript)value;
				break;
			case 14:
				props.Border = (bool)value;
				break;
			case 17:
				// Font sizes are stored in half-points, for example 10.5 becomes 21. The cast
				// truncates, so 10.3 becomes 20.
				props.Width = (short)((float)value * 2f);
				break;
			case 18:
				// Spacing is stored in twentieths of a point, for example 1.5 becomes 30.
				props.Spacing = (short)((float)value * 20f);
				break;
			case 50:
				props.Underline = (bool)value;
				break;
			case 51:
				props.Gradient = (bool)value;
				break;
			case 52:
				props.Shaded = (bool)value;
				break;
			case 53:
				props.Outlined = (bool)value;
				break;
			case 54:
				props.Rotated = (bool)value;
				break;
			case 55:
				props.Strikeout = (bool)value;
				break;
			case 58:
				props.Merged = (bool)value;
				break;
			case 59:
				props.Indented = (bool)value;
				break;
			case 60:
				props.Vertical = (bool)value;
				break;
			case 61:
				props.Text5 = (string)value;
				break;
			case 62:
				props.Rotation = (ushort)(float)value;
				break;
			case 63:
				props.Style = (byte)NamedColor.ArgbIndexOf((Color)value);
				break;
			case 67:
				BorderRecord border = new BorderRecord();
				SprmWriter.WriteBorder(border, (Border)value);
				props.Guid = border;
				break;
			case 68:
				props.Text = (string)value;
				break;
			case 69:
				props.Text4 = (string)value;
				break;
			case 70:
				props.Text2 = (string)value;
				break;
			case 71:
				props.Italic = (bool)value;
				break;
			case 72:
				// The direction value may arrive as a bool, which maps to 0 or 1, or as a raw
				// byte. Any other type is ignored.
				if (value is bool)
				{
					props.Direction = (byte)((bool)value ? 1 : 0);
				}
				if (value is byte)
				{
					props.Direction = (byte)value;
				}
				break;
			case 73:
				props.Locale = (short)value;
				break;
			case 74:
				props.FarEastLocale = (short)value;
				break;
			case 75:
				props.efg((short)value);
				break;
			case 76:
				props.FarEastLocaleDefault = (short)value;
				break;
			case 77:
				props.Priority = (short)value;
				break;
			case 78:
				props.Offset = (short)value;
				break;
			case 79:
				props.Hyphenated = (bool)value;
				break;
			case 99:
				props.Hidden = (bool)value;
				break;
			case 103:
				props.Justified = (bool)value;
				break;
			case 104:
				props.Bordered = (bool)value;
				break;
			case 105:
				props.Prompt = (bool)value;
				break;
			case 106:
				props.Visible = (bool)value;
				break;
			case 107:
				props.Rank = (int)value;
				break;
			case 108:
				props.Selected = (bool)value;
				break;
			case 109:
				props.Distributed = (bool)value;
				break;
			case 110:
				props.Distributed2 = (byte)value;
				break;
			case 111:
				props.Ordinal = (int)value;
				break;
			case 330:
				props.Protected = (bool)value;
				break;
			case 331:
				props.Angle = (short)value;
				break;
			}
		}
	}

	public CharacterSprmHelper()
	{
	}
}
