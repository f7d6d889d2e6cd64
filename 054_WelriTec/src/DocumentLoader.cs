/*
 * Turns a Document into a file and rebuilds one from a byte array, both through a shared
 * BinaryStream. SaveToFile writes the whole document into the stream's memory, then copies it to
 * disk. LoadFromBytes prepares the document and stream and makes a DocReader. It then runs
 * ReadTables, which reads a directory of table offsets and seeks to each table in a fixed order.
 * That order is theme, comments, footnotes and endnotes, settings, numbering, the remaining tables
 * in file order, and the body last. Every step returns a status code, and the first code that is
 * not ResultCodes.int_2 stops the load.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
internal class DocumentLoader
{
	private BinaryStream binaryStream;

	private Document document;

	private DocReader docReader;

	/// <summary>
	/// Parallel to tableOffsets: entry i of each describes one table whose kind has no named slot
	/// in tableSeeks, kept in the order the directory lists them.
	/// </summary>
	private List<byte> tableKinds;

	private List<long> tableOffsets;

	private string filePath;

	private string sourcePath;

	/// <summary>
	/// A value of -1 marks a table as absent from the file, and ReadTables skips every table still
	/// at -1. ReadTableOffsets resets every entry to -1 before reading, so offsets found in one load
	/// do not remain for the next load on the same instance.
	/// </summary>
	private Dictionary<string, long> tableSeeks = new Dictionary<string, long>
	{
		{
			"nOtherTableSeek",
			-1L
		},
		{
			"nNumberingTableSeek",
			-1L
		},
		{
			"nCommentTableSeek",
			-1L
		},
		{
			"nDocumentCommentTableSeek",
			-1L
		},
		{
			"nSettingTableSeek",
			-1L
		},
		{
			"nDocumentTableSeek",
			-1L
		},
		{
			"nFootnoteTableSeek",
			-1L
		},
		{
			"nEndnoteTableSeek",
			-1L
		}
	};

	[CompilerGenerated]
	internal void SetDocument(Document value)
	{
		document = value;
	}

	[CompilerGenerated]
	internal Document GetDocument()
	{
		return document;
	}

	/// <summary>
	/// The finally block closes binaryStream even if writing throws, and the field keeps pointing
	/// at that closed stream afterwards.
	/// </summary>
	internal void SaveToFile(string path)
	{
		try
		{
			SetSourcePath(path);
			if (binaryStream == null)
			{
				binaryStream = new BinaryStream();
			}
			binaryStream.string_0 = path;
			binaryStream.method_72("SPRDOC", 10);
			DocumentFormatWriter writer = new DocumentFormatWriter(ref binaryStream);
			writer.WriteRecordHeader(10u);
			writer.WriteDocument(ref document);
			binaryStream.method_71();
			binaryStream.method_126();
			// Create truncates an existing file, so no bytes of earlier content remain after the
			// written content.
			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
			{
				// The buffer from method_120 is written up to the count given by method_119, cast
				// to int, so one call writes at most int.MaxValue bytes.
				fileStream.Write(binaryStream.method_120(), 0, (int)binaryStream.method_119());
				fileStream.Flush();

			}
		}
		finally
		{
			binaryStream.Close();
		}
		return;
	}

	/// <summary>
	/// Uses a separate stream that is disposed at the end, so the loader's own binaryStream and
	/// document are not touched by the check.
	/// </summary>
	public bool ValidateBytes(byte[] data)
	{
		bool result = false;
		using (BinaryStream stream = new BinaryStream())
		{
			stream.method_38(data);
			result = stream.method_125();
		}
		return result;
	}

	/// <summary>
	/// An existing document is reused rather than replaced, so content read here goes into whatever
	/// the loader already holds.
	/// </summary>
	public Document LoadFromBytes(byte[] data)
	{
		if (document == null)
		{
			document = new Document();
		}
		document.bool_2 = true;
		if (binaryStream == null)
		{
			binaryStream = new BinaryStream(document);
		}
		binaryStream.method_124(data);
		binaryStream.string_0 = GetFilePath();
		// The body table is later read into the body of a section looked up in Sections, so at
		// least one section must exist before reading.
		if (document.Sections.Count == 0)
		{
			document.AddSection();
		}
		// method_29 is called again with the section body just before the body table is read.
		binaryStream.method_29(document);
		docReader = new DocReader(binaryStream, document, true);
		// Every step inside reports a status code, and anything other than ResultCodes.int_2
		// aborts the load. The stream is then closed and document.bool_2 cleared before the throw.
		if (ResultCodes.int_2 != ReadTables())
		{
			binaryStream.Close();
			document.bool_2 = false;
			throw new Exception("Read Stream Error");
		}
		binaryStream.Close();
		document.bool_2 = false;
		return document;
	}

	/// <summary>
	/// The directory is one count byte (so 0 to 255 entries); each entry passes method_111(5), then
	/// gives a kind byte and an offset read as a long. Example: entries (Numbering, 400) and
	/// (Styles, 900) set nNumberingTableSeek to 400 and leave tableKinds = [Styles], tableOffsets =
	/// [900]. A repeated named kind overwrites its earlier offset, while repeated other kinds are
	/// all kept. A count of zero returns ResultCodes.int_2 with nothing found.
	/// </summary>
	private int ReadTableOffsets()
	{
		tableKinds = new List<byte>();
		tableOffsets = new List<long>();
		// Looping over a copy of the keys keeps the loop independent of the writes made to the
		// dictionary inside it.
		foreach (string key in new List<string>(tableSeeks.Keys))
		{
			tableSeeks[key] = -1L;
		}
		int num2 = ResultCodes.int_2;
		byte b = binaryStream.method_94();
		for (int i = 0; i < b; i++)
		{
			num2 = binaryStream.method_111(5);
			if (num2 != ResultCodes.int_2)
			{
				return num2;
			}
			byte b2 = binaryStream.method_93();
			long num3 = binaryStream.method_99();
			switch ((StreamTableKind)b2)
			{
			case StreamTableKind.Numbering:
				tableSeeks["nNumberingTableSeek"] = num3;
				break;
			case StreamTableKind.Document:
				tableSeeks["nDocumentTableSeek"] = num3;
				break;
			case StreamTableKind.Other:
				tableSeeks["nOtherTableSeek"] = num3;
				break;
			case StreamTableKind.Comments:
				tableSeeks["nCommentTableSeek"] = num3;
				break;
			case StreamTableKind.DocumentComments:
				tableSeeks["nDocumentCommentTableSeek"] = num3;
				break;
			case StreamTableKind.Settings:
				tableSeeks["nSettingTableSeek"] = num3;
				break;
			case StreamTableKind.Footnotes:
				tableSeeks["nFootnoteTableSeek"] = num3;
				break;
			case StreamTableKind.Endnotes:
				tableSeeks["nEndnoteTableSeek"] = num3;
				break;
			default:
				tableKinds.Add(b2);
				tableOffsets.Add(num3);
				break;
			}
		}
		return num2;
	}

	/// <summary>
	/// A table whose seek is still -1 is skipped without error, so a file with only a body table
	/// still loads.
	/// </summary>
	private int ReadTables()
	{
		int num = binaryStream.method_111(1);
		if (num != ResultCodes.int_2)
		{
			return num;
		}
		num = ReadTableOffsets();
		if (num != ResultCodes.int_2)
		{
			return num;
		}
		if (-1 != tableSeeks["nOtherTableSeek"])
		{
			// The theme is named after the file path set on the loader, not after anything read
			// from the stream.
			ThemeParser themeParser = docReader.method_0<ThemeParser>();
			themeParser.ThemeName = GetFilePath();
			num = binaryStream.method_89(tableSeeks["nOtherTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = themeParser.ApplyTheme();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		// Created outside the check because the same reader also handles the document comment
		// table below.
		CommentTableReader commentReader = docReader.method_0<CommentTableReader>();
		if (-1 != tableSeeks["nCommentTableSeek"])
		{
			num = binaryStream.method_89(tableSeeks["nCommentTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = commentReader.method_7();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			// An entry becomes a top-level comment only if its method_11 id is not yet in
			// method_130 and method_25 is false. Each reply in method_0 is filled, attached
			// through ReplyToComment to the comment object made for its parent entry, then
			// registered in the same way.
			if (binaryStream.method_129().Count > 0)
			{
				foreach (KeyValuePair<int, CommentData> item in binaryStream.method_129())
				{
					CommentData value = item.Value;
					WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(GetDocument());
					if (!binaryStream.method_130().ContainsKey(value.method_11()) && !value.method_25())
					{
						FillComment(comment, value);
						GetDocument().Comments.method_5(comment);
						binaryStream.method_131(comment);
						binaryStream.method_130().Add(comment.Format.Id, comment);
					}
					if (value.method_0().Count <= 0)
					{
						continue;
					}
					foreach (CommentData item2 in value.method_0())
					{
						WelriTec.Fields.Comment comment2 = new WelriTec.Fields.Comment(GetDocument());
						FillComment(comment2, item2);
						comment.ReplyToComment(comment2);
						GetDocument().Comments.method_5(comment2);
						binaryStream.method_131(comment2);
						binaryStream.method_130().Add(comment2.Format.Id, comment2);
					}
				}
			}
		}
		if (-1 != tableSeeks["nDocumentCommentTableSeek"])
		{
			num = binaryStream.method_89(tableSeeks["nDocumentCommentTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = commentReader.method_7();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		// One builder serves both tables; IsFootnote is set before each seek so ProcessNotes knows
		// which kind it reads.
		FootnoteBuilder noteBuilder = docReader.method_0<FootnoteBuilder>();
		if (-1 != tableSeeks["nFootnoteTableSeek"])
		{
			noteBuilder.IsFootnote = true;
			num = binaryStream.method_89(tableSeeks["nFootnoteTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = noteBuilder.ProcessNotes();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		if (-1 != tableSeeks["nEndnoteTableSeek"])
		{
			noteBuilder.IsFootnote = false;
			num = binaryStream.method_89(tableSeeks["nEndnoteTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = noteBuilder.ProcessNotes();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		// Defaults are applied whether or not a settings table exists, and they are applied before
		// it is read.
		ApplyDefaultSettings();
		if (-1L != tableSeeks["nSettingTableSeek"])
		{
			SettingsParser settingsParser = docReader.method_0<SettingsParser>();
			num = binaryStream.method_89(tableSeeks["nSettingTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = settingsParser.ReadSettings();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		if (-1 != tableSeeks["nNumberingTableSeek"])
		{
			num = binaryStream.method_89(tableSeeks["nNumberingTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			num = docReader.method_0<ListStyleParser>().ParseLists();
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		// SetImportState runs once before both the loop and the body table, so every later reader
		// sees the same import state.
		BodyTableReader bodyReader = docReader.method_0<BodyTableReader>();
		bodyReader.SetImportState(docReader);
		// A kind that no case matches leaves num at the status from the seek, so such tables are
		// passed over without error.
		for (int i = 0; i < tableKinds.Count; i++)
		{
			byte b = tableKinds[i];
			long index = tableOffsets[i];
			num = binaryStream.method_89(index);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			switch ((StreamTableKind)b)
			{
			case StreamTableKind.HeadersFooters:
				num = docReader.method_0<HeadersFootersBuilder>().BuildHeadersFooters();
				break;
			case StreamTableKind.Styles:
				num = docReader.method_0<StyleImporter>().ImportStyles();
				break;
			case StreamTableKind.ObjectData:
				{
					ObjectDataReader objectReader = docReader.method_0<ObjectDataReader>();
					// After seeking, method_90 is also given the same offset before the reader
					// runs.
					binaryStream.method_90(index);
					num = objectReader.method_6();
					break;
				}
			case StreamTableKind.Shapes:
				{
					ShapeReader shapeReader = docReader.method_0<ShapeReader>();
					binaryStream.method_90(index);
					num = shapeReader.method_6();
					break;
				}
			case StreamTableKind.ListData:
				{
					ListDataReader listReader = docReader.method_0<ListDataReader>();
					binaryStream.method_90(index);
					num = listReader.method_6();
					break;
				}
			}
			if (num != ResultCodes.int_2)
			{
				return num;
			}
		}
		FieldTableReader fieldReader = docReader.method_0<FieldTableReader>();
		// Read last, after styles, lists, notes and settings. Its status, from method_16 with
		// bodyReader.ApplyElement as the callback, is the method's result.
		if (-1L != tableSeeks["nDocumentTableSeek"])
		{
			num = binaryStream.method_89(tableSeeks["nDocumentTableSeek"]);
			if (num != ResultCodes.int_2)
			{
				return num;
			}
			binaryStream.method_29(((Section)GetDocument().Sections.method_22(DocumentObjectType.Section)).Body);
			num = fieldReader.method_16(bodyReader.ApplyElement);
			return num;
		}
		return num;
	}

	/// <summary>
	/// Fixed view and settings values for every load, including a zoom of 150 percent.
	/// </summary>
	private void ApplyDefaultSettings()
	{
		document.Settings.method_10().method_161();
		document.ViewSetup.ZoomPercent = 150;
		DocumentSettings settings = document.Settings;
		settings.bool_43 = true;
		settings.bool_14 = true;
		settings.bool_13 = true;
	}

	/// <summary>
	/// Copies id, author, initials, date and done state, then gives the body one paragraph. That
	/// paragraph has zero spacing and indents, 12-point line spacing and left alignment, and holds
	/// the method_9 text at 11 points.
	/// </summary>
	private void FillComment(WelriTec.Fields.Comment comment, CommentData data)
	{
		comment.Format.CommentId = data.method_11();
		comment.Format.Author = data.method_13();
		comment.Format.Initial = data.method_15();
		comment.Format.DateTime = data.method_21();
		comment.MarkCommentDone(data.method_3());
		comment.Body.AddParagraph();
		CharacterFormat characterFormat = new CharacterFormat();
		ParagraphFormat paragraphFormat = new ParagraphFormat();
		paragraphFormat.AfterSpacing = 0f;
		paragraphFormat.BeforeSpacing = 0f;
		paragraphFormat.LineSpacing = 12f;
		paragraphFormat.LeftIndent = 0f;
		paragraphFormat.RightIndent = 0f;
		paragraphFormat.FirstLineIndent = 0f;
		paragraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
		characterFormat.FontSize = 11f;
		// The text goes into the body's first child, which is cast to Paragraph.
		Paragraph val = (Paragraph)comment.Body.ChildObjects[0];
		val.Format = paragraphFormat;
		val.ChildObjects.Add(new TextRange((IDocument)GetDocument(), data.method_9(), characterFormat));
	}

	/// <summary>
	/// Loading reads this path for the stream's string_0 and the theme name but never sets it, and
	/// SaveToFile records its path as sourcePath instead.
	/// </summary>
	[CompilerGenerated]
	public string GetFilePath()
	{
		return filePath;
	}

	[CompilerGenerated]
	public void SetFilePath(string value)
	{
		filePath = value;
	}

	[CompilerGenerated]
	internal string GetSourcePath()
	{
		return sourcePath;
	}

	[CompilerGenerated]
	internal void SetSourcePath(string value)
	{
		sourcePath = value;
	}
}
