/*
 * Turns the text of a binary document into calls on the context's builder, one story at a time:
 * main text, headers and footers, note separators, footnotes, endnotes, comments and text boxes.
 * WriteSubDocument opens the document and its first section, and WriteRange reads characters piece
 * by piece. WriteChunk cuts the text at paragraph and section marks and keeps it in pendingChunks,
 * and WriteParagraph splits each paragraph into character-format runs. WriteRun then cuts those
 * runs wherever an applier or a note processor reports a change. Special characters go to field,
 * picture, shape, note, comment and custom-XML writers, and several of these start a nested
 * SubDocumentWriter on the same context. PrepareAppliers must run before any text of a range is
 * read.
 */
using WelriTec;
using WelriTec.Documents.Converters.Warning;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Chp;
using WelriTec.Documents.Converters.BinaryDoc.ChPap;
using WelriTec.Documents.Converters.BinaryDoc.Records.TextBox;
using WelriTec.Documents.Converters.BinaryDoc.Records.Shapes;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents.Converters.BinaryDoc.Records;
using WelriTec.Documents.Converters.BinaryDoc.Style;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;
using WelriTec.Collections;


namespace WelriTec.Documents.Converters.BinaryDoc
{
	/// <summary>
	/// Each instance writes one story type. A nested story gets a fresh instance, so its pending
	/// text, applier positions, section index and field-data index are kept apart from those of the
	/// parent.
	/// </summary>
	internal class SubDocumentWriter
	{
		/// <summary>
		/// The same character is a case in WriteSpecialCharacter and is split off as a
		/// one-character segment in TakeUniformSegment.
		/// </summary>
		internal const char OpenParen = '(';

		/// <summary>
		/// A drop-down list with more items than this gets no items, and its item strings are not
		/// read.
		/// </summary>
		internal const int FormFieldLimit = 25;

		private readonly DocumentContext context;

		private readonly SubDocumentType subDocumentType;

		/// <summary>
		/// Follows the table cursor of each completed paragraph. A section break starts a new
		/// section only while its CurrentPosition is the default value.
		/// </summary>
		private readonly TablePositionTracker tableTracker;

		/// <summary>
		/// Picks the header and footer ranges for the current section. WriteChunk advances it at
		/// each section break, and a nested writer starts it at 0.
		/// </summary>
		private int sectionIndex;

		/// <summary>
		/// Consecutive '&lt;' characters take consecutive entries from the field data store. The
		/// index moves on even when an entry is missing, so later elements keep their order.
		/// </summary>
		private int fieldDataIndex;

		/// <summary>
		/// Holds the text of the paragraph being built, possibly spread over several pieces.
		/// CompleteParagraph empties it.
		/// </summary>
		private readonly RunList pendingChunks = new RunList();

		/// <summary>
		/// Each applier is set to the range start by PrepareAppliers and reports through
		/// NextPosition the next global position where its property changes. WriteRun starts a new
		/// text piece at each such position and then calls Advance.
		/// </summary>
		private readonly StyleApplier styleApplier = new StyleApplier();

		private readonly BorderApplier borderApplier = new BorderApplier();

		private readonly ShadingApplier2 shadingApplier = new ShadingApplier2();

		private readonly RangeApplier rangeApplier = new RangeApplier();

		private readonly SectionRangeApplier sectionApplier = new SectionRangeApplier();

		private readonly TabApplier tabApplier = new TabApplier();

		/// <summary>
		/// These two report the positions of footnote and endnote references, and WriteRun treats
		/// each one as a note boundary.
		/// </summary>
		private readonly RecordProcessor footnoteProcessor = new RecordProcessor();

		private readonly RecordProcessor endnoteProcessor = new RecordProcessor();

		private readonly FrameApplier frameApplier = new FrameApplier();

		/// <summary>
		/// Holds the custom XML elements opened by '&lt;'. A '&gt;' pops one; when the stack is
		/// empty the '&gt;' is ignored.
		/// </summary>
		private readonly Stack openElements = new Stack();

		internal static bool LegacyMode = false;

		internal SubDocumentWriter(DocumentContext A_0)
			: this(A_0, SubDocumentType.Main)
		{
		}

		private SubDocumentWriter(DocumentContext A_0, SubDocumentType A_1)
		{
			context = A_0;
			subDocumentType = A_1;
			// The tracker writes table structure through the same builder as the text.
			tableTracker = new TablePositionTracker(context.Builder());
		}

		/// <summary>
		/// The order of steps matters. All six separators come before the first section, and the
		/// headers and footers of section 0 come before its body is started. Any later sections are
		/// opened by WriteChunk when it meets a section mark.
		/// </summary>
		internal void WriteSubDocument()
		{
			context.Builder().StartDocument();
			this.WriteSeparator(WelriTec.FootnoteSeparatorType.FootnoteSeparator);
			this.WriteSeparator(WelriTec.FootnoteSeparatorType.FootnoteContinuation);
			this.WriteSeparator(WelriTec.FootnoteSeparatorType.FootnoteContinuationNotice);
			this.WriteSeparator(WelriTec.FootnoteSeparatorType.EndnoteSeparator);
			this.WriteSeparator(WelriTec.FootnoteSeparatorType.EndnoteContinuation);
			this.WriteSeparator(WelriTec.FootnoteSeparatorType.EndnoteContinuationNotice);
			AttributeSetBuilder sectionAttributes = context.SectionAttributesAt(0);
			if (sectionAttributes == null)
			{
				// When no section attributes exist at position 0, a fresh attribute set is used so
				// the first section can still be started.
				sectionAttributes = new AttributeSetBuilder(context.Document());
			}
			context.Builder().StartSection(sectionAttributes);
			this.WriteHeadersFooters();
			context.Builder().StartBody();
			// The main story starts at story offset 0 and runs for the header's main text length.
			this.WriteRange(0, context.Header().MainTextLength);
			context.Builder().EndBody();
			context.Builder().EndSection();
			context.Builder().EndDocument(context.DocumentProperties());
		}

