/*
 * Adapts the text box writer for header text boxes. Advance moves the header text box counter
 * instead of the main one, and each committed entry is filed under the header/footer subdocument.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderTextBoxWriter : TextBoxWriter
{
	internal HeaderTextBoxWriter(WordDocumentWriter writer)
		: base(writer)
	{
		subdocument = WordSubdocument.HeaderTextBox;
	}

	internal void WriteStoryEnd(int position)
	{
		// A story ends with two paragraph-end chunks and then one numbered, non-terminator entry
		// at the given position.
		base.WriteChunk(WordChunkType.ParagraphEnd);
		base.WriteChunk(WordChunkType.ParagraphEnd);
		CommitTextBox(false, position);
	}

	protected override void Advance(int count)
	{
		ChunkPosition chunkPosition = WordContext.CurrentPosition();
		chunkPosition.SetHeaderTextBoxPosition(chunkPosition.HeaderTextBoxPosition() + count);
	}

	protected override void CommitTextBox(bool isTerminator, int position)
	{
		CharacterRun run = new CharacterRun();
		TextBoxInfo info = new TextBoxInfo();
		run.SetFlags(1);
		if (isTerminator)
		{
			info.SetIndex(-1);
			info.SetFlags(0);
		}
		else
		{
			info.SetIndex((short)entryCount);
			info.SetFlags(16);
			run.SetPosition(position);
			run.SetFlags(uint.MaxValue);
		}
		WordContext.Tables().TextBoxEntries().Add(WordSubdocument.HeaderFooter, run, info, previousPosition);
		// previousPosition is updated after Add, so each entry is given the header text box
		// position saved at the previous commit.
		previousPosition = WordContext.CurrentPosition().HeaderTextBoxPosition();
		entryCount++;
	}
}
