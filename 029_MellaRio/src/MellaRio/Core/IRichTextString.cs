// Interface held by no folder: the text of a cell or shape with fonts over parts of it (XlsRange.RichText),
// written from RichTextObject, which implements it member for member by passing each call on.
namespace MellaRio.Core
{
    public interface IRichTextString
    {
        IFont GetFont(int position);
        void SetFont(int startPos, int endPos, IFont font);
        void ClearFormatting();
        void Clear();
        string Text { get; set; }
        string RtfText { get; }
        bool IsFormatted { get; }
        object Parent { get; }
        void BeginUpdate();
        void EndUpdate();
        void Append(string text, IFont font);
    }
}
