/*
 * Visits group shapes, shape objects and text boxes during export and writes each one through a
 * shared ExportContext. Shape ids come from one counter per instance. Inline shapes become
 * field-wrapped pictures, OLE objects or raw shape data. Floating shapes get property records and,
 * for OLE, a wrapping paragraph. WriteShapeData writes a header first, appends the shape and image
 * bytes, then returns to rewrite the header with the real length. Text box chains get consecutive
 * txids derived from a header txid, and ScratchFormat is a lazily made character format reused for
 * field text.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ShapeFieldWriter2
{
	private CharacterFormat characterFormat;

	private readonly ExportContext writer;

	private readonly ShapeWriter3 _GeometryAndFillModeGenerator;

	/// <summary>
	/// NextShapeId pre-increments this value, so the first id handed out is 1025.
	/// </summary>
	private int _shapeId = 1024;

	internal ShapeFieldWriter2(ExportContext context)
	{
		this.writer = context;
		this._GeometryAndFillModeGenerator = new ShapeWriter3(context.WordDocument, null);
	}

	internal VisitorAction VisitShape(GroupShape shape)
	{
		this.AssignIdsAndWrite(shape);
		return VisitorAction.Continue;
	}

	internal VisitorAction VisitNode(GroupShape shape)
	{
		return VisitorAction.Continue;
	}

	internal VisitorAction VisitShapeObject(ShapeObject shape)
	{
		this.AssignIdsAndWrite(shape);
		// Only text boxes and shapes with child elements get txids; every other shape stops after
		// its id is assigned and it is written.
		if (shape.HasChildElements || shape.ShapeType == ShapeType.TextBox)
		{
			this.AssignTxids(shape);
		}
		return VisitorAction.Continue;
	}

	internal VisitorAction VisitTextBoxShape(ShapeObject textbox)
	{
		if (textbox.HasChildElements || textbox.ShapeType == ShapeType.TextBox)
		{
			this.WriteTextBoxParagraph(textbox);
		}
		return VisitorAction.Continue;
	}

	private void AssignTxids(ShapeObject shape)
	{
		// The shape key is set to the next geometry map key before the header is written.
		this.writer.SetShapeKey(BitFieldHelper.NextKey(this.writer.GeometryMap));
		TxidRequest request = new TxidRequest();
		request.Kind = 1;
		request.Reserved = -1;
		request.ShapeId = shape.Id;
		int headerTxid = this.writer.WriteShapeHeader(request);
		TxidRecord record = new TxidRecord();
		record.Txid = headerTxid;
		this.writer.WriteShapesHeaderForCallout(record);
		// Addition binds tighter than the shift, so this is (headerTxid + 1) << 16. For a header
		// txid of 2 that gives 3 << 16 = 196608. The chain below then hands out 196608, 196609 and
		// so on.
		int txid = Convert.ToInt32(headerTxid + 1 << 16);
		// An OLE shape keeps its txid on its OLE format and does not walk a text box chain.
		if (shape.IsOle)
		{
			shape.OleFormat.OleTxid = txid;
			return;
		}
		// The chain is followed through TextboxNextShapeId and the table walker's
		// shapeCallOutSpas. A next id of 0 ends it.
		while (shape != null)
		{
			shape.Txid = txid++;
			int nextShapeId = shape.TextboxNextShapeId;
			if (nextShapeId != 0)
			{
				shape = (ShapeObject)this.writer.TableWalker.shapeCallOutSpas[nextShapeId];
			}
			else
			{
				shape = null;
			}
		}
	}

	private void WriteTextBoxParagraph(ShapeObject textBox)
	{
		Paragraph paragraph = new Paragraph(textBox.Document);
		paragraph.Accept(this.writer);
		this.writer.EndTextBoxParagraph();
	}

	private void AssignIdsAndWrite(ShapeBase shape)
	{
		// Text boxes and shapes with children use one new id for both Id and TextboxNextShapeId.
		if (shape.ShapeType == ShapeType.TextBox || shape.HasChildElements)
		{
			int id = this.NextShapeId();
			shape.TextboxNextShapeId = id;
			shape.Id = id;
		}
		else
		{
			shape.Id = this.NextShapeId();
			// Each direct child of a group gets the next ids in turn. For example, group 1025 with
			// two children gives them 1026 and 1027.
			if (shape.ShapeType == ShapeType.Group)
			{
				foreach (ShapeObject current in shape.ChildObjects)
				{
					current.Id = this.NextShapeId();
				}
			}
		}
		if (shape.IsInline)
		{
			this.WriteInlineShape(shape);
		}
		else
		{
			this.WriteFloatingShape(shape);
		}
	}

	internal int NextShapeId()
	{
		return ++this._shapeId;
	}

	private void WriteInlineShape(ShapeBase shape)
	{
		ShapeType shapeType = shape.ShapeType;
		// Checks run in order: pictures and OLE objects first, then OLE controls, then shapes that
		// need a dummy field, with plain shape data last.
		if (shapeType == ShapeType.OleObject || shapeType == ShapeType.Image)
		{
			this.WritePicture((ShapeObject)shape);
		}
		else if (shapeType == ShapeType.OleControl)
		{
			this.WriteOleObject((ShapeObject)shape);
		}
		else if (shape.IsNeedDummyWhenInline)
		{
			this.WriteShapeWithDummy(shape);
		}
		else
		{
			this.WriteShapeData(shape);
		}
	}

	private void WritePicture(ShapeObject pict)
	{
		// For a linked picture, a hyperlink field start, its code text and a separator come before
		// the picture bytes.
		if (pict.HasHyperlink)
		{
			this.writer.WriteField(FieldType.FieldHyperlink, pict.CharacterFormat);
			HyperlinkInfo hyperlink = new HyperlinkInfo(pict.HyperlinkAddress, pict.HyperlinkSubAddress, pict.ScreenTip, pict.Target);
			this.writer.WriteText(hyperlink.ToString(), pict.CharacterFormat);
			this.writer.WriteFieldSeparator(pict.CharacterFormat);
		}
		if (pict.ShapeType == ShapeType.Image)
		{
			this.WriteImage(pict);
		}
		else
		{
			this.WriteOleObject(pict);
		}
	}

	private void WriteImage(ShapeObject pic)
	{
		if (pic.ImageData.IsLink)
		{
			this.WriteLinkedPicture(pic);
		}
		else
		{
			this.WriteShapeData(pic);
		}
	}

	private void WriteLinkedPicture(ShapeObject pic)
	{
		// The INCLUDEPICTURE field code is only written when the writer is not cached. The shape
		// data is written either way.
		if (!this.writer.IsCached)
		{
			this.writer.WriteField(FieldType.FieldIncludePicture, this.ScratchFormat);
			string text = string.Format("", PathResolver.ToFieldPath(pic.ImageData.SourceFullName));
			if (pic.ImageData.IsLink && !pic.HasImageBytes)
			{
				text += "";
			}
			this.writer.WriteText(text, this.ScratchFormat);
			this.writer.WriteFieldSeparator(this.ScratchFormat);
		}
		this.WriteShapeData(pic);
	}

	private void WriteShapeWithDummy(ShapeBase shape)
	{
		this.writer.WriteField(FieldType.FieldShape, shape.CharacterFormat);
		this.writer.WriteText("", shape.CharacterFormat);
		// The field goes onto the writer's FieldStack before the separator, in the same order
		// WriteOleObject uses.
		this.writer.FieldStack.Push(new Field((IDocument)shape.Document, FieldType.FieldShape, ""));
		this.writer.WriteFieldSeparator(shape.CharacterFormat);
		this.WriteShapeProperties(shape);
		this.WriteShapeData(shape);
		this.writer.WriteFieldEnd(new FieldMark((IDocument)shape.Document, shape.CharacterFormat, FieldMarkType.FieldEnd));
	}

	private void WriteOleObject(ShapeObject shape)
	{
		FieldType fieldType;
		string fieldCode;
		ShapeType shapeType = shape.ShapeType;
		// A link becomes a LINK field, other OLE objects become EMBED and controls become OCX. Any
		// other shape type throws.
		if (shapeType == ShapeType.OleObject)
		{
			if (shape.OleFormat.IsLink)
			{
				fieldType = FieldType.FieldLink;
				OleObjectWrapper oleObject = null;
				if (shape.IsOleControl || shape.IsOleObject)
				{
					oleObject = new OleObjectWrapper(shape);
				}
				fieldCode = TextCleaner.GetFieldCode(oleObject);
				string cleaned = fieldCode.Replace("", "").Replace("", "");
				fieldCode = cleaned.Replace('\u000B'.ToString(), string.Empty).Replace("", "").Replace("", "");
			}
			else
			{
				fieldType = FieldType.FieldEmbed;
				fieldCode = DisplayText.Wrap(shape.OleFormat.ObjectType);
			}
		}
		else if (shapeType == ShapeType.OleControl)
		{
			fieldType = FieldType.FieldOCX;
			fieldCode = OcxClassIdResolver.Resolve(shape.OleFormat.ObjectType);
		}
		else
		{
			throw new InvalidOperationException("");
		}
		this.writer.WriteField(fieldType, shape.CharacterFormat);
		this.writer.WriteText(fieldCode, shape.CharacterFormat);
		this.writer.FieldStack.Push(new Field((IDocument)shape.Document, fieldType, fieldCode));
		// With no OLE container, the picture location is 0 and the shape's own data stands in for
		// the object.
		if (shape.OleFormat.Container == null)
		{
			this.writer.WritePictureLocation(shape.CharacterFormat, 0);
			this.WriteShapeData(shape);
		}
		else
		{
			OleStorage oleStorage = new OleStorage(shape.OleFormat.Container);
			FieldData2 fieldData = null;
			// The storage is looked up by the OLE storage name. On a hit, its object is recorded
			// in oleObjects. Embedded objects are also recorded in embeddedOleObjects, and
			// controls set hasOleControls.
			if (oleStorage.GetEntries().ContainsKey("" + shape.OleFormat.OleStorageName))
			{
				CompoundStorage storage = oleStorage.GetEntries()["" + shape.OleFormat.OleStorageName] as CompoundStorage;
				fieldData = new FieldData2(Convert.ToInt32(shape.OleFormat.OleStorageName), storage);
				this.writer.WritePictureLocation(shape.CharacterFormat, fieldData.GetOffset());
				this.writer.TableWalker.oleObjects[fieldData.GetKey()] = fieldData.GetObject();
				switch (shape.OleObjectType)
				{
				case ShapeOleObjectType.Embedded:
					this.writer.TableWalker.embeddedOleObjects[fieldData.GetKey()] = fieldData.GetObject();
					break;
				case ShapeOleObjectType.Linked:
					break;
				case ShapeOleObjectType.Control:
					this.writer.TableWalker.hasOleControls = true;
					break;
				default:
					throw new InvalidOperationException("");
				}
			}
			// The container stream is rewound to 0 whether or not a storage entry was found.
			shape.OleFormat.Container.Position = 0L;
			// The storage is written only when it was found, is valid and has data; otherwise the
			// shape's own data is written.
			if (fieldData != null && fieldData.IsValid() && fieldData.GetData() != null)
			{
				this.WriteStorage(fieldData);
			}
			else
			{
				this.WriteShapeData(shape);
			}
		}
		this.writer.WriteFieldEnd(new FieldMark((IDocument)shape.Document, shape.CharacterFormat, FieldMarkType.FieldEnd));
	}

	private void WriteShapeData(ShapeBase shape)
	{
		Stream baseStream = this.writer.DataStream.BaseStream;
		BinaryWriter dataStream = this.writer.DataStream;
		// Start is taken before anything is written. It serves as the data offset given to the
		// special character and as the point the header is rewritten at.
		int start = (int)baseStream.Position;
		PictureOptions options = new PictureOptions();
		options.HasPicture = true;
		options.DataOffset = start;
		this.writer.WriteSpecialChar(SpecialChars.StartOfHeadingString, shape.CharacterFormat, options);
		ShapeStreamWriter streamWriter = new ShapeStreamWriter(shape);
		// This first header write holds the space; its Length is not yet known.
		streamWriter.Write(dataStream);
		if (shape.CanHaveImage)
		{
			ShapeObject picture = (ShapeObject)shape;
			if (picture.ImageData.IsLink && !picture.HasImageBytes)
			{
				// A linked image with no stored bytes has its source file copied into the data
				// stream.
				BitFieldHelper.CopyFile(picture.ImageData.SourceFullName, int.MaxValue, dataStream, false, false);
			}
		}
		ImageWriter.Write(shape, dataStream);
		int end = (int)baseStream.Position;
		// Length covers the header plus everything after it. For example, start 100 and end 340
		// give 240. The header is then rewritten at start, and the position goes back to end so
		// later writes append.
		streamWriter.Length = end - start;
		baseStream.Position = start;
		streamWriter.Write(dataStream);
		baseStream.Position = end;
	}

	private void WriteStorage(FieldData2 storage)
	{
		PictureOptions options = new PictureOptions();
		options.HasPicture = true;
		options.IsObject = true;
		options.DataOffset = storage.GetOffset();
		this.writer.WriteSpecialChar(SpecialChars.StartOfHeadingString, this.ScratchFormat, options);
	}

	private void WriteFloatingShape(ShapeBase shape)
	{
		// Only top-level shapes get their own property records here.
		if (shape.IsTopLevel)
		{
			this.WriteShapeProperties(shape);
		}
		if (shape.IsOle)
		{
			ShapeObject shapeObject = (ShapeObject)shape;
			this.AssignTxids(shapeObject);
			Paragraph paragraph = new Paragraph(shape.Document);
			this.writer.WriteParagraphStart(paragraph);
			TextWrappingStyle textWrappingStyle = shapeObject.TextWrappingStyle;
			// Wrapping is set to Inline only for the WriteOleObject call and restored right after
			// it.
			shapeObject.TextWrappingStyle = TextWrappingStyle.Inline;
			this.WriteOleObject(shapeObject);
			shapeObject.TextWrappingStyle = textWrappingStyle;
			((ContextBase)this.writer).WriteParagraphEnd(paragraph);
			this.WriteTextBoxParagraph(shapeObject);
		}
	}

	private void WriteShapeProperties(ShapeBase shape)
	{
		// Registers the shape with the generator under the current geometry map key, then writes
		// its frame data and default shape character properties.
		this._GeometryAndFillModeGenerator.AddShapeId(shape, BitFieldHelper.GetKey(this.writer.GeometryMap));
		ShapeFrameData frameData = new ShapeFrameData(shape);
		this.writer.WriteShapeCharacterProperties(frameData);
		this.writer.WriteShapeCharacter(ShapeProperties3.Default, shape.CharacterFormat, ExportContext.DefaultProperties);
	}

	internal ShapeWriter3 Writer
	{
		get { return this._GeometryAndFillModeGenerator; }
	}

	internal CharacterFormat ScratchFormat
	{
		get
		{
			// Created on first use and reused by every later caller of this writer.
			if (this.characterFormat == null)
			{
				this.characterFormat = new CharacterFormat((IDocument)this.writer.WordDocument);
			}
			return this.characterFormat;
		}
	}
}
