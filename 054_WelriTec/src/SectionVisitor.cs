/*
 * Writes section markup while a document is written as OpenDocument, and does nothing in the
 * MathML stage. When the document has several sections, or sectioning is forced, VisitSection
 * writes either a section break or a start element named after the current section.
 * VisitSectionContent writes the matching end element in the non-simple, non-break case. Both
 * methods always return Continue.
 */
using WelriTec;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal class SectionVisitor
{
	private readonly OpenDocumentWriterContext context;
	private readonly OpenDocumentContentWriter contentWriter;

	internal SectionVisitor(OpenDocumentWriterContext context)
	{
		this.context = context;
		this.contentWriter = new OpenDocumentContentWriter(this.context);
	}

	internal VisitorAction VisitSection(Section section)
	{
		Document document = null;
		ElementWriter writer = null;
		if (this.context.GetStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		// Stored in the shared context that the content writer also holds, before
		// CurrentSectionName is read below.
		this.context.SetCurrentSection(section);
		document = section.Document;
		if ((document.Sections.Count > 1) || document.Settings.GetOptions().IsSectionForced())
		{
			if (this.context.UseSectionBreaks())
			{
				this.contentWriter.WriteSectionBreak(section);
			}
			else if (this.context.GetStage() != OpenDocumentWritingStage.StrokeDashForHeadersFooters)
			{
				writer = this.context.GetWriter();
				if (this.context.IsSimpleMode())
				{
					writer.WriteElement(BookmarkStart.DecodeString("", 3));
				}
				else
				{
					writer.WriteStartElement(BookmarkStart.DecodeString("", 3));
					writer.WriteAttribute(BookmarkStart.DecodeString("", 3), this.contentWriter.CurrentSectionName());
					writer.WriteAttribute(BookmarkStart.DecodeString("", 3), this.contentWriter.CurrentSectionName());
					// The protection attribute appears only for form-field-only documents, and its
					// value follows the section's protection flag.
					if (document.ProtectionType == ProtectionType.AllowOnlyFormFields)
					{
						writer.WriteAttribute(BookmarkStart.DecodeString("", 3), (section.SectPr.IsProtected() ? BookmarkStart.DecodeString("", 3) : BookmarkStart.DecodeString("", 3)));
					}
				}
			}
		}
		return VisitorAction.Continue;
	}

	internal VisitorAction VisitSectionContent(Section section)
	{
		if (this.context.GetStage() != OpenDocumentWritingStage.MathML)
		{
			// Simple mode writes a single empty element and break mode writes none, so no end
			// element is needed for either.
			if (!this.context.IsSimpleMode() && !this.context.UseSectionBreaks() && (section.Document.Sections.Count > 1) && (this.context.GetStage() != OpenDocumentWritingStage.StrokeDashForHeadersFooters))
			{
				this.context.GetWriter().WriteEndElement(BookmarkStart.DecodeString("", 8));
			}
			return VisitorAction.Continue;
		}
		return VisitorAction.Continue;
	}
}
