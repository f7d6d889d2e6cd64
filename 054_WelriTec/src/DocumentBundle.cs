/// <summary>
/// Groups a source document, one of its parts and a reference accessor, all set once by the
/// constructor.
/// </summary>
internal class DocumentBundle
{
  internal WelriTec.Document SourceDocument;
  internal DocumentPart2 Part;
  internal IItemAccessor References;

  internal DocumentBundle(WelriTec.Document A_0, DocumentPart2 A_1, IItemAccessor A_2)
  {
    this.SourceDocument = A_0;
    this.Part = A_1;
    this.References = A_2;
  }
}
