/*
 * Turns textual properties from Word XML into text box formatting, and sorts a serialized shape
 * element into a ShapeKind2 category. ApplyTextBoxProperty dispatches one key/value pair, which
 * SplitKeyValue can supply, to the parse helpers and writes the result onto textBox.Format.
 * ReadShapeElement reads a stream forward once and classifies it from the elements it meets.
 * IsMatchingElement advances a caller's reader, calling ReadAttributes2 along the way.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.IO;
using WelriTec.Interface;

internal partial class WordXmlImporter : IDisposable
{
	#region Localization Methods

	/// <summary>
	/// Each recognised key sets one Format property and returns. Any other key is kept verbatim as
	/// "key:value" in DocxStyleProps, so unrecognised properties are not lost.
	/// </summary>
	private void ApplyTextBoxProperty(TextBox textBox, string key, string value)
	{
		switch (key)
		{
			case "width":
				textBox.Format.Width = ParseMeasure2(value);
				return;
			case "height":
				textBox.Format.Height = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.ZIndex:
				// int.Parse throws on non-integer text, so a malformed z-index aborts the whole
				// property.
				int orderIndex = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
				textBox.Format.OrderIndex = orderIndex;
				// Zero or negative order puts the box behind text: -5 gives Behind, while 3 gives
				// InFrontOfText.
				textBox.Format.IsBelowText = orderIndex <= 0;
				if (textBox.Format.IsBelowText)
					textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
				else
					textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
				return;
			case Word2007CommonStyleNames.HorPositionAlign:
				textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(value);
				return;
			case Word2007CommonStyleNames.VertAlignPosition:
				textBox.Format.VerticalAlignment = ParseVerticalAlignment(value);
				return;
			case Word2007CommonStyleNames.PositionTop:
				textBox.Format.VerticalPosition = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.Position:
				textBox.Format.HorizontalPosition = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.VerticalRef:
				textBox.Format.VerticalOrigin = ParseVerticalOrigin(value);
				return;
			case Word2007CommonStyleNames.HorizontalRef:
				textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(value);
				return;
			case Word2007CommonStyleNames.WidthRelative:
				textBox.Format.RelationWidth = ParseHorizontalOrigin(value);
				return;
			case Word2007CommonStyleNames.HeightRelative:
				textBox.Format.RelationHeight = ParseVerticalOrigin(value);
				return;
			case Word2007CommonStyleNames.PercentWidth:
				// The parsed measure is divided by ten, so an attribute value of 500 becomes 50.
				textBox.Format.WidthPercent = ParseMeasure2(value) / 10;
				return;
			case Word2007CommonStyleNames.PercentHeight:
				textBox.Format.HeightPercent = ParseMeasure2(value) / 10;
				return;
			case Word2007CommonStyleNames.PercentLeft:
				textBox.Format.LeftPercent = ParseMeasure2(value) / 10;
				return;
			case Word2007CommonStyleNames.PercentPositionTop:
				textBox.Format.TopPercent = ParseMeasure2(value) / 10;
				return;
			case Word2007CommonStyleNames.TextAnchor:
				textBox.Format.TextAnchor = ParseVerticalAlignment2(value);
				return;
			case Word2007CommonStyleNames.WrapDistanceLeft:
				textBox.Format.WrapDistanceLeft = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.WrapDistanceRight:
				textBox.Format.WrapDistanceRight = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.WrapDistanceTop:
				textBox.Format.WrapDistanceTop = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.WrapDistanceBottom:
				textBox.Format.WrapDistanceBottom = ParseMeasure2(value);
				return;
			case Word2007CommonStyleNames.TextboxWrapMode:
				textBox.Format.TextBoxWrapMode = ParseWrapMode(value);
				return;
			case Word2007CommonStyleNames.Rotation:
				// A negative angle is shifted by a full turn, so -90 becomes 270. A value below
				// -360 stays negative after the shift.
				int rotation = (int)Math.Round(ParseMeasure2(value));
				if (rotation >= 0)
					textBox.Format.Rotation = rotation;
				else
					textBox.Format.Rotation = 360 + rotation;
				return;
			default:
				textBox.Format.DocxStyleProps.Add(key + ":" + value);
				break;
		}
	}

	/// <summary>
	/// Only the exact string "none" is recognised; every other value, including differing case,
	/// yields NotDefine.
	/// </summary>
	private FlagValue ParseWrapMode(string value)
	{
		switch (value)
		{
			case "none":
				return FlagValue.NoneMode;
			default:
				return FlagValue.NotDefine;
		}
	}

	/// <summary>
	/// Maps the Middle, Bottom and Top names to shape alignment; any other text gives None rather
	/// than throwing.
	/// </summary>
	private ShapeVerticalAlignment ParseVerticalAlignment2(string value)
	{
		switch (value)
		{
			case Word2007CommonStyleNames.Middle:
				return ShapeVerticalAlignment.Center;
			case Word2007CommonStyleNames.Bottom:
				return ShapeVerticalAlignment.Bottom;
			case Word2007CommonStyleNames.Top:
				return ShapeVerticalAlignment.Top;
			default:
				return ShapeVerticalAlignment.None;
		}

	}

	/// <summary>
	/// Removes the Space text first, then accepts only a single colon. For example "a:b:c" splits
	/// into three parts and returns null, as does text with no colon.
	/// </summary>
	private string[] SplitKeyValue(string str)
	{
		str = str.Replace(Word2007CommonStyleNames.Space, string.Empty);
		char[] delimiterchars = { ':' };
		string[] prarmStrings = str.Split(delimiterchars);
		if (prarmStrings.Length == 2)
		{
			return prarmStrings;
		}
		return null;
	}

	/// <summary>
	/// Reads the stream forward once. Some elements end the scan at once with Picture, OleObject,
	/// Group or Shape. Others only record attributes or flags, and the checks after the loop decide
	/// in order, so an earlier match wins.
	/// </summary>
	private ShapeKind2 ReadShapeElement(MemoryStream stream)
	{
		XmlReader reader = XmlReaderFactory.Create(stream);
		if (reader.LocalName != "" && reader.LocalName != "")
			throw new XmlException("");

		string uri = null, kind = null, textType = null, entryKey = null, shapeValue = null;
		bool hasTextPath = false, isGroup = false, hasGroupMarker = false, hasGraphicData = false, hasChart = false;
		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element)
				continue;
			string localName = reader.LocalName;
			if (localName == "")
			{
				return ShapeKind2.Picture;
			}
			else if (localName == "")
			{
				return ShapeKind2.OleObject;
			}
			else if (localName == "")
			{
				kind = reader.GetAttribute("");
				uri = reader.GetAttribute("");
				hasGraphicData = true;
			}
			else if (localName == "")
			{
				hasChart = true;
			}
			else if (localName == "" || localName == "")
			{
				isGroup = true;
			}
			else if (localName == "")
			{
				hasGroupMarker = true;
				// Group is returned here only when a group element was already read earlier in the
				// stream.
				if (isGroup && hasGroupMarker)
					return ShapeKind2.Group;
			}
			else if (localName == "")
			{
				textType = reader.GetAttribute("");
			}
			else if (localName == "")
			{
				hasTextPath = true;
				entryKey = reader.GetAttribute("", attributeNames[""]);
				shapeValue = reader.GetAttribute("", attributeNames[""]);
			}
			else if (localName == "" || localName == "")
			{
				return ShapeKind2.Shape;
			}
			else if (localName == "")
			{
				string relationId = reader.GetAttribute("", attributeNames[""]);
				// A relation id yields Shape only if graphic data appeared before it. Otherwise
				// scanning continues.
				if (!string.IsNullOrEmpty(relationId) && hasGraphicData)
					return ShapeKind2.Shape;
			}
		}

		// A chart result needs both the recorded uri and a chart element. Without the chart
		// element the same uri prefix falls to SmartArt.
		if (!string.IsNullOrEmpty(uri))
		{
			if (uri.StartsWith("") && hasChart)
				return ShapeKind2.Chart;
			if (uri.StartsWith("") && !hasChart)
				return ShapeKind2.SmartArt;
			if (uri.StartsWith(""))
				return ShapeKind2.SmartArt;
		}
		if (isGroup && kind == "")
			return ShapeKind2.Group;
		if (textType != null && kind != null && textType == "" && kind == "" && hasTextPath && !isGroup)
			return ShapeKind2.TextBox;
		if (textType == null && kind == "" && !isGroup)
			return ShapeKind2.TextBox;
		if (!string.IsNullOrEmpty(shapeValue))
			return ShapeKind2.TextBox;
		// The last text box test looks the recorded key up in attributeEntries. If no test
		// matches, the shape defaults to Shape.
		if (entryKey != null && attributeEntries.ContainsKey(entryKey))
			return ShapeKind2.TextBox;
		return ShapeKind2.Shape;
	}

	private CoordinatePair[] ParseCoordinatePairs(string value)
	{
		Regex regex = new Regex("");
		MatchCollection matches = regex.Matches(value);
		// Consecutive matches are paired as x then y. With five matches, two pairs are built and
		// the fifth is dropped.
		string[] parts = new string[matches.Count];
		for (int i = 0; i < matches.Count; i++)
		{
			parts[i] = matches[i].Value;
		}
		CoordinatePair[] pairs = new CoordinatePair[parts.Length / 2];
		for (int i = 0; i < parts.Length / 2; i++)
		{
			pairs[i] = new CoordinatePair(BookmarkNameParser.ParseValue(parts[2 * i]), BookmarkNameParser.ParseValue(parts[2 * i + 1]));
		}
		// Fewer than two matches give null instead of an empty array.
		if (pairs.Length == 0)
		{
			return null;
		}
		return pairs;
	}

	/// <summary>
	/// Empty items are skipped, so "1,,2," gives [1, 2]. NumberStyles.Integer tolerates surrounding
	/// whitespace and a sign, but other text makes int.Parse throw.
	/// </summary>
	private List<int> ParseIntList(string value)
	{
		List<int> numbers = new List<int>();
		char[] delimiterchars = { ',' };
		string[] items = value.Split(delimiterchars);
		for (int i = 0; i < items.Length; i++)
		{
			string item = items[i];
			if (string.IsNullOrEmpty(item))
				continue;
			numbers.Add(int.Parse(item, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}
		return numbers;
	}

	/// <summary>
	/// Consumes the reader up to the first element whose local name and namespace URI match. The
	/// URI comes from attributeNames by prefix. Returns false once the reader is exhausted, leaving
	/// it at the end.
	/// </summary>
	private bool IsMatchingElement(XmlReader reader, string elementName, string namespacePrefix)
	{
		reader.MoveToContent();
		while (reader.Read())
		{
			// The node's prefix is lowercased before the comparison but namespacePrefix is not, so
			// callers pass it in lower case.
			if (reader.AttributeCount > 0 && reader.Prefix.ToLower() == namespacePrefix)
			{
				ReadAttributes2(reader);
				reader.MoveToContent();
			}

			if (reader.NodeType == XmlNodeType.Element
				&& reader.LocalName == elementName
				&& reader.NamespaceURI == attributeNames[namespacePrefix])
				return true;
		}
		return false;
	}

	#endregion Localization Methods
}