		private void WriteHeadersFooters()
		{
			this.WriteHeaderFooter(HeaderFooterType.HeaderEven);
			this.WriteHeaderFooter(HeaderFooterType.HeaderOdd);
			this.WriteHeaderFooter(HeaderFooterType.FooterEven);
			this.WriteHeaderFooter(HeaderFooterType.FooterOdd);
			this.WriteHeaderFooter(HeaderFooterType.HeaderFirstPage);
			this.WriteHeaderFooter(HeaderFooterType.FooterFirstPage);
		}

		/// <summary>
		/// Looks up the range for the current sectionIndex and the given type. A missing or empty
		/// range writes no header or footer element at all.
		/// </summary>
		private void WriteHeaderFooter(HeaderFooterType A_0)
		{
			PositionRange range = context.HeaderRanges().Find(sectionIndex, A_0);
			if (range != null && range.Length() > 0)
			{
				// A nested writer reads the header story, and its WriteRange maps the
				// story-relative start to a global position.
				SubDocumentWriter writer = new SubDocumentWriter(context, SubDocumentType.Header);
				context.Builder().StartHeaderFooter(A_0);
				writer.WriteRange(range.Start(), range.Length());
				context.Builder().EndHeaderFooter();
			}
		}

		private void WriteSeparator(FootnoteSeparatorType A_0)
		{
			// Separators are looked up by type alone, with no section index.
			PositionRange range = context.HeaderRanges().Find(A_0);
			if (range != null && range.Length() > 0)
			{
				SubDocumentWriter writer = new SubDocumentWriter(context, SubDocumentType.Header);
				context.Builder().StartSeparator(A_0);
				writer.WriteRange(range.Start(), range.Length());
				context.Builder().EndSeparator();
			}
		}

		/// <summary>
		/// Maps the story-relative start to a global position and finds the piece holding it. It
		/// then reads up to length characters across consecutive pieces. For example, if a piece
		/// starts at 100 and the position is 130, the offset is 30. In a two-byte piece the file
		/// position then moves 60 bytes, and the count is the piece length minus 30, capped at what
		/// remains.
		/// </summary>
		private void WriteRange(int start, int length)
		{
			int position = context.Header().ToGlobalPosition(subDocumentType, start);
			this.PrepareAppliers(position);
			int pieceIndex = context.PieceTable().IndexOf(position);
			// A position that no piece covers is reported as data loss, and nothing from the range
			// is written.
			if (pieceIndex == -1)
			{
				this.Warn(WarningType.DataLoss, WelriTec.Collections.ColumnCollection.b("", 1));
				return;
			}
			int offset = position - context.PieceTable().PieceAt(pieceIndex).Range().Start();
			int remaining = length;
			// The loop also stops when the pieces run out, even if characters are still
			// outstanding.
			while (remaining > 0 && pieceIndex < context.PieceTable().Count())
			{
				PieceInfo piece = context.PieceTable().PieceAt(pieceIndex);
				int filePosition = piece.FilePosition;
				int count = piece.Range().Length();
				if (offset > 0)
				{
					// Two-byte pieces take two bytes per character and single-byte pieces take
					// one.
					filePosition += offset * (piece.IsUnicode ? 2 : 1);
					count -= offset;
				}
				context.UnicodeReader().BaseStream.Position = filePosition;
				if (count > remaining)
				{
					count = remaining;
				}
				// The reader is chosen by the piece's encoding, so ReadChars yields count
				// characters either way.
				BinaryReader reader = piece.IsUnicode ? context.UnicodeReader() : context.AnsiReader();
				char[] chars = reader.ReadChars(count);
				this.WriteChunk(new TextChunk(chars, new PieceReference(piece, offset), filePosition));
				remaining -= count;
				pieceIndex++;
				// Only the first piece can start part-way through, so later pieces are read from
				// their beginning.
				offset = 0;
			}
			// Text left after the last mark of the range is still written, using default
			// paragraph, table cursor and row formats.
			if (pendingChunks.Count > 0)
			{
				ParagraphProperties properties = new ParagraphProperties(new ParagraphFormat(), new TableCursor(), new RowFormat(context.Document()));
				this.CompleteParagraph(pendingChunks.ChunkAt(0), 0, properties);
			}
		}

		/// <summary>
		/// Resets every applier and both note processors to the global start of the range. Their
		/// next positions are then checked against each character that WriteRun visits.
		/// </summary>
		private void PrepareAppliers(int A_0)
		{
			BulletTable bullets = context.Bullets();
			styleApplier.Initialize(context, bullets.Entries(), A_0);
			borderApplier.Initialize(context, bullets.Levels(), A_0);
			PropertyTableSet propertyTables = context.PropertyTables();
			shadingApplier.Initialize(context, propertyTables.ShadingTable(), A_0);
			rangeApplier.Initialize(context, propertyTables.RangeTable(), A_0);
			SectionSource sections = context.Sections();
			sectionApplier.Initialize(context, sections.SectionTable(), A_0);
			tabApplier.Initialize(context, sections.TabTable(), A_0);
			NoteKindResolver footnotes = context.Footnotes();
			NoteKindResolver endnotes = context.Endnotes();
			footnoteProcessor.Initialize(context, footnotes.Table(), A_0);
			endnoteProcessor.Initialize(context, endnotes.Table(), A_0);
			frameApplier.Initialize(context, context.Frames().Table(), A_0);
		}

