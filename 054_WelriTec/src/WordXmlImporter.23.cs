/*
 * Reads the attributes of a floating picture or shape element from an XmlReader and copies them
 * onto a DocPicture or FloatingShape. Each reader splits the "Id" attribute into
 * semicolon-separated key-value options and passes each one to the ApplyPictureOption overload
 * that matches the object's type; those options cover position, wrap distances, stacking order and
 * size. If "BehindDoc" is "1", the reader then sets a default single black border of 0.5 and lets
 * "StrokeColor" and "StrokeWeight" override it. The picture reader also reads the display mode,
 * the wrap polygon and the overlap flag.
 */
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing;
using System.Xml.XPath;
using System.Globalization;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Tables;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Maps a border style keyword to BorderStyle. Any unlisted value falls to the default and
	/// gives BorderStyle.None, and so does null, because a string switch on null matches no case.
	/// </summary>
	private BorderStyle ParseBorderStyle(string value)
	{
		switch (value)
		{
			case "single":
				return BorderStyle.Single;
			case "double":
				return BorderStyle.Double;
			case "thick":
				return BorderStyle.Thick;
			case "hairline":
				return BorderStyle.Hairline;
			case "dotted":
				return BorderStyle.Dot;
			case "dashed":
				return BorderStyle.DashLargeGap;
			case "dot-dash":
				return BorderStyle.DotDash;
			case "dot-dot-dash":
				return BorderStyle.DotDotDash;
			case "triple":
				return BorderStyle.Triple;
			case "thin-thick-small":
				return BorderStyle.ThinThickSmallGap;
			case "thick-thin-small":
				return BorderStyle.ThickThinSmallGap;
			case "thin-thick-medium":
				return BorderStyle.ThinThickMediumGap;
			case "thick-thin-medium":
				return BorderStyle.ThickThinMediumGap;
			case "thin-thick-large":
				return BorderStyle.ThinThickLargeGap;
			case "thick-thin-large":
				return BorderStyle.ThickThinLargeGap;
			case "thin-thick-thin-small":
				return BorderStyle.ThinThickThinSmallGap;
			case "thin-thick-thin-medium":
				return BorderStyle.ThinThickThinMediumGap;
			case "thin-thick-thin-large":
				return BorderStyle.ThinThickThinLargeGap;
			case "wave":
				return BorderStyle.Wave;
			case "double-wave":
				return BorderStyle.DoubleWave;
			case "dash-small":
				return BorderStyle.DashSmallGap;
			case "dash-dot-stroked":
				return BorderStyle.DashDotStroker;
			case "emboss":
				return BorderStyle.Emboss3D;
			case "engrave":
				return BorderStyle.Engrave3D;
			case "outset":
				return BorderStyle.Outset;
			case "inset":
				return BorderStyle.Inset;
			default:
				return BorderStyle.None;
		}
	}
	private void ReadPictureAttributes2(XmlReader reader, IDocumentObject documentObject)
	{
		DocPicture picture = documentObject as DocPicture;
		string value = reader.GetAttribute("Id");
		if (value != null)
		{
			value = value.Trim();
			char[] separators = new[] { ';' };
			// Options are applied in the order they appear in the string, so a later key overrides
			// an earlier one that sets the same property.
			string[] parts = value.Split(separators);
			string[] pair = new string[2];
			for (int i = 0, total = parts.Length; i < total; i++)
			{
				pair = SplitKeyValue(parts[i]);
				// A part that SplitKeyValue cannot split returns null and is skipped, so one
				// malformed option does not stop the rest.
				if (pair == null)
					continue;
				ApplyPictureOption(picture, pair[0], pair[1]);
			}
		}
		picture.AlternativeText = reader.GetAttribute("Description");

		value = reader.GetAttribute("BehindDoc");
		if (!string.IsNullOrEmpty(value) && value == "1")
		{
			// These defaults stand unless a usable StrokeColor or StrokeWeight follows. For
			// example, a StrokeColor of "#FF0000 [x]" keeps only the first space-separated token,
			// "#FF0000", and makes the border red.
			picture.Borders.BorderType = BorderStyle.Single;
			picture.Borders.LineWidth = 0.5f;
			picture.Borders.Color = Color.Black;

			value = reader.GetAttribute("StrokeColor");
			if (!string.IsNullOrEmpty(value))
			{
				var colors = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (colors.Length > 0)
					picture.Borders.Color = ColorTranslator.FromHtml(colors[0]);
			}

			value = reader.GetAttribute("StrokeWeight");
			if (!string.IsNullOrEmpty(value))
				picture.Borders.LineWidth = ParseLineWidth(value);
		}

		value = reader.GetAttribute("Display", attributeNames["Display"]);
		if (!string.IsNullOrEmpty(value))
			picture.LayoutInCell = value == "block" ? false : true;

		value = reader.GetAttribute("WrapPolygon");
		if (!string.IsNullOrEmpty(value))
			picture.WrapPolygon = ParseCoordinatePairs(value);

		value = reader.GetAttribute("AllowOverlap", attributeNames["AllowOverlap"]);
		if (!string.IsNullOrEmpty(value))
			picture.AllowOverlap = value == "indiscriminately" || value == "always" ? false : true;
	}
	/// <summary>
	/// Handles a single option from the picture's Id string. Unknown keys match no case and are
	/// ignored.
	/// </summary>
	private void ApplyPictureOption(DocPicture picture, string name, string value)
	{
		switch (name)
		{
			case "horz-posi-rel":
				picture.HorizontalOrigin = ParseHorizontalOrigin(value);
				break;
			case "horz-posi-offset":
				picture.HorizontalPosition = ParseMeasure2(value);
				break;
			case "vert-posi-rel":
				picture.VerticalOrigin = ParseVerticalOrigin(value);
				break;
			case "vert-posi-offset":
				picture.VerticalPosition = ParseMeasure2(value);
				break;
			case "dist-t":
				picture.WrapDistanceTop = ParseMeasure2(value);
				break;
			case "dist-b":
				picture.WrapDistanceBottom = ParseMeasure2(value);
				break;
			case "dist-l":
				picture.WrapDistanceLeft = ParseMeasure2(value);
				break;
			case "dist-r":
				picture.WrapDistanceRight = ParseMeasure2(value);
				break;
			case "z-ord":
				// long.Parse throws on text that is not an integer, and that exception ends the
				// whole attribute read. A positive order puts the picture in front of the text,
				// while zero or a negative order puts it behind. For example, "-5" makes
				// IsUnderText true and sets Behind.
				long order = long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
				picture.OrderIndex = order;
				picture.IsUnderText = order > 0 ? false : true;
				if (picture.IsUnderText)
					picture.TextWrappingStyle = TextWrappingStyle.Behind;
				else
					picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
				break;
			case "align-x":
				picture.HorizontalAlignment = ParseHorizontalAlignment(value);
				break;
			case "width":
				picture.Width = ParseMeasure2(value);
				break;
			case "height":
				picture.Height = ParseMeasure2(value);
				break;
			case "flow-with-text":
				if (!string.IsNullOrEmpty(value) && value == "true")
				{
					// These origins are only reset when the value is exactly "true". A
					// horz-posi-rel or vert-posi-rel option that appears later in the Id string
					// still replaces them.
					picture.HorizontalOrigin = HorizontalOrigin.Column;
					picture.VerticalOrigin = VerticalOrigin.Paragraph;
				}
				break;
			case "align-y":
				picture.VerticalAlignment = ParseVerticalAlignment(value);
				break;
		}
	}
	private void ReadShapeAttributes(XmlReader reader, IDocumentObject documentObject)
	{
		FloatingShape shape = documentObject as FloatingShape;
		string value = reader.GetAttribute("Id");
		if (value != null)
		{
			value = value.Trim();
			char[] separators = new[] { ';' };
			string[] parts = value.Split(separators);
			string[] pair = new string[2];
			for (int i = 0, total = parts.Length; i < total; i++)
			{
				pair = SplitKeyValue(parts[i]);
				if (pair == null)
					continue;
				// The shape's static type is FloatingShape, so this call binds to the
				// FloatingShape overload, not the DocPicture one.
				ApplyPictureOption(shape, pair[0], pair[1]);
			}
		}
		shape.AlternativeText = reader.GetAttribute("Description");
		value = reader.GetAttribute("BehindDoc");
		// Unlike the picture reader, this checks only for null. An empty StrokeWeight still
		// reaches ParseLineWidth, while an empty StrokeColor splits into no tokens and leaves the
		// border black.
		if (value != null && value == "1")
		{
			Borders borders = shape.Borders;
			borders.BorderType = BorderStyle.Single;
			borders.LineWidth = 0.5f;
			borders.Color = Color.Black;

			value = reader.GetAttribute("StrokeColor");
			if (value != null)
			{
				var colors = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (colors.Length > 0)
					borders.Color = ColorTranslator.FromHtml(colors[0]);
			}

			value = reader.GetAttribute("StrokeWeight");
			if (value != null)
				borders.LineWidth = ParseLineWidth(value);
		}
	}
	/// <summary>
	/// Accepts a smaller set of keys than the picture overload: offsets, top and bottom wrap
	/// distances, and z-ord. Every measure goes through ParseMeasure2 and is then divided by 127
	/// before it is set. For example, a parsed 254 is set as 2.
	/// </summary>
	private void ApplyPictureOption(FloatingShape shape, string name, string value)
	{
		switch (name)
		{
			case "horz-posi-offset":
				shape.SetHorizontalPosition(ParseMeasure2(value) / 127f);
				break;
			case "vert-posi-offset":
				shape.SetVerticalPosition(ParseMeasure2(value) / 127f);
				break;
			case "dist-t":
				shape.SetWrapDistanceTop(ParseMeasure2(value) / 127f);
				break;
			case "dist-b":
				shape.SetWrapDistanceBottom(ParseMeasure2(value) / 127f);
				break;
			case "z-ord":
				// Uses int rather than long, so an order outside the int range throws
				// OverflowException. The sign rule matches the picture case: only a positive order
				// puts the shape in front of the text.
				int order = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
				shape.OrderIndex = order;
				shape.IsUnderText = order > 0 ? false : true;
				if (shape.IsUnderText)
					shape.TextWrappingStyle = TextWrappingStyle.Behind;
				else
					shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
				break;
		}
	}
}
