/*
 * Writes a document's sections, paragraphs, runs, shapes, styles, list levels and field codes into
 * the ContentWriter2 returned by the shared DocumentContext3's zta(). Most elements are opened by
 * WriteStyledElement and closed by a jik call with the same name. Element ids come from counters
 * held on the context, which the Next... methods advance before formatting, so the order of calls
 * decides the numbers. WriteBody walks the sections in sibling order, adds an extra block for
 * NoBreak sections while the mode is the default, and passes each body to the context as a
 * visitor. Field codes are split with a static regex, and each match's capture groups decide which
 * optional elements are written.
 */
using System;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
internal class DocumentExporter {
	/// <summary>
	/// Counters, the writer, the mode and the collection of used ids all come from this context.
	/// The helper writers below are built on the same instance.
	/// </summary>
	private readonly DocumentContext3 context;
	private readonly ShapeWriter shapeWriter;
	private readonly FormatWriter2 formatWriter;
	private readonly RunFormatWriter runFormatWriter;
	private readonly SectionWriter sectionWriter;
	/// <summary>
	/// WriteField and its helpers read capture groups 1 to 20 and 24 by number, so any change to
	/// the pattern must keep that group numbering.
	/// </summary>
	private static readonly Regex fieldCodePattern;
	internal DocumentExporter(DocumentContext3 documentContext)
	{
		context = documentContext;
		shapeWriter = new ShapeWriter(context);
		formatWriter = new FormatWriter2(context);
		runFormatWriter = new RunFormatWriter(context);
		sectionWriter = new SectionWriter(context);
	}
	/// <summary>
	/// Resets the mode to the default before the walk and wraps the whole output in one jii/jik
	/// pair that uses the same name.
	/// </summary>
	internal void WriteBody()
	{
		ContentWriter2 writer = context.zta();
		context.zsu();
		context.zst(default(ExportMode));
		writer.jii(BookmarkStart.b("", 8));
		// Starts at the first child of zsy() and follows NextSibling until null, so a document
		// with no sections writes only the outer element. The cast requires every sibling to be a
		// Section.
		Section section = (Section)context.zsy().FirstChild;
		while (section != null)
		{
			context.zst(section);
			// Only sections with no break get the extra block, and only while zte() still returns
			// the default mode.
			if (section.BreakCode == SectionBreakType.NoBreak && context.zte() == default(ExportMode))
			{
				WriteSectionBlock(section);
			}
			context.zsz().Body.Accept(context);
			section = (Section)section.NextSibling;
		}
		writer.jik(BookmarkStart.b("", 8));
		context.zsu();
	}
	/// <summary>
	/// Opens two nested elements and writes an image-counter id, then the layout's mgi, mgl and mgm
	/// values and any columns. The two jij calls close both elements.
	/// </summary>
	private void WriteSectionBlock(Section section)
	{
		SectionLayout layout = BuildSectionLayout(section);
		ContentWriter2 writer = context.zta();
		writer.jii(BookmarkStart.b("", 12));
		// Each call advances the image counter, so every block gets a new id.
		string text = NextImageNumber();
		writer.pwl(BookmarkStart.b("", 12), text);
		writer.pwl(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.jii(BookmarkStart.b("", 12));
		writer.pwl(BookmarkStart.b("", 12), layout.mgi);
		writer.pwl(BookmarkStart.b("", 12), layout.mgl);
		writer.pwl(BookmarkStart.b("", 12), layout.mgm);
		// This is a separate SectionWriter, so the state that BuildSectionState sets up is not
		// shared with the sectionWriter field.
		SectionWriter columnWriter = new SectionWriter(context);
		ColumnGroup columns = columnWriter.BuildSectionState(section, (WordAttrCollection)section.SectPr);
		// Column markup is written only when pve holds two or more entries. A single column writes
		// none.
		if (columns.pve.Count > 1)
		{
			columnWriter.WriteColumns();
		}
		writer.jij();
		writer.jij();
	}
	/// <summary>
	/// Keys 2440 and 2450 of the cloned SectPr set mgj and mgk, and entries with null values are
	/// skipped. mgi is then chosen from which of those two values are set. mgl and mgm hold the
	/// margin differences from the nearest earlier section whose agvz() is non-zero.
	/// </summary>
	private SectionLayout BuildSectionLayout(Section section)
	{
		WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
		SectionLayout layout = new SectionLayout();
		// Right-to-left text seeds mgi. The chain after the loop may overwrite it, and its final
		// branch keeps the seed, or null if there is none.
		if (section.TextDirection == TextDirection.RightToLeft)
		{
			layout.mgi = BookmarkStart.b("", 9);
		}
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.jdy(i);
			object value = attributes.jdz(i);
			if (value == null)
			{
				continue;
			}
			// Key 2440 must hold a TextOrientation and key 2450 a bool, or the casts throw.
			if (key == 2440)
			{
				if ((WelriTec.Fields.Shape.TextOrientation)value == WelriTec.Fields.Shape.TextOrientation.Downward)
				{
					layout.mgj = BookmarkStart.b("", 9);
				}
				else
				{
					layout.mgj = BookmarkStart.b("", 9);
				}
			}
			else if (key == 2450)
			{
				string id;
				if ((bool)value)
				{
					id = BookmarkStart.b("", 9);
				}
				else
				{
					id = BookmarkStart.b("", 9);
				}
				layout.mgk = id;
			}
		}
		// The case where both values match must be tested before either one alone, or it could
		// never be reached.
		if (layout.mgj == BookmarkStart.b("", 9) && layout.mgk == BookmarkStart.b("", 9))
		{
			layout.mgi = BookmarkStart.b("", 9);
		}
		else if (layout.mgj == BookmarkStart.b("", 9))
		{
			layout.mgi = BookmarkStart.b("", 9);
		}
		else if (layout.mgk == BookmarkStart.b("", 9))
		{
			layout.mgi = BookmarkStart.b("", 9);
		}
		else if (layout.mgk != null || layout.mgj != null)
		{
			layout.mgi = BookmarkStart.b("", 9);
		}
		else
		{
			layout.mgi = layout.mgi;
		}
		// Walks back while agvz() is zero. Example: earlier sections A (non-zero) and B (zero)
		// come before C (zero); starting from C, the walk passes B and stops at A. If it runs out
		// of Section siblings, it falls back to the section itself, and no offsets are set.
		Section source = section;
		while ((int)source.SectPr.agvz() == 0)
		{
			if (!(source.PreviousSibling is Section))
			{
				source = section;
				break;
			}
			source = source.PreviousSibling as Section;
		}
		if (source != section)
		{
			// Example: a left margin of 90 here and 72 in the source passes 18 to nua.
			layout.mgl = UnitConverter3.nua((double)(section.PageSetup.Margins.Left - source.PageSetup.Margins.Left));
			layout.mgm = UnitConverter3.nua((double)(section.PageSetup.Margins.Right - source.PageSetup.Margins.Right));
		}
		return layout;
	}
	/// <summary>
	/// Inline shapes take an endnote-counter id and get only character formatting. Floating shapes
	/// take a footnote-counter id and are written by shapeWriter. Both close the element with the
	/// same name.
	/// </summary>
	internal void WriteShape(ShapeBase shape, bool inline)
	{
		if (inline)
		{
			WriteStyledElement(NextEndnoteNumber(), BookmarkStart.b("", 19), GetRunStyleName((IRunAttrSource)shape));
			runFormatWriter.ApplyCharacterFormat((IRunAttrSource)shape, shape.CharacterFormat);
		}
		else
		{
			WriteStyledElement(NextFootnoteNumber(), BookmarkStart.b("", 19), GetRunStyleName((IRunAttrSource)shape));
			shapeWriter.WriteShape(shape);
		}
		context.zta().jik(BookmarkStart.b("", 19));
	}
	internal void WriteParagraphBase(ParagraphBase item)
	{
		string styleName = null;
		// The style name is left null only when the item's runtime type name equals the string for
		// key 3 and ztu() returns true.
		if (item.GetType().Name != BookmarkStart.b("", 3) || !context.zut())
		{
			styleName = GetRunStyleName((IRunAttrSource)item);
		}
		WriteStyledElement(NextEndnoteNumber(), BookmarkStart.b("", 3), styleName);
		runFormatWriter.ApplyCharacterFormat((IRunAttrSource)item, item.CharacterFormat);
		context.zta().jik(BookmarkStart.b("", 3));
	}
	internal void WriteSymbol(Symbol symbol)
	{
		// Symbols carry no style name. The font goes in a nested element, and the two jik calls
		// close the nested element and then the outer one.
		WriteStyledElement(NextEndnoteNumber(), BookmarkStart.b("", 1), null);
		ContentWriter2 writer = context.zta();
		writer.jii(BookmarkStart.b("", 1));
		writer.pwl(BookmarkStart.b("", 1), symbol.FontName);
		writer.jik(BookmarkStart.b("", 1));
		context.zta().jik(BookmarkStart.b("", 1));
	}
	internal void WriteComment(Comment comment)
	{
		// The style comes from the owner paragraph, but the character format comes from the
		// comment itself.
		WriteStyledElement(NextEndnoteNumber(), BookmarkStart.b("", 19), GetRunStyleName((IRunAttrSource)comment.OwnerParagraph));
		runFormatWriter.ApplyCharacterFormat((IRunAttrSource)comment.OwnerParagraph, comment.CharacterFormat);
		context.zta().jik(BookmarkStart.b("", 19));
	}
	internal void WriteFootnote(Footnote footnote)
	{
		WriteStyledElement(NextEndnoteNumber(), BookmarkStart.b("", 12), GetRunStyleName((IRunAttrSource)footnote));
		runFormatWriter.ApplyCharacterFormat((IRunAttrSource)footnote, footnote.CharacterFormat);
		context.zta().jik(BookmarkStart.b("", 12));
	}
	internal void WriteStyle(Style style)
	{
		// Table styles, and styles whose converted name is empty, are skipped before any element
		// is opened.
		if (style.StyleType == StyleType.TableStyle)
		{
			return;
		}
		string text = DocEnumConverter2.GetStyleName(style);
		if (!Utilities.IsNonEmptyString(text))
		{
			return;
		}
		// For a Style source, GetRunStyleName returns the base style's name, so this records the
		// parent and not the style itself.
		WriteStyledElement(text, DocEnumConverter2.GetStyleTypeName(style.StyleType), GetRunStyleName((IRunAttrSource)style));
		if (style.StyleType != StyleType.CharacterStyle)
		{
			// Non-character styles add the outline level shifted by one, so level 0 is written as
			// 1, and then their paragraph properties.
			context.zta().pwk(BookmarkStart.b("", 0), (int)style.ParaPr.OutlineLevel + 1);
			formatWriter.zqb((StyleBase)style, (AttrCollection)style.ParaPr);
		}
		runFormatWriter.ApplyCharacterFormat((IRunAttrSource)style, style.RunPr);
		context.zta().jik(BookmarkStart.b("", 0));
	}
	private void WriteParagraph(Paragraph paragraph)
	{
		// Both context values are reset to 0 before the table counter is advanced for this
		// paragraph's id.
		context.ztp(0);
		context.ztb(0);
		string text = NextTableNumber();
		WriteStyledElement(text, BookmarkStart.b("", 2), GetRunStyleName((IRunAttrSource)paragraph));
		bool isFirst;
		// isFirst is true only when ztm() is 1 and the paragraph's adpb() has no previous sibling.
		if (context.ztm() == 1)
		{
			isFirst = paragraph.adpb().PreviousSibling == null;
		}
		else
		{
			isFirst = false;
		}
		WriteToggle(isFirst, false);
		formatWriter.zqb((StyleBase)paragraph, (AttrCollection)paragraph.Format);
		// Break-character formatting is written only for paragraphs that have no text range.
		if (paragraph.FirstTextRange == null)
		{
			runFormatWriter.ApplyCharacterFormat((IRunAttrSource)paragraph, paragraph.BreakCharacterFormat);
		}
		context.zta().jik(BookmarkStart.b("", 2));
	}
	/// <summary>
	/// Writes nothing unless ztk() is true or isFirst is set. A null index text falls back to a
	/// fixed value, except when restricted is true and isFirst is false; in that case null is
	/// written.
	/// </summary>
	internal void WriteToggle(bool isFirst, bool restricted)
	{
		if (!context.ztk() && !isFirst)
		{
			return;
		}
		string text = SectionIndexText(context, context.zsz());
		if (text == null && (!restricted || isFirst))
		{
			text = BookmarkStart.b("", 11);
		}
		context.zta().pwl(BookmarkStart.b("", 11), text);
		context.zth(false);
	}
	/// <summary>
	/// IndexOf gives a position other than 0 for every section but the first, including -1 for a
	/// section not in the list, and that position is formatted into the result. Example: the third
	/// section gives 2. For the first section the result is null in the default mode or mode 4, and
	/// a fixed string otherwise.
	/// </summary>
	internal static string SectionIndexText(DocumentContext3 documentContext, Section section)
	{
		int index = documentContext.zsy().Sections.IndexOf(section);
		if (index != 0)
		{
			return string.Format(BookmarkStart.b("", 7), index);
		}
		if (documentContext.zte() == default(ExportMode) || documentContext.zte() == (ExportMode)4)
		{
			return null;
		}
		return BookmarkStart.b("", 7);
	}
	/// <summary>
	/// Both formatWriter flags are set only for this paragraph and reset to false afterwards, so
	/// later paragraphs are unaffected.
	/// </summary>
	internal void WriteParagraphWithFlags(Paragraph paragraph, bool firstFlag, bool secondFlag)
	{
		formatWriter.zqb(firstFlag);
		formatWriter.zqd(secondFlag);
		WriteParagraph(paragraph);
		formatWriter.zqb(false);
		formatWriter.zqd(false);
	}
	internal void WriteSection(Section section)
	{
		// The id is the 1-based position of zsz() in the section list, not of the argument.
		// NewPage sections also get the index text.
		WriteStyledElement(CurrentSectionNumber(), BookmarkStart.b("", 13), null);
		if (section.BreakCode == SectionBreakType.NewPage)
		{
			context.zta().pwl(BookmarkStart.b("", 13), SectionIndexText(context, context.zsz()));
		}
		sectionWriter.WriteSection(section);
		context.zta().jik(BookmarkStart.b("", 13));
	}
	internal void WriteListLevel(ListLevel level, ListStyle listStyle, string id)
	{
		// Nothing is written when CollectRunAttributes returns false for the level's character
		// format.
		bool hasAttributes = runFormatWriter.CollectRunAttributes(null, level.CharacterFormat);
		if (!hasAttributes)
		{
			return;
		}
		Style style = context.zsy().Styles.cjx(listStyle.ListStyleIstd, false);
		string text;
		// A missing style, or one whose identifier is 107, gives an empty style name.
		if (style == null || style.StyleIdentifier == (BuiltInStyleId)107)
		{
			text = "";
		}
		else
		{
			text = DocEnumConverter2.GetStyleName(style);
		}
		WriteStyledElement(id, BookmarkStart.b("", 3), text);
		runFormatWriter.WriteRunProperties(false);
		context.zta().jik(BookmarkStart.b("", 3));
	}
	/// <summary>
	/// Opens an element and writes its id, kind and converted style name, and leaves closing to the
	/// caller. Unless ztc() is true, the id is made unique against ztp(): while the formatted pair
	/// of the current id and kind is already there, the id becomes the original formatted with a
	/// suffix 0, 1, 2 and so on. The accepted pair is stored under a key equal to the current
	/// count.
	/// </summary>
	private void WriteStyledElement(string id, string kind, string styleName)
	{
		string text = id;
		if (!context.ztc())
		{
			int suffix = 0;
			while (context.ztp().ContainsValue(string.Format(BookmarkStart.b("", 13), text, kind)))
			{
				text = string.Format(BookmarkStart.b("", 13), id, suffix++);
			}
			context.ztp().Add(context.ztp().Count, string.Format(BookmarkStart.b("", 13), text, kind));
		}
		ContentWriter2 writer = context.zta();
		writer.jii(BookmarkStart.b("", 13));
		writer.wue(text);
		writer.pwl(BookmarkStart.b("", 13), kind);
		writer.pwl(BookmarkStart.b("", 13), UnitConverter3.nve(styleName));
	}
	internal void WriteKeyValue(string id, string kind)
	{
		WriteStyledElement(id, kind, null);
	}
	internal void WriteText(string text)
	{
		// The element is left open after the text is written.
		context.zta().jii(BookmarkStart.b("", 19));
		context.zta().pwl(BookmarkStart.b("", 19), text);
	}
	/// <summary>
	/// The order of the type tests matters. Types other than Style, Paragraph, Footnote and the
	/// shapes fall through to the ParagraphBase cast, which throws for other types.
	/// </summary>
	private static Style ResolveRunStyle(IRunAttrSource source)
	{
		if (source is Style)
		{
			return (Style)source;
		}
		if (source is Paragraph)
		{
			return ((Paragraph)source).ParaStyle;
		}
		if (source is Footnote)
		{
			return ((Footnote)source).OwnerParagraph.ParaStyle;
		}
		if (source is ShapeObject || source is ShapeGroup)
		{
			Paragraph paragraph = ((ShapeBase)source).ParentObject as Paragraph;
			// A shape inside a group takes the paragraph that holds the group.
			if (((ShapeBase)source).ParentObject is ShapeGroup)
			{
				paragraph = (((ShapeBase)source).ParentObject as ShapeGroup).ParentParagraph;
			}
			if (paragraph != null)
			{
				return paragraph.ParaStyle;
			}
			return null;
		}
		ParagraphBase item = (ParagraphBase)source;
		Style charStyle = item.CharacterFormat.CharStyle;
		// A character style with identifier 65 counts as no style.
		if (charStyle == null || charStyle.StyleIdentifier == (BuiltInStyleId)65)
		{
			return null;
		}
		return charStyle;
	}
	private static string GetRunStyleName(IRunAttrSource source)
	{
		Style style = ResolveRunStyle(source);
		if (style == null)
		{
			return null;
		}
		// Styles report their base style's name, or null when they have none. Other sources report
		// the resolved style's name.
		if (source is Style)
		{
			Style baseStyle = style.BaseStyle as Style;
			if (baseStyle == null)
			{
				return null;
			}
			return DocEnumConverter2.GetStyleName(baseStyle);
		}
		return DocEnumConverter2.GetStyleName(style);
	}
	internal void WriteField(string code, Field field)
	{
		if (!Utilities.IsNonEmptyString(code))
		{
			return;
		}
		ContentWriter2 writer = context.zta();
		writer.jii(BookmarkStart.b("", 12));
		writer.wue(NextSymbolNumber());
		short localeIdASCII = field.CharacterFormat.LocaleIdASCII;
		string text = AlignmentFormatter.abji((LocaleIDs)localeIdASCII);
		// The locale tag must contain '-', otherwise array[1] throws. The first part is written in
		// lower case and the second in upper case.
		string[] array = text.Split('-');
		writer.jin(BookmarkStart.b("", 12), array[0].ToLower());
		writer.jin(BookmarkStart.b("", 12), array[1].ToUpper());
		code = code.Replace(BookmarkStart.b("", 12), "").Trim();
		MatchCollection matchCollection = fieldCodePattern.Matches(code);
		// Each match writes, in this fixed order, the prefix, parts 1 to 7 and then the suffix.
		foreach (Match match in matchCollection)
		{
			WriteMatchPrefix(match);
			WriteMatchPart1(match);
			WriteMatchPart2(match);
			WriteMatchPart3(match);
			WriteMatchPart4(match);
			WriteMatchPart5(match);
			WriteMatchPart6(match);
			WriteMatchPart7(match);
			// A false result means the suffix has already written the match split on 'O' or 'W',
			// which suppresses the group 24 literal.
			bool flag = WriteMatchSuffix(match);
			if (Utilities.IsNonEmptyString(match.Groups[1].Value))
			{
				writer.jio(BookmarkStart.b("", 12));
			}
			// Surrounding single quotes are trimmed, so 'abc' becomes abc.
			string literal = match.Groups[24].Value.Trim('\'');
			if (Utilities.IsNonEmptyString(literal) && flag)
			{
				writer.jip(BookmarkStart.b("", 12), literal);
			}
		}
		writer.jik(BookmarkStart.b("", 12));
	}
	private void WriteMatchPrefix(Match match)
	{
		if (Utilities.IsNonEmptyString(match.Groups[2].Value))
		{
			context.zta().jio(BookmarkStart.b("", 1));
		}
	}
	private void WriteMatchPart1(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 5), Utilities.IsNonEmptyString(match.Groups[4].Value), Utilities.IsNonEmptyString(match.Groups[3].Value));
	}
	private void WriteMatchPart2(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 4), Utilities.IsNonEmptyString(match.Groups[8].Value) || Utilities.IsNonEmptyString(match.Groups[6].Value), Utilities.IsNonEmptyString(match.Groups[7].Value) || Utilities.IsNonEmptyString(match.Groups[5].Value), Utilities.IsNonEmptyString(match.Groups[6].Value) || Utilities.IsNonEmptyString(match.Groups[5].Value));
	}
	private void WriteMatchPart3(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 9), Utilities.IsNonEmptyString(match.Groups[12].Value), Utilities.IsNonEmptyString(match.Groups[11].Value));
	}
	private void WriteMatchPart7(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 14), Utilities.IsNonEmptyString(match.Groups[10].Value), Utilities.IsNonEmptyString(match.Groups[9].Value));
	}
	private bool WriteMatchSuffix(Match match)
	{
		ContentWriter2 writer = context.zta();
		string text = match.ToString();
		// Only an 'O' after position 0 counts. Each non-empty piece is written, followed by a
		// separator element unless it is the last piece. Example: aOb writes a, a separator, then
		// b.
		if (text.IndexOf('O') > 0)
		{
			string[] array = text.Replace(BookmarkStart.b("", 15), "").Split('O');
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Length <= 0)
				{
					continue;
				}
				writer.jip(BookmarkStart.b("", 15), array[i]);
				if (i != array.Length - 1)
				{
					writer.jii(BookmarkStart.b("", 15));
					writer.jin(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
					writer.jij();
				}
			}
			return false;
		}
		if (text == BookmarkStart.b("", 15))
		{
			writer.jii(BookmarkStart.b("", 15));
			writer.jin(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
			writer.jij();
		}
		if (text == BookmarkStart.b("", 15) || text == BookmarkStart.b("", 15))
		{
			writer.jii(BookmarkStart.b("", 15));
			writer.jin(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
			// Text of length 4 gets one more attribute.
			if (text.Length == 4)
			{
				writer.jin(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
			}
			writer.jij();
		}
		// Split on 'W' in the same way as the 'O' case above.
		if (text.IndexOf('W') > 0)
		{
			string[] array2 = text.Replace(BookmarkStart.b("", 15), "").Split('W');
			for (int j = 0; j < array2.Length; j++)
			{
				if (array2[j].Length <= 0)
				{
					continue;
				}
				writer.jip(BookmarkStart.b("", 15), array2[j]);
				if (j != array2.Length - 1)
				{
					writer.jii(BookmarkStart.b("", 15));
					writer.jin(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
					writer.jij();
				}
			}
			return false;
		}
		return true;
	}
	private void WriteMatchPart4(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 2), Utilities.IsNonEmptyString(match.Groups[14].Value) || Utilities.IsNonEmptyString(match.Groups[16].Value), Utilities.IsNonEmptyString(match.Groups[13].Value) || Utilities.IsNonEmptyString(match.Groups[15].Value));
	}
	private void WriteMatchPart5(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 17), Utilities.IsNonEmptyString(match.Groups[18].Value), Utilities.IsNonEmptyString(match.Groups[17].Value));
	}
	private void WriteMatchPart6(Match match)
	{
		WriteOptionalElement(BookmarkStart.b("", 17), Utilities.IsNonEmptyString(match.Groups[20].Value), Utilities.IsNonEmptyString(match.Groups[19].Value));
	}
	private void WriteOptionalElement(string name, bool present, bool extended)
	{
		WriteOptionalElement(name, present, extended, false);
	}
	/// <summary>
	/// Writes nothing when present and extended are both false, so full alone never produces
	/// output. extended and full each add one attribute.
	/// </summary>
	private void WriteOptionalElement(string name, bool present, bool extended, bool full)
	{
		if (!present && !extended)
		{
			return;
		}
		ContentWriter2 writer = context.zta();
		writer.jii(name);
		if (extended)
		{
			writer.pwl(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
		}
		if (full)
		{
			writer.pwl(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
		}
		writer.jik(name);
	}
	internal string NextFootnoteNumber()
	{
		// Each Next... method advances a context counter before formatting, so every call uses up
		// a number even if its element is later discarded.
		context.ztk(context.ztj() + 1);
		return string.Format(BookmarkStart.b("", 14), context.ztj());
	}
	internal string NextEndnoteNumber()
	{
		context.ztp(context.zto() + 1);
		// The id combines ztm(), which NextTableNumber advances, with the counter just advanced.
		// Example: 3 and 5.
		return string.Format(BookmarkStart.b("", 15), context.ztm(), context.zto());
	}
	internal string NextTableNumber()
	{
		context.ztn(context.ztm() + 1);
		return string.Format(BookmarkStart.b("", 3), context.ztm());
	}
	internal string NextListNumber()
	{
		context.zuu(context.zuv() + 1);
		return string.Format(BookmarkStart.b("", 15), context.zuv());
	}
	internal string NextImageNumber()
	{
		context.zug(context.zti() + 1);
		return string.Format(BookmarkStart.b("", 4), context.zti());
	}
	internal string CurrentSectionNumber()
	{
		// Advances no counter. The value is 1-based, so the first section gives 1.
		return string.Format(BookmarkStart.b("", 1), context.zsy().Sections.IndexOf(context.zsz()) + 1);
	}
	internal string NextSymbolNumber()
	{
		context.zty(context.ztx() + 1);
		return string.Format(BookmarkStart.b("", 7), context.ztx());
	}
	static DocumentExporter()
	{
		// Runs once before first use, and all instances share the compiled pattern.
		fieldCodePattern = new Regex(BookmarkStart.b("", 11), RegexOptions.Singleline | RegexOptions.Compiled);
	}
}
