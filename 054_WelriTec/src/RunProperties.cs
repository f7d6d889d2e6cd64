/*
 * Holds the formatting of an rPr text run. Scalar attributes cover language, bold, size, spacing
 * and underline kind, and child elements cover the line, fill, effects, four fonts, two
 * hyperlinks, right-to-left, underline fills and highlight. ReadXml and ReadBinary fill these
 * fields, and BuildXml and ToBinary write them back. The binary form is a length-prefixed record:
 * an attribute block closed by ElementEndMarker, then tagged child records up to the record end.
 * Both binary methods number attributes 0 to 18 and children 0 to 12, so changing a tag in one
 * needs the same change in the other.
 */
using System.Collections.Generic;
using System.Xml;

internal class RunProperties : ElementBase
{
	internal LineProperties Line;

	internal ColorElementWriter Fill;

	internal EffectContainer Effects;

	internal List<MediaExtension> Extensions;

	internal HighlightElement Highlight;

	internal UnderlineFillElement UnderlineFill;

	internal UnderlineFillElement UnderlineFillText;

	internal FontElement LatinFont;

	internal FontElement EastAsianFont;

	internal FontElement ComplexScriptFont;

	internal FontElement SymbolFont;

	internal HyperlinkElement ClickHyperlink;

	internal HyperlinkElement MouseOverHyperlink;

	internal EmptyElement RightToLeft;

	internal string AltLanguage;

	internal bool? Bold;

	internal int? Baseline;

	internal string Bookmark;

	internal CapsType Caps;

	internal bool? Dirty;

	internal bool? Error;

	internal bool? Italic;

	internal int? Kerning;

	internal bool? Kumimoji;

	internal string Language;

	internal bool? NoProof;

	internal bool? NormalizeHeight;

	internal bool? SpellingClean;

	internal int? SmartTagId;

	internal int? Spacing;

	internal StrikeType Strike;

	internal int? FontSize;

	internal TextUnderlineAttribute Underline;

	internal RunProperties()
	{
	}

	internal RunProperties(string name)
		: base(name)
	{
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		// As in the line reader, end is the position before the length field, plus that length,
		// plus 4; e.g. 200 with length 50 gives 254.
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1);
		// Prefix and name are fixed to a and rPr here, whatever name the constructor received.
		string_1 = "a";
		string_0 = "rPr";
		byte b;
		// Each value is read by its type. method_108 reads the string tags 0, 3 and 10, method_95
		// the nullable booleans and method_99 the integers. For caps, strike and underline, one
		// byte is passed to FromCode.
		while ((b = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (b)
			{
			case 0:
				AltLanguage = stream.method_108();
				break;
			case 1:
				Bold = stream.method_95();
				break;
			case 2:
				Baseline = stream.method_99();
				break;
			case 3:
				Bookmark = stream.method_108();
				break;
			case 4:
				Caps = new CapsType();
				Caps.FromCode(stream.method_93());
				break;
			case 5:
				Dirty = stream.method_95();
				break;
			case 6:
				Error = stream.method_95();
				break;
			case 7:
				Italic = stream.method_95();
				break;
			case 8:
				Kerning = stream.method_99();
				break;
			case 9:
				Kumimoji = stream.method_95();
				break;
			case 10:
				Language = stream.method_108();
				break;
			case 11:
				NoProof = stream.method_95();
				break;
			case 12:
				NormalizeHeight = stream.method_95();
				break;
			case 13:
				SpellingClean = stream.method_95();
				break;
			case 14:
				SmartTagId = stream.method_99();
				break;
			case 15:
				Spacing = stream.method_99();
				break;
			case 16:
				Strike = new StrikeType();
				Strike.FromCode(stream.method_93());
				break;
			case 17:
				FontSize = stream.method_99();
				break;
			case 18:
				Underline = new TextUnderlineAttribute();
				Underline.FromCode(stream.method_93());
				break;
			}
		}
		// Tags 0 to 12 create the matching element, which reads its own record. Any other tag goes
		// to method_115, and a repeated tag replaces the earlier element.
		while (stream.method_116() < end)
		{
			switch (stream.method_93())
			{
			case 0:
				Line = new LineProperties();
				Line.ReadBinary(stream);
				break;
			case 1:
				Fill = new ColorElementWriter();
				Fill.ReadBinary(stream);
				break;
			case 2:
				Effects = new EffectContainer();
				Effects.ReadBinary(stream);
				break;
			case 3:
				// In binary, the fonts and hyperlinks are built with names such as a:latin or
				// hlinkClick, while ReadXml uses their parameterless constructors.
				LatinFont = new FontElement("a:latin");
				LatinFont.ReadBinary(stream);
				break;
			case 4:
				EastAsianFont = new FontElement("a:ea");
				EastAsianFont.ReadBinary(stream);
				break;
			case 5:
				ComplexScriptFont = new FontElement("a:cs");
				ComplexScriptFont.ReadBinary(stream);
				break;
			case 6:
				SymbolFont = new FontElement("a:sym");
				SymbolFont.ReadBinary(stream);
				break;
			case 7:
				ClickHyperlink = new HyperlinkElement("hlinkClick");
				ClickHyperlink.ReadBinary(stream);
				break;
			case 8:
				MouseOverHyperlink = new HyperlinkElement("hlinkMouseOver");
				MouseOverHyperlink.ReadBinary(stream);
				break;
			case 9:
				RightToLeft = new EmptyElement();
				RightToLeft.ReadBinary(stream);
				break;
			case 10:
				UnderlineFill = new UnderlineFillElement("a:uFill");
				UnderlineFill.ReadBinary(stream);
				break;
			case 11:
				UnderlineFillText = new UnderlineFillElement("a:uFillTx");
				UnderlineFillText.ReadBinary(stream);
				break;
			case 12:
				Highlight = new HighlightElement();
				Highlight.ReadBinary(stream);
				break;
			default:
				stream.method_115();
				break;
			}
		}
		// Repositioning to end leaves the stream at the record's end, whatever the children
		// consumed.
		stream.method_90(end);
	}

