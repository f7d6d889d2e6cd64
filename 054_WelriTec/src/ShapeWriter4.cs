/*
 * Numbers drawing shapes and writes their picture records, field codes and frames into a
 * WriterContext while a document is saved. The public entry points give a shape its ids through
 * ProcessShape and NextShapeId, then send inline shapes to hyperlink, picture, OLE or shape
 * fields, and floating shapes to a frame and, for OLE, a wrapped inline paragraph. One counter,
 * starting at 1024, serves every shape and both watermark factories, so ids rise in call order.
 * WritePictureData writes each serialized shape header twice: first to reserve its space, then to
 * patch in the record length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec;

internal class ShapeWriter4
{
	private const string WordPictureWatermarkName = "WordPictureWatermark";

	private const string PowerPlusWatermarkName = "PowerPlusWaterMarkObject";

	/// <summary>
	/// Created lazily by the CharacterFormat property and used for the INCLUDEPICTURE field and OLE
	/// pictures, which do not take the shape's own format.
	/// </summary>
	private CharacterFormat characterFormat;

	private readonly WriterContext context;

	private readonly FieldShapeWriter fieldShapeWriter;

	/// <summary>
	/// NextShapeId increments before returning, so the first id handed out is 1025.
	/// </summary>
	private int lastShapeId = 1024;

	internal ShapeWriter4(WriterContext context)
	{
		this.context = context;
		fieldShapeWriter = new FieldShapeWriter(context.abyx());
	}

	/// <summary>
	/// Returns Continue so the visitor goes on into the group's children after the group has been
	/// numbered and written.
	/// </summary>
	internal WriteResult AssignGroupIds(ShapeGroup group)
	{
		ProcessShape(group);
		return WriteResult.Continue;
	}

	internal WriteResult WriteGroupPlaceholder(ShapeGroup group)
	{
		return WriteResult.Continue;
	}

	/// <summary>
	/// Text boxes and shapes with children also get a txid chain after their ids are assigned.
	/// </summary>
	internal WriteResult AssignShapeObjectIds(ShapeObject shape)
	{
		ProcessShape(shape);
		if (shape.HasChildElements || shape.ShapeType == ShapeType.TextBox)
		{
			AssignTxids(shape);
		}
		return WriteResult.Continue;
	}

	/// <summary>
	/// Writes an empty paragraph only for the same shapes that AssignShapeObjectIds gave txids.
	/// </summary>
	internal WriteResult WriteShapeContent(ShapeObject shape)
	{
		if (shape.HasChildElements || shape.ShapeType == ShapeType.TextBox)
		{
			WriteEmptyParagraph(shape);
		}
		return WriteResult.Continue;
	}

	/// <summary>
	/// Returns null for a null watermark; otherwise it works on a clone, so the watermark's own
	/// picture is left unchanged.
	/// </summary>
	internal ShapeObject CreateWordPictureWatermark(PictureWatermark watermark)
	{
		if (watermark == null)
		{
			return null;
		}
		ShapeObject shape = watermark.WordPicture.Clone() as ShapeObject;
		if (watermark.IsWashout)
		{
			// If jdq is false for either key, both keys are overwritten with fixed values; if both
			// are present, they are kept.
			if (!shape.ShapePr.jdq(264) || !shape.ShapePr.jdq(265))
			{
				shape.__n5feceb66ffc86f38d952786c(264, 19661);
				shape.__n5feceb66ffc86f38d952786c(265, 22938);
			}
		}
		else
		{
			shape.ShapePr.Remove(264);
			shape.ShapePr.Remove(265);
		}
		// For example, if the counter stands at 1025, the shape gets id 1026 and the name
		// WordPictureWatermark1026.
		int num = NextShapeId();
		shape.Id = num;
		shape.Name = "WordPictureWatermark" + num.ToString();
		shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
		shape.__n5feceb66ffc86f38d952786c(954, true);
		return shape;
	}

	internal ShapeObject CreateTextWatermark(TextWatermark watermark)
	{
		if (watermark == null)
		{
			return null;
		}
		ShapeObject shape = new ShapeObject(watermark.Document, ShapeType.TextPlainText);
		if (watermark.Semitransparent)
		{
			shape.__n5feceb66ffc86f38d952786c(386, 32768);
		}
		shape.__n5feceb66ffc86f38d952786c(192, watermark.Text);
		shape.__n5feceb66ffc86f38d952786c(197, watermark.FontName);
		// The cast applies to FontSize before the multiply, so the fraction is dropped: a size of
		// 36.5 becomes 36 * 65536 = 2359296.
		shape.__n5feceb66ffc86f38d952786c(195, (int)watermark.FontSize * 65536);
		if (watermark.Color != Color.Empty)
		{
			shape.__n5feceb66ffc86f38d952786c(385, watermark.Color);
		}
		// -1 means no explicit size; an explicit 2000 gives a width of 100, while a ShapeSize
		// width of 300 gives 300 * 0.6934 = 208.02.
		if (watermark.ShapeWidthInPixels != -1)
		{
			shape.Width = watermark.ShapeWidthInPixels / 20f;
		}
		else
		{
			shape.Width = watermark.ShapeSize.Width * 0.6934f;
		}
		if (watermark.ShapeHeightInPixels != -1)
		{
			shape.Height = watermark.ShapeHeightInPixels / 20f;
		}
		else
		{
			shape.Height = watermark.ShapeSize.Height * 0.67f;
		}
		if (watermark.Layout == WatermarkLayout.Diagonal)
		{
			shape.__n5feceb66ffc86f38d952786c(4, 20643840);
		}
		int num = NextShapeId();
		shape.Id = num;
		shape.__n5feceb66ffc86f38d952786c(241, true);
		shape.__n5feceb66ffc86f38d952786c(245, true);
		shape.__n5feceb66ffc86f38d952786c(508, false);
		shape.Name = "TextWatermark" + num.ToString();
		shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
		shape.__n5feceb66ffc86f38d952786c(954, true);
		return shape;
	}

	/// <summary>
	/// Adds a record, takes its index and builds the base txid as (index + 1) &lt;&lt; 16, because
	/// + binds tighter than &lt;&lt;; index 2 gives 196608.
	/// </summary>
	private void AssignTxids(ShapeObject shape)
	{
		context.abyh(StringCodec2.urp(context.abyw()));
		BinaryRecord2 record = new BinaryRecord2();
		record.kue = 1;
		record.kuh = -1;
		record.kui = shape.Id;
		int recordIndex = context.__n5feceb66ffc86f38d952786c(record);
		TxidRecord txidRecord = new TxidRecord();
		txidRecord.upr = recordIndex;
		context.__n5feceb66ffc86f38d952786c(txidRecord);
		int txid = Convert.ToInt32(recordIndex + 1 << 16);
		// An OLE shape keeps the single txid on its OleFormat and does not follow any chain.
		if (shape.IsOle)
		{
			shape.OleFormat.OleTxid = txid;
			return;
		}
		// Each shape reached through TextboxNextShapeId gets the next txid (196608, 196609, …),
		// looked up by id in aacm, until a next id of 0 ends the walk.
		while (shape != null)
		{
			shape.Txid = txid++;
			int nextShapeId = shape.TextboxNextShapeId;
			if (nextShapeId != 0)
			{
				shape = (ShapeObject)context.abyy().aacm[nextShapeId];
			}
			else
			{
				shape = null;
			}
		}
	}

	/// <summary>
	/// Visits a new, empty paragraph through the context and then calls abyt.
	/// </summary>
	private void WriteEmptyParagraph(ShapeObject shape)
	{
		Paragraph paragraph = new Paragraph(shape.Document);
		paragraph.Accept(context);
		context.abyt();
	}

	/// <summary>
	/// Text boxes and shapes with children get one id, stored as both Id and TextboxNextShapeId.
	/// Other shapes get an Id, and a group's children are numbered next in order, e.g. a group at
	/// 1025 with two children gives 1026 and 1027.
	/// </summary>
	private void ProcessShape(ShapeBase shape)
	{
		if (shape.ShapeType == ShapeType.TextBox || shape.HasChildElements)
		{
			int id;
			shape.TextboxNextShapeId = id = NextShapeId();
			shape.Id = id;
		}
		else
		{
			shape.Id = NextShapeId();
			if (shape.ShapeType == ShapeType.Group)
			{
				// The foreach casts each child to ShapeObject, so a child of any other type throws
				// InvalidCastException.
				foreach (ShapeObject child in shape.ChildObjects)
				{
					child.Id = NextShapeId();
				}
			}
		}
		if (shape.IsInline)
		{
			WriteInlineShape(shape);
			return;
		}
		WriteFloatingShape(shape);
	}

	internal int NextShapeId()
	{
		return lastShapeId = lastShapeId + 1;
	}

	/// <summary>
	/// The checks run in order: OLE objects and images first, then OLE controls, then shapes
	/// needing a dummy field; only the rest get bare picture data.
	/// </summary>
	private void WriteInlineShape(ShapeBase shape)
	{
		ShapeType shapeType = shape.ShapeType;
		if (shapeType == ShapeType.OleObject || shapeType == ShapeType.Image)
		{
			WriteHyperlinkedShape((ShapeObject)shape);
			return;
		}
		if (shapeType == ShapeType.OleControl)
		{
			WriteOleField((ShapeObject)shape);
			return;
		}
		if (shape.IsNeedDummyWhenInline)
		{
			WriteShapeField(shape);
			return;
		}
		WritePictureData(shape);
	}

	/// <summary>
	/// When the shape has a hyperlink, a hyperlink field code is written before the picture or OLE
	/// field.
	/// </summary>
	private void WriteHyperlinkedShape(ShapeObject shape)
	{
		if (shape.HasHyperlink)
		{
			context.__n5feceb66ffc86f38d952786c(FieldType.FieldHyperlink, shape.CharacterFormat);
			HyperlinkField hyperlink = new HyperlinkField(shape.HyperlinkAddress, shape.HyperlinkSubAddress, shape.ScreenTip, shape.Target);
			context.abyi(hyperlink.ToString(), shape.CharacterFormat);
			context.__n5feceb66ffc86f38d952786c(shape.CharacterFormat);
		}
		if (shape.ShapeType == ShapeType.Image)
		{
			WritePicture(shape);
			return;
		}
		WriteOleField(shape);
	}

	private void WritePicture(ShapeObject shape)
	{
		if (shape.ImageData.IsLink)
		{
			WriteLinkedPicture(shape);
			return;
		}
		WritePictureData(shape);
	}

	/// <summary>
	/// The INCLUDEPICTURE field is written only when abyz() is false; the picture data is written
	/// either way.
	/// </summary>
	private void WriteLinkedPicture(ShapeObject shape)
	{
		if (!context.abyz())
		{
			context.__n5feceb66ffc86f38d952786c(FieldType.FieldIncludePicture, CharacterFormat);
			string text = string.Format("INCLUDEPICTURE \"{0}\"\\*MERGEFORMAT", TextConversion.ReplaceAndWrap(shape.ImageData.SourceFullName));
			// The extra text is appended only when the link has no embedded image bytes, the same
			// case in which WritePictureData writes the source path.
			if (shape.ImageData.IsLink && !shape.HasImageBytes)
			{
				text += "¶";
			}
			context.abyi(text, CharacterFormat);
			context.__n5feceb66ffc86f38d952786c(CharacterFormat);
		}
		WritePictureData(shape);
	}

	/// <summary>
	/// Begins a shape field, writes its code text and pushes a matching Field onto the abyb stack,
	/// then writes the frame and picture data before the field-end mark.
	/// </summary>
	private void WriteShapeField(ShapeBase shape)
	{
		context.__n5feceb66ffc86f38d952786c(FieldType.FieldShape, shape.CharacterFormat);
		context.abyi("¶", shape.CharacterFormat);
		context.abyb.Push(new Field(shape.Document, FieldType.FieldShape, "¶"));
		context.__n5feceb66ffc86f38d952786c(shape.CharacterFormat);
		WriteShapeFrame(shape);
		WritePictureData(shape);
		context.abyi(new FieldMark(shape.Document, shape.CharacterFormat, FieldMarkType.FieldEnd));
	}

	/// <summary>
	/// Embedded OLE objects use FieldEmbed, linked ones FieldLink with vertical tabs removed from
	/// the code text, and OLE controls FieldOCX; any other shape type throws.
	/// </summary>
	private void WriteOleField(ShapeObject shape)
	{
		FieldType fieldType;
		string str;
		ShapeType shapeType = shape.ShapeType;
		if (shapeType == ShapeType.OleObject)
		{
			if (!shape.OleFormat.IsLink)
			{
				fieldType = FieldType.FieldEmbed;
				str = EmbedProgIdHelper.adsr(shape.OleFormat.ObjectType);
			}
			else
			{
				fieldType = FieldType.FieldLink;
				OleShapeInfo oleShapeInfo = null;
				if (shape.IsOleControl || shape.IsOleObject)
				{
					oleShapeInfo = new OleShapeInfo(shape);
				}
				str = TextCleaner.qbf(oleShapeInfo);
				string cleaned = str.Replace("¶", "¶").Replace("¶", "¶");
				char verticalTab = '\u000b';
				str = cleaned.Replace(verticalTab.ToString(), string.Empty).Replace("¶", "¶").Replace("¶", "¶");
			}
		}
		else if (shapeType == ShapeType.OleControl)
		{
			fieldType = FieldType.FieldOCX;
			str = TextValue.CreateText(shape.OleFormat.ObjectType);
		}
		else
		{
			throw new InvalidOperationException("¶");
		}
		context.__n5feceb66ffc86f38d952786c(fieldType, shape.CharacterFormat);
		context.abyi(str, shape.CharacterFormat);
		context.abyb.Push(new Field(shape.Document, fieldType, str));
		// Without a container, the shape's own picture data follows. With one, the entry is looked
		// up under ObjectPool\ plus the storage name, which Convert.ToInt32 must be able to parse.
		if (shape.OleFormat.Container == null)
		{
			context.__n5feceb66ffc86f38d952786c(shape.CharacterFormat, 0);
			WritePictureData(shape);
		}
		else
		{
			if (shape.OleFormat.IsChangeNativeData)
			{
				shape.OleFormat.zk();
			}
			CompoundStorage storage = new CompoundStorage(shape.OleFormat.Container);
			OleEntry oleEntry = null;
			if (storage.ahci().ContainsKey("ObjectPool\\" + shape.OleFormat.OleStorageName))
			{
				CompoundStorage2 objectStorage = storage.ahci()["ObjectPool\\" + shape.OleFormat.OleStorageName] as CompoundStorage2;
				oleEntry = new OleEntry(Convert.ToInt32(shape.OleFormat.OleStorageName), objectStorage);
				context.__n5feceb66ffc86f38d952786c(shape.CharacterFormat, oleEntry.kch());
				context.abyy().aacd[oleEntry.kci()] = oleEntry.kcp();
				// Every found entry is recorded in aacd. Embedded ones are also recorded in aace,
				// controls set aach, and any unknown kind throws.
				switch (shape.OleObjectType)
				{
				case OleObjectKind.Embedded:
					context.abyy().aace[oleEntry.kci()] = oleEntry.kcp();
					break;
				case OleObjectKind.Linked:
					break;
				case OleObjectKind.Control:
					context.abyy().aach = true;
					break;
				default:
					throw new InvalidOperationException("¶");
				}
			}
			// Rewinds the container stream to position 0 after the storage has been read.
			shape.OleFormat.Container.Position = 0L;
			// The entry's own picture is used only when the entry exists, its flag is true and
			// kcl() is non-null; otherwise the shape's picture data is written.
			if (oleEntry != null && oleEntry.__n6b86b273ff34fce19d6b804e() && oleEntry.kcl() != null)
			{
				WriteOlePicture(oleEntry);
			}
			else
			{
				WritePictureData(shape);
			}
		}
		context.abyi(new FieldMark(shape.Document, shape.CharacterFormat, FieldMarkType.FieldEnd));
	}

	/// <summary>
	/// Registers a run pointing at the current stream offset, then writes the header, an optional
	/// link path and the shape data. For example, start 4096 and end 4600 give a length of 504. The
	/// header is then rewritten in place, which relies on both header writes having the same size.
	/// </summary>
	private void WritePictureData(ShapeBase shape)
	{
		Stream underlyingStream = context.abyv().BaseStream;
		BinaryWriter oleObjectWriter = context.abyv();
		// The offset is cast to int, so positions past int.MaxValue do not fit.
		int position = (int)underlyingStream.Position;
		ParagraphState oleIncludePictureFormat = new ParagraphState();
		oleIncludePictureFormat.afde = true;
		oleIncludePictureFormat.index = position;
		context.__n5feceb66ffc86f38d952786c(FieldKeys.uvk, shape.CharacterFormat, oleIncludePictureFormat);
		ShapeSerializer3 serializer = new ShapeSerializer3(shape);
		serializer.fou(oleObjectWriter);
		if (shape.CanHaveImage)
		{
			ShapeObject shapeObject = (ShapeObject)shape;
			if (shapeObject.ImageData.IsLink && !shapeObject.HasImageBytes)
			{
				StringCodec2.urk(shapeObject.ImageData.SourceFullName, int.MaxValue, oleObjectWriter, false, false);
			}
		}
		ShapeDataWriter.aagk(shape, oleObjectWriter);
		int endPosition = (int)underlyingStream.Position;
		serializer.fnk = endPosition - position;
		underlyingStream.Position = position;
		serializer.fou(oleObjectWriter);
		underlyingStream.Position = endPosition;
	}

	/// <summary>
	/// Writes no new bytes: the run points at the entry's existing kch() offset and is marked
	/// dirty.
	/// </summary>
	private void WriteOlePicture(OleEntry oleEntry)
	{
		ParagraphState oleIncludePictureFormat = new ParagraphState();
		oleIncludePictureFormat.afde = true;
		oleIncludePictureFormat.isDirty = true;
		oleIncludePictureFormat.index = oleEntry.kch();
		context.__n5feceb66ffc86f38d952786c(FieldKeys.uvk, CharacterFormat, oleIncludePictureFormat);
	}

	/// <summary>
	/// Only top-level shapes get a frame. Floating OLE shapes are written as an inline OLE field
	/// inside a flagged paragraph, with the wrapping style switched to Inline and then restored
	/// afterwards.
	/// </summary>
	private void WriteFloatingShape(ShapeBase shape)
	{
		if (shape.IsTopLevel)
		{
			WriteShapeFrame(shape);
		}
		if (shape.IsOle)
		{
			ShapeObject shapeObject = (ShapeObject)shape;
			AssignTxids(shapeObject);
			Paragraph paragraph = new Paragraph(shape.Document);
			paragraph.adnk = true;
			((DocumentVisitor)context).__n5feceb66ffc86f38d952786c(paragraph);
			TextWrappingStyle textWrappingStyle = shapeObject.TextWrappingStyle;
			shapeObject.TextWrappingStyle = TextWrappingStyle.Inline;
			WriteOleField(shapeObject);
			shapeObject.TextWrappingStyle = textWrappingStyle;
			context.VisitEnd(paragraph);
			WriteEmptyParagraph(shapeObject);
		}
	}

	private void WriteShapeFrame(ShapeBase shape)
	{
		fieldShapeWriter.hzv(shape, StringCodec2.urk(context.abyw()));
		ShapeFrame frame = new ShapeFrame(shape);
		context.__n5feceb66ffc86f38d952786c(frame);
		context.__n5feceb66ffc86f38d952786c(FieldKindKeys.BackspaceString, shape.CharacterFormat, WriterContext.abxw);
	}

	internal FieldShapeWriter ShapeFieldWriter
	{
		get
		{
			return fieldShapeWriter;
		}
	}

	/// <summary>
	/// Builds one CharacterFormat from context.abyx() on first access and returns the same instance
	/// afterwards.
	/// </summary>
	internal CharacterFormat CharacterFormat
	{
		get
		{
			if (characterFormat == null)
			{
				characterFormat = new CharacterFormat(context.abyx());
			}
			return characterFormat;
		}
	}
}
