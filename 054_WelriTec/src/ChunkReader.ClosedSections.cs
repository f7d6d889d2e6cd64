// Written from its callers (the .doc save subdocument writers of 055 SubdocumentWriters.cs, ChunkWriterBase.InitializeLayout and
// TextBoxWriter/PictureAwareWriter.WriteTextBoxRecord) and [MS-DOC]: the sections the writer has closed (the count the header story
// table PlcfHdd is sized by) and the setters of the text-box story record FTXBXS (2.9.88) the text-box writers fill; and, for the
// shape writers of ChunkWriter (SaveShape, UpdateTextBoxShape), the shape-id renumbering of a drawing container of the .doc record
// family, the steps of ShapeContainer.AssignShapeIds/GetFirstShapeId (ShapeContainer.4.cs) over the OfficeArtRecord records.
using System;
using System.Collections.Generic;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class ChunkReader
{
	/// <summary>
	/// The properties of the sections the writer has closed so far (AddSection), in order.
	/// </summary>
	internal List<DocumentProperties> Sections
	{
		get { return this.pendingSections; }
	}
}

internal partial class CharacterPropertyList
{
	/// <summary>
	/// A new record: all fields zero (the closing entry of the story table).
	/// </summary>
	internal CharacterPropertyList()
	{
	}

	// reusable01 with fReusable 0: cTxbx, the number of text boxes in the story.
	internal void SetFlags(int value)
	{
		reusable01 = value;
	}

	// The reserved 4 bytes after fReusable.
	internal void SetFlags(uint value)
	{
		reserved = (int)value;
	}

	// lid: the id of the shape whose text box this story is.
	internal void SetTextBoxIndex(int value)
	{
		lid = value;
	}
}

internal partial class EscherContainerBase
{
	/// <summary>
	/// Walks the children in order and recurses into nested containers, handing out ids in document order through the shared
	/// counters: shapes take the next shape id (picture frames the next picture id), the text ids (lTxid) of the options
	/// records advance by 0x10000, client text boxes take the current text id.
	/// </summary>
	internal void AssignShapeIds(WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textId, ref int textBoxIndex)
	{
		int count = GetChildren().Count;
		for (int i = 0; i < count; i++)
		{
			object child = GetChildren()[i];
			if (child is ShapeRecord)
			{
				AssignShapeId(child as ShapeRecord, textBoxes, ref shapeId, ref pictureId, ref textBoxIndex);
			}
			if (child is EscherOptRecord)
			{
				UpdateTextIds(child as EscherOptRecord, ref textId);
			}
			if (child is ClientTextboxRecord)
			{
				(child as ClientTextboxRecord).TextboxId(textId);
			}
			if (child is EscherContainerBase)
			{
				(child as EscherContainerBase).AssignShapeIds(textBoxes, ref shapeId, ref pictureId, ref textId, ref textBoxIndex);
			}
		}
	}

	/// <summary>
	/// The id of the first shape found depth-first, or 0 when there is none.
	/// </summary>
	internal int GetFirstShapeId()
	{
		int result = 0;
		int count = GetChildren().Count;
		for (int i = 0; i < count; i++)
		{
			object child = GetChildren()[i];
			if (result != 0)
			{
				break;
			}
			if (child is ShapeRecord)
			{
				result = (child as ShapeRecord).uky();
				break;
			}
			if (child is EscherContainerBase)
			{
				result = (child as EscherContainerBase).GetFirstShapeId();
			}
		}
		return result;
	}

	// lTxid (128) and, for a host control, property 267 take the next text id; property 138 is dropped.
	private void UpdateTextIds(EscherOptRecord options, ref int textId)
	{
		int originalId = textId;
		FlaggedRecord property = null;
		if (options.GetProperties().ContainsKey(128))
		{
			property = options.GetProperties()[128] as FlaggedRecord;
			textId = textId + 65536;
			property.FlagValue((uint)textId);
		}
		if (options.GetProperties().ContainsKey(267) && (this as ShapeRecordBuilder).GetShapeRecord().GetShapeType() == EscherShapeType.msosptHostControl)
		{
			property = options.GetProperties()[267] as FlaggedRecord;
			if (originalId == textId)
			{
				textId = textId + 65536;
			}
			property.FlagValue((uint)textId);
		}
		if (options.GetProperties().ContainsKey(138))
		{
			options.GetProperties().Remove(138);
		}
	}

	// Picture frames take the picture counter; other shapes the next shape id, and a shape with a text id (or a host control)
	// gives its id to the next text box of the collection.
	private void AssignShapeId(ShapeRecord shape, WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textBoxIndex)
	{
		if (shape.GetShapeType() == EscherShapeType.msosptPictureFrame)
		{
			shape.SetShapeId(pictureId);
			pictureId = pictureId + 1;
			return;
		}
		shape.SetShapeId(shapeId);
		shapeId = shapeId + 1;
		if (textBoxes == null)
		{
			return;
		}
		ShapeRecordBuilder owner = this as ShapeRecordBuilder;
		if (owner == null || owner.GetShapeProperties() == null)
		{
			return;
		}
		if (owner.GetShapeProperties().GetPropertyOrNull() == null && owner.GetShapeRecord().GetShapeType() != EscherShapeType.msosptHostControl)
		{
			return;
		}
		if (textBoxes.Count <= 0)
		{
			return;
		}
		(textBoxes[textBoxIndex] as WelriTec.Fields.TextBox).Format.TextBoxShapeID = shape.uky();
		textBoxIndex = textBoxIndex + 1;
	}
}

/// <summary>
/// The setters of the Dop fields the .doc save driver fills (DocExporter: facing pages, the saved view kind, zoom type and
/// percentage), the counterparts of the getters the reader uses (the same bits: byte 0 bit 0; bytes 82-83 wvkoSaved bits 0-2,
/// pctWwdSaved bits 3-11, zkSaved bits 12-13).
/// </summary>
internal partial class ContextSource
{
	internal void SetFacingPages(bool value)
	{
		data[0] = (byte)(value ? data[0] | 0x01 : data[0] & 0xFE);
	}

	internal void SetViewKind(byte value)
	{
		SetUInt16(82, (ushort)((GetUInt16(82) & ~0x0007) | (value & 0x0007)));
	}

	internal void SetZoomPercent(ushort value)
	{
		SetUInt16(82, (ushort)((GetUInt16(82) & ~0x0FF8) | ((value << 3) & 0x0FF8)));
	}

	internal void SetZoomType(byte value)
	{
		SetUInt16(82, (ushort)((GetUInt16(82) & ~0x3000) | ((value << 12) & 0x3000)));
	}
}