		/// <summary>
		/// Scans one chunk for paragraph, cell and section marks. A '\r' counts as a section break
		/// when section attributes begin at the position after it. A '\a' or '\r' ends a paragraph
		/// only when a paragraph format entry begins after it; otherwise its text stays pending.
		/// </summary>
		private void WriteChunk(TextChunk A_0)
		{
			int runStart = 0;
			for (int index = 0; index < A_0.Chars().Length; index++)
			{
				char current = A_0.Chars()[index];
				if (current == '\r' && context.SectionAttributesAt(A_0.PositionAt(index + 1)) != null)
				{
					current = '\f';
				}
				if (current == '\a' || current == '\r')
				{
					if (this.HasParagraphProperties(A_0, index))
					{
						ParagraphProperties properties = this.CollectParagraph(A_0, runStart, index);
						runStart = index + 1;
						this.CompleteParagraph(A_0, index, properties);
					}
				}
				else if (current == '\f' && subDocumentType != SubDocumentType.Footnote && subDocumentType != SubDocumentType.Endnote)
				{
					// This branch is reached only outside footnote and endnote stories. A '\f'
					// with no section attributes at the next position is left as ordinary text.
					AttributeSetBuilder sectionAttributes = context.SectionAttributesAt(A_0.PositionAt(index + 1));
					if (sectionAttributes != null)
					{
						ParagraphProperties properties = this.CollectParagraph(A_0, runStart, index);
						runStart = index + 1;
						// Inside a table the collected text stays in pendingChunks, and no section
						// is closed or started.
						if (properties.Cursor.Depth == 0)
						{
							this.CompleteParagraph(A_0, index, properties);
							// A new section is started only when the tracker is not at a table
							// position.
							if (tableTracker.CurrentPosition == default(ElementPostion))
							{
								context.Builder().EndBody();
								context.Builder().EndSection();
								// sectionIndex is advanced before WriteHeadersFooters so that the
								// headers and footers of the new section are found.
								sectionIndex++;
								context.Builder().StartSection(sectionAttributes);
								this.WriteHeadersFooters();
								context.Builder().StartBody();
							}
						}
					}
				}
			}
			// The text after the last handled mark stays pending until the next chunk or the end
			// of the range.
			if (runStart < A_0.Chars().Length)
			{
				pendingChunks.Add(new TextChunk(A_0, runStart, A_0.Chars().Length));
			}
		}

		private bool HasParagraphProperties(TextChunk A_0, int A_1)
		{
			// The paragraph format table is checked at the file position of the character just
			// after the mark.
			int filePosition = A_0.FilePositionAt(A_1 + 1);
			return context.ParagraphFormats().IndexOf(filePosition) >= 0;
		}

		/// <summary>
		/// Adds the characters from A_1 through the mark itself (end index A_2 + 1) to the pending
		/// text. It then reads the paragraph properties at the mark's file position, using a
		/// snapshot of all pending chunks.
		/// </summary>
		private ParagraphProperties CollectParagraph(TextChunk A_0, int A_1, int A_2)
		{
			pendingChunks.Add(new TextChunk(A_0, A_1, A_2 + 1));
			return context.ReadParagraphProperties(A_0.FilePositionAt(A_2), pendingChunks.Snapshot());
		}

		/// <summary>
		/// pendingChunks must not be empty, because Last() is used for the cell format. A row-end
		/// mark is not written as a paragraph; only the style and border appliers are moved past
		/// its position. In every case the pending text is dropped afterwards.
		/// </summary>
		private void CompleteParagraph(TextChunk A_0, int A_1, ParagraphProperties A_2)
		{
			tableTracker.SyncPosition(A_2.Cursor);
			if (!A_2.Cursor.IsRowEnd())
			{
				this.WriteParagraph(A_2.ParagraphFormat);
			}
			else
			{
				int position = A_0.PositionAt(A_1);
				styleApplier.Advance(position);
				borderApplier.Advance(position);
			}
			tableTracker.ApplyCellFormat(A_2.Cursor, A_2.RowFormat, pendingChunks.Last().LastChar());
			pendingChunks.Clear();
		}

		/// <summary>
		/// For each chunk, the context returns the file position where the character run starting
		/// at j ends, and the byte distance is turned into a character count. For example, a
		/// distance of 10 bytes in a two-byte chunk gives 5 characters. A 1-byte distance there is
		/// raised to 2 so that one character is taken.
		/// </summary>
		private void WriteParagraph(ParagraphFormat A_0)
		{
			context.Builder().StartParagraph();
			int remaining = pendingChunks.TotalLength();
			CharacterFormat characterFormat = null;
			for (int i = 0; i < pendingChunks.Count; i++)
			{
				TextChunk chunk = pendingChunks.ChunkAt(i);
				int j = 0;
				while (j < chunk.Chars().Length)
				{
					int filePosition = chunk.FilePositionAt(j);
					CharRunState state;
					int runEnd = context.ReadCharacterFormat(filePosition, chunk.Source().Piece().Modifier(), out characterFormat, out state);
					// A run of zero length ends the work on this chunk; its remaining characters
					// are skipped and the next chunk is read.
					if (runEnd == filePosition)
					{
						break;
					}
					int byteCount = runEnd - filePosition;
					int minimum = chunk.IsUnicode() ? 2 : 1;
					if (byteCount < minimum)
					{
						byteCount = minimum;
					}
					int count = byteCount >> (chunk.IsUnicode() ? 1 : 0);
					int available = chunk.Chars().Length - j;
					if (count > available)
					{
						count = available;
					}
					// remaining counts the characters still to go in the whole paragraph, so only
					// the paragraph's final run is flagged.
					bool isLastRun = remaining == count;
					// WriteRun may shrink count through ref, so j moves only past the characters
					// it actually handled.
					this.WriteRun(characterFormat, state, chunk, j, ref count, isLastRun);
					j += count;
					remaining -= count;
				}
			}
			// The paragraph end gets the character format of the last run read, or null if no run
			// was read.
			context.Builder().EndParagraph(A_0, characterFormat);
		}

