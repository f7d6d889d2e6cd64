/*
 * Writes the footnote subdocument through the shared SubdocumentWriter base, tagging itself as
 * WordSubdocument.Footnote. AdvanceOffset moves the current chunk position forward through kdq.
 * AddEmptyParagraph makes two ᜈ calls based on that position and then emits a paragraph mark.
 */
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;

[CLSCompliant(false)]
internal class Footnotes : SubdocumentWriter
{
    internal Footnotes(WordStyleSheet styleSheet) : base(styleSheet)
    {
        m_type = WordSubdocument.Footnote;
    }

    public override void AddEmptyParagraph()
    {
        WordContext.ᜃ().ᜡ().ᜈ(WordContext.ᜀ().ព());
        // The second call passes the same base position plus 3. It must read ព() before the
        // following InsertSymbol call writes anything.
        WordContext.ᜃ().ᜡ().ᜈ(WordContext.ᜀ().ព() + 3);

        InsertSymbol('\r');
    }

    public override void RemoveTrailingParagraphMarkManually()
    {
        WordContext.ᜃ().ᜡ().ᜈ(WordContext.ᜀ().ព());
    }

    protected override void AdvanceOffset(int value)
    {
        ChunkPosition position = WordContext.ᜀ();
        position.kdq(position.ព() + value);
    }
}
