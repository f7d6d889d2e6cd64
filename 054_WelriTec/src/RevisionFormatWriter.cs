/// <summary>
/// Each method records one kind of tracked format change (paragraph, character, row, cell or
/// section). It marks the live format as changed and creates an empty format of the same kind. That
/// format is stored as FormatRevision, wrapped in an sprぶ with revisionInfo.method_4() and
/// method_1(). The method then fills it by handing off to the matching reader, or to a writer when
/// context.vmethod_5() is true. Most methods set a context flag (bool_4, bool_6, bool_7, bool_8)
/// only for that hand-off.
/// </summary>
internal class RevisionFormatWriter
{
	internal static void ApplyParagraphFormatRevision(WordReaderContext context, WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Formatting.CharacterFormat characterFormat, RevisionInfo revisionInfo)
	{
		paragraphFormat.IsChangedFormat = true;
		WelriTec.Formatting.ParagraphFormat revisionFormat = new WelriTec.Formatting.ParagraphFormat((WelriTec.Interface.IDocument)paragraphFormat.Document);
		paragraphFormat.FormatRevision = new sprぶ(revisionFormat, revisionInfo.method_4(), revisionInfo.method_1());
		// A paragraph or paragraph style also gets an empty ListFormat revision, so list changes
		// are tracked with the paragraph change; the owner's type picks which ListFormat
		// constructor is used.
		if (paragraphFormat.OwnerBase is WelriTec.Documents.Paragraph)
		{
			WelriTec.Formatting.ListFormat revisionListFormat = new WelriTec.Formatting.ListFormat((WelriTec.Interface.IParagraph)(paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph));
			(paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.IsChangedFormat = true;
			(paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.FormatRevision = new sprぶ(revisionListFormat, revisionInfo.method_4(), revisionInfo.method_1());
		}
		else if (paragraphFormat.OwnerBase is WelriTec.Documents.ParagraphStyle)
		{
			WelriTec.Formatting.ListFormat styleListFormat = new WelriTec.Formatting.ListFormat(paragraphFormat.Document, paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle);
			(paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.IsChangedFormat = true;
			(paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.FormatRevision = new sprぶ(styleListFormat, revisionInfo.method_4(), revisionInfo.method_1());
		}
		// The revision format shares the live format's owner, so the nested read resolves against
		// the same paragraph or style.
		revisionFormat.SetOwner(paragraphFormat.OwnerBase);
		context.bool_4 = true;
		// When vmethod_5() is true, the nested read runs only if
		// imethod_1().method_16("pPrChange") returns true; otherwise it always runs.
		if (!context.vmethod_5() || context.imethod_1().method_16("pPrChange"))
		{
			// Passing the live characterFormat lets the nested read fill character properties
			// alongside the revision paragraph format.
			ParagraphFormatReader.smethod_0(context, revisionFormat, characterFormat);
		}
		context.bool_4 = false;
	}

	internal static void ApplyCharacterFormatRevision(WordReaderContext context, WelriTec.Formatting.CharacterFormat characterFormat, RevisionInfo revisionInfo)
	{
		characterFormat.IsChangedFormat = true;
		WelriTec.Formatting.CharacterFormat revisionFormat = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)characterFormat.Document);
		characterFormat.FormatRevision = new sprぶ(revisionFormat, revisionInfo.method_4(), revisionInfo.method_1());
		if (context.vmethod_5())
		{
			CharacterFormatWriter.smethod_0(context, revisionFormat);
		}
		else
		{
			CharacterFormatReader.smethod_0(context, revisionFormat);
		}
	}

	internal static void ApplyRowFormatRevision(WordReaderContext context, WelriTec.Formatting.RowFormat rowFormat, RevisionInfo revisionInfo)
	{
		rowFormat.IsChangedFormat = true;
		WelriTec.Formatting.RowFormat revisionFormat = new WelriTec.Formatting.RowFormat((WelriTec.Interface.IDocument)rowFormat.Document);
		rowFormat.FormatRevision = new sprぶ(revisionFormat, revisionInfo.method_4(), revisionInfo.method_1());
		context.bool_6 = true;
		if (context.vmethod_5())
		{
			// The third argument is true when the row's owner is an sprヸ.
			RowFormatWriter.smethod_0(context, revisionFormat, rowFormat.OwnerBase is sprヸ);
		}
		else
		{
			RowFormatReader.smethod_0(revisionFormat, context);
		}
		context.bool_6 = false;
	}

	internal static void ApplyCellFormatRevision(WordReaderContext context, WelriTec.Formatting.CellFormat cellFormat, RevisionInfo revisionInfo)
	{
		cellFormat.IsChangedFormat = true;
		WelriTec.Formatting.CellFormat revisionFormat = new WelriTec.Formatting.CellFormat();
		cellFormat.FormatRevision = new sprぶ(revisionFormat, revisionInfo.method_4(), revisionInfo.method_1());
		context.bool_7 = true;
		CellFormatReader.smethod_0(context, revisionFormat);
		context.bool_7 = false;
	}

	internal static void ApplySectionFormatRevision(WordReaderContext context, sprつ sectionFormat, RevisionInfo revisionInfo)
	{
		// The section is found as an ancestor of context.method_21(); the new sprつ revision format
		// is built for that section.
		WelriTec.Section section = context.method_21().GetAncestor(WelriTec.Documents.DocumentObjectType.Section) as WelriTec.Section;
		sectionFormat.IsChangedFormat = true;
		sprつ revisionFormat = new sprつ(section);
		sectionFormat.FormatRevision = new sprぶ(revisionFormat, revisionInfo.method_4(), revisionInfo.method_1());
		context.bool_8 = true;
		SectionReader.smethod_0(context, section);
		context.bool_8 = false;
	}
}
