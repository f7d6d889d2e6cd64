using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class PictureShapeParser : ShapeParser
{
	public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase parentCollection)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (parentCollection == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		reader.Skip();
		return new ExcelPicture((ExcelObjectFactory)parentCollection.AppImplementation, parentCollection);
	}

	public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relations, string sPath)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		string text = null;
		int num = -1;
		XlsBitmapShape xlsBitmapShape = null;
		if (reader.LocalName != RecordTableEnumerator.b("", 6))
		{
			throw new XmlException(RecordTableEnumerator.b("", 6));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6)))
		{
			text = reader.Value;
			num = ParseShapeId(text);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			text = reader.Value;
			if (num == -1)
			{
				num = ParseShapeId(text);
			}
		}
		xlsBitmapShape = (XlsBitmapShape)shape.Clone(shape.Parent, null, null, false);
		// SetParentShape (bcg: the picture's link to the shape type it was made from) is held nowhere; form controls are on no job path
#if MELLARIO_UNSETTLED_FORM_CONTROL_PICTURE
		xlsBitmapShape.bcg(shape);
#endif
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			if (reader.Value == RecordTableEnumerator.b("", 6))
			{
				xlsBitmapShape.HasBorder = true;
			}
			else
			{
				xlsBitmapShape.HasBorder = false;
			}
		}
		string attributeValue = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			attributeValue = reader.Value;
			// ChartShapeParser.ApplyShapeAttribute (spr4171) is held nowhere; form controls are on no job path
#if MELLARIO_UNSETTLED_FORM_CONTROL_PICTURE
			spr4171.__n5feceb66ffc86f38d952786c(attributeValue, xlsBitmapShape);
#endif
		}
		if (text != null && text != "")
		{
			xlsBitmapShape.SetName(text);
		}
		reader.Read();
		if (num != -1)
		{
			xlsBitmapShape.ShapeId = num;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string text2 = reader.LocalName;
				if (text2 == null)
				{
					reader.Skip();
				}
				else if (text2 == RecordTableEnumerator.b("", 6))
				{
					ParseBlipFill(reader, text, xlsBitmapShape, relations, sPath);
				}
				else if (text2 == RecordTableEnumerator.b("", 6))
				{
					ParseClientData(reader, xlsBitmapShape);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Read();
			}
		}
		reader.Read();
		return true;
	}

	private int ParseShapeId(string value)
	{
		int num = value.IndexOf(RecordTableEnumerator.b("", 1));
		int result = -1;
		if (num >= 0)
		{
			string s = value.Substring(num + 2);
			int parsed;
			if (int.TryParse(s, out parsed))
			{
				result = parsed;
			}
		}
		return result;
	}

	private void ParseClientData(XmlReader reader, XlsBitmapShape shape)
	{
		if (reader.LocalName != RecordTableEnumerator.b("", 1))
		{
			throw new XmlException(RecordTableEnumerator.b("", 1));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		reader.Read();
		shape.IsMoveWithCell = true;
		shape.IsSizeWithCell = true;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == null)
			{
				reader.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape.IsMoveWithCell = !LineStyleLookup.ReadBoolValue(reader, true);
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape.IsSizeWithCell = !LineStyleLookup.ReadBoolValue(reader, true);
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				ParseAnchor(reader, shape);
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape.IsDDE = true;
				reader.Read();
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape.IsCamera = true;
				reader.Read();
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape.RefRange = reader.ReadElementContentAsString();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ParseBlipFill(XmlReader reader, string name, XlsBitmapShape shape, RelationsCollection relations, string sPath)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
		}
		if (sPath == null || sPath.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 18))
		{
			throw new XmlException(RecordTableEnumerator.b("", 18));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18)))
		{
			string text = reader.Value;
			NamedFlag relation = relations[text];
			if (relation == null)
			{
				throw new XmlException(RecordTableEnumerator.b("", 18));
			}
			XlsWorksheetBase worksheet = shape.Worksheet;
			string targetPath = WorkbookDataHolder.CombinePath(sPath, relation.GetKey());
			Image picture = worksheet.DataHolder.GetContext().ReadImage(targetPath);
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
			{
				shape.CropLeftOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
				shape.CropLeftOffset = shape.CropLeftOffset * 3 / 2;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
			{
				shape.CropRightOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
				shape.CropRightOffset = shape.CropRightOffset * 3 / 2;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
			{
				shape.CropBottomOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
				shape.CropBottomOffset = shape.CropBottomOffset * 3 / 2;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
			{
				shape.CropTopOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
				shape.CropTopOffset = shape.CropTopOffset * 3 / 2;
			}
			if (!(shape.ParentShapes is XlsHeaderFooterShapeCollection))
			{
				shape.Picture = picture;
				worksheet.InnerShapes.Add(shape);
				XlsWorkbook workbook = (XlsWorkbook)shape.Workbook;
				BlipStoreEntry blipEntry = workbook.ShapesData.Pictures[(int)shape.BlipId - 1];
				blipEntry.LinkPath(targetPath);
			}
			else
			{
				worksheet.HeaderFooterShapes.AddShape(shape);
				worksheet.HeaderFooterShapes.SetPicture(name, picture, -1, false);
			}
		}
		reader.MoveToAttribute(RecordTableEnumerator.b("", 18));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			shape.Gain = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			shape.Blacklevel = reader.Value;
		}
		reader.Skip();
	}
}
