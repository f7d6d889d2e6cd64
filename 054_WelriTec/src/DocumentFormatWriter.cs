/*
 * Turns a Document into a coded binary stream held in the writer field. WriteDocument stores the
 * document, then gives each part (summaries, settings, comments, numbering, styles, sections,
 * notes, body objects, themes) to its own sub-writer, built with this instance and a part code.
 * The other helpers write section, paragraph, character, border, shading and frame properties.
 * Most of them check that a property key is present, convert the value to stream units and write
 * it under a small numeric code, nesting groups inside using-bounded WriteScope blocks.
 * WriteSectionProperties reads the document field, which only WriteDocument sets, so WriteDocument
 * must run before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;

internal class DocumentFormatWriter
{
	/// <summary>
	/// Shared stream that every helper writes to. Each WriteScope takes it by ref, so nested scopes
	/// and helpers all work on the same stream.
	/// </summary>
	private BinaryStream writer;

	/// <summary>
	/// Set only by WriteDocument. WriteSectionProperties reads its Settings without a null check.
	/// WriteListFormat and the style lookup in WriteParagraphFormat skip their work while it is
	/// null.
	/// </summary>
	private Document document;

	private DocumentFormatWriter()
	{
	}

	/// <summary>
	/// The stream is taken by ref but copied into the field, so later changes to the caller's
	/// variable do not reach this instance.
	/// </summary>
	internal DocumentFormatWriter(ref BinaryStream stream)
		: this()
	{
		writer = stream;
	}

	internal BinaryStream GetWriter()
	{
		return writer;
	}

	/// <summary>
	/// Returns the same stream as GetWriter; there is one writer field and no switching between
	/// streams.
	/// </summary>
	internal BinaryStream GetCurrentWriter()
	{
		return writer;
	}

	/// <summary>
	/// Writes the fixed values 0, 0 and 4, then the given length. The caller supplies the length,
	/// which must already be known when this is called.
	/// </summary>
	internal void WriteRecordHeader(uint length)
	{
		writer.method_70(0);
		writer.method_54(0);
		writer.method_54(4);
		writer.method_47(length);
	}

	/// <summary>
	/// Returns a single-bit mask, for example bit 3 set gives 8 and any bit unset gives 0. Masks
	/// can be OR-ed together into a flags value.
	/// </summary>
	internal static int ShiftFlag(byte bit, bool isSet)
	{
		if (!isSet)
		{
			return 0;
		}
		return 1 << (int)bit;
	}

	/// <summary>
	/// The scope under the given code is opened even when all three strings are empty, so the group
	/// is always present, possibly empty.
	/// </summary>
	internal void WriteThemeColor(byte code, Color color, string themeColor, string firstModifier, string secondModifier)
	{
		using (new WriteScope(ref writer, code, 2))
		{
			// An empty color writes two zero values before any theme fields, so the group still
			// has leading content.
			if (color == Color.Empty)
			{
				writer.method_54(0);
				writer.method_54(0);
			}
			if (!string.IsNullOrEmpty(themeColor))
			{
				// Each optional part has a fixed sub-code: 1 for the theme color index, 2 and 3
				// for the two modifiers.
				writer.method_80(1, UnitConverter.ParseThemeColorIndex(themeColor));
			}
			if (!string.IsNullOrEmpty(firstModifier))
			{
				// The modifiers are hexadecimal text: "BF" parses to 191. The byte cast keeps only
				// the low 8 bits, so "1FF" (511) becomes 255.
				writer.method_80(2, (byte)Convert.ToInt16(firstModifier, 16));
			}
			if (!string.IsNullOrEmpty(secondModifier))
			{
				writer.method_80(3, (byte)Convert.ToInt16(secondModifier, 16));
			}
		}
	}

	/// <summary>
	/// Called inside scope 9 of WriteSectionProperties. It writes the apply-to and offset-from
	/// enums and one numeric value under codes 0 and 1, then the page border sides.
	/// </summary>
	internal void WritePageBorders(sprつ sectionFormat, Section section)
	{
		if (sectionFormat.HasKey(2220))
		{
			// Maps AllPages to 0, FirstPage to 1 and AllExceptFirstPage to 2. Any other value
			// writes nothing.
			switch (sectionFormat.method_104())
			{
			case PageBordersApplyType.AllPages:
				writer.method_75(0, 0);
				break;
			case PageBordersApplyType.FirstPage:
				writer.method_75(0, 1);
				break;
			case PageBordersApplyType.AllExceptFirstPage:
				writer.method_75(0, 2);
				break;
			}
		}
		if (sectionFormat.HasKey(2240))
		{
			switch (sectionFormat.method_108())
			{
			// Text maps to 1 and PageEdge to 0, the reverse of the enum's listing order.
			case PageBorderOffsetFrom.Text:
				writer.method_75(1, 1);
				break;
			case PageBorderOffsetFrom.PageEdge:
				writer.method_75(1, 0);
				break;
			}
		}
		if (sectionFormat.HasKey(2230))
		{
			writer.method_76(1, sectionFormat.method_106());
		}
		// Page border sides use WriteBorderGroup and WriteBorder, with codes 4 for left, 6 for
		// top, 5 for right and 3 for bottom. Paragraph and table borders use the separate
		// WriteBorderEntry path.
		Borders border = section.PageSetup.Borders;
		if (border != null && !border.IsDefault)
		{
			// A side is written only when the Borders object has that side's key and the side is
			// not default. Borders key 1 is left, 2 top, 4 right and 3 bottom.
			if (border.HasKey(1) && !border.Left.IsDefault)
			{
				WriteBorderGroup(4, border.Left);
			}
			if (border.HasKey(2) && !border.Top.IsDefault)
			{
				WriteBorderGroup(6, border.Top);
			}
			if (border.HasKey(4) && !border.Right.IsDefault)
			{
				WriteBorderGroup(5, border.Right);
			}
			if (border.HasKey(3) && !border.Bottom.IsDefault)
			{
				WriteBorderGroup(3, border.Bottom);
			}
		}
	}

	/// <summary>
	/// Maps the number format to a style byte and writes it inside scope 25. startValue is not
	/// read.
	/// </summary>
	internal void WriteFootnoteNumberFormat(FootnoteNumberFormat numberFormat, object startValue)
	{
		// 13 is the value for any format not listed in the switch.
		byte value = 13;
		switch (numberFormat)
		{
		case FootnoteNumberFormat.DecimalFullWidth:
			value = 21;
			break;
		case FootnoteNumberFormat.Arabic:
			value = 5;
			break;
		case FootnoteNumberFormat.UpperCaseRoman:
			value = 61;
			break;
		case FootnoteNumberFormat.LowerCaseRoman:
			value = 47;
			break;
		case FootnoteNumberFormat.UpperCaseLetter:
			value = 60;
			break;
		case FootnoteNumberFormat.LowerCaseLetter:
			value = 46;
			break;
		case FootnoteNumberFormat.None:
			value = 48;
			break;
		}
		using (new WriteScope(ref writer, 25, 0))
		{
			writer.method_54(value);
		}
	}

	/// <summary>
	/// Writes one footnote or endnote options group under the caller's code. Inside it go number
	/// format, restart rule, start number and position, each in its own OrdinalIndexes scope.
	/// </summary>
	internal void WriteFootEndnoteOptions(FootEndnoteOptions options, byte code)
	{
		using (new WriteScope(ref writer, code, 0))
		{
			using (new WriteScope(ref writer, (byte)OrdinalIndexes.Index6, 0))
			{
				WriteFootnoteNumberFormat(options.NumberFormat, options.method_34(1));
			}
			// The restart rule is written only when non-zero. A zero rule leaves out the Index7
			// scope entirely rather than writing an empty one.
			if (options.RestartRule != 0)
			{
				using (new WriteScope(ref writer, (byte)OrdinalIndexes.Index7, 0))
				{
					writer.method_54((byte)options.RestartRule);
				}
			}
			using (new WriteScope(ref writer, (byte)OrdinalIndexes.Index8, 0))
			{
				writer.method_48(options.StartNumber);
			}
			using (new WriteScope(ref writer, (byte)OrdinalIndexes.Index9, 0))
			{
				byte value2 = 0;
				// PrintAsEndOfSection maps to 3, PrintAtBottomOfPage to 2,
				// PrintImmediatelyBeneathText to 0 and PrintAsEndOfDocument to 1. Unlisted
				// positions keep the initial 0.
				switch (options.Position)
				{
				case FootnotePosition.PrintAsEndOfSection:
					value2 = 3;
					break;
				case FootnotePosition.PrintAtBottomOfPage:
					value2 = 2;
					break;
				case FootnotePosition.PrintImmediatelyBeneathText:
					value2 = 0;
					break;
				case FootnotePosition.PrintAsEndOfDocument:
					value2 = 1;
					break;
				}
				writer.method_54(value2);
			}
		}
	}

	/// <summary>
	/// Writes column settings under codes 0 to 3, each only when its section-format key is present,
	/// then one scope 4 per column.
	/// </summary>
	internal void WriteColumns(sprつ sectionFormat, Section section)
	{
		if (sectionFormat.HasKey(2360))
		{
			writer.method_76(0, sectionFormat.method_134());
		}
		if (sectionFormat.HasKey(2350))
		{
			writer.method_77(1, sectionFormat.method_132());
		}
		if (sectionFormat.HasKey(2060))
		{
			writer.method_76(2, sectionFormat.method_76());
		}
		if (sectionFormat.HasKey(2370))
		{
			writer.method_77(3, sectionFormat.method_136());
		}
		WelriTec.Collections.ColumnCollection columnCollection = sectionFormat.method_138();
		// Each column gets its own scope 4, in collection order. An empty collection writes no
		// column scopes.
		for (int i = 0; i < columnCollection.Count; i++)
		{
			using (new WriteScope(ref writer, 4, 0))
			{
				Column column = columnCollection[i];
				// Space and width are multiplied by 20 and rounded. For example, a space of 36
				// gives 720, and a width of 216.5 gives 4330.
				writer.method_77(5, (int)Math.Round(column.Space * 20f));
				writer.method_77(6, (int)Math.Round(column.Width * 20f));
			}
		}
	}

	/// <summary>
	/// Writes the author and date, then the revision's stored format as full section properties
	/// inside scope 8. It is reached from WriteSectionProperties when key 10010 is present.
	/// </summary>
	internal void WriteRevisionProperties(sprぶ revision, Section section)
	{
		if (revision != null)
		{
			WriteAuthorAndDate(revision.Author, revision.DateTime);
			using (new WriteScope(ref writer, 8, 0))
			{
				// The cast assumes the revision's stored format is a section format. A different
				// type throws InvalidCastException.
				WriteSectionProperties((sprつ)revision.method_0(), section);
			}
		}
	}

	/// <summary>
	/// Writes a section's properties as fixed groups: 0 page setup, 1 margins, 2 break and flags,
	/// then header and footer references, 6 numeric, 7 revision, 8 columns, 9 page borders, 10
	/// footnote options, 12 and 13 doc grid. A null format returns before anything is written.
	/// </summary>
	internal void WriteSectionProperties(sprつ sectionFormat, Section section)
	{
		if (sectionFormat == null)
		{
			return;
		}
		using (new WriteScope(ref writer, 0, 0))
		{
			// Orientation is always written, with 1 for landscape and 0 for anything else. Page
			// size values follow only when their keys exist.
			if (sectionFormat.method_102() == PageOrientation.Landscape)
			{
				writer.method_80(2, 1);
			}
			else
			{
				writer.method_80(2, 0);
			}
			if (sectionFormat.HasKey(2260))
			{
				// Point values are multiplied by TwipsPerPoint and truncated by the int cast, so
				// fractions are dropped rather than rounded.
				writer.method_83(3, (int)(sectionFormat.method_110() * UnitConverter.TwipsPerPoint));
			}
			if (sectionFormat.HasKey(2270))
			{
				writer.method_83(4, (int)(sectionFormat.method_112() * UnitConverter.TwipsPerPoint));
			}
		}
		using (new WriteScope(ref writer, 1, 0))
		{
			// MarginsF keys are checked one by one: 1 left, 3 top, 2 right, 4 bottom, 5 gutter.
			// They are written under codes 6, 7, 8, 9 and 12, so the key numbers do not follow the
			// code order.
			WelriTec.Documents.MarginsF marginsF = sectionFormat.method_64();
			if (marginsF != null)
			{
				if (marginsF.HasKey(1))
				{
					writer.method_83(6, (int)(marginsF.Left * UnitConverter.TwipsPerPoint));
				}
				if (marginsF.HasKey(3))
				{
					writer.method_83(7, (int)(marginsF.Top * UnitConverter.TwipsPerPoint));
				}
				if (marginsF.HasKey(2))
				{
					writer.method_83(8, (int)(marginsF.Right * UnitConverter.TwipsPerPoint));
				}
				if (marginsF.HasKey(4))
				{
					writer.method_83(9, (int)(marginsF.Bottom * UnitConverter.TwipsPerPoint));
				}
				if (marginsF.HasKey(5))
				{
					writer.method_83(12, (int)(marginsF.Gutter * UnitConverter.TwipsPerPoint));
				}
			}
			if (sectionFormat.HasKey(2320))
			{
				writer.method_83(10, (int)(sectionFormat.method_126() * UnitConverter.TwipsPerPoint));
			}
			if (sectionFormat.HasKey(2330))
			{
				writer.method_83(11, (int)(sectionFormat.method_128() * UnitConverter.TwipsPerPoint));
			}
		}
		using (new WriteScope(ref writer, 2, 0))
		{
			// Both flags are written only when true. A false value is never emitted, and the flag
			// is simply absent from the group.
			if (sectionFormat.method_72())
			{
				writer.method_81(0, sectionFormat.method_72());
			}
			// This flag comes from document settings, not from the section. That is why the
			// document field must be set before this method runs.
			if (document.Settings.bool_38)
			{
				writer.method_81(1, document.Settings.bool_38);
			}
			// NoBreak maps to 0, NewColumn to 2, NewPage to 3, EvenPage to 1 and Oddpage to 4.
			switch (sectionFormat.method_70())
			{
			case SectionBreakType.NoBreak:
				writer.method_80(2, 0);
				break;
			case SectionBreakType.NewColumn:
				writer.method_80(2, 2);
				break;
			case SectionBreakType.NewPage:
				writer.method_80(2, 3);
				break;
			case SectionBreakType.EvenPage:
				writer.method_80(2, 1);
				break;
			case SectionBreakType.Oddpage:
				writer.method_80(2, 4);
				break;
			}
		}
		// Header and footer references are written between the fixed groups without a WriteScope
		// of their own, using the matched method_138 and method_139 calls inside
		// WriteHeadersFooters.
		WriteHeadersFooters(section);
		if (sectionFormat.method_74())
		{
			using (new WriteScope(ref writer, 6, 0))
			{
				writer.method_77(0, sectionFormat.method_100());
			}
		}
		// Key 10010 holds a format revision. It leads into WriteRevisionProperties, which writes
		// the revision's own section format through this same method.
		if (sectionFormat.HasKey(10010))
		{
			using (new WriteScope(ref writer, 7, 0))
			{
				WriteRevisionProperties(sectionFormat.FormatRevision, section);
			}
		}
		if (sectionFormat.HasKey(2380))
		{
			using (new WriteScope(ref writer, 8, 0))
			{
				WriteColumns(sectionFormat, section);
			}
		}
		using (new WriteScope(ref writer, 9, 0))
		{
			WritePageBorders(sectionFormat, section);
		}
		// The footnote options group is written under code 10 on every call, whatever keys the
		// section format has.
		WriteFootEndnoteOptions(sectionFormat.method_155(), 10);
		using (new WriteScope(ref writer, 12, 0))
		{
			writer.method_59(sectionFormat.method_144());
		}
		using (new WriteScope(ref writer, 13, 0))
		{
			// The grid's line pitch comes through Convert.ToInt32, so the value from method_92
			// must convert to an integer. Values of zero or below are left out by WriteDocGrid.
			WriteDocGrid(sectionFormat.method_148(), Convert.ToInt32(sectionFormat.method_92()));
		}
	}

	/// <summary>
	/// Writes one reference per header in group 3 and one per footer in group 4. Each reference is
	/// a numbered entry opened with method_138(5) and closed with method_139.
	/// </summary>
	internal void WriteHeadersFooters(Section section)
	{
		HeadersFootersWriter headersFooters = new HeadersFootersWriter();
		headersFooters.CollectHeadersFooters(section.HeadersFooters);
		writer.method_138(3);
		foreach (WelriTec.HeaderFooter header in headersFooters.Headers())
		{
			writer.method_138(5);
			// HeaderGroupCode and FooterGroupCode are static counters on HeadersFootersWriter.
			// Numbering therefore continues across sections and across writer instances. With two
			// headers per section, the second section's headers continue from where the first left
			// off.
			writer.method_48(HeadersFootersWriter.HeaderGroupCode);
			writer.method_139();
			HeadersFootersWriter.HeaderGroupCode++;
		}
		// This closes the group 3 opened before the loop. Each method_138 call here is paired with
		// one method_139 call, and skipping one would leave the nesting unbalanced.
		writer.method_139();
		writer.method_138(4);
		foreach (WelriTec.HeaderFooter footer in headersFooters.Footers())
		{
			writer.method_138(5);
			writer.method_48(HeadersFootersWriter.FooterGroupCode);
			writer.method_139();
			HeadersFootersWriter.FooterGroupCode++;
		}
		writer.method_139();
	}

	/// <summary>
	/// The line pitch is written only when positive, converted from points and truncated. The pitch
	/// type is always written under code 2.
	/// </summary>
	internal void WriteDocGrid(GridPitchType pitchType, int linePitch)
	{
		if (linePitch > 0)
		{
			writer.method_83(1, (int)((float)linePitch * UnitConverter.TwipsPerPoint));
		}
		byte value = 0;
		// NoGrid maps to 0, LinesOnly to 1, CharsAndLine to 2 and SnapToChars to 3. Unlisted
		// values write 0.
		switch (pitchType)
		{
		case GridPitchType.NoGrid:
			value = 0;
			break;
		case GridPitchType.CharsAndLine:
			value = 2;
			break;
		case GridPitchType.LinesOnly:
			value = 1;
			break;
		case GridPitchType.SnapToChars:
			value = 3;
			break;
		}
		writer.method_80(2, value);
	}

	/// <summary>
	/// A null revision, or one with an empty author and an unset date, writes nothing. Otherwise
	/// the author and date go inside a scope under the given code.
	/// </summary>
	internal void WriteRevision(byte code, RevisionBase revision)
	{
		if (revision == null || (string.IsNullOrEmpty(revision.Author) && DateTime.MinValue == revision.DateTime))
		{
			return;
		}
		using (new WriteScope(ref writer, code, 2))
		{
			WriteAuthorAndDate(revision.Author, revision.DateTime);
		}
	}

	/// <summary>
	/// Each of the four fields is written only when set, under codes 0 to 3. The defaults for id
	/// and extra are empty, so plain calls write only author and date.
	/// </summary>
	internal void WriteAuthorAndDate(string author, DateTime date, string id = "", string extra = "")
	{
		if (!string.IsNullOrEmpty(author))
		{
			writer.method_78(0, author);
		}
		// DateTime.MinValue marks an unset date. Other dates are written with ToString using the
		// invariant culture, so the text is the same on every machine.
		if (date != DateTime.MinValue)
		{
			writer.method_78(1, date.ToString(CultureInfo.InvariantCulture));
		}
		if (!string.IsNullOrEmpty(id))
		{
			// id must be decimal integer text. A non-numeric id makes int.Parse throw
			// FormatException.
			writer.method_77(2, int.Parse(id));
		}
		if (!string.IsNullOrEmpty(extra))
		{
			writer.method_78(3, extra);
		}
	}

	/// <summary>
	/// Searches the document's style name map by value and returns the matching key. The first
	/// match in enumeration order wins, and an empty or unknown name returns an empty string.
	/// </summary>
	internal string FindStyleId(string styleName, Document ownerDocument)
	{
		if (string.IsNullOrEmpty(styleName))
		{
			return "";
		}
		foreach (KeyValuePair<string, string> styleNameId in ownerDocument.StyleNameIds)
		{
			if (styleName == styleNameId.Value)
			{
				return styleNameId.Key;
			}
		}
		return "";
	}

	/// <summary>
	/// EastAsia gives 1, ComplexScript gives 2, and every other hint gives 255.
	/// </summary>
	internal byte GetFontTypeHint(FontTypeHint hint)
	{
		switch (hint)
		{
		default:
			return byte.MaxValue;
		case FontTypeHint.EastAsia:
			return 1;
		case FontTypeHint.ComplexScript:
			return 2;
		}
	}

	/// <summary>
	/// Empty or null strings are skipped, so an unset font name leaves no entry rather than an
	/// empty one.
	/// </summary>
	internal void WriteStringProperty(string value, byte code)
	{
		if (!string.IsNullOrEmpty(value))
		{
			writer.method_87(code, value);
		}
	}

	/// <summary>
	/// Writes one page border side: color, theme color, spacing, width, line style, and the frame
	/// and shadow flags. Frame and shadow are written on every call.
	/// </summary>
	internal void WriteBorder(Border border)
	{
		if (border == null)
		{
			return;
		}
		Color color = Color.Empty;
		if (border.HasKey(1))
		{
			color = border.Color;
			WriteColor(7, color);
		}
		// The theme color group is written even when border key 1 is absent, in which case color
		// stays Empty and WriteThemeColor writes its two zero values.
		WriteThemeColor(13, color, border.BorderThemeColor.method_0(), border.BorderThemeColor.method_4(), border.BorderThemeColor.method_2());
		if (border.HasKey(4))
		{
			writer.method_83(11, (int)Math.Round(border.Space));
		}
		if (border.HasKey(3))
		{
			// The width is 8 times LineWidth times PointsPerMillimeter, rounded.
			writer.method_83(12, (int)Math.Round(8f * border.LineWidth * UnitConverter.PointsPerMillimeter));
		}
		// Single maps to 1, Cleared to 0, Dot to 4, and every other style to -1.
		if (border.BorderType == BorderStyle.Single)
		{
			writer.method_83(16, 1);
		}
		else if (border.BorderType == BorderStyle.Cleared)
		{
			writer.method_83(16, 0);
		}
		else if (border.BorderType == BorderStyle.Dot)
		{
			writer.method_83(16, 4);
		}
		else
		{
			writer.method_83(16, -1);
		}
		writer.method_81(8, border.Frame);
		writer.method_81(10, border.Shadow);
	}

	internal void WriteBorderGroup(byte code, Border border)
	{
		using (new WriteScope(ref writer, code, 0))
		{
			WriteBorder(border);
		}
	}

	internal void ReserveTextRange(TextRange textRange)
	{
	}

	/// <summary>
	/// Writes the character format in scope 1 and the text in scope 8. Scope 8 is opened even when
	/// the text is empty, so every text range has a text group. option is not read.
	/// </summary>
	internal void WriteTextRange(TextRange textRange, bool option = false)
	{
		if (textRange != null)
		{
			if (textRange.CharacterFormat != null)
			{
				using (new WriteScope(ref writer, 1, 0))
				{
					WriteCharacterFormat(textRange.CharacterFormat);
				}
			}
			using (new WriteScope(ref writer, 8, 0))
			{
				if (!string.IsNullOrEmpty(textRange.Text))
				{
					writer.method_78(0, textRange.Text);
				}
			}
		}
	}

	/// <summary>
	/// Walks the child objects in order and wraps each handled kind in a scope 5. Only text ranges,
	/// breaks and fields are handled; other objects produce nothing.
	/// </summary>
	internal void WriteRunObjects(DocumentObjectCollection objects, bool option = false)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			DocumentObject documentObject = objects[i];
			if (documentObject is TextRange)
			{
				using (new WriteScope(ref writer, 5, 0))
				{
					WriteTextRange(documentObject as TextRange);
				}
				continue;
			}
			if (documentObject is Break)
			{
				using (new WriteScope(ref writer, 5, 0))
				{
					using (new WriteScope(ref writer, 8, 0))
					{
						Break @break = documentObject as Break;
						// Line, page and column breaks write 5, 4 and 18. Any other break type
						// leaves the scope 8 empty.
						if (@break.BreakType == BreakType.LineBreak)
						{
							writer.method_137((byte)5);
						}
						else if (@break.BreakType == BreakType.PageBreak)
						{
							writer.method_137((byte)4);
						}
						else if (@break.BreakType == BreakType.ColumnBreak)
						{
							writer.method_137((byte)18);
						}
					}
				}
				continue;
			}
			if (!(documentObject is Field))
			{
				continue;
			}
			using (new WriteScope(ref writer, 5, 0))
			{
				using (new WriteScope(ref writer, 8, 0))
				{
					// Only page fields write a value (3). Other field types still produce empty
					// scopes 5 and 8.
					if ((documentObject as Field).Type == FieldType.FieldPage)
					{
						writer.method_137((byte)3);
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes paragraph properties in scope 1 and runs in scope 2. The paragraph's break character
	/// format and method_77 result fill WriteParagraphFormat's character format and section slots.
	/// </summary>
	internal void WriteParagraph(Paragraph paragraph)
	{
		if (paragraph != null)
		{
			if (paragraph.Format != null)
			{
				using (new WriteScope(ref writer, 1, 0))
				{
					WriteParagraphFormat(paragraph.Format, paragraph.BreakCharacterFormat, paragraph.method_77());
				}
			}
			using (new WriteScope(ref writer, 2, 0))
			{
				WriteRunObjects(paragraph.ChildObjects);
			}
		}
	}

	/// <summary>
	/// Entry point for a whole document. It stores the document for later helpers, then writes each
	/// part in a fixed order of part codes: 15, 16, 9, 8, 3, 5, 4, 10, 11, 6, 7.
	/// </summary>
	internal void WriteDocument(ref Document source)
	{
		document = source;
		if (document.BuiltinDocumentProperties != null)
		{
			using DocumentSummaryWriter summaryWriter = new DocumentSummaryWriter(this, ref document, 15);
			summaryWriter.WriteByte(15);
			summaryWriter.WriteDocumentSummary(document.BuiltinDocumentProperties);
		}
		if (document.BuiltinDocumentProperties != null)
		{
			using SummaryInformationWriter summaryInformationWriter = new SummaryInformationWriter(this, ref document, 16);
			summaryInformationWriter.WriteByte(16);
			summaryInformationWriter.WriteSummaryInformation(document.BuiltinDocumentProperties);
		}
		if (document.Settings != null)
		{
			using SettingsWriter settingsWriter = new SettingsWriter(this, ref document, 9);
			settingsWriter.WriteByte(9);
			settingsWriter.WriteSettings();
		}
		if (document.Comments != null)
		{
			using CommentsWriter commentsWriter = new CommentsWriter(this, ref document, 8);
			commentsWriter.WriteByte(8);
			commentsWriter.WriteAllComments();
		}
		if (document.ListStyles != null)
		{
			using ListNumberingWriter numberingWriter = new ListNumberingWriter(this, ref document, 3);
			numberingWriter.WriteByte(3);
			numberingWriter.WriteNumbering(document.ListStyles, document.ListOverrides);
		}
		if (document.Styles != null)
		{
			using StyleWriter styleWriter = new StyleWriter(this, ref document, 5);
			styleWriter.WriteByte(5);
			styleWriter.WriteDocumentStyles(document.Styles);
		}
		// The headers and footers part is written for all sections, but the test looks only at the
		// last section's headers and footers.
		if (document.LastSection.HeadersFooters != null)
		{
			using HeadersFootersWriter headersFootersWriter = new HeadersFootersWriter(this, ref document, 4);
			headersFootersWriter.WriteByte(4);
			headersFootersWriter.WriteSections(document.Sections);
		}
		if (document.Footnotes != null)
		{
			using FootnoteWriter footnoteWriter = new FootnoteWriter(this, ref document, 10);
			footnoteWriter.WriteByte(10);
			footnoteWriter.WriteFootnotes(document.Footnotes);
		}
		if (document.Endnotes != null)
		{
			using FootnoteWriter endnoteWriter = new FootnoteWriter(this, ref document, 11);
			endnoteWriter.WriteByte(11);
			endnoteWriter.WriteFootnotes(document.Endnotes);
		}
		if (document != null)
		{
			using DocumentObjectWriter objectWriter = new DocumentObjectWriter(this, ref document, 6);
			objectWriter.WriteByte(6);
			objectWriter.method_1();
		}
		if (document.Themes != null)
		{
			using ThemesWriter themesWriter = new ThemesWriter(this, ref document, 7);
			themesWriter.WriteByte(7);
			themesWriter.method_1(document.Themes);
		}
	}

	/// <summary>
	/// Writes one paragraph or table border side inside a scope under the given code, using the
	/// detailed record format.
	/// </summary>
	internal void WriteBorderEntry(byte code, Border border)
	{
		using (new WriteScope(ref writer, code, 0))
		{
			WriteBorderRecord(border);
		}
	}

	/// <summary>
	/// Colors use code 0 here, spacing and width use codes 1 and 2, theme color code 4 and style
	/// code 3. This differs from the page border codes in WriteBorder.
	/// </summary>
	internal void WriteBorderRecord(Border border)
	{
		if (border == null)
		{
			return;
		}
		Color color = Color.Empty;
		if (border.HasKey(1))
		{
			color = border.Color;
			WriteColor(0, color);
		}
		if (border.HasKey(4))
		{
			// Space and width are multiplied by 100000 and MillimetersPerPoint, then truncated by
			// the int cast.
			writer.method_83(1, (int)(border.Space * 100000f * UnitConverter.MillimetersPerPoint));
		}
		if (border.HasKey(3))
		{
			writer.method_83(2, (int)(border.LineWidth * 100000f * UnitConverter.MillimetersPerPoint));
		}
		WriteThemeColor(4, color, border.BorderThemeColor.method_0(), border.BorderThemeColor.method_4(), border.BorderThemeColor.method_2());
		writer.method_80(3, (byte)UnitConverter.FromDocBorderStyle(border.BorderType));
	}

	/// <summary>
	/// Writes the four sides under codes 0 to 3 and then the inside lines. A side needs its key, a
	/// non-default value, and either a positive width or the Cleared style. Cleared lets a
	/// zero-width side still record that a border was removed.
	/// </summary>
	internal void WriteBorders(Borders borders, bool isParagraph = false)
	{
		if (borders.HasKey(1) && !borders.Left.IsDefault && (borders.Left.LineWidth > 0f || borders.Left.BorderType == BorderStyle.Cleared))
		{
			WriteBorderEntry(0, borders.Left);
		}
		if (borders.HasKey(2) && !borders.Top.IsDefault && (borders.Top.LineWidth > 0f || borders.Top.BorderType == BorderStyle.Cleared))
		{
			WriteBorderEntry(1, borders.Top);
		}
		if (borders.HasKey(4) && !borders.Right.IsDefault && (borders.Right.LineWidth > 0f || borders.Right.BorderType == BorderStyle.Cleared))
		{
			WriteBorderEntry(2, borders.Right);
		}
		if (borders.HasKey(3) && !borders.Bottom.IsDefault && (borders.Bottom.LineWidth > 0f || borders.Bottom.BorderType == BorderStyle.Cleared))
		{
			WriteBorderEntry(3, borders.Bottom);
		}
		// Horizontal and vertical inside lines use codes 11 and 10 for paragraphs, and 5 and 4
		// otherwise.
		byte value = 11;
		byte value2 = 10;
		if (!isParagraph)
		{
			value = 5;
			value2 = 4;
		}
		if (borders.HasKey(6) && (borders.Horizontal.LineWidth > 0f || borders.Horizontal.BorderType == BorderStyle.Cleared))
		{
			WriteBorderEntry(value, borders.Horizontal);
		}
		if (borders.HasKey(5) && (borders.Vertical.LineWidth > 0f || borders.Vertical.BorderType == BorderStyle.Cleared))
		{
			WriteBorderEntry(value2, borders.Vertical);
		}
	}

	/// <summary>
	/// An empty color writes nothing. Otherwise it writes the code, then 3, then the red, green and
	/// blue components. The 3 equals the number of components that follow.
	/// </summary>
	internal void WriteColor(byte code, Color color)
	{
		if (!(color == Color.Empty))
		{
			writer.method_54(code);
			writer.method_54(3);
			writer.method_54(color.R);
			writer.method_54(color.G);
			writer.method_54(color.B);
		}
	}

	/// <summary>
	/// Like WriteColor, but writes 4 and includes the alpha component first.
	/// </summary>
	internal void WriteColorWithAlpha(byte code, Color color)
	{
		if (!(color == Color.Empty))
		{
			writer.method_54(code);
			writer.method_54(4);
			writer.method_54(color.A);
			writer.method_54(color.R);
			writer.method_54(color.G);
			writer.method_54(color.B);
		}
	}

	/// <summary>
	/// The texture is always written under code 0. The fill color needs key 3 and a non-empty
	/// value. The theme color group under code 2 is always written.
	/// </summary>
	internal void WriteShading(ShadingFormat shading)
	{
		writer.method_80(0, UnitConverter.FromTextureStyle(shading.method_76()));
		if (shading.HasKey(3) && !shading.method_68().IsEmpty)
		{
			WriteColor(1, shading.method_68());
		}
		WriteThemeColor(2, shading.method_68(), shading.method_84(), shading.method_88(), shading.method_80());
	}

	/// <summary>
	/// Writes the four paddings under codes 4 to 7. Each code is followed by 4 and a rounded long
	/// value; paddings are multiplied by TwipsPerCentimeter before rounding.
	/// </summary>
	internal void WritePaddings(Paddings paddings)
	{
		writer.method_54(4);
		writer.method_54(4);
		writer.method_46(UnitConverter.RoundToLong(paddings.Left * UnitConverter.TwipsPerCentimeter));
		writer.method_54(5);
		writer.method_54(4);
		writer.method_46(UnitConverter.RoundToLong(paddings.Top * UnitConverter.TwipsPerCentimeter));
		writer.method_54(6);
		writer.method_54(4);
		writer.method_46(UnitConverter.RoundToLong(paddings.Right * UnitConverter.TwipsPerCentimeter));
		writer.method_54(7);
		writer.method_54(4);
		writer.method_46(UnitConverter.RoundToLong(paddings.Bottom * UnitConverter.TwipsPerCentimeter));
	}

	/// <summary>
	/// Writes the author and date, then the revision's stored character format inside scope 8. The
	/// stored format must be a CharacterFormat, or the cast throws.
	/// </summary>
	internal void WriteCharacterRevision(sprぶ revision)
	{
		if (revision != null)
		{
			WriteAuthorAndDate(revision.Author, revision.DateTime);
			using (new WriteScope(ref writer, 8, 0))
			{
				WriteCharacterFormat((CharacterFormat)revision.method_0());
			}
		}
	}

	/// <summary>
	/// A null setting writes nothing. A slot result of 99 also writes nothing, so only real slots
	/// reach the stream.
	/// </summary>
	private void WriteThemeFontSlot(object fontSetting, byte code)
	{
		if (fontSetting != null)
		{
			byte b = ThemeFontSlots.GetThemeFontSlot((FontSetting)fontSetting);
			if (99 != b)
			{
				writer.method_80(code, b);
			}
		}
	}

	/// <summary>
	/// Writes every character property that has its key set, each under its own code. A null or
	/// default format writes nothing.
	/// </summary>
	internal void WriteCharacterFormat(CharacterFormat format)
	{
		if (format == null || format.IsDefault)
		{
			return;
		}
		if (format.HasKey(60))
		{
			writer.method_81(0, format.Bold);
		}
		if (format.HasKey(70))
		{
			writer.method_81(1, format.Italic);
		}
		if (format.HasKey(140))
		{
			writer.method_81(2, format.UnderlineStyle != UnderlineStyle.None);
		}
		if (format.HasKey(80))
		{
			writer.method_81(3, format.IsStrikeout);
		}
		if (format.HasKey(230))
		{
			WriteStringProperty(format.FontNameAscii, 4);
		}
		// The non-far-east font name is not key-gated. WriteStringProperty still skips it when
		// empty.
		WriteStringProperty(format.FontNameNonFarEast, 5);
		if (format.HasKey(235))
		{
			WriteStringProperty(format.FontNameFarEast, 6);
		}
		if (format.HasKey(270))
		{
			WriteStringProperty(format.FontNameBidi, 7);
		}
		// Theme font keys 530, 550, 560 and 540 go to codes 40, 42, 43 and 41.
		if (format.HasKey(530))
		{
			WriteThemeFontSlot(format.method_5(530), 40);
		}
		if (format.HasKey(550))
		{
			WriteThemeFontSlot(format.method_5(550), 42);
		}
		if (format.HasKey(560))
		{
			WriteThemeFontSlot(format.method_5(560), 43);
		}
		if (format.HasKey(540))
		{
			WriteThemeFontSlot(format.method_5(540), 41);
		}
		if (format.HasKey(220))
		{
			object obj = format.method_5(220);
			if (obj != null)
			{
				// The stored value must be a boxed float. It is doubled and truncated, so 10.5
				// gives 21 and 10.75 gives 21.
				writer.method_83(44, (int)((float)obj * 2f));
			}
		}
		if (format.HasKey(400))
		{
			writer.method_80(19, GetFontTypeHint(format.FontTypeHint));
		}
		// Font size is written in half units, for example 11 gives 22. The key 350 entry below
		// writes the same size unscaled and truncated.
		if (format.FontSize > 0f && format.HasKey(190))
		{
			writer.method_83(8, (int)(format.FontSize * 2f));
		}
		if (format.HasKey(160))
		{
			WriteColor(9, format.TextColor);
			WriteThemeColor(28, format.TextColor, format.TextThemeColor.method_0(), format.TextThemeColor.method_4(), format.TextThemeColor.method_2());
		}
		if (format.HasKey(210))
		{
			writer.method_80(10, (byte)format.SubSuperScript);
		}
		if (format.HighlightColor != Color.Empty)
		{
			WriteColor(11, format.HighlightColor);
		}
		if (format.Shading != null && !format.Shading.IsDefault)
		{
			using WriteScope shadingScope = new WriteScope(ref writer, 29, 2);
			WriteShading(format.Shading);
		}
		// The style id comes from the owning document's name map. Nothing is written when the name
		// is empty or not found.
		string text = FindStyleId(format.CharStyleName, format.Document);
		if (!string.IsNullOrEmpty(text))
		{
			writer.method_87(13, text);
		}
		if (format.HasKey(150))
		{
			writer.method_83(38, (int)(format.CharacterSpacing * UnitConverter.TwipsPerPoint));
		}
		if (format.HasKey(300))
		{
			writer.method_81(15, format.DoubleStrike);
		}
		if (format.HasKey(120))
		{
			writer.method_81(16, format.AllCaps);
		}
		if (format.HasKey(110))
		{
			writer.method_81(17, format.IsSmallCaps);
		}
		if (format.HasKey(200))
		{
			// Position is cast to int, which truncates any fraction.
			writer.method_83(39, (int)format.Position);
		}
		if (format.HasKey(250))
		{
			writer.method_81(20, format.Bold);
		}
		if (format.HasKey(260))
		{
			writer.method_81(21, format.Italic);
		}
		if (format.HasKey(350))
		{
			writer.method_83(22, (int)format.FontSize);
		}
		if (format.HasKey(268))
		{
			writer.method_81(23, format.ComplexScript);
		}
		if (format.HasKey(265))
		{
			writer.method_81(24, format.Bidi);
		}
		if (format.HasKey(380))
		{
			// Key 380 goes to code 25, 390 to 26 and 340 to 27. Each numeric locale is converted
			// to text by LocaleUtils before writing.
			writer.method_87(25, LocaleUtils.smethod_1((short)format.method_66(380), true));
		}
		if (format.HasKey(390))
		{
			writer.method_87(26, LocaleUtils.smethod_1((short)format.method_66(390), true));
		}
		if (format.HasKey(340))
		{
			writer.method_87(27, LocaleUtils.smethod_1((short)format.method_66(340), true));
		}
		if (format.HasKey(130))
		{
			writer.method_81(30, format.Hidden);
		}
		// Each stored extra property must be a MemoryStream, or the cast throws. Its bytes are
		// decoded as UTF-8 and loaded after stripping the XML header.
		if (format.XmlProps2010.Count > 0)
		{
			for (int i = 0; i < format.XmlProps2010.Count; i++)
			{
				byte[] buffer = ((MemoryStream)format.XmlProps2010[i]).ToArray();
				string xmlString = Encoding.UTF8.GetString(buffer);
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, LoadXml does not fetch external entities or DTDs while
				// parsing.
				xmlDocument.XmlResolver = null;
				xmlString = StringUtil.StripXmlHeader(xmlString);
				xmlDocument.LoadXml(xmlString);
				System.Xml.XmlNode firstChild = xmlDocument.FirstChild;
				// These are plain substring checks on the whole XML text, so one element can match
				// both checks and write both groups.
				if (xmlString.Contains("w14:textOutline"))
				{
					using WriteScope outlineScope = new WriteScope(ref writer, 31, 2);
					writer.method_138(0);
					DrawingXmlWriter drawingWriter = new DrawingXmlWriter();
					drawingWriter.Reader = writer;
					drawingWriter.WriteLine((System.Xml.XmlElement)firstChild);
					writer.method_139();
				}
				if (xmlString.Contains("w14:textFill"))
				{
					using WriteScope fillScope = new WriteScope(ref writer, 32, 2);
					writer.method_138(1);
					// The current value from method_118 is taken before the color bytes are built,
					// and it is passed by ref to method_69 together with those bytes.
					long num = writer.method_118();
					ColorElementWriter colorWriter = new ColorElementWriter();
					colorWriter.method_15((System.Xml.XmlElement)firstChild.ChildNodes[0]);
					byte[] array = colorWriter.vmethod_8();
					writer.method_69(ref num, array);
					writer.method_139();
				}
			}
		}
		// Delete revisions go to code 33, insert revisions to 34 and format revisions to 35. Each
		// is written only when its key is present.
		if (format.HasKey(10012))
		{
			WriteRevision(33, format.DeleteRevision);
		}
		if (format.HasKey(10014))
		{
			WriteRevision(34, format.InsertRevision);
		}
		if (format.HasKey(10010))
		{
			using WriteScope revisionScope = new WriteScope(ref writer, 35, 2);
			WriteCharacterRevision(format.FormatRevision);
		}
		if (format.HasKey(290))
		{
			writer.method_83(45, (short)format.method_35(290));
		}
	}

	/// <summary>
	/// An empty list writes 0 for both level and list id. Otherwise the level is written, followed
	/// by the list number under code 24.
	/// </summary>
	internal void WriteListFormat(ListFormat listFormat)
	{
		if (listFormat == null || document == null)
		{
			return;
		}
		if (listFormat.IsEmptyList)
		{
			writer.method_83(23, 0);
			writer.method_83(24, 0);
			return;
		}
		writer.method_83(23, listFormat.ListLevelNumber);
		// num counts entries up to the one whose value equals the custom style name. A match at
		// the third entry gives 3, written as 1. With no match num becomes the count plus 1.
		int num = 1;
		foreach (KeyValuePair<string, string> listStyleName in document.ListStyles.ListStyleNames)
		{
			if (listStyleName.Value == listFormat.CustomStyleName)
			{
				break;
			}
			num++;
		}
		// A matching list override replaces the count with its own number, and the first match
		// stops the search.
		if (listFormat.LFOStyleName != null)
		{
			for (int i = 0; i < document.ListOverrides.Count; i++)
			{
				sprビ listOverride = (sprビ)document.ListOverrides.InnerList.method_0(i);
				if (listFormat.LFOStyleName == listOverride.Name)
				{
					num = listOverride.method_53();
					break;
				}
			}
		}
		writer.method_83(24, num - 2);
	}

	/// <summary>
	/// Left maps to 1, Center to 2, Right to 0 and Justify to 3. Any other alignment falls back to
	/// 1, like Left.
	/// </summary>
	internal byte GetJustification(ParagraphFormat format)
	{
		return ((HorizontalAlignment)format.method_5(1020)) switch
		{
			HorizontalAlignment.Left => 1, 
			HorizontalAlignment.Center => 2, 
			HorizontalAlignment.Right => 0, 
			HorizontalAlignment.Justify => 3, 
			_ => 1, 
		};
	}

	/// <summary>
	/// Finds the list format through the format's owner: a paragraph, a paragraph style, or sprヸ
	/// through method_52. Any other owner returns null, and WriteParagraphFormat then skips the
	/// list group.
	/// </summary>
	internal ListFormat GetOwnerListFormat(ParagraphFormat format)
	{
		ParagraphFormat paragraphFormat = format;
		if (paragraphFormat.OwnerBase is Paragraph)
		{
			return (paragraphFormat.OwnerBase as Paragraph).ListFormat;
		}
		if (paragraphFormat.OwnerBase is ParagraphStyle)
		{
			return (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat;
		}
		if (paragraphFormat.OwnerBase is sprヸ)
		{
			return (paragraphFormat.OwnerBase as sprヸ).method_52();
		}
		return null;
	}

	/// <summary>
	/// Each indent is written only when its key is set: 1160 left, 1150 right, 1170 first line.
	/// Values are converted from points and truncated.
	/// </summary>
	internal void WriteIndents(float leftIndent, float rightIndent, float firstLineIndent, ParagraphFormat format)
	{
		if (format.HasKey(1160))
		{
			writer.method_83(36, (int)(leftIndent * UnitConverter.TwipsPerPoint));
		}
		if (format.HasKey(1150))
		{
			writer.method_83(37, (int)(rightIndent * UnitConverter.TwipsPerPoint));
		}
		if (format.HasKey(1170))
		{
			writer.method_83(38, (int)(firstLineIndent * UnitConverter.TwipsPerPoint));
		}
	}

	/// <summary>
	/// Each boxed argument is written only when non-null. Before and after spacing also need keys
	/// 1200, 1220, 1205 or 1225 on the format.
	/// </summary>
	internal void WriteSpacing(object lineSpacing, object lineSpacingRule, object beforeSpacingFlag, object beforeSpacing, object afterSpacingFlag, object afterSpacing, object beforeSpacingLines, object afterSpacingLines, ParagraphFormat format)
	{
		if (lineSpacing != null)
		{
			// Math.Abs turns a negative spacing into its magnitude. Convert.ToInt32 rounds half to
			// even, unlike the truncating casts elsewhere, so 20.5 gives 20 and 21.5 gives 22.
			writer.method_83(39, Convert.ToInt32(Math.Abs((float)lineSpacing) * UnitConverter.TwipsPerPoint));
		}
		if (lineSpacingRule != null)
		{
			writer.method_80(11, GetLineSpacingCode((LineSpacingRule)lineSpacingRule));
		}
		if (beforeSpacingFlag != null)
		{
			writer.method_81(28, (bool)beforeSpacingFlag);
		}
		if (beforeSpacing != null && format.HasKey(1200))
		{
			writer.method_83(40, Convert.ToInt32(Math.Abs((float)beforeSpacing) * UnitConverter.TwipsPerPoint));
		}
		if (afterSpacingFlag != null)
		{
			writer.method_81(29, (bool)afterSpacingFlag);
		}
		if (afterSpacing != null && format.HasKey(1220))
		{
			writer.method_83(41, Convert.ToInt32(Math.Abs((float)afterSpacing) * UnitConverter.TwipsPerPoint));
		}
		if (beforeSpacingLines != null && format.HasKey(1205))
		{
			// Line-based spacing is scaled by PercentScale before Abs and rounding.
			writer.method_83(44, Convert.ToInt32(Math.Abs((float)beforeSpacingLines * UnitConverter.PercentScale)));
		}
		if (afterSpacingLines != null && format.HasKey(1225))
		{
			writer.method_83(45, Convert.ToInt32(Math.Abs((float)afterSpacingLines * UnitConverter.PercentScale)));
		}
	}

	/// <summary>
	/// The position is written only when positive. Justification is always written under code 43,
	/// and the leader only when non-zero.
	/// </summary>
	internal void WriteTab(Tab tab, int leftIndent, int rightIndent, int firstLineIndent)
	{
		if (0.0 < (double)tab.Position)
		{
			writer.method_83(42, (int)(tab.Position * UnitConverter.TwipsPerPoint));
		}
		byte value = 0;
		// Clear maps to 2, Left to 8, Centered to 1 and Right to 7. Other justifications write 0.
		switch (tab.Justification)
		{
		case TabJustification.Clear:
			value = 2;
			break;
		case TabJustification.Left:
			value = 8;
			break;
		case TabJustification.Centered:
			value = 1;
			break;
		case TabJustification.Right:
			value = 7;
			break;
		}
		writer.method_80(43, value);
		if (tab.TabLeader != 0)
		{
			writer.method_80(35, UnitConverter.MapCode6Reverse((byte)tab.TabLeader));
		}
	}

	internal void WriteTabs(WelriTec.Collections.TabCollection tabs, int leftIndent, int rightIndent, int firstLineIndent)
	{
		for (int i = 0; i < tabs.Count; i++)
		{
			// Each tab gets its own scope 18 in collection order, inside the scope 17 opened by
			// WriteParagraphFormat.
			using (new WriteScope(ref writer, 18, 2))
			{
				WriteTab(tabs[i], leftIndent, rightIndent, firstLineIndent);
			}
		}
	}

	/// <summary>
	/// AtLeast maps to 0, Multiple to 1 and Exactly to 2. Unlisted rules give 0.
	/// </summary>
	private byte GetLineSpacingCode(LineSpacingRule rule)
	{
		byte result = 0;
		switch (rule)
		{
		case LineSpacingRule.AtLeast:
			result = 0;
			break;
		case LineSpacingRule.Exactly:
			result = 2;
			break;
		case LineSpacingRule.Multiple:
			result = 1;
			break;
		}
		return result;
	}

	internal void WriteParagraphRevision(sprぶ revision)
	{
		if (revision != null)
		{
			WriteAuthorAndDate(revision.Author, revision.DateTime);
			using (new WriteScope(ref writer, 7, 0))
			{
				// The stored format must be a ParagraphFormat. It is written without character
				// format or section, so a revision never carries run or section properties.
				WriteParagraphFormat((ParagraphFormat)revision.method_0(), null, null);
			}
		}
	}

	/// <summary>
	/// Writes drop cap and frame settings, each behind its frame key. The height rule and wrap type
	/// are written on every call.
	/// </summary>
	internal void WriteFrame(Frame frame)
	{
		if (frame == null)
		{
			return;
		}
		if (frame.HasKey(20))
		{
			writer.method_80(0, (byte)frame.DropCapPosition);
		}
		if (frame.HasKey(6))
		{
			// FrameHeight is used as stored, except for the AtLeast rule. In that case
			// FrameHeightEx is multiplied by 20, rounded and cast to short, so 12.3 gives 246.
			int value = frame.FrameHeight;
			if (frame.FrameHeightRule == FrameSizeRule.AtLeast)
			{
				value = (short)Math.Round(frame.FrameHeightEx * 20f);
			}
			writer.method_83(1, value);
		}
		if (frame.HasKey(11))
		{
			switch (frame.FrameRelativeHorizontalPosition)
			{
			case FrameHorzAnchor.Margin:
				writer.method_80(2, 0);
				break;
			case FrameHorzAnchor.Page:
				writer.method_80(2, 1);
				break;
			case FrameHorzAnchor.Column:
				writer.method_80(2, 2);
				break;
			}
		}
		switch (frame.FrameHeightRule)
		{
		case FrameSizeRule.AtLeast:
			writer.method_80(3, 0);
			break;
		case FrameSizeRule.Exact:
			writer.method_80(3, 2);
			break;
		case FrameSizeRule.Auto:
			writer.method_80(3, 1);
			break;
		}
		if (frame.HasKey(9))
		{
			writer.method_83(4, (int)(frame.FrameHorizontalDistanceFromText * UnitConverter.TwipsPerPoint));
		}
		if (frame.HasKey(21))
		{
			writer.method_83(5, frame.DropCapLinesToDrop);
		}
		if (frame.HasKey(12))
		{
			switch (frame.FrameRelativeVerticalPosition)
			{
			case FrameVertAnchor.Margin:
				writer.method_80(6, 0);
				break;
			case FrameVertAnchor.Page:
				writer.method_80(6, 1);
				break;
			case FrameVertAnchor.Text:
				writer.method_80(6, 2);
				break;
			}
		}
		if (frame.HasKey(16))
		{
			writer.method_83(7, (int)(frame.FrameVerticalDistanceFromText * UnitConverter.TwipsPerPoint));
		}
		if (frame.HasKey(17))
		{
			writer.method_83(8, frame.FrameWidth);
		}
		// Wrap values map 0 to 1, 2 to 3, 3 to 0, 4 to 2, 5 to 5 and 6 to 4. Any other value
		// writes nothing.
		switch (frame.FrameWrapType)
		{
		case TabLeader2.Value0:
			writer.method_80(9, 1);
			break;
		case TabLeader2.Value2:
			writer.method_80(9, 3);
			break;
		case TabLeader2.Value3:
			writer.method_80(9, 0);
			break;
		case TabLeader2.Value4:
			writer.method_80(9, 2);
			break;
		case TabLeader2.Value5:
			writer.method_80(9, 5);
			break;
		case TabLeader2.Value6:
			writer.method_80(9, 4);
			break;
		}
		if (frame.HasKey(3))
		{
			writer.method_83(10, frame.FrameX);
		}
		if (frame.HasKey(8))
		{
			// Left maps to 2, Center to 0, Right to 4, Inside to 1 and Outside to 3.
			switch (frame.FrameHorizontalPosition)
			{
			case HorizontalPosition.Left:
				writer.method_80(11, 2);
				break;
			case HorizontalPosition.Center:
				writer.method_80(11, 0);
				break;
			case HorizontalPosition.Right:
				writer.method_80(11, 4);
				break;
			case HorizontalPosition.Inside:
				writer.method_80(11, 1);
				break;
			case HorizontalPosition.Outside:
				writer.method_80(11, 3);
				break;
			}
		}
		if (frame.HasKey(4))
		{
			writer.method_83(12, frame.FrameY);
		}
		// Vertical position is the last field, so a missing key 15 simply ends the method.
		if (!frame.HasKey(15))
		{
			return;
		}
		// Inline maps to 2, Top to 5, Center to 1, Bottom to 0, Inside to 3 and Outside to 4. None
		// writes nothing.
		switch (frame.FrameVerticalPosition)
		{
		case VerticalPosition.Inline:
			writer.method_80(13, 2);
			break;
		case VerticalPosition.Top:
			writer.method_80(13, 5);
			break;
		case VerticalPosition.Center:
			writer.method_80(13, 1);
			break;
		case VerticalPosition.Bottom:
			writer.method_80(13, 0);
			break;
		case VerticalPosition.Inside:
			writer.method_80(13, 3);
			break;
		case VerticalPosition.Outside:
			writer.method_80(13, 4);
			break;
		case VerticalPosition.None:
			break;
		}
	}

	/// <summary>
	/// Writes paragraph properties under codes 0 to 52 in a fixed order. Optional nested groups are
	/// list, indents, spacing, shading, tabs, borders, run format, frame, revision and section.
	/// </summary>
	internal void WriteParagraphFormat(ParagraphFormat format, CharacterFormat characterFormat = null, Section section = null, ParagraphStyle paragraphStyle = null)
	{
		if (format == null)
		{
			return;
		}
		// The style is matched by Istd against the document's styles. Code 21 is written even when
		// no style matches, in which case the value is an empty string.
		if (paragraphStyle != null && document != null)
		{
			string value = "";
			foreach (Style style in document.Styles)
			{
				if (style.Istd == paragraphStyle.Istd)
				{
					value = style.StyleId;
					break;
				}
			}
			writer.method_87(21, value);
		}
		ListFormat listFormat = GetOwnerListFormat(format);
		// The list group needs an owner list format, a list type other than NoList, and list key
		// 1.
		if (listFormat != null && listFormat.ListType != ListType.NoList && listFormat.HasKey(1))
		{
			using (new WriteScope(ref writer, 22, 2))
			{
				WriteListFormat(listFormat);
			}
		}
		if (format.IsContextualSpacing)
		{
			writer.method_81(0, format.IsContextualSpacing);
		}
		// The indents scope 1 is always opened, even when no indent key is set and the scope ends
		// up empty.
		using (new WriteScope(ref writer, 1, 2))
		{
			WriteIndents(format.LeftIndent, format.RightIndent, format.FirstLineIndent, format);
		}
		if (format.HasKey(1020))
		{
			writer.method_80(5, GetJustification(format));
		}
		if (format.HasKey(1040))
		{
			writer.method_81(6, (bool)format.method_5(1040));
		}
		if (format.HasKey(1050))
		{
			writer.method_81(7, (bool)format.method_5(1050));
		}
		if (format.HasKey(1060))
		{
			writer.method_81(8, (bool)format.method_5(1060));
		}
		// The spacing group is opened only when at least one of the five spacing values is
		// positive. Formats with only zero or negative spacing write no spacing group.
		if (format.LineSpacing > 0f || format.BeforeSpacing > 0f || format.AfterSpacing > 0f || format.BeforeSpacingLines > 0f || format.AfterSpacingLines > 0f)
		{
			using (new WriteScope(ref writer, 9, 2))
			{
				WriteSpacing(format.LineSpacing, format.LineSpacingRule, format.method_5(1210), format.method_5(1200), format.method_5(1230), format.method_5(1220), format.method_5(1205), format.method_5(1225), format);
			}
		}
		if (format.Shading != null && !format.Shading.IsDefault)
		{
			using (new WriteScope(ref writer, 14, 2))
			{
				WriteShading(format.Shading);
			}
		}
		if (format.HasKey(1470))
		{
			writer.method_81(25, (bool)format.method_5(1470));
		}
		if (format.HasKey(1140))
		{
			using (new WriteScope(ref writer, 17, 2))
			{
				// Indents are passed to WriteTabs truncated to int.
				WriteTabs(format.Tabs, (int)format.LeftIndent, (int)format.RightIndent, (int)format.FirstLineIndent);
			}
		}
		if (format.HasKey(20) && !format.Borders.IsDefault)
		{
			using (new WriteScope(ref writer, 27, 2))
			{
				WriteBorders(format.Borders, isParagraph: true);
			}
		}
		if (characterFormat != null)
		{
			using (new WriteScope(ref writer, 26, 2))
			{
				WriteCharacterFormat(characterFormat);
			}
		}
		// A frame is written only when key 40 is present, the paragraph is a frame, and the frame
		// is not default.
		if (format.HasKey(40) && format.IsFrame && !format.Frame.IsDefault)
		{
			using (new WriteScope(ref writer, 30, 2))
			{
				WriteFrame(format.Frame);
			}
		}
		if (format.HasKey(10010))
		{
			using (new WriteScope(ref writer, 33, 2))
			{
				WriteParagraphRevision(format.FormatRevision);
			}
		}
		if (format.HasKey(1280))
		{
			writer.method_83(34, (int)format.OutlineLevel);
		}
		if (format.HasKey(1090))
		{
			writer.method_81(49, format.OverflowPunc);
		}
		if (format.HasKey(1070))
		{
			writer.method_81(50, format.IsKinSoku);
		}
		if (format.HasKey(1100))
		{
			writer.method_81(51, format.TopLinePunctuation);
		}
		if (format.HasKey(1260))
		{
			writer.method_81(52, format.SnapToGrid);
		}
		// When a section is given, its full section properties are nested in scope 31 through
		// WriteSectionProperties, which depends on the document field being set.
		if (section != null)
		{
			using (new WriteScope(ref writer, 31, 2))
			{
				WriteSectionProperties(section.SectPr, section);
			}
		}
	}
}
