/*
 * Parses shape XML by copying the current element into UTF-8 memory streams. ParseShapeType reads
 * the integer objectType attribute and passes the element to CreateUnknownObject. That method
 * registers the copy as a serializer among the worksheet writers and sets the worksheet's
 * unknown-shape flag. ParseShape stores a copy of the node on a clone of the shape and takes the
 * image relation from the first matching element.
 */
using System;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class XmlShapeParser : ShapeParser {
	
	///<inheritdoc/>
	public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase impl) {
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));
		if (impl == null)
			throw new ArgumentNullException(nameof(impl));
		// An element without this attribute throws XmlException; a value that is not an integer
		// makes int.Parse throw.
		if (reader.MoveToAttribute("objectType"
			, CellsColor.b("", 11))) {
			int objType = int.Parse(reader.Value);
			// Moves back to the element so that WriteNode in CreateUnknownObject copies the whole
			// element, not just the attribute.
			reader.MoveToElement();
			CreateUnknownObject(objType, reader, impl);
			return new XlsShape(impl.AppImplementation, impl);
		}
		throw new XmlException();
	}
	
	///<inheritdoc/>
	public override bool ParseShape(XmlReader reader, XlsShape shape,
		RelationsCollection relations, string itemPath) {
		XlsShape clone = (XlsShape)shape.Clone(shape.Parent);
		var stream = new System.IO.MemoryStream();
		var content = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
		content.WriteNode(reader, false);
		content.Flush();
		clone.XmlDataStream = stream;
		stream.Position = 0;
		// The node is read again from the buffered copy, because WriteNode has already moved the
		// original reader past it.
		reader = UtilityMethods.CreateReader(stream);
		reader.Read();
		const string name = "";
		while (reader.NodeType != XmlNodeType.None) {
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CellsColor.b("", 3)) {
				if (reader.MoveToAttribute(CellsColor.b("", 3), name)) {
					string rId = reader.Value;
					clone.ImageRelation = (NamedFlag)relations[rId].Clone();
					clone.ImageRelationId = rId;
				}
				// Stops at the first element with this local name, whether or not it has the
				// attribute.
				break;
			}
			reader.Read();
		}
		// Rewinds the stream so that readers of XmlDataStream start at the beginning.
		stream.Position = 0;
		return true;
	}
	
	
	private void CreateUnknownObject(int obj, XmlReader reader, ShapeCollectionBase wsImpl) {
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));
		if (wsImpl == null)
			throw new ArgumentNullException(nameof(wsImpl));
		var stream = new System.IO.MemoryStream();
		var content = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
		content.WriteNode(reader, false);
		content.Flush();
		var impl = wsImpl.WorksheetBase;
		var unknown = new StreamXmlSerializer(stream);
		// Stored under obj, so a later shape with the same objectType replaces an earlier one in
		// that slot.
		impl.DataHolder.GetContext().GetWorksheetWriter().GetWriters()[obj] = unknown;
		impl.UnknownVmlShapes = true;
	}
}
