internal class DocumentBundle
{
  internal WelriTec.Document SourceDocument;
#if WELRITEC_DOCUMENTBUNDLE_PART_UNUSED // named by nothing built; DocumentPart2 is declared nowhere and settled by no twin (WT322 S32)
  internal DocumentPart2 Part;
#endif
  internal IItemAccessor References;

#if WELRITEC_DOCUMENTBUNDLE_PART_UNUSED
  internal DocumentBundle(WelriTec.Document A_0, DocumentPart2 A_1, IItemAccessor A_2)
  {
    this.SourceDocument = A_0;
    this.Part = A_1;
    this.References = A_2;
  }
#endif
}
