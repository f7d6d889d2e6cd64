/*
 * Reads web settings, nested div containers and theme data from XML into the shared `document`,
 * using the `attributeDefaults` table to supply the second argument of `GetAttribute` calls (the
 * namespace URI in `XmlReader`'s two-string overload). `ReadWebSettings` dispatches on each
 * element's local name and hands each div tree built by the recursive `ReadDiv` to a collection on
 * `document.WebSettings`. `ReadThemePart` ensures `document.Themes` exists, then runs theme
 * loaders that each rewind the stream to position 0 and open a fresh `XmlReader`, so the theme
 * stream must be seekable. The loaders fill the `majorFont` and `currentStyle` fields and the
 * color maps.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlReader : IDisposable
{
	private void ReadWebSettings(XmlReader reader, string endElementName)
	{
		// Advances one node per pass with the `Read` at the bottom, stopping only when the reader
		// sits on a node whose local name equals `endElementName`.
		while (reader.LocalName != endElementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					ReadToElement(reader, WelriTec.Collections.ColumnCollection.b("", 4), WelriTec.Collections.ColumnCollection.b("", 4));
					document.WebSettings.ᜁ().ᜀ(ReadDiv(reader, 0));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜁ().ᜀ(ReadDiv(reader, 0));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜄ(ReadFlagElement(reader));
					// After the flag element is read, this walks the current node's attributes and
					// parses only the one whose local name matches.
					while (reader.MoveToNextAttribute())
					{
						if (reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 4))
						{
							document.WebSettings.ᜀ(ParseWebTarget(reader.Value));
						}
					}
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜅ(ReadFlagElement(reader));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜂ(ReadFlagElement(reader));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜁ(ReadFlagElement(reader));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜃ(ReadFlagElement(reader));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜀ(ReadFlagElement(reader));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					document.WebSettings.ᜁ(ReadIntAttribute(reader, 0));
				}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
				{
					// The raw attribute string is converted by the string overload of
					// `WebSettings.ᜀ`, and that result is stored through another `ᜀ` overload.
					document.WebSettings.ᜀ(document.WebSettings.ᜀ(reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 4), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 4)])));
				}
			}
			reader.Read();
		}
	}
	
	/// <summary>
	/// Matching is exact and case-sensitive, so any other spelling, an empty string or null yields
	/// `WebTarget.None`.
	/// </summary>
	private WelriTec.WebTarget ParseWebTarget(string value)
	{
		if (value == "Html4PlusCss1")
		{
			return WelriTec.WebTarget.Html4PlusCss1;
		}else if (value == "Html4PlusCss2")
		{
			return WelriTec.WebTarget.Html4PlusCss2;
		}else if (value == "XhtmlPlusCss1")
		{
			return WelriTec.WebTarget.XhtmlPlusCss1;
		}else if (value == "XhtmlPlusCss2")
		{
			return WelriTec.WebTarget.XhtmlPlusCss2;
		}else
		{
			return WelriTec.WebTarget.None;
		}
		
	}
	
	/// <summary>
	/// Builds one container from the element under the reader and returns it without storing it, so
	/// the caller must add it; nested children are added here, each tagged with this container's id
	/// as its parent.
	/// </summary>
	private ContainerState ReadDiv(XmlReader reader, int parentId)
	{
		// `float.MaxValue` serves as a "no value" marker, so a side whose read returns it keeps
		// its existing margin.
		float value = float.MaxValue;
		string divName = reader.LocalName;
		ContainerState div = new ContainerState(document);
		// `int.Parse` throws if the id attribute is absent (null) or not an integer, so every div
		// element must carry a numeric id.
		div.ᜀ(int.Parse(reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 4), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 4)])));
		div.ᜁ(parentId);
		reader.Read();
		// Loops while on an element other than the div's own name, so reaching the div's end tag
		// or a non-element node ends the scan.
		while (reader.NodeType == XmlNodeType.Element && reader.LocalName != divName)
		{
			string name = reader.LocalName;
			if (name == WelriTec.Collections.ColumnCollection.b("", 4))
			{
				value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 4), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 4)]);
				if (value != float.MaxValue)
				{
					div.ᜄ().Left = value;
				}
			}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
			{
				value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 4), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 4)]);
				if (value != float.MaxValue)
				{
					div.ᜄ().Right = value;
				}
			}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
			{
				value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 4), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 4)]);
				if (value != float.MaxValue)
				{
					div.ᜄ().Top = value;
				}
			}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
			{
				value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 4), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 4)]);
				if (value != float.MaxValue)
				{
					div.ᜄ().Bottom = value;
				}
			}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
			{
				ReadBorderSides(reader, div.ᜂ());
			}else if (name == WelriTec.Collections.ColumnCollection.b("", 4))
			{
				string childrenName = reader.LocalName;
				reader.Read();
				// Each child is read recursively with this div's id as `parentId`; `Read` plus
				// `SkipToElement` then step past it to the next sibling element.
				while (reader.NodeType == XmlNodeType.Element && reader.LocalName != childrenName)
				{
					document.WebSettings.ᜁ().ᜀ(ReadDiv(reader, div.ᜆ()));
					reader.Read();
					SkipToElement(reader);
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
		return div;
	}
	
	private void ReadThemePart(Stream stream)
	{
		// This reader is used only to push the namespace; the loaders below each open their own
		// reader on the rewound stream.
		XmlReader reader = XmlReader.Create(stream);
		PushNamespace(reader, WelriTec.Collections.ColumnCollection.b("", 7));
		if (document.Themes == null)
		{
			document.Themes = new sprἃ(document);
		}
		// Called first with `true` for `majorFont` and then with `false` for `currentStyle`; each
		// call rewinds the stream itself, so the order of the loaders does not depend on where the
		// previous one stopped.
		majorFont = ReadThemeFontName(stream, true);
		currentStyle = ReadThemeFontName(stream, false);
		LoadColorScheme(stream);
		LoadThemes(stream);
		LoadThemeParts(stream);
		PopNamespace();
	}
	
	/// <summary>
	/// Unmatched values, including null, fall back to `TextAlignment.Auto`.
	/// </summary>
	private WelriTec.Documents.TextAlignment ParseTextAlignment(string value)
	{
		if (value == WelriTec.Collections.ColumnCollection.b("", 6))
		{
			return WelriTec.Documents.TextAlignment.Top;
		}else if (value == WelriTec.Collections.ColumnCollection.b("", 6))
		{
			return WelriTec.Documents.TextAlignment.Baseline;
		}else if (value == WelriTec.Collections.ColumnCollection.b("", 6))
		{
			return WelriTec.Documents.TextAlignment.Bottom;
		}else if (value == WelriTec.Collections.ColumnCollection.b("", 6))
		{
			return WelriTec.Documents.TextAlignment.Center;
		}else
		{
			return WelriTec.Documents.TextAlignment.Auto;
		}
		
	}
	
	private string ReadThemeFontName(Stream stream, bool major)
	{
		string elementName;
		if (major)
		{
			elementName = WelriTec.Collections.ColumnCollection.b("", 17);
		}
		else 
		{
			elementName = WelriTec.Collections.ColumnCollection.b("", 17);
		}
		stream.Position = 0;
		XmlReader reader = XmlReader.Create(stream);
		// If the section is missing, the reader ends at EOF and null is returned.
		ReadToElement(reader, elementName, WelriTec.Collections.ColumnCollection.b("", 17));
		if (reader.EOF)
		{
			return null;
		}
		// Scans every later node, not just direct children, and returns the first matching node
		// that carries the typeface attribute, rewinding the stream only on that success path.
		while (reader.Read())
		{
			if (reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 17))
			{
				string typeface = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 17));
				if (typeface != null)
				{
					stream.Position = 0;
					return typeface;
				}
			}
		}
		return null;
	}
	
	private void LoadColorScheme(Stream stream)
	{
		if (document.Themes == null)
		{
			document.Themes = new sprἃ(document);
		}
		string schemeName = WelriTec.Collections.ColumnCollection.b("", 10);
		stream.Position = 0;
		XmlReader reader = XmlReader.Create(stream);
		ReadToElement(reader, schemeName, WelriTec.Collections.ColumnCollection.b("", 10));
		if (reader.EOF)
		{
			return;
		}
		reader.Read();
		SkipToElement(reader);
		// Outer loop visits each color-role element of the scheme, with `colorName` as the role's
		// element name; the inner loop reads the color definitions nested under that role.
		while (reader.NodeType == XmlNodeType.Element && reader.LocalName != WelriTec.Collections.ColumnCollection.b("", 10))
		{
			string colorName = reader.LocalName;
			reader.Read();
			SkipToElement(reader);
			while (reader.NodeType == XmlNodeType.Element && reader.LocalName != colorName)
			{
				ThemeColor color = new ThemeColor();
				string name = reader.LocalName;
				if (name == WelriTec.Collections.ColumnCollection.b("", 10))
				{
					string lastColor = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 10));
					string value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 10));
					// `ColorScheme` keeps the first mapping for a key, so a later duplicate does
					// not replace an earlier one. A system color adds two entries: its value
					// attribute and its role name, both mapped to the `lastColor` hex.
					if (!document.ColorScheme.ContainsKey(value) && value != null)
					{
						document.ColorScheme.Add(value, lastColor);
					}
					if (!document.ColorScheme.ContainsKey(colorName))
					{
						document.ColorScheme.Add(colorName, lastColor);
					}
					color.ThemeType = WelriTec.ThemeColorTypes.sysClr;
					color.Name = colorName;
					color.Text = value;
					color.Hex = lastColor;
					// `Themes.ᜅ()` keeps the last mapping for a key, overwriting any earlier
					// color. System colors are keyed by their value text, while RGB colors (below)
					// are keyed by the role name.
					if (document.Themes.ᜅ().ContainsKey(color.Text))
					{
						document.Themes.ᜅ()[color.Text] = color;
					}
					else 
					{
						document.Themes.ᜅ().Add(color.Text, color);
					}
				}
				else if (name == WelriTec.Collections.ColumnCollection.b("", 10))
				{
					string hex = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 10));
					if (!document.ColorScheme.ContainsKey(colorName))
					{
						document.ColorScheme.Add(colorName, hex);
					}
					color.ThemeType = WelriTec.ThemeColorTypes.srgbClr;
					color.Name = colorName;
					color.Hex = hex;
					if (document.Themes.ᜅ().ContainsKey(color.Name))
					{
						document.Themes.ᜅ()[color.Name] = color;
					}
					else 
					{
						document.Themes.ᜅ().Add(color.Name, color);
					}
				}
				// Advance to the next definition element; when the role's end tag is reached the
				// inner loop exits and the outer loop steps to the next role.
				reader.Read();
				SkipToElement(reader);
			}
			reader.Read();
			SkipToElement(reader);
		}
	}
}
