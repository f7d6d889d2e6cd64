/// <summary>
/// Holds a body's items as DocumentObject entries in the inner list, with clone-copying, lookup of
/// the first paragraph or table, and first or last item access.
/// </summary>
internal class BodyItemCollection : WelriTec.Collections.CollectionEx {
 internal BodyItemCollection(WelriTec.Document document, WelriTec.OwnerHolder owner) : base(document, owner) {
 }

 internal void CopyItemsTo(BodyItemCollection target) {
  WelriTec.DocumentObject c;
  int a,b;
  b = Count;
  for (a=0; a<b; a++) {
   // Items whose Clone returns null are skipped, so the target can gain fewer items than Count.
   c=(InnerList[a] as WelriTec.DocumentObject).Clone();
   if (c != null)
    target.ItemList().Add(c);
  }
 }

 internal bool ContainsParagraph() {
  WelriTec.DocumentObject c;
  foreach (System.Object a in ItemList()) {
   c = (WelriTec.DocumentObject)a;
   if (c is WelriTec.Documents.Paragraph) {
    return true;
   }
   // A table counts as a paragraph here, as in FindParagraphIndex.
   if (c is WelriTec.Table) {
    return true;
   }
  }
  return false;
 }

 internal int FindParagraphIndex() {
  WelriTec.DocumentObject c;
  int a = 0;
  foreach (WelriTec.DocumentObject d in ItemList()) {
   c = d;
   if ((c is WelriTec.Documents.Paragraph) || (c is WelriTec.Table))
    return ItemList().IndexOf(c);
   // With no paragraph or table, the result is the last item's index, e.g. 2 for three items; an
   // empty list gives 0.
   a = ItemList().IndexOf(c);
  }
  return a;
 }

 internal System.Collections.IList ItemList() {
  return InnerList;
 }

 internal WelriTec.DocumentObject FirstItem() {
  return (ItemList().Count > 0)?(ItemList()[0] as WelriTec.DocumentObject):null;
 }

 internal WelriTec.DocumentObject LastItem() {
  if (ItemList().Count > 0) {
   return ItemList()[ItemList().Count - 1] as WelriTec.DocumentObject;
  }
  return null;
 }

}
