/*
 * Reads one binary theme part into a ThemeColors object: the theme name, the color scheme entries,
 * the major and minor font collections, and the format scheme's fill, line and background fill
 * styles. ReadRecords is the entry point. It reads the part's attributes, then dispatches child
 * records by a leading type byte. Theme elements are parsed here; record types 1 to 4 and most
 * blip effect kinds go to the RecordHandler, so both the style context and the handler must be set
 * before reading. Almost every record has the same layout: an Int32 or UInt32 length, an end
 * computed as position plus length plus four, attribute bytes up to
 * UnitConverter.ElementEndMarker, child records up to that end, and a Seek to the end. Once the
 * format scheme has been read, a fixed three-shadow effect style is attached and the whole scheme
 * is written out as DrawingML XML under the "fmtScheme" key of the context's XML parts, while
 * color entries also feed the document's ColorScheme map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// 主题样式Part解析
/// </summary>
internal class FormatSchemeReader : ContentParserBase
{
	/// <summary>
	/// Theme object that every reader in this class fills; if it is still null when a theme name,
	/// color, font or format record is reached, the GetStyleContext() call there throws
	/// NullReferenceException.
	/// </summary>
	private ThemeColors styleContext;

	/// <summary>
	/// Receives record types 1 to 3, the entries of list record 4, and the blip extension kinds
	/// this class does not build itself; it must be set before any of those appear in the stream.
	/// </summary>
	private RecordHandler recordHandler;

	internal void SetStyleContext(ThemeColors value)
	{
		styleContext = value;
	}

	internal ThemeColors GetStyleContext()
	{
		return styleContext;
	}

	internal void SetRecordHandler(RecordHandler value)
	{
		recordHandler = value;
	}

	internal RecordHandler GetRecordHandler()
	{
		return recordHandler;
	}

	/// <summary>
	/// Entry point for the part. It reads from the current stream position up to the part's end
	/// position and always finishes positioned at that end.
	/// </summary>
	internal void ReadRecords()
	{
		// The end comes from the part info rather than from a length prefix. Seeking to it at the
		// close leaves the stream on the part boundary even when a child reader stopped early or
		// read past its own record.
		long end = GetPartInfo().GetEndPosition();
		int attribute;
		// Part attributes: id 0 holds the theme name and id 1 holds a boolean that is read and
		// discarded. Any other id leaves the loop with that byte already consumed.
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute == 0)
			{
				GetStyleContext().SetName(GetStream().ReadString());
			}
			else if (attribute == 1)
			{
				GetStream().ReadBoolean();
			}
			else
			{
				break;
			}
		}
		// Child records are identified by one type byte. Type 0 is the theme elements record and
		// types 1 to 4 are handed to the RecordHandler.
		while (GetStream().GetPosition() < end)
		{
			byte recordType = GetStream().ReadByte();
			switch (recordType)
			{
			case 0:
				ReadThemeElements();
				break;
			case 1:
			case 2:
			case 3:
				GetRecordHandler().ReadRecord();
				break;
			// List layout: the 4-byte length is skipped, then a UInt32 count is read, and each
			// entry has a 1-byte type that is skipped before the handler reads the entry body.
			case 4:
			{
				GetStream().Skip(4L);
				long count = GetStream().ReadUInt32();
				for (int i = 0; i < count; i++)
				{
					GetStream().Skip(1L);
					GetRecordHandler().ReadListEntry();
				}
				break;
			}
			}
		}
		GetStream().Seek(end);
	}

	/// <summary>
	/// Walks the theme elements container (color scheme, font scheme, format scheme) and seeks to
	/// the container end when done.
	/// </summary>
	private void ReadThemeElements()
	{
		// C# evaluates operands left to right, so GetPosition runs before ReadInt32 moves the
		// stream. For a length of 100 read at position 10, the prefix fills bytes 10 to 13 and end
		// = 10 + 100 + 4 = 114.
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		while (GetStream().GetPosition() < end)
		{
			byte elementType = GetStream().ReadByte();
			switch (elementType)
			{
			case 0:
				ReadColorScheme();
				break;
			case 1:
				ReadFontScheme();
				break;
			// Format scheme element: the scheme is parsed first, then given a fixed effect style,
			// then serialized to XML. The effect style must be set before WriteFormatScheme runs.
			case 2:
			{
				ReadFormatScheme();
				// All three shadows share one EffectContext. Each one uses the same blur and
				// direction, rotation with the shape turned off, and a black color with an alpha
				// transform; only the distance and alpha differ.
				EffectContext context = new EffectContext();
				EffectStyle effectStyle = new EffectStyle();
				OuterShadowEffect shadow1 = new OuterShadowEffect(context);
				shadow1.SetBlurRadius(40000.0);
				shadow1.SetDistance(20000.0);
				shadow1.SetDirection(new AngleValue(5400000.0));
				shadow1.SetRotateWithShape(false);
				RgbColor color1 = new RgbColor();
				color1.SetHex("000000");
				AlphaTransform alpha1 = new AlphaTransform();
				alpha1.SetValue(new PercentValue(38000.0));
				color1.GetTransformList().Add(alpha1);
				shadow1.SetColor(color1);
				OuterShadowEffect shadow2 = new OuterShadowEffect(context);
				shadow2.SetBlurRadius(40000.0);
				shadow2.SetDistance(23000.0);
				shadow2.SetDirection(new AngleValue(5400000.0));
				shadow2.SetRotateWithShape(false);
				RgbColor color2 = new RgbColor();
				color2.SetHex("000000");
				AlphaTransform alpha2 = new AlphaTransform();
				alpha2.SetValue(new PercentValue(35000.0));
				color2.GetTransformList().Add(alpha2);
				shadow2.SetColor(color2);
				OuterShadowEffect shadow3 = new OuterShadowEffect(context);
				shadow3.SetBlurRadius(40000.0);
				shadow3.SetDistance(23000.0);
				shadow3.SetDirection(new AngleValue(5400000.0));
				shadow3.SetRotateWithShape(false);
				RgbColor color3 = new RgbColor();
				color3.SetHex("000000");
				AlphaTransform alpha3 = new AlphaTransform();
				alpha3.SetValue(new PercentValue(35000.0));
				color3.GetTransformList().Add(alpha3);
				shadow3.SetColor(color3);
				// Any effect style already on the format scheme is replaced by this three-shadow
				// list.
				effectStyle.SetEffectList(new EffectList());
				effectStyle.GetEffectList().Add(shadow1);
				effectStyle.GetEffectList().Add(shadow2);
				effectStyle.GetEffectList().Add(shadow3);
				GetStyleContext().GetFormatScheme().SetEffectStyle(effectStyle);
				MemoryStream memoryStream = WriteFormatScheme();
				// Adding or overwriting under the same key means a theme that holds several format
				// scheme elements keeps only the XML from the last one.
				if (!GetStyleContext().GetXmlParts().ContainsKey("fmtScheme"))
				{
					GetStyleContext().GetXmlParts().Add("fmtScheme", memoryStream);
				}
				else
				{
					GetStyleContext().GetXmlParts()["fmtScheme"] = memoryStream;
				}
				break;
			}
			}
		}
		GetStream().Seek(end);
	}

	/// <summary>
	/// Writes the style context's format scheme as an a:fmtScheme element in the DrawingML main
	/// namespace. The children are written in a fixed order: fill styles, line styles, effect
	/// styles, background fill styles.
	/// </summary>
	private MemoryStream WriteFormatScheme()
	{
		FormatScheme formatScheme = GetStyleContext().GetFormatScheme();
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = XmlHelper.CreateWriter(memoryStream, System.Text.Encoding.UTF8);
		string ns = "http://schemas.openxmlformats.org/drawingml/2006/main";
		xmlWriter.WriteStartElement("a", "fmtScheme", ns);
		// The name comes from the format scheme's name attribute, which ReadFormatScheme sets.
		xmlWriter.WriteAttributeString("name", formatScheme.GetName());
		xmlWriter.WriteStartElement("a", "fillStyleLst", ns);
		foreach (FillStyle fill in formatScheme.GetFillStyles())
		{
			WriteFill(xmlWriter, fill, ns);
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("a", "lnStyleLst", ns);
		foreach (LineStyle lineStyle in formatScheme.GetLineStyles())
		{
			WriteLineStyle(xmlWriter, lineStyle, ns);
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("a", "effectStyleLst", ns);
		// Effect styles come from WriteEffectStyles' fixed values, not from the effect list stored
		// on the scheme.
		WriteEffectStyles(xmlWriter, ns);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("a", "bgFillStyleLst", ns);
		foreach (FillStyle backgroundFill in formatScheme.GetBackgroundFillStyles())
		{
			WriteFill(xmlWriter, backgroundFill, ns);
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		// Flush is needed so that buffered XML reaches memoryStream before it is returned. The
		// stream's position is not rewound here, so a reader has to seek back to zero before
		// reading it.
		xmlWriter.Flush();
		return memoryStream;
	}

	/// <summary>
	/// Writes three effect styles whose distance and alpha pairs match the three shadows built in
	/// ReadThemeElements: 20000/38000, then 23000/35000 twice.
	/// </summary>
	private void WriteEffectStyles(XmlWriter writer, string ns)
	{
		WriteEffectStyle(writer, 20000, 38000, ns);
		WriteEffectStyle(writer, 23000, 35000, ns);
		WriteEffectStyle(writer, 23000, 35000, ns);
	}

	/// <summary>
	/// Writes the nesting effectStyle, effectLst, outerShdw, srgbClr, alpha, which is five start
	/// elements closed by five WriteEndElement calls. The call (20000, 38000) yields dist="20000"
	/// on outerShdw and val="38000" on alpha, while blur, direction, rotation and the black color
	/// are fixed.
	/// </summary>
	private void WriteEffectStyle(XmlWriter writer, int distance, int alpha, string ns)
	{
		writer.WriteStartElement("a", "effectStyle", ns);
		writer.WriteStartElement("a", "effectLst", ns);
		writer.WriteStartElement("a", "outerShdw", ns);
		writer.WriteAttributeString("blurRad", "40000");
		writer.WriteAttributeString("dist", distance.ToString());
		writer.WriteAttributeString("dir", "5400000");
		writer.WriteAttributeString("rotWithShape", "0");
		writer.WriteStartElement("a", "srgbClr", ns);
		writer.WriteAttributeString("val", "000000");
		writer.WriteStartElement("a", "alpha", ns);
		writer.WriteAttributeString("val", alpha.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes an a:ln element. Width is truncated to an int, so 12700.9 becomes "12700". Cap,
	/// compound and alignment are always written, and cap or compound comes out as an empty string
	/// when the enum value has no name in its lookup.
	/// </summary>
	private void WriteLineStyle(XmlWriter writer, LineStyle lineStyle, string ns)
	{
		writer.WriteStartElement("a", "ln", ns);
		writer.WriteAttributeString("w", ((int)lineStyle.GetWidth()).ToString());
		writer.WriteAttributeString("cap", GetCapName(lineStyle.GetCap()));
		writer.WriteAttributeString("cmpd", GetCompoundName(lineStyle.GetCompound()));
		writer.WriteAttributeString("algn", GetAlignmentName(lineStyle.GetAlignment()));
		if (lineStyle.GetFill() != null)
		{
			// Only solid, gradient and blip fills produce output; see WriteFill.
			WriteFill(writer, lineStyle.GetFill(), ns);
		}
		if (lineStyle.GetDash() != null)
		{
			writer.WriteStartElement("a", "prstDash", ns);
			// The cast assumes the dash is a PresetDashStyle, which is the only kind ReadDash
			// creates. Any other DashStyle subtype would throw InvalidCastException here.
			writer.WriteAttributeString("val", GetDashName(((PresetDashStyle)lineStyle.GetDash()).GetValue()));
			writer.WriteEndElement();
		}
		if (lineStyle.GetMiter() != null)
		{
			writer.WriteStartElement("a", "miter", ns);
			// The miter limit is truncated to an int before it is written.
			writer.WriteAttributeString("lim", ((int)lineStyle.GetMiter().GetLimit()).ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Always writes an a:schemeClr inside a:solidFill. A placeholder color becomes "phClr" and a
	/// scheme color becomes its scheme name. Any other color kind, such as RGB, preset or system,
	/// is written as "accent1", so its own value is not carried into the XML.
	/// </summary>
	private void WriteSolidFill(XmlWriter writer, SolidFill solidFill, string ns)
	{
		writer.WriteStartElement("a", "solidFill", ns);
		writer.WriteStartElement("a", "schemeClr", ns);
		if (solidFill.GetColor() is PlaceholderColor)
		{
			writer.WriteAttributeString("val", "phClr");
		}
		else if (solidFill.GetColor() is SchemeColor)
		{
			SchemeColor schemeColor = (SchemeColor)solidFill.GetColor();
			writer.WriteAttributeString("val", SchemeColorNames.ToName(schemeColor.GetSchemeValue()));
		}
		else
		{
			writer.WriteAttributeString("val", "accent1");
		}
		// Transforms are written as children of schemeClr in list order; WriteColorTransform
		// chooses each element name.
		if (solidFill.GetColor().GetTransforms().Count > 0)
		{
			foreach (ColorTransform transform in solidFill.GetColor().GetTransforms())
			{
				WriteColorTransform(writer, transform, ns);
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Dispatches on the runtime fill type. NoFill, PatternFill and GroupFill match no branch and
	/// write nothing, so those entries drop out of the XML lists even though ReadFill returned
	/// them.
	/// </summary>
	private void WriteFill(XmlWriter writer, FillStyle fill, string ns)
	{
		if (fill is SolidFill)
		{
			WriteSolidFill(writer, (SolidFill)fill, ns);
		}
		else if (fill is GradientFill)
		{
			WriteGradientFill(writer, (GradientFill)fill, ns);
		}
		else if (fill is BlipFill)
		{
			WriteBlipFill(writer, (BlipFill)fill, ns);
		}
	}

	/// <summary>
	/// Writes only the rotWithShape flag and an empty a:blip element. The DPI, source rectangle,
	/// fill mode and blip contents read by ReadBlipFill are not emitted.
	/// </summary>
	private void WriteBlipFill(XmlWriter writer, BlipFill blipFill, string ns)
	{
		writer.WriteStartElement("a", "blipFill", ns);
		writer.WriteAttributeString("rotWithShape", blipFill.GetRotateWithShape() ? "1" : "0");
		writer.WriteStartElement("a", "blip", ns);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a:gradFill. The a:gsLst block appears only when there is at least one stop, and each
	/// position is truncated to an int.
	/// </summary>
	private void WriteGradientFill(XmlWriter writer, GradientFill gradientFill, string ns)
	{
		writer.WriteStartElement("a", "gradFill", ns);
		writer.WriteAttributeString("rotWithShape", gradientFill.GetRotateWithShape() ? "1" : "0");
		if (gradientFill.GetStops().Count > 0)
		{
			writer.WriteStartElement("a", "gsLst", ns);
			foreach (GradientStop stop in gradientFill.GetStops())
			{
				writer.WriteStartElement("a", "gs", ns);
				writer.WriteAttributeString("pos", ((int)stop.GetPosition().GetValue()).ToString());
				// Only stops whose color is a PlaceholderColor get a color child; any other stop
				// is written as an a:gs element carrying just pos.
				if (stop.GetColor() is PlaceholderColor)
				{
					writer.WriteStartElement("a", "schemeClr", ns);
					writer.WriteAttributeString("val", "phClr");
					foreach (ColorTransform transform in stop.GetColor().GetTransforms())
					{
						WriteColorTransform(writer, transform, ns);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		// A linear shade writes its angle (truncated) and scaled flag. A path shade writes its
		// path type and fillToRect l, r, t, b, each truncated to an int, which requires
		// GetFillToRect() to be non-null.
		if (gradientFill.GetShade() != null)
		{
			GradientShade shade = gradientFill.GetShade();
			if (shade is LinearShade)
			{
				writer.WriteStartElement("a", "lin", ns);
				writer.WriteAttributeString("ang", ((int)((LinearShade)shade).GetAngle().GetValue()).ToString());
				writer.WriteAttributeString("scaled", ((LinearShade)shade).GetScaled() ? "1" : "0");
				writer.WriteEndElement();
			}
			else if (shade is PathShade)
			{
				writer.WriteStartElement("a", "path", ns);
				writer.WriteAttributeString("path", GetPathName(((PathShade)shade).GetPathType()));
				writer.WriteStartElement("a", "fillToRect", ns);
				writer.WriteAttributeString("l", ((int)((PathShade)shade).GetFillToRect().GetLeft().GetValue()).ToString());
				writer.WriteAttributeString("r", ((int)((PathShade)shade).GetFillToRect().GetRight().GetValue()).ToString());
				writer.WriteAttributeString("t", ((int)((PathShade)shade).GetFillToRect().GetTop().GetValue()).ToString());
				writer.WriteAttributeString("b", ((int)((PathShade)shade).GetFillToRect().GetBottom().GetValue()).ToString());
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Maps a PresetDash value to its XML token. Values that are not listed return an empty string.
	/// </summary>
	private string GetDashName(PresetDash dash)
	{
		string result = "";
		switch (dash)
		{
		case PresetDash.Solid:
			result = "solid";
			break;
		case PresetDash.Dash:
			result = "dash";
			break;
		case PresetDash.DashDot:
			result = "dashDot";
			break;
		case PresetDash.Dot:
			result = "dot";
			break;
		case PresetDash.LargeDash:
			result = "lgDash";
			break;
		case PresetDash.LargeDashDot:
			result = "lgDashDot";
			break;
		case PresetDash.LargeDashDotDot:
			result = "lgDashDotDot";
			break;
		case PresetDash.SystemDash:
			result = "sysDash";
			break;
		case PresetDash.SystemDashDot:
			result = "sysDashDot";
			break;
		case PresetDash.SystemDashDotDot:
			result = "sysDashDotDot";
			break;
		case PresetDash.SystemDot:
			result = "sysDot";
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps a compound line kind to its token; values that are not listed return an empty string.
	/// </summary>
	private string GetCompoundName(CompoundLine compound)
	{
		string result = "";
		switch (compound)
		{
		case CompoundLine.Single:
			result = "sng";
			break;
		case CompoundLine.Double:
			result = "dbl";
			break;
		case CompoundLine.ThinThick:
			result = "thinThick";
			break;
		case CompoundLine.ThickThin:
			result = "thickThin";
			break;
		case CompoundLine.Triple:
			result = "tri";
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps a line cap to its token; values that are not listed return an empty string.
	/// </summary>
	private string GetCapName(LineCap cap)
	{
		string result = "";
		switch (cap)
		{
		case LineCap.Square:
			result = "sq";
			break;
		case LineCap.Flat:
			result = "flat";
			break;
		case LineCap.Round:
			result = "rnd";
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps a pen alignment to "in" or "ctr". Any value other than Inset falls back to "ctr".
	/// </summary>
	private string GetAlignmentName(PenAlignment alignment)
	{
		string result = "ctr";
		switch (alignment)
		{
		case PenAlignment.Inset:
			result = "in";
			break;
		case PenAlignment.Center:
			result = "ctr";
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps a path shade type to its token. Any value other than Shape or Circle falls back to
	/// "rect".
	/// </summary>
	private string GetPathName(PathShadeType pathType)
	{
		string result = "rect";
		switch (pathType)
		{
		case PathShadeType.Shape:
			result = "shape";
			break;
		case PathShadeType.Circle:
			result = "circle";
			break;
		case PathShadeType.Rectangle:
			result = "rect";
			break;
		}
		return result;
	}

	/// <summary>
	/// Value transforms are written as an element with a val attribute. For a ValueTransform whose
	/// PercentValue holds 35000.0, double.ToString gives "35000", so AlphaTransform writes a:alpha
	/// val="35000". The type checks run top to bottom and the first match picks the element name.
	/// </summary>
	private void WriteColorTransform(XmlWriter writer, ColorTransform transform, string ns)
	{
		string text = "";
		// Takes the numeric value first, because every branch in this block writes the same val
		// attribute and then returns.
		if (transform is ValueTransform)
		{
			double value = ((ValueTransform)transform).GetValue().GetValue();
			string valueText = value.ToString();
			if (transform is AlphaTransform)
			{
				text = "alpha";
			}
			else if (transform is AlphaModTransform)
			{
				text = "alphaMod";
			}
			else if (transform is AlphaOffTransform)
			{
				text = "alphaOff";
			}
			else if (transform is BlueTransform)
			{
				text = "blue";
			}
			else if (transform is BlueModTransform)
			{
				text = "blueMod";
			}
			else if (transform is BlueOffTransform)
			{
				text = "blueOff";
			}
			else if (transform is GreenTransform)
			{
				text = "green";
			}
			else if (transform is GreenModTransform)
			{
				text = "greenMod";
			}
			else if (transform is GreenOffTransform)
			{
				text = "greenOff";
			}
			else if (transform is LumTransform)
			{
				text = "lum";
			}
			else if (transform is LumModTransform)
			{
				text = "lumMod";
			}
			else if (transform is LumOffTransform)
			{
				text = "lumOff";
			}
			else if (transform is RedTransform)
			{
				text = "red";
			}
			else if (transform is RedModTransform)
			{
				text = "redMod";
			}
			else if (transform is RedOffTransform)
			{
				text = "redOff";
			}
			else if (transform is SatTransform)
			{
				text = "sat";
			}
			else if (transform is SatModTransform)
			{
				text = "satMod";
			}
			else if (transform is SatOffTransform)
			{
				text = "satOff";
			}
			else if (transform is ShadeTransform)
			{
				text = "shade";
			}
			else if (transform is TintTransform)
			{
				text = "tint";
			}
			else if (transform is HueModTransform)
			{
				text = "hueMod";
			}
			writer.WriteStartElement("a", text, ns);
			writer.WriteAttributeString("val", valueText);
			writer.WriteEndElement();
			return;
		}
		// Transforms that are not value transforms are written as empty elements with no
		// attributes, so any angle that ReadColorTransforms set on hue or hueOff is not emitted.
		if (transform is HueTransform)
		{
			text = "hue";
		}
		else if (transform is HueOffTransform)
		{
			text = "hueOff";
		}
		else if (transform is InverseTransform)
		{
			text = "inv";
		}
		else if (transform is InverseGammaTransform)
		{
			text = "invGamma";
		}
		else if (transform is ComplementTransform)
		{
			text = "comp";
		}
		else if (transform is GammaTransform)
		{
			text = "gamma";
		}
		else if (transform is GrayTransform)
		{
			text = "gray";
		}
		writer.WriteStartElement("a", text, ns);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads the color scheme record. One byte before the attributes is skipped, attribute 0
	/// supplies a scheme name, and each child that follows is one color slot.
	/// </summary>
	private void ReadColorScheme()
	{
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		GetStream().Skip(1L);
		string text = null;
		byte attribute;
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute == 0)
			{
				text = GetStream().ReadString();
			}
		}
		// Each child starts with a slot index byte. ReadColorEntry turns that index into the slot
		// name and reads the color record that follows.
		while (GetStream().GetPosition() < end)
		{
			byte colorIndex = GetStream().ReadByte();
			ReadColorEntry(GetStyleContext(), colorIndex);
		}
		// Runs after all colors are read. A non-empty scheme name overrides the theme name set in
		// ReadRecords, while an empty one leaves that name unchanged.
		if (!string.IsNullOrEmpty(text))
		{
			GetStyleContext().SetName(text);
		}
		GetStream().Seek(end);
	}

	/// <summary>
	/// Builds a ColorEntry for one slot and stores it in themeColors under the slot name, replacing
	/// any earlier entry for that slot. An empty or unrecognized color record returns null and
	/// stores nothing.
	/// </summary>
	private ColorEntry ReadColorEntry(ThemeColors themeColors, int colorIndex)
	{
		ColorValue color = ReadColor();
		if (color == null)
		{
			return null;
		}
		ColorEntry entry = new ColorEntry();
		string text = UnitConverter.SchemeColorName(colorIndex);
		entry.SetName(text);
		entry.SetColor(color);
		// The RGB value is resolved against the same themeColors that is being filled, with null
		// as the second argument.
		entry.SetRgbValue(color.Resolve(themeColors, null).ToColor());
		// A system color stores its name and its last RGB hex. It also adds both the system name
		// and the slot name to the document's ColorScheme, but only if those keys are absent, so
		// the first value seen for a key is kept.
		if (color is SystemColor)
		{
			string systemName = (color as SystemColor).GetName();
			string lastColor = (color as SystemColor).GetLastColor();
			entry.SetSystemName(systemName);
			entry.SetHexValue(lastColor);
			entry.SetKind(ColorKind.Value0);
			if (!GetDocument().ColorScheme.ContainsKey(systemName) && systemName != null)
			{
				GetDocument().ColorScheme.Add(systemName, lastColor);
			}
			if (!GetDocument().ColorScheme.ContainsKey(text))
			{
				GetDocument().ColorScheme.Add(text, lastColor);
			}
		}
		// An RGB color stores its hex and adds the slot name to ColorScheme if the slot is not
		// already there. The other color kinds only set the entry's kind.
		if (color is RgbColor)
		{
			string hex = (color as RgbColor).GetHex();
			entry.SetKind(ColorKind.Value1);
			entry.SetHexValue(hex);
			if (!GetDocument().ColorScheme.ContainsKey(text))
			{
				GetDocument().ColorScheme.Add(text, hex);
			}
		}
		if (color is HslColor)
		{
			entry.SetKind(ColorKind.Value5);
		}
		if (color is SchemeColor)
		{
			entry.SetKind(ColorKind.Value4);
		}
		if (color is PresetColor)
		{
			entry.SetKind(ColorKind.Value3);
		}
		if (color is ScRgbColor)
		{
			entry.SetKind(ColorKind.Value2);
		}
		if (!themeColors.GetColorEntries().ContainsKey(text))
		{
			themeColors.GetColorEntries().Add(text, entry);
		}
		else
		{
			themeColors.GetColorEntries()[text] = entry;
		}
		return entry;
	}

	/// <summary>
	/// Reads one length-prefixed color record. The outer length here does not include its own 4
	/// bytes, because end is taken after ReadInt32, unlike the inner colorEnd. A zero length
	/// returns null. An unrecognized kind also returns null, with the stream moved to end in both
	/// cases.
	/// </summary>
	private ColorValue ReadColor()
	{
		int length = GetStream().ReadInt32();
		long end = GetStream().GetPosition() + length;
		ColorValue result = null;
		if (GetStream().GetPosition() < end)
		{
			byte colorType = GetStream().ReadByte();
			// colorEnd limits the optional transform child: a 0 byte read before colorEnd means a
			// transform list follows.
			long colorEnd = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
			switch ((TrackKind)colorType)
			{
			// RGB layout: 2 bytes are skipped, then red, green and blue, each followed by one
			// skipped byte. The bytes 255, 128, 0 become "FF8000", because X2 gives two uppercase
			// hex digits.
			case TrackKind.Value1:
			{
				GetStream().Skip(2L);
				byte red = GetStream().ReadByte();
				GetStream().Skip(1L);
				byte green = GetStream().ReadByte();
				GetStream().Skip(1L);
				byte blue = GetStream().ReadByte();
				GetStream().Skip(1L);
				RgbColor rgbColor = new RgbColor();
				rgbColor.SetHex(red.ToString("X2") + green.ToString("X2") + blue.ToString("X2"));
				if (GetStream().GetPosition() < colorEnd && GetStream().ReadByte() == 0)
				{
					rgbColor.SetTransforms(ReadColorTransforms());
				}
				result = rgbColor;
				break;
			}
			// Preset layout: after 2 skipped bytes the preset name is read as a string and one
			// more byte is skipped.
			case TrackKind.Value2:
			{
				GetStream().Skip(2L);
				PresetColor presetColor = new PresetColor();
				presetColor.SetName(GetStream().ReadString());
				GetStream().Skip(1L);
				if (GetStream().GetPosition() < colorEnd && GetStream().ReadByte() == 0)
				{
					presetColor.SetTransforms(ReadColorTransforms());
				}
				result = presetColor;
				break;
			}
			case TrackKind.Value3:
			{
				GetStream().Skip(2L);
				int schemeIndex = GetStream().ReadByte();
				GetStream().Skip(1L);
				ColorValue color;
				// Scheme index 14 creates a PlaceholderColor, which WriteSolidFill later writes as
				// "phClr". Any other index is turned into a slot name and then into a scheme
				// value.
				if (schemeIndex == 14)
				{
					color = new PlaceholderColor();
				}
				else
				{
					color = new SchemeColor();
					((SchemeColor)color).SetSchemeValue(SchemeColorNames.FromName(UnitConverter.SchemeColorName(schemeIndex)));
				}
				if (GetStream().GetPosition() < colorEnd && GetStream().ReadByte() == 0)
				{
					color.SetTransforms(ReadColorTransforms());
				}
				result = color;
				break;
			}
			// System colors use attributes: 0 is the name, and 1, 2 and 3 are red, green and blue
			// bytes. The name and last color start as empty strings, so an absent attribute leaves
			// them empty rather than null.
			case TrackKind.Value4:
			{
				GetStream().Skip(1L);
				SystemColor systemColor = new SystemColor();
				systemColor.SetName(string.Empty);
				systemColor.SetLastColor(string.Empty);
				string red = string.Empty;
				string green = string.Empty;
				string blue = string.Empty;
				byte attribute;
				while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
				{
					switch (attribute)
					{
					case 0:
						systemColor.SetName(GetStream().ReadString());
						break;
					case 1:
					{
						byte component = GetStream().ReadByte();
						red = component.ToString("X2");
						break;
					}
					case 2:
					{
						byte component = GetStream().ReadByte();
						green = component.ToString("X2");
						break;
					}
					case 3:
					{
						byte component = GetStream().ReadByte();
						blue = component.ToString("X2");
						break;
					}
					}
				}
				// The last color is set only when all three components were read; for example, a
				// record that holds only red and green leaves it empty.
				if (!string.IsNullOrEmpty(red) && !string.IsNullOrEmpty(green) && !string.IsNullOrEmpty(blue))
				{
					systemColor.SetLastColor(red + green + blue);
				}
				if (GetStream().GetPosition() < colorEnd && GetStream().ReadByte() == 0)
				{
					systemColor.SetTransforms(ReadColorTransforms());
				}
				result = systemColor;
				break;
			}
			}
		}
		// Seeking to end makes the next read start at the record boundary, whatever the inner
		// reader consumed.
		GetStream().Seek(end);
		return result;
	}

	/// <summary>
	/// Reads a length-prefixed list of color transforms and returns them in stream order. Each item
	/// carries a name attribute and an optional Int32 value, and the name decides which transform
	/// object is created.
	/// </summary>
	private ArrayList ReadColorTransforms()
	{
		ArrayList arrayList = new ArrayList();
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadInt32() + 4L;
		uint count = stream.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			// Stops early when the list's byte budget is used up, even if the count promised more
			// items.
			if (stream.GetPosition() > end)
			{
				break;
			}
			// Each item starts with a 1-byte type that is skipped. itemEnd is then computed the
			// same way as every other record end, so a negative length makes itemStart not less
			// than itemEnd and the item is skipped unparsed.
			stream.Skip(1L);
			long itemStart = stream.GetPosition();
			long itemEnd = itemStart + stream.ReadInt32() + 4L;
			if (itemStart < itemEnd)
			{
				stream.Skip(1L);
				string text = string.Empty;
				int? value = null;
				while (true)
				{
					byte attribute = stream.ReadByte();
					if (attribute == 0)
					{
						text = stream.ReadString();
						// A prefix up to the first colon is removed, so "a:lumMod" becomes
						// "lumMod". A colon in the last position, as in "a:", leaves the text
						// unchanged.
						int colonIndex = text.IndexOf(":");
						if (colonIndex >= 0 && colonIndex < text.Length - 1)
						{
							text = text.Substring(colonIndex + 1);
						}
					}
					else if (attribute == 1)
					{
						value = stream.ReadInt32();
					}
					else
					{
						// Any attribute id other than 0 or 1, including ElementEndMarker, ends the
						// attribute loop.
						break;
					}
				}
				// Names that match no case add nothing. A missing value gives 0 through
				// SetTransformValue, or an angle of 0 for hue and hueOff.
				if (!string.IsNullOrEmpty(text))
				{
					switch (text)
					{
					case "alphaMod":
						arrayList.Add(SetTransformValue(new AlphaModTransform(), value));
						break;
					case "redMod":
						arrayList.Add(SetTransformValue(new RedModTransform(), value));
						break;
					case "green":
						arrayList.Add(SetTransformValue(new GreenTransform(), value));
						break;
					case "redOff":
						arrayList.Add(SetTransformValue(new RedOffTransform(), value));
						break;
					case "invGamma":
						arrayList.Add(new InverseGammaTransform());
						break;
					case "greenOff":
						arrayList.Add(SetTransformValue(new GreenOffTransform(), value));
						break;
					case "greenMod":
						arrayList.Add(SetTransformValue(new GreenModTransform(), value));
						break;
					case "lum":
						arrayList.Add(SetTransformValue(new LumTransform(), value));
						break;
					case "hueOff":
					{
						HueOffTransform hueOff = new HueOffTransform();
						hueOff.SetAngle(new AngleValue(value.HasValue ? ((double)value.Value) : 0.0));
						arrayList.Add(hueOff);
						break;
					}
					case "red":
						arrayList.Add(SetTransformValue(new RedTransform(), value));
						break;
					case "tint":
						arrayList.Add(SetTransformValue(new TintTransform(), value));
						break;
					case "lumMod":
						arrayList.Add(SetTransformValue(new LumModTransform(), value));
						break;
					case "alpha":
						arrayList.Add(SetTransformValue(new AlphaTransform(), value));
						break;
					case "blueOff":
						arrayList.Add(SetTransformValue(new BlueOffTransform(), value));
						break;
					case "hueMod":
						arrayList.Add(SetTransformValue(new HueModTransform(), value));
						break;
					case "alphaOff":
						arrayList.Add(SetTransformValue(new AlphaOffTransform(), value));
						break;
					case "lumOff":
						arrayList.Add(SetTransformValue(new LumOffTransform(), value));
						break;
					case "inv":
						arrayList.Add(new InverseTransform());
						break;
					case "blue":
						arrayList.Add(SetTransformValue(new BlueTransform(), value));
						break;
					case "shade":
						arrayList.Add(SetTransformValue(new ShadeTransform(), value));
						break;
					case "comp":
						arrayList.Add(new ComplementTransform());
						break;
					case "gamma":
						arrayList.Add(new GammaTransform());
						break;
					case "gray":
						arrayList.Add(new GrayTransform());
						break;
					case "sat":
						arrayList.Add(SetTransformValue(new SatTransform(), value));
						break;
					case "blueMod":
						arrayList.Add(SetTransformValue(new BlueModTransform(), value));
						break;
					case "hue":
					{
						HueTransform hue = new HueTransform();
						hue.SetAngle(new AngleValue(value.HasValue ? ((double)value.Value) : 0.0));
						arrayList.Add(hue);
						break;
					}
					case "satMod":
						arrayList.Add(SetTransformValue(new SatModTransform(), value));
						break;
					case "satOff":
						arrayList.Add(SetTransformValue(new SatOffTransform(), value));
						break;
					}
				}
			}
			// Seeking to each item's end keeps the items aligned even when an item holds
			// attributes this loop does not read.
			stream.Seek(itemEnd);
		}
		stream.Seek(end);
		return arrayList;
	}

	/// <summary>
	/// Wraps the optional integer in a PercentValue, using 0.0 when it is absent, and returns the
	/// same transform so it can be added inline.
	/// </summary>
	private ValueTransform SetTransformValue(ValueTransform transform, int? value)
	{
		transform.SetValue(new PercentValue((!value.HasValue) ? 0.0 : value.Value));
		return transform;
	}

	/// <summary>
	/// Reads the font scheme. Attribute 0 (the scheme name) is read and discarded, and any other id
	/// stops the attribute loop. Child 0 fills the major fonts, child 1 fills the minor fonts, and
	/// other children are skipped with SkipRecord.
	/// </summary>
	private void ReadFontScheme()
	{
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		GetStream().Skip(1L);
		BinaryStream stream = GetStream();
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute != 0)
			{
				break;
			}
			stream.ReadString();
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 1:
				ReadFontCollection(GetStyleContext().GetMinorFonts());
				break;
			default:
				stream.SkipRecord();
				break;
			case 0:
				ReadFontCollection(GetStyleContext().GetMajorFonts());
				break;
			}
		}
		stream.Seek(end);
	}

	/// <summary>
	/// Fills one font dictionary. Children 0, 1 and 2 set the "latin", "ea" and "cs" keys, and
	/// child 3 is a list of per-script fonts keyed by their script. A later font with the same key
	/// replaces an earlier one.
	/// </summary>
	private void ReadFontCollection(Dictionary<string, FontEntry> fonts)
	{
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		string key = string.Empty;
		while (stream.GetPosition() < end)
		{
			byte fontType = stream.ReadByte();
			switch (fontType)
			{
			default:
				stream.SkipRecord();
				break;
			case 0:
				ReadFont(fonts, "latin");
				break;
			case 1:
				ReadFont(fonts, "ea");
				break;
			case 2:
				ReadFont(fonts, "cs");
				break;
			// List layout as elsewhere: 4 bytes skipped, then a count. Each entry has a type byte
			// that is skipped, a length that is read but not used, and one more skipped byte
			// before the attributes.
			case 3:
			{
				stream.Skip(4L);
				long count = stream.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					stream.Skip(1L);
					FontEntry font = new FontEntry();
					stream.GetPosition();
					stream.ReadInt32();
					stream.Skip(1L);
					byte attribute;
					// Attribute 1 is the typeface and attribute 0 is the script. No seek to an
					// entry end follows, so each entry has to end exactly at its ElementEndMarker.
					while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
					{
						switch (attribute)
						{
						case 1:
							font.SetTypeface(stream.ReadString());
							break;
						case 0:
							font.SetScript(stream.ReadString());
							break;
						}
					}
					key = font.GetScript();
					font.SetKey(font.GetScript());
					if (!fonts.ContainsKey(key))
					{
						fonts.Add(key, font);
					}
					else
					{
						fonts[key] = font;
					}
				}
				break;
			}
			}
		}
		stream.Seek(end);
	}

	/// <summary>
	/// Reads a typeface record and stores it under key in the given dictionary, replacing any
	/// existing font with that key.
	/// </summary>
	private void ReadFont(Dictionary<string, FontEntry> fonts, string key)
	{
		FontEntry font = new FontEntry();
		string typeface = ReadTypeface();
		font.SetTypeface(typeface);
		font.SetKey(key);
		if (!fonts.ContainsKey(key))
		{
			fonts.Add(key, font);
		}
		else
		{
			fonts[key] = font;
		}
	}

	/// <summary>
	/// Attributes 0 to 2 are read as strings and discarded, and attribute 3 is returned as the
	/// typeface. The result is empty when attribute 3 is absent, and the stream is moved to the
	/// record end in every case.
	/// </summary>
	private string ReadTypeface()
	{
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		string result = string.Empty;
		stream.Skip(1L);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 0:
				stream.ReadString();
				break;
			case 1:
				stream.ReadString();
				break;
			case 2:
				stream.ReadString();
				break;
			case 3:
				result = stream.ReadString();
				break;
			}
		}
		stream.Seek(end);
		return result;
	}

	/// <summary>
	/// Reads the format scheme into the style context's FormatScheme. Attribute 0 sets its name.
	/// Children 0, 1 and 3 are the fill, line and background fill lists, and child 2 is skipped
	/// whole because ReadThemeElements supplies the effect style.
	/// </summary>
	private void ReadFormatScheme()
	{
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		stream.Skip(1L);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute != 0)
			{
				break;
			}
			GetStyleContext().GetFormatScheme().SetName(stream.ReadString());
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 0:
				ReadFillStyles();
				break;
			case 1:
				ReadLineStyles();
				break;
			case 2:
				stream.SkipRecord();
				break;
			case 3:
				ReadBackgroundFillStyles();
				break;
			}
		}
		stream.Seek(end);
	}

	/// <summary>
	/// List layout: 4 bytes skipped, then a UInt32 count, and each item's type byte is skipped.
	/// Items for which ReadFill returns null are left out, so the stored list can be shorter than
	/// the count.
	/// </summary>
	private void ReadBackgroundFillStyles()
	{
		BinaryStream stream = GetStream();
		stream.Skip(4L);
		uint count = stream.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			stream.Skip(1L);
			FillStyle fill = ReadFill();
			if (fill != null)
			{
				GetStyleContext().GetFormatScheme().AddBackgroundFillStyle(fill);
			}
		}
	}

	/// <summary>
	/// Same list layout as the fill lists; each item is read by ReadLineStyle and added to the
	/// scheme's line styles.
	/// </summary>
	private void ReadLineStyles()
	{
		BinaryStream stream = GetStream();
		stream.Skip(4L);
		uint count = stream.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			stream.Skip(1L);
			LineStyle lineStyle = ReadLineStyle();
			if (lineStyle != null)
			{
				GetStyleContext().GetFormatScheme().AddLineStyle(lineStyle);
			}
		}
	}

	/// <summary>
	/// Builds a LineStyle from one record, starting with a width of 0. Attribute 0 is alignment (1
	/// is Inset, anything else Center). Attribute 1 is cap (1 Round, 2 Square, otherwise Flat).
	/// Attribute 2 is compound and attribute 3 is an Int32 width. Children then supply the fill,
	/// dash, join and the head and tail ends.
	/// </summary>
	private LineStyle ReadLineStyle()
	{
		LineStyle lineStyle = new LineStyle();
		lineStyle.SetWidth(0.0);
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadInt32() + 4L;
		stream.Skip(1L);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 0:
				if (stream.ReadByte() == 1)
				{
					lineStyle.SetAlignment(PenAlignment.Inset);
				}
				else
				{
					lineStyle.SetAlignment(PenAlignment.Center);
				}
				break;
			case 1:
				switch (stream.ReadByte())
				{
				case 1:
					lineStyle.SetCap(LineCap.Round);
					break;
				case 2:
					lineStyle.SetCap(LineCap.Square);
					break;
				default:
					lineStyle.SetCap(LineCap.Flat);
					break;
				}
				break;
			case 2:
				switch (stream.ReadByte())
				{
				default:
					lineStyle.SetCompound(CompoundLine.Single);
					break;
				case 0:
					lineStyle.SetCompound(CompoundLine.Double);
					break;
				case 1:
					lineStyle.SetCompound(CompoundLine.Single);
					break;
				case 2:
					lineStyle.SetCompound(CompoundLine.ThinThick);
					break;
				case 3:
					lineStyle.SetCompound(CompoundLine.ThickThin);
					break;
				case 4:
					lineStyle.SetCompound(CompoundLine.Triple);
					break;
				}
				break;
			case 3:
				lineStyle.SetWidth(stream.ReadInt32());
				break;
			}
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			default:
				stream.SkipRecord();
				break;
			case 0:
				lineStyle.SetFill(ReadFill());
				break;
			case 1:
				lineStyle.SetDash(ReadDash());
				break;
			case 2:
				ReadLineJoin(lineStyle);
				break;
			case 3:
				// The head and tail ends are created here before ReadLineEnd fills them in,
				// because ReadLineEnd only sets properties on an existing object.
				lineStyle.SetHeadEnd(new LineHeadEnd());
				ReadLineEnd(lineStyle.GetHeadEnd());
				break;
			case 4:
				lineStyle.SetTailEnd(new LineTailEnd());
				ReadLineEnd(lineStyle.GetTailEnd());
				break;
			}
		}
		stream.Seek(end);
		return lineStyle;
	}

	/// <summary>
	/// Reads the join record. The miter limit is reset to 0 first, so it stays 0 unless attribute 1
	/// provides a value. Attribute 0 maps 1 to Round, 2 to Bevel and 3 to Miter, and any other
	/// value to None.
	/// </summary>
	private void ReadLineJoin(LineStyle lineStyle)
	{
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		stream.Skip(1L);
		lineStyle.SetMiterLimit(new PercentValue(0.0));
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 1:
				lineStyle.SetMiterLimit(new PercentValue(stream.ReadInt32()));
				break;
			case 0:
			{
				long joinType = stream.ReadInt32();
				if (joinType == 2)
				{
					lineStyle.SetJoin(LineJoin.Bevel);
				}
				else if (joinType == 1)
				{
					lineStyle.SetJoin(LineJoin.Round);
				}
				else if (joinType == 3)
				{
					lineStyle.SetJoin(LineJoin.Miter);
				}
				else
				{
					lineStyle.SetJoin(LineJoin.None);
				}
				break;
			}
			}
		}
		stream.Seek(end);
	}

	/// <summary>
	/// Always returns a PresetDashStyle, which WriteLineStyle depends on. Attribute 0 chooses the
	/// preset; bytes 0 to 10 map to named presets and any other byte gives Solid.
	/// </summary>
	private DashStyle ReadDash()
	{
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		GetStream().Skip(1L);
		PresetDashStyle dashStyle = new PresetDashStyle();
		byte attribute;
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute == 0)
			{
				switch (GetStream().ReadByte())
				{
				default:
					dashStyle.SetValue(PresetDash.Solid);
					break;
				case 0:
					dashStyle.SetValue(PresetDash.Dash);
					break;
				case 1:
					dashStyle.SetValue(PresetDash.DashDot);
					break;
				case 2:
					dashStyle.SetValue(PresetDash.Dot);
					break;
				case 3:
					dashStyle.SetValue(PresetDash.LargeDash);
					break;
				case 4:
					dashStyle.SetValue(PresetDash.LargeDashDot);
					break;
				case 5:
					dashStyle.SetValue(PresetDash.LargeDashDotDot);
					break;
				case 6:
					dashStyle.SetValue(PresetDash.Solid);
					break;
				case 7:
					dashStyle.SetValue(PresetDash.SystemDash);
					break;
				case 8:
					dashStyle.SetValue(PresetDash.SystemDashDot);
					break;
				case 9:
					dashStyle.SetValue(PresetDash.SystemDashDotDot);
					break;
				case 10:
					dashStyle.SetValue(PresetDash.SystemDot);
					break;
				}
			}
		}
		GetStream().Seek(end);
		return dashStyle;
	}

	/// <summary>
	/// Sets the defaults first, with type None and width and length Medium, so attributes that are
	/// absent keep them. For width and length, byte 0 is Small, 1 is Medium, 2 is Large, and
	/// anything else is Medium.
	/// </summary>
	private void ReadLineEnd(LineEnd lineEnd)
	{
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		stream.Skip(1L);
		lineEnd.SetType(LineEndType.None);
		lineEnd.SetWidth(LineEndSize.Medium);
		lineEnd.SetLength(LineEndSize.Medium);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 0:
				switch (stream.ReadByte())
				{
				default:
					lineEnd.SetType(LineEndType.None);
					break;
				case 0:
					lineEnd.SetType(LineEndType.None);
					break;
				case 1:
					lineEnd.SetType(LineEndType.Triangle);
					break;
				case 2:
					lineEnd.SetType(LineEndType.Stealth);
					break;
				case 3:
					lineEnd.SetType(LineEndType.Diamond);
					break;
				case 4:
					lineEnd.SetType(LineEndType.Oval);
					break;
				case 5:
					lineEnd.SetType(LineEndType.Arrow);
					break;
				}
				break;
			case 1:
				switch (stream.ReadByte())
				{
				default:
					lineEnd.SetWidth(LineEndSize.Medium);
					break;
				case 0:
					lineEnd.SetWidth(LineEndSize.Small);
					break;
				case 1:
					lineEnd.SetWidth(LineEndSize.Medium);
					break;
				case 2:
					lineEnd.SetWidth(LineEndSize.Large);
					break;
				}
				break;
			case 2:
				switch (stream.ReadByte())
				{
				default:
					lineEnd.SetLength(LineEndSize.Medium);
					break;
				case 0:
					lineEnd.SetLength(LineEndSize.Small);
					break;
				case 1:
					lineEnd.SetLength(LineEndSize.Medium);
					break;
				case 2:
					lineEnd.SetLength(LineEndSize.Large);
					break;
				}
				break;
			}
		}
		stream.Seek(end);
	}

	/// <summary>
	/// Same list layout as ReadBackgroundFillStyles; fills that are not null are added to the
	/// scheme's fill styles.
	/// </summary>
	private void ReadFillStyles()
	{
		BinaryStream stream = GetStream();
		stream.Skip(4L);
		uint count = stream.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			stream.Skip(1L);
			FillStyle fill = ReadFill();
			if (fill != null)
			{
				GetStyleContext().GetFormatScheme().AddFillStyle(fill);
			}
		}
	}

	/// <summary>
	/// Reads the outer fill record, then the kind byte and the inner fill record's end. On every
	/// recognized kind the method returns straight away without seeking to the outer end, so the
	/// stream is left wherever that kind's reader stopped.
	/// </summary>
	private FillStyle ReadFill()
	{
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		if (GetStream().GetPosition() < end)
		{
			byte fillType = stream.ReadByte();
			long fillEnd = stream.GetPosition() + stream.ReadUInt32() + 4L;
			switch ((HighlightKind)fillType)
			{
			case HighlightKind.Value1:
				return ReadBlipFill(fillEnd);
			case HighlightKind.Value2:
				// NoFill and GroupFill read nothing beyond the inner length, so their bodies are
				// never consumed.
				return CreateNoFill();
			case HighlightKind.Value3:
				return ReadSolidFill();
			case HighlightKind.Value4:
				return ReadGradientFill(fillEnd);
			case HighlightKind.Value5:
				return ReadPatternFill(fillEnd);
			case HighlightKind.Value6:
				return CreateGroupFill();
			}
		}
		// Reached only for an empty record or a kind that is not recognized; the whole record is
		// skipped and null is returned.
		stream.Seek(end);
		return null;
	}

	/// <summary>
	/// Builds a BlipFill from its attributes (1 is rotate with shape, 0 is DPI) and its children.
	/// Child 0 is the blip record, child 1 is the source rectangle, and child 2 or 3 sets the fill
	/// mode to tile or stretch, with the later child winning.
	/// </summary>
	private FillStyle ReadBlipFill(long end)
	{
		BlipFill blipFill = new BlipFill();
		blipFill.SetDpi(0u);
		blipFill.SetRotateWithShape(false);
		BinaryStream stream = GetStream();
		stream.Skip(1L);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 1:
				blipFill.SetRotateWithShape(GetStream().ReadBoolean());
				break;
			case 0:
				blipFill.SetDpi(GetStream().ReadUInt32());
				break;
			}
		}
		while (stream.GetPosition() < end)
		{
			byte childType = GetStream().ReadByte();
			switch (childType)
			{
			default:
				GetStream().SkipRecord();
				break;
			case 0:
			{
				// The blip record has its own length. Its attributes are walked, with attribute 0
				// followed by one skipped byte. Its children are then consumed until blipEnd, and
				// the method seeks to blipEnd afterwards.
				long blipEnd = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
				GetStream().Skip(1L);
				for (byte blipAttribute = GetStream().ReadByte(); blipAttribute != UnitConverter.ElementEndMarker; blipAttribute = GetStream().ReadByte())
				{
					if (blipAttribute == 0)
					{
						GetStream().Skip(1L);
					}
				}
				Blip blip = new Blip();
				blip.SetCompression(BlipCompression.None);
				blip.SetEmbed(string.Empty);
				blip.SetLink(string.Empty);
				while (GetStream().GetPosition() < blipEnd)
				{
					byte blipChild = GetStream().ReadByte();
					switch (blipChild)
					{
					default:
						// The unsigned cast turns this into a range check for 10 and 11 only. For
						// 12 the result is 2, which fails the test, and for 9 the result is -1,
						// which becomes uint.MaxValue and also fails.
						if ((uint)(blipChild - 10) <= 1u)
						{
							GetStream().ReadString();
						}
						else
						{
							GetStream().SkipRecord();
						}
						break;
					case 0:
					case 1:
						GetStream().Skip(4L);
						break;
					case 2:
						// Child 2 holds the blip's effect list, read by ReadBlipEffects.
						blip.SetEffects(ReadBlipEffects());
						break;
					case 3:
						GetStream().Skip(6L);
						GetStream().ReadString();
						GetStream().Skip(1L);
						break;
					}
				}
				GetStream().Seek(blipEnd);
				break;
			}
			case 1:
				blipFill.SetSourceRect(ReadRelativeRect());
				break;
			case 2:
				blipFill.SetFillMode(ReadTile());
				break;
			case 3:
				blipFill.SetFillMode(ReadStretch());
				break;
			}
		}
		return blipFill;
	}

	/// <summary>
	/// Builds a GradientFill. Attribute 1 sets rotate with shape and attribute 0 sets the flip.
	/// Children are the stops (0), a linear shade (1) or path shade (2), where the later one
	/// replaces the earlier, and the tile rectangle (3), all read up to the inner fill end passed
	/// in by ReadFill.
	/// </summary>
	private GradientFill ReadGradientFill(long end)
	{
		GradientFill gradientFill = new GradientFill();
		gradientFill.SetRotateWithShape(false);
		GetStream().Skip(1L);
		byte attribute;
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 1:
				gradientFill.SetRotateWithShape(GetStream().ReadBoolean());
				break;
			case 0:
				gradientFill.SetFlip(ReadFlip());
				break;
			}
		}
		while (GetStream().GetPosition() < end)
		{
			switch (GetStream().ReadByte())
			{
			default:
				GetStream().SkipRecord();
				break;
			case 0:
				gradientFill.SetStops(ReadGradientStops());
				break;
			case 1:
				gradientFill.SetShade(ReadLinearShade());
				break;
			case 2:
				gradientFill.SetShade(ReadPathShade());
				break;
			case 3:
				gradientFill.SetTileRect(ReadRelativeRect());
				break;
			}
		}
		return gradientFill;
	}

	/// <summary>
	/// Builds a PatternFill. Attribute 0 is the preset byte, which UnitConverter.ToHatchStyle turns
	/// into a hatch style. Child 0 is the foreground color and child 1 is the background color, and
	/// other children are skipped.
	/// </summary>
	private PatternFill ReadPatternFill(long end)
	{
		PatternFill patternFill = new PatternFill();
		GetStream().Skip(1L);
		byte attribute;
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute == 0)
			{
				patternFill.SetPreset(UnitConverter.ToHatchStyle(GetStream().ReadByte()));
			}
		}
		while (GetStream().GetPosition() < end)
		{
			switch (GetStream().ReadByte())
			{
			case 1:
				patternFill.SetBackground(ReadColor());
				break;
			default:
				GetStream().SkipRecord();
				break;
			case 0:
				patternFill.SetForeground(ReadColor());
				break;
			}
		}
		return patternFill;
	}

	/// <summary>
	/// Skips one byte, then reads the color. An empty or unrecognized color returns null, so the
	/// list readers drop this fill.
	/// </summary>
	private FillStyle ReadSolidFill()
	{
		GetStream().Skip(1L);
		SolidFill solidFill = new SolidFill();
		solidFill.SetColor(ReadColor());
		if (solidFill.GetColor() == null)
		{
			return null;
		}
		return solidFill;
	}

	private NoFill CreateNoFill()
	{
		return new NoFill();
	}

	private GroupFill CreateGroupFill()
	{
		return new GroupFill();
	}

	/// <summary>
	/// Attribute 0 sets the path type and any other id ends the attribute loop. A child of type 0
	/// supplies the fill-to rectangle.
	/// </summary>
	private PathShade ReadPathShade()
	{
		PathShade pathShade = new PathShade();
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadUInt32() + 4L;
		stream.Skip(1L);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute != 0)
			{
				break;
			}
			pathShade.SetPathType(ReadPathType());
		}
		while (stream.GetPosition() < end)
		{
			if (stream.ReadByte() == 0)
			{
				pathShade.SetFillToRect(ReadRelativeRect());
			}
		}
		return pathShade;
	}

	/// <summary>
	/// Byte 0 is Circle, 1 is Rectangle, and 2 or any other value is Shape.
	/// </summary>
	private PathShadeType ReadPathType()
	{
		switch (GetStream().ReadByte())
		{
		default:
			return PathShadeType.Shape;
		case 0:
			return PathShadeType.Circle;
		case 1:
			return PathShadeType.Rectangle;
		case 2:
			return PathShadeType.Shape;
		}
	}

	/// <summary>
	/// Starts with angle 0 and scaled false. Attribute 0 is an Int32 angle and attribute 1 is the
	/// scaled flag, and the stream is moved to the record end afterwards.
	/// </summary>
	private GradientShade ReadLinearShade()
	{
		LinearShade linearShade = new LinearShade();
		linearShade.SetAngle(new AngleValue(0.0));
		linearShade.SetScaled(false);
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadInt32() + 4L;
		stream.Skip(1L);
		byte attribute;
		while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (attribute == 0)
			{
				linearShade.SetAngle(new AngleValue(stream.ReadInt32()));
			}
			else if (attribute == 1)
			{
				linearShade.SetScaled(stream.ReadBoolean());
			}
		}
		stream.Seek(end);
		return linearShade;
	}

	/// <summary>
	/// Reads up to count stops within the list's byte budget and returns them sorted by position,
	/// truncated to int. Stops read at positions 100000 and then 0 come back in the order 0,
	/// 100000.
	/// </summary>
	private ArrayList ReadGradientStops()
	{
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		long count = GetStream().ReadUInt32();
		SortedCollection sortedStops = new SortedCollection();
		for (int i = 0; i < count; i++)
		{
			if (GetStream().GetPosition() >= end)
			{
				break;
			}
			// Seven bytes of item framing are skipped before each stop's position.
			GetStream().Skip(5L);
			GetStream().Skip(2L);
			GradientStop stop = ReadGradientStop();
			sortedStops.Add((int)stop.GetPosition().GetValue(), stop);
		}
		GetStream().Seek(end);
		ArrayList arrayList = new ArrayList();
		for (int j = 0; j < sortedStops.GetCount(); j++)
		{
			arrayList.Add(sortedStops.GetByIndex(j));
		}
		return arrayList;
	}

	/// <summary>
	/// The position is read as an Int32 percent value, and 2 bytes are skipped before the color
	/// record.
	/// </summary>
	private GradientStop ReadGradientStop()
	{
		GradientStop stop = new GradientStop();
		stop.SetPosition(new PercentValue(GetStream().ReadInt32()));
		GetStream().Skip(1L);
		GetStream().Skip(1L);
		stop.SetColor(ReadColor());
		return stop;
	}

	/// <summary>
	/// Starts from an all-zero fill rectangle. Child 0 holds its left, top, right and bottom
	/// attributes as scaled values, and other children are skipped whole.
	/// </summary>
	private StretchMode ReadStretch()
	{
		StretchMode stretch = new StretchMode();
		RelativeRect fillRect = new RelativeRect();
		fillRect.SetBottom(new PercentValue(0.0));
		fillRect.SetTop(new PercentValue(0.0));
		fillRect.SetLeft(new PercentValue(0.0));
		fillRect.SetRight(new PercentValue(0.0));
		stretch.SetFillRect(fillRect);
		BinaryStream stream = GetStream();
		long end = stream.GetPosition() + stream.ReadInt32() + 4L;
		while (stream.GetPosition() < end)
		{
			if (stream.ReadByte() == 0)
			{
				// The child's position and length are read and not used; the child ends at its
				// ElementEndMarker.
				stream.GetPosition();
				stream.ReadInt32();
				stream.Skip(1L);
				byte attribute;
				while ((attribute = stream.ReadByte()) != UnitConverter.ElementEndMarker)
				{
					switch (attribute)
					{
					case 0:
						stretch.GetFillRect().SetLeft(new PercentValue(GetStream().ReadScaledValue()));
						break;
					case 1:
						stretch.GetFillRect().SetTop(new PercentValue(GetStream().ReadScaledValue()));
						break;
					case 2:
						stretch.GetFillRect().SetRight(new PercentValue(GetStream().ReadScaledValue()));
						break;
					case 3:
						stretch.GetFillRect().SetBottom(new PercentValue(GetStream().ReadScaledValue()));
						break;
					}
				}
				continue;
			}
			stream.SkipRecord();
		}
		stream.Seek(end);
		return stretch;
	}

	/// <summary>
	/// Starts with scale 1.0 and offsets 0. Attributes 0 to 3 are the X and Y scales and offsets,
	/// attribute 4 is the alignment and attribute 5 is the flip.
	/// </summary>
	private TileMode ReadTile()
	{
		TileMode tile = new TileMode();
		tile.SetScaleX(new PercentValue(1.0));
		tile.SetScaleY(new PercentValue(1.0));
		tile.SetOffsetX(0.0);
		tile.SetOffsetY(0.0);
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		GetStream().Skip(1L);
		byte attribute;
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 0:
				tile.SetScaleX(new PercentValue(GetStream().ReadInt32()));
				break;
			case 1:
				tile.SetScaleY(new PercentValue(GetStream().ReadInt32()));
				break;
			case 2:
				tile.SetOffsetX(GetStream().ReadInt32());
				break;
			case 3:
				tile.SetOffsetY(GetStream().ReadInt32());
				break;
			case 4:
				// Bytes 0 to 8 map to the nine alignments from TopLeft to BottomRight, and any
				// other byte gives Bottom.
				switch (GetStream().ReadByte())
				{
				default:
					tile.SetAlignment(RectAlignment.Bottom);
					break;
				case 0:
					tile.SetAlignment(RectAlignment.TopLeft);
					break;
				case 1:
					tile.SetAlignment(RectAlignment.Top);
					break;
				case 2:
					tile.SetAlignment(RectAlignment.TopRight);
					break;
				case 3:
					tile.SetAlignment(RectAlignment.Left);
					break;
				case 4:
					tile.SetAlignment(RectAlignment.Center);
					break;
				case 5:
					tile.SetAlignment(RectAlignment.Right);
					break;
				case 6:
					tile.SetAlignment(RectAlignment.BottomLeft);
					break;
				case 7:
					tile.SetAlignment(RectAlignment.Bottom);
					break;
				case 8:
					tile.SetAlignment(RectAlignment.BottomRight);
					break;
				}
				break;
			case 5:
				tile.SetFlip(ReadFlip());
				break;
			}
		}
		GetStream().Seek(end);
		return tile;
	}

	/// <summary>
	/// Byte 1 is X, 2 is Y and 3 is XY, and 0 or any other value is None.
	/// </summary>
	private TileFlip ReadFlip()
	{
		switch (GetStream().ReadByte())
		{
		default:
			return TileFlip.None;
		case 0:
			return TileFlip.None;
		case 1:
			return TileFlip.X;
		case 2:
			return TileFlip.Y;
		case 3:
			return TileFlip.XY;
		}
	}

	/// <summary>
	/// Starts from an all-zero rectangle. Attributes 0 to 3 set left, top, right and bottom as
	/// scaled values, and the stream is moved to the record end afterwards.
	/// </summary>
	private RelativeRect ReadRelativeRect()
	{
		RelativeRect rect = new RelativeRect();
		rect.SetBottom(new PercentValue(0.0));
		rect.SetTop(new PercentValue(0.0));
		rect.SetLeft(new PercentValue(0.0));
		rect.SetRight(new PercentValue(0.0));
		long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
		GetStream().Skip(1L);
		byte attribute;
		while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (attribute)
			{
			case 0:
				rect.SetLeft(new PercentValue(GetStream().ReadScaledValue()));
				break;
			case 1:
				rect.SetTop(new PercentValue(GetStream().ReadScaledValue()));
				break;
			case 2:
				rect.SetRight(new PercentValue(GetStream().ReadScaledValue()));
				break;
			case 3:
				rect.SetBottom(new PercentValue(GetStream().ReadScaledValue()));
				break;
			}
		}
		GetStream().Seek(end);
		return rect;
	}

	/// <summary>
	/// List layout: 4 bytes skipped, then a count, with one type byte skipped per item. All items
	/// share one EffectContext, and null results are added too, so the list can contain nulls.
	/// </summary>
	private ArrayList ReadBlipEffects()
	{
		GetStream().Skip(4L);
		long count = GetStream().ReadUInt32();
		ArrayList arrayList = new ArrayList();
		EffectContext context = new EffectContext();
		for (int i = 0; i < count; i++)
		{
			GetStream().Skip(1L);
			arrayList.Add(ReadBlipEffect(context));
		}
		return arrayList;
	}

	/// <summary>
	/// Reads one blip effect. A zero length returns null with nothing further read. Otherwise the
	/// kind byte chooses a reader. Color change, blur, luminance, alpha mod fix, bi-level and
	/// grayscale build effect objects here, while the other known kinds are read by the
	/// RecordHandler and give null.
	/// </summary>
	private BlipEffect ReadBlipEffect(EffectContext context)
	{
		BlipEffect result = null;
		GetStream().GetPosition();
		long length = GetStream().ReadUInt32();
		if (length == 0L)
		{
			return result;
		}
		byte kindValue = GetStream().ReadByte();
		ExtensionKind kind = (ExtensionKind)kindValue;
		switch (kind)
		{
		case ExtensionKind.Value1:
			GetRecordHandler().ReadExtension1();
			break;
		case ExtensionKind.Value2:
			GetRecordHandler().ReadExtension2();
			break;
		// The count is read as an Int32. Each color is prefixed by a type byte: 0 sets the from
		// color, 1 sets the to color, and any other value is read and discarded.
		case ExtensionKind.Value3:
		{
			ColorChangeEffect colorChange = new ColorChangeEffect(context.GetContainer());
			long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
			long count = GetStream().ReadInt32();
			for (int i = 0; i < count; i++)
			{
				byte colorType = GetStream().ReadByte();
				if (colorType == 0)
				{
					colorChange.SetFromColor(ReadColor());
				}
				else if (colorType == 1)
				{
					colorChange.SetToColor(ReadColor());
				}
				else
				{
					ReadColor();
				}
			}
			GetStream().Seek(end);
			result = colorChange;
			break;
		}
		case ExtensionKind.Value4:
			GetRecordHandler().ReadExtension4();
			break;
		case ExtensionKind.Value5:
		{
			BlurEffect blur = new BlurEffect(context.GetContainer());
			// Blur, luminance, alpha mod fix and bi-level share one framing: 4 bytes skipped, one
			// byte read, then an inner length-prefixed record with one skipped byte before its
			// attributes.
			GetStream().Skip(4L);
			GetStream().ReadByte();
			long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
			GetStream().Skip(1L);
			// Defaults are radius 0 and grow true. Attribute 1 sets grow and attribute 0 sets the
			// radius as a UInt32.
			blur.SetRadius(0.0);
			blur.SetGrow(true);
			byte attribute;
			while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
			{
				switch (attribute)
				{
				case 1:
					blur.SetGrow(GetStream().ReadBoolean());
					break;
				case 0:
					blur.SetRadius(GetStream().ReadUInt32());
					break;
				}
			}
			GetStream().Seek(end);
			result = blur;
			break;
		}
		case ExtensionKind.Value6:
			GetRecordHandler().ReadExtension6();
			break;
		case ExtensionKind.Value7:
			GetRecordHandler().ReadExtension7();
			break;
		case ExtensionKind.Value8:
			GetRecordHandler().ReadExtension8();
			break;
		case ExtensionKind.Value9:
			GetRecordHandler().ReadExtension9();
			break;
		case ExtensionKind.Value10:
			GetRecordHandler().ReadExtension10();
			break;
		case ExtensionKind.Value11:
			GetRecordHandler().ReadExtension11();
			break;
		case ExtensionKind.Value12:
			GetRecordHandler().ReadExtension12();
			break;
		case ExtensionKind.Value13:
			GetRecordHandler().ReadExtension13();
			break;
		case ExtensionKind.Value14:
			GetRecordHandler().ReadExtension14();
			break;
		case ExtensionKind.Value15:
		{
			LuminanceEffect luminance = new LuminanceEffect(context.GetContainer());
			// Brightness and contrast both start at 0; attribute 0 sets brightness and attribute 1
			// sets contrast.
			luminance.SetBrightness(new PercentValue(0.0));
			luminance.SetContrast(new PercentValue(0.0));
			GetStream().Skip(4L);
			GetStream().ReadByte();
			long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
			GetStream().Skip(1L);
			byte attribute;
			while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
			{
				switch (attribute)
				{
				case 1:
					luminance.SetContrast(new PercentValue(GetStream().ReadInt32()));
					break;
				case 0:
					luminance.SetBrightness(new PercentValue(GetStream().ReadInt32()));
					break;
				}
			}
			GetStream().Seek(end);
			result = luminance;
			break;
		}
		case ExtensionKind.Value16:
			GetRecordHandler().ReadExtension16();
			break;
		case ExtensionKind.Value17:
			GetRecordHandler().ReadExtension17();
			// The handler consumes the record and a GrayscaleEffect with no settings is returned.
			result = new GrayscaleEffect(context.GetContainer());
			break;
		case ExtensionKind.Value19:
			GetRecordHandler().ReadExtension19();
			break;
		case ExtensionKind.Value20:
			GetRecordHandler().ReadExtension20();
			break;
		case ExtensionKind.Value21:
		{
			AlphaModFixEffect alphaModFix = new AlphaModFixEffect(context.GetContainer());
			GetStream().Skip(4L);
			GetStream().ReadByte();
			long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
			GetStream().Skip(1L);
			long? amount = null;
			byte attribute;
			while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
			{
				if (attribute != 0)
				{
					break;
				}
				amount = GetStream().ReadInt32();
			}
			GetStream().Seek(end);
			// If attribute 0 never appears, the amount defaults to 100000.
			alphaModFix.SetAmount(new PercentValue((!amount.HasValue) ? 100000.0 : amount.Value));
			result = alphaModFix;
			break;
		}
		case ExtensionKind.Value22:
			GetRecordHandler().ReadExtension22();
			break;
		case ExtensionKind.Value23:
		{
			BiLevelEffect biLevel = new BiLevelEffect(context.GetContainer());
			// The threshold starts at 0 and is replaced by attribute 0 when it is present; any
			// other id ends the attribute loop.
			biLevel.SetThreshold(new PercentValue(0.0));
			GetStream().Skip(4L);
			GetStream().ReadByte();
			long end = GetStream().GetPosition() + GetStream().ReadInt32() + 4L;
			GetStream().Skip(1L);
			byte attribute;
			while ((attribute = GetStream().ReadByte()) != UnitConverter.ElementEndMarker)
			{
				if (attribute != 0)
				{
					break;
				}
				biLevel.SetThreshold(new PercentValue(GetStream().ReadInt32()));
			}
			GetStream().Seek(end);
			result = biLevel;
			break;
		}
		case ExtensionKind.Value25:
			GetRecordHandler().ReadExtension25();
			break;
		case ExtensionKind.Value26:
			GetRecordHandler().ReadExtension26();
			break;
		case ExtensionKind.Value28:
			GetRecordHandler().ReadExtension28();
			break;
		case ExtensionKind.Value29:
			GetRecordHandler().ReadExtension29();
			break;
		case ExtensionKind.Value30:
			GetRecordHandler().ReadExtension30();
			break;
		default:
			// Kinds not listed are skipped whole and return null; ReadBlipEffects still adds that
			// null to its list.
			GetStream().SkipRecord();
			return null;
		}
		return result;
	}
}
