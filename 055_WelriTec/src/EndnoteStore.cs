/*
 * Adapts the footnote store to endnotes by overriding its hooks for advancing, choosing the
 * subdocument, creating the range and detecting the end.
 */
using System;

[System.CLSCompliant(false)]
internal class EndnoteStore : FootnoteStore
{
  public EndnoteStore(WordDocumentFile documentFile)
    : base(documentFile)
  {
  }

  protected override bool TryAdvance()
  {
    int a = ReadEntry(this.GetStream().GetPosition(), buffer.Length);
    // Advances only when the value ReadEntry returns is nonzero and is one of the text body's
    // items.
    if (!documentFile.GetDocument().GetTextBody().GetItems().Contains(a))
      return false;
    return a != 0;
  }

  protected override void SelectEndnoteSubdocument()
  {
    subdocumentType = WelriTec.Core.WordSubdocument.Endnote;
  }

  protected override void CreateSubdocumentRange()
  {
    currentRange = new SubdocumentRange(documentFile.GetDocument());
  }

  protected override bool IsAtEnd()
  {
    // At the end when index is the last item, e.g. count 5 and index 4.
    if (documentFile.GetDocument().GetTextBody().GetItems().GetCount() != index + 1)
      return false;
    return true;
  }
}