		/// <summary>
		/// Decides how many leading characters form one segment. It shortens A_0 to that segment
		/// and returns the number of characters to consume. Strings of length 1 or less are taken
		/// whole. A run of 10 or more with a started state at a nonzero Position is consumed but
		/// emptied, and a null-padded string over 10 is taken whole. Otherwise the text is cut at
		/// the first control character and then at the first category change, taking at least one
		/// character.
		/// </summary>
		private int TakeUniformSegment(ref string A_0, CharRunState A_1)
		{
			int length = A_0.Length;
			if (A_0.Length <= 1)
			{
				return length;
			}
			if (A_0.Length >= 10 && A_1.Position != 0 && A_1.Started)
			{
				A_0 = string.Empty;
				return length;
			}
			if (A_0.Length > 10 && this.IsNullPadding(A_0))
			{
				return length;
			}
			// A new char[1] holds a single '\0', so only NUL characters are trimmed from both
			// ends.
			A_0 = A_0.Trim(new char[1]);
			int index = A_0.IndexOfAny(ControlCharSets.ControlCharsAll);
			if (index > -1)
			{
				// A control character at the very start is taken alone, so the calling loop always
				// moves forward.
				if (index == 0)
				{
					index = 1;
				}
				A_0 = A_0.Substring(0, index);
				int boundary = this.FindCategoryBoundary(A_0);
				if (boundary <= -1)
				{
					return index;
				}
				if (boundary == 0)
				{
					boundary = 1;
				}
				A_0 = A_0.Substring(0, boundary);
				return boundary;
			}
			index = this.FindCategoryBoundary(A_0);
			if (index > -1)
			{
				if (index == 0)
				{
					index = 1;
				}
				A_0 = A_0.Substring(0, index);
				return index;
			}
			// A leading OpenParen is split off as its own segment so it is written apart from the
			// text after it.
			if (A_0.Length > 1 && A_0[0] == OpenParen)
			{
				A_0 = A_0.Substring(0, 1);
				return 1;
			}
			return length;
		}

