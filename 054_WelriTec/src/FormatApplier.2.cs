/*
 * Marks a paragraph or character format as changed and attaches a new, empty format as its
 * revision record, stamped with the entry's prefix and timestamp. It then fills that revision
 * format from the shared reading context. The paragraph path also records a list-format revision
 * on the owning paragraph or paragraph style.
 */
using WelriTec.Formatting;
using WelriTec.Documents;

internal class FormatApplier
{
    internal static void ApplyParagraphFormat(DocumentContext3 context, ParagraphFormat paragraphFormat, CharacterFormat characterFormat, FieldEntry2 entry)
    {
        ParagraphFormat revisionFormat;
        paragraphFormat.IsChangedFormat = true;
        revisionFormat = new ParagraphFormat(paragraphFormat.Document);
        // The revision wraps the new format that is filled below, not the live paragraph format.
        paragraphFormat.FormatRevision = new FormatRevision2(revisionFormat, entry.Prefix(), entry.Timestamp());
        if (paragraphFormat.OwnerBase is Paragraph)
        {
            ListFormat listFormat = new ListFormat(paragraphFormat.OwnerBase as Paragraph);
            (paragraphFormat.OwnerBase as Paragraph).ListFormat.IsChangedFormat = true;
            (paragraphFormat.OwnerBase as Paragraph).ListFormat.FormatRevision = new FormatRevision2(listFormat, entry.Prefix(), entry.Timestamp());
        }
        else if (paragraphFormat.OwnerBase is ParagraphStyle)
        {
            ListFormat listFormat = new ListFormat(paragraphFormat.Document, paragraphFormat.OwnerBase as ParagraphStyle);
            (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat.IsChangedFormat = true;
            (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat.FormatRevision = new FormatRevision2(listFormat, entry.Prefix(), entry.Timestamp());
        }

        // The revision format gets the same owner as the live format before any attributes are
        // applied to it.
        revisionFormat.SetOwner(paragraphFormat.OwnerBase);
        // The flag is raised only around this call, so the shared context reads these attributes
        // as revision data, and is lowered again for later reads.
        context.IsReadingRevision = true;
        ParagraphPropertyApplier.ApplyParagraphAttributes(context, revisionFormat, characterFormat);
        context.IsReadingRevision = false;
    }

    internal static void ApplyCharacterFormat(DocumentContext3 context, CharacterFormat characterFormat, FieldEntry2 entry)
    {
        characterFormat.IsChangedFormat = true;
        CharacterFormat revisionFormat = new CharacterFormat(characterFormat.Document);
        characterFormat.FormatRevision = new FormatRevision2(revisionFormat, entry.Prefix(), entry.Timestamp());
        CharacterFallbackApplier.ApplyProperties(context, revisionFormat);
    }
}