	internal override byte[] ToBinary()
	{
		// ElementBeginMarker and ElementEndMarker frame the attribute block. method_79 takes the
		// strings, method_58 the nullable booleans, method_50 the nullable integers and vmethod_17
		// the code types, each under the tag ReadBinary expects.
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_79(0, AltLanguage);
		class121_0.method_58(1, Bold);
		class121_0.method_50(2, Baseline);
		class121_0.method_79(3, Bookmark);
		vmethod_17(4, Caps);
		class121_0.method_58(5, Dirty);
		class121_0.method_58(6, Error);
		class121_0.method_58(7, Italic);
		class121_0.method_50(8, Kerning);
		class121_0.method_58(9, Kumimoji);
		class121_0.method_79(10, Language);
		class121_0.method_58(11, NoProof);
		class121_0.method_58(12, NormalizeHeight);
		class121_0.method_58(13, SpellingClean);
		class121_0.method_50(14, SmartTagId);
		class121_0.method_50(15, Spacing);
		vmethod_17(16, Strike);
		class121_0.method_50(17, FontSize);
		vmethod_17(18, Underline);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		// Children follow with tags 0 to 12, in the order ReadBinary numbers them. Fill and
		// Effects go through method_8 and the rest through method_10.
		method_10(0, Line);
		method_8(1, Fill);
		method_8(2, Effects);
		method_10(3, LatinFont);
		method_10(4, EastAsianFont);
		method_10(5, ComplexScriptFont);
		method_10(6, SymbolFont);
		method_10(7, ClickHyperlink);
		method_10(8, MouseOverHyperlink);
		method_10(9, RightToLeft);
		method_10(10, UnderlineFill);
		method_10(11, UnderlineFillText);
		method_10(12, Highlight);
		return class121_0.method_121();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Attributes are matched by local name, and unknown ones are ignored. sz, smtId, baseline,
		// spc and kern go through int.Parse, which throws FormatException on non-numeric text, and
		// booleans go through vmethod_0.
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "smtClean":
				SpellingClean = vmethod_0(attribute.Value);
				break;
			case "cap":
				Caps = new CapsType();
				Caps.string_0 = attribute.Value;
				break;
			case "normalizeH":
				NormalizeHeight = vmethod_0(attribute.Value);
				break;
			case "strike":
				Strike = new StrikeType();
				Strike.string_0 = attribute.Value;
				break;
			case "altLang":
				AltLanguage = attribute.Value;
				break;
			case "sz":
				FontSize = int.Parse(attribute.Value);
				break;
			case "bmk":
				Bookmark = attribute.Value;
				break;
			case "lang":
				Language = attribute.Value;
				break;
			case "err":
				Error = vmethod_0(attribute.Value);
				break;
			case "dirty":
				Dirty = vmethod_0(attribute.Value);
				break;
			case "smtId":
				SmartTagId = int.Parse(attribute.Value);
				break;
			case "kumimoji":
				Kumimoji = vmethod_0(attribute.Value);
				break;
			case "noProof":
				NoProof = vmethod_0(attribute.Value);
				break;
			case "baseline":
				Baseline = int.Parse(attribute.Value);
				break;
			case "b":
				Bold = vmethod_0(attribute.Value);
				break;
			case "spc":
				Spacing = int.Parse(attribute.Value);
				break;
			case "kern":
				Kerning = int.Parse(attribute.Value);
				break;
			case "u":
				Underline = new TextUnderlineAttribute();
				Underline.string_0 = attribute.Value;
				break;
			case "i":
				Italic = vmethod_0(attribute.Value);
				break;
			}
		}
		// Child elements are matched by local name. Each case builds a fresh object, so a repeated
		// child replaces the earlier one, and each extLst starts a new list with one
		// MediaExtension per child node.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "uFillTx":
				UnderlineFillText = new UnderlineFillElement("a:uFillTx");
				UnderlineFillText.ReadXml(childNode);
				break;
			case "effectLst":
			case "effectDag":
				Effects = new EffectContainer();
				// Effects goes straight to ParseNode, which EffectContainer's own ReadXml also
				// calls, so an effectLst or effectDag node picks its content type by local name.
				Effects.ParseNode(childNode);
				break;
			case "blipFill":
			case "solidFill":
			case "noFill":
			case "gradFill":
			case "pattFill":
			case "grpFill":
				Fill = new ColorElementWriter();
				// All six fill kinds share one ColorElementWriter, loaded through method_15.
				Fill.method_15(childNode);
				break;
			case "ea":
				EastAsianFont = new FontElement();
				EastAsianFont.ReadXml(childNode);
				break;
			case "extLst":
				Extensions = new List<MediaExtension>();
				foreach (XmlNode childNode2 in childNode.ChildNodes)
				{
					MediaExtension extension = new MediaExtension();
					extension.ReadXml(childNode2);
					Extensions.Add(extension);
				}
				break;
			case "ln":
				Line = new LineProperties();
				Line.ReadXml(childNode);
				break;
			case "uFill":
				UnderlineFill = new UnderlineFillElement("a:uFill");
				UnderlineFill.ReadXml(childNode);
				break;
			case "rtl":
				RightToLeft = new EmptyElement();
				RightToLeft.ReadXml(childNode);
				break;
			case "cs":
				ComplexScriptFont = new FontElement();
				ComplexScriptFont.ReadXml(childNode);
				break;
			case "latin":
				LatinFont = new FontElement();
				LatinFont.ReadXml(childNode);
				break;
			case "hlinkClick":
				ClickHyperlink = new HyperlinkElement();
				ClickHyperlink.ReadXml(childNode);
				break;
			case "hlinkMouseOver":
				MouseOverHyperlink = new HyperlinkElement();
				MouseOverHyperlink.ReadXml(childNode);
				break;
			case "sym":
				SymbolFont = new FontElement();
				SymbolFont.ReadXml(childNode);
				break;
			case "highlight":
				Highlight = new HighlightElement();
				Highlight.ReadXml(childNode);
				break;
			}
		}
	}

	internal override string BuildXml(string name)
	{
		// Attributes go out in a fixed order (strings, integers, booleans, then code types), which
		// need not match the order ReadXml met them in.
		stringBuilder_0.Append("<").Append(name);
		vmethod_35("lang", Language);
		vmethod_35("altLang", AltLanguage);
		vmethod_35("bmk", Bookmark);
		vmethod_23("sz", FontSize);
		vmethod_23("kern", Kerning);
		vmethod_23("spc", Spacing);
		vmethod_23("baseline", Baseline);
		vmethod_23("smtId", SmartTagId);
		vmethod_13("kumimoji", Kumimoji);
		vmethod_13("b", Bold);
		vmethod_13("i", Italic);
		vmethod_13("normalizeH", NormalizeHeight);
		vmethod_13("noProof", NoProof);
		vmethod_13("dirty", Dirty);
		vmethod_13("err", Error);
		vmethod_13("smtClean", SpellingClean);
		vmethod_19("u", Underline);
		vmethod_19("strike", Strike);
		vmethod_19("cap", Caps);
		stringBuilder_0.Append(">");
		// Children follow in the same order as their binary tags, each passed a null name. The
		// whole text built up in stringBuilder_0 is returned.
		vmethod_39(Line, null);
		vmethod_39(Fill, null);
		vmethod_39(Effects, null);
		vmethod_39(LatinFont, null);
		vmethod_39(EastAsianFont, null);
		vmethod_39(ComplexScriptFont, null);
		vmethod_39(SymbolFont, null);
		vmethod_39(ClickHyperlink, null);
		vmethod_39(MouseOverHyperlink, null);
		vmethod_39(RightToLeft, null);
		vmethod_39(UnderlineFill, null);
		vmethod_39(UnderlineFillText, null);
		vmethod_39(Highlight, null);
		stringBuilder_0.Append("</").Append(name).Append(">");
		return stringBuilder_0.ToString();
	}
}
