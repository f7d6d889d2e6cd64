/*
 * Reads note records from a tagged record stream and turns each one into a footnote or an endnote
 * on the document, depending on IsFootnote. ProcessNotes walks the root records. Each Index0
 * record sends its children through InsertNote in order, so an Index2 id record has to come before
 * the Index3 record that creates, registers and fills the note. The note's body is parsed into its
 * TextBody by the body reader of a new DocReader.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using System;

internal class FootnoteBuilder : ContentParserBase
{
	private NoteSeparator noteSeparator;

	private int? noteId;

	private bool isFootnote;

	internal bool IsFootnote
	{
		get
		{
			return isFootnote;
		}
		set
		{
			isFootnote = value;
		}
	}

	internal int ProcessNotes()
	{
		return RecordReader.ReadRoot(ProcessNoteCommand);
	}

	internal int ProcessNoteCommand(byte tag, long length)
	{
		int result = ResultCodes.Success;
		if (OrdinalIndexes.Index0 == tag)
		{
			// Clearing these for each note keeps an id from the previous note from carrying over
			// to a note that has no id record of its own.
			noteSeparator = null;
			noteId = null;
			result = RecordReader.ReadChildren(length, InsertNote);
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}

	internal int InsertNote(byte tag, long length)
	{
		int result = ResultCodes.Success;
		if (OrdinalIndexes.Index1 == tag)
		{
			noteSeparator = new NoteSeparator();
			noteSeparator.ReadNoteKind(Reader.ReadByte());
		}
		else if (OrdinalIndexes.Index2 == tag)
		{
			noteId = Reader.ReadInt32();
		}
		else if (OrdinalIndexes.Index3 == tag)
		{
			Footnote note;
			if (IsFootnote)
			{
				note = new Footnote(Document, EnumConverter.EnumToString(FootnoteType.Footnote));
				Document.Footnotes.Add(note);
				// If no id record came first, noteId is null and Convert.ToInt32 turns it into 0.
				Reader.RegisterNote(FootnoteType.Footnote, Convert.ToInt32(noteId), note);
			}
			else
			{
				note = new Footnote(Document, EnumConverter.EnumToString(FootnoteType.Endnote));
				note.FootnoteType = FootnoteType.Endnote;
				Document.Endnotes.Add(note);
				Reader.RegisterNote(FootnoteType.Endnote, Convert.ToInt32(noteId), note);
			}
			DocReader docReader = new DocReader(Reader, Document, false);
			BodyTableReader bodyReader = docReader.GetBodyReader();
			Reader.SetCurrentBody(note.TextBody);
			result = RecordReader.ReadChildren(length, bodyReader.ApplyElementToObject, note.TextBody);
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}
}
