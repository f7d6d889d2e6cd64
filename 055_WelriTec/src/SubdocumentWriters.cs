/*
 * Subdocument writers for a Word document, one per story: footnotes, headers and footers,
 * annotations, endnotes, text boxes and header text boxes. Each sets its story kind in the
 * constructor and overrides AdvanceCharacterCount so written characters grow the matching length
 * in the FileInformationBlock. Flush closes a story with a paragraph mark and records end
 * positions. The header writer also tracks start offsets per header kind in SectionBreakOffsets,
 * and the text box writers add a shape-table record per box, each starting where the previous one
 * ended.
 */
using System;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteWriter : SubdocumentWriter2
{
	internal FootnoteWriter(WordDocumentWriter writer) : base(writer)
	{
		Subdocument2 = WordSubdocument.Footnote;
	}

	public override void Flush()
	{
		// Two positions are recorded before the final paragraph mark: the current footnote length
		// and a position three characters past it.
		Model.Styles.Footnotes.PositionMap.dmz(Model.Model.FootnoteTextLength(), null);
		Model.Styles.Footnotes.PositionMap.dmz(Model.Model.FootnoteTextLength() + 3, null);
		WriteChar('\r');
	}

	public override void ResetPosition()
	{
		Model.Styles.Footnotes.PositionMap.dmz(Model.Model.FootnoteTextLength(), null);
	}

	protected override void AdvanceCharacterCount(int length)
	{
		FileInformationBlock fileInfo = Model.Model;
		fileInfo.SetFootnoteTextLength(fileInfo.FootnoteTextLength() + length);
	}
}

[CLSCompliant(false)]
internal class ChunkWriterBase : SubdocumentWriter2
{
	/// <summary>
	/// currentHeaderKind is the kind being written, headerIndex the next SectionBreakOffsets slot
	/// to fill, and sectionIndex counts AdvanceSection calls.
	/// </summary>
	private HeaderType currentHeaderKind;
	private int headerIndex;
	private int sectionIndex;

	internal ChunkWriterBase(WordDocumentWriter writer) : base(writer)
	{
		Subdocument2 = WordSubdocument.HeaderFooter;
	}

	internal HeaderType HeaderKind
	{
		get
		{
			return currentHeaderKind;
		}
		set
		{
			// Kinds may only move forward; setting the current kind again is a no-op, and a lower
			// one throws.
			if (value < currentHeaderKind)
				throw new ArgumentOutOfRangeException(string.Format(ColumnCollection.DecodeText("", 10), currentHeaderKind));
			WriteHeaderSection(value);
		}
	}

	public override void Flush()
	{
		WriteHeaderSection(HeaderType.InvalidValue);
		WriteChar('\r');
		int offset = CurrentCharOffset();
		Model.Styles.SectionBreakOffsets[headerIndex] = offset + 3;
	}

	internal void AdvanceSection()
	{
		HeaderKind = HeaderType.InvalidValue;
		sectionIndex++;
		// Each section owns six slots, the first section starting at 7; with sectionIndex 1 the
		// next slot is 13, with 2 it is 19.
		headerIndex = (sectionIndex + 1) * 6 + 1;
		currentHeaderKind = HeaderType.EvenHeader;
	}

	protected void WriteHeaderSection(HeaderType headerType)
	{
		while (currentHeaderKind != headerType)
		{
			int offset = CurrentCharOffset();
			// A paragraph mark ends the previous header only if text was written since its
			// recorded start offset, so empty headers stay zero-length; each step then records
			// where the next kind begins.
			if (offset != Model.Styles.SectionBreakOffsets[headerIndex - 1])
				WriteChar('\r');
			currentHeaderKind++;
			Model.Styles.SectionBreakOffsets[headerIndex] = CurrentCharOffset();
			headerIndex++;
		}
	}

	protected override void AdvanceCharacterCount(int length)
	{
		FileInformationBlock fileInfo = Model.Model;
		fileInfo.SetHeaderTextLength(fileInfo.HeaderTextLength() + length);
	}

	protected override void InitializeLayout()
	{
		base.InitializeLayout();
		int sectionCount = Model.Navigator.Sections.Count;
		// Seven leading slots, six per section and one final slot: two sections give 20 entries.
		Model.Styles.SectionBreakOffsets = new int[7 + sectionCount * 6 + 1];
		ResetHeaderPositions();
		currentHeaderKind = HeaderType.EvenHeader;
		// Header content draws its shape, picture and text box IDs from these starting counters.
		NextShapeId = 4050;
		NextPictureId = 4500;
		TextBoxIdCounter = 5000;
	}

	private void ResetHeaderPositions()
	{
		for (int i = 0; i < 6; i++)
		{
			Model.Styles.SectionBreakOffsets[i] = 0;
		}
		headerIndex = 7;
	}
}

[CLSCompliant(false)]
internal class CommentContext : SubdocumentWriter2
{
	internal CommentContext(WordDocumentWriter writer) : base(writer)
	{
		Subdocument2 = WordSubdocument.Annotation;
	}

	public override void Flush()
	{
		Model.Styles.Comments.PositionList.Add(Model.Model.AnnotationTextLength());
		Model.Styles.Comments.PositionList.Add(Model.Model.AnnotationTextLength() + 3);
		WriteChar('\r');
	}

