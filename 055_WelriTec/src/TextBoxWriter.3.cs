/*
 * Writes the main-document text box subdocument and adds one entry to the text box table for each
 * commit. WriteBody writes two carriage returns followed by a terminator entry. Each paragraph
 * end, and Finish, add numbered entries.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class TextBoxWriter : SubdocumentWriter
{
	internal TextBoxWriter(WordDocumentWriter writer)
		: base(writer)
	{
		subdocument = WordSubdocument.TextBox;
	}

	public override void WriteBody()
	{
		for (int i = 0; i < 2; i++)
		{
			base.WriteCharacter('\r');
		}
		CommitTextBox(true, 0);
	}

	public override void Finish()
	{
		base.Finish();
		CommitTextBox(false, 0);
	}

	internal void WriteParagraphEnd(int position)
	{
		base.WriteChunk(WordChunkType.ParagraphEnd);
		CommitTextBox(false, position);
	}

	protected override void Advance(int count)
	{
		ChunkPosition chunkPosition = WordContext.CurrentPosition();
		chunkPosition.SetTextBoxPosition(chunkPosition.TextBoxPosition() + count);
	}

	/// <summary>
	/// A terminator entry gets index -1 and position 0, while other entries use entryCount as the
	/// index and the given position. entryCount and previousPosition persist between calls, so
	/// entries are numbered in call order and each one is given the position saved at the previous
	/// commit.
	/// </summary>
	protected virtual void CommitTextBox(bool isTerminator, int position)
	{
		CharacterRun run = new CharacterRun();
		TextBoxInfo info = new TextBoxInfo();
		run.SetFlags(1);
		if (isTerminator)
		{
			info.SetIndex(-1);
			info.SetFlags(0);
			run.SetPosition(0);
		}
		else
		{
			info.SetIndex((short)entryCount);
			info.SetFlags(16);
			run.SetPosition(position);
			run.SetFlags(uint.MaxValue);
		}
		WordContext.Tables().TextBoxEntries().Add(WordSubdocument.Main, run, info, previousPosition);
		previousPosition = WordContext.CurrentPosition().TextBoxPosition();
		entryCount++;
	}
}
