/*
 * Marks a paragraph format or a character format as changed and gives it a FormatRevision2 built
 * from a new, empty format of the same kind and two values from the revision options. That new
 * format, not the marked one, is then passed with the context to ParagraphFormatApplier or
 * RunFormatApplier.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ParagraphFormatter
{
    /// <summary>
    /// Mark paragraph format insert revision.
    /// </summary>
    internal static void ApplyParagraphFormat(DocumentContext4 context, ParagraphFormat paragraphFormat, CharacterFormat characterFormat, RevisionOptions options)
    {
        // initialize.
        paragraphFormat.IsChangedFormat = true;
        ParagraphFormat format = new ParagraphFormat(paragraphFormat.Document);
        paragraphFormat.FormatRevision = new FormatRevision2(format, options.nya(), options.nxy());

        // A paragraph or paragraph style owner also gets its list format marked as changed, with
        // its own revision over a new list format. Any other owner type leaves list formatting
        // alone.
        if (paragraphFormat.OwnerBase is Paragraph)
        {
            ListFormat format2 = new ListFormat((Paragraph) paragraphFormat.OwnerBase);
            ((Paragraph) paragraphFormat.OwnerBase).ListFormat.IsChangedFormat = true;
            ((Paragraph)paragraphFormat.OwnerBase).ListFormat.FormatRevision = new FormatRevision2(format2, options.nya(), options.nxy());
        }
        else if (paragraphFormat.OwnerBase is ParagraphStyle)
        {
            ListFormat format4 = new ListFormat(paragraphFormat.Document, (ParagraphStyle) paragraphFormat.OwnerBase);
            ((ParagraphStyle) paragraphFormat.OwnerBase).ListFormat.IsChangedFormat = true;
            ((ParagraphStyle) paragraphFormat.OwnerBase).ListFormat.FormatRevision = new FormatRevision2(format4, options.nya(), options.nxy());
        }

        // process.
        format.apb(paragraphFormat.OwnerBase);
        // The nwv flag is set only for the ApplyParagraphProperties call and is cleared straight
        // after it.
        context.nwv = true;
        ParagraphFormatApplier.ApplyParagraphProperties(context, format, characterFormat);
        context.nwv = false;
    }

    /// <summary>
    /// Mark character format insert revision.
    /// </summary>
    internal static void ApplyCharacterFormat(DocumentContext4 context, CharacterFormat characterFormat, RevisionOptions options)
    {
        characterFormat.IsChangedFormat = true;
        CharacterFormat format = new CharacterFormat(characterFormat.Document);
        characterFormat.FormatRevision = new FormatRevision2(format, options.nya(), options.nxy());
        RunFormatApplier.ApplyRunProperties(context, format);
    }
}
