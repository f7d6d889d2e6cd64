/*
 * Checks whether a name matches one fixed key and the bzw field holds neither text nor items.
 */
using System;

using WelriTec;
using WelriTec.Documents;

internal partial class spr᪺ : RendererBase, System.IDisposable {
    internal bool IsEmptyParagraph(string name) {
        if (name != BookmarkStart.b("", 18)) return false;
        // A null bzw returns false rather than counting as empty.
        if (bzw == null) return false;
        if (bzw.Text != "") return false;
        if (bzw.Items.Count != 0) return false;
        return true;
    }
}
