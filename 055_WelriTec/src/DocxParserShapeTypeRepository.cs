/*
 * Classifies a shape XML fragment into a DocxParserShapeType by scanning its elements, recording
 * flags and attributes, and either returning early on certain elements or choosing a type from the
 * collected state afterwards. It shares the lazily built LookupTables.ShapeElementTypes table, the
 * attributeDefaults map from namespace key to URI, and entryCache keyed by shape id. The helpers
 * turn separator-delimited strings into coordinate pairs or integer lists, and advance a reader to
 * a named element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents.Converters;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

internal partial class DocxParserShapeTypeRepository : IDisposable
{
	///<summary>
	///finds shape type from the shape container
	///</summary>
	private DocxParserShapeType ParseShapeType(MemoryStream stream)
	{
		// These locals gather attribute values and flags during the scan; they matter only when no
		// element triggers an early return.
		string name = null;
		string graphicUri = null;

		string chId = null;
		string spid = null;
		string imageName = null;
		string textValue = null;

		bool hasImageData = false;
		bool hasStroke = false;
		bool hasPath = false;
		bool hasTypeAttributes = false;
		bool hasTextFlag = false;

		int shapeTypeValue;

		XmlReader reader = XmlReaderFactory.Create(stream);

		// The check runs before any Read, so it tests the node the factory-created reader is
		// already on; any other root throws an XmlException with an empty message.
		if (reader.LocalName != "pict" && reader.LocalName != "shapetype")
			throw new XmlException(string.Empty);

		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			string localName = reader.LocalName;
			if (localName == null)
				continue;

			// The table is built on first use and kept in shared static state; elements whose
			// local name is not a key are skipped.
			if (LookupTables.ShapeElementTypes == null)
			{
				Dictionary<string, int> typeAttrs;
				#region type att
				typeAttrs = new Dictionary<string, int>(12);
				typeAttrs.Add("filled", 0);
				typeAttrs.Add("fillcolor", 1);
				typeAttrs.Add("stroked", 2);
				typeAttrs.Add("strokecolor", 3);
				typeAttrs.Add("strokeweight", 4);
				typeAttrs.Add("oval", 5);
				typeAttrs.Add("path", 6);
				typeAttrs.Add("path2", 7);
				typeAttrs.Add("textpath", 8);
				typeAttrs.Add("string", 9);
				typeAttrs.Add("imagedata", 10);
				typeAttrs.Add("polyline", 11);
				#endregion

				LookupTables.ShapeElementTypes = typeAttrs;
			}

			if (!LookupTables.ShapeElementTypes.TryGetValue(localName, out shapeTypeValue))
				continue;

			// The first element that hits a returning case ends the scan, so a "filled" element
			// yields GroupedShape whatever follows it.
			switch (shapeTypeValue)
			{
				case 0:
					return DocxParserShapeType.GroupedShape;

				case 1:
					return DocxParserShapeType.OleObject;

				case 2:
					graphicUri = reader.GetAttribute("type");
					name = reader.GetAttribute("id");
					hasTypeAttributes = true;
					break;

				case 3:
					hasTextFlag = true;
					break;

				case 4:
				case 5:
					hasStroke = true;
					break;

				case 6:
					// hasPath has just been set, so this returns only if a "strokeweight" or
					// "oval" element came earlier.
					hasPath = true;
					if (hasStroke && hasPath)
						return DocxParserShapeType.TextboxShape;
					break;

				case 7:
					chId = reader.GetAttribute("ChildID");
					break;

				case 8:
					hasImageData = true;
					spid = reader.GetAttribute("Spid", attributeDefaults["o"]);
					imageName = reader.GetAttribute("Name", attributeDefaults["o"]);
					break;

				case 9:
				case 10:
					return DocxParserShapeType.XmlParagraphItem;

				case 11:
					textValue = reader.GetAttribute("text", attributeDefaults["o"]);
					// Returns only when a "stroked" element appeared before this one.
					if (!string.IsNullOrEmpty(textValue) && hasTypeAttributes)
						return DocxParserShapeType.XmlParagraphItem;
					break;
			}
		}

		// Fallbacks run in order and the first match wins; for example, id "TextWatermark1" plus a
		// "strokecolor" element gives WatermarkText, while without "strokecolor" it matches none
		// of these prefixes.
		if (!string.IsNullOrEmpty(name))
		{
			if (name.StartsWith("TextWatermark") && hasTextFlag)
				return DocxParserShapeType.WatermarkText;

			if (name.StartsWith("PictureWatermark") && !hasTextFlag)
				return DocxParserShapeType.WatermarkPicture;

			if (name.StartsWith("Watermark"))
				return DocxParserShapeType.WatermarkPicture;
		}

		if (hasStroke && graphicUri == "textbox")
			return DocxParserShapeType.TextboxShape;

		if (chId != null && graphicUri != null && chId == "frame" && graphicUri == "picture" && hasImageData && !hasStroke)
			return DocxParserShapeType.PictureShape;

		if (chId == null && graphicUri == "image" && !hasStroke)
			return DocxParserShapeType.PictureShape;

		if (!string.IsNullOrEmpty(imageName))
			return DocxParserShapeType.PictureShape;

		// A spid already held in entryCache marks the shape as a picture.
		if (spid != null && entryCache.ContainsKey(spid))
			return DocxParserShapeType.PictureShape;

		return DocxParserShapeType.XmlParagraphItem;
	}

	private AdjustmentItem[] ParseCoordinatePairs(string value)
	{
		AdjustmentItem[] coordList;
		// Tokens are runs free of commas and whitespace, then paired; "10,20 30,40,50" gives
		// (10,20) and (30,40), dropping the odd trailing token, and fewer than two tokens returns
		// null.
		Regex regex = new Regex(@"[^,\s]+");
		MatchCollection matches = regex.Matches(value);
		string[] result = new string[matches.Count];

		for (int i = 0; i < matches.Count; i++)
		{
			result[i] = matches[i].Value;
		}

		coordList = new AdjustmentItem[result.Length / 2];
		for (int i = 0; i < result.Length / 2; i++)
		{
			coordList[i] = new AdjustmentItem(
				CoordinateParser.Parse(result[2 * i]),
				CoordinateParser.Parse(result[2 * i + 1]));
		}

		if (coordList.Length == 0)
			return null;

		return coordList;
	}

	private List<int> ParseIntegerList(string value)
	{
		List<int> adjList = new List<Int32>();
		// Only commas separate values and empty entries are skipped, so "1,,2," gives [1,2]; a
		// non-numeric entry makes int.Parse throw.
		string[] raw = value.Split(',');
		foreach (string s in raw)
		{
			if (String.IsNullOrEmpty(s))
				continue;
			int parsed = int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
			adjList.Add(parsed);
		}
		return adjList;
	}

	/// <summary>
	/// Moves the xml reader to the node.
	/// </summary>
	/// <param name="reader">Reader instance.</param>
	/// <param name="node">Local name of the node.</param>
	/// <param name="ns">Key of the node's namespace.</param>
	private bool ReadToElement(XmlReader reader, string node, string ns)
	{
		reader.MoveToContent();
		// Each node with attributes whose lowercased prefix equals ns goes through
		// ReadNamespaceAttributes; a match needs an element with the given local name and the URI
		// that attributeDefaults holds for ns, and false means the document ended first.
		while (reader.Read())
		{
			if (reader.AttributeCount > 0 && reader.Prefix.ToLower() == ns)
			{
				ReadNamespaceAttributes(reader);
				reader.MoveToContent();
			}

			if (reader.NodeType == XmlNodeType.Element
				&& reader.LocalName == node
				&& reader.NamespaceURI == attributeDefaults[ns])
			{
				return true;
			}
		}
		return false;
	}

}
