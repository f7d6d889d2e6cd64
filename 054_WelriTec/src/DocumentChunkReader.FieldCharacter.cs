// Written from its overriders (SubdocumentReader, CompoundDocumentFile): the chunk reader's field character (FLD, MS-DOC 2.9.87) at the current position.
using System;

internal abstract partial class DocumentChunkReader
{
	/// <summary>
	/// The field character at the current position; the readers that hold a field table override it.
	/// </summary>
	public virtual ChunkInfo GetCurrentChunk()
	{
		return null;
	}
}

#if WELRITEC_DOC_WRITER_UNUSED // ChunkWriter and IDocumentEditor are out with the unreached .doc writer family
// IDocumentEditor's Insert names for the members ChunkWriter writes them by (same signatures; InsertPicture's two ints are
// passed on in the order the callers give them: height, width, as SavePicture takes them).
internal abstract partial class ChunkWriter
{
	void IDocumentEditor.SetParagraphProperties(ParagraphProperties2 value)
	{
		SetFormat(value);
	}

	DocumentDrawing IDocumentEditor.Drawing()
	{
		return GetDrawing();
	}

	void IDocumentEditor.InsertChunk(WelriTec.Core.WordChunkType type)
	{
		WriteChunk(type);
	}

	void IDocumentEditor.InsertChar(char value)
	{
		WriteChar(value);
	}

	// The symbol character: sprmCSymbol (ftc, xchar; MS-DOC 2.6.1) on the target, then the special character '(' (as the
	// footnote and symbol writers do it).
	void IDocumentEditor.InsertSymbol(int charCode, int fontIndex)
	{
		byte[] operand = new byte[4];
		BitConverter.GetBytes((short)fontIndex).CopyTo(operand, 0);
		BitConverter.GetBytes((ushort)charCode).CopyTo(operand, 2);
		ByteBlob symbol = new ByteBlob();
		symbol.SetData(operand);
		Target().Data = symbol;
		WriteChunk(WelriTec.Core.WordChunkType.Symbol);
	}

	void IDocumentEditor.InsertField(string code, WelriTec.Fields.Field field, bool update)
	{
		WriteFieldStart(code, field, update);
	}

	void IDocumentEditor.InsertPicture(WelriTec.Fields.DocPicture picture)
	{
		SavePicture(picture);
	}

	void IDocumentEditor.InsertPicture(WelriTec.Fields.DocPicture picture, int height, int width)
	{
		SavePicture(picture, height, width);
	}

	void IDocumentEditor.InsertPicture(WelriTec.Fields.DocPicture picture, PictureFormat format)
	{
		SavePicture(picture, format);
	}

	int IDocumentEditor.InsertTextBox(WelriTec.Formatting.TextBoxFormat format)
	{
		return SaveTextBox(format);
	}

	void IDocumentEditor.InsertBookmark(string name, WelriTec.BookmarkStart start)
	{
		SaveBookmarkStart(name, start);
	}

	void IDocumentEditor.InsertWatermark(WelriTec.WatermarkBase watermark, UnitConverter unit, float value)
	{
		SaveWatermark(watermark, unit, value);
	}
}
#endif

#if WELRITEC_DOC_WRITER_UNUSED // called only by ChunkWriter.AppendCharProperties (out with the .doc writer family)
// The character properties a writer saves at a run's end: a copy of the target's sprms (the CHPX grpprl, MS-DOC 2.9.36), so that
// clearing the target for the next run leaves the saved run as it was.
internal partial class CellFormat3
{
	internal PropertySet2 GetCharacterProperties()
	{
		PropertySet2 properties = new PropertySet2();
		properties.Buffer = Entries.Clone();
		return properties;
	}
}
#endif
