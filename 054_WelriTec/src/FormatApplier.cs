/// <summary>
/// Records a tracked formatting change on a paragraph or character format. Each method marks the
/// format as changed and attaches a FormatRevision2 that holds a new, empty format of the same kind
/// together with the author and time taken from the options. The builder then reads the revision's
/// properties into that new format. For paragraph formats, the list format of the owning paragraph
/// or paragraph style is given a matching revision as well.
/// </summary>
internal class FormatApplier {
    internal static void ApplyParagraphFormat(DocumentBuilder builder, WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Formatting.CharacterFormat characterFormat, FormatOptions options) {
        paragraphFormat.IsChangedFormat = true;
        WelriTec.Formatting.ParagraphFormat revisedFormat = new WelriTec.Formatting.ParagraphFormat((WelriTec.Interface.IDocument)paragraphFormat.Document);
        paragraphFormat.FormatRevision = new FormatRevision2(revisedFormat, options.GetAuthor(), options.GetDateTime());
        // If the owner is neither a Paragraph nor a ParagraphStyle, no list format revision is
        // created.
        if (paragraphFormat.OwnerBase is WelriTec.Documents.Paragraph) {
            WelriTec.Formatting.ListFormat paragraphListFormat = new WelriTec.Formatting.ListFormat((WelriTec.Interface.IParagraph)(paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph));
            (paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.IsChangedFormat = true;
            (paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.FormatRevision = new FormatRevision2(paragraphListFormat, options.GetAuthor(), options.GetDateTime());
        } else if (paragraphFormat.OwnerBase is WelriTec.Documents.ParagraphStyle) {
            WelriTec.Formatting.ListFormat styleListFormat = new WelriTec.Formatting.ListFormat(paragraphFormat.Document, paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle);
            (paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.IsChangedFormat = true;
            (paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.FormatRevision = new FormatRevision2(styleListFormat, options.GetAuthor(), options.GetDateTime());
        }

        // The revised format takes the same owner as the live format before its properties are
        // read into it.
        revisedFormat.SetOwner(paragraphFormat.OwnerBase);
        // IsReadingRevision is true only while ApplyParagraphProperties runs and is set back to
        // false afterwards.
        builder.IsReadingRevision = true;
        ParagraphFormatReader.ApplyParagraphProperties(builder, revisedFormat, characterFormat);
        builder.IsReadingRevision = false;
    }
    internal static void ApplyCharacterFormat(DocumentBuilder builder, WelriTec.Formatting.CharacterFormat characterFormat, FormatOptions options) {
        characterFormat.IsChangedFormat = true;
        WelriTec.Formatting.CharacterFormat revisedFormat = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)characterFormat.Document);
        characterFormat.FormatRevision = new FormatRevision2(revisedFormat, options.GetAuthor(), options.GetDateTime());
        // Unlike the paragraph path, this path does not set IsReadingRevision around the read.
        CharacterFormatHelper.ReadCharacterFormat(builder, revisedFormat);
    }
    public FormatApplier() {
    }
}
