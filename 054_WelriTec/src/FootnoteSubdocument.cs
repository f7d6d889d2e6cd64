/*
 * Footnote editor on the subdocument base: it tags itself as WordSubdocument.Footnote and
 * overrides the paragraph-mark, reset and advance hooks, all of which work on the object returned
 * by evk.ᜀ().
 */
using System;

using WelriTec.Documents;
using WelriTec.CustomXml;
using WelriTec.Bookmarks;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteSubdocument : SubdocumentEditorBase
{
    internal FootnoteSubdocument(DocumentContext context)
        : base(context)
    {
        evx = WordSubdocument.Footnote;
    }

    public override void InsertParagraphMark()
    {
        // The value from ព() is passed first unchanged and then plus 3, before '\r' goes to ᜂ.
        evk.ᜃ().ᜡ().ᜈ(evk.ᜀ().ព());
        evk.ᜃ().ᜡ().ᜈ(evk.ᜀ().ព() + 3);
        ᜂ('\r');
    }

    public override void ResetPosition()
    {
        this.evk.ᜃ().ᜡ().ᜈ(evk.ᜀ().ព());
    }

    protected override void AdvancePosition(int offset)
    {
        sprṧ state = evk.ᜀ();

        state.kau(state.ព() + offset);
    }
}