	public override void ResetPosition()
	{
		Model.Styles.Comments.PositionList.Add(Model.Model.AnnotationTextLength());
		// Records where the next annotation starts, then writes an annotation chunk.
		WriteChunk(WordChunkType.Annotation);
	}

	protected override void AdvanceCharacterCount(int length)
	{
		FileInformationBlock fileInfo = Model.Model;
		fileInfo.SetAnnotationTextLength(fileInfo.AnnotationTextLength() + length);
	}
}

[CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentWriter2
{
	internal EndnoteWriter(WordDocumentWriter writer) : base(writer)
	{
		Subdocument2 = WordSubdocument.Endnote;
	}

	public override void ResetPosition()
	{
		Model.Styles.Endnotes.PositionMap.dmz(Model.Model.EndnoteTextLength(), null);
	}

	public override void Flush()
	{
		Model.Styles.Endnotes.PositionMap.dmz(Model.Model.EndnoteTextLength(), null);
		Model.Styles.Endnotes.PositionMap.dmz(Model.Model.EndnoteTextLength() + 3, null);
		WriteChar('\r');
	}

	protected override void AdvanceCharacterCount(int length)
	{
		FileInformationBlock fileInfo = Model.Model;
		fileInfo.SetEndnoteTextLength(fileInfo.EndnoteTextLength() + length);
	}
}

[CLSCompliant(false)]
internal class TextBoxWriter : SubdocumentWriter2
{
	protected int lastPosition;
	protected int textBoxIndex;

	internal TextBoxWriter(WordDocumentWriter writer) : base(writer)
	{
		Subdocument2 = WordSubdocument.TextBox;
	}

	public override void Flush()
	{
		for (int i = 0; i < 2; i++)
		{
			base.WriteChar('\r');
		}
		WriteTextBoxRecord(true, 0);
	}

	public override void Detach()
	{
		// Reattaches, then closes the current box with a regular record for index 0.
		base.Reattach();
		WriteTextBoxRecord(false, 0);
	}

	internal void WriteParagraphEnd(int index)
	{
		base.WriteChunk(WordChunkType.ParagraphEnd);
		WriteTextBoxRecord(false, index);
	}

	protected override void AdvanceCharacterCount(int length)
	{
		FileInformationBlock fileInfo = Model.Model;
		fileInfo.SetTextBoxTextLength(fileInfo.TextBoxTextLength() + length);
	}

	/// <summary>
	/// A last record has PosX -1, flags 0 and index 0; any other uses the running textBoxIndex,
	/// flags 16, the given index and all flag bits set. The record spans from lastPosition to the
	/// current text box length, which becomes the next start; textBoxIndex grows on every call.
	/// </summary>
	protected virtual void WriteTextBoxRecord(bool isLast, int index)
	{
		CharacterPropertyList info = new CharacterPropertyList();
		TileRecord level = new TileRecord();
		info.SetFlags(1);
		if (isLast)
		{
			level.PosX = (short)(-1);
			level.Flags = (byte)0;
			info.SetTextBoxIndex(0);
		}
		else
		{
			level.PosX = (short)textBoxIndex;
			level.Flags = (byte)16;
			info.SetTextBoxIndex(index);
			info.SetFlags(uint.MaxValue);
		}
		Model.Styles.ShapeTable.AddParagraphAndCharacterRecords(WordSubdocument.Main, info, level, lastPosition);
		lastPosition = Model.Model.TextBoxTextLength();
		textBoxIndex++;
	}
}

/// <summary>
/// Text box writer for header text boxes: it counts into HeaderTextBoxLength, files records under
/// the header/footer story instead of the main one, and leaves the text box index unset on the last
/// record.
/// </summary>
[CLSCompliant(false)]
internal class PictureAwareWriter : TextBoxWriter
{
	internal PictureAwareWriter(WordDocumentWriter writer) : base(writer)
	{
		Subdocument2 = WordSubdocument.HeaderTextBox;
	}

	internal void WriteHeaderParagraphEnd(int index)
	{
		// Writes two paragraph-end chunks where the base writer writes one.
		base.WriteChunk(WordChunkType.ParagraphEnd);
		base.WriteChunk(WordChunkType.ParagraphEnd);
		WriteTextBoxRecord(false, index);
	}

	protected override void AdvanceCharacterCount(int length)
	{
		FileInformationBlock fileInfo = Model.Model;
		fileInfo.HeaderTextBoxLength = fileInfo.HeaderTextBoxLength + length;
	}

	protected override void WriteTextBoxRecord(bool isLast, int index)
	{
		CharacterPropertyList info = new CharacterPropertyList();
		TileRecord level = new TileRecord();
		info.SetFlags(1);
		if (isLast)
		{
			level.PosX = (short)(-1);
			level.Flags = (byte)0;
		}
		else
		{
			level.PosX = (short)textBoxIndex;
			level.Flags = (byte)16;
			info.SetTextBoxIndex(index);
			info.SetFlags(uint.MaxValue);
		}
		Model.Styles.ShapeTable.AddParagraphAndCharacterRecords(WordSubdocument.HeaderFooter, info, level, lastPosition);
		lastPosition = Model.Model.HeaderTextBoxLength;
		textBoxIndex++;
	}
}
