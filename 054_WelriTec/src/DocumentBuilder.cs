/*
 * Builds one document node from the reader's current token and fills it from the nested content.
 * CreateNode maps the element name to a new node through a lookup table, and ReadAttributes
 * applies the element's attributes. WriteContent then walks the child names, sending each
 * recognized one to a reader routine that matches the node's runtime type. The node is finally
 * handed to the reader's style table. Both lookup tables are built on first use, stored in static
 * fields of KeywordTables, and reused by every later call.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

internal class DocumentBuilder
{
	private DocumentBuilder()
	{
	}

	/// <summary>
	/// The flag argument is not used while reading and is only passed on to the final style-table
	/// call.
	/// </summary>
	internal static void WriteContent(RtfDocumentReader reader, bool flag)
	{
		int num = 16;
		NodeCursor cursor = reader.CurrentToken();
		// The name in b is captured before the attributes are read, and the loop runs while
		// cursor.ᜃ(b) returns true, so b bounds which children belong to this element.
		string b = cursor.ᜭ();
		// A name missing from TokenTable186 makes CreateNode throw, so an unknown element stops
		// the read instead of being skipped.
		DocumentNode node = CreateNode(cursor.ᜀ(BookmarkStart.b("", num), null));
		ReadAttributes(reader, node);
		while (cursor.ᜃ(b))
		{
			string name = cursor.ᜭ();
			if (name == null)
			{
				cursor.ᜂ();
				continue;
			}
			// Dictionary.Add throws on a duplicate key, so every key added here must be distinct.
			if (KeywordTables.TokenTable185 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(11);
				table.Add(BookmarkStart.b("", num), 0);
				table.Add(BookmarkStart.b("", num), 1);
				table.Add(BookmarkStart.b("", num), 2);
				table.Add(BookmarkStart.b("", num), 3);
				table.Add(BookmarkStart.b("", num), 4);
				table.Add(BookmarkStart.b("", num), 5);
				table.Add(BookmarkStart.b("", num), 6);
				table.Add(BookmarkStart.b("", num), 7);
				table.Add(BookmarkStart.b("", num), 8);
				table.Add(BookmarkStart.b("", num), 9);
				table.Add(BookmarkStart.b("", num), 10);
				KeywordTables.TokenTable185 = table;
			}
			int index;
			// A name that is not in the table is stepped over with cursor.ᜂ() and does not end the
			// loop.
			if (!KeywordTables.TokenTable185.TryGetValue(name, out index))
			{
				cursor.ᜂ();
				continue;
			}
			// Each case acts only when the node has the matching type; otherwise nothing is called
			// and the case just breaks.
			switch (index)
			{
			case 0:
			{
				if (node is CharacterNode)
				{
					CharacterNode characterNode = (CharacterNode)node;
					CharacterFormat format = CharacterStyleReader.ᜀ(reader, characterNode);
					// The format is attached only when it holds at least one entry. CharStyleName
					// is still set whenever node.cla() is non-null, even on a format that was not
					// attached.
					if (format.Count > 0)
					{
						characterNode.ᜀ(format);
					}
					if (node.cla() != null)
					{
						format.CharStyleName = node.cla();
					}
				}
				break;
			}
			case 1:
			{
				if (node is BreakRecord)
				{
					sprᴩ.ReadParagraph(reader, (BreakRecord)node);
				}
				break;
			}
			case 2:
			{
				if (node is FieldResult)
				{
					TableWriter.ᜀ(reader, (FieldResult)node);
				}
				break;
			}
			case 3:
			{
				if (node is Bookmark2)
				{
					sprᾉ.WriteRunText(reader, (Bookmark2)node);
				}
				break;
			}
			case 4:
			{
				if (node is CellInfo)
				{
					sprᾉ.WriteTextValue(reader, (CellInfo)node);
				}
				break;
			}
			case 5:
			{
				if (node is CellStyle)
				{
					sprᾉ.WriteRowFormat(reader, (CellStyle)node);
				}
				break;
			}
			case 6:
			{
				if (node is TableCell3)
				{
					sprᾉ.WriteCellFormat(reader, (TableCell3)node);
				}
				break;
			}
			case 7:
			{
				if (node is FieldBookmark)
				{
					ShapeImporter.ImportShape(reader, (FieldBookmark)node);
				}
				break;
			}
			case 8:
			{
				if (node is CommentNode)
				{
					StyleApplier.Apply(reader, (CommentNode)node);
				}
				break;
			}
			case 9:
			{
				if (node is FieldNode2)
				{
					ParagraphPassRunner.RunPass(reader, (FieldNode2)node);
				}
				break;
			}
			case 10:
			{
				if (node is spr᪹)
				{
					NoteWriter.ᜀ(reader, (spr᪹)node);
				}
				break;
			}
			default:
			{
				cursor.ᜂ();
				break;
			}
			}
		}
		// The node, reader.IsFieldResult() and the caller's flag go to the style table only after
		// every child has been read.
		reader.StyleTable().ᜀ((LabeledItem)node, reader.IsFieldResult(), flag);
	}

	/// <summary>
	/// A null name, or one missing from the table, falls through to the throw, which formats the
	/// name into the message.
	/// </summary>
	private static DocumentNode CreateNode(string name)
	{
		int num = 1;
		if (name != null)
		{
			// The table holds twelve keys, and indices 8 and 9 both create a FieldBookmark.
			if (KeywordTables.TokenTable186 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(12);
				table.Add(BookmarkStart.b("", num), 0);
				table.Add(BookmarkStart.b("", num), 1);
				table.Add(BookmarkStart.b("", num), 2);
				table.Add(BookmarkStart.b("", num), 3);
				table.Add(BookmarkStart.b("", num), 4);
				table.Add(BookmarkStart.b("", num), 5);
				table.Add(BookmarkStart.b("", num), 6);
				table.Add(BookmarkStart.b("", num), 7);
				table.Add(BookmarkStart.b("", num), 8);
				table.Add(BookmarkStart.b("", num), 9);
				table.Add(BookmarkStart.b("", num), 10);
				table.Add(BookmarkStart.b("", num), 11);
				KeywordTables.TokenTable186 = table;
			}
			int index;
			if (KeywordTables.TokenTable186.TryGetValue(name, out index))
			{
				switch (index)
				{
				case 0:
					return new CharacterNode();
				case 1:
					return new BreakRecord();
				case 2:
					return new FieldResult();
				case 3:
					return new CommentNode();
				case 4:
					return new Bookmark2();
				case 5:
					return new CellInfo();
				case 6:
					return new CellStyle();
				case 7:
					return new TableCell3();
				case 8:
					return new FieldBookmark();
				case 9:
					return new FieldBookmark();
				case 10:
					return new FieldNode2();
				case 11:
					return new spr᪹();
				}
			}
		}
		throw new InvalidOperationException(string.Format(BookmarkStart.b("", num), name));
	}

	/// <summary>
	/// cursor.ᜨ() is called once before the loop. Each attribute goes to
	/// RtfDocumentReader.ReadTextAttribute first and is compared with the four names here only when
	/// that call returns false.
	/// </summary>
	private static void ReadAttributes(RtfDocumentReader reader, DocumentNode node)
	{
		int num = 3;
		NodeCursor cursor = reader.CurrentToken();
		cursor.ᜨ();
		while (cursor.ᜧ())
		{
			if (RtfDocumentReader.ReadTextAttribute(cursor, (LabeledItem)node))
			{
				continue;
			}
			string b = cursor.ᜭ();
			if (b == null)
			{
				continue;
			}
			// The comparisons use ordinal string equality, and the first name that matches wins.
			if (b == BookmarkStart.b("", num))
			{
				node.ᜂ(cursor.ᜪ());
			}
			else if (b == BookmarkStart.b("", num))
			{
				node.ᜁ(DocumentFormatHelper.SanitizeIdentifier(cursor.ᜪ()));
			}
			else if (b == BookmarkStart.b("", num))
			{
				// Only BreakRecord nodes with a non-empty value take this attribute, and the
				// stored value is cursor.ᜩ() minus one, so 3 becomes 2.
				if (node is BreakRecord && CommonHelper.IsNotNullOrEmpty(cursor.ᜪ()))
				{
					((BreakRecord)node).ᜂ(cursor.ᜩ() - 1);
				}
			}
			else if (b == BookmarkStart.b("", num))
			{
				// The raw value passes through SanitizeIdentifier before ValueConverter2.ᜄ
				// converts it.
				node.ᜃ(ValueConverter2.ᜄ(DocumentFormatHelper.SanitizeIdentifier(cursor.ᜪ())));
			}
		}
	}
}
