/*
 * Serialises table row, cell and document-default formatting through the shared writer, using
 * element names from spr8412.C157 and namespaces looked up in namespaceMap under the same prefixed
 * name. Each element follows one shape: an aexu call, then optional aexr or aexs calls for its
 * values, then a matching argumentless aexs call. Opens and closes must therefore stay balanced
 * across the nested helpers. WriteRunProperties ends by calling WriteFontProperties inside its own
 * element, and WriteDocumentDefaults finishes with WriteLatentStyles and then the record writers
 * that depend on which named styles exist.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Drawing;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Writes one element keyed by C157(3337) and nests a child for each flag or property set on
	/// the format; the outer element is written even when none apply, so a format with no settings
	/// still yields an empty container.
	/// </summary>
	private void WriteRowProperties(FrameFormat2 format)
	{
		writer.aexu("w:" + spr8412.C157(3337), (string)namespaceMap["w:" + spr8412.C157(3337)]);
		if (format.ezg())
		{
			writer.aexu("w:" + spr8412.C157(952), (string)namespaceMap["w:" + spr8412.C157(952)]);
			writer.aexs();
		}
		if (format.ezi())
		{
			writer.aexu("w:" + spr8412.C157(1344), (string)namespaceMap["w:" + spr8412.C157(1344)]);
			writer.aexs();
		}
		// The test is negated: this child appears only when ezh returns false.
		if (!format.ezh())
		{
			writer.aexu("w:" + spr8412.C157(1356), (string)namespaceMap["w:" + spr8412.C157(1356)]);
			writer.aexs();
		}
		if (format.HasValue(4290))
		{
			writer.aexu("w:" + spr8412.C157(954), (string)namespaceMap["w:" + spr8412.C157(954)]);
			// The stored value is multiplied by 20 before RoundToIntegerText turns it into text,
			// so 12.5 becomes 250; the second aexr then adds the fixed C157(953) text.
			writer.aexr("w:" + spr8412.C157(954), (string)namespaceMap["w:" + spr8412.C157(954)], RoundToIntegerText(format.ezk() * 20f));
			writer.aexr("w:" + spr8412.C157(954), (string)namespaceMap["w:" + spr8412.C157(954)], "w:" + spr8412.C157(953));
			writer.aexs();
		}
		if (format.HasValue(4010))
		{
			writer.aexu("w:" + spr8412.C157(736), (string)namespaceMap["w:" + spr8412.C157(736)]);
			// Center and Right get their own values; every other alignment falls to the default
			// C157(207) value.
			switch (format.ezl())
			{
			case RowAlignment.Center:
				writer.aexs("w:" + spr8412.C157(736), "w:" + spr8412.C157(210), (string)namespaceMap["w:" + spr8412.C157(736)], "w:" + spr8412.C157(210));
				break;
			case RowAlignment.Right:
				writer.aexs("w:" + spr8412.C157(736), "w:" + spr8412.C157(211), (string)namespaceMap["w:" + spr8412.C157(736)], "w:" + spr8412.C157(211));
				break;
			default:
				writer.aexs("w:" + spr8412.C157(736), "w:" + spr8412.C157(207), (string)namespaceMap["w:" + spr8412.C157(736)], "w:" + spr8412.C157(207));
				break;
			}
			writer.aexs();
		}
		writer.aexs();
	}

	/// <summary>
	/// Writes row-level properties taken from a CellBorders object. The first two children apply
	/// only when the owner is a TableStyle2, while the rest depend only on HasValue keys. Font
	/// properties are written last, inside the same outer element, so the final aexs closes the
	/// element opened here after them.
	/// </summary>
	private void WriteRunProperties(CellBorders borders)
	{
		writer.aexu("w:" + spr8412.C157(1303), (string)namespaceMap["w:" + spr8412.C157(1303)]);
		if (borders.OwnerBase is TableStyle2 && borders.HasValue(4500))
		{
			writer.aexu("w:" + spr8412.C157(924), (string)namespaceMap["w:" + spr8412.C157(924)]);
			writer.aexs("w:" + spr8412.C157(924), "w:" + spr8412.C157(924), (string)namespaceMap["w:" + spr8412.C157(924)], borders.voc().ToString());
			writer.aexs();
		}
		if (borders.OwnerBase is TableStyle2 && borders.HasValue(4510))
		{
			writer.aexu("w:" + spr8412.C157(722), (string)namespaceMap["w:" + spr8412.C157(722)]);
			writer.aexs("w:" + spr8412.C157(722), "w:" + spr8412.C157(722), (string)namespaceMap["w:" + spr8412.C157(722)], borders.vob().ToString());
			writer.aexs();
		}
		if (borders.HasValue(4010))
		{
			writer.aexu("w:" + spr8412.C157(736), (string)namespaceMap["w:" + spr8412.C157(736)]);
			RowAlignment rowAlignment = borders.voa();
			switch (rowAlignment)
			{
			case RowAlignment.Center:
				writer.aexs("w:" + spr8412.C157(736), "w:" + spr8412.C157(210), (string)namespaceMap["w:" + spr8412.C157(736)], "w:" + spr8412.C157(210));
				break;
			case RowAlignment.Right:
				writer.aexs("w:" + spr8412.C157(736), "w:" + spr8412.C157(211), (string)namespaceMap["w:" + spr8412.C157(736)], "w:" + spr8412.C157(211));
				break;
			default:
				writer.aexs("w:" + spr8412.C157(736), "w:" + spr8412.C157(207), (string)namespaceMap["w:" + spr8412.C157(736)], "w:" + spr8412.C157(207));
				break;
			}
			writer.aexs();
		}
		if (borders.HasValue(4290))
		{
			writer.aexu("w:" + spr8412.C157(954), (string)namespaceMap["w:" + spr8412.C157(954)]);
			writer.aexr("w:" + spr8412.C157(954), (string)namespaceMap["w:" + spr8412.C157(954)], RoundToIntegerText(borders.vnz() * 20f));
			writer.aexr("w:" + spr8412.C157(954), (string)namespaceMap["w:" + spr8412.C157(954)], "w:" + spr8412.C157(953));
			writer.aexs();
		}
		if (borders.HasValue(4340))
		{
			writer.aexu("w:" + spr8412.C157(712), (string)namespaceMap["w:" + spr8412.C157(712)]);
			writer.aexr("w:" + spr8412.C157(712), (string)namespaceMap["w:" + spr8412.C157(712)], RoundToIntegerText(borders.vnu() * 20f));
			writer.aexr("w:" + spr8412.C157(712), (string)namespaceMap["w:" + spr8412.C157(712)], "w:" + spr8412.C157(711));
			writer.aexs();
		}
		// Both conditions are required: a border set reporting IsDefault is skipped even when key
		// 1 is present, and a non-default set is skipped when key 1 is absent.
		if (!borders.vnx().IsDefault && borders.HasValue(1))
		{
			writer.aexu("w:" + spr8412.C157(1056), (string)namespaceMap["w:" + spr8412.C157(1056)]);
			WriteBorders(borders.vnx(), 8);
			writer.aexs();
		}
		if (!borders.vny().IsDefault && borders.HasValue(3))
		{
			writer.aexu("w:" + spr8412.C157(975), (string)namespaceMap["w:" + spr8412.C157(975)]);
			// Padding uses the same guard as borders: a non-default vny value and key 3 must both
			// hold.
			WriteCellPadding(borders.vny());
			writer.aexs();
		}
		WriteFontProperties(borders);
		writer.aexs();
	}

	/// <summary>
	/// Returns without writing anything when none of keys 3, 4 and 5 is set, so callers need not
	/// check first.
	/// </summary>
	private void WriteBorderProperties(CellFormatSettings settings)
	{
		if (!settings.HasValue(3) && !settings.HasValue(4) && !settings.HasValue(5))
		{
			return;
		}
		writer.aexu("w:" + spr8412.C157(1331), (string)namespaceMap["w:" + spr8412.C157(1331)]);
		// The texture value is written as soon as the element opens, even if neither colour is
		// set.
		string value2 = GetTextureValue(settings.Texture());
		writer.aexs("w:" + spr8412.C157(1331), "w:" + spr8412.C157(1331), (string)namespaceMap["w:" + spr8412.C157(1331)], value2);
		// An empty foreground colour normally produces no value; only when key 4 is present is the
		// fixed C157(192) value written in its place. A non-empty colour goes through ColorToHex.
		if (settings.ForegroundColor() == Color.Empty)
		{
			if (settings.HasKey(4))
			{
				writer.aexr("w:" + spr8412.C157(1331), (string)namespaceMap["w:" + spr8412.C157(1331)], "w:" + spr8412.C157(192));
			}
		}
		else
		{
			string value = ColorToHex(settings.ForegroundColor());
			writer.aexr("w:" + spr8412.C157(1331), (string)namespaceMap["w:" + spr8412.C157(1331)], value);
		}
		// Same rule for the background, gated on key 3 rather than key 4.
		if (settings.BackgroundColor() == Color.Empty)
		{
			if (settings.HasKey(3))
			{
				writer.aexr("w:" + spr8412.C157(1331), (string)namespaceMap["w:" + spr8412.C157(1331)], "w:" + spr8412.C157(192));
			}
		}
		else
		{
			writer.aexr("w:" + spr8412.C157(1331), (string)namespaceMap["w:" + spr8412.C157(1331)], ColorToHex(settings.BackgroundColor()));
		}
		writer.aexs();
	}

	/// <summary>
	/// Mirrors WriteBorderProperties for a CellBorders, with keys 108, 110 and 111 deciding whether
	/// anything is written; vnt is paired with key 111 and vns with key 108 for the empty-colour
	/// fallback.
	/// </summary>
	private void WriteFontProperties(CellBorders borders)
	{
		if (!borders.HasValue(108) && !borders.HasValue(111) && !borders.HasValue(110))
		{
			return;
		}
		writer.aexu("w:" + spr8412.C157(534), (string)namespaceMap["w:" + spr8412.C157(534)]);
		string value2 = GetTextureValue(borders.vnv());
		writer.aexs("w:" + spr8412.C157(534), "w:" + spr8412.C157(534), (string)namespaceMap["w:" + spr8412.C157(534)], value2);
		if (borders.vnt() == Color.Empty)
		{
			if (borders.HasKey(111))
			{
				writer.aexr("w:" + spr8412.C157(534), (string)namespaceMap["w:" + spr8412.C157(534)], "w:" + spr8412.C157(192));
			}
		}
		else
		{
			string value = ColorToHex(borders.vnt());
			writer.aexr("w:" + spr8412.C157(534), (string)namespaceMap["w:" + spr8412.C157(534)], value);
		}
		if (borders.vns() == Color.Empty)
		{
			if (borders.HasKey(108))
			{
				writer.aexr("w:" + spr8412.C157(534), (string)namespaceMap["w:" + spr8412.C157(534)], "w:" + spr8412.C157(192));
			}
		}
		else
		{
			writer.aexr("w:" + spr8412.C157(534), (string)namespaceMap["w:" + spr8412.C157(534)], ColorToHex(borders.vns()));
		}
		writer.aexs();
	}

	/// <summary>
	/// LatentStyles takes priority and is written straight to the writer returned by aexq;
	/// LatentStyles2010 is used only when the first is null, and when both are null nothing is
	/// written.
	/// </summary>
	private void WriteLatentStyles()
	{
		if (document.LatentStyles != null)
		{
			document.LatentStyles.WriteTo(writer.aexq());
			return;
		}
		if (document.LatentStyles2010 != null)
		{
			WriteXmlFromStream(document.LatentStyles2010);
		}
	}

	private void WriteDocumentDefaults()
	{
		writer.aexu("w:" + spr8412.C157(1471), (string)namespaceMap["w:" + spr8412.C157(1471)]);
		writer.aexu("w:" + spr8412.C157(1470), (string)namespaceMap["w:" + spr8412.C157(1470)]);
		// An explicit DefCharFormat replaces everything built in the else branch; the standard
		// font names and style font sizes are consulted only when it is null.
		if (document.DefCharFormat != null)
		{
			WriteCharacterProperties(document.DefCharFormat);
		}
		else
		{
			writer.aexu("w:" + spr8412.C157(1303), (string)namespaceMap["w:" + spr8412.C157(1303)]);
			// The font child is opened only if at least one of the four names is non-empty, and
			// each name becomes a separate value only when it is itself non-empty.
			if (!string.IsNullOrEmpty(document.StandardAsciiFont) || !string.IsNullOrEmpty(document.StandardFarEastFont) || !string.IsNullOrEmpty(document.StandardNonFarEastFont) || !string.IsNullOrEmpty(document.StandardBidiFont))
			{
				writer.aexu("w:" + spr8412.C157(276), (string)namespaceMap["w:" + spr8412.C157(276)]);
				if (!string.IsNullOrEmpty(document.StandardAsciiFont))
				{
					writer.aexr("w:" + spr8412.C157(270), (string)namespaceMap["w:" + spr8412.C157(270)], document.StandardAsciiFont);
				}
				if (!string.IsNullOrEmpty(document.StandardFarEastFont))
				{
					writer.aexr("w:" + spr8412.C157(271), (string)namespaceMap["w:" + spr8412.C157(271)], document.StandardFarEastFont);
				}
				if (!string.IsNullOrEmpty(document.StandardNonFarEastFont))
				{
					writer.aexr("w:" + spr8412.C157(272), (string)namespaceMap["w:" + spr8412.C157(272)], document.StandardNonFarEastFont);
				}
				if (!string.IsNullOrEmpty(document.StandardBidiFont))
				{
					writer.aexr("w:" + spr8412.C157(273), (string)namespaceMap["w:" + spr8412.C157(273)], document.StandardBidiFont);
				}
				writer.aexs();
			}
			// A size of zero is treated as absent and skipped. Nonzero sizes are doubled before
			// writing, so 10.5 is written as 21 and 11 as 22.
			float fontSize = GetStyleFontSize(document, 190);
			if (fontSize != 0f)
			{
				writer.aexu("w:" + spr8412.C157(1575), (string)namespaceMap["w:" + spr8412.C157(1575)]);
				writer.aexr("w:" + spr8412.C157(1575), (string)namespaceMap["w:" + spr8412.C157(1575)], (fontSize * 2f).ToString());
				writer.aexs();
			}
			fontSize = GetStyleFontSize(document, 350);
			if (fontSize != 0f)
			{
				writer.aexu("w:" + spr8412.C157(1576), (string)namespaceMap["w:" + spr8412.C157(1576)]);
				writer.aexr("w:" + spr8412.C157(1576), (string)namespaceMap["w:" + spr8412.C157(1576)], (fontSize * 2f).ToString());
				writer.aexs();
			}
			writer.aexs();
		}
		// Closes the character-defaults element; the paragraph-defaults element that follows is
		// written even when bev is null, leaving it empty.
		writer.aexs();
		writer.aexu("w:" + spr8412.C157(1473), (string)namespaceMap["w:" + spr8412.C157(1473)]);
		if (document.bev != null)
		{
			writer.aexu("w:" + spr8412.C157(1572), (string)namespaceMap["w:" + spr8412.C157(1572)]);
			WriteParagraphFormat(document.bev, null);
			writer.aexs();
		}
		writer.aexs();
		// Two closes in a row: first the paragraph-defaults element, then the outermost element
		// opened at the start of the method.
		writer.aexs();
		WriteLatentStyles();
		// Count is checked first, so an empty style collection writes bookmarks without searching;
		// otherwise they are written only when no style named C157(1480) is found.
		if (document.Styles.Count == 0 || document.Styles.FindByName(spr8412.C157(1480)) == null)
		{
			WriteBookmarks();
		}
		if (!HasTableStyle())
		{
			WriteFooterRecords();
		}
		// Body records are written only when neither of the two names is present; one match is
		// enough to skip them, and the header records below follow the same rule with their own
		// pair of names.
		if (document.Styles.FindByName(spr8412.C157(1481)) == null && document.Styles.FindByName(spr8412.C157(1482)) == null)
		{
			WriteBodyRecords();
		}
		if (document.Styles.FindByName(spr8412.C157(1483)) == null && document.Styles.FindByName(spr8412.C157(1484)) == null)
		{
			WriteHeaderRecords();
		}
	}
}
