/*
 * Reads one section's properties element from the source reader and stores each value on a
 * SectionFormat through numbered attribute keys, with some values going to the section's page
 * borders, headers/footers and columns instead. ConvertSection is the entry point. It picks the
 * target format, then walks the child elements and sends each one to a private Read* helper by its
 * token. Each helper first scans the current element's attributes with MoveToNextAttribute and,
 * where it has nested children, then loops over them with ReadChildOf. The name-to-token tables in
 * KeywordTables are shared static state, built on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class SectionPropertiesReader
{
	/// <summary>
	/// Equals the 20f factor that ReadColumns and ReadDocGrid write inline when they scale values.
	/// </summary>
	public const float TwipsPerPoint = 20f;

	private SectionPropertiesReader()
	{
	}

	/// <summary>
	/// The target format is the revised format when the context reports OLE objects, otherwise the
	/// section's own SectPr. Every child setter below writes into that one object.
	/// </summary>
	internal static void ConvertSection(DocumentReaderContext A_0, WelriTec.Section A_1)
	{
		int key = 13;
		SectionFormat format;
		if (A_0.hasOleObjects)
		{
			format = A_1.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			format = A_1.SectPr;
		}
		ElementReader reader = A_0.Source();
		// Only in a header story is the element's own attribute list scanned, and only one
		// attribute name is read from it.
		if (A_0.IsHeaderStory())
		{
			while (reader.MoveToNextAttribute())
			{
				string name = reader.GetLocalName();
				if (name == null || name != WelriTec.BookmarkStart.DecryptString("", key))
				{
					continue;
				}
				// ParseInt returns int.MinValue for input it cannot parse. That value is skipped,
				// so a bad attribute leaves key 2250 untouched rather than setting it to the
				// minimum.
				int value = NumberParser.ParseInt(reader.GetValue());
				if (value != int.MinValue)
				{
					format.SetAttr(2250, value);
				}
			}
		}
		// ReadChildOf moves through the children of the named element and returns false once they
		// run out. Each pass handles the child the reader is currently on.
		while (reader.ReadChildOf(WelriTec.BookmarkStart.DecryptString("", key)))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			// The 24-entry table is built only once and then kept in a static field, so later
			// sections reuse it. Tokens are the insertion order 0 to 23.
			if (KeywordTables.TokenTable220 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(24);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 0);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 1);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 2);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 3);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 4);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 5);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 6);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 7);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 8);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 9);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 10);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 11);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 12);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 13);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 14);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 15);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 16);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 17);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 18);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 19);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 20);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 21);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 22);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 23);
				KeywordTables.TokenTable220 = dictionary;
			}
			int token;
			// Child names missing from the table are skipped without being read. Tokens 0, 1 and
			// 22 are in the table but have no case, so they are ignored as well.
			if (!KeywordTables.TokenTable220.TryGetValue(name, out token))
			{
				continue;
			}
			switch (token)
			{
			// Both tokens lead to the same reader. ReadHeaderFooter itself works out, from the
			// element name, which variant it has.
			case 2:
			case 3:
				ReadHeaderFooter(A_1, A_0);
				break;
			case 4:
				// Tokens 4 and 5 send the same element name to FormatChangeReader. They differ
				// only in the target: the revision format or the base format.
				FormatChangeReader.Read(A_0, reader.GetLocalName(), format.GetRevisionFormat());
				break;
			case 5:
				FormatChangeReader.Read(A_0, reader.GetLocalName(), format.GetBaseFormat());
				break;
			case 6:
				format.SetAttr(2030, EnumFormatter2.ParseSectionBreak(reader.ReadValAttribute()));
				break;
			case 7:
				ReadPageSize(reader, format);
				break;
			case 8:
				ReadPageMargins(reader, format);
				break;
			case 9:
				ReadPaperSource(reader, format);
				break;
			case 10:
				ReadPageBorders(reader, format, A_1.PageSetup.Borders);
				break;
			case 11:
				ReadLineNumbering(reader, format);
				break;
			case 12:
				ReadPageNumbering(A_0, format);
				break;
			case 13:
				ReadColumns(reader, format, A_1);
				break;
			case 14:
				// The stored value is the opposite of the on/off flag, so an element read as on
				// stores false under key 2390.
				format.SetAttr(2390, !reader.ReadOnOff());
				break;
			case 15:
				format.SetAttr(2340, EnumFormatter2.ParseVerticalAlignment(reader.ReadValAttribute()));
				break;
			case 16:
				format.SetAttr(2100, reader.ReadOnOff());
				break;
			case 17:
				format.SetAttr(2040, reader.ReadOnOff());
				break;
			case 18:
				format.SetAttr(2440, BorderStyleConverter.ParseTextDirection(reader.ReadValAttribute()));
				break;
			case 19:
				format.SetAttr(2450, reader.ReadOnOff());
				break;
			case 20:
				format.SetAttr(2410, reader.ReadOnOff());
				break;
			case 21:
				ReadDocGrid(reader, format);
				break;
			case 23:
				CellPropertyApplier.Apply(format, A_0);
				break;
			}
		}
	}

	/// <summary>
	/// Makes a header/footer node of the parsed type, fills it from the source with StoryReader,
	/// and files it under that type in the section's HeadersFooters.
	/// </summary>
	private static void ReadHeaderFooter(WelriTec.Section A_0, DocumentReaderContext A_1)
	{
		int key = 1;
		ElementReader reader = A_1.Source();
		// The element-name test gives the isFirst flag that ParseHeaderFooterType takes together
		// with the type attribute. A missing attribute is passed as an empty string.
		bool isFirst = reader.GetLocalName() == WelriTec.BookmarkStart.DecryptString("", key);
		WelriTec.Documents.HeaderFooterType headerFooterType = EnumFormatter2.ParseHeaderFooterType(reader.GetAttribute(WelriTec.BookmarkStart.DecryptString("", key), ""), isFirst);
		WelriTec.HeaderFooter hf = new WelriTec.HeaderFooter(A_0, headerFooterType);
		// Shape deferral is on only while the story is read and is turned off right after. A
		// StoryReader exception would skip the reset and leave the context deferring.
		A_1.IsDeferringShapes(true);
		StoryReader.Read(A_1, hf);
		A_1.IsDeferringShapes(false);
		A_0.HeadersFooters[headerFooterType] = hf;
		if (A_0.HeadersFooters[hf.Type] == null)
		{
			A_0.InsertChildBefore(hf, A_0.Body);
		}
	}

	/// <summary>
	/// Portrait is set before any attribute is read, so an element with no orientation attribute
	/// still yields portrait. An orientation attribute later overrides it through key 2210.
	/// </summary>
	private static void ReadPageSize(ElementReader A_0, SectionFormat A_1)
	{
		int key = 2;
		A_1.SetOrientation(WelriTec.Documents.PageOrientation.Portrait);
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				// ReadFloat returns float.MaxValue when it cannot parse. Each float branch here
				// and in the later helpers checks for that sentinel so the existing value is kept.
				float width = A_0.ReadFloat();
				if (width != float.MaxValue)
				{
					A_1.SetAttr(2260, width);
				}
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				float height = A_0.ReadFloat();
				if (height != float.MaxValue)
				{
					A_1.SetAttr(2270, height);
				}
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2210, EnumFormatter2.ParseOrientation(A_0.GetValue()));
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2090, A_0.ReadInt());
			}
		}
	}

	private static void ReadPageMargins(ElementReader A_0, SectionFormat A_1)
	{
		int key = 12;
		// The margins object is written back to the format before it is mutated. The cases below
		// then change fields on whatever GetMargins returns.
		A_1.SetMargins(A_1.GetMargins());
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			// Seven margin-related names map to tokens 0 to 6. Four of them go into the margins
			// object's Top, Right, Bottom and Left, one into Gutter, and two into format keys 2320
			// and 2330.
			if (KeywordTables.TokenTable221 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 0);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 1);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 2);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 3);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 4);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 5);
				dictionary.Add(WelriTec.BookmarkStart.DecryptString("", key), 6);
				KeywordTables.TokenTable221 = dictionary;
			}
			int token;
			if (!KeywordTables.TokenTable221.TryGetValue(name, out token))
			{
				continue;
			}
			float value;
			switch (token)
			{
			case 0:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.GetMargins().Top = value;
				}
				break;
			case 1:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.GetMargins().Right = value;
				}
				break;
			case 2:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.GetMargins().Bottom = value;
				}
				break;
			case 3:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.GetMargins().Left = value;
				}
				break;
			case 4:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.SetAttr(2320, value);
				}
				break;
			case 5:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.SetAttr(2330, value);
				}
				break;
			case 6:
				value = A_0.ReadFloat();
				if (value != float.MaxValue)
				{
					A_1.GetMargins().Gutter = value;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Two attribute names are each read as an integer and stored under key 2070 or 2080. ReadInt's
	/// result is stored without checking for a sentinel.
	/// </summary>
	private static void ReadPaperSource(ElementReader A_0, SectionFormat A_1)
	{
		int key = 19;
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2070, A_0.ReadInt());
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2080, A_0.ReadInt());
			}
		}
	}

	/// <summary>
	/// Attributes set format-level border options first. Then the child elements fill the four
	/// sides of the Borders object passed in, which ConvertSection takes from the section's
	/// PageSetup.
	/// </summary>
	private static void ReadPageBorders(ElementReader A_0, SectionFormat A_1, WelriTec.Documents.Borders A_2)
	{
		int key = 4;
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			// Two attribute spellings share this branch. Only two specific values set key 2230, to
			// true or false, and any other value leaves it as it was.
			if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				string value = A_0.GetValue();
				if (value == null)
				{
					continue;
				}
				if (value == WelriTec.BookmarkStart.DecryptString("", key))
				{
					A_1.SetAttr(2230, true);
				}
				else if (value == WelriTec.BookmarkStart.DecryptString("", key))
				{
					A_1.SetAttr(2230, false);
				}
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2220, EnumFormatter2.ParseBorderOffsetFrom(A_0.GetValue()));
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2240, EnumFormatter2.ParseBorderDisplay(A_0.GetValue()));
			}
		}
		// Each side child is parsed straight into the matching border object by ReadBorder.
		// Children with other names are skipped.
		while (A_0.ReadChildOf(WelriTec.BookmarkStart.DecryptString("", key)))
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_0.ReadBorder(A_2.Top);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_0.ReadBorder(A_2.Left);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_0.ReadBorder(A_2.Bottom);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_0.ReadBorder(A_2.Right);
			}
		}
	}

	private static void ReadLineNumbering(ElementReader A_0, SectionFormat A_1)
	{
		int key = 5;
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2120, A_0.ReadInt());
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				// The parsed integer is stored plus one, so an attribute value of 0 is stored as 1
				// under key 2180.
				A_1.SetAttr(2180, A_0.ReadInt() + 1);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				float distance = A_0.ReadFloat();
				if (distance != float.MaxValue)
				{
					A_1.SetAttr(2400, distance);
				}
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2110, EnumFormatter2.ParseLineNumberRestart(A_0.GetValue()));
			}
		}
	}

	/// <summary>
	/// The reader comes from the context rather than a parameter. The attributes set page number
	/// style, start number, chapter heading level and chapter separator through dedicated setters
	/// instead of SetAttr.
	/// </summary>
	private static void ReadPageNumbering(DocumentReaderContext A_0, SectionFormat A_1)
	{
		int key = 3;
		ElementReader reader = A_0.Source();
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_0.IsHeaderStory();
				A_1.SetPageNumberStyle((WelriTec.Documents.PageNumberStyle)BorderStyleConverter.ParsePageNumberStyle(reader.GetValue()));
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				// A start-number attribute also turns restart on. Restart is never set to false
				// here, so without that attribute the flag keeps its earlier value.
				A_1.SetPageStartNumber(reader.ReadInt());
				A_1.SetRestartPageNumbering(true);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetChapterHeadingLevel(reader.ReadInt());
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetChapterSeparator(EnumFormatter2.ParseChapterSeparator(reader.GetValue()));
			}
		}
	}

	/// <summary>
	/// Attributes set column options on the format. Explicit column children, if any, are gathered
	/// into a collection stored under key 2380; otherwise equal-width columns are computed and
	/// added to the section's Columns.
	/// </summary>
	private static void ReadColumns(ElementReader A_0, SectionFormat A_1, WelriTec.Section A_2)
	{
		int key = 19;
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2350, A_0.ReadInt());
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2060, A_0.ReadBool());
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2370, A_0.ReadOnOffValue());
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				A_1.SetAttr(2360, A_0.ReadBool());
			}
		}
		WelriTec.Collections.ColumnCollection columnCollection = new WelriTec.Collections.ColumnCollection(A_2);
		while (A_0.ReadChildOf(WelriTec.BookmarkStart.DecryptString("", key)))
		{
			string name = A_0.GetLocalName();
			if (name != null && name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				columnCollection.Add(ReadColumn(A_0));
			}
		}
		// When explicit columns exist, the equal-width computation below is skipped entirely.
		if (columnCollection.Count > 0)
		{
			A_1.SetAttr(2380, columnCollection);
			return;
		}
		// Page size and margins are scaled by 20 to match the column spacing's units, then divided
		// back by 20 when stored. Example: width 612, left and right margins 72, gutter 0, spacing
		// 720, two columns gives (12240-1440-1440-720-0)/2 = 4320, stored as Width 216 and Space
		// 36.
		SizeF size = A_2.PageSetup.PageSize;
		float pageWidth = size.Width * 20f;
		float left = A_2.PageSetup.Margins.Left * 20f;
		float right = A_2.PageSetup.Margins.Right * 20f;
		float gutter = A_2.PageSetup.Margins.Gutter * 20f;
		float columnWidth = (pageWidth - left - right - A_1.GetColumnSpacing() * (A_1.GetColumnCount() - 1) - gutter) / A_1.GetColumnCount();
		// With a column count of zero the division above gives an infinite or undefined width, but
		// this loop then runs no times, so no column is added.
		for (int i = 0; i < A_1.GetColumnCount(); i++)
		{
			WelriTec.Column item = new WelriTec.Column(A_0.GetDocument())
			{
				Space = A_1.GetColumnSpacing() / 20f,
				Width = columnWidth / 20f
			};
			A_2.Columns.Add(item);
		}
	}

	/// <summary>
	/// Builds one column for the reader's document. Width and Space are set only from attributes
	/// that parse, so a missing or bad value keeps the Column defaults.
	/// </summary>
	private static WelriTec.Column ReadColumn(ElementReader A_0)
	{
		int key = 7;
		WelriTec.Column column = new WelriTec.Column(A_0.GetDocument());
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				float width = A_0.ReadFloat();
				if (width != float.MaxValue)
				{
					column.Width = width;
				}
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				float space = A_0.ReadFloat();
				if (space != float.MaxValue)
				{
					column.Space = space;
				}
			}
		}
		return column;
	}

	private static void ReadDocGrid(ElementReader A_0, SectionFormat A_1)
	{
		int key = 14;
		while (A_0.MoveToNextAttribute())
		{
			string name = A_0.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				// The parsed grid pitch enum is stored as its integer value under key 2430.
				WelriTec.Documents.GridPitchType value = EnumFormatter2.ParseGridPitchType(A_0.GetValue());
				A_1.SetAttr(2430, (int)value);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				// Dividing by 20f gives a float, so 370 is stored as 18.5 rather than truncated.
				A_1.SetAttr(2170, A_0.ReadInt() / 20f);
			}
			else if (name == WelriTec.BookmarkStart.DecryptString("", key) || name == WelriTec.BookmarkStart.DecryptString("", key))
			{
				// This value is stored as the raw integer with no scaling, unlike the branch
				// above.
				A_1.SetAttr(2420, A_0.ReadInt());
			}
		}
	}
}
