/*
 * Serializes a CharacterFormat into one XML element of run properties, writing a child element for
 * each property the format explicitly holds. Most checks go through format.HasKey with a numeric
 * key, so properties that were never set are left out rather than written with defaults. A few
 * children are driven instead by derived state, such as Bidi, the theme color, the border or the
 * shading. Element and attribute names and their namespaces are looked up by name in namespaceMap.
 * Stored XmlProps nodes are copied through in two passes: nodes containing a marker text go in the
 * middle of the block, and the rest go at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Opens one container element, writes each child in a fixed order and closes it at the end.
	/// The caller must have writer positioned where a property block may appear, and the order of
	/// the blocks below is the order in the output.
	/// </summary>
	private void WriteCharacterFormat(CharacterFormat format)
	{
		// The same key is passed to every name lookup in this method.
		int stringKey = 16;
		writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
		if (!string.IsNullOrEmpty(format.CharStyleName))
		{
			// A resolved CharStyle supplies its StyleId; otherwise the stored CharStyleName is
			// used as the id.
			string styleId = (format.CharStyle == null) ? format.CharStyleName : format.CharStyle.StyleId;
			Dictionary<string, string> styleNameIds = adit.StyleNameIds;
			// When the id appears as a value in StyleNameIds, it is replaced by the first key
			// mapped to it, in dictionary enumeration order, through a linear reverse lookup. An
			// id absent from the values is kept unchanged.
			if (styleNameIds.ContainsValue(styleId))
			{
				foreach (string key in styleNameIds.Keys)
				{
					if (styleNameIds[key] == styleId)
					{
						styleId = key;
						break;
					}
				}
			}
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			// Every occurrence of the looked-up substring is removed from the id before it is
			// written as the attribute value.
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], styleId.Replace(ColumnCollection.b("", stringKey), string.Empty));
			writer.WriteEndElement();
		}
		// WriteCharacterFormat2 runs before any flag, so its children come first in the element.
		WriteCharacterFormat2(format);
		if (format.HasKey(268))
		{
			WriteCharacterFlag(268, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(60))
		{
			WriteCharacterFlag(60, ColumnCollection.b("", stringKey), format);
		}
		// An explicit flag wins. Only when key 250 is absent and the format is both Bidi and Bold
		// is an empty element written instead.
		if (format.HasKey(250))
		{
			WriteCharacterFlag(250, ColumnCollection.b("", stringKey), format);
		}
		else if (format.Bidi && format.Bold)
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteEndElement();
		}
		if (format.HasKey(70))
		{
			WriteCharacterFlag(70, ColumnCollection.b("", stringKey), format);
		}
		// Same pattern as the block above, with key 260 and driven by Italic instead of Bold.
		if (format.HasKey(260))
		{
			WriteCharacterFlag(260, ColumnCollection.b("", stringKey), format);
		}
		else if (format.Bidi && format.Italic)
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteEndElement();
		}
		if (format.HasKey(120))
		{
			WriteCharacterFlag(120, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(110))
		{
			WriteCharacterFlag(110, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(80))
		{
			WriteCharacterFlag(80, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(300))
		{
			WriteCharacterFlag(300, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(90))
		{
			WriteCharacterFlag(90, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(100))
		{
			WriteCharacterFlag(100, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(170))
		{
			WriteCharacterFlag(170, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(180))
		{
			WriteCharacterFlag(180, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(440))
		{
			WriteCharacterFlag(440, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(132))
		{
			WriteCharacterFlag(132, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(330))
		{
			WriteCharacterFlag(330, ColumnCollection.b("", stringKey), format);
		}
		if (format.HasKey(130))
		{
			WriteCharacterFlag(130, ColumnCollection.b("", stringKey), format);
		}
		// A theme color takes precedence over an explicit TextColor. Tint is written in preference
		// to shade, so at most one of the two appears.
		if (!string.IsNullOrEmpty(format.TextThemeColor.GetThemeColorName()))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], format.TextThemeColor.GetThemeColorName());
			if (!string.IsNullOrEmpty(format.TextThemeColor.GetThemeTint()))
			{
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], format.TextThemeColor.GetThemeTint());
			}
			else if (!string.IsNullOrEmpty(format.TextThemeColor.GetThemeShade()))
			{
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], format.TextThemeColor.GetThemeShade());
			}
			writer.WriteEndElement();
		}
		else if (format.HasKey(160) || format.HasKey(89))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			if (format.TextColor == Color.Empty)
			{
				if (format.HasKey(160))
				{
					writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
				}
			}
			else
			{
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColorToHex(format.TextColor));
			}
			writer.WriteEndElement();
		}
		if (format.HasKey(150))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			// Spacing is multiplied by 20 before rounding, so 1.5 becomes 30.
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ToRoundedString(format.CharacterSpacing * 20f));
			writer.WriteEndElement();
		}
		if (format.HasKey(200))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			// Position is doubled before rounding, so 3 becomes 6.
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ToRoundedString(format.Position * 2f));
			writer.WriteEndElement();
		}
		// A TextScale of exactly 100 is skipped even when key 290 is set.
		if (format.HasKey(290) && format.TextScale != 100)
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ToRoundedString(format.TextScale));
			writer.WriteEndElement();
		}
		// First pass over XmlProps: any node whose OuterXml contains the looked-up text sets
		// hasMarkedProps. Only the element nodes among those matches are copied to the underlying
		// XmlWriter, here between the scale and the text effect. The count is read once before the
		// loop.
		bool hasMarkedProps = false;
		int propCount = format.XmlProps.Count;
		for (int i = 0; i < propCount; i++)
		{
			XmlNode propNode = format.XmlProps[i];
			if (!propNode.OuterXml.Contains(ColumnCollection.b("", stringKey)))
			{
				continue;
			}
			hasMarkedProps = true;
			if (propNode.NodeType == XmlNodeType.Element)
			{
				propNode.WriteTo(writer.GetXmlWriter());
			}
		}
		if (format.HasKey(310))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], TextEffectName(format.TextEffect));
			writer.WriteEndElement();
		}
		if (format.HasKey(770))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], EmphasisName(format.EmphasisVal));
			writer.WriteEndElement();
		}
		if (format.HasKey(220))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ToRoundedString(format.Kerning * 2f));
			writer.WriteEndElement();
		}
		if (format.HasKey(190))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			// FontSize is doubled before rounding, so 10.5 becomes 21. The Bidi size and Kerning
			// blocks use the same factor.
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ToRoundedString(format.FontSize * 2f));
			writer.WriteEndElement();
		}
		if (format.HasKey(350))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ToRoundedString(format.FontSizeBidi * 2f));
			writer.WriteEndElement();
		}
		// Highlight is skipped when the color is Color.Empty, even if the key is set.
		if (format.HasKey(20) && format.HighlightColor != Color.Empty)
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], GetColorName(format.HighlightColor));
			writer.WriteEndElement();
		}
		if (format.HasKey(140))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], GetUnderlineName(format.UnderlineStyle));
			// The underline color attribute needs both key 450 and a non-empty UnderlineColor.
			if (format.HasKey(450) && format.UnderlineColor != Color.Empty)
			{
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColorToHex(format.UnderlineColor));
			}
			writer.WriteEndElement();
		}
		// A border is written when it has a style or has been changed, so a border explicitly
		// reset to None still appears.
		if (format.Border.BorderType != BorderStyle.None || format.Border.IsChanged)
		{
			WriteBorder(format.Border, ColumnCollection.b("", stringKey), 8);
		}
		// Shading goes through WriteColors only when it differs from its default.
		if (!format.Shading.IsDefault)
		{
			WriteColors(format);
		}
		if (format.HasKey(210))
		{
			writer.WriteStartElement(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
			// Only SuperScript and SubScript get their own attribute values; every other enum
			// value falls to the default branch.
			switch (format.SubSuperScript)
			{
			case SubSuperScript.SuperScript:
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
				break;
			case SubSuperScript.SubScript:
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
				break;
			default:
				writer.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
				break;
			}
			writer.WriteEndElement();
		}
		if (format.HasKey(265))
		{
			WriteCharacterFlag(265, ColumnCollection.b("", stringKey), format);
		}
		// Either locale key triggers WriteLocaleIds, which is called once for both.
		if (format.HasKey(380) || format.HasKey(390))
		{
			WriteLocaleIds(format);
		}
		// These five writers are called for every format, after the locale ids and before any
		// revision.
		WriteLigatures(format);
		WriteNumberForm(format);
		WriteNumberSpacing(format);
		WriteStylisticSets(format);
		WriteContextualAlternates(format);
		// The revision block is written only for a changed format, after all current properties.
		if (format.IsChangedFormat)
		{
			WriteCharacterFormatRevision(format);
		}
		// Second pass: element nodes are copied at the end of the block. A node matching the
		// marker text is skipped only when the first pass found a match. If nothing matched there,
		// every element node is written here.
		int extraCount = format.XmlProps.Count;
		for (int j = 0; j < extraCount; j++)
		{
			XmlNode extraNode = format.XmlProps[j];
			if (extraNode.OuterXml.Contains(ColumnCollection.b("", stringKey)) && hasMarkedProps)
			{
				continue;
			}
			if (extraNode.NodeType == XmlNodeType.Element)
			{
				extraNode.WriteTo(writer.GetXmlWriter());
			}
		}
		// Closes the element opened at the top. Each branch above balances its own start and end,
		// so this call closes the outer element.
		writer.WriteEndElement();
	}
}
