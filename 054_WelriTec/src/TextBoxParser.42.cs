/*
 * Reads the styles part of a WordprocessingML package and holds helpers for list numbering and
 * picture bullets. ParseDocument walks the root "styles" element, hands docDefaults, latentStyles
 * and style elements to their readers, then resolves base, link and list styles once everything is
 * read. EnterNamespace and ExitNamespace are called in pairs around each parse. The list helpers
 * map numbering format names to pattern types, decide whether a list style is numbered or bulleted
 * and give it a unique name. ReadPicture loads picture bullets into a map keyed by the num
 * element's id.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Linq;
using System.IO;
using System.Text;
using System.Security;
using System.Resources;
using System.IO.Compression;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Spire.License;
using WelriTec.Collections;
using WelriTec.Reporting;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

internal partial class TextBoxParser : IDisposable
{
	private ListPatternType ParsePatternType(string strFmt)
	{
		// A null or unrecognised format falls to default and yields Bullet, so it counts as a
		// bullet level in ApplyListType.
		switch (strFmt)
		{
			default:
				return ListPatternType.Bullet;
			case "decimal":
				return ListPatternType.Arabic;
			case "upperRoman":
				return ListPatternType.UpRoman;
			case "lowerRoman":
				return ListPatternType.LowRoman;
			case "upperLetter":
				return ListPatternType.UpLetter;
			case "lowerLetter":
				return ListPatternType.LowLetter;
			case "ordinal":
				return ListPatternType.Ordinal;
			case "cardinalText":
				return ListPatternType.CardinalText;
			case "ordinalText":
				return ListPatternType.OrdinalText;
			case "decimalZero":
				return ListPatternType.LeadingZero;
			case "none":
				return ListPatternType.None;
			case "special":
				return ListPatternType.Special;
			case "chineseCountingThousand":
				return ListPatternType.ChineseCountingThousand;
			case "ideographTraditional":
				return ListPatternType.IdeographTraditional;
			case "ideographZodiac":
				return ListPatternType.IdeographZodiac;
			case "ideographZodiacTraditional":
				return ListPatternType.IdeographZodiacTraditional;
			case "taiwaneseCounting":
				return ListPatternType.TaiwaneseCounting;
			case "ideographLegalTraditional":
				return ListPatternType.IdeographLegalTraditional;
			case "taiwaneseCountingThousand":
				return ListPatternType.TaiwaneseCountingThousand;
			case "taiwaneseDigital":
				return ListPatternType.TaiwaneseDigital;
			case "chineseCounting":
				return ListPatternType.ChineseCounting;
			case "ideographDigital":
				return ListPatternType.IdeographDigital;
			case "japaneseCounting":
				return ListPatternType.JapaneseCounting;
			case "aiueo":
				return ListPatternType.Aiueo;
			case "iroha":
				return ListPatternType.Iroha;
			case "japaneseLegal":
				return ListPatternType.JapaneseLegal;
			case "japaneseDigitalTenThousand":
				return ListPatternType.JapaneseDigitalTenThousand;
			case "decimalEnclosedCircle":
				return ListPatternType.DecimalEnclosedCircle;
			case "aiueoFullWidth":
				return ListPatternType.AiueoFullWidth;
			case "irohaFullWidth":
				return ListPatternType.IrohaFullWidth;
			case "decimalEnclosedFullstop":
				return ListPatternType.DecimalEnclosedFullstop;
			case "decimalEnclosedCircleChinese":
				return ListPatternType.DecimalEnclosedCircleChinese;
			case "chineseLegalSimplified":
				return ListPatternType.ChineseLegalSimplified;
			case "koreanCounting":
				return ListPatternType.KoreanCounting;
			case "koreanDigital":
				return ListPatternType.KoreanDigital;
			case "koreanLegal":
				return ListPatternType.KoreanLegal;
			case "koreanDigital2":
				return ListPatternType.KoreanDigital2;
		}
	}

	/// <summary>
	/// Numbered as soon as any level has a non-bullet pattern; null Levels, an empty list or
	/// all-bullet levels give Bulleted.
	/// </summary>
	private void ApplyListType(ListStyle style)
	{
		if (style.Levels != null)
			foreach (ListLevel level in style.Levels)
			{
				if (level.PatternType == ListPatternType.Bullet)
					continue;
				style.ListType = ListType.Numbered;
				return;
			}
		style.ListType = ListType.Bulleted;
	}

	private void AssignStyleName(ListStyle style)
	{
		// A new Guid is appended on each call, so two calls never give the same name even for the
		// same style.
		if (style.ListType == ListType.Numbered)
			style.Name = "Auto" + Guid.NewGuid().ToString();
		else
			style.Name = "Bullets" + Guid.NewGuid().ToString();
	}

	private void ReadPicture(XmlReader reader)
	{
		// Read from the current element before SeekElement moves the reader; this id becomes the
		// key in PictureMap.
		string strID = reader.GetAttribute("numId", namespaceUris["numId"]);
		if (!SeekElement(reader, "numId", "num"))
			return;
		// The val attribute holds the size string later split by ApplyPictureSize.
		string strSize = ReadValueAttribute(reader);
		reader.Read();
		SkipWhitespace(reader);
		// Walks until the closing num node, stepping over text and whitespace nodes; every
		// lvlPicBulletId found is handled, not just the first.
		while (reader.LocalName != "num" && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			if (reader.LocalName == "lvlPicBulletId")
			{
				string strPicID = ReadRequiredAttribute(reader);
				if (string.IsNullOrEmpty(strPicID))
					return;
				DocPicture picture = new DocPicture(document);
				LoadPictureImage(picture, strPicID, false, true);
				ApplyPictureSize(picture, strSize);
				// The picture is stored only with a non-empty id and a loaded image; otherwise the
				// method returns and later levels are not read.
				if (strID == string.Empty)
					return;
				if (picture.Image == null)
					return;
				PictureMap().Add(strID, picture);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ApplyPictureSize(DocPicture picture, string val)
	{
		string strValue;
		// Example: "b'w:12pt;h:0.5in" becomes ["w:12pt","h:0.5in"]; width comes from
		// ParseLength2("12"), height from 0.5 inch converted to points. Segments without a w: or
		// h: prefix are ignored.
		val = val.Replace("b'", string.Empty);
		string[] arrInfo = val.Split(';');
		int i = 0;
		for (int iCount = arrInfo.Length; i < iCount; i++)
		{
			strValue = arrInfo[i];
			if (strValue.StartsWith("w:"))
			{
				strValue = strValue.Replace("w:", string.Empty);
				picture.Width = ParseLength(strValue);
			}
			else if (strValue.StartsWith("h:"))
			{
				strValue = strValue.Replace("h:", string.Empty);
				picture.Height = ParseLength(strValue);
			}
		}
	}

	private float ParseLength(string val)
	{
		// Replace removes every "in" in the string, not only the suffix; the number is parsed with
		// the invariant culture, so "0.5" always uses a dot.
		if (val.EndsWith("in"))
		{
			double size = double.Parse(val.Replace("in", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().Convert(size, MeasureUnit.Inch, MeasureUnit.Point);
		}
		val = val.Replace("pt", string.Empty);
		return ParseLength2(val);
	}

	private string ReadRequiredAttribute(XmlReader reader)
	{
		if (!reader.LocalName.Equals("numId"))
			throw new XmlException("numId");
		return reader.GetAttribute("val", namespaceUris["val"]);
	}

	private string ReadValueAttribute(XmlReader reader)
	{
		if (!reader.LocalName.Equals("abstractNumId"))
			throw new XmlException("abstractNumId");
		return reader.GetAttribute("val");
	}

	private void LoadDocument(Stream stream)
	{
		// Rewinding requires a seekable stream and lets the same stream be parsed again after an
		// earlier read.
		stream.Position = 0;
		xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
		ParseDocument(xmlReader);
		xmlReader.Close();
	}

	private void ReadStream(Stream stream)
	{
		stream.Position = 0;
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		// ReadDefaults runs only when SeekElement succeeds, but ExitNamespace always runs so the
		// namespace scope stays balanced.
		EnterNamespace(reader, "w");
		if (SeekElement(reader, "style", "styles"))
			ReadDefaults(reader);
		reader.Close();
		ExitNamespace();
	}

	private void ParseDocument(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		// Skips the XML declaration, comments and whitespace before the root.
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != "styles")
			throw new XmlException("Not Supported" + " " + reader.LocalName);

		// Returns before EnterNamespace, so no ExitNamespace is owed here.
		if (reader.IsEmptyElement)
			return;

		string rootName = reader.LocalName;
		EnterNamespace(reader, "w");
		reader.Read();
		SkipWhitespace(reader);

		while (reader.LocalName != rootName && !reader.EOF)
		{
			// True when the handler has already moved the reader past the element, so an extra
			// Read would skip a sibling. latentStyles always consumes its element; ReadStyle
			// reports this itself.
			bool bSkipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "docDefaults":
						ReadDefaults(reader);
						break;
					case "latentStyles":
						ReadLatentStyles(reader);
						bSkipped = true;
						break;
					case "style":
						bSkipped = ReadStyle(reader);
						break;
				}
				// Unknown elements are read into one step, so their children pass through the same
				// switch.
				if (!bSkipped)
					reader.Read();
			}
			else
			{
				reader.Skip();
			}
			SkipWhitespace(reader);
		}

		// These run only after every style element has been read.
		ApplyBaseStyles();
		ApplyLinkStyles();
		ApplyListStyles();
		ExitNamespace();
	}
}
