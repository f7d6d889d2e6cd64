/*
 * Builds a text style from a config node's attributes and maps requested font names to an
 * installed family, to loaded font bytes or to a fallback path. ParseTextState fills a TextStyle2
 * or creates one. It passes font names to ResolveFontName, sizes and spacings to ResolveLength and
 * colors to ParseColor, then picks the rendering mode from which colors were set. ResolveFontName
 * tries installed families first, then a constructed Font, then the current node's font
 * descriptors, and stores any loaded bytes in FontDataByName for later calls. Both methods catch
 * every exception and return a default instead.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

internal partial class SvgShapeConverter
{
	/// <summary>
	/// Changes and returns the style passed in, or a new one when it is null; any exception throws
	/// away the partial work and returns a fresh default TextStyle2, so the caller's style is not
	/// returned on failure.
	/// </summary>
	internal TextStyle2 ParseTextState(ConfigNode node, TextStyle2 style, SizeF viewport)
	{
		TextStyle2 result;
		try
		{
			// These flags are set only when a non-empty color is parsed; if neither is set, Mode
			// keeps whatever value the style already had.
			bool strokeSet = false;
			bool fillSet = false;
			if (style == null)
			{
				style = new TextStyle2();
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				this.NormalizeText(node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString());
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				string text = node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString();
				if (text.Equals("BT"))
				{
					style.HasOutline = true;
				}
				if (text.Equals("ET"))
				{
					style.HasShadow = true;
				}
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				style.FontName = this.ResolveFontName(node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString());
			}
			else
			{
				// When the attribute is absent the font name is cleared rather than kept from the
				// incoming style.
				style.FontName = "";
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				style.FontSize = this.ResolveLength(node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString(), "", node);
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				if (node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString().Equals("w"))
				{
					style.IsHidden = true;
				}
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				string text = node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString();
				if (text.Equals("Tc") || text.Equals("") || text.Equals("") || text.Equals("") || text.Equals("") || text.Equals("") || text.Equals(""))
				{
					style.IsBold = true;
				}
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				style.CharSpacing = this.ResolveLength(node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString(), "", node);
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				string text = node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString();
				// An empty value leaves the earlier FillColor and leaves the flag false.
				if (text != "")
				{
					fillSet = true;
					style.FillColor = this.ParseColor(text);
				}
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				string text = node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString();
				if (text != "")
				{
					strokeSet = true;
					style.StrokeColor = this.ParseColor(text);
				}
			}
			// Both colors give FillStrokeText; exactly one gives the single mode assigned in the
			// matching branch below.
			if (strokeSet && fillSet)
			{
				style.Mode = TextStyle2.RenderingMode.FillStrokeText;
			}
			else if (strokeSet)
			{
				style.Mode = TextStyle2.RenderingMode.FillText;
			}
			else if (fillSet)
			{
				style.Mode = TextStyle2.RenderingMode.StrokeText;
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				string text = node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString();
				if (text == "DP")
				{
					style.IsFilled = true;
				}
				if (text == "BMC")
				{
					style.IsStroked = true;
				}
				if (text == "BDC")
				{
					style.IsClipped = true;
				}
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				style.WordSpacing = this.ResolveLength(node.Attributes["5f4f953832706069c615c38d3d5ac4e2"].ToString(), "", node);
			}
			if (node.Attributes.ContainsKey("16b6738dd4703ddcedf49f71ab4e3087"))
			{
				// The cast means a non-string attribute value throws, and the outer catch then
				// returns a default style.
				Match match = this.TokenPattern.Match((string)node.Attributes["5f4f953832706069c615c38d3d5ac4e2"]);
				if (match.Success)
				{
					// Only the first capture of each group is read; this block runs last, so
					// values from the matched token override those set from the separate
					// attributes above.
					CaptureCollection captures = match.Groups["16b6738dd4703ddcedf49f71ab4e3087"].Captures;
					if (captures.Count > 0 && captures[0].Value == "")
					{
						style.IsHidden = true;
					}
					captures = match.Groups["16b6738dd4703ddcedf49f71ab4e3087"].Captures;
					if (captures.Count > 0)
					{
						string value = captures[0].Value;
						if (value.Equals("") || value.Equals("") || value.Equals("") || value.Equals("") || value.Equals("") || value.Equals(""))
						{
							style.IsBold = true;
						}
					}
					captures = match.Groups["16b6738dd4703ddcedf49f71ab4e3087"].Captures;
					if (captures.Count > 0)
					{
						style.FontSize = this.ResolveLength(captures[0].Value, "", node);
					}
					captures = match.Groups["16b6738dd4703ddcedf49f71ab4e3087"].Captures;
					if (captures.Count > 0)
					{
						// Trailing commas and semicolons are trimmed, so "Arial;" becomes "Arial".
						style.FontName = captures[0].Value.TrimEnd(new char[]
						{
							',',
							';'
						});
					}
				}
			}
			result = style;
		}
		catch (Exception)
		{
			result = new TextStyle2();
		}
		return result;
	}

	/// <summary>
	/// Returns the result of the first strategy that succeeds and falls back to CurrentPath when
	/// none does or when anything throws.
	/// </summary>
	internal string ResolveFontName(string name)
	{
		string text;
		try
		{
			// Each comma-separated candidate is checked against every installed family in turn, so
			// the order of the candidates sets their priority.
			string[] array = name.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string candidate = array[i];
				FontFamily[] families = FontFamily.Families;
				int j = 0;
				while (j < families.Length)
				{
					FontFamily fontFamily = families[j];
					if (GeneralUtils.ContainsText(fontFamily.Name, candidate, true))
					{
						return fontFamily.Name;
					}
					j++;
				}
			}
			// System.Drawing silently substitutes a default family for unknown names, so this font
			// is accepted only if the whole requested name appears in the resolved name.
			Font font = new Font(name, this.Height);
			if (font.Name.IndexOf(name, StringComparison.CurrentCultureIgnoreCase) > -1)
			{
				return font.Name;
			}
			if (this.CurrentNode != null)
			{
				foreach (IFontDescriptor descriptor in this.CurrentNode.Notes)
				{
					// Only descriptors whose family name exactly equals the requested name are
					// searched.
					if (!(descriptor.GetFamilyName() == name))
					{
						continue;
					}
					foreach (ElementOptions option in descriptor.GetElementOptions())
					{
						try
						{
							// Enabled options are tried as system fonts; other options load font
							// bytes through the Resolver.
							if (option.Enabled())
							{
								Font optionFont = new Font(option.Label(), this.Height);
								if (optionFont.Name.IndexOf(name, StringComparison.CurrentCultureIgnoreCase) > -1)
								{
									return optionFont.Name;
								}
							}
							else
							{
								DocumentSource source = this.Resolver.ResolveSource(this, new FontSpec(option.Label()));
								byte[] buffer;
								// Options with this description hold compressed data, which is
								// inflated first; GetBuffer returns the stream's whole backing
								// array, which may be longer than the bytes written.
								if (option.Description().ToLower() == "myriad mm")
								{
									StreamInflater inflater = new StreamInflater();
									MemoryStream memoryStream = new MemoryStream();
									inflater.Inflate(new MemoryStream(source.GetBytes()), memoryStream);
									buffer = memoryStream.GetBuffer();
								}
								else
								{
									buffer = source.GetBytes();
								}
								// Add throws if the name is already present, and the empty catch
								// then moves on to the next option.
								this.FontDataByName.Add(name, buffer);
								return name;
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			// Covers names whose bytes were loaded by an earlier call.
			if (this.FontDataByName.ContainsKey(name))
			{
				return name;
			}
			if (font != null && !string.IsNullOrEmpty(font.Name))
			{
				return font.Name;
			}
			text = this.CurrentPath;
		}
		catch (Exception)
		{
			text = this.CurrentPath;
		}
		return text;
	}

	/// <summary>
	/// Removes every '#' and then one trailing uppercase D: "#Foo#D" becomes "FooD" and then "Foo".
	/// </summary>
	private string UnescapeName(string value)
	{
		string text = value.Replace("#", "");
		if (text.Length > 0 && text[0] == '#')
		{
			text = text.Remove(0, 1);
		}
		if (text.EndsWith("D"))
		{
			text = text.Substring(0, text.Length - 1);
		}
		return text;
	}
}
