/*
 * Reads shape-related markup for a Word XML document reader and turns it into WelriTec objects.
 * ApplyTextBoxStyle turns one style name/value pair into settings on a text box's format, using a
 * lookup table to pick the case and keeping unmatched pairs as raw strings. DetectShapeType scans
 * a pict element's descendants once, in document order, and chooses a shape kind: some elements
 * decide at once, while others set flags that are weighed after the scan. ParsePairs and
 * ParseIntList turn attribute strings into column bounds and integer lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using System.Globalization;
using System.Text.RegularExpressions;

internal partial class WordxmlDocumentReader : IDisposable
{
	#region Shape/TextBox 
	void ApplyTextBoxStyle(WelriTec.Fields.TextBox textBox, string propertyName, string propertyValue)
	{
		// The table returns an index that picks the case below. Names not in the table are kept in
		// DocxStyleProps as "name:value" so the pair is not lost.
		if (propertyName != null && InitTextBoxPropsDictionary().TryGetValue(propertyName, out int index))
		{
			TextBoxFormat format = textBox.Format;
			switch (index)
			{
				case 0:
					format.HorizontalPosition = ParseLength2(propertyValue);
					break;
				case 1:
					format.VerticalPosition = ParseLength2(propertyValue);
					break;
				case 2:
					format.Width = ParseLength2(propertyValue);
					break;
				case 3:
					format.Height = ParseLength2(propertyValue);
					break;
				case 4:
					{
						// int.Parse throws FormatException on non-integer text, so this case needs
						// a whole number.
						int value = int.Parse(propertyValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
						format.OrderIndex = value;
						// A value of zero or less places the box behind text and a positive value
						// places it in front. For example, -251658240 gives Behind and 5 gives
						// InFrontOfText.
						format.IsBelowText = !(value > 0);
						if (textBox.Format.IsBelowText)
						{
							textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
						}
						else
						{
							textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
						}
						break;
					}
				case 5:
					format.HorizontalAlignment = ParseHorizontalAlignment(propertyValue);
					break;
				case 6:
					format.VerticalAlignment = ParseShapeVerticalAlignment(propertyValue);
					break;
				case 7:
					format.VerticalOrigin = ParseVerticalOrigin(propertyValue);
					break;
				case 8:
					format.HorizontalOrigin = ParseHorizontalOrigin(propertyValue);
					break;
				case 9:
					// These four percent settings take the parsed length divided by 10, so a
					// parsed 500 becomes 50.
					format.LeftPercent = ParseLength2(propertyValue) / 10;
					break;
				case 10:
					format.TopPercent = ParseLength2(propertyValue) / 10;
					break;
				case 11:
					format.WidthPercent = ParseLength2(propertyValue) / 10;
					break;
				case 12:
					format.HeightPercent = ParseLength2(propertyValue) / 10;
					break;
				case 13:
					format.RelationWidth = ParseHorizontalOrigin(propertyValue);
					break;
				case 14:
					format.RelationHeight = ParseVerticalOrigin(propertyValue);
					break;
				case 15:
					format.TextAnchor = ParseVerticalAlignment(propertyValue);
					break;
				case 16:
					{
						// The angle is rounded and a negative angle is moved up by one turn. For
						// example, -30 becomes 330 and 45.6 becomes 46. Anything below -360 stays
						// negative, so -400 gives -40.
						int value = (int)Math.Round(ParseLength2(propertyValue));
						if (value >= 0)
						{
							format.Rotation = value;
						}
						else
						{
							format.Rotation = 360 + value;
						}
					}
					break;
				case 17:
					format.WrapDistanceLeft = ParseLength2(propertyValue);
					break;
				case 18:
					format.WrapDistanceRight = ParseLength2(propertyValue);
					break;
				case 19:
					format.WrapDistanceTop = ParseLength2(propertyValue);
					break;
				case 20:
					format.WrapDistanceBottom = ParseLength2(propertyValue);
					break;
				case 21:
					textBox.Format.TextBoxWrapMode = ParseWrapMode(propertyValue);
					break;
				default:
					// Indexes the table returns that no case handles are also kept as raw
					// "name:value" strings.
					textBox.Format.DocxStyleProps.Add(propertyName + ":" + propertyValue);
					break;
			}
		}
		else
			textBox.Format.DocxStyleProps.Add(propertyName + ":" + propertyValue);
	}

	private TextBoxWrapMode ParseWrapMode(string wrapMode)
	{

		// Only "none" turns wrapping off. Any other value, including null, gives Square.
		switch (wrapMode)
		{
			case "none":
				return TextBoxWrapMode.None;
			case "square":
			default:
				return TextBoxWrapMode.Square;
		}

	}

	private ShapeVerticalAlignment ParseVerticalAlignment(string textAnchor)
	{
		// "middle" maps to Center. Null or any unlisted value gives None.
		switch (textAnchor)
		{
			case "top":
				return ShapeVerticalAlignment.Top;
			case "middle":
				return ShapeVerticalAlignment.Center;
			case "bottom":
				return ShapeVerticalAlignment.Bottom;
		}

		return ShapeVerticalAlignment.None;
	}


	/// <summary>
	/// Splits the property value into its two parts.
	/// </summary>
	/// <param name="propertyValue">The property value.</param>
	private string[] SplitPropertyPair(string propertyValue)
	{
		// Every lowercase 'm' is removed before splitting, so "5m:7m" gives ["5","7"]. Input with
		// one colon or three or more parts, such as "a:b:c", returns null.
		propertyValue = propertyValue.Replace("m", string.Empty);
		string[] vs = propertyValue.Split(new char[] { ':' });
		if (vs.Length == 2)
			return vs;
		return null;
	}

	#endregion
	/// <summary>
	/// parse the ShapeType
	/// </summary>
	private DocxParserShapeType DetectShapeType(MemoryStream inputStream)
	{
		string id = null;
		string type = null;
		string width = null;
		string height = null;
		string property = null;
		bool isMathcType = false;
		bool isOleObject = false;
		bool isGroupShape = false;
		bool isShape = false;
		bool isWaterMarkShape = false;

		XmlReader reader = XmlReaderFactory.Create(inputStream);

		// The reader has to begin on a Pict or pict element. Starting anywhere else throws
		// XmlException before any scanning happens.
		if (reader.LocalName != "Pict" && reader.LocalName != "pict")
			throw new XmlException("Pict");

		id = null;
		type = null;
		width = null;
		height = null;
		property = null;
		isMathcType = false;
		isOleObject = false;
		isGroupShape = false;
		isShape = false;
		isWaterMarkShape = false;

		// Only elements whose local name is in ShapeShapeTypes count. The order of elements
		// matters: case 6 returns TextboxShape only when a case 4 or 5 element came earlier.
		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			string localName = reader.LocalName;
			int tye;
			if (localName == null || !ShapeShapeTypes().TryGetValue(localName, out tye))
				continue;

			switch (tye)
			{
				case 0:
					return DocxParserShapeType.GroupedShape;
				case 1:
					return DocxParserShapeType.OleObject;
				case 2:
					{
						type = reader.GetAttribute("type");
						id = reader.GetAttribute("type");
						isOleObject = true;
						break;
					}
				case 3:
					{
						isWaterMarkShape = true;
						break;
					}
				case 4:
				case 5:
					{
						isShape = true;
						break;
					}
				case 6:
					{
						isGroupShape = true;
						if (isShape)
							return DocxParserShapeType.TextboxShape;
						break;
					}
				case 7:
					{
						width = reader.GetAttribute("width");
						break;
					}
				case 8:
					{
						isMathcType = true;
						// The height variable takes the spid attribute from the namespace keyed
						// "n". It is later checked against entries.
						height = reader.GetAttribute("spid", attributeNames["n"]);
						property = reader.GetAttribute("style", attributeNames["n"]);
						break;
					}
				case 9:
				case 10:
					return DocxParserShapeType.XmlParagraphItem;
				case 11:
					{
						// A non-empty relationship id decides the result only after a case 2
						// element has set isOleObject.
						string imagerelationid = reader.GetAttribute("id", attributeNames["r"]);
						if (!string.IsNullOrEmpty(imagerelationid) && isOleObject)
							return DocxParserShapeType.XmlParagraphItem;
						break;
					}
			}
		}

		// These checks run in order. An id starting "WaterMarkText" with no case 3 element misses
		// the first check and reaches the third, which returns WatermarkPicture.
		if (!string.IsNullOrEmpty(id))
		{
			if (id.StartsWith("WaterMarkText") && isWaterMarkShape)
				return DocxParserShapeType.WatermarkText;
			if (id.StartsWith("WaterMarkPicture") && !isWaterMarkShape)
				return DocxParserShapeType.WatermarkPicture;
			if (id.StartsWith("WaterMark"))
				return DocxParserShapeType.WatermarkPicture;
		}

		if (isShape && type == "textbox")
			return DocxParserShapeType.TextboxShape;

		// width holds the raw attribute text here, so only the exact string "true" passes.
		if (width != null && type != null && width == "true" && type == "image" && isMathcType && !isShape)
			return DocxParserShapeType.PictureShape;

		if (width == null && type == "picture" && !isShape)
			return DocxParserShapeType.PictureShape;

		if (property != null && property != string.Empty)
			return DocxParserShapeType.PictureShape;

		if (height != null && entries.ContainsKey(height))
			return DocxParserShapeType.PictureShape;

		// Anything not matched above is treated as a paragraph item.
		return DocxParserShapeType.XmlParagraphItem;
	}

	private ColumnBounds[] ParsePairs(string propertyValue)
	{
		// Each match is a number, possibly negative, followed by any unit letters. Matches are
		// paired in order, so "10pt 20pt 30pt" gives one ColumnBounds(10pt, 20pt) and the unpaired
		// "30pt" is dropped.
		Regex regex = new Regex(@"-?[\d.]+\w*");
		MatchCollection matches = regex.Matches(propertyValue);
		string[] parts = new string[matches.Count];
		for (int i = 0; i < matches.Count; i++)
		{
			parts[i] = matches[i].Value;
		}
		ColumnBounds[] values = new ColumnBounds[parts.Length / 2];
		for (int i = 0; i < parts.Length / 2; i++)
		{
			values[i] = new ColumnBounds(StyleValueUnescaper.ParseValue(parts[2 * i]), StyleValueUnescaper.ParseValue(parts[2 * i + 1]));
		}
		// Fewer than two matches gives an empty array, so null is returned.
		if (values.Length != 0)
			return values;
		return null;
	}

	private List<int> ParseIntList(string propertyValue)
	{
		List<int> values = new List<int>();
		// Empty entries are skipped, so "1,,2" gives [1, 2] and an empty string gives an empty
		// list. A non-numeric entry, including one made only of spaces, throws FormatException.
		string[] csv = propertyValue.Split(new char[] { ',' });
		for (int i = 0; i < csv.Length; i++)
		{
			string s = csv[i];
			if (string.IsNullOrEmpty(s))
				continue;
			int value = int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
			values.Add(value);
		}
		return values;
	}
}