		/// <summary>
		/// Returns true when the first character is NUL and characters 1 through the end all equal
		/// each other; character 1 need not be NUL. For example, "\0xxxx" is true and "\0xy" is
		/// false.
		/// </summary>
		private bool IsNullPadding(string A_0)
		{
			if (A_0[0] != '\0')
			{
				return false;
			}
			for (int num = 1; num < A_0.Length - 1; num++)
			{
				if (A_0[num] != A_0[num + 1])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Counts the leading code points that share the first one's category and returns that
		/// count minus one. It returns -1 for an empty string or one with no category change. Code
		/// points from 65536 to 1114111 are skipped and never counted. For example, with two
		/// matching code points followed by one that differs, num is 2 when the third is met, so
		/// the result is 1.
		/// </summary>
		private int FindCategoryBoundary(string A_0)
		{
			if (string.IsNullOrEmpty(A_0))
			{
				return -1;
			}
			int num = 0;
			CharacterCategory characterCategory = CharacterCategory.Ascii;
			IEnumerator enumerator = new CharEnumerable(A_0).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					int codePoint = (int)enumerator.Current;
					if (codePoint >= 65536 && codePoint <= 1114111)
					{
						continue;
					}
					if (num == 0)
					{
						characterCategory = XmlReaderFactory.CategoryOf(codePoint);
						num++;
					}
					else if (XmlReaderFactory.CategoryOf(codePoint) == characterCategory)
					{
						num++;
					}
					else
					{
						return num - 1;
					}
				}
			}
			finally
			{
				// Disposes the enumerator only if it implements IDisposable, as a foreach loop
				// would.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return -1;
		}

		/// <summary>
		/// Writes characters A_3 to A_3 + A_4 of the chunk and cuts them at each applier or note
		/// boundary, at '\b', and at every character once the run state is started. On a run that
		/// is not the paragraph's last, the run stops before its first control character, and A_4
		/// is lowered to the number handled. On the last run, the final character (the mark) is
		/// left out.
		/// </summary>
		private void WriteRun(CharacterFormat A_0, CharRunState A_1, TextChunk A_2, int A_3, ref int A_4, bool A_5)
		{
			if (!A_1.Started && A_4 == 1 && A_2.Chars()[A_3] == '\u0015')
			{
				A_1.Started = true;
			}
			int runStart = A_3;
			int index = A_3;
			int end = A_3 + A_4;
			bool atNote = false;
			// Turns a chunk index into a global position, on the premise that positions in the
			// chunk run on without gaps. For example, if PositionAt(3) is 503, the offset is 500.
			int positionOffset = A_2.PositionAt(index) - index;
			while (index < end)
			{
				int position = index + positionOffset;
				// The note flag stays set until the boundary code below handles it.
				if (footnoteProcessor.NextPosition() == position || endnoteProcessor.NextPosition() == position)
				{
					atNote = true;
				}
				char current = A_2.Chars()[index];
				bool isBoundary = current == '\b'
					|| A_1.Started
					|| styleApplier.NextPosition() == position
					|| borderApplier.NextPosition() == position
					|| shadingApplier.NextPosition() == position
					|| rangeApplier.NextPosition() == position
					|| sectionApplier.NextPosition() == position
					|| tabApplier.NextPosition() == position
					|| frameApplier.NextPosition() == position
					|| atNote;
				if (!isBoundary)
				{
					// A control character at runStart is taken alone (index becomes runStart + 1),
					// and the caller resumes after it.
					if (!A_5 && current.ToString().IndexOfAny(ControlCharSets.ControlCharsAll) > -1)
					{
						if (index == runStart)
						{
							index++;
						}
						A_4 = index - runStart;
						break;
					}
					index++;
					continue;
				}
				// Each boundary works on a clone, so changes made by the special-character and
				// note writers stay off the caller's format.
				CharacterFormat runFormat = (CharacterFormat)A_0.Clone();
				// While the state is started, text before the boundary is not written here.
				if (!A_1.Started && index > runStart)
				{
					this.WriteRunText(runFormat, A_1, A_2, runStart, index - runStart);
					runStart = index;
				}
				styleApplier.Advance(position);
				// When the shading and border appliers have different next positions, shading and
				// range advance before border; otherwise border advances first.
				if (shadingApplier.NextPosition() != borderApplier.NextPosition())
				{
					shadingApplier.Advance(position);
					rangeApplier.Advance(position);
					borderApplier.Advance(position);
				}
				else
				{
					borderApplier.Advance(position);
					shadingApplier.Advance(position);
					rangeApplier.Advance(position);
				}
				sectionApplier.Advance(position);
				tabApplier.Advance(position);
				frameApplier.Advance(position);
				if (atNote)
				{
					atNote = false;
					// When both processors are at this position, only the footnote processor
					// advances.
					if (footnoteProcessor.NextPosition() != position)
					{
						endnoteProcessor.Advance(position);
					}
					else
					{
						footnoteProcessor.Advance(position);
					}
					FootnoteType noteType;
					NoteRange note = this.FindNote(position, out noteType);
					if (note != null && this.WriteNote(note, noteType, A_2, index, end, A_1, runFormat))
					{
						// Once a note is written, the rest of the run is its reference text and is
						// not written again as plain text.
						runStart = end;
					}
				}
				else if (current == '\b' || (A_1.Started && (A_4 == 1 || Array.IndexOf<char>(ControlCharSets.FieldDelimiterChars, current) > -1)))
				{
					// Reached for '\b', and with a started state for a one-character run or a
					// field delimiter. The character itself is then left out of the following
					// text.
					this.WriteSpecialCharacter(current, position, runFormat, A_1);
					runStart = index + 1;
				}
				index++;
			}
			if (A_5)
			{
				// On the paragraph's last run, the final character is the paragraph or cell mark
				// and is not written as text.
				index--;
			}
			if (index > runStart)
			{
				// The remaining text uses the caller's format as given, not the clone.
				this.WriteRunText(A_0, A_1, A_2, runStart, index - runStart);
			}
		}

		private void WriteRunText(CharacterFormat A_0, CharRunState A_1, TextChunk A_2, int A_3, int A_4)
		{
			if (A_4 == 0)
			{
				return;
			}
			string text = new string(A_2.Chars(), A_3, A_4);
			if (A_4 == 1 && text[0] == '\u0001')
			{
				return;
			}
			int consumed = 0;
			string original = text;
			do
			{
				consumed += this.TakeUniformSegment(ref text, A_1);
				this.WriteSegment(text, A_0);
				// Each pass takes the rest of the original text after consumed characters, so a
				// cut-off remainder is looked at again until nothing is left.
				text = original.Substring(consumed);
			}
			while (!string.IsNullOrEmpty(text));
		}

		/// <summary>
		/// Writes each line-break character as its own text call, apart from the text around it.
		/// For example, "ab", a break and "cd" give three calls, and two breaks in a row give two
		/// one-character calls.
		/// </summary>
		private void WriteSegment(string A_0, CharacterFormat A_1)
		{
			int num = A_0.IndexOfAny(ControlCharSets.LineBreakChars);
			if (num <= -1)
			{
				context.Builder().WriteText(A_0, A_1);
				return;
			}
			int num2 = 0;
			while (num > -1)
			{
				if (num != num2)
				{
					string text = A_0.Substring(num2, num - num2);
					context.Builder().WriteText(text, A_1);
					context.Builder().WriteText(A_0[num].ToString(), A_1);
				}
				else
				{
					context.Builder().WriteText(A_0[num2].ToString(), A_1);
				}
				num2 = num + 1;
				num = A_0.IndexOfAny(ControlCharSets.LineBreakChars, num2);
			}
			if (A_0.Length > num2)
			{
				context.Builder().WriteText(A_0.Substring(num2, A_0.Length - num2), A_1);
			}
		}

		private void WriteSpecialCharacter(char A_0, int A_1, CharacterFormat A_2, CharRunState A_3)
		{
			// The global position is turned into a character position for the field table, comment
			// and shape lookups.
			int characterPosition = context.Header().ToCharacterPosition(A_1);
			switch (A_0)
			{
			case '\u0001':
				if (A_3.IsQuoted)
				{
					this.WriteFormField(A_2, A_3.Position);
				}
				else if (A_3.IsComplete)
				{
					this.WriteOleObject(A_2, A_3.Position);
				}
				else
				{
					this.WritePicture(A_2, A_3.Position);
				}
				return;
			case '\u0005':
				// Comments are resolved only in the main story; other stories write the character
				// as is.
				if (subDocumentType != SubDocumentType.Main)
				{
					context.Builder().WriteSpecialChar(A_0, A_2);
				}
				else
				{
					this.WriteComment(characterPosition, A_2);
				}
				return;
			case '\b':
				this.WriteDrawingShape(characterPosition, A_2);
				return;
			case '\u0013':
			{
				FieldDescriptor descriptor = context.FieldTable().Find(subDocumentType, characterPosition);
				if (descriptor == null)
				{
					// When the field table has no entry, a descriptor made from 19 and 0 is used
					// so the field start is still written.
					descriptor = new FieldDescriptor(19, 0);
				}
				context.Builder().WriteFieldStart(A_2, descriptor.FieldKind());
				return;
			}
			case '\u0014':
			{
				PictureData pictureData = null;
				// Picture data is read only when the state is both escaped and complete.
				if (A_3.IsEscaped && A_3.IsComplete)
				{
					pictureData = context.ReadPictureData(A_3.Position);
				}
				context.Builder().WriteFieldSeparator(A_2, pictureData);
				return;
			}
			case '\u0015':
			{
				// Both end flags stay false when no field descriptor is found.
				bool maskBit4 = false;
				bool maskBit16 = false;
				FieldDescriptor descriptor = context.FieldTable().Find(subDocumentType, characterPosition);
				if (descriptor != null)
				{
					maskBit4 = descriptor.IsMaskBit4();
					maskBit16 = descriptor.IsMaskBit16();
				}
				context.Builder().WriteFieldEnd(A_2, maskBit16, maskBit4);
				return;
			}
			case OpenParen:
				if (A_2.HasKey(400))
				{
					A_2.Remove(400);
				}
				// Before the state is started, the character is written as plain text; after that
				// it is written as a symbol from the run state.
				if (!A_3.Started)
				{
					this.WriteSegment(A_3.CurrentChar.ToString(), A_2);
				}
				else
				{
					context.Builder().WriteSymbol(A_3, A_2);
				}
				return;
			case '<':
			{
				OdsoDataStore store = context.FieldDataStore();
				int index = fieldDataIndex++;
				FieldInfo field = store.GetField(index);
				if (field == null)
				{
					return;
				}
				// The element copies the field's name, XML content, schema, namespace and every
				// property before it is started.
				ListLevelBuilder element = new ListLevelBuilder(context.Document(), field.ElementName());
				element.XmlContent(field.Content());
				element.SchemaLocation(field.Schema());
				element.NamespaceUri(field.Namespace());
				foreach (ResourceReference reference in field.Properties())
				{
					element.CustomProperties().Append(reference);
				}
				context.Builder().StartCustomXml(element);
				openElements.Push(element);
				return;
			}
			case '>':
				if (openElements.Count > 0)
				{
					openElements.Pop();
					context.Builder().EndCustomXml();
				}
				return;
			default:
				context.Builder().WriteSpecialChar(A_0, A_2);
				return;
			}
		}

		private void WriteFormField(CharacterFormat A_0, int A_1)
		{
			FieldType fieldType = context.Builder().CurrentFieldType();
			if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox || fieldType == FieldType.FieldFormDropDown)
			{
				context.DataReader().BaseStream.Position = A_1;
				FormFieldData data = ReadFormFieldData(context.DataReader());
				context.Builder().WriteFormFieldData(data, A_0);
			}
		}

