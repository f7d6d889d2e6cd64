using System;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteWriter : SubdocumentBase
{
	internal FootnoteWriter(ChunkWriter writer) : base(writer)
	{
		subdocument = WordSubdocument.Footnote;
	}

	public override void AppendSeparator()
	{
		Document.Tables.FootnoteTextPositions.Add(Document.FileInfo.FootnoteLength);
		Document.Tables.FootnoteTextPositions.Add(Document.FileInfo.FootnoteLength + 3);
		WriteCharacter('\r');
	}

	public override void ResetPosition()
	{
		Document.Tables.FootnoteTextPositions.Add(Document.FileInfo.FootnoteLength);
	}

	protected override void Advance(int length)
	{
		FileInformation fileInfo = Document.FileInfo;
		fileInfo.FootnoteLength = fileInfo.FootnoteLength + length;
	}
}

[CLSCompliant(false)]
internal class ChunkWriterBase : SubdocumentBase
{
	private HeaderType currentHeaderKind;
	private int headerIndex;
	private int sectionIndex;

	internal ChunkWriterBase(ChunkWriter writer) : base(writer)
	{
		subdocument = WordSubdocument.HeaderFooter;
	}

	internal HeaderType HeaderKind
	{
		get
		{
			return currentHeaderKind;
		}
		set
		{
			if (value < currentHeaderKind)
				throw new ArgumentOutOfRangeException(string.Format(ColumnCollection.DecodeText("", 10), currentHeaderKind));
			WriteHeaderSection(value);
		}
	}

	public override void AppendSeparator()
	{
		WriteHeaderSection(HeaderType.InvalidValue);
		WriteCharacter('\r');
		int offset = CurrentOffset();
		Document.Tables.HeaderPositions[headerIndex] = offset + 3;
	}

	internal void AdvanceSection()
	{
		HeaderKind = HeaderType.InvalidValue;
		sectionIndex++;
		headerIndex = (sectionIndex + 1) * 6 + 1;
		currentHeaderKind = HeaderType.EvenHeader;
	}

	protected void WriteHeaderSection(HeaderType headerType)
	{
		while (currentHeaderKind != headerType)
		{
			int offset = CurrentOffset();
			if (offset != Document.Tables.HeaderPositions[headerIndex - 1])
				WriteCharacter('\r');
			currentHeaderKind++;
			Document.Tables.HeaderPositions[headerIndex] = CurrentOffset();
			headerIndex++;
		}
	}

	protected override void Advance(int length)
	{
		FileInformation fileInfo = Document.FileInfo;
		fileInfo.HeaderLength = fileInfo.HeaderLength + length;
	}

	protected override void Initialize()
	{
		base.Initialize();
		int sectionCount = Document.Sections.Count;
		Document.Tables.HeaderPositions = new int[7 + sectionCount * 6 + 1];
		ResetHeaderPositions();
		currentHeaderKind = HeaderType.EvenHeader;
		shapeIdCounter = 4050;
		pictureIdCounter = 4500;
		textBoxCounter = 5000;
	}

	private void ResetHeaderPositions()
	{
		for (int i = 0; i < 6; i++)
		{
			Document.Tables.HeaderPositions[i] = 0;
		}
		headerIndex = 7;
	}
}

[CLSCompliant(false)]
internal class CommentContext : SubdocumentBase
{
	internal CommentContext(ChunkWriter writer) : base(writer)
	{
		subdocument = WordSubdocument.Annotation;
	}

	public override void AppendSeparator()
	{
		Document.Tables.AnnotationTextPositions.Add(Document.FileInfo.AnnotationLength);
		Document.Tables.AnnotationTextPositions.Add(Document.FileInfo.AnnotationLength + 3);
		WriteCharacter('\r');
	}

	public override void ResetPosition()
	{
		Document.Tables.AnnotationTextPositions.Add(Document.FileInfo.AnnotationLength);
		WriteChunk(WordChunkType.Annotation);
	}

	protected override void Advance(int length)
	{
		FileInformation fileInfo = Document.FileInfo;
		fileInfo.AnnotationLength = fileInfo.AnnotationLength + length;
	}
}

[CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentBase
{
	internal EndnoteWriter(ChunkWriter writer) : base(writer)
	{
		subdocument = WordSubdocument.Endnote;
	}

	public override void ResetPosition()
	{
		Document.Tables.EndnoteTextPositions.Add(Document.FileInfo.EndnoteLength);
	}

	public override void AppendSeparator()
	{
		Document.Tables.EndnoteTextPositions.Add(Document.FileInfo.EndnoteLength);
		Document.Tables.EndnoteTextPositions.Add(Document.FileInfo.EndnoteLength + 3);
		WriteCharacter('\r');
	}

	protected override void Advance(int length)
	{
		FileInformation fileInfo = Document.FileInfo;
		fileInfo.EndnoteLength = fileInfo.EndnoteLength + length;
	}
}

[CLSCompliant(false)]
internal class ShapeWriter : SubdocumentBase
{
	protected int lastPosition;
	protected int textBoxIndex;

	internal ShapeWriter(ChunkWriter writer) : base(writer)
	{
		subdocument = WordSubdocument.TextBox;
	}

	public override void AppendSeparator()
	{
		for (int i = 0; i < 2; i++)
		{
			base.WriteCharacter('\r');
		}
		WriteTextBoxRecord(true, 0);
	}

	public override void FinishSection()
	{
		base.AppendParagraphEnd();
		WriteTextBoxRecord(false, 0);
	}

	internal void WriteParagraphEnd(int index)
	{
		base.WriteChunk(WordChunkType.ParagraphEnd);
		WriteTextBoxRecord(false, index);
	}

	protected override void Advance(int length)
	{
		FileInformation fileInfo = Document.FileInfo;
		fileInfo.TextBoxLength = fileInfo.TextBoxLength + length;
	}

	protected virtual void WriteTextBoxRecord(bool isLast, int index)
	{
		NumberingInfo info = new NumberingInfo();
		ListLevelInfo level = new ListLevelInfo();
		info.SetFlags(1);
		if (isLast)
		{
			level.SetIndex((short)(-1));
			level.SetFlags((byte)0);
			info.SetTextBoxIndex(0);
		}
		else
		{
			level.SetIndex((short)textBoxIndex);
			level.SetFlags((byte)16);
			info.SetTextBoxIndex(index);
			info.SetFlags(uint.MaxValue);
		}
		Document.Tables.TextBoxes.Add(WordSubdocument.Main, info, level, lastPosition);
		lastPosition = Document.FileInfo.TextBoxLength;
		textBoxIndex++;
	}
}

[CLSCompliant(false)]
internal class PictureAwareWriter : ShapeWriter
{
	internal PictureAwareWriter(ChunkWriter writer) : base(writer)
	{
		subdocument = WordSubdocument.HeaderTextBox;
	}

	internal void WriteHeaderParagraphEnd(int index)
	{
		base.WriteChunk(WordChunkType.ParagraphEnd);
		base.WriteChunk(WordChunkType.ParagraphEnd);
		WriteTextBoxRecord(false, index);
	}

	protected override void Advance(int length)
	{
		FileInformation fileInfo = Document.FileInfo;
		fileInfo.HeaderTextBoxLength = fileInfo.HeaderTextBoxLength + length;
	}

	protected override void WriteTextBoxRecord(bool isLast, int index)
	{
		NumberingInfo info = new NumberingInfo();
		ListLevelInfo level = new ListLevelInfo();
		info.SetFlags(1);
		if (isLast)
		{
			level.SetIndex((short)(-1));
			level.SetFlags((byte)0);
		}
		else
		{
			level.SetIndex((short)textBoxIndex);
			level.SetFlags((byte)16);
			info.SetTextBoxIndex(index);
			info.SetFlags(uint.MaxValue);
		}
		Document.Tables.TextBoxes.Add(WordSubdocument.HeaderFooter, info, level, lastPosition);
		lastPosition = Document.FileInfo.HeaderTextBoxLength;
		textBoxIndex++;
	}
}
