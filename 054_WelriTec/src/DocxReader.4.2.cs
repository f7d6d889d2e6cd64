/*
 * Reads parts of a word-processing package into the document model. Two helpers map fixed strings
 * to WebTarget and TextAlignment values. ReadMeasure builds a measure object from an element and
 * recurses into frameset children. LoadThemes reads a theme stream in several passes: font names,
 * color scheme, line and effect styles, and the bg1 node. Each pass rewinds the stream to position
 * 0 and opens its own XmlReader, so the stream must be seekable. Each pass also creates
 * document.Themes if it is still null.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Matching is exact and case-sensitive; any other string, including null, falls through to
	/// WebTarget.None.
	/// </summary>
	private WebTarget ParseWebTarget(string A_0)
	{
		switch (A_0)
		{
		case "Html4 + CSS1":
			return WebTarget.Html4PlusCss1;
		case "Html4 + CSS2":
			return WebTarget.Html4PlusCss2;
		case "Xhtml + CSS1":
			return WebTarget.XhtmlPlusCss1;
		case "Xhtml + CSS2":
			return WebTarget.XhtmlPlusCss2;
		default:
			return WebTarget.None;
		}
	}

	/// <summary>
	/// A_1 is passed unchanged to the new object. int.Parse throws if the id attribute is missing
	/// or not numeric.
	/// </summary>
	private spr᳢ ReadMeasure(XmlReader A_0, int A_1)
	{
		// float.MaxValue marks a side value that could not be read; such sides are left unchanged.
		float num = float.MaxValue;
		string A_2 = A_0.LocalName;
		spr᳢ spr = new spr᳢(this.document);
		spr.ᜀ(int.Parse(A_0.GetAttribute("id", this.attributeNames["id"])));
		spr.ᜁ(A_1);
		A_0.Read();
		// The loop ends at the first non-element node, such as the closing tag, or at a nested
		// element with the same name as the one being read.
		while (A_0.NodeType == XmlNodeType.Element && A_0.LocalName != A_2)
		{
			switch (A_0.LocalName)
			{
			case "left":
				num = this.GetTwipsAttribute(A_0, "id", this.attributeNames["id"]);
				if (num != float.MaxValue)
				{
					spr.ᜄ().Left = num;
				}
				break;
			case "right":
				num = this.GetTwipsAttribute(A_0, "id", this.attributeNames["id"]);
				if (num != float.MaxValue)
				{
					spr.ᜄ().Right = num;
				}
				break;
			case "top":
				num = this.GetTwipsAttribute(A_0, "id", this.attributeNames["id"]);
				if (num != float.MaxValue)
				{
					spr.ᜄ().Top = num;
				}
				break;
			case "bottom":
				num = this.GetTwipsAttribute(A_0, "id", this.attributeNames["id"]);
				if (num != float.MaxValue)
				{
					spr.ᜄ().Bottom = num;
				}
				break;
			case "borders":
				this.ReadBorderElements(A_0, spr.ᜂ());
				break;
			case "frameset":
			{
				// Each child of a frameset is read by a recursive call and added to the document's
				// web settings, so nested framesets produce nested measure objects.
				string text = A_0.LocalName;
				A_0.Read();
				while (A_0.NodeType == XmlNodeType.Element && A_0.LocalName != text)
				{
					this.document.WebSettings.ᜁ().ᜀ(this.ReadMeasure(A_0, spr.ᜆ()));
					A_0.Read();
					this.SkipWhitespace(A_0);
				}
				break;
			}
			}
			// After each child, step forward and skip whitespace so the loop test sees the next
			// element or the end tag.
			A_0.Read();
			this.SkipWhitespace(A_0);
		}
		return spr;
	}

	/// <summary>
	/// The reader created here is used only for the namespace push; every helper below opens its
	/// own reader on the same stream.
	/// </summary>
	private void LoadThemes(Stream A_0)
	{
		XmlReader xmlReader = XmlReader.Create(A_0);
		this.PushNamespace(xmlReader, "themes");
		if (this.document.Themes == null)
		{
			this.document.Themes = new ThemeSet(this.document);
		}
		this.majorFontName = this.ReadThemeFontName(A_0, true);
		this.currentHref = this.ReadThemeFontName(A_0, false);
		this.ReadColorScheme(A_0);
		this.ReadFormatScheme(A_0);
		this.ReadThemeStreams(A_0);
		this.PopNamespace();
	}

	/// <summary>
	/// Unrecognized values, including null, give TextAlignment.Auto.
	/// </summary>
	private TextAlignment ParseTextAlignment(string A_0)
	{
		switch (A_0)
		{
		case "top":
			return TextAlignment.Top;
		case "baseline":
			return TextAlignment.Baseline;
		case "bottom":
			return TextAlignment.Bottom;
		case "center":
			return TextAlignment.Center;
		default:
			return TextAlignment.Auto;
		}
	}

	/// <summary>
	/// A_1 selects majorFont or minorFont as the element to seek. The result is null if the reader
	/// reaches the end without finding a typeface.
	/// </summary>
	private string ReadThemeFontName(Stream A_0, bool A_1)
	{
		string a_ = A_1 ? "majorFont" : "minorFont";
		A_0.Position = 0L;
		XmlReader A_2 = XmlReader.Create(A_0);
		this.SeekElement(A_2, a_, "fonts");
		while (!A_2.EOF)
		{
			if (!A_2.Read())
			{
				return null;
			}
			if (A_2.LocalName == "majorFont")
			{
				string text = A_2.GetAttribute("typeface");
				if (text != null)
				{
					A_0.Position = 0L;
					return text;
				}
			}
		}
		return null;
	}

	private void ReadColorScheme(Stream A_0)
	{
		if (this.document.Themes == null)
		{
			this.document.Themes = new ThemeSet(this.document);
		}
		// ColorScheme keeps the first value for a name, because Add runs only when the key is
		// missing, while the theme dictionary keeps the last. For example, two dk1 entries leave
		// the first val in ColorScheme and the second in Themes.
		string a_ = "clrScheme";
		A_0.Position = 0L;
		XmlReader A_ = XmlReader.Create(A_0);
		this.SeekElement(A_, a_, "themeElements");
		if (A_.EOF)
		{
			return;
		}
		A_.Read();
		this.SkipWhitespace(A_);
		// The outer loop walks each named slot under clrScheme; the inner loop reads the color
		// elements inside that slot.
		while (A_.NodeType == XmlNodeType.Element && A_.LocalName != "clrScheme")
		{
			string text = A_.LocalName;
			A_.Read();
			this.SkipWhitespace(A_);
			while (A_.NodeType == XmlNodeType.Element && A_.LocalName != text)
			{
				ThemeColor spr = new ThemeColor();
				string text2 = A_.LocalName;
				if (text2 == "sysClr")
				{
					string value = A_.GetAttribute("val");
					string lastColor = A_.GetAttribute("lastClr");
					// For sysClr, the lastClr value is also registered as a ColorScheme key that
					// maps to val.
					if (lastColor != null && !this.document.ColorScheme.ContainsKey(lastColor))
					{
						this.document.ColorScheme.Add(lastColor, value);
					}
					if (!this.document.ColorScheme.ContainsKey(text))
					{
						this.document.ColorScheme.Add(text, value);
					}
					spr.ᜀ(ThemeColorTypes.sysClr);
					spr.ᜄ(text);
					spr.ᜃ(lastColor);
					spr.ᜅ(value);
					if (this.document.Themes.ᜅ().ContainsKey(spr.ᜁ()))
					{
						this.document.Themes.ᜅ()[spr.ᜁ()] = spr;
					}
					else
					{
						this.document.Themes.ᜅ().Add(spr.ᜁ(), spr);
					}
				}
				else if (text2 == "srgbClr")
				{
					string rgbValue = A_.GetAttribute("val");
					if (!this.document.ColorScheme.ContainsKey(text))
					{
						this.document.ColorScheme.Add(text, rgbValue);
					}
					spr.ᜀ(ThemeColorTypes.srgbClr);
					spr.ᜄ(text);
					spr.ᜅ(rgbValue);
					if (this.document.Themes.ᜅ().ContainsKey(spr.ᜄ()))
					{
						this.document.Themes.ᜅ()[spr.ᜄ()] = spr;
					}
					else
					{
						this.document.Themes.ᜅ().Add(spr.ᜄ(), spr);
					}
				}
				A_.Read();
				this.SkipWhitespace(A_);
			}
			A_.Read();
			this.SkipWhitespace(A_);
		}
	}

	private void ReadFormatScheme(Stream A_0)
	{
		if (this.document.Themes == null)
		{
			this.document.Themes = new ThemeSet(this.document);
		}
		string A_2 = "ln";
		A_0.Position = 0L;
		XmlReader A_ = XmlReader.Create(A_0);
		this.SeekElement(A_, A_2, "lnStyleLst");
		if (A_.EOF)
		{
			return;
		}
		bool flag = false;
		A_.Read();
		this.SkipWhitespace(A_);
		while (A_.NodeType == XmlNodeType.Element && A_.LocalName != "lnStyleLst")
		{
			// After a captured ln or effectStyle node, the explicit Read is skipped; any other
			// element is stepped past with one Read.
			flag = false;
			string text = A_.LocalName;
			if (text == "ln")
			{
				MemoryStream memoryStream = this.CaptureNode(A_);
				this.LoadThemes(memoryStream, true);
				flag = true;
			}
			else if (text == "effectStyle")
			{
				MemoryStream memoryStream2 = this.CaptureNode(A_);
				this.LoadThemes(memoryStream2, false);
				flag = true;
			}
			if (!flag)
			{
				A_.Read();
			}
			this.SkipWhitespace(A_);
		}
	}

	/// <summary>
	/// The captured bg1 node replaces any stream already stored under that key; if no bg1 is found,
	/// nothing is stored.
	/// </summary>
	private void ReadThemeStreams(Stream A_0)
	{
		if (this.document.Themes == null)
		{
			this.document.Themes = new ThemeSet(this.document);
		}
		string key = "bg1";
		A_0.Position = 0L;
		XmlReader A_ = XmlReader.Create(A_0);
		this.SeekElement(A_, key, "themeElements");
		if (A_.EOF)
		{
			return;
		}
		MemoryStream value = this.CaptureNode(A_);
		if (this.document.Themes.ᜃ().ContainsKey(key))
		{
			this.document.Themes.ᜃ()[key] = value;
		}
		else
		{
			this.document.Themes.ᜃ().Add(key, value);
		}
	}
}
