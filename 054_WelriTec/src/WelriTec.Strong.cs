/*
 * Checks that name matches a decoded constant and that the can member exists, has empty text and
 * holds no items.
 */
using System;


internal partial class spr᪼ : RendererBase, System.IDisposable
{
    internal bool IsEmptyParagraphFor(string name)
    {
        if (name != WelriTec.BookmarkStart.b("\u5601\u535a\u86e6\u188d\u2f78\uc92a\u44d6\ue611", 6))
        {
            return false;
        }
        // A null can counts as not empty, so the result is false.
        if (can == null)
        {
            return false;
        }
        if (can.Text != "")
        {
            return false;
        }
        return can.Items.Count == 0;
    }

}
