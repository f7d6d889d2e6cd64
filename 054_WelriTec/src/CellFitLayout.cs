/*
 * Table layout that builds one regular expression at construction, exposes its host as a
 * DocumentElement, and stores a frame layout engine through a getter and setter.
 */
using System.Text.RegularExpressions;

internal partial class CellFitLayout : TableLayoutBase {
    public CellFitLayout(DocumentElement A_0, ILayoutSettings A_1) : base(A_0, A_1) {
        int a = 1;
        lba = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", a));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DocumentElement GetHost () {
        // The as cast gives null, not an exception, when the stored object isn't a
        // DocumentElement.
        return csx as DocumentElement;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FrameLayoutEngine GetFilter () {
        return lbb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFilter(FrameLayoutEngine A_0) {
        lbb = A_0;
        return;
    }
}
