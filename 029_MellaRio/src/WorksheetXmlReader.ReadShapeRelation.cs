/*
 * Reads worksheet XML parts: relationship attributes on shapes, comment lists, shared-string
 * items, VML shape type definitions and shapes, and single shared-string entries. Type definitions
 * cache a ShapeParser per numeric type id in aprv and store a shape model by id in sheetShapes.
 * Shape reading later looks up that model by id, picks a parser by type id, copies the element
 * into a memory stream and parses the copy. If the first parse returns false, the copy is parsed
 * again by an XmlShapeParser on a fresh XlsShape. For that reason type definitions must be read
 * into the same dictionary before the shapes that refer to them, or those shapes are skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using System.IO;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlReader
{
	private static void ReadShapeRelation(XmlReader reader, XlsShape shape, RelationsCollection sheetRelation, string id, WorkbookDataHolder holder, List<string> idList, Dictionary<string, object> items)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (sheetRelation == null)
			throw new ArgumentNullException("sheetRelation");
		if (id == null)
			throw new ArgumentNullException(XmlReaderStrings.Id);
		if (holder == null)
			throw new ArgumentNullException("holder");
		if (idList == null)
			throw new ArgumentNullException("idList");

		if (reader.MoveToAttribute(XmlReaderStrings.MiscRelationAttrId, XmlReaderStrings.MiscRelationAttrName))
		{
			string attrName = reader.Value;
			NamedFlag attrValue = sheetRelation[attrName];

			// The id is recorded before the null check, so an id that does not resolve is still in
			// idList when the XmlException is thrown.
			idList.Add(attrName);

			if (attrValue == null)
				throw new XmlException(XmlReaderStrings.XmlCorrupted);

			shape.ImageRelation = attrValue;
			shape.IsHyperlink = true;
		}

		// Skip from an attribute or the element moves past the whole element and its children,
		// whether or not the attribute was present.
		reader.Skip();
	}

	private void ReadExtendedFormat(XmlReader reader, List<string> shareStringList, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);
		if (shareStringList == null)
			throw new ArgumentNullException("shareStringList");
		if (sheet == null)
			throw new ArgumentNullException("sheet");
		// The reader must already be on the comment-list element; the loop below stops at its end
		// tag and leaves the reader there without consuming it.
		if (XmlReaderStrings.CommentList != reader.LocalName)
			throw new XmlException(XmlReaderStrings.XmlCorrupted);

		reader.Read();

		while (XmlNodeType.EndElement != reader.NodeType)
		{
			if (XmlNodeType.Element != reader.NodeType
				|| XmlReaderStrings.Comment != reader.LocalName)
			{
				reader.Skip();

				continue;
			}

			// This branch does not advance the reader itself, so ReadExtendedFormatList must
			// consume the Comment element or the loop never ends.
			ReadExtendedFormatList(reader, shareStringList, sheet);
		}
	}


	/// <summary>
	/// Collects the text of each ShareStringItem child in document order; for example, two items
	/// "A" and "B" give ["A", "B"]. Other nodes are stepped over one at a time.
	/// </summary>
	private List<string> ReadStringItems(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);
		if (XmlNodeType.Element != reader.NodeType)
			throw new XmlException();
		if (XmlReaderStrings.ShareStringList != reader.LocalName)
			throw new XmlException();

		List<string> shareStringList = new List<string>();
		reader.Read();

		while (XmlNodeType.EndElement != reader.NodeType)
		{
			if (XmlNodeType.Element != reader.NodeType
				|| XmlReaderStrings.ShareStringItem != reader.LocalName)
			{
				reader.Read();

				continue;
			}

			// ReadElementContentAsString also moves the reader past the item's end tag, so the
			// loop continues with the next sibling.
			string result = reader.ReadElementContentAsString();
			shareStringList.Add(result);
		}
		// Consumes the list's end tag so the caller resumes after the list.
		reader.Read();
		return shareStringList;
	}

	private void ReadShape(XmlReader reader, Dictionary<string, XlsShape> sheetShapes, RelationsCollection sheetRelation, string id)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);
		if (sheetShapes == null)
			throw new ArgumentNullException("sheetShapes");
		if (id == null || id.Length == 0)
			throw new ArgumentOutOfRangeException(XmlReaderStrings.Id);

		// Shapes without an ID attribute are rejected; shapes whose decoded id is not in
		// sheetShapes are skipped whole.
		if (!reader.MoveToAttribute(XmlReaderStrings.ID))
			throw new XmlException();

		string Id = UtilityMethods.DecodeShareString(reader.Value);

		XlsShape shapeModel;
		if (!sheetShapes.TryGetValue(Id, out shapeModel))
		{
			reader.Skip();
			return;
		}

		int typeId;
		// An explicit type-id attribute takes precedence over the instance stored on the model's
		// inner record.
		if (reader.MoveToAttribute(XmlReaderStrings.ShapeTypeId))
			typeId = int.Parse(reader.Value);
		else
			typeId = shapeModel.InnerSpRecord.Instance;

		ShapeParser shape;
		if (!aprv.TryGetValue(typeId, out shape))
			throw new XmlException();

		reader.MoveToElement();
		MemoryStream shapeStream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateWriter(shapeStream, Encoding.UTF8);
		// WriteNode copies the element and its subtree and leaves the original reader past it, so
		// the copy can be read twice from position 0.
		writer.WriteNode(reader, false);
		writer.Flush();
		shapeStream.Position = 0L;
		reader = UtilityMethods.CreateReader(shapeStream);

		if (shape.ParseShape(reader, shapeModel, sheetRelation, id))
			return;

		// Fallback: a new XlsShape keeps only the old Instance and XmlTypeStream and is flagged as
		// VML. The replacement is not put back into sheetShapes here.
		shape = new XmlShapeParser();
		shapeStream.Position = 0L;
		reader = UtilityMethods.CreateReader(shapeStream);
		int instance = shapeModel.Instance;
		Stream xmlTypeStream = shapeModel.XmlTypeStream;
		shapeModel = new XlsShape(shapeModel.AppImplementation, shapeModel.Parent);
		shapeModel.VmlShape = true;
		shapeModel.XmlTypeStream = xmlTypeStream;
		shapeModel.SetShapeInstance(instance);
		shape.ParseShape(reader, shapeModel, sheetRelation, id);
	}

	private void ReadShapeWithLayout(XmlReader reader, Dictionary<string, XlsShape> sheetShapes, RelationsCollection sheetRelation, string id, ShapeCollectionBase shapes, Stream shapeLayoutStream)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);
		if (sheetShapes == null)
			throw new ArgumentNullException("sheetShapes");
		if (id == null || id.Length == 0)
			throw new ArgumentOutOfRangeException(XmlReaderStrings.Id);

		string Id;
		if (reader.MoveToAttribute(XmlReaderStrings.ID))
			Id = UtilityMethods.DecodeShareString(reader.Value);
		else
			Id = XmlReaderStrings.DefaultShapeId;

		// With no type definitions read yet, a placeholder picture is made from this element's own
		// type attribute.
		if (sheetShapes.Count == 0)
		{
			string xmlShapeId = null;
			string sType = null;

			// The first character of the type attribute is dropped. The type number is then the
			// text after the first 't'. For example, "#ab_t75" becomes "ab_t75", then "75", which
			// parses to 75. With no 't', IndexOf gives -1 and the whole string is parsed.
			if (reader.MoveToAttribute(XmlReaderStrings.ShapeType))
				xmlShapeId = reader.Value.Substring(1, reader.Value.Length - 1);
			else
				xmlShapeId = Id;

			if (xmlShapeId != null)
				sType = xmlShapeId.Substring(xmlShapeId.IndexOf('t') + 1);

			if (xmlShapeId == null || sType == null)
				throw new XmlException();

			int shapeTypeId = int.Parse(sType);
			reader.MoveToElement();

			ShapeParser typeParser;
			if (!aprv.TryGetValue(shapeTypeId, out typeParser))
			{
				typeParser = new XmlShapeParser();
				// An unknown type id gets a new XmlShapeParser that is cached, so the lookup
				// further down always finds a parser for this id.
				aprv[shapeTypeId] = typeParser;
			}

			if (shapeLayoutStream != null)
				shapes.ShapeLayoutStream = shapeLayoutStream;

			XlsShape picture = new ExcelPicture((ExcelObjectFactory)shapes.AppImplementation, shapes);
			picture.SetShapeInstance(shapeTypeId);
			picture.VmlShape = true;

			// The placeholder is keyed by xmlShapeId while the lookup below uses Id, so the
			// element is parsed only when the two are equal.
			if (!sheetShapes.ContainsKey(xmlShapeId))
				sheetShapes.Add(xmlShapeId, picture);
		}

		XlsShape shapeModel;
		if (!sheetShapes.TryGetValue(Id, out shapeModel))
		{
			reader.Skip();
			return;
		}

		int typeId;
		if (reader.MoveToAttribute(XmlReaderStrings.ShapeTypeId))
			typeId = int.Parse(reader.Value);
		else
			typeId = shapeModel.InnerSpRecord.Instance;

		ShapeParser shape;
		if (!aprv.TryGetValue(typeId, out shape))
			throw new XmlException();

		reader.MoveToElement();
		MemoryStream shapeStream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateWriter(shapeStream, Encoding.UTF8);
		writer.WriteNode(reader, false);
		writer.Flush();
		shapeStream.Position = 0L;
		reader = UtilityMethods.CreateReader(shapeStream);

		if (shape.ParseShape(reader, shapeModel, sheetRelation, id))
			return;

		shape = new XmlShapeParser();
		shapeStream.Position = 0L;
		reader = UtilityMethods.CreateReader(shapeStream);
		int instance = shapeModel.Instance;
		Stream xmlTypeStream = shapeModel.XmlTypeStream;
		shapeModel = new XlsShape(shapeModel.AppImplementation, shapeModel.Parent);
		shapeModel.VmlShape = true;
		shapeModel.XmlTypeStream = xmlTypeStream;
		shapeModel.SetShapeInstance(instance);
		shape.ParseShape(reader, shapeModel, sheetRelation, id);
	}

	private void ReadShapeTypeDefinitions(XmlReader reader, ShapeCollectionBase shapes, Dictionary<string, XlsShape> sheetShapes, Stream shapeLayoutStream)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);
		if (shapes == null)
			throw new ArgumentNullException("shapes");
		if (sheetShapes == null)
			throw new ArgumentNullException("sheetShapes");

		string Id = null;
		string sType = null;

		if (reader.MoveToAttribute(XmlReaderStrings.ID))
			Id = reader.Value;

		// The type id is read from the Office-namespace attribute; both it and ID are required.
		if (reader.MoveToAttribute(XmlReaderStrings.ShapeTypeIdLocalName, XmlReaderStrings.OfficeNamespace))
			sType = reader.Value;

		if (Id == null || sType == null)
			throw new XmlException();

		int typeId = int.Parse(sType);
		reader.MoveToElement();

		ShapeParser shape;
		if (!aprv.TryGetValue(typeId, out shape))
		{
			shape = new XmlShapeParser();
			aprv[typeId] = shape;
		}

		// Only a non-null layout stream replaces the one already on the collection.
		if (shapeLayoutStream != null)
			shapes.ShapeLayoutStream = shapeLayoutStream;

		XlsShape shapeModel = shape.ParseShapeType(reader, shapes);
		shapeModel.SetShapeInstance(typeId);
		shapeModel.VmlShape = true;

		// The first definition read for an id wins; later duplicates are built but not stored.
		if (!sheetShapes.ContainsKey(Id))
			sheetShapes.Add(Id, shapeModel);
	}

	/// <summary>
	/// Requires the reader on a shared-string item element and returns the index that the
	/// workbook's shared-string table gives for the parsed rich text.
	/// </summary>
	internal int ReadSharedStringIndex(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException("xmlReader");

		if (reader.LocalName != WorksheetXmlWriter5.SharedStringItemElement)
			throw new XmlException(WorksheetXmlWriter5.SharedStringItemElement);

		SSTDictionary innerShareStringTable = aprt.InnerSST;
		RichTextString2 text = ReadNamedElement(reader, WorksheetXmlWriter5.SharedStringItemElement);

		return innerShareStringTable.AddIncrease(text, true);
	}

}