		/// <summary>
		/// Reads a record header first. A record holding only its header gives default data.
		/// Otherwise the stream is set to start + TotalSize afterwards, so the caller ends past the
		/// record however much the field parse read.
		/// </summary>
		internal static FormFieldData ReadFormFieldData(BinaryReader A_0)
		{
			FormFieldData data = new FormFieldData();
			long start = A_0.BaseStream.Position;
			ShapeRecordReader header = new ShapeRecordReader(A_0);
			if (header.TotalSize == header.HeaderSize)
			{
				return data;
			}
			ReadFormFieldFields(A_0, data);
			A_0.BaseStream.Position = start + header.TotalSize;
			return data;
		}

		private static void ReadFormFieldFields(BinaryReader A_0, FormFieldData A_1)
		{
			// A leading 0xFFFFFFFF selects one layout. Otherwise those four bytes are rewound and
			// read again as part of the flags. The same flag also steers every string read below.
			bool hasVersion = A_0.ReadUInt32() == uint.MaxValue;
			if (!hasVersion)
			{
				A_0.BaseStream.Seek(-4L, SeekOrigin.Current);
			}
			// Bits 0–1 hold the type and bits 2–6 the result. Bits 7–10 set own help, own status,
			// disabled and no auto-size, bits 11–13 hold the text type, bit 14 calculate-on-exit
			// and bit 15 the list flag. For example, flags 134 give type 2, result 1 and own help.
			int flags = A_0.ReadUInt16();
			FormFieldType type = (FormFieldType)(flags & 3);
			A_1.SetType(type);
			int result = (flags & 124) >> 2;
			// A result of 25 is never stored for a drop-down.
			if (type == FormFieldType.DropDown && result != 25)
			{
				A_1.SetResult(result);
			}
			A_1.SetOwnHelp((flags & 128) != 0);
			A_1.SetOwnStatus((flags & 256) != 0);
			// Enabled and auto-size are true when their bits are clear.
			A_1.SetEnabled((flags & 512) == 0);
			A_1.SetAutoSize((flags & 1024) == 0);
			A_1.SetTextType((TextFormFieldType)((flags & 14336) >> 11));
			A_1.SetCalculateOnExit((flags & 16384) != 0);
			bool hasListBox = (flags & 32768) != 0;
			A_1.SetMaxLength(A_0.ReadUInt16());
			A_1.SetCheckBoxSize(A_0.ReadUInt16());
			if (!hasVersion)
			{
				// The layout without the leading marker has one more 16-bit word here, which is
				// skipped.
				A_0.ReadUInt16();
			}
			A_1.SetName(BinaryDocHelper.ReadString(A_0, hasVersion, true));
			switch (type)
			{
			case FormFieldType.TextInput:
			{
				string defaultText = BinaryDocHelper.ReadString(A_0, hasVersion, true);
				// The text field's default text is read either way, so the stream stays aligned,
				// but it is kept only when the result is not 25.
				if (result != 25)
				{
					A_1.SetDefaultText(defaultText);
				}
				break;
			}
			case FormFieldType.CheckBox:
				A_1.SetDefaultChecked(A_0.ReadUInt16() != 0);
				// With result 25 the checked state copies the default; otherwise any nonzero
				// result means checked.
				if (result == 25)
				{
					A_1.SetChecked(A_1.DefaultChecked());
				}
				else
				{
					A_1.SetChecked(result != 0);
				}
				break;
			case FormFieldType.DropDown:
				A_1.SetDefaultIndex(A_0.ReadUInt16());
				break;
			default:
				// Any type value other than the three listed throws.
				throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 5));
			}
			A_1.SetFormat(BinaryDocHelper.ReadString(A_0, hasVersion, true));
			A_1.SetHelpText(BinaryDocHelper.ReadString(A_0, hasVersion, true));
			A_1.SetStatusText(BinaryDocHelper.ReadString(A_0, hasVersion, true));
			A_1.SetEntryMacro(BinaryDocHelper.ReadString(A_0, hasVersion, true));
			A_1.SetExitMacro(BinaryDocHelper.ReadString(A_0, hasVersion, true));
			// Items are read only for a drop-down whose list flag is set.
			if (type != FormFieldType.DropDown || !hasListBox)
			{
				return;
			}
			A_0.ReadInt16();
			int itemCount;
			if (hasVersion)
			{
				itemCount = A_0.ReadInt32();
			}
			else
			{
				// In the layout without the marker, a 16-bit count is followed by three words and
				// count × 2 bytes, all skipped before the strings.
				itemCount = A_0.ReadInt16();
				A_0.ReadInt16();
				A_0.ReadInt16();
				A_0.ReadInt16();
				A_0.ReadBytes(itemCount * 2);
			}
			if (itemCount > FormFieldLimit)
			{
				return;
			}
			for (int i = 0; i < itemCount; i++)
			{
				// Item strings are read with the last argument false, unlike the other strings of
				// the record.
				A_1.DropDownItems().Add(BinaryDocHelper.ReadString(A_0, hasVersion, false));
			}
		}

		/// <summary>
		/// Missing picture data writes nothing. From the metafile, the second and third 16-bit
		/// words give the width and height used to size the decoded image. For example, a width of
		/// 5080 gives 3926 in the scaler. Sizes from the header stream then set the shape's size in
		/// points.
		/// </summary>
		private void WriteOleObject(CharacterFormat A_0, int A_1)
		{
			PictureData pictureData = context.ReadPictureData(A_1);
			if (pictureData == null)
			{
				return;
			}
			ShapeObject shape = new ShapeObject(context.Document());
			shape.SetShapeType(ShapeType.OleObject);
			shape.CharacterFormat.ImportFormatting(A_0);
			shape.TextWrappingStyle = TextWrappingStyle.Inline;
			MemoryStream metafile = pictureData.MetafileStream();
			if (metafile != null)
			{
				// The buffer excludes the four 16-bit words that are read first.
				byte[] data = new byte[(int)(metafile.Length - 8L)];
				metafile.Position = 0L;
				BinaryReader metafileReader = new BinaryReader(metafile);
				metafileReader.ReadUInt16();
				int width = metafileReader.ReadUInt16();
				int height = metafileReader.ReadUInt16();
				metafileReader.ReadUInt16();
				metafile.Read(data, 0, data.Length);
				shape.ImageData.LoadImage(ImageDecoder.Decode(data, ImageScaler.Create((int)(width / 2540d * 1963d), (int)(height / 2540d * 1963d), 1963d, 1963d)));
				shape.SetShapeAttribute(4102, shape.ImageData.ImageBytes);
			}
			MemoryStream header = pictureData.HeaderStream();
			if (header != null)
			{
				BinaryReader headerReader = new BinaryReader(header);
				// The extents are read at offset 20 (12 plus four words) and the scales at 44. For
				// example, an extent of 100 points with a scale of 500 gives 50 points.
				header.Position = 12L;
				headerReader.ReadUInt16();
				headerReader.ReadUInt16();
				headerReader.ReadUInt16();
				headerReader.ReadUInt16();
				int widthExtent = headerReader.ReadInt32();
				int heightExtent = headerReader.ReadInt32();
				header.Position = 44L;
				int scaleX = headerReader.ReadInt32();
				int scaleY = headerReader.ReadInt32();
				headerReader.ReadInt32();
				headerReader.ReadInt32();
				headerReader.ReadInt32();
				headerReader.ReadInt32();
				shape.SetWidth(UnitConverter.ToPoints(widthExtent) * scaleX / 1000d);
				shape.SetHeight(UnitConverter.ToPoints(heightExtent) * scaleY / 1000d);
			}
			context.Builder().WriteShape(shape);
		}

		/// <summary>
		/// Only records whose header size is 68 are used. Metafile1 data is loaded directly as the
		/// image. InlineEscher and IncludePicture are read as shapes; IncludePicture first reads a
		/// path string and reduces the shape size by its length plus one. Any other picture type
		/// writes nothing.
		/// </summary>
		private void WritePicture(CharacterFormat A_0, int A_1)
		{
			context.DataReader().BaseStream.Position = A_1;
			ShapeRecordReader record = new ShapeRecordReader(context.DataReader());
			if (record.HeaderSize != 68)
			{
				return;
			}
			PicfType pictureType = record.PictureType;
			if (pictureType == PicfType.Metafile1)
			{
				int size = record.TotalSize - record.HeaderSize;
				byte[] data = context.DataReader().ReadBytes(size);
				ShapeObject shape = new ShapeObject(context.Document(), ShapeType.Image);
				shape.TextWrappingStyle = TextWrappingStyle.Inline;
				if (data.Length > 0)
				{
					shape.ImageData.LoadImage(data);
					shape.SetShapeAttribute(4102, shape.ImageData.ImageBytes);
				}
				shape.CharacterFormat.ImportFormatting(A_0);
				record.ApplyTo(shape);
				context.Builder().WriteShape(shape);
				return;
			}
			switch (pictureType)
			{
			case PicfType.InlineEscher:
				this.WriteEscherPicture(record, A_0, record.TotalSize - record.HeaderSize);
				break;
			case PicfType.IncludePicture:
			{
				string path = BinaryDocHelper.ReadString(context.DataReader(), false, false);
				this.WriteEscherPicture(record, A_0, record.TotalSize - record.HeaderSize - path.Length - 1);
				break;
			}
			}
		}

		private void WriteEscherPicture(ShapeRecordReader A_0, CharacterFormat A_1, int A_2)
		{
			// The shape is skipped when it cannot be read, is an empty image, or its record is not
			// valid, in that order.
			ShapeObject shape = context.ReadEscherShape(A_2);
			if (shape == null)
			{
				return;
			}
			if (IsEmptyImage(shape, A_0))
			{
				return;
			}
			if (!A_0.IsValid())
			{
				return;
			}
			shape.CharacterFormat.MergeFormatting(A_1);
			A_0.ApplyTo(shape);
			this.UpdatePictureBullet(shape);
			context.Builder().WriteShape(shape);
		}

		/// <summary>
		/// Sets the picture-bullet flag exactly when the context is reading bullets, and clears it
		/// otherwise.
		/// </summary>
		private void UpdatePictureBullet(ShapeBase A_0)
		{
			if (context.IsReadingBullets())
			{
				A_0.IsPictureBullet = true;
			}
			else if (A_0.IsPictureBullet)
			{
				A_0.IsPictureBullet = false;
			}
		}

		private static bool IsEmptyImage(ShapeObject A_0, ShapeRecordReader A_1)
		{
			if (!A_0.IsImage)
			{
				return false;
			}
			if (A_0.ImageData.HasImage)
			{
				return false;
			}
			// An image shape with no image data counts as empty only for the inline-shape subtype
			// or the default subtype.
			return A_1.SubType == PicfSubType.InlineShape || A_1.SubType == default(PicfSubType);
		}

		private void WriteDrawingShape(int A_0, CharacterFormat A_1)
		{
			// The shape is located by its character position in the shape list of this story type,
			// and a missing locator or shape writes nothing.
			ShapeList shapes = context.ShapeListFor(subDocumentType);
			ShapeLocator locator = shapes.LocatorAt(A_0);
			if (locator == null)
			{
				return;
			}
			ShapeBase shape = context.CreateShape(locator.ShapeId, BinaryDocHelper.ToShapeContainer(subDocumentType));
			if (shape == null)
			{
				return;
			}
			// The header version is passed to Apply only as whether it is above 193.
			bool isNewFormat = (int)context.Header().Version > 193;
			locator.Apply(shape, isNewFormat);
			shape.CharacterFormat.ImportFormatting(A_1);
			if (!shape.IsGroup)
			{
				this.UpdatePictureBullet(shape);
			}
			context.Builder().WriteShape(shape);
			// Text box content is written after the shape itself, so it follows the shape in the
			// builder.
			this.WriteTextBoxes(shape);
		}

		private void WriteTextBoxes(ShapeBase A_0)
		{
			// Groups are walked recursively, and each child is expected to be a ShapeBase.
			if (A_0.IsGroup)
			{
				DocumentShape group = (DocumentShape)A_0;
				for (DocumentObject child = group.FirstChild; child != null; child = (DocumentObject)child.NextSibling)
				{
					this.WriteTextBoxes((ShapeBase)child);
				}
				return;
			}
			ShapeList shapes = context.ShapeListFor(subDocumentType);
			TextBoxRange range = shapes.TextBoxFor(A_0.Id);
			if (range == null || range.Length() <= 0)
			{
				return;
			}
			ShapeObject textBoxShape = (ShapeObject)A_0;
			// OLE objects keep their text content but are not flagged as text boxes.
			if (textBoxShape.ShapeType != ShapeType.OleObject)
			{
				textBoxShape.IsTextbox = true;
			}
			context.Builder().StartTextBox(textBoxShape);
			// The text box story type comes from this writer's story type.
			SubDocumentWriter writer = new SubDocumentWriter(context, BinaryDocHelper.ToTextBoxDocumentType(subDocumentType));
			writer.WriteRange(range.Start(), range.Length());
			context.Builder().EndTextBox(textBoxShape);
		}

		/// <summary>
		/// Notes are found only from the main story, and footnotes are searched first. The out type
		/// is Endnote whenever the footnote search fails, even if no endnote is found either.
		/// </summary>
		private NoteRange FindNote(int A_0, out FootnoteType A_1)
		{
			A_1 = FootnoteType.Footnote;
			if (subDocumentType != SubDocumentType.Main)
			{
				return null;
			}
			int characterPosition = context.Header().ToCharacterPosition(A_0);
			NoteRange note = context.Footnotes().Find(characterPosition);
			if (note != null)
			{
				return note;
			}
			A_1 = FootnoteType.Endnote;
			return context.Endnotes().Find(characterPosition);
		}

		private bool WriteNote(NoteRange A_0, FootnoteType A_1, TextChunk A_2, int A_3, int A_4, CharRunState A_5, CharacterFormat A_6)
		{
			A_0.IsAutoNumbered = A_2.Chars()[A_3] == '\u0002';
			if (A_0.IsAutoNumbered && !A_5.Started)
			{
				return false;
			}
			string marker = null;
			if (!A_0.IsAutoNumbered)
			{
				// A custom marker is the text from the reference to the end of the run. When it
				// matches the compared string and the state holds a character, it is replaced by
				// that character mapped as a symbol, with the state's font name if one is present.
				marker = new string(A_2.Chars(), A_3, A_4 - A_3);
				if (A_5.Started && A_5.CurrentChar != 0 && marker == WelriTec.Collections.ColumnCollection.b("", 15))
				{
					if (A_5.Text != null)
					{
						A_6.FontName = A_5.Text;
					}
					marker = new string(new char[] { SymbolMapper.ToChar(A_5.CurrentChar) });
				}
			}
			context.Builder().StartFootnote(A_1, A_0.IsAutoNumbered, marker, A_6);
			SubDocumentWriter writer = new SubDocumentWriter(context, NoteKindResolver.ToSubDocumentType(A_1));
			writer.WriteRange(A_0.Start(), A_0.Length());
			context.Builder().EndFootnote();
			// True tells WriteRun to skip the marker text it has just written.
			return true;
		}

		private void WriteComment(int A_0, CharacterFormat A_1)
		{
			SectionSource sections = context.Sections();
			// A position with no comment writes nothing.
			int num = sections.Comments().IndexOf(A_0);
			if (num < 0)
			{
				return;
			}
			CommentRange comment = sections.Comments().ItemAt(num);
			string text = sections.AuthorName(comment.AuthorIndex);
			context.Builder().StartComment(comment.Initials, comment.Tag, text, comment.Timestamp, A_1);
			SubDocumentWriter writer = new SubDocumentWriter(context, SubDocumentType.Comment);
			// The comment text lies between consecutive positions. For example, positions 40 and
			// 55 write 15 characters from story offset 40.
			int num2 = sections.CommentTextPositions().PositionAt(num);
			int num3 = sections.CommentTextPositions().PositionAt(num + 1);
			writer.WriteRange(num2, num3 - num2);
			context.Builder().EndComment();
		}

		/// <summary>
		/// This overload reports with WarningType.UnexpectedContent.
		/// </summary>
		private void Warn(string A_0)
		{
			this.Warn(WarningType.UnexpectedContent, A_0);
		}

		private void Warn(WarningType A_0, string A_1)
		{
			context.Builder().Warn(A_0, A_1);
		}
	}
}
